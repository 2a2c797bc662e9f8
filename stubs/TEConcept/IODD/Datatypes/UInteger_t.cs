// Stand-in for the TEConcept IO-Link IODD library: UIntegerT.
using System.Globalization;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    public sealed class UInteger_t : Datatype_t
    {
        internal UInteger_t(XElement datatype, IoddContext context) : base(datatype, context, (int)datatype.AttrLong("bitLength", 8))
        {
        }

        public ulong MinValue
        {
            get { return 0; }
        }

        public ulong MaxValue
        {
            get { return BitLength >= 64 ? ulong.MaxValue : (1UL << BitLength) - 1; }
        }

        protected override bool IsNumber
        {
            get { return true; }
        }

        internal override string GetValueText()
        {
            return ReadUnsigned().ToString(CultureInfo.InvariantCulture);
        }

        internal override bool TryParse(string text, out byte[] raw, out string errorMessage)
        {
            raw = null;
            errorMessage = null;
            if (!ulong.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out ulong value) || value > MaxValue)
            {
                errorMessage = text + " is not a value of UIntegerT (" + MinValue + " - " + MaxValue + ").";
                return false;
            }
            raw = ToOctets(value);
            return true;
        }
    }
}
