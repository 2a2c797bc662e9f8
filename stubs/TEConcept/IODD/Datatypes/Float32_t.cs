// Stand-in for the TEConcept IO-Link IODD library: Float32T.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// An IEEE 754 single, most significant octet first.
    /// </summary>
    public sealed class Float32_t : Datatype_t
    {
        internal Float32_t(XElement datatype, IoddContext context) : base(datatype, context, 32)
        {
        }

        protected override bool IsNumber
        {
            get { return true; }
        }

        internal override string GetValueText()
        {
            return BitConverter.ToSingle(BitConverter.GetBytes((uint)ReadUnsigned()), 0).ToString("R", CultureInfo.InvariantCulture);
        }

        internal override bool TryParse(string text, out byte[] raw, out string errorMessage)
        {
            raw = null;
            errorMessage = null;
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                errorMessage = text + " is not a value of Float32T.";
                return false;
            }
            raw = ToOctets(BitConverter.ToUInt32(BitConverter.GetBytes(value), 0));
            return true;
        }
    }
}
