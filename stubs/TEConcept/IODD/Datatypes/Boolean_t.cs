// Stand-in for the TEConcept IO-Link IODD library: BooleanT.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// One bit, held in one octet; shown as "True" or "False".
    /// </summary>
    public sealed class Boolean_t : Datatype_t
    {
        internal Boolean_t(XElement datatype, IoddContext context) : base(datatype, context, 1)
        {
        }

        internal override string GetValueText()
        {
            return Raw[0] != 0 ? bool.TrueString : bool.FalseString;
        }

        internal override bool TryParse(string text, out byte[] raw, out string errorMessage)
        {
            bool isTrue = text == "1" || string.Equals(text, bool.TrueString, System.StringComparison.OrdinalIgnoreCase);
            bool isFalse = text == "0" || string.Equals(text, bool.FalseString, System.StringComparison.OrdinalIgnoreCase);
            raw = new[] { (byte)(isTrue ? 1 : 0) };
            errorMessage = isTrue || isFalse ? null : text + " is not a value of BooleanT (True or False).";
            return isTrue || isFalse;
        }
    }
}
