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

        /// <summary>
        /// Swaps the two bytes of each word: { 1, 2, 3, 4 } gives { 2, 1, 4, 3 }; an odd last byte stays.
        /// </summary>
        public static byte[] ByteArraySwap(this byte[] bytes)
        {
            var swapped = (byte[])bytes.Clone();
            for (int i = 0; i + 1 < swapped.Length; i += 2)
            {
                swapped[i] = bytes[i + 1];
                swapped[i + 1] = bytes[i];
            }
            return swapped;
        }

        public static byte[] GZip(this byte[] bytes)
        {
            return ZipUtility.GZip(bytes);
        }

        public static byte[] UnGZip(this byte[] bytes)
        {
            return ZipUtility.UnGZip(bytes);
        }
    }
}
