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
