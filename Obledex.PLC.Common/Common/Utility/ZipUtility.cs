/*
 * Compresses and decompresses whole byte arrays in memory with GZip; UnGZip reverses GZip, so a
 * round trip gives back the input bytes.
 */
using System.IO;
using System.IO.Compression;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// GZip compression of byte arrays.
    /// </summary>
    public static class ZipUtility
    {
        public static byte[] GZip(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                // Read only after the inner using ends, since disposing the GZip stream flushes
                // its last block and footer; ToArray still works on the closed MemoryStream.
                return output.ToArray();
            }
        }

        public static byte[] UnGZip(byte[] data)
        {
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
