using System;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Conversions of the numbers that a PLC or a legacy file keeps for a description-file version.
    /// A version's hex digits without its dots are the number: "1.02" is 0x0102.
    /// </summary>
    public static class DataConvert
    {
        /// <summary>
        /// The version text of a version number whose last two bytes are the major and the minor
        /// version: 0x0102 gives "1.02".
        /// </summary>
        public static string GetDdfVersionFromLast2Bytes(int version)
        {
            return ((version >> 8) & 0xFF).ToString("X") + "." + (version & 0xFF).ToString("X2");
        }

        /// <summary>The number of a version: "1.02" gives 0x0102.</summary>
        public static uint GetDdfVersionFromString(string version)
        {
            return Convert.ToUInt32(version.Replace(".", string.Empty), 16);
        }
    }
}
