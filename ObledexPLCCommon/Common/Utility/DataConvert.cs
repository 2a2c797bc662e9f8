using System;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Description-file versions and the numbers that PLCs report for them. A version's hex digits
    /// without its dots are the number: "1.07.0" is 0x1070.
    /// </summary>
    public static class DataConvert
    {
        /// <summary>The version of a 2-byte number: 0x1070 gives "1.07.0".</summary>
        public static string GetDdfVersionFromLast2Bytes(int value)
        {
            return string.Format("{0:X}.{1:X2}.{2:X}", (value >> 12) & 0xF, (value >> 4) & 0xFF, value & 0xF);
        }

        /// <summary>The number of a version: "1.07.0" gives 0x1070.</summary>
        public static uint GetDdfVersionFromString(string version)
        {
            return Convert.ToUInt32(version.Replace(".", string.Empty), 16);
        }
    }
}
