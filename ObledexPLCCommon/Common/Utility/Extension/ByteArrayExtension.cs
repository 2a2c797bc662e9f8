namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Byte array helpers.
    /// </summary>
    public static class ByteArrayExtension
    {
        /// <summary>
        /// { 0x1A, 0x02 } gives "1A02".
        /// </summary>
        public static string ByteArrayToHexString(this byte[] bytes)
        {
            return System.BitConverter.ToString(bytes).Replace("-", string.Empty);
        }
    }
}
