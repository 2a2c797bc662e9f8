using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Commgr;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using PlcSimulator;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// The online jobs of the EIP builder through its menus: the communication setting, the network scan
    /// and the diagnosis, against the COMMGR and PLC stand-ins on loopback.
    /// </summary>
    public class EipOnlineTests
    {
        /// <summary>
        /// Searches the form's whole control tree by name. Single throws when the name matches no
        /// control or more than one, so a renamed or duplicated control fails the test here.
        /// </summary>
        private static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void CommSettingListsTheConfiguredDriversAndKeepsTheChoice()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                // The driver ids 1 and 3 are not consecutive. So the later check that the second
                // list entry saves id 3 shows that the id comes from the ini key, not from the
                // position in the list.
                File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"),
                    "[COMMGR]\nPORT=8895\n[COMMGR_DRIVER]\n1=USB,USB_PORT\n3=Ethernet,ETHERNET_PORT,127.0.0.2;127.0.0.1\n");
                string[] drivers = null, ips = null;
                bool besideBoxes = false;
                driver.Expect("CommSetForm", f =>
                {
                    ComboBoxEdit driverBox = Control<ComboBoxEdit>(f, "comboBox_Driver");
                    drivers = driverBox.Properties.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    // Each pair is a label suffix and a box suffix. A label is beside its box when
                    // it ends left of the box's left edge and the two tops differ by less than the
                    // box's height.
                    besideBoxes = new[] { "CommSetting:Driver", "StationNo:StationNo", "IPAddr:IPAddr" }.All(p =>
                    {
                        Label label = Control<Label>(f, "label_" + p.Split(':')[0]);
                        Control box = Control<Control>(f, "comboBox_" + p.Split(':')[1]);
                        return label.Right <= box.Left && Math.Abs(label.Top - box.Top) < box.Height;
                    });
                    driverBox.SelectedIndex = 1;
                    ComboBoxEdit ipBox = Control<ComboBoxEdit>(f, "comboBox_IPAddr");
                    ips = ipBox.Properties.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    ipBox.SelectedIndex = 1;
                    Control<ComboBoxEdit>(f, "comboBox_StationNo").SelectedIndex = 2;
                    Control<SimpleButton>(f, "button_OK").PerformClick();
                });
                // The handler shows CommSetForm modally, so the queued answer runs and closes the
                // form before Menu returns.
                driver.Menu("Menu_CommSetting_ItemClick");

                Assert.Equal(new[] { "USB", "Ethernet" }, drivers);
                Assert.True(besideBoxes);
                Assert.Equal(new[] { "127.0.0.2", "127.0.0.1" }, ips);
                // List index 1 is the Ethernet entry, whose ini key is 3, and IP index 1 is
                // 127.0.0.1. The station box at index 2 is read back as station 2.
                Assert.Equal(3, CommSetInfo.GetDriverId());
                Assert.Equal(2, CommSetInfo.GetStationNo());
                Assert.Equal("127.0.0.1", CommSetInfo.GetIpAddress());

                // Opened again, the form shows the saved choice.
                string shown = null;
                driver.Expect("CommSetForm", f =>
                {
                    // Cancel closes the form without saving, so this text shows only what the
                    // first run stored.
                    shown = string.Join(" ", new[] { "comboBox_Driver", "comboBox_StationNo", "comboBox_IPAddr" }.Select(n => Control<Control>(f, n).Text));
                    Control<SimpleButton>(f, "button_Cancel").PerformClick();
                });
                driver.Menu("Menu_CommSetting_ItemClick");
                Assert.Equal("Ethernet 2 127.0.0.1", shown);
            }
        }

        /// <summary>
        /// Runs the test on the builder opened from the ISP project Data/IspProject/PLC1 (AH CPU at 127.0.0.1, AH10EN at
        /// 127.0.0.2), with the PLC stand-in (Data/Plc/eip-line.json) behind the COMMGR stand-in's route for 127.0.0.1:502.
        /// </summary>
        private static void OnLine(Action<Driver, CommgrServer> test)
        {
            UpDownTests.OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                    test(driver, commgr);
            });
        }

        /// <summary>Checks the port row of the scan form, as a click on its box does, and presses Next.</summary>
        private static void ScanPort(Driver driver, string port)
        {
            driver.Expect("PortScanForm", f =>
            {
                TreeList tree = Control<TreeList>(f, "treeList1");
                // Port rows sit under the first root node and are matched by the text in column 0.
                TreeListNode node = tree.Nodes[0].Nodes.Cast<TreeListNode>().Single(n => (string)n.GetValue(0) == port);
                // Calls the tree's non-public ToggleNodeCheck on the node, as a click on the row's
                // check box does, so the form's own check handling runs.
                typeof(TreeList).GetMethod("ToggleNodeCheck", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { node });
                Control<SimpleButton>(f, "nextBtn").PerformClick();
            });
            driver.Menu("Menu_ScanNW_ItemClick");
        }

        [Fact]
        public void ScanFindsTheDevicesOnThePortsLineAndReportsAPortOrAStationThatDoesNotAnswer()
        {
            OnLine((driver, commgr) =>
            {
                ScanPort(driver, "Port0");
                BaseOperator op = ProjectInfo.GetOperator();
                Assert.Contains("3 127.0.0.1:502", commgr.Log);
                // The CPU is node 0, so after the scan exactly one other node exists: the device
                // found on the line.
                NodeInfo adapter = op.GetAllNodeId().Select(op.GetNode).Single(n => n.Id != 0);
                Assert.Equal("127.0.0.3", adapter.CpuModule.PortList[0].GetIPAddrStr());
                Assert.Empty(driver.Messages);

                // A module's port is listed as the module name, a colon and the port name. This
                // message box is not queued, so Driver presses its first button and records its
                // text.
                ScanPort(driver, op.GetModule(0, true, 0, ModuleType.NORMAL).Name + ": Port0");
                Assert.Contains("3 127.0.0.2:502", commgr.Log);
                Assert.StartsWith(Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL"), driver.Messages.Single());

                // Station 5 is no unit of the PLC: the COMMGR's empty answer is its silence.
                driver.Messages.Clear();
                CommSetInfo.SetStationNo(5);
                ScanPort(driver, "Port0");
                // With no such unit, the message is the connection failure text and the timeout
                // text joined by a tab.
                Assert.Equal(Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL") + "\t" + Resource.Resx.MultiLanguage.GetString("Main", "TIMEOUT"), driver.Messages.Single());
            });
        }

        [Fact]
        public void DiagnoseReportsAStationThatDoesNotAnswerAndListsTheScannedSlavesOfOneThatDoes()
        {
            using (PlcServer plc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plc.json")))
            using (CommgrServer commgr = new CommgrServer(new Dictionary<string, string> { { "127.0.0.1:502", "127.0.0.1:" + plc.Start(0) } }))
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"),
                    "[COMMGR]\nPORT=" + commgr.Start(0) + "\n[COMMGR_DRIVER]\n0=Ethernet,ETHERNET_PORT,127.0.0.1;127.0.0.2\n");
                // The New command's file dialog takes Line.ecat in the run's folder.
                driver.ExpectFile(Path.Combine(driver.Folder, "Line.ecat"));
                driver.Menu("Menu_New_ItemClick");
                CommSetInfo.SetDriverName("Ethernet");
                CommSetInfo.SetStationNo(2);
                int[] slaves = new int[2];
                for (int i = 0; i < 2; i++)
                {
                    // 127.0.0.2 has no device; 127.0.0.1 is the AH CPU with its EtherCAT master.
                    CommSetInfo.SetIpAddress(i == 0 ? "127.0.0.2" : "127.0.0.1");
                    driver.Expect("ECATDiagnoseForm", f =>
                    {
                        slaves[i] = Control<TreeList>(f, "treeList_HW").Nodes.Count;
                        f.Close();
                    });
                    driver.Menu("Menu_Diagnose_ItemClick");
                }

                // The new project has no slaves, so the diagnosis of the answering CPU reports a mismatch.
                Assert.Equal(2, driver.Messages.Count);
                Assert.StartsWith(Resource.Resx.MultiLanguage.GetString("ECATMsg", "DiagnoseErr"), driver.Messages[0]);
                Assert.Equal("The slaves on the software do not match the slaves on the hardware.", driver.Messages[1]);
                // The address without a device gives 0 slaves, and the CPU's EtherCAT master gives
                // 2.
                Assert.Equal(new[] { 0, 2 }, slaves);
            }
        }
    }
}
