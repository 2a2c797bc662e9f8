// Stand-in for the TEConcept IO-Link IODD library: OctetStringT (also TimeT and TimeSpanT, eight octets).
using System;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// A fixed number of octets, shown in hex ("01 A0 FF").
    /// </summary>
    public sealed class OctetString_t : Datatype_t
    {
        internal OctetString_t(XElement datatype, IoddContext context, int length) : base(datatype, context, length * 8)
        {
        }

        public override void SetRawValue(byte[] data, ReceivedValueType receivedValueType)
        {
            var raw = new byte[GetLength()];
            Array.Copy(data, raw, Math.Min(raw.Length, data.Length));
            Raw = raw;
        }

        internal override string GetValueText()
        {
            return ToHex(Raw);
        }

        internal override bool TryParse(string text, out byte[] raw, out string errorMessage)
        {
            return TryParseHex(text, out raw, out errorMessage);
        }
    }
}
