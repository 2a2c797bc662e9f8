using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        private static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Runs the test with the stand-ins; each start opens the builder on the HW project (also for the other online tests).</summary>
        internal static void OnLine(Action<Func<Driver>, PlcServer, CommgrServer> test)
        {
            string isp = Path.Combine(Path.GetTempPath(), "isp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(isp);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "IspProject", "PLC1.ini"), Path.Combine(isp, "PLC1.ini"));
            ProjectInfo.IsOpenFromHw = true;
            ProjectInfo.IspProjectPath = isp;
            ProjectInfo.IspProjectName = "PLC1";
            using (PlcServer plc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Plc", "eip-line.json")))
            using (CommgrServer commgr = new CommgrServer(new Dictionary<string, string> { { "127.0.0.1:502", "127.0.0.1:" + plc.Start(0) } }))
            {
                int port = commgr.Start(0);
                try
                {
                    test(() =>
                    {
                        Driver driver = new Driver(NodeProtocol.EIP);
                        File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"),
                            "[COMMGR]\nPORT=" + port + "\n[COMMGR_DRIVER]\n3=Ethernet,ETHERNET_PORT\n");
                        CommSetInfo.SetDriverName("Ethernet");
                        CommSetInfo.SetStationNo(2);
                        Assert.True(Driver.Pump(() => driver.Form.GetNWForm().Visible));
                        return driver;
                    }, plc, commgr);
                }
                finally
                {
                    ProjectInfo.IsOpenFromHw = false;
                    Directory.Delete(isp, true);
                }
            }
        }

        private static DataExchForm Table(Driver driver)
        {
            DataExchForm table = driver.Get<List<NWDEForm>>("m_nwdeFormList").Single().ConnectionToTable["PLC1 (P0)"];
            Assert.True(Driver.Pump(() => table.Visible));
            return table;
        }

        /// <summary>Checks the named items of the upload or download window, presses Start and closes it when all is done.</summary>
        internal static void UpDown(Driver driver, string menu, params string[] items)
        {
            bool done = false;
            driver.Expect("UpDownForm", f =>
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in Control<TreeList>(f, "treeList1").GetNodeList())
                    n.Checked = items.Contains(n.GetValue(0));
                Control<SimpleButton>(f, "btn_Start").PerformClick();
                Timer wait = new Timer { Interval = 100 };
                wait.Tick += (o, e) =>
                {
                    if (driver.Messages.Count == 0)
                        return;
                    wait.Stop();
                    f.Close();
                    done = true;
                };
                wait.Start();
            });
            driver.Menu(menu);
            Assert.True(Driver.Pump(() => done, 40000));
        }

        [Fact]
        public void DownloadedTableComesBackOnUploadIntoANewProject()
        {
            OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                {
                    BaseOperator op = ProjectInfo.GetOperator();
                    int adapter = driver.Form.AddStation(new TreeNode { Tag = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C567800010001.eds") });
                    int line = op.AddLine();
                    Assert.True(op.AddConnection(line, 0, ModuleType.CPU, 0));
                    Assert.True(op.AddConnection(line, adapter, ModuleType.CPU, 0));
                    driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                    Assert.Single(Table(driver).DeTable.Blocks);
                    UpDown(driver, "Menu_Downloader_ItemClick", "PLC1 (P0)");
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                }
                using (Driver driver = start())
                {
                    Assert.Empty(ProjectInfo.GetOperator().GetAllConnectionFromNode(0));
                    UpDown(driver, "Menu_Uploader_ItemClick", "PLC1 (P0)");
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                    // The uploaded table puts its adapter on the CPU port's line; the table shows the downloaded row.
                    BaseOperator op = ProjectInfo.GetOperator();
                    driver.Form.CreateNWDEForm(op.GetNode(0), op.GetCpuModule(0), op.GetConnection(0, ModuleType.CPU, 0));
                    DataExBlock row = Table(driver).DeTable.Blocks.Single();
                    Assert.Equal(new object[] { "192.168.1.1", "Connection1", 10000u, "4", "2" }, new object[] { row.IpAddress, row.ConnectionKey, row.RPI, row.ReadAmount, row.WriteAmount });
                }
            });
        }

        [Fact]
        public void AParameterBackupIsDownloadedToThePlc()
        {
            OnLine((start, plc, commgr) =>
            {
                using (Driver driver = start())
                {
                    // A station whose EDS has parameters, and a backup of one of them (as the EDS backup window saves it).
                    string eds = Path.Combine(ProjectInfo.GetEdsPath(), "0388000C200000010001.eds");
                    File.Copy(Path.Combine(driver.Folder, "Param", "DescrFile", "EIP_EDS", "0388000C200000010001.eds"), eds, true);
                    int adapter = driver.Form.AddStation(new TreeNode { Tag = eds });
                    EdsBackupOperator backup = new EdsBackupOperator();
                    backup.AddParameter(new BackupModuleInfo { NodeId = adapter, PortIndex = 1 }, 1, new EdsParaItem { Number = 1, DataType = 0xC7, DataSize = 2, Value = 25 });
                    using (Delta.IO.XmlSerializer serializer = new Delta.IO.XmlSerializer { SerializationIgnoredAttributeType = null })
                        serializer.Serialize(backup, Path.Combine(ProjectInfo.ProjectPath, "~Backup.para"));
                    UpDown(driver, "Menu_Downloader_ItemClick", Resource.Resx.MultiLanguage.GetString("EdsParam", "BACKUP"));
                    Assert.Equal(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), driver.Messages.Single());
                }
            });
        }
    }
}
