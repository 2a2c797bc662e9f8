// Stand-in for the static DataHandling helper of the maker's library, with the members that
// the ESI parser (Obledex.ESIPaser) calls. Hex-aware number parsing is left to the DataHandling project's TypeConvert.
using System;
using System.Globalization;
using System.Text;

namespace Delta.General
{
    public static class DataHandling
    {
        /// <summary>
        /// Turns hex text, two digits a character, into the ASCII string it encodes; trailing NUL
        /// characters are dropped. For example "414200" gives "AB".
        /// </summary>
        public static string AsciiStringToString(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return Encoding.ASCII.GetString(bytes).TrimEnd('\0');
        }

        /// <summary>
        /// Decimal, or hex when the text holds "0x".
        /// </summary>
        public static bool UIntTryParse(string s, out uint result)
        {
            return global::DataHandling.TypeConvert.UInt32TryParse(s, out result);
        }

        public static ushort ReverseBytes(ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }

        public static uint ReverseBytes(uint value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }
    }
}
