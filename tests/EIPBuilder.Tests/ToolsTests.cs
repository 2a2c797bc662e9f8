using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using EIPBuilder.Utility;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// The Tools menu's launchers start the tools that the build puts beside the program, and a File Manager that
    /// finishes on its own makes a running builder reload its product list.
    /// </summary>
    public class ToolsTests
    {
        /// <summary>The programs that this test process started whose command line names exe.</summary>
        private static int[] Started(string exe)
        {
            string self = Process.GetCurrentProcess().Id.ToString();
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(pid => pid.All(char.IsDigit)).Where(pid =>
            {
                try
                {
                    return File.ReadAllText("/proc/" + pid + "/stat").Split(')').Last().Split(' ')[2] == self
                        && File.ReadAllText("/proc/" + pid + "/cmdline").Contains(exe);
                }
                catch (IOException)
                {
                    return false;
                }
            }).Select(int.Parse).ToArray();
        }

        private static void Kill(string exe)
        {
            foreach (int pid in Started(exe))
                Process.GetProcessById(pid).Kill();
        }

        [Fact]
        public void EachLauncherStartsItsToolAndTheFileManagerInstallsOnItsRoot()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                // The program's own folder, where the build puts the tools and the File Manager's roots.
                ProjectInfo.EipExePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
                foreach (string[] tool in new[] { new[] { "Menu_EDSBuilder_ItemClick", "EDSBuilder.exe" }, new[] { "Menu_IPSetting_ItemClick", "IPManager.exe" } })
                {
                    driver.Menu(tool[0]);
                    bool started = Driver.Pump(() => Started(tool[1]).Length == 1, 30000);
                    Kill(tool[1]);
                    Assert.True(started, tool[1]);
                }

                // The File Manager makes the folders of its EIP root once it has read its argument; the launcher
                // waits for it, so it is closed from another thread once they are there, and its root is taken from
                // its command line.
                string eds = Path.Combine(ProjectInfo.EipExePath, "DescrFile", "EIP_EDS");
                foreach (string made in new[] { "Index_Table", "Image/ProdIcon" })
                    if (Directory.Exists(Path.Combine(eds, made)))
                        Directory.Delete(Path.Combine(eds, made), true);
                bool madeRoot = false;
                string root = null;
                Thread closer = new Thread(() =>
                {
                    DateTime end = DateTime.Now.AddSeconds(120);
                    while (!(madeRoot = Directory.Exists(Path.Combine(eds, "Image", "ProdIcon"))) && DateTime.Now < end)
                        Thread.Sleep(100);
                    root = Started("FileManager.exe").Select(pid => File.ReadAllText("/proc/" + pid + "/cmdline").Split('\'')[1]).FirstOrDefault();
                    Kill("FileManager.exe");
                });
                closer.Start();
                driver.Menu("Menu_EDSImporter_ItemClick");
                closer.Join();
                Assert.True(madeRoot);

                // An EDS installed on that root by the File Manager's wizard is in the catalog, with its picture.
                using (FileManager.Tests.Wizard wizard = new FileManager.Tests.Wizard("EIP", root))
                {
                    wizard.ImportFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "DescrFile", "EIP_EDS", "0388000C123400010001.eds"));
                    wizard.Next();
                    Assert.Empty(wizard.Messages);
                }
                Assert.Single(XElement.Load(Path.Combine(eds, "Index_Table", "ProdCatalog.edsit")).Descendants("EdsName0388000C123400010001"));
                Assert.True(File.Exists(Path.Combine(eds, "Image", "ProdNetIcon", "0388000C123400010001.png")));
                Assert.Empty(driver.Messages);
            }
        }

        [Fact]
        public void FileManagerMessageReloadsTheProductList()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                driver.ExpectFile(Path.Combine(driver.Folder, "Tools.eip"));
                driver.Menu("Menu_New_ItemClick");
                Func<string, bool> listed = name => driver.Form.GetProdListForm().GetProductList().Nodes.Find(name, true).Any();
                Assert.True(listed("Test Adapter"));

                // What the File Manager changed in the catalog, then its message when it is done.
                string catalog = Path.Combine(driver.Folder, "DescrFile", "EIP_EDS", "Index_Table", "ProdCatalog.edsit");
                File.WriteAllText(catalog, File.ReadAllText(catalog).Replace("Test Adapter", "Other Adapter"));
                new FileManager.Eip.EipMain().OnWizardComplete();

                Assert.True(Driver.Pump(() => listed("Other Adapter")));
            }
        }
    }
}
