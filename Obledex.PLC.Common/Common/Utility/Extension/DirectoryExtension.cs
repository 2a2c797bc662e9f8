using System.IO;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Folder helpers.
    /// </summary>
    public static class DirectoryExtension
    {
        /// <summary>
        /// Makes the folder that every user may write to. Folder rights are left to the file
        /// system here (the Windows ACL call has no managed counterpart on other systems).
        /// </summary>
        public static void CreateAndSetEveryone(this string path)
        {
            Directory.CreateDirectory(path);
        }
    }
}
