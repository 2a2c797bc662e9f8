using System.IO;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Binary reader helpers.
    /// </summary>
    public static class BinaryReaderExtension
    {
        /// <summary>Whether the reader is at the end of its stream.</summary>
        public static bool EOF(this BinaryReader reader)
        {
            return reader.BaseStream.Position >= reader.BaseStream.Length;
        }
    }
}
