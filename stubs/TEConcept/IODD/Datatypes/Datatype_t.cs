// Stand-in for the TEConcept IO-Link IODD library: the datatypes of IODD variables and process data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// A datatype together with its current value, kept as the raw octets that IO-Link sends
    /// (most significant octet first). A value is shown as text, with "Name (value)" when one of
    /// the datatype's single values names it.
    /// </summary>
    public abstract class Datatype_t
    {
        private readonly List<ValueRange_t> _valueRanges;

        private protected Datatype_t(XElement datatype, IoddContext context, int bitLength)
        {
            TypeName = datatype.XsiType();
            BitLength = bitLength;
            Raw = new byte[GetLength()];
            SingleValues = datatype.Children("SingleValue").Select(x => new SingleValue_t(x, context)).ToList();
            _valueRanges = datatype.Children("ValueRange").Select(x => new ValueRange_t(x, context)).ToList();
        }

        /// <summary>
        /// The xsi:type of the datatype, such as "BooleanT" or "RecordT".
        /// </summary>
        internal string TypeName { get; }

        internal int BitLength { get; set; }

        internal List<SingleValue_t> SingleValues { get; }

        internal string DefaultValue { get; set; }

        protected byte[] Raw { get; set; }

        protected virtual bool IsNumber
        {
            get { return false; }
        }

        /// <summary>
        /// Length in octets.
        /// </summary>
        public int GetLength()
        {
            return (BitLength + 7) / 8;
        }

        public List<ValueRange_t> GetValueRanges()
        {
            return _valueRanges;
        }

        public virtual byte[] GetRawValue()
        {
            return (byte[])Raw.Clone();
        }

        /// <summary>
        /// Stores the octets right-aligned: shorter data gets zeros in front, longer data keeps its
        /// last octets.
        /// </summary>
        public virtual void SetRawValue(byte[] data, ReceivedValueType receivedValueType)
        {
            var raw = new byte[GetLength()];
            int count = Math.Min(raw.Length, data.Length);
            Array.Copy(data, data.Length - count, raw, raw.Length - count, count);
            Raw = raw;
        }

        internal abstract string GetValueText();

        /// <summary>
        /// The raw octets of a value written as text; false with the reason when the text is no
        /// value of this datatype.
        /// </summary>
        internal abstract bool TryParse(string text, out byte[] raw, out string errorMessage);

        internal string GetFormattedValue()
        {
            string value = GetValueText();
            SingleValue_t singleValue = SingleValues.FirstOrDefault(x => string.Equals(x.Value, value, StringComparison.OrdinalIgnoreCase));
            return singleValue == null ? value : singleValue.Format();
        }

        /// <summary>
        /// Takes a value, a single value's name or its "Name (value)" form. A number must lie in
        /// one of the datatype's single values or value ranges when it declares any.
        /// </summary>
        internal bool TrySetFormattedValue(string text, out string errorMessage)
        {
            string value = (text ?? string.Empty).Trim();
            SingleValue_t singleValue = SingleValues.FirstOrDefault(x => x.Format() == value || x.Name?.Value == value);
            if (singleValue != null)
            {
                value = singleValue.Value;
            }
            if (!TryParse(value, out byte[] raw, out errorMessage))
            {
                return false;
            }
            if (IsNumber && singleValue == null && (SingleValues.Any() || _valueRanges.Any()) && !IsDeclared(value))
            {
                errorMessage = value + " is not one of the allowed values of " + TypeName + ".";
                return false;
            }
            SetRawValue(raw, ReceivedValueType.Isdu);
            return true;
        }

        /// <summary>
        /// The record item or array element at the subindex.
        /// </summary>
        internal virtual Datatype_t GetSubindex(byte subindex)
        {
            throw new ArgumentException(TypeName + " has no subindex " + subindex + ".");
        }

        /// <summary>
        /// Back to the default value, or to zero when there is none.
        /// </summary>
        internal virtual void Reset()
        {
            if (DefaultValue == null || !TrySetFormattedValue(DefaultValue, out string errorMessage))
            {
                SetRawValue(new byte[GetLength()], ReceivedValueType.Isdu);
            }
        }

        /// <summary>
        /// Keeps only the single values that the references (StdSingleValueRef) name, when there
        /// are any.
        /// </summary>
        internal void RestrictSingleValues(IEnumerable<XElement> references)
        {
            List<string> values = references.Select(x => x.Attr("value")).ToList();
            if (values.Any())
            {
                SingleValues.RemoveAll(x => !values.Contains(x.Value));
            }
        }

        /// <summary>
        /// The datatype that an element (Variable, ProcessDataIn/Out, RecordItem, ArrayT) holds as
        /// Datatype, SimpleDatatype or DatatypeRef.
        /// </summary>
        internal static Datatype_t Of(XElement owner, IoddContext context)
        {
            XElement datatype = owner.Child("Datatype") ?? owner.Child("SimpleDatatype") ?? owner.Child("DatatypeRef")
                ?? throw new FormatException(owner.Name.LocalName + " " + owner.Attr("id") + " has no datatype.");
            if (datatype.Name.LocalName == "DatatypeRef")
            {
                datatype = context.Datatype(datatype.Attr("datatypeId"));
            }
            switch (datatype.XsiType())
            {
                case "BooleanT":
                    return new Boolean_t(datatype, context);
                case "UIntegerT":
                    return new UInteger_t(datatype, context);
                case "IntegerT":
                    return new Integer_t(datatype, context);
                case "Float32T":
                    return new Float32_t(datatype, context);
                case "StringT":
                    return new String_t(datatype, context);
                case "OctetStringT":
                    return new OctetString_t(datatype, context, (int)datatype.AttrLong("fixedLength", 0));
                case "TimeT":
                case "TimeSpanT":
                    return new OctetString_t(datatype, context, 8);
                case "RecordT":
                    return new Record_t(datatype, context);
                case "ArrayT":
                    return new Array_t(datatype, context);
                default:
                    throw new FormatException("Unknown datatype " + datatype.XsiType() + ".");
            }
        }

        /// <summary>
        /// Places the raw value of each part at its bit offset, counted from the least significant
        /// bit of the whole.
        /// </summary>
        internal static byte[] Pack(int bitLength, IEnumerable<(Datatype_t Datatype, int BitOffset)> parts)
        {
            var raw = new byte[(bitLength + 7) / 8];
            foreach (var part in parts)
            {
                byte[] value = part.Datatype.GetRawValue();
                for (int bit = 0; bit < part.Datatype.BitLength; bit++)
                {
                    if (GetBit(value, bit))
                    {
                        SetBit(raw, part.BitOffset + bit);
                    }
                }
            }
            return raw;
        }

        internal static void Unpack(byte[] raw, IEnumerable<(Datatype_t Datatype, int BitOffset)> parts)
        {
            foreach (var part in parts)
            {
                var value = new byte[part.Datatype.GetLength()];
                for (int bit = 0; bit < part.Datatype.BitLength; bit++)
                {
                    if (GetBit(raw, part.BitOffset + bit))
                    {
                        SetBit(value, bit);
                    }
                }
                part.Datatype.SetRawValue(value, ReceivedValueType.Isdu);
            }
        }

        protected static string ToHex(byte[] raw)
        {
            return string.Join(" ", raw.Select(x => x.ToString("X2")));
        }

        /// <summary>
        /// Octets written in hex, with or without "0x", spaces or commas between them.
        /// </summary>
        protected bool TryParseHex(string text, out byte[] raw, out string errorMessage)
        {
            string digits = text.Replace("0x", string.Empty).Replace("0X", string.Empty).Replace(",", string.Empty).Replace(" ", string.Empty);
            raw = null;
            errorMessage = null;
            if (digits.Length % 2 != 0 || digits.Length / 2 > GetLength() || !digits.All(Uri.IsHexDigit))
            {
                errorMessage = text + " is not a value of " + TypeName + " (" + GetLength() + " octets in hex).";
                return false;
            }
            raw = new byte[GetLength()];
            for (int i = 0; i < digits.Length / 2; i++)
            {
                raw[i] = byte.Parse(digits.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return true;
        }

        protected ulong ReadUnsigned()
        {
            ulong value = 0;
            foreach (byte octet in Raw)
            {
                value = (value << 8) | octet;
            }
            return BitLength >= 64 ? value : value & ((1UL << BitLength) - 1);
        }

        protected byte[] ToOctets(ulong value)
        {
            var raw = new byte[GetLength()];
            for (int i = raw.Length - 1; i >= 0; i--)
            {
                raw[i] = (byte)value;
                value >>= 8;
            }
            return raw;
        }

        private bool IsDeclared(string value)
        {
            double number = double.Parse(value, CultureInfo.InvariantCulture);
            return SingleValues.Any(x => double.Parse(x.Value, CultureInfo.InvariantCulture) == number)
                || _valueRanges.Any(x => double.Parse(x.LowerValue, CultureInfo.InvariantCulture) <= number && number <= double.Parse(x.UpperValue, CultureInfo.InvariantCulture));
        }

        private static bool GetBit(byte[] data, int bit)
        {
            return bit / 8 < data.Length && (data[data.Length - 1 - bit / 8] & (1 << (bit % 8))) != 0;
        }

        private static void SetBit(byte[] data, int bit)
        {
            if (bit / 8 < data.Length)
            {
                data[data.Length - 1 - bit / 8] |= (byte)(1 << (bit % 8));
            }
        }
    }
}
