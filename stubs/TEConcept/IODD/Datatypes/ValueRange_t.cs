// Stand-in for the TEConcept IO-Link IODD library: a ValueRange of a datatype.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    public sealed class ValueRange_t
    {
        internal ValueRange_t(XElement valueRange)
        {
            LowerValue = valueRange.Attr("lowerValue");
            UpperValue = valueRange.Attr("upperValue");
        }

        public string LowerValue { get; }

        public string UpperValue { get; }
    }
}
