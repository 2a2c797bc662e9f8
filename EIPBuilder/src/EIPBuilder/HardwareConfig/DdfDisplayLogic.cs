/*
 * Turns a raw DDF value into display text according to its numeric field code.
 * GetDdfDataByFieldType casts the code to FieldType. For binary, decimal and single-precision
 * fields it parses the value string and returns the number's text. For a few named combo and bit
 * entries it returns fixed placeholders, and any other combination yields an empty string.
 * StringToByteArray serves only the float path, turning hex text into bytes.
 */
using System;

namespace EIPBuilder.HardwareConfig
{
    public class DdfDisplayLogic
    {
        /// <summary>
        /// Codes arrive as decimal strings and are cast straight to this enum, so the numbers are
        /// fixed. Binary is 1 through Double at 7, String restarts at 15 through
        /// ComboboxMultiParameter at 32, and the block from 100 ends at Reserv, 112. Inserting a
        /// member inside a block shifts every later code.
        /// </summary>
        public enum FieldType
        {
            Binary = 1,
            Octal,
            Decimal,
            Hexadecimal,
            Single,
            Float,
            Double,
            String = 15,
            Password,
            IP,
            Checkbox_index,  // display : checkbox style ,value : 1 or 0
            Time,
            Date,
            Combobox_index,
            Combobox_noIndex,
            BitParameters,
            MAC,
            TimeZone,
            Base64String,   // String - Base64 encode
            Base64Pw,       // Password - Base64 encode
            StringNewLine,  // String - change next Line show
            UserDefine,
            StringUnicode,  // String - Unicode
            ComboboxOtherSource,
            ComboboxMultiParameter,
            DataExchangeProductStartingAddressD = 100,
            DataExchangeDataLengthD,
            DataExchangeProductStartingAddressM,
            DataExchangeDataLengthM,
            CpuModuleDProductStartingAddress,
            IoModuleRegisterProductStartingAddress,
            DataExchangeWordLength,
            CpuModuleMProductStartingAddress,
            IoModuleCoilProductStartingAddress,
            DataExchangeBitLength,
            NumberParameter,
            StateParameters,
            Reserv = 112
        }

        /// <summary>
        /// Only "Min", "Max" and "Default" are compared for type, which defaults to "Default".
        /// strType is read only for Binary, Decimal and Single, and strKey only for Combobox_index
        /// and BitParameters. In those two cases strKey must not be null, because Trim is called on
        /// it.
        /// </summary>
        public static string GetDdfDataByFieldType(string strField, string strType, string hexString, string strKey,string type="Default")
        {

            string strResult = string.Empty;

            // A null strField converts to 0, and non-numeric text throws FormatException. A number
            // with no matching member is still cast, matches no case and returns the empty string.
            FieldType RealField = (FieldType)Convert.ToInt32(strField);
            switch (RealField)
            {
                case FieldType.Binary:
                    {
                        // The value is read as base-2 digits, so "101" gives "5". A strType other
                        // than u16 or u32 breaks out to the empty result, and digits too wide for
                        // the chosen type throw OverflowException.
                        if (strType == "u16")
                            return Convert.ToUInt16(hexString, 2).ToString();
                        else if (strType == "u32")
                            return Convert.ToUInt32(hexString, 2).ToString();
                        break;
                    }
                case FieldType.Decimal:
                    {
                        // The input is parsed as hexadecimal and returned as decimal text: "00FF"
                        // with u16 gives "255".
                        if (strType == "u16")
                            return Convert.ToUInt16(hexString, 16).ToString();
                        else if (strType == "u32")
                            return Convert.ToUInt32(hexString, 16).ToString();
                        break;
                    }
                case FieldType.Single:
                    {
                        if (strType == "fl32")
                        {
                            // A "*" value maps to float.MinValue for Min and float.MaxValue for
                            // Max, formatted by the current culture. A "*" under Default is not
                            // caught here and goes on to ReverseByte.
                            if (type == "Min" && hexString == "*")
                            {
                                float f = float.MinValue;
                                return f.ToString();
                            }
                            if (type == "Max" && hexString == "*")
                            {
                                return float.MaxValue.ToString();
                            }
                            hexString=EIPBuilder.Utility.DataHandling.ReverseByte(hexString);
                            // If ReverseByte returns an empty string, conversion is skipped and
                            // the method returns the empty result.
                            if (hexString != "")
                            {
                                byte[] barr = StringToByteArray(hexString);
                                // BitConverter reads the first four bytes in the machine's byte
                                // order. Fewer than four bytes throw, and any extra bytes are
                                // ignored.
                                float fValue = BitConverter.ToSingle(barr, 0);

                                return fValue.ToString();
                            }

                        }

                        break;
                    }
                case FieldType.Combobox_index:
                    {
                        // These match only the trimmed key "CH0~CH3 Mode setting": Min and Max
                        // give "-", and Default gives "Disable".
                        if (type == "Min" && strKey.Trim() == "CH0~CH3 Mode setting") { return "-"; }
                        if (type == "Max" && strKey.Trim() == "CH0~CH3 Mode setting") { return "-"; }
                        if (type == "Default" && strKey.Trim() == "CH0~CH3 Mode setting") { return "Disable"; }
                        break;
                    }
                case FieldType.BitParameters:
                    {
                        // Min and Max for the three listed keys give "-". Default, and any other
                        // key, return the empty string.
                        if (type == "Min" && strKey.Trim() == "Channel Alarm") { return "-"; }
                        if (type == "Max" && strKey.Trim() == "Channel Alarm") { return "-"; }
                        if (type == "Min" && strKey.Trim() == "Interrupt Enable") { return "-"; }
                        if (type == "Max" && strKey.Trim() == "Interrupt Enable") { return "-"; }
                        if (type == "Min" && strKey.Trim() == "Warming LED") { return "-"; }
                        if (type == "Max" && strKey.Trim() == "Warming LED") { return "-"; }
                        break;
                    }
            }
            return strResult;
        }

        /// <summary>
        /// Expects an even number of hex digits: "0x3F80" becomes "3f80", then bytes {0x3F, 0x80}.
        /// An odd count makes the last Substring throw. Replace strips every "0x", not only a
        /// leading one.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            hex = hex.ToLower().Replace("0x", "");
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }
    }
}
