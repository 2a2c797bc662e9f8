namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Number helpers.
    /// </summary>
    public static class IntExtension
    {
        /// <summary>
        /// Swaps the byte order (the PLC sends big-endian words).
        /// </summary>
        public static ushort ReverseBytes(this ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }

        public static uint ReverseBytes(this uint value)
        {
            return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
        }

        /// <summary>
        /// The address whose first byte is the value's highest: 3232235521 gives "192.168.0.1".
        /// </summary>
        /// <summary>Whether the bit is set.</summary>
        public static bool GetBitState(this int value, int bit)
        {
            return ((value >> bit) & 1) == 1;
        }

        /// <summary>The value in binary digits, padded with zeros to the length.</summary>
        public static string IntToBinString(this int value, int length)
        {
            return System.Convert.ToString(value, 2).PadLeft(length, '0');
        }

        public static string ToIpAddressString(this uint value)
        {
            return $"{value >> 24}.{(value >> 16) & 0xFF}.{(value >> 8) & 0xFF}.{value & 0xFF}";
        }

        /// <summary>
        /// The size bits of the value that start at bit offset.
        /// </summary>
        public static int GetRangeValue(this int value, int offset, int size)
        {
            return (int)(((uint)value >> offset) & (size >= 32 ? uint.MaxValue : (1u << size) - 1));
        }

        /// <summary>
        /// Bit number bit of the value (0 or 1).
        /// </summary>
        public static int GetBitValue(this uint? value, int bit)
        {
            return (int)((value.GetValueOrDefault() >> bit) & 1);
        }

        /// <summary>
        /// Bits first to last (both included) of the value.
        /// </summary>
        public static int GetBitRangeValue(this uint? value, int first, int last)
        {
            return ((int)value.GetValueOrDefault()).GetRangeValue(first, last - first + 1);
        }
    }
}
