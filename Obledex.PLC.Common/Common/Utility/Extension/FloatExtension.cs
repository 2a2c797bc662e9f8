using System;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Float helpers.
    /// </summary>
    public static class FloatExtension
    {
        /// <summary>
        /// The IEEE 754 bits of the value as 8 hex digits: 1.5f gives "3FC00000". The reverse of
        /// ConvertIEEE754HexStringToFloat.
        /// </summary>
        public static string ToIEEE754HexString(this float value)
        {
            return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0).ToString("X8");
        }
    }
}
