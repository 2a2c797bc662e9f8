// Stand-in for the TEConcept IO-Link IODD library: IntegerT.
using System.Globalization;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// A two's complement integer of BitLength bits.
    /// </summary>
    public sealed class Integer_t : Datatype_t
    {
        internal Integer_t(XElement datatype, IoddContext context) : base(datatype, context, (int)datatype.AttrLong("bitLength", 8))
        {
        }

        public long MinValue
        {
            get { return BitLength >= 64 ? long.MinValue : -(1L << (BitLength - 1)); }
        }

        public long MaxValue
        {
            get { return BitLength >= 64 ? long.MaxValue : (1L << (BitLength - 1)) - 1; }
        }

        protected override bool IsNumber
        {
            get { return true; }
        }

        internal override string GetValueText()
        {
            ulong value = ReadUnsigned();
            bool negative = BitLength < 64 && (value & (1UL << (BitLength - 1))) != 0;
            return (negative ? (long)value - (1L << BitLength) : (long)value).ToString(CultureInfo.InvariantCulture);
        }

        internal override bool TryParse(string text, out byte[] raw, out string errorMessage)
        {
            raw = null;
            errorMessage = null;
            if (!long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long value) || value < MinValue || value > MaxValue)
            {
                errorMessage = text + " is not a value of IntegerT (" + MinValue + " - " + MaxValue + ").";
                return false;
            }
            raw = ToOctets((ulong)value);
            return true;
        }
    }
}
