using System;
using System.IO;

namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// Where the installed description files and their database are kept. The sub-folders and the
    /// database file follow DESCRIPTION_PATH, which a host (or a test) may point elsewhere.
    /// </summary>
    public static class ProjectInfo
    {
        public static string DESCRIPTION_PATH { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obledex", "PLC", "Description File");

        public static string DESCRIPTION_PATH_DDF => Path.Combine(DESCRIPTION_PATH, "DDF");

        public static string DESCRIPTION_PATH_EIPEDS => Path.Combine(DESCRIPTION_PATH, "EDS");

        public static string DESCRIPTION_PATH_IODD => Path.Combine(DESCRIPTION_PATH, "IODD");

        public static string DATABASE_PATH => Path.Combine(DESCRIPTION_PATH, "Database", "DescriptionFile.json");

        /// <summary>
        /// Version stamped into the database file; a file with another version is read as empty.
        /// </summary>
        public const string DATABASE_VERSION = "1.0";

        /// <summary>
        /// How the program was started; the host sets it.
        /// </summary>
        public static AppStartupMethod StartupType { get; set; } = AppStartupMethod.Standalone;
    }
}
