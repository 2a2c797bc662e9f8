// Stand-in for the TEConcept IO-Link IODD library: a ValueRange of a datatype.
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Datatypes
{
    public sealed class ValueRange_t
    {
        internal ValueRange_t(XElement valueRange, IoddContext context)
        {
            LowerValue = valueRange.Attr("lowerValue");
            UpperValue = valueRange.Attr("upperValue");
            Name = context.TextOf(valueRange, "Name");
        }

        public string LowerValue { get; }

        public string UpperValue { get; }

        public Text_t Name { get; }
    }
}
