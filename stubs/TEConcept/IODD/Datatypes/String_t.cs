// Stand-in for the TEConcept IO-Link IODD library: StringT.
using System;
using System.Text;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Text of at most fixedLength octets in its encoding (UTF-8 or US-ASCII), left-aligned and
    /// padded with zeros.
    /// </summary>
    public sealed class String_t : Datatype_t
    {
        private readonly Encoding _encoding;

        internal String_t(XElement datatype, IoddContext context) : base(datatype, context, (int)datatype.AttrLong("fixedLength", 0) * 8)
        {
            _encoding = datatype.Attr("encoding") == "US-ASCII" ? Encoding.ASCII : Encoding.UTF8;
        }

        public override void SetRawValue(byte[] data, ReceivedValueType receivedValueType)
        {
            var raw = new byte[GetLength()];
            Array.Copy(data, raw, Math.Min(raw.Length, data.Length));
            Raw = raw;
        }

        internal override string GetValueText()
        {
            string text = _encoding.GetString(Raw);
            int end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }

        internal override bool TryParse(string text, out byte[] raw, out string errorMessage)
        {
            byte[] octets = _encoding.GetBytes(text);
            raw = null;
            errorMessage = null;
            if (octets.Length > GetLength())
            {
                errorMessage = text + " is longer than " + GetLength() + " octets.";
                return false;
            }
            raw = new byte[GetLength()];
            octets.CopyTo(raw, 0);
            return true;
        }
    }
}
