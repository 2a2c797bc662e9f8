using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Commgr;
using DevExpress.XtraBars;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using PlcSimulator;
using Syncfusion.Windows.Forms.Diagram;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// Operate > Online Mode on the builder opened from the HW project Data/IspProject/PLC1 (AH CPU at 127.0.0.1),
    /// against the PLC stand-in (Data/Plc/eip-line.json) behind the COMMGR stand-in's route for 127.0.0.1:502.
    /// </summary>
    public class OnlineModeTests
    {
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static void OnLine(Action<Driver, int> test)
        {
            UpDownTests.OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                {
                    try
                    {
                        BaseOperator op = ProjectInfo.GetOperator();
                        int line = op.AddLine();
                        Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                        test(driver, line);
                    }
                    finally
                    {
                        driver.Get<BarCheckItem>("Menu_OnlineMode").Checked = false;
                    }
                }
            });
        }

        /// <summary>The IO adapter on the line and the open data exchange table of the CPU's port.</summary>
        private static DataExchForm AdapterTable(Driver driver, int line)
        {
            BaseOperator op = ProjectInfo.GetOperator();
            int adapter = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds") });
            Assert.True(op.AddConnection(line, adapter, ModuleType.CPU, 0));
            driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
            DataExchForm table = driver.Get<List<NWDEForm>>("m_nwdeFormList").Single().ConnectionToTable["PLC1 (P0)"];
            Assert.True(Driver.Pump(() => table.Visible));
            return table;
        }

        /// <summary>A user's left click on the form's title bar at that point of its window (Mono draws the title bar of a form in a form).</summary>
        private static void ClickTitleBar(Form form, Point point)
        {
            Point screen = form.Parent.PointToScreen(new Point(form.Left + point.X, form.Top + point.Y));
            MethodInfo wndProc = typeof(Form).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            // WM_NCLBUTTONDOWN and WM_NCLBUTTONUP on the close button (HTCLOSE).
            foreach (int msg in new[] { 0xA1, 0xA2 })
                wndProc.Invoke(form, new object[] { Message.Create(form.Handle, msg, (IntPtr)20, (IntPtr)((screen.Y << 16) | screen.X)) });
            Application.DoEvents();
        }

        /// <summary>Selects the line on the network diagram and checks Operate > Online Mode.</summary>
        private static void StartOnline(Driver driver, int line)
        {
            NetworkDiagram diagram = driver.Form.GetNWForm().GetNetworkDiagram();
            Group network = (Group)((Dictionary<int, Node>)Field(diagram, "_networkMap"))[line];
            ((Syncfusion.Windows.Forms.Diagram.Controls.Diagram)Field(diagram, "diagram1")).Controller.SelectionList.Add(network.Nodes.FindNodeByName("networkLine"));
            // A click checks the item, and its CheckedChanged runs Menu_OnlineMode_ItemClick.
            driver.Get<BarCheckItem>("Menu_OnlineMode").Checked = true;
        }

        [Fact]
        public void OnlineModeLightsTheRunLedOfTheStationThatThePlcReportsRunning()
        {
            OnLine((driver, line) =>
            {
                Group station = (Group)((Dictionary<int, Node>)Field(driver.Form.GetNWForm().GetNetworkDiagram(), "_stationMap"))[0];
                RoundRect run = station.Nodes.OfType<Group>().Where(g => g.Name.Contains("Module")).Select(g => (RoundRect)g.Nodes.FindNodeByName("RLED")).First();
                Assert.NotEqual(Color.Lime, run.FillStyle.Color);
                StartOnline(driver, line);
                Assert.True(ProjectInfo.IsMonitor);
                Assert.True(Driver.Pump(() => run.FillStyle.Color == Color.Lime, 10000));
            });
        }

        [Fact]
        public void OnlineModeStopsTheTableMonitorWhenThePlcsTableDiffersAndSaysWhy()
        {
            OnLine((driver, line) =>
            {
                DataExchForm table = AdapterTable(driver, line);
                // A click where a window's close button sits leaves the table in its tab, where the monitor finds it.
                ClickTitleBar(table, new Point(table.Width - 14, 12));
                Assert.False(table.IsDisposed);
                StartOnline(driver, line);
                // The PLC stand-in's table (area 0x0610) holds another verify code than the project's table: the monitor
                // of the table stops.
                System.Threading.Thread monitor = (System.Threading.Thread)Field(table, "MonitorThread");
                Assert.True(Driver.Pump(() => !monitor.IsAlive, 20000));
                // The Connection window says why; released and pressed again, Online Mode checks the table anew.
                ListView messages = Driver.Find<ListView>(driver.Get<Form>("m_connMsgForm")).Single();
                string why = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "TABLE_INCONSISTENT");
                Assert.Equal(new[] { why }, messages.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                driver.Get<BarCheckItem>("Menu_OnlineMode").Checked = false;
                Assert.False(ProjectInfo.IsMonitor);
                StartOnline(driver, line);
                Assert.True(Driver.Pump(() => messages.Items.Count == 2, 20000));
            });
        }

        [Fact]
        public void TheTableMonitorShowsTheConnectionsThatThePlcRunsFromItsDownloadedTable()
        {
            OnLine((driver, line) =>
            {
                DataExchForm table = AdapterTable(driver, line);
                UpDownTests.UpDown(driver, "Menu_Downloader_ItemClick", "PLC1 (P0)");
                StartOnline(driver, line);
                // The PLC stand-in runs the one connection of the downloaded table (general status 1): its row shows OK.
                DataGridView grid = Driver.Find<DataGridView>(table).Single();
                Assert.True(Driver.Pump(() => grid.Rows.Count > 0 && grid.Rows[0].Cells.Cast<DataGridViewCell>().Any(c => "OK".Equals(c.Value)), 20000));
            });
        }

        [Fact]
        public void OnlineDownloadPutsTheChangedTableOnThePlc()
        {
            UpDownTests.OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                {
                    try
                    {
                        int line = ProjectInfo.GetOperator().AddLine();
                        Assert.True(ProjectInfo.GetOperator().AddConnection(line, 0, ModuleType.CPU, 0));
                        DataExchForm table = AdapterTable(driver, line);
                        UpDownTests.UpDown(driver, "Menu_Downloader_ItemClick", "PLC1 (P0)");
                        // The row's RPI set to 20 ms with its Property button; the PLC still holds 10 ms.
                        driver.Expect("PropertyFrm", f =>
                        {
                            Driver.Find<NumericUpDown>(f).Single().Value = 20;
                            Driver.Find<Button>(f).First(b => b.Name == "Btn_OK").PerformClick();
                        });
                        DataGridView grid = Driver.Find<DataGridView>(table).Single();
                        grid.GetType().GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(grid, new object[] { new DataGridViewCellEventArgs(table.GetColumnIndex(ColumnInfo.InputAssemble), 0) });
                        Assert.Equal(20000u, table.DeTable.Blocks.Single().RPI);
                        StartOnline(driver, line);
                        // Online Edit and Online Download (never shown in the Operate bar): checking the one enables the other.
                        driver.Get<BarCheckItem>("Menu_OnlineModeEdit").Checked = true;
                        Assert.True(driver.Get<BarButtonItem>("Menu_OnlineDownload").Enabled);
                        driver.Messages.Clear();
                        UpDownTests.UpDown(driver, "Menu_OnlineDownload_ItemClick", "PLC1 (P0)");
                        Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                    }
                    finally
                    {
                        driver.Get<BarCheckItem>("Menu_OnlineMode").Checked = false;
                    }
                }
                using (Driver driver = start())
                {
                    UpDownTests.UpDown(driver, "Menu_Uploader_ItemClick", "PLC1 (P0)");
                    BaseOperator op = ProjectInfo.GetOperator();
                    driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                    DataExchForm table = driver.Get<List<NWDEForm>>("m_nwdeFormList").Single().ConnectionToTable["PLC1 (P0)"];
                    Assert.True(Driver.Pump(() => table.Visible));
                    Assert.Equal(20000u, table.DeTable.Blocks.Single().RPI);
                }
            });
        }
    }
}
