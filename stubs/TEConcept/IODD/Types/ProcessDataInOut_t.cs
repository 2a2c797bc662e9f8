// Stand-in for the TEConcept IO-Link IODD library: a ProcessDataIn or ProcessDataOut of an IODD.
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Datatypes;

namespace TEConcept.IOLink.IODD.Types
{
    public sealed class ProcessDataInOut_t
    {
        internal ProcessDataInOut_t(XElement element, IoddContext context)
        {
            Id = element.Attr("id");
            IsInput = element.Name.LocalName == "ProcessDataIn";
            BitLength = (int)element.AttrLong("bitLength", 0);
            Name = context.TextOf(element, "Name");
            Datatype = Datatype_t.Of(element, context);
        }

        public string Id { get; }

        public bool IsInput { get; }

        public int BitLength { get; }

        public Text_t Name { get; }

        public Datatype_t Datatype { get; }
    }
}
