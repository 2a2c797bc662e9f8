using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// The builder opened from the PLC tool's hardware configuration: started on an ISP project (folder and
    /// name, as Program.Main takes them from the command line) whose ini holds the CPU and its modules.
    /// </summary>
    public class HwStartTests : IDisposable
    {
        private readonly string isp = Path.Combine(Path.GetTempPath(), "isp-" + Guid.NewGuid().ToString("N"));

        public HwStartTests()
        {
            Directory.CreateDirectory(isp);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "IspProject", "PLC1.ini"), Path.Combine(isp, "PLC1.ini"));
            ProjectInfo.IsOpenFromHw = true;
            ProjectInfo.IspProjectPath = isp;
            ProjectInfo.IspProjectName = "PLC1";
        }

        public void Dispose()
        {
            ProjectInfo.IsOpenFromHw = false;
            ProjectInfo.IspProjectPath = "";
            ProjectInfo.IspProjectName = "";
            Directory.Delete(isp, true);
        }

        [Fact]
        public void HwStartLoadsTheCpuStationFromTheIspIni()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                // The network tab's form is shown once the window's messages run.
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                Assert.Equal("EIP Builder - PLC1", driver.Form.Text);
                Assert.Equal(Path.Combine(isp, "PLC1_EIP"), ProjectInfo.ProjectPath);
                BaseOperator op = ProjectInfo.GetOperator();
                NodeInfo cpu = op.GetNode(0);
                Assert.False(cpu.IsDrag);
                Assert.True(cpu.IsMaster);
                Assert.Equal("AH CPU", cpu.NodeName);
                Assert.Equal("0x0000E000", cpu.CpuModule.DeltaModuleId);
                Assert.Equal("PLC1", cpu.CpuModule.Name);
                Assert.Equal("127.0.0.1", cpu.CpuModule.PortList[0].GetIPAddrStr());
                ModuleInfo en = op.GetModule(0, true, 0, ModuleType.NORMAL);
                Assert.Equal("0x00005881", en.DeltaModuleId);
                Assert.Equal("127.0.0.2", en.PortList[0].GetIPAddrStr());
            }
        }

        private static DataExchForm Table(Driver driver)
        {
            DataExchForm table = driver.Get<List<NWDEForm>>("m_nwdeFormList").Single().ConnectionToTable["PLC1 (P0)"];
            Assert.True(Driver.Pump(() => table.Visible));
            return table;
        }

        [Fact]
        public void DataExchangeRowAddedSavedAndReopened()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                // An adapter with an EDS connection on the HW CPU's line: the CPU port's data exchange table
                // gets a row for it, with the EDS connection's RPI and sizes.
                BaseOperator op = ProjectInfo.GetOperator();
                int adapter = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds") });
                int line = op.AddLine();
                Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                Assert.True(op.AddConnection(line, adapter, ModuleType.CPU, 0));
                // A right click on the CPU's port, and Data Exchange in the port's menu.
                NetworkDiagram network = driver.Form.GetNWForm().GetNetworkDiagram();
                Diagram diagram = Driver.Find<Diagram>(network).Single();
                Node port = ((Group)network.GetStationMap()[0]).Nodes.OfType<Group>().Select(m => m.Nodes.FindNodeByName("Port0")).First(p => p != null);
                RectangleF bounds = port.BoundingRectangle;
                Point at = Point.Round(new PointF(bounds.X + bounds.Width / 2 - diagram.Origin.X, bounds.Y + bounds.Height / 2 - diagram.Origin.Y));
                diagram.Controller.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
                typeof(NetworkDiagram).GetMethod("diagram1_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(network, new object[] { diagram, new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0) });
                ToolStripMenuItem item = (ToolStripMenuItem)typeof(NetworkDiagram).GetField("dataExchangeToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(network);
                Assert.True(item.Visible);
                item.PerformClick();
                DataExchForm table = Table(driver);
                DataExBlock row = table.DeTable.Blocks.Single();
                Assert.Equal(new object[] { "192.168.1.1", "Connection1", 10000u, "4", "2" }, new object[] { row.IpAddress, row.ConnectionKey, row.RPI, row.ReadAmount, row.WriteAmount });

                // The Help button: the EDS connection picked again in HelpForm.
                DataGridView grid = Driver.Find<DataGridView>(table).Single();
                bool shown = false;
                driver.Expect("HelpForm", f =>
                {
                    shown = true;
                    Driver.Find<Button>(f).First(b => b.Name == "Btn_OK").PerformClick();
                });
                grid.GetType().GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(table.GetColumnIndex(ColumnInfo.SetSlaveModule), 0) });
                Assert.True(shown);
                Assert.Equal("Connection1", row.ConnectionKey);

                // The row's Property button: the RPI set to 20 ms.
                driver.Expect("PropertyFrm", f =>
                {
                    Driver.Find<NumericUpDown>(f).Single().Value = 20;
                    Driver.Find<Button>(f).First(b => b.Name == "Btn_OK").PerformClick();
                });
                grid.GetType().GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(table.GetColumnIndex(ColumnInfo.InputAssemble), 0) });
                Assert.Equal(20000u, row.RPI);

                // A scanner address that is no device address: Check lists the row in the Checking window; put back, none.
                int addressColumn = table.GetColumnIndex(ColumnInfo.InputAmount);
                ListView checking = Driver.Find<ListView>(driver.Get<Form>("m_checkingMsgForm")).Single();
                foreach (string address in new[] { "D1X", "Q5", "D0" })
                {
                    grid[addressColumn, 0].Value = address;
                    grid.GetType().GetMethod("OnCellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(grid, new object[] { new DataGridViewCellEventArgs(addressColumn, 0) });
                    driver.Menu("Menu_Check_ItemClick");
                    Assert.Equal(address == "D0" ? 0 : 1, checking.Items.Count);
                }
                Assert.Equal(new[] { "The project check found no errors." }, driver.Messages);
                driver.Menu("Menu_Save_ItemClick");
                string station = op.GetCpuModule(0).CreateTime.ToString();
                Assert.True(File.Exists(Path.Combine(ProjectInfo.ProjectPath, station, station + "_P0.dmp")));
            }
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                DataExBlock row = Table(driver).DeTable.Blocks.Single();
                Assert.Equal(new object[] { "192.168.1.1", "Connection1", 20000u, "4", "2" }, new object[] { row.IpAddress, row.ConnectionKey, row.RPI, row.ReadAmount, row.WriteAmount });
            }
        }

        [Fact]
        public void ATableFullAtAOneDigitCapacityStillTakesAnEditOfItsRow()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                BaseOperator op = ProjectInfo.GetOperator();
                int adapter = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds") });
                // The CPU's EDS allows one connection, written as one digit; the adapter's row fills the table.
                string cpuEds = Path.Combine(ProjectInfo.GetEdsPath(), "031F000E000100010001.eds");
                File.WriteAllText(cpuEds, File.ReadAllText(cpuEds).Replace("MaxCIPConnections = 32;", "MaxCIPConnections = 1;"));
                int line = op.AddLine();
                Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0) && op.AddConnection(line, adapter, ModuleType.CPU, 0));
                driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                DataExchForm table = Table(driver);
                DataExBlock row = table.DeTable.Blocks.Single();
                // An edit of the row's address adds no block: it is taken, with no exceed-maximum message.
                DataGridView grid = Driver.Find<DataGridView>(table).Single();
                int addressColumn = table.GetColumnIndex(ColumnInfo.InputAmount);
                grid[addressColumn, 0].Value = "D10";
                grid.GetType().GetMethod("OnCellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(addressColumn, 0) });
                Assert.Empty(driver.Messages);
                Assert.Equal("D10", row.InAddress);

                // Clean empties the row's block, and the grid shows it empty.
                typeof(DataExchForm).GetMethod("MenuItem_Clean_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(table, new object[] { null, null });
                Assert.Equal("", table.DeTable.Blocks.Single().IpAddress);
                Assert.Equal("", grid[table.GetColumnIndex(ColumnInfo.IpAddr), 0].Value ?? "");
            }
        }

        [Fact]
        public void AStoredRowWhoseConnectionLeftItsEdsKeepsTheRowsAfterIt()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                // Two adapters on the CPU's line, the second with its own product code: two rows in the stored table.
                string first = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds");
                string second = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567900010001.eds");
                File.WriteAllText(second, File.ReadAllText(first).Replace("ProdCode = 22136;", "ProdCode = 22137;"));
                BaseOperator op = ProjectInfo.GetOperator();
                int line = op.AddLine();
                Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                foreach (string eds in new[] { first, second })
                    Assert.True(op.AddConnection(line, driver.Form.AddStation(new TreeNode { Tag = eds }), ModuleType.CPU, 0));
                driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                DataExchForm table = Table(driver);
                Assert.Equal(2, table.DeTable.Blocks.Count);

                // The first adapter's EDS now gives its connection other instances: read again, the table keeps both rows.
                File.WriteAllText(first, File.ReadAllText(first).Replace("2C 65 2C 64", "2C 75 2C 74"));
                table.ReloadFile(DataMappingFile.Temp);
                Assert.Equal(new[] { "192.168.1.1", "192.168.1.2" }, table.DeTable.Blocks.Select(b => b.IpAddress));
            }
        }

        [Fact]
        public void DeviceWithoutEdsConnectionShowsItsConfigurationBytes()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                // A general device (no EDS connection) whose connection, as uploaded, has 4 configuration bytes.
                BaseOperator op = ProjectInfo.GetOperator();
                int device = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "03880000000100010001.eds") });
                ((NodeEIP)op.GetNode(device).NodeBase).cfg_size = 4;
                int line = op.AddLine();
                Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                Assert.True(op.AddConnection(line, device, ModuleType.CPU, 0));
                driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                DataExchForm table = Table(driver);
                int rows = -1;
                driver.Expect("HelpForm_NonEDS", f =>
                {
                    rows = Driver.Find<DataGridView>(f).Single(g => g.Name == "Dgv_cfg").RowCount;
                    f.Close();
                });
                DataGridView grid = Driver.Find<DataGridView>(table).Single();
                grid.GetType().GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(table.GetColumnIndex(ColumnInfo.SetSlaveModule), 0) });
                Assert.Equal(4, rows);
            }
        }

        [Fact]
        public void AdapterWithoutEdsConnectionGetsNoRow()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                // An adapter whose EDS has no I/O connection, on the CPU's line: its table opens empty, and its IP
                // picked by hand in the empty row adds no row.
                BaseOperator op = ProjectInfo.GetOperator();
                int adapter = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C123400010001.eds") });
                int line = op.AddLine();
                Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                Assert.True(op.AddConnection(line, adapter, ModuleType.CPU, 0));
                driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                DataExchForm table = Table(driver);
                Assert.Empty(table.DeTable.Blocks);
                DataGridView grid = Driver.Find<DataGridView>(table).Single();
                int ipColumn = table.GetColumnIndex(ColumnInfo.IpAddr);
                grid[ipColumn, 0].Value = "192.168.1.1";
                grid.GetType().GetMethod("OnCellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(ipColumn, 0) });
                Assert.Empty(table.DeTable.Blocks);
                Assert.Equal("", grid[ipColumn, 0].Value);
            }
        }

        [Fact]
        public void ASecondRowForAnAdapterWithNoFreeConnectionIsRefused()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                // An adapter whose EDS has one connection, on the CPU's line: its row takes it, and a second row
                // for its IP, typed in the empty row, has none left.
                string eds = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds");
                BaseOperator op = ProjectInfo.GetOperator();
                int line = op.AddLine();
                Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0) && op.AddConnection(line, driver.Form.AddStation(new TreeNode { Tag = eds }), ModuleType.CPU, 0));
                driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                DataExchForm table = Table(driver);
                DataGridViewCellEventArgs cell = new DataGridViewCellEventArgs(table.GetColumnIndex(ColumnInfo.IpAddr), 2);
                DataGridView grid = Driver.Find<DataGridView>(table).Single();
                grid[cell.ColumnIndex, cell.RowIndex].Value = "192.168.1.1";
                grid.GetType().GetMethod("OnCellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { cell });
                Assert.Single(table.DeTable.Blocks);
            }
        }

        [Fact]
        public void RowTakesTheDefaultOfEachConfigurationParameter()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                // The adapter's connection with a configuration assembly of six 16-bit parameters, as the row's setting
                // dialog reads them: the addresses of its 2 input rows, their values, its output row's address and value.
                // The first input row's default address 5 is not in its list.
                string eds = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds");
                int[] defaults = { 5, 2, 10, 20, 1, 30 };
                File.WriteAllText(eds, File.ReadAllText(eds)
                    .Replace("[Assembly]", string.Concat(defaults.Select((d, n) => "Param" + (n + 2) + " = 0,,,0x0000,0xC7,2,\"P" + n + "\",\"\",\"\",0,65535," + d + ",,,,,,,,,;\n"
                        + (new[] { 0, 1, 4 }.Contains(n) ? "Enum" + (n + 2) + " = 1,\"D0\",2,\"D1\";\n" : "")))
                        + "[Assembly]\nAssem102 = \"Config\",,12,0x0000,,,16,Param2,16,Param3,16,Param4,16,Param5,16,Param6,16,Param7;")
                    .Replace(",,\n                \"Exclusive Owner\"", "2,Assem102,\n                \"Exclusive Owner\""));
                BaseOperator op = ProjectInfo.GetOperator();
                int line = op.AddLine();
                Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0) && op.AddConnection(line, driver.Form.AddStation(new TreeNode { Tag = eds }), ModuleType.CPU, 0));
                driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                DataExchForm table = Table(driver);
                byte[] config = { 5, 0, 2, 0, 10, 0, 20, 0, 1, 0, 30, 0 };
                Assert.Equal(config.Concat(new byte[] { 0 }), table.DeTable.Blocks.Single().ConfigData.Take(13));
                // The Help button and OK: the first row fails to show, and each row keeps its own address and value.
                driver.Expect("HelpForm", f => Driver.Find<Button>(f).First(b => b.Name == "Btn_OK").PerformClick());
                DataGridView grid = Driver.Find<DataGridView>(table).Single();
                grid.GetType().GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(table.GetColumnIndex(ColumnInfo.SetSlaveModule), 0) });
                Assert.Equal(config, table.DeTable.Blocks.Single().ConfigData.Take(12));
            }
        }

        [Fact]
        public void AsRtuReservedRangeAskedEditedAndSaved()
        {
            // An AH RTU of the ISP project uses X0-X499 and D0-D99 of the CPU: the default X range (32) no longer fits.
            Directory.CreateDirectory(Path.Combine(isp, "PLC1_EIP_AHRTU_USED_DEVICE"));
            File.WriteAllText(Path.Combine(isp, "PLC1_EIP_AHRTU_USED_DEVICE", "1.ini"), "[EIP_AHRTU_USED_DEVICE]\nModuleInst=2\nDevice0=0,0,500,65535,0,0\nDevice1=5,0,100,65535,0,0\n");
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                // An AS RTU on the CPU's line, its hardware configuration at the default ranges.
                int rtu = AddAsRtu(driver, "[RTUpkt]\nDefault=1\n");

                // The network list asks for the range, offering 50 D and no X, Y; 100 D are reserved after the used ones.
                string offered = null;
                driver.Expect("RTUDeviceRangeSettingForm", f =>
                {
                    TextEdit d = Driver.Find<TextEdit>(f).First(t => t.Name == "textEditTypeD");
                    offered = d.Text;
                    d.Text = "100";
                    Driver.Find<Button>(f).First(b => b.Name == "simpleButtonOk").PerformClick();
                });
                driver.Menu("Menu_NWList_ItemClick");
                Assert.Equal("50", offered);
                Delta.IO.Ini list = new Delta.IO.Ini(Path.Combine(ProjectInfo.ProjectPath, "EIPNodeList.ini"));
                Assert.Equal(new[] { 100, 199 }, new[] { list.ReadInteger("RTU_" + rtu, "StartAddr", -1), list.ReadInteger("RTU_" + rtu, "FinalAddr", -1) });
            }
        }

        [Fact]
        public void AsRtuWhoseUploadedLayoutDoesNotParseGetsTheDefaultRange()
        {
            Directory.CreateDirectory(Path.Combine(isp, "PLC1_EIP_AHRTU_USED_DEVICE"));
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                // Uploaded, at the default ranges, with module data too short to read.
                int rtu = AddAsRtu(driver, "[RTUpkt]\nDefault=1\nUploadFlag=1\nIO16=2\nIO1=0011\n");

                driver.Menu("Menu_NWList_ItemClick");
                Delta.IO.Ini list = new Delta.IO.Ini(Path.Combine(ProjectInfo.ProjectPath, "EIPNodeList.ini"));
                Assert.Equal(new[] { 0, 209 }, new[] { list.ReadInteger("RTU_" + rtu, "StartAddr", -1), list.ReadInteger("RTU_" + rtu, "FinalAddr", -1) });
                Assert.Empty(driver.Messages);
            }
        }

        /// <summary>Adds an AS RTU on a line with the CPU, its station's RIO.dlhw holding the text given.</summary>
        private static int AddAsRtu(Driver driver, string dlhw)
        {
            Directory.CreateDirectory(Path.Combine(driver.Folder, "Hardware_Configuration_ASRTU"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Hardware_Configuration_ASRTU", "DevUpBound.ini"), Path.Combine(driver.Folder, "Hardware_Configuration_ASRTU", "DevUpBound.ini"));
            BaseOperator op = ProjectInfo.GetOperator();
            int rtu = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "031F000C410000010001.eds") });
            int line = op.AddLine();
            Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
            Assert.True(op.AddConnection(line, rtu, ModuleType.CPU, 0));
            string station = Path.Combine(ProjectInfo.ProjectPath, op.GetCpuModule(rtu).CreateTime.ToString());
            Directory.CreateDirectory(station);
            File.WriteAllText(Path.Combine(station, "RIO.dlhw"), dlhw);
            return rtu;
        }
    }
}
