using System;
using System.IO;
using System.Linq;

namespace IPManager.Tests
{
    /// <summary>
    /// The program's folder in My Documents, where it keeps IPManager.ini: set aside for a test
    /// and put back after it.
    /// </summary>
    internal sealed class Documents : IDisposable
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Fabrikam Controls");
        public static readonly string Ini = Path.Combine(Folder, "IPManager.ini");
        private static readonly string Backup = Folder + ".before-tests";

        public Documents()
        {
            if (Directory.Exists(Folder) && !Directory.Exists(Backup))
            {
                Directory.Move(Folder, Backup);
            }
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>An INI as the program saves it: the test adapter and the mappings "MAC,IP,Port".</summary>
        public static void Write(params string[] mappings)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Ini, "[Vendor]\nNetworkInterface=" + TestLink.Adapter + "\n[MappingList]\nMapping="
                + string.Concat(mappings.Select((m, i) => i + ",")) + "\n"
                + string.Concat(mappings.Select((m, i) => string.Format("[{0}]\nMACAddress={1}\nIPAddress={2}\nPort={3}\n", i, m.Split(',')[0], m.Split(',')[1], m.Split(',')[2]))));
        }

        public void Dispose()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            if (Directory.Exists(Backup))
            {
                Directory.Move(Backup, Folder);
            }
        }
    }
}
