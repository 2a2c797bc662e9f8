// Stand-in for the TEConcept IO-Link IODD library: an ISDU ErrorType of the standard definitions.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    public sealed class ErrorType_t
    {
        internal ErrorType_t(XElement element, IoddContext context)
        {
            Code = (ushort)element.AttrLong("code", 0);
            AdditionalCode = (ushort)element.AttrLong("additionalCode", 0);
            Name = context.TextOf(element, "Name");
            Description = context.TextOf(element, "Description");
        }

        public ushort Code { get; }

        public ushort AdditionalCode { get; }

        public Text_t Name { get; }

        public Text_t Description { get; }
    }
}
