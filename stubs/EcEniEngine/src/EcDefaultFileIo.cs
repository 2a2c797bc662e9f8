// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): where the engine finds and puts its files.
using System.IO;

namespace EcEniEngine
{
    public class EcDefaultFileIo
    {
        /// <summary>
        /// Folder of the ESI files (*.xml).
        /// </summary>
        public string EsiPath { get; set; }
        public string EsiCacheFilename { get; set; }
        public string LogFileName { get; set; }

        public string GetLogFileName()
        {
            return LogFileName;
        }

        /// <summary>
        /// The folder that holds the engine, next to the program.
        /// </summary>
        public static string GetInstallDir()
        {
            return Path.GetDirectoryName(typeof(EcDefaultFileIo).Assembly.Location);
        }
    }
}
