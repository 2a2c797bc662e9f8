/*
 * Runs the upload and download windows and the online pages of the builder opened from an HW
 * project, against a PlcServer reached through a CommgrServer on loopback. OnLine copies PLC1.ini
 * into a temporary ISP folder, sets the global ProjectInfo fields, starts both servers and hands
 * the test a start function. Each call to that function makes a new Driver whose EIPConfig.ini
 * points at the COMMGR port. UpDown answers the UpDownForm by ticking the named items, pressing
 * Start and closing the window once a message appears or time runs out. Most tests start a driver
 * twice: the first downloads what a project set up, and the second uploads it into a new project
 * and compares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Commgr;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Parameter;
using EIPBuilder.Utility;
using PlcSimulator;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// Upload, download and the online mode of the EIP builder opened from the HW project Data/IspProject/PLC1,
    /// against the PLC stand-in (Data/Plc/eip-line.json) behind the COMMGR stand-in's route for 127.0.0.1:502.
    /// </summary>
    public class UpDownTests
    {
        /// <summary>
        /// Searches the whole form by name; Single throws if none or several controls match.
        /// </summary>
        private static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Runs the test with the stand-ins; each start opens the builder on the HW project (also for the other online tests).</summary>
        internal static void OnLine(Action<Func<Driver>, PlcServer, CommgrServer> test, string plcFile = "eip-line.json")
        {
            // A GUID in N format (32 digits, no dashes) gives each run its own ISP folder.
            string isp = Path.Combine(Path.GetTempPath(), "isp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(isp);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "IspProject", "PLC1.ini"), Path.Combine(isp, "PLC1.ini"));
            // Makes the builder open as if from the HW project PLC1 in that folder; only
            // IsOpenFromHw and the folder itself are reset in finally.
            ProjectInfo.IsOpenFromHw = true;
            ProjectInfo.IspProjectPath = isp;
            ProjectInfo.IspProjectName = "PLC1";
            // plcFile chooses the PLC's contents, for example eip-gap.json for the connection-gap
            // test.
            using (PlcServer plc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Plc", plcFile)))
            using (CommgrServer commgr = new CommgrServer(new Dictionary<string, string> { { "127.0.0.1:502", "127.0.0.1:" + plc.Start(0) } }))
            {
                // The COMMGR's port, which the start function writes into each Driver's
                // EIPConfig.ini.
                int port = commgr.Start(0);
                try
                {
                    // Drivers are made on demand, so a test can change PLC1.ini or add servers
                    // before one opens, and can open a second one into a fresh project.
                    test(() =>
                    {
                        Driver driver = new Driver(NodeProtocol.EIP);
                        // Written after the Driver exists because its folder comes from the
                        // Driver; entry 3 is the Ethernet driver.
                        File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"),
                            "[COMMGR]\nPORT=" + port + "\n[COMMGR_DRIVER]\n3=Ethernet,ETHERNET_PORT\n");
                        CommSetInfo.SetDriverName("Ethernet");
                        CommSetInfo.SetStationNo(2);
                        // Waits until the network form opened from the HW project is visible.
                        Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                        return driver;
                    }, plc, commgr);
                }
                finally
                {
                    ProjectInfo.IsOpenFromHw = false;
                    // Removes the temporary ISP folder and all it holds, whether the test passed
                    // or not.
                    Directory.Delete(isp, true);
                }
            }
        }

        private static DataExchForm Table(Driver driver)
        {
            // Reads the private m_nwdeFormList, requires exactly one data-exchange form, and takes
            // the table of the connection titled "PLC1 (P0)".
            DataExchForm table = driver.Get<List<NWDEForm>>("m_nwdeFormList").Single().ConnectionToTable["PLC1 (P0)"];
            Assert.True(Driver.Pump(() => table.Visible));
            return table;
        }

        /// <summary>Checks the named items of the upload or download window, presses Start and closes it when all is done.</summary>
        internal static void UpDown(Driver driver, string menu, params string[] items)
        {
            // Set by the timer once the window is closed; the Pump at the end waits on it.
            bool done = false;
            // The handler is registered before the menu command that opens the window.
            driver.Expect("UpDownForm", f =>
            {
                // GetNodeList includes nested nodes, so items at any depth can be ticked by their
                // first-column text.
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in Control<TreeList>(f, "treeList1").GetNodeList())
                    n.Checked = items.Contains(n.GetValue(0)) && (string)n.Tag != "ReadOnly"; // as a click, which the form refuses on read-only items
                Control<SimpleButton>(f, "btn_Start").PerformClick();
                // A Windows Forms timer ticks on the UI thread, so it can close the form while the
                // transfer runs.
                Timer wait = new Timer { Interval = 100 };
                DateTime end = DateTime.Now.AddSeconds(40); // a failed item shows no box: the window closes all the same
                wait.Tick += (o, e) =>
                {
                    // Keeps waiting while no message has appeared and the 40 seconds have not
                    // passed.
                    if (driver.Messages.Count == 0 && DateTime.Now < end)
                        return;
                    // Stopped before closing so the close runs once.
                    wait.Stop();
                    f.Close();
                    done = true;
                };
                wait.Start();
            });
            driver.Menu(menu);
            // Waits up to 40000 ms, the same span as the timer's limit.
            Assert.True(Driver.Pump(() => done, 40000));
        }

        [Fact]
        public void TheUploadWindowOpensOnTheProjectOfAnAhMotionCpu()
        {
            OnLine((start, plc, commgr) =>
            {
                // Before the driver starts, replaces PLC1.ini with a one-slot project whose slot 0
                // holds module ID 0x60C3.
                File.WriteAllText(Path.Combine(ProjectInfo.IspProjectPath, "PLC1.ini"), "[PRJ_DATA]\nDEVICE_LABEL=PLC1\n[SLOT00]\nMODULE_ID=0x60C3\n");
                using (Driver driver = start())
                {
                    string[] roots = null;
                    driver.Expect("UpDownForm", f =>
                    {
                        // Collects the first-column text of the window's top-level nodes, then
                        // closes it without starting a transfer.
                        roots = Control<TreeList>(f, "treeList1").Nodes.Select(n => (string)n.GetValue(0)).ToArray();
                        f.Close();
                    });
                    driver.Menu("Menu_Uploader_ItemClick");
                    Assert.Equal(new[] { "PLC1" }, roots);
                }
            });
        }

        [Fact]
        public void DownloadedTableComesBackOnUploadIntoANewProject()
        {
            OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                {
                    BaseOperator op = ProjectInfo.GetOperator();
                    // The station comes from the EDS file named in the TreeNode's Tag, the way the
                    // product list passes it.
                    int adapter = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds") });
                    int line = op.AddLine();
                    // Node 0 and the adapter both join the new line through CPU port 0, and each
                    // join must succeed.
                    Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                    Assert.True(op.AddConnection(line, adapter, ModuleType.CPU, 0));
                    driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                    // The new connection's table starts with exactly one block.
                    Assert.Single(Table(driver).DeTable.Blocks);
                    UpDown(driver, "Menu_Downloader_ItemClick", "PLC1 (P0)");
                    // The localized all-done text is the only message, so no item failed.
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                }
                using (Driver driver = start())
                {
                    // In a fresh driver, node 0 has no connections, so everything after the upload
                    // comes from the PLC.
                    Assert.Empty(ProjectInfo.GetOperator().GetAllConnectionFromNode(0));
                    UpDown(driver, "Menu_Uploader_ItemClick", "PLC1 (P0)");
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                    // The uploaded table puts its adapter on the CPU port's line; the table shows the downloaded row.
                    BaseOperator op = ProjectInfo.GetOperator();
                    driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                    DataExBlock row = Table(driver).DeTable.Blocks.Single();
                    // RPI is compared as the uint 10000, so the boxed types must match too; the
                    // read and write amounts are compared as strings.
                    Assert.Equal(new object[] { "192.168.1.1", "Connection1", 10000u, "4", "2" }, new object[] { row.IpAddress, row.ConnectionKey, row.RPI, row.ReadAmount, row.WriteAmount });
                }
            });
        }

        [Fact]
        public void AnUploadedTableGoesBackToItsConnectionOnDownload()
        {
            // The PLC's one connection is the second of its table (Data/Plc/eip-gap.json); the first is unused.
            OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                {
                    // The upload's message is cleared so that only the download's message is
                    // checked.
                    UpDown(driver, "Menu_Uploader_ItemClick", "PLC1 (P0)");
                    driver.Messages.Clear();
                    UpDown(driver, "Menu_Downloader_ItemClick", "PLC1 (P0)");
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                    // The verify codes (area 0x0610, a long word a connection) that the PLC took over from the download.
                    object ah = typeof(PlcServer).GetProperty("AH", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plc);
                    // memory is a private field of AH's base type that maps an area to word
                    // offsets and their values.
                    var memory = (Dictionary<uint, Dictionary<uint, ushort>>)ah.GetType().BaseType.GetField("memory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ah);
                    // An offset never written counts as 0. Example: the first connection's long
                    // word is words 0 and 1, both 0; the second's is words 2 and 3, which are 0
                    // and 1.
                    Assert.Equal(new ushort[] { 0, 0, 0, 1 }, Enumerable.Range(0, 4).Select(i => memory[0x0610].TryGetValue((uint)i, out ushort word) ? word : (ushort)0));
                }
            }, "eip-gap.json");
        }

        [Fact]
        public void ADownloadedParameterBackupComesBackOnUploadIntoANewProject()
        {
            // A station whose EDS has parameters.
            int Station(Driver driver)
            {
                string eds = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C200000010001.eds");
                // The EDS is copied with overwrite from the Driver's Param folder into the
                // project's EDS path, and the station is added from that copy.
                File.Copy(Path.Combine(driver.Folder, "Param", "DescrFile", "EIP_EDS", "0388000C200000010001.eds"), eds, true);
                return driver.Form.AddStation(new TreeNode { Tag = eds });
            }
            // The master CPU's Eds Backup page, as a click on the CPU shows it.
            Func<Driver, EdsBackup> page = driver =>
            {
                NodeInfo master = ProjectInfo.GetOperator().GetMasterNode();
                driver.Form.GetNWForm().ShowBottomTab_StationInfo(master, master.CpuModule);
                DevExpress.XtraTab.XtraTabControl tabs = Driver.Find<DevExpress.XtraTab.XtraTabControl>(driver.Form.GetNWForm()).Single();
                // Picks the one tab page holding an EdsBackup; Single throws if there is none or
                // more than one.
                tabs.SelectedTabPage = tabs.TabPages.Cast<DevExpress.XtraTab.XtraTabPage>().Single(p => p.Controls.OfType<EdsBackup>().Any());
                Application.DoEvents();
                return Driver.Find<EdsBackup>(tabs).Single();
            };
            OnLine((start, plc, commgr) =>
            {
                string folder = null;
                using (Driver driver = start())
                {
                    // The station's parameter put in the backup with the value 25, and the project saved.
                    Station(driver);
                    EdsBackup backup = page(driver);
                    // Ticks the first device and adds it to the backup list.
                    Control<TreeList>(backup, "treeList_Device").Nodes[0].Checked = true;
                    Control<SimpleButton>(backup, "simpleButton_Add").PerformClick();
                    TreeList list = Control<TreeList>(backup, "treeList_Backup");
                    list.FocusedNode = list.Nodes[0];
                    list.FocusedColumn = list.Columns[3];
                    // The value is changed through the in-place editor; CloseEditor commits the 25
                    // into column 3 of the first row.
                    list.ShowEditor();
                    list.ActiveEditor.EditValue = "25";
                    list.CloseEditor();
                    driver.Menu("Menu_Save_ItemClick");
                    // Saving sets ProjectPath, which is kept so the project can be deleted after
                    // this driver closes.
                    folder = ProjectInfo.ProjectPath;
                    UpDown(driver, "Menu_Downloader_ItemClick", Resource.Resx.MultiLanguage.GetString("EdsParam", "BACKUP"));
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                }
                // With the saved project gone, only the upload can bring the backup value back.
                Directory.Delete(folder, true);
                using (Driver driver = start())
                {
                    // A new project with the same station and no backup: the upload brings the PLC's, as its EDS describes it.
                    Station(driver);
                    UpDown(driver, "Menu_Uploader_ItemClick", Resource.Resx.MultiLanguage.GetString("EdsParam", "BACKUP"));
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                    // Column 3 of the first backup row shows 25 again.
                    Assert.Equal("25", Control<TreeList>(page(driver), "treeList_Backup").Nodes[0].GetDisplayText(3));
                }
            });
        }
    

        [Fact]
        public void AnEditedEdsParameterIsDownloadedAndComesBackOnUploadIntoANewProject()
        {
            // Started before OnLine and stopped in finally, so it outlives both drivers.
            EipDevice.Device device = new EipDevice.Device(System.Net.IPAddress.Loopback);
            device.Start();
            // The localized name of the EDS parameter item in the upload and download windows.
            string item = Resource.Resx.MultiLanguage.GetString("EdsParam", "EDS_PARAM_UPDOWN");
            // The adapter whose EDS has parameters, at 127.0.0.1 (the EtherNet/IP device stand-in) on a line of its own.
            Func<Driver, NodeInfo> station = driver =>
            {
                string eds = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C200000010001.eds");
                File.Copy(Path.Combine(driver.Folder, "Param", "DescrFile", "EIP_EDS", "0388000C200000010001.eds"), eds, true);
                BaseOperator op = ProjectInfo.GetOperator();
                int adapter = driver.Form.AddStation(new TreeNode { Tag = eds });
                Assert.True(op.AddConnection(op.AddLine(), adapter, ModuleType.CPU, 0));
                op.SetConnectionPortIp(adapter, ModuleType.CPU, 0, DataHandling.IpStrToUint("127.0.0.1"));
                return op.GetNode(adapter);
            };
            // Its Eds Param page, as a click on the station shows it.
            Func<Driver, NodeInfo, TreeList> page = (driver, node) =>
            {
                driver.Form.GetNWForm().ShowBottomTab_StationInfo(node, node.CpuModule);
                DevExpress.XtraTab.XtraTabControl tabs = Driver.Find<DevExpress.XtraTab.XtraTabControl>(driver.Form.GetNWForm()).Single();
                tabs.SelectedTabPage = tabs.TabPages.Cast<DevExpress.XtraTab.XtraTabPage>().Single(p => p.Controls.OfType<EdsParam>().Any());
                Application.DoEvents();
                return Driver.Find<TreeList>(Driver.Find<EdsParam>(tabs).Single()).Single();
            };
            try
            {
                OnLine((start, plc, commgr) =>
                {
                    using (Driver driver = start())
                    {
                        TreeList parameters = page(driver, station(driver));
                        parameters.FocusedNode = parameters.Nodes[0];
                        parameters.FocusedColumn = parameters.Columns[3];
                        parameters.ShowEditor();
                        // Set through the in-place editor on column 3 of the first parameter row.
                        parameters.ActiveEditor.EditValue = "250";
                        parameters.CloseEditor();
                        UpDown(driver, "Menu_Downloader_ItemClick", item);
                        Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                        // The device received 250 as two bytes, 250 then 0, the little-endian form
                        // of a two-byte value.
                        Assert.Equal(new byte[] { 250, 0 }, device.ParameterValues[1]);
                    }
                    using (Driver driver = start())
                    {
                        NodeInfo node = station(driver);
                        UpDown(driver, "Menu_Uploader_ItemClick", item);
                        Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                        // The new project's parameter row shows the uploaded 250.
                        Assert.Equal("250", page(driver, node).Nodes[0].GetDisplayText(3));
                    }
                });
            }
            finally
            {
                // Stopped even when OnLine throws.
                device.Stop();
            }
        }

        [Fact]
        public void RtuParametersDownloadedComeBackOnUploadIntoANewProject()
        {
            OnLine((start, plc, commgr) =>
            {
                // An AH RTU at 127.0.0.5 on the CPU's line, reached through its own COMMGR stand-in's route to the RTU stand-in.
                using (PlcServer rtuPlc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Plc", "ah-rtu.json")))
                using (CommgrServer toRtu = new CommgrServer(new Dictionary<string, string> { { "127.0.0.5:502", "127.0.0.1:" + rtuPlc.Start(0) } }))
                {
                    string config = "[COMMGR]\nPORT=" + toRtu.Start(0) + "\n[COMMGR_DRIVER]\n3=Ethernet,ETHERNET_PORT\n";
                    string[] items = { Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC"), Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV") };
                    Func<Driver, Delta.IO.IniHelper> addRtu = driver =>
                    {
                        // Overwrites the EIPConfig.ini that the start function wrote, so this
                        // driver uses the toRtu COMMGR port.
                        File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"), config);
                        BaseOperator op = ProjectInfo.GetOperator();
                        int rtu = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "031F000C68C100010001.eds") });
                        op.SetConnectionPortIp(rtu, ModuleType.CPU, 0, DataHandling.IpStrToUint("127.0.0.5"));
                        int line = op.AddLine();
                        Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                        Assert.True(op.AddConnection(line, rtu, ModuleType.CPU, 0));
                        Rtu.RtuCommon.AskUserToSetOwner(driver.Form, op.GetNode(rtu), false);
                        // The RTU's hardware file is RIO.dlhw, in a folder under the project named
                        // by the module's CreateTime.
                        return new Delta.IO.IniHelper(Path.Combine(ProjectInfo.ProjectPath, op.GetCpuModule(rtu).CreateTime, "RIO.dlhw"));
                    };
                    // The RTU's settings as its hardware configuration keeps them: one area of 100 words each.
                    byte[] basic = Enumerable.Range(0, 200).Select(i => (byte)i).ToArray(), adv = Enumerable.Reverse(basic).ToArray(), read = null;
                    using (Driver driver = start())
                    {
                        Delta.IO.IniHelper dlhw = addRtu(driver);
                        // basic holds bytes 0 to 199 and adv the same bytes reversed, 199 down to
                        // 0, so swapping the two areas would fail the comparisons.
                        dlhw.WriteMultiKey("RtuArea", "EthernetBasic", basic, basic.Length);
                        dlhw.WriteMultiKey("RtuArea", "EthernetAdv", adv, adv.Length);
                        UpDown(driver, "Menu_Downloader_ItemClick", items);
                        Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                    }
                    using (Driver driver = start())
                    {
                        Delta.IO.IniHelper dlhw = addRtu(driver);
                        // The new project's file has no EthernetBasic data yet, so ReadMultiKey
                        // returns a count of 0.
                        Assert.Equal(0, dlhw.ReadMultiKey("RtuArea", "EthernetBasic", ref read));
                        UpDown(driver, "Menu_Uploader_ItemClick", items);
                        Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                        // ReadMultiKey returns the byte count it read into read, 200 for each
                        // area, and the bytes must equal what was downloaded.
                        Assert.Equal(basic.Length, dlhw.ReadMultiKey("RtuArea", "EthernetBasic", ref read));
                        Assert.Equal(basic, read);
                        Assert.Equal(adv.Length, dlhw.ReadMultiKey("RtuArea", "EthernetAdv", ref read));
                        Assert.Equal(adv, read);
                    }
                }
            });
        }
    }
}
