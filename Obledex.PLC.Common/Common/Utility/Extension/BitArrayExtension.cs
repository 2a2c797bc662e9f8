using System.Collections;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Bit array helpers.
    /// </summary>
    public static class BitArrayExtension
    {
        /// <summary>
        /// The bits as bytes, bit 0 in the lowest bit of the first byte.
        /// </summary>
        public static byte[] ToByteArray(this BitArray bits)
        {
            var bytes = new byte[(bits.Length + 7) / 8];
            bits.CopyTo(bytes, 0);
            return bytes;
        }
    }
}
