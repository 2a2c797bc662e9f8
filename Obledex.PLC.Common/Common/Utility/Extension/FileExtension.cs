using System.IO;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class FileExtension
    {
        /// <summary>
        /// Copies the file (replacing the target) and clears the copy's read-only flag.
        /// </summary>
        public static void CopyAndSetFileNotReadOnly(this string sourceFileName, string destFileName)
        {
            File.Copy(sourceFileName, destFileName, true);
            var attributes = File.GetAttributes(destFileName);
            File.SetAttributes(destFileName, attributes & ~FileAttributes.ReadOnly);
        }
    }
}
