using System;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Conversions of the words that a device sends.
    /// </summary>
    public static class Tool
    {
        /// <summary>
        /// The float whose IEEE 754 bits are the high word followed by the low word.
        /// </summary>
        public static float ConvertUshortToFloat(ushort high, ushort low)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(((uint)high << 16) | low), 0);
        }
    }
}
