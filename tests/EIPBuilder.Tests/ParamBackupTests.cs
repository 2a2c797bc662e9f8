/*
 * Drives two station pages through the real forms and checks what reaches the servers behind them.
 * ParamBackupTests uses a PlcServer loaded from plc.json and a CommgrServer that routes the
 * station's endpoint to it. EipParamTests uses an EipDevice.Device bound to the station's address.
 * Each class builds its servers in the constructor, and OpenPage makes a new project with one
 * station and shows its tab as a click would. The tests then press buttons or bar items and read
 * the Driver's Messages list. Click waits with Driver.Pump for a new message, so every button it
 * presses must add at least one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Commgr;
using DevExpress.XtraBars;
using DevExpress.XtraTab;
using EIPBuilder.Parameter;
using EIPBuilder.NetworkNode;
using EIPBuilder.ParameterBackup;
using EIPBuilder.Utility;
using PlcSimulator;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// A station's parameter backup page (ParamBackupForm) against the PLC stand-in's backup device at
    /// station 3 (stubs/PlcSimulator/plc.json), reached through the COMMGR stand-in on loopback: the
    /// station's IP is 127.0.0.1, and the COMMGR sends its port 502 to the PLC stand-in.
    /// </summary>
    public class ParamBackupTests : IDisposable
    {
        /// <summary>
        /// The Param= text a backup of the device at station 3 is expected to write; the restore
        /// test alters its first four characters.
        /// </summary>
        private const string DeviceParameters = "0001000200030004000500060007000800090010001100120013001400150016";
        private readonly PlcServer plc;
        private readonly CommgrServer commgr;
        private readonly Driver driver = new Driver(NodeProtocol.EIP);
        /// <summary>
        /// Set by OpenPage to the station's CPU module, so a test can change the backup or restore
        /// path after the page is open.
        /// </summary>
        private ModuleInfo module;

        public ParamBackupTests()
        {
            plc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plc.json"));
            // Start(0) returns the port the server actually listens on, and the COMMGR route on
            // the next line points at it.
            int plcPort = plc.Start(0);
            commgr = new CommgrServer(new Dictionary<string, string> { { "127.0.0.1:502", "127.0.0.1:" + plcPort } });
            // Written into the Driver's folder before any page connects; it holds the COMMGR port
            // and one Ethernet driver entry on 127.0.0.1.
            File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"),
                "[COMMGR]\nPORT=" + commgr.Start(0) + "\n[COMMGR_DRIVER]\n0=Ethernet,ETHERNET_PORT,127.0.0.1\n");
        }

        public void Dispose()
        {
            // The driver is released ahead of the COMMGR and PLC servers its forms talk to.
            driver.Dispose();
            commgr.Dispose();
            plc.Dispose();
        }

        /// <summary>A new project with one station at 127.0.0.1 whose page opens as a click on the station opens it.</summary>
        private ParamBackupForm OpenPage(string password, string backupFile)
        {
            // Registers Backup.eip in the Driver's folder ahead of the New command that follows.
            driver.ExpectFile(Path.Combine(driver.Folder, "Backup.eip"));
            driver.Menu("Menu_New_ItemClick");
            // Nodes.Find with true searches the whole product tree by key; First throws if no Test
            // Adapter is listed.
            int id = driver.Form.AddStation(driver.Form.GetProdListForm().GetProductList().Nodes.Find("Test Adapter", true).First());
            module = ProjectInfo.GetOperator().GetCpuModule(id);
            // IpStrToUint turns the dotted text into the integer form that PortList stores.
            module.PortList[0].IPAddr = DataHandling.IpStrToUint("127.0.0.1");
            // The page's buttons use the model's password and backup path, so a test can still
            // change them later, as the first test does with BackupPath.
            module.ParamBackup.Password = password;
            module.ParamBackup.BackupPath = backupFile;
            driver.Form.GetNWForm().ShowBottomTab_StationInfo(ProjectInfo.GetOperator().GetNode(id), module);
            // Single throws unless exactly one ParamBackupForm exists under the network form.
            ParamBackupForm page = Driver.Find<ParamBackupForm>(driver.Form.GetNWForm()).Single();
            XtraTabControl tabs = Driver.Find<XtraTabControl>(driver.Form.GetNWForm()).Single();
            // The page's parent is its tab page; selecting it shows the page, and DoEvents lets
            // the resulting layout messages run.
            tabs.SelectedTabPage = (XtraTabPage)page.Parent;
            Application.DoEvents();
            // Station 3 is the backup device's station in plc.json.
            Control("textEditStationId", page).Text = "3";
            return page;
        }

        /// <summary>
        /// Returns the first descendant with that name; First throws if there is none.
        /// </summary>
        private static Control Control(string name, Control page)
        {
            return Driver.Find<Control>(page).First(c => c.Name == name);
        }

        private string Click(string button, ParamBackupForm page)
        {
            // The count before the click, so the wait below only accepts a message that the click
            // adds.
            int count = driver.Messages.Count;
            ((Button)Control(button, page)).PerformClick();
            // A false result from Pump fails the assertion rather than leaving the test waiting.
            Assert.True(Driver.Pump(() => driver.Messages.Count > count));
            // Only the last message is returned, so if several arrive, only the final one is
            // checked.
            return driver.Messages.Last();
        }

        private static string Param(string file)
        {
            // Takes the text after the six characters of "Param=" on the first such line; First
            // throws if the file has none.
            return File.ReadAllLines(file).First(l => l.StartsWith("Param=")).Substring(6);
        }

        [Fact]
        public void BackupThenRestoreWritesTheFilesParametersToTheDevice()
        {
            string first = Path.Combine(driver.Folder, "3_first.par");
            ParamBackupForm page = OpenPage("1234", first);

            // Upload reads the device's parameters into the file set as BackupPath.
            Assert.Equal("All done.", Click("btn_Upload", page));
            Assert.Equal(DeviceParameters, Param(first));
            // A successful backup also sets the restore path to the file just written, so the
            // Download below needs no path of its own.
            Assert.Equal(first, module.ParamBackup.RestorePath);

            // The file's parameters changed, restored, then backed up again into a second file.
            string changed = "FFEE" + DeviceParameters.Substring(4);
            // Example: the Param value becomes FFEE followed by the original from index 4 on, so
            // only its first four characters differ.
            File.WriteAllText(first, File.ReadAllText(first).Replace(DeviceParameters, changed));
            Assert.Equal("All done.", Click("btn_Download", page));
            string second = Path.Combine(driver.Folder, "3_second.par");
            // Pointing BackupPath at a new file leaves the edited first file alone, so the second
            // backup shows what the device now holds.
            module.ParamBackup.BackupPath = second;
            Assert.Equal("All done.", Click("btn_Upload", page));
            // This matches the edited value only if the restore really reached the device.
            Assert.Equal(changed, Param(second));
        }

        [Fact]
        public void BackupWithAWrongPasswordSaysSo()
        {
            // 9999 differs from the 1234 that the successful test uses, so the device refuses the
            // backup.
            ParamBackupForm page = OpenPage("9999", Path.Combine(driver.Folder, "3_wrong.par"));

            Assert.Contains("The password does not match.", Click("btn_Upload", page));
        }

        [Fact]
        public void AFailedBackupKeepsTheEarlierBackupFile()
        {
            string file = Path.Combine(driver.Folder, "3_kept.par");
            // Contents of a backup made earlier; they only need to differ from what a fresh backup
            // would write.
            string earlier = "[Backup]\nProductCode=00DC0001000000000000000000000001\nVersion=1.3.0.0\nID=3\nFileSize=2\nParam=ABCD\n";
            File.WriteAllText(file, earlier);
            ParamBackupForm page = OpenPage("9999", file);

            Assert.Contains("The password does not match.", Click("btn_Upload", page));
            // The file is unchanged character for character, so a refused backup writes nothing
            // over it.
            Assert.Equal(earlier, File.ReadAllText(file));
        }

        [Fact]
        public void RestoreOfAnotherVersionsBackupFailsTheCompatibilityCheck()
        {
            string file = Path.Combine(driver.Folder, "3_other.par");
            File.WriteAllText(file, "[Backup]\nProductCode=00DC0001000000000000000000000001\nVersion=1.3.0.0\nID=3\nFileSize=2\nParam=ABCD\n");
            // The backup path is left empty because this test only restores, from the path set
            // next.
            ParamBackupForm page = OpenPage("1234", "");
            module.ParamBackup.RestorePath = file;

            // Only the check's wording is matched, since the message may carry more text around
            // it.
            Assert.Contains("compatibility check failed", Click("btn_Download", page));
        }
    }

    /// <summary>
    /// A station's EtherNet/IP parameter page in online mode (EipParam) against the EtherNet/IP device
    /// stand-in on 127.0.0.4:44818, the station's IP on its line.
    /// </summary>
    public class EipParamTests : IDisposable
    {
        private readonly EipDevice.Device device = new EipDevice.Device(IPAddress.Parse("127.0.0.4"));
        private readonly Driver driver = new Driver(NodeProtocol.EIP);

        public EipParamTests()
        {
            // Started before any page opens a connection.
            device.Start();
            // The value texts of the page beside the program.
            string reference = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reference");
            // GetFiles is not recursive, so only the top-level files of the reference folder are
            // copied.
            Directory.CreateDirectory(Path.Combine(driver.Folder, "reference"));
            foreach (string file in Directory.GetFiles(reference))
                File.Copy(file, Path.Combine(driver.Folder, "reference", Path.GetFileName(file)));
        }

        public void Dispose()
        {
            driver.Dispose();
            device.Stop();
        }

        /// <summary>
        /// The bar items are private fields read by reflection; a misspelt name makes GetField
        /// return null and the click throw a NullReferenceException.
        /// </summary>
        private static void Click(EipParam page, string item)
        {
            ((BarItem)typeof(EipParam).GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).PerformClick();
            // DoEvents runs the UI work that the click queued before the test reads the page.
            Application.DoEvents();
        }

        /// <summary>A new project with the station at 127.0.0.4 on a line, and its page as a click on the station in online mode shows it.</summary>
        private EipParam OpenPage(out int station)
        {
            driver.ExpectFile(Path.Combine(driver.Folder, "Online.eip"));
            driver.Menu("Menu_New_ItemClick");
            BaseOperator op = ProjectInfo.GetOperator();
            station = driver.Form.AddStation(driver.Form.GetProdListForm().GetProductList().Nodes.Find("Test Adapter", true).First());
            // The station's CPU port 0 is put on a new line and then given the device's address.
            int line = op.AddLine();
            op.AddConnection(line, station, ModuleType.CPU, 0);
            op.SetConnectionPortIp(station, ModuleType.CPU, 0, DataHandling.IpStrToUint("127.0.0.4"));
            // The online page needs the node, its CPU module and its line, as a click in online
            // mode supplies.
            driver.Form.GetNWForm().ShowBottomTab_EipOnline(op.GetNode(station), op.GetCpuModule(station), op.GetLine(line));
            EipParam page = Driver.Find<EipParam>(driver.Form.GetNWForm()).Single();
            Driver.Find<XtraTabControl>(driver.Form.GetNWForm()).Single().SelectedTabPage = (XtraTabPage)page.Parent;
            Application.DoEvents();
            return page;
        }

        [Fact]
        public void RefreshReadsTheIpSettingsAndSetWritesThemToTheDevice()
        {
            EipParam page = OpenPage(out int station);
            // The parameter grid fills the page beside the topic list.
            DevExpress.XtraTreeList.TreeList tree = Driver.Find<DevExpress.XtraTreeList.TreeList>(page).Single();
            // A width above half the page means the topic list does not squeeze the grid.
            Assert.True(tree.Width > page.Width / 2);
            TreeView topics = Driver.Find<TreeView>(page).Single();
            // Topic "1" shows the five address settings as rows under the grid's first node.
            topics.SelectedNode = topics.Nodes["1"];

            Click(page, "barButtonItem_Refresh");
            // Reads column 1, the value column, of the given child row under the first node.
            Func<int, object> value = row => tree.Nodes[0].Nodes[row].GetValue(1);
            Assert.Equal(new object[] { "Static", "127.0.0.4", "255.0.0.0", "127.0.0.254", "eipdevice" }, Enumerable.Range(0, 5).Select(value).ToArray());
            Assert.True(Driver.Find<DataGridView>(tree).Single().Columns[1].Width > 75);

            // Row 3 gets a new address and row 4 a new host name; Set writes both to the device.
            tree.Nodes[0].Nodes[3].SetValue(1, "127.0.0.100");
            tree.Nodes[0].Nodes[4].SetValue(1, "press-7");
            Click(page, "barButtonItem_Set");
            Assert.Equal("press-7", device.HostName);

            // Clearing the host name in the grid means the next Refresh must refill it from the
            // device.
            tree.Nodes[0].Nodes[4].SetValue(1, "");
            Click(page, "barButtonItem_Refresh");
            Assert.Equal(new object[] { "Static", "127.0.0.4", "255.0.0.0", "127.0.0.100", "press-7" }, Enumerable.Range(0, 5).Select(value).ToArray());
            // No message box was shown at any point in the test.
            Assert.Empty(driver.Messages);
        }

        [Fact]
        public void OverUsbARefusedReadIsShownAndARefusedAddressIsNotStored()
        {
            // Opened from the HW configuration with a USB driver: the requests go through the COMMGR to the
            // controller, a CPU at unit 0 that refuses to pass them on (an exception answer).
            using (PlcServer plc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "as02lc.json")))
            using (CommgrServer commgr = new CommgrServer(new Dictionary<string, string> { { "0.0.0.0:502", "127.0.0.1:" + plc.Start(0) } }))
            {
                // Replaces the Driver's EIPConfig.ini with this COMMGR's port and a single USB
                // driver entry.
                File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"), "[COMMGR]\nPORT=" + commgr.Start(0) + "\n[COMMGR_DRIVER]\n1=USB,USB_PORT\n");
                CommSetInfo.SetDriverName("USB");
                // Both global settings are put back in the finally block, so later tests see them
                // cleared.
                ProjectInfo.IsOpenFromHw = true;
                try
                {
                    EipParam page = OpenPage(out int station);
                    TreeView topics = Driver.Find<TreeView>(page).Single();
                    // Topic "0" is read first; its refused Refresh must raise exactly one message,
                    // which starts with the product name.
                    topics.SelectedNode = topics.Nodes["0"];
                    Click(page, "barButtonItem_Refresh");
                    Assert.StartsWith("Test Adapter (", driver.Messages.Single());

                    // New settings that the controller refuses are reported, each of its three writes (mode, address, host
                    // name), and the address is not taken for the station's port.
                    topics.SelectedNode = topics.Nodes["1"];
                    DevExpress.XtraTreeList.TreeList tree = Driver.Find<DevExpress.XtraTreeList.TreeList>(page).Single();
                    string[] settings = { "Static", "127.0.0.9", "255.0.0.0", "127.0.0.254", "eipdevice" };
                    // Fills all five rows under the first grid node, in the order the first test's
                    // Refresh showed them.
                    for (int row = 0; row < 5; row++)
                        tree.Nodes[0].Nodes[row].SetValue(1, settings[row]);
                    Click(page, "barButtonItem_Set");
                    // Counts the lines of the last message that report a failed write.
                    Assert.Equal(3, driver.Messages.Last().Split('\n').Count(line => line.Contains("could not be written")));
                    Assert.Equal("127.0.0.4", ProjectInfo.GetOperator().GetCpuModule(station).PortList[0].GetIPAddrStr());

                    // So is a refused ring setting.
                    topics.SelectedNode = topics.Nodes["4"];
                    // Values for the five rows under the grid's third node (index 2), which topic
                    // "4" shows.
                    string[] ring = { "Enable", "0", "400", "1960", "0" };
                    for (int row = 0; row < 5; row++)
                        tree.Nodes[2].Nodes[row].SetValue(1, ring[row]);
                    Click(page, "barButtonItem_Set");
                    Assert.Contains("Failed to write the parameters to the device.", driver.Messages.Last());
                }
                finally
                {
                    // Reset even when an assertion fails, because these settings are global.
                    ProjectInfo.IsOpenFromHw = false;
                    CommSetInfo.SetDriverName("");
                }
            }
        }
    }
}
