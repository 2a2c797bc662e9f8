using System.Reflection;
using Delta.IO;

namespace ECATBuilder
{
    public static class ECATProjectInfo
    {
        /// <summary>
        /// Writes the version file that the ECAT project file packs: [Version] with the version of
        /// the project index and of the program that saved it.
        /// </summary>
        public static void WriteVersionInfo(string path)
        {
            Ini ini = new Ini(path);
            ini.WriteString("Version", "Project", ECATProjectIndexInfo.GetInstance().VersionNo.ToString());
            ini.WriteString("Version", "ECATBuilder", Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }
    }
}
