using Delta.Libraries.ESI;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// Helpers shared by the parser and the ECAT forms: flag texts, ESICache.xml lookups and the
    /// conversions of CoE values between their data types, hex text and bytes.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// "Ro", "Rw" or "Wo".
        /// </summary>
        public static string CreateFlagsAccess(Access access)
        {
            return access.ToString();
        }

        /// <summary>
        /// "T", "R", "TR", or "N" for no mapping.
        /// </summary>
        public static string CreateFlagsMapping(PdoMapping mapping)
        {
            switch (mapping)
            {
                case PdoMapping.TxPdo:
                    return "T";
                case PdoMapping.RxPdo:
                    return "R";
                case PdoMapping.TxOrRxPdo:
                    return "TR";
                default:
                    return "N";
            }
        }

        /// <summary>
        /// Text of the first element below element with this tag, or defaultValue when there is
        /// none.
        /// </summary>
        public static string GetInnerTextByTagName(XmlElement element, string tagName, string defaultValue)
        {
            XmlNodeList nodes = element.GetElementsByTagName(tagName);
            return nodes.Count > 0 ? nodes[0].InnerText : defaultValue;
        }

        /// <summary>
        /// The CoE code of a base data type name such as "UINT" or "STRING(8)", or 0
        /// (DataType.BasedOn) for a type defined from others.
        /// </summary>
        public static ushort IsBasedDataType(string dataType)
        {
            string name = dataType.Split('(')[0];
            if (!Enum.IsDefined(typeof(DataType), name))
            {
                return (ushort)DataType.BasedOn;
            }
            return (ushort)(DataType)Enum.Parse(typeof(DataType), name);
        }

        public static bool IsDataType(string dataType)
        {
            return IsBasedDataType(dataType) != (ushort)DataType.BasedOn;
        }

        /// <summary>
        /// Byte length of a fixed-size base data type; 0 for strings and unknown codes.
        /// </summary>
        public static int DataLengthByDataType(ushort dataType)
        {
            switch ((DataType)dataType)
            {
                case DataType.BOOL:
                case DataType.SINT:
                case DataType.USINT:
                case DataType.BYTE:
                    return 1;
                case DataType.INT:
                case DataType.UINT:
                    return 2;
                case DataType.DINT:
                case DataType.UDINT:
                case DataType.REAL:
                    return 4;
                case DataType.LINT:
                case DataType.ULINT:
                case DataType.LREAL:
                    return 8;
                default:
                    return 0;
            }
        }

        public static string ConvertDatatypeFromUshortToString(ushort dataType)
        {
            return ((DataType)dataType).ToString();
        }

        /// <summary>
        /// The first length bytes of data in reverse order.
        /// </summary>
        public static byte[] ReverseByteArray(int length, byte[] data)
        {
            byte[] result = new byte[length];
            Array.Copy(data, result, length);
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// Hex text ("12C" or "0x12C") as the little-endian bytes of the data type, so
        /// ("12C", "UINT") gives 2C 01. Null when the type has no fixed size or the value does not
        /// fit.
        /// </summary>
        public static byte[] ReverseByteArray(string value, string dataType)
        {
            int length = DataLengthByDataType(IsBasedDataType(dataType));
            ulong number;
            if (length == 0 || !ulong.TryParse(Regex.Replace(value, "^0[xX]", ""), NumberStyles.HexNumber, null, out number))
            {
                return null;
            }
            if (length < 8 && number >> (length * 8) != 0)
            {
                return null;
            }
            byte[] result = new byte[length];
            Array.Copy(BitConverter.GetBytes(number), result, length);
            return result;
        }

        /// <summary>
        /// Hex text as the little-endian hex text of the data type, so ("12C", "UINT") gives
        /// "2C01"; empty when it cannot be converted.
        /// </summary>
        public static string GetReverseFromDataType(string value, string dataType)
        {
            byte[] bytes = ReverseByteArray(value, dataType);
            return bytes == null ? string.Empty : BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// Big-endian hex text as the decimal text of the data type: signed types are two's
        /// complement and REAL/LREAL are IEEE floats. Empty when it cannot be converted.
        /// </summary>
        public static string HexDatatoDec(string value, string dataType)
        {
            ulong number;
            if (!ulong.TryParse(value, NumberStyles.HexNumber, null, out number))
            {
                return string.Empty;
            }
            return FormatValue(number, dataType);
        }

        /// <summary>
        /// The value of init command data, which is hex text in little-endian order as in the ESI
        /// file ("E803" for UINT gives 1000). Data of a type without a fixed size comes back as it
        /// is.
        /// </summary>
        public static object GetValueFromDataType(string dataType, string value)
        {
            int length = DataLengthByDataType(IsBasedDataType(dataType));
            if (length == 0)
            {
                return value;
            }
            ulong number = 0;
            for (int i = 0; i < length && i * 2 + 2 <= value.Length; i++)
            {
                number |= (ulong)byte.Parse(value.Substring(i * 2, 2), NumberStyles.HexNumber) << (8 * i);
            }
            return FormatValue(number, dataType);
        }

        /// <summary>
        /// Unsigned decimal digits, or hex written "16#..".
        /// </summary>
        public static bool CheckParameterInputData(string value)
        {
            return value != null && Regex.IsMatch(value, "^([0-9]+|16#[0-9A-Fa-f]+)$");
        }

        private static string FormatValue(ulong number, string dataType)
        {
            DataType type = (DataType)IsBasedDataType(dataType);
            int bits = DataLengthByDataType((ushort)type) * 8;
            switch (type)
            {
                case DataType.SINT:
                case DataType.INT:
                case DataType.DINT:
                case DataType.LINT:
                    return (((long)number << (64 - bits)) >> (64 - bits)).ToString();
                case DataType.REAL:
                    return BitConverter.ToSingle(BitConverter.GetBytes((uint)number), 0).ToString(CultureInfo.InvariantCulture);
                case DataType.LREAL:
                    return BitConverter.Int64BitsToDouble((long)number).ToString(CultureInfo.InvariantCulture);
                default:
                    return number.ToString();
            }
        }
    }
}
