// Stand-in for a PLC (a device, not rebuilt): helpers for the hex text of its configuration file.
using System;
using System.Linq;

namespace PlcSimulator
{
    /// <summary>Numbers and byte strings of the configuration file, written in hex.</summary>
    internal static class Hex
    {
        public static uint Number(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? 0 : Convert.ToUInt32(text.Trim(), 16);
        }

        /// <summary>Hex digits, spaces between them allowed: "0102 03" gives 1, 2, 3.</summary>
        public static byte[] Bytes(string text)
        {
            string digits = new string((text ?? string.Empty).Where(Uri.IsHexDigit).ToArray());
            return Enumerable.Range(0, digits.Length / 2).Select(i => Convert.ToByte(digits.Substring(i * 2, 2), 16)).ToArray();
        }

        /// <summary>Big-endian words from hex text: "0001 0002" gives 1, 2.</summary>
        public static ushort[] Words(string text)
        {
            byte[] bytes = Bytes(text);
            return Enumerable.Range(0, bytes.Length / 2).Select(i => (ushort)((bytes[i * 2] << 8) | bytes[i * 2 + 1])).ToArray();
        }
    }
}
