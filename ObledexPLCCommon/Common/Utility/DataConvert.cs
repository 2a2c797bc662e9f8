namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Conversions of the numbers that a PLC or a legacy file keeps.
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
    }
}
