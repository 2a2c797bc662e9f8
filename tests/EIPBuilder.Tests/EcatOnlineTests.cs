using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Commgr;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Obledex.ESIPaser;
using PlcSimulator;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// ECAT online jobs through the COMMGR to the AH CPU's EtherCAT master: scan, diagnose, download and
    /// upload. The PLC stand-in (stubs/PlcSimulator/plc.json: AH CPU at station 2, two slaves of the test
    /// coupler) and the COMMGR stand-in, whose route sends port 502 of 127.0.0.1 to it, run on loopback.
    /// </summary>
    public class EcatOnlineTests
    {
        private sealed class Online : IDisposable
        {
            /// <summary>
            /// Field initialisers run before the constructor body, so the PLC exists when Start is
            /// called.
            /// </summary>
            public readonly PlcServer Plc = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plc.json"));
            public readonly CommgrServer Commgr;
            public readonly Driver Driver;

            public Online()
            {
                // Start(0) lets the system choose a free port and returns it, so parallel runs do
                // not clash.
                int plcPort = Plc.Start(0);
                Commgr = new CommgrServer(new Dictionary<string, string> { { "127.0.0.1:502", "127.0.0.1:" + plcPort } });
                int commgrPort = Commgr.Start(0);
                Driver = new Driver(NodeProtocol.ECAT);
                // Written after the Driver exists because its Folder is where the program reads
                // the ini.
                File.WriteAllText(Path.Combine(Driver.Folder, "EIPConfig.ini"),
                    "[COMMGR]\nPORT=" + commgrPort + "\n[COMMGR_DRIVER]\n0=Ethernet,ETHERNET_PORT,127.0.0.1\n");
                // The coupler's device database, as the File Manager writes it beside its .ini.
                ESI esi = new ESI();
                esi.Parse(Path.Combine(Driver.Folder, "ENIBuilder", "EtherCAT", "EcatCoupler.xml"), "", false);
                // The coupler's first device is written as a database file beside the program's
                // ESI ini folder, built from the shipped schema.
                esi.WriteDb(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ENIBuilder", "ESIIni", "schema.db"),
                    Path.Combine(Driver.Folder, "ENIBuilder", "ESIIni", "2.4096.1.db"), esi.Devices[0]);
                // The ENI generator (EniBuilder) that a save runs, as the build puts it beside the program.
                Directory.CreateDirectory(Path.Combine(Driver.Folder, "ENIBuilder", "ENI"));
                // Copied from the EniBuilder build output, relative to the test's own folder.
                foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "EniBuilder", "bin", "Debug")))
                    File.Copy(file, Path.Combine(Driver.Folder, "ENIBuilder", Path.GetFileName(file)));
                // Communication Setting not yet filled, as at the program's start.
                CommSetInfo.SetDriverName("");
                CommSetInfo.SetIpAddress("0.0.0.0");
                Driver.ExpectFile(Path.Combine(Driver.Folder, "Line.ecat"));
                Driver.Menu("Menu_New_ItemClick");
            }

            /// <summary>Tools > Communication Setting: the Ethernet driver, 127.0.0.1, the station.</summary>
            public void CommSetting(int station)
            {
                Driver.Expect("CommSetForm", f =>
                {
                    Field<ComboBoxEdit>(f, "comboBox_Driver").Text = "Ethernet";
                    Field<ComboBoxEdit>(f, "comboBox_IPAddr").Text = "127.0.0.1";
                    Field<ComboBoxEdit>(f, "comboBox_StationNo").Text = station.ToString();
                    // The station is typed as text into the combo before OK applies all three
                    // values.
                    Field<SimpleButton>(f, "button_OK").PerformClick();
                });
                Driver.Menu("Menu_CommSetting_ItemClick");
            }

            /// <summary>Operate > Scan: Scan, then Join (its question answered Yes) or Cancel; the rows listed.</summary>
            public string[][] Scan(bool join)
            {
                string[][] rows = null;
                Driver.Expect("ECATScanForm", f =>
                {
                    Field<SimpleButton>(f, "btnScan").PerformClick();
                    // Rows are read after Scan and before Join or Cancel closes the window.
                    rows = Rows(Field<TreeList>(f, "treeList_Scan"), 5);
                    Field<SimpleButton>(f, join ? "btnJoin" : "btnCancel").PerformClick();
                });
                Driver.Menu("Menu_ScanNW_ItemClick");
                return rows;
            }

            public string[] Slaves()
            {
                BaseOperator op = ProjectInfo.GetOperator();
                // Lists every non-master node in GetAllNodeId order as its name and ECAT node id.
                return op.GetAllNodeId().Select(op.GetNode).Where(n => !n.IsMaster)
                    .Select(n => n.NodeName + " " + ((ECATBuilder.NodeECAT)n.NodeBase).NodeId).ToArray();
            }

            public void Dispose()
            {
                Driver.Dispose();
                Commgr.Dispose();
                Plc.Dispose();
            }
        }

        private static T Field<T>(Form form, string name)
        {
            // Unlike the other file's helper, only non-public fields are searched.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static string[][] Rows(TreeList list, int columns)
        {
            // A null cell gives a null string through ?. instead of throwing.
            return list.Nodes.Select(n => Enumerable.Range(0, columns).Select(c => n.GetValue(c)?.ToString()).ToArray()).ToArray();
        }

        [Fact]
        public void ScanListsTheMastersSlaves()
        {
            using (Online online = new Online())
            {
                online.CommSetting(2);
                string[][] rows = online.Scan(false);
                // Column 1 holds the node id; the other four columns are the same for both slaves.
                Assert.Equal(new[] { "1001 (auto)", "1002 (auto)" }, rows.Select(r => r[1]).ToArray());
                Assert.All(rows, r => Assert.Equal(new[] { "Test Coupler", "Test Vendor", "0x1000(4096)", "0x1(1)" }, new[] { r[0], r[2], r[3], r[4] }));
            }
        }

        [Fact]
        public void ScanNamesASlaveByTheDeviceOfItsVendor()
        {
            using (Online online = new Online())
            {
                // Another vendor's device with the coupler's product code and revision, cached before it.
                string cache = Path.Combine(online.Driver.Folder, "ESICache.xml");
                XElement esi = XElement.Load(cache);
                // Added first so a match made on product code and revision alone would find this
                // TD-50 before the coupler.
                esi.Element("Devices").AddFirst(new XElement("Device", new XElement("VendorID", 3), new XElement("ProductCode", 4096),
                    new XElement("RevisionNo", 1), new XElement("Name", "TD-50"), new XElement("DeviceIdx", 1)));
                esi.Save(cache);
                online.CommSetting(2);
                // Every row still reads Test Coupler, so the scan matches the vendor id as well.
                Assert.All(online.Scan(false), r => Assert.Equal("Test Coupler", r[0]));
            }
        }

        [Fact]
        public void ScanJoinsTheSlavesToTheProject()
        {
            using (Online online = new Online())
            {
                online.CommSetting(2);
                online.Scan(true);
                Assert.Equal(new[] { "Test Coupler 1001", "Test Coupler 1002" }, online.Slaves());
            }
        }

        [Fact]
        public void DownloadThenUploadGivesBackTheProject()
        {
            using (Online online = new Online())
            {
                online.CommSetting(2);
                online.Scan(true);
                // Saved first (Yes); the PLC runs: its question, asked by the transfer's thread, answered No downloads nothing, then Yes.
                online.Driver.ExpectBox("Yes");
                online.Driver.ExpectBox("No");
                online.Driver.Menu("Menu_Downloader_ItemClick");
                // The PLC question is the second-to-last message, before the failure.
                Assert.Equal("The PLC is running. Stop it and continue?", online.Driver.Messages[online.Driver.Messages.Count - 2]);
                Assert.StartsWith("Failed to download the project", online.Driver.Messages.Last());
                online.Driver.Menu("Menu_Downloader_ItemClick");
                // The second download's last two messages are the PLC question again and the
                // completion.
                Assert.Equal(new[] { "The PLC is running. Stop it and continue?", "Download completed." }, online.Driver.Messages.Skip(online.Driver.Messages.Count - 2));
                // The ENI download again, by a caller that leaves out its optional text callback.
                Type comm = typeof(EIP.MainForm).Assembly.GetType("ECATBuilder.Communication.ECATCommunication");
                // The ENI bytes of the saved project, 0, no cancellation and a null callback.
                object[] args = { File.ReadAllBytes(Path.Combine(ProjectInfo.ProjectPath, ProjectInfo.ProjectName + ProjectInfo.ECAT_ENI_EXT)), 0, CancellationToken.None, null };
                Assert.True((bool)comm.GetMethod("DownloadEni").Invoke(Activator.CreateInstance(comm), args));

                // A new project, without slaves, then the upload.
                online.Driver.Menu("Menu_Close_ItemClick");
                online.Driver.ExpectFile(Path.Combine(online.Driver.Folder, "Back.ecat"));
                online.Driver.Menu("Menu_New_ItemClick");
                // The new project has no slaves before the upload fills it from the PLC.
                Assert.Empty(online.Slaves());
                online.Driver.Menu("Menu_Uploader_ItemClick");
                Assert.Equal(new[] { "Test Coupler 1001", "Test Coupler 1002" }, online.Slaves());
            }
        }

        [Fact]
        public void DownloadCancelledAtTheSaveQuestionSendsNothing()
        {
            using (Online online = new Online())
            {
                online.CommSetting(2);
                online.Scan(true);
                // The number of requests the Commgr saw before the download is started.
                int requests = online.Commgr.Log.Count;
                online.Driver.ExpectBox("Cancel");
                online.Driver.Menu("Menu_Downloader_ItemClick");
                // The last message is the localized save question, the one answered Cancel.
                Assert.Equal(Resource.Resx.MultiLanguage.GetString("Main", "SAVE_PROJECT_CONFIRM"), online.Driver.Messages.Last());
                // No new request reached the Commgr after the cancel.
                Assert.Equal(requests, online.Commgr.Log.Count);
            }
        }

        [Fact]
        public void DiagnoseShowsTheScannedSlavesBesideTheConfiguredOnes()
        {
            using (Online online = new Online())
            {
                online.CommSetting(2);
                string[][] software = null, hardware = null;
                online.Driver.Expect("ECATDiagnoseForm", f =>
                {
                    software = Rows(Field<TreeList>(f, "treeList_SW"), 5);
                    hardware = Rows(Field<TreeList>(f, "treeList_HW"), 5);
                    f.Close();
                });
                online.Driver.Menu("Menu_Diagnose_ItemClick");
                // The configured list is empty because nothing was joined; the hardware list holds
                // both scanned slaves.
                Assert.Empty(software);
                Assert.Equal(new[] { "Test Coupler 1001 (auto)", "Test Coupler 1002 (auto)" }, hardware.Select(r => r[0] + " " + r[1]).ToArray());
            }
        }

        [Fact]
        public void ScanBeforeTheCommunicationSettingFailsAndTheCommgrServesTheNext()
        {
            using (Online online = new Online())
            {
                // Without a setting the scan lists nothing and reports a failure.
                Assert.Empty(online.Scan(false));
                Assert.Contains("Failed to start the scan", online.Driver.Messages.Last());
                // The one logged request went to the cleared address 0.0.0.0.
                Assert.Contains("0.0.0.0:502", online.Commgr.Log.Single());
                online.CommSetting(2);
                // After the setting, the same Commgr answers the next scan with both slaves.
                Assert.Equal(2, online.Scan(false).Length);
            }
        }
    }
}
