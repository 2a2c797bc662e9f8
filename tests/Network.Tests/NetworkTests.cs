/*
 * Tests for the network library's station, node and network operators, run against the description
 * files that the shared DdfLibrary fixture installs and, for scan, download and upload, against a
 * PlcSimulator server on a free local port. DeviceId turns a product code into the device id that
 * every constructor and add call takes, and Station builds a station whose CPU carries a label
 * parameter and a TCP connector to the simulator. Names, Ranges and Summary render a rack as one
 * comma-joined string, so that a whole layout is checked with a single assert. Tests that reach a
 * message box set the static MyRestrictMessageBox.Answer first and set it back to null in their
 * finally block.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Network.Structure.Connector;
using Obledex.PLC.ProjectFile.V0003;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// xUnit runs every class of the "DdfLibrary" collection one after another with one shared
    /// DdfLibrary, so the library is installed once before the first test here. Because tests in a
    /// collection never run in parallel, the static message box handler set by one test cannot
    /// reach another test while it runs.
    /// </summary>
    [Collection("DdfLibrary")]
    public class NetworkTests
    {
        /// <summary>
        /// Finds the CPU's DDF parameter by its number; Single throws if the CPU's list has no
        /// entry with that number or has more than one, so a wrong number fails the test at this
        /// point and not at the later assert.
        /// </summary>
        private static Obledex.PLC.Common.Interface.DeviceBase.IDdfParameterValue CpuParameter(NodeOperator node, int paramN)
        {
            // The main module is the CPU, and its hardware configuration holds the DDF parameter
            // values that the asserts set and read.
            return node.GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Single(x => x.Param_N == paramN);
        }

        /// <summary>
        /// A station for the CPU, with its label and a TCP connection to the PLC stand-in's CPU at the slave id.
        /// </summary>
        private static T Station<T>(string cpuProdCode, string labelHex, int port, int slaveId) where T : StationBase
        {
            // The station type is generic, so it is built by reflection with the same constructor
            // arguments as the direct calls elsewhere: an empty id, the CPU's device id, a confirm
            // callback that always answers true, a folder callback returning the temp path, an
            // empty tree node list and an empty master node id. The project test instead passes
            // saved ids for these.
            var station = (T)Activator.CreateInstance(typeof(T), Guid.Empty, DeviceId(cpuProdCode), (Func<string, string, bool>)((caption, text) => true),
                (Func<Guid, string>)(id => Path.GetTempPath()), new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            // The station gets its master node from this call; GetNodeOperator on the next line
            // reads it through MasterNodeId.
            station.AddStation(false);
            var node = station.GetNodeOperator(station.MasterNodeId);
            // SetValue returns false when the value is refused, so the assert stops the test
            // before a station with the wrong label goes on.
            Assert.True(CpuParameter(node, 100).SetValue(labelHex));
            // The slave id chooses which CPU of the simulator answers: the AS run uses 1 and the
            // AH run uses 2, both on the same port.
            node.SetConnectorSource(new Obledex.PLC.Network.Structure.Connector.TcpConnectorSource("127.0.0.1") { Port = port, SlaveID = slaveId });
            return station;
        }

        /// <summary>
        /// Scans the station's PLC, changes a CPU parameter, downloads the configuration and uploads it
        /// into a new station, as the host's scan, download and upload commands do.
        /// </summary>
        private static void ScanDownloadUpload<T>(string cpuProdCode, string labelHex, int port, int slaveId, int paramN, string value,
            Func<T, NodeOperator> nodeOf, Func<NodeOperator, object> downloadData, string modules) where T : StationBase
        {
            // The station the scan fills. Its node is taken through nodeOf, because AS and AH
            // stations hand out their node operators through different methods.
            var station = Station<T>(cpuProdCode, labelHex, port, slaveId);
            var node = nodeOf(station);
            // One cancel flag is shared by the scan and the download; nothing here ever sets it.
            var cancel = new Obledex.PLC.Common.Utility.ReferenceBool();
            // Scan gives back a delegate as an out argument. The module names are checked only
            // after that delegate has run, because they are the result once it is applied to the
            // node.
            Assert.True(station.Scan(progress => { }, out var applyScan, cancel, false, false).Result);
            Assert.True(applyScan());
            // The rack must now hold the modules that the simulator reports, as a comma-joined
            // list of names.
            Assert.Equal(modules, Names(node, node.GetAllRackId().First()));

            // The CPU parameter is changed after the scan, so the upload can only bring the value
            // back if the download sent it.
            Assert.True(CpuParameter(node, paramN).SetValue(value));
            // downloadData builds the download packet from the node, as the download dialog does,
            // with the CPU parameter areas marked for sending.
            Assert.True(station.Download(progress => { }, downloadData(node), cancel, false, true, true).Result);

            // A second station with the same label and connector. Before its upload it holds only
            // the default modules of a new node.
            var uploaded = Station<T>(cpuProdCode, labelHex, port, slaveId);
            var uploadedNode = nodeOf(uploaded);
            // The expected default depends on the family. A new AH node has its power supply and
            // its CPU, and a new AS node has its CPU alone; the first scanned name tells which
            // family the run uses.
            Assert.Equal(modules.Split(',')[0] == "AHPS05-5A" ? "AHPS05-5A,AHCPU530-EN" : "AS332T-A", Names(uploadedNode, uploadedNode.GetAllRackId().First()));
            // Like Scan, Upload hands back a delegate, and nothing reaches uploadedNode until that
            // delegate runs.
            Assert.True(uploaded.Upload(progress => { }, out var applyUpload, cancel, false).Result);
            Assert.True(applyUpload());
            Assert.Equal(modules, Names(uploadedNode, uploadedNode.GetAllRackId().First()));
            // The parameter reads back padded to four hex digits. For example, "12C" is stored and
            // read as "012C", and "1F4" as "01F4".
            Assert.Equal(value.PadLeft(4, '0'), CpuParameter(uploadedNode, paramN).Value);
        }

        /// <summary>
        /// One simulator instance serves both the AS and the AH runs. It is loaded from
        /// Data/plc.json and started on a port the system chooses.
        /// </summary>
        [Fact]
        public void NodesScanDownloadAndUploadThroughThePlc()
        {
            // Start(0) returns the port that was actually bound, and both stations connect to it.
            var server = PlcSimulator.PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "plc.json"));
            var port = server.Start(0);
            // Collects the text of every message box. The count asserted at the end depends on it.
            var prompts = new System.Collections.Generic.List<string>();
            // Every prompt is answered Yes, so each question about stopping or starting the PLC
            // goes ahead without waiting for a user.
            Obledex.PLC.Common.CustomUI.MyRestrictMessageBox.Answer = (text, caption, buttons) => { prompts.Add(text); return System.Windows.Forms.DialogResult.Yes; };
            try
            {
                // AS run: slave id 1, CPU parameter 12 set to "12C". The scan is expected to find
                // the CPU, an analog module and an IO-Link module.
                ScanDownloadUpload<Station_AS>("0x0003032", "4C494E452D41", port, 1, 12, "12C", x => x.GetNodeOperatorAS(x.MasterNodeId), node =>
                {
                    // The host's download dialog marks the CPU parameter areas to send.
                    var packet = ((NodeOperatorAS)node).AsPacketHWCONFIGDownload();
                    // Marks every CPU parameter area for download, not only the changed one.
                    packet.CpuSlotInfo.ParameterInfoList.ForEach(x => x.IsDownload = true);
                    return packet;
                }, "AS332T-A,AS04AD-A,AS04SIL-A");
                // AH run: slave id 2, CPU parameter 1 set to "1F4". The scan is expected to find
                // the power supply, the CPU and an analog module.
                ScanDownloadUpload<Station_AH>("0x0005032", "4C494E452D42", port, 2, 1, "1F4", x => x.GetNodeOperatorAH(x.MasterNodeId), node =>
                {
                    // The AH packet comes from its own builder, but it is marked for download in
                    // the same way as the AS packet.
                    var packet = ((NodeOperatorAH)node).AhPacketHWCONFIGDownload();
                    packet.CpuSlotInfo.ParameterInfoList.ForEach(x => x.IsDownload = true);
                    return packet;
                }, "AHPS05-5A,AHCPU530-EN,AH04AD-5A");
                // A running PLC is stopped for each download and started again after it.
                Assert.Equal(4, prompts.Count);
            }
            finally
            {
                // Clearing the handler after the test keeps the always-Yes answer from reaching
                // tests that run later.
                Obledex.PLC.Common.CustomUI.MyRestrictMessageBox.Answer = null;
                // Stops the simulator even when an assert has failed, so the port it holds is
                // released.
                server.Dispose();
            }
        }

        /// <summary>
        /// The names of a node's modules in its first rack, with one CPU parameter.
        /// </summary>
        private static string Summary(NodeOperator node, int paramN)
        {
            // For example, an AH rack with power supply, CPU and analog module and parameter "1F4"
            // gives "AHPS05-5A,AHCPU530-EN,AH04AD-5A;01F4".
            return Names(node, node.GetAllRackId().First()) + ";" + CpuParameter(node, paramN).Value;
        }

        /// <summary>
        /// Covers three round trips: a station's node through JSON, the same node loaded over its
        /// own racks, and a whole network with its nodes, line and connection.
        /// </summary>
        [Fact]
        public void ProjectModelKeepsNodesAndNetworks()
        {
            // The host keeps the model in its project file.
            var settings = new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto };
            // The source node gets an analog module in slot 3 and CPU parameter 1 = "1F4". Both
            // must survive the round trip.
            var station = new Station_AH(Guid.Empty, DeviceId("0x0005032"), (caption, text) => true, id => Path.GetTempPath(), new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            station.AddStation(false);
            var node = station.GetNodeOperatorAH(station.MasterNodeId);
            var rack = node.GetAllRackId().Single();
            // The final true argument is passed on every add in these tests, and the call returns
            // a result whose Result flag is asserted.
            Assert.True(node.AddModuleToSlot(rack, 3, DeviceId("0x0006221"), true).Result);
            Assert.True(CpuParameter(node, 1).SetValue("1F4"));
            // With TypeNameHandling.Auto, Json.NET writes a type name wherever the runtime type
            // differs from the declared one, so derived node data deserializes back to the same
            // types. The same settings must be used to read it.
            var nodeFile = Newtonsoft.Json.JsonConvert.SerializeObject(node.GetProjectNode(), settings);

            // This station reuses the saved station id and master node id, so the loaded node can
            // be reached under the id the original node had.
            var loadedStation = new Station_AH(station.Id, DeviceId("0x0005032"), (caption, text) => true, id => Path.GetTempPath(), new BindingList<ProjectTreeCustomNode>(), station.MasterNodeId);
            var loadedNode = loadedStation.GetNodeOperatorAH(station.MasterNodeId);
            // The call returns its messages, and an empty list means the project loaded with
            // nothing to report. The node is loaded here before AddStation is called on its
            // station.
            Assert.Empty(loadedNode.LoadNodeProjectAndReturnMessage(Newtonsoft.Json.JsonConvert.DeserializeObject<ProjectNode>(nodeFile, settings), parameter => true));
            loadedStation.AddStation(false);
            // The rack keeps the id it had in the saved node.
            Assert.Equal(new[] { rack }, loadedNode.GetAllRackId());
            Assert.Equal("AHPS05-5A,AHCPU530-EN,AH04AD-5A;01F4", Summary(loadedNode, 1));
            // Modules keep their ids as well, not only their names.
            Assert.Equal(node.GetModuleBaseBySlotIndex(rack, 3).Id, loadedNode.GetModuleBaseBySlotIndex(rack, 3).Id);

            // Loaded again into a node that has its racks already, each rack keeps its own id.
            var second = node.AddRack(DeviceId("0x0000104"));
            // Saves the node with its second rack and loads it back into the same node, which
            // already holds both racks.
            Assert.Empty(node.LoadNodeProjectAndReturnMessage(Newtonsoft.Json.JsonConvert.DeserializeObject<ProjectNode>(Newtonsoft.Json.JsonConvert.SerializeObject(node.GetProjectNode(), settings), settings), parameter => true));
            Assert.Equal(new[] { rack, second }, node.GetAllRackId());

            // A network on its own, with no station. Its node ids, line id and connection ids are
            // compared with a second network after a JSON round trip.
            var network = new NetworkOperator(new Obledex.PLC.Network.Structure.Network(Guid.Empty, Guid.NewGuid(), 0, ProtocolType.EtherNet_IP), (caption, text) => true);
            var asNode = network.Node.AddNode(DeviceId("0x0003032")).Value;
            var ahNode = network.Node.AddNode(DeviceId("0x0005032")).Value;
            // The AS node's parameter 12 becomes "12C"; the loaded copy must read "012C".
            Assert.True(CpuParameter(network.Node.GetNodeOperator(asNode), 12).SetValue("12C"));
            var ahRack = network.Node.GetNodeOperator(ahNode).GetAllRackId().Single();
            // A NodeOperatorAH is built over the network node's shell to reach the AH slot calls.
            Assert.True(new NodeOperatorAH(network.Node.GetNodeOperator(ahNode).NodeInfoShell, (caption, text) => true).AddModuleToSlot(ahRack, 3, DeviceId("0x0006221"), true).Result);
            // The AS CPU's port 3 and the AH CPU's port 2, both on TCP/IP, become one connection
            // and one line.
            Assert.True(network.Connection.AddConnection(CpuPort(network, asNode, 3, ProtocolType.TcpIp), CpuPort(network, ahNode, 2, ProtocolType.TcpIp)));
            // The host's network view gives the line its colour.
            network.Line.GetLineInfo(network.Line.GetAllLineId().Single()).Color = System.Drawing.Color.Red;
            // The network file holds nodes, lines and connections as three lists.
            // LoadProjectNetworkList takes a list of such networks.
            var networkFile = Newtonsoft.Json.JsonConvert.SerializeObject(new ProjectNetwork
            {
                Nodes = network.Project.GetProjectNodeList(),
                Lines = network.Project.GetProjectLineList(),
                Connections = network.Project.GetProjectConnectionList(),
            }, settings);

            var loaded = new NetworkOperator(new Obledex.PLC.Network.Structure.Network(Guid.Empty, Guid.NewGuid(), 0, ProtocolType.EtherNet_IP), (caption, text) => true);
            loaded.Project.LoadProjectNetworkList(new System.Collections.Generic.List<ProjectNetwork> { Newtonsoft.Json.JsonConvert.DeserializeObject<ProjectNetwork>(networkFile, settings) });
            // Node ids come back in the order they were added.
            Assert.Equal(new[] { asNode, ahNode }, loaded.Node.GetAllNodeId());
            Assert.Equal("012C", CpuParameter(loaded.Node.GetNodeOperator(asNode), 12).Value);
            Assert.Equal("AHPS05-5A,AHCPU530-EN,AH04AD-5A", Names(loaded.Node.GetNodeOperator(ahNode), ahRack));
            var line = loaded.Line.GetAllLineId().Single();
            Assert.Equal(network.Line.GetAllLineId().Single(), line);
            Assert.Equal(network.Connection.GetAllConnectionId(), loaded.Connection.GetAllConnectionId());
            // The line reports ModbusTcp, even though both ports were given TcpIp and the network
            // was made for EtherNet_IP.
            Assert.Equal(ProtocolType.ModbusTcp, loaded.Line.GetLineProtocol(line));
            Assert.Equal(System.Drawing.Color.Red, loaded.Line.GetLineInfo(line).Color);
            // The line's ports come back as their node ids, in the order the connection joined
            // them.
            Assert.Equal(new Guid?[] { asNode, ahNode }, loaded.Connection.GetConnectPortList(line).Select(x => x.NodeId));
        }

        /// <summary>
        /// Works on two identical analog modules in slots 2 and 3 of one AH rack. The layout
        /// compiles at first.
        /// </summary>
        [Fact]
        public void CompileReportsRangeConflictsAndBadDataExchangeRows()
        {
            // These calls build an AH station the same way the project test does.
            var station = new Station_AH(Guid.Empty, DeviceId("0x0005032"), (caption, text) => true, id => Path.GetTempPath(), new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            station.AddStation(false);
            var node = station.GetNodeOperatorAH(station.MasterNodeId);
            var rack = node.GetAllRackId().Single();
            Assert.True(node.AddModuleToSlot(rack, 2, DeviceId("0x0006221"), true).Result);
            Assert.True(node.AddModuleToSlot(rack, 3, DeviceId("0x0006221"), true).Result);
            // A successful compile here is the baseline that the later failures are measured
            // against.
            Assert.True(station.CompileHardwareConfiguration().Result);

            // A range moved onto another module's range is refused with the first free start.
            var first = node.GetModuleBaseBySlotIndex(rack, 2).FieldBus.HardwareConfiguration;
            // The second module's configuration is where the range conflict and the compile error
            // are expected to show.
            var second = node.GetModuleBaseBySlotIndex(rack, 3).FieldBus.HardwareConfiguration;
            // Tries to start the second module's input range one word after the first module's
            // input start, which lands inside the first module's range.
            var moved = node.DeviceRange.ResetDeviceRangeStartValue(node.GetModuleBaseBySlotIndex(rack, 3).Id, second.Register.DeviceRange.Input.DataType,
                first.Register.DeviceRange.Input.StartValue + 1, Obledex.PLC.Define.Enum.DeviceRangeInOut.Input);
            // The move is refused, and its message is the conflict text formatted with 4.
            Assert.False(moved.Result);
            // Language.Message holds the message text, so the comparison works in any language the
            // library uses.
            Assert.Equal(string.Format(Obledex.PLC.Language.Message.DeviceRangeSettingConflict, 4), moved.ErrorMessage);

            // A range past the CPU's register area, as an older project may hold, fails the compile on that module.
            var cpuRange = (Obledex.PLC.Network.DeviceBase.IDeviceRangeRule)node.GetMainModuleBase().FieldBus.HardwareConfiguration;
            // A range ending on the area's last word fits; one running a word past it does not.
            Assert.True(node.IsSpaceAvailable(Obledex.PLC.Define.Enum.DataType.D, cpuRange.END_DEVICERANGE_CPU_TYPE_D - 2, 2, null).Result);
            // Start END-2 with length 2 covers END-2 and END-1 and fits. Start END-1 covers END-1
            // and END and is refused, so by these asserts END_DEVICERANGE_CPU_TYPE_D is the first
            // word past the area.
            Assert.False(node.IsSpaceAvailable(Obledex.PLC.Define.Enum.DataType.D, cpuRange.END_DEVICERANGE_CPU_TYPE_D - 1, 2, null).Result);
            // The start is written straight into the range, with no check, as a loaded project
            // could hold it. The module's input range is longer than two words, so it runs past
            // the area.
            second.Register.DeviceRange.Input.StartValue = cpuRange.END_DEVICERANGE_CPU_TYPE_D - 2;
            // Compiling reports the failure on the module itself, and the station's message is
            // that module's message.
            var compiled = station.CompileHardwareConfiguration();
            Assert.False(compiled.Result);
            Assert.Equal(Obledex.PLC.Define.Enum.CompileFailedState.DeviceRangeInsufficient, second.Compile.ErrorInfo1);
            Assert.Equal(second.Compile.ErrorMessage, compiled.ErrorMessage);
            // Only the module that overflows fails; the first module still compiles.
            Assert.True(first.Compile.Result);

            // The data exchange table of an AS CPU: a row that reads and writes nothing while the table scans at start.
            var asStation = Station<Station_AS>("0x0003032", "4C494E452D41", 502, 1);
            // The data exchange table lives on the AS CPU's hardware configuration.
            var cpu = asStation.GetNodeOperatorAS(asStation.MasterNodeId).GetMainModuleBase().FieldBus.HardwareConfiguration;
            // The CPU's DDF is expected to have exactly one ModbusTcp data exchange table.
            var table = cpu.DataExchangeBehavior.DdfDataExchangeList.Single(x => x.ProtocolType == ProtocolType.ModbusTcp);
            // A new row at index 0 of that table. As added, it does not fail the compile on the
            // next line.
            var row = cpu.DataExchangeBehavior.AddDataExchangeInfo(table.Id, 0);
            Assert.True(asStation.CompileDataExchangeTable().Result);
            // The row becomes an error only together with these settings: scan at start, always
            // auto update, the row enabled, and zero quantity for both its read and write parts.
            table.AutoScanFirstTime = true;
            table.DataExchangeMode = DataExchangeMode.AlwaysAutoUpdate;
            row.IsEnabled = true;
            row.Rows[0].Quantity = 0;
            row.Rows[1].Quantity = 0;
            var compiledTable = asStation.CompileDataExchangeTable();
            Assert.False(compiledTable.Result);
            // The compile message starts with the failing module, here the CPU.
            Assert.StartsWith("CPU: ", compiledTable.ErrorMessage);
        }

        /// <summary>
        /// Uses the simulator as the scan test does. Default tag names, the duplicate check, the
        /// tag INI and its download and upload all run on the scanned AS04AD-A.
        /// </summary>
        [Fact]
        public void TagsGetDefaultNamesRefuseDuplicatesAndKeepTheirIni()
        {
            var server = PlcSimulator.PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "plc.json"));
            var port = server.Start(0);
            Obledex.PLC.Common.CustomUI.MyRestrictMessageBox.Answer = (text, caption, buttons) => System.Windows.Forms.DialogResult.Yes;
            // A unique temp path for the tag INI. It is deleted in the finally block.
            var path = Path.Combine(Path.GetTempPath(), "tags-" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                var station = Station<Station_AS>("0x0003032", "4C494E452D41", port, 1);
                var cancel = new Obledex.PLC.Common.Utility.ReferenceBool();
                Assert.True(station.Scan(progress => { }, out var applyScan, cancel, false, false).Result);
                Assert.True(applyScan());
                var node = station.GetNodeOperatorAS(station.MasterNodeId);
                // The analog module is found by its product name, since the scan decides where it
                // sits.
                var analog = node.GetAllModuleBaseList().Single(x => x.FieldBus.HardwareConfiguration.ProductInfo.Name == "AS04AD-A");

                // Default names: module type, series, rack and slot, and the register's description.
                Assert.True(station.SetDefaultTagName(TagType.Device, false));
                var tags = analog.FieldBus.HardwareConfiguration.TagBehavior.GetAllTagList();
                // The module has three tags. Each name ends in "_AS_1_1_" followed by its
                // description with spaces made underscores; for example, a description "A B" gives
                // a name ending "_AS_1_1_A_B".
                Assert.Equal(3, tags.Count);
                Assert.All(tags, x => Assert.EndsWith("_AS_1_1_" + x.TagDescription.Replace(' ', '_'), x.TagName));
                // Giving one tag another tag's name is refused with the duplicate message; the
                // tag's own guid is passed, so its own name does not count.
                Assert.Equal(Obledex.PLC.Language.Message.TagNameDuplicate, node.CheckTagNameLegal(tags[1].TagGuid, tags[0].TagName).ErrorMessage);
                Assert.True(node.CheckTagNameLegal(tags[1].TagGuid, "Level").Result);
                tags[1].TagName = "Level";
                tags[1].TagComment = "Tank";

                // The tag INI is written again only when a tag has changed.
                Assert.True(station.SaveTag(path));
                Assert.False(station.CheckNeedToSaveTag(path));
                tags[1].TagComment = "Tank 2";
                Assert.True(station.CheckNeedToSaveTag(path));

                // The PLC keeps the tag INI that a download sends; an upload loads it into another station.
                Assert.True(station.Download(progress => { }, node.AsPacketHWCONFIGDownload(), cancel, false, true, true).Result);
                var uploaded = Station<Station_AS>("0x0003032", "4C494E452D41", port, 1);
                // A fresh station on the same slave. Its upload brings back the tags the PLC kept.
                Assert.True(uploaded.Upload(progress => { }, out var applyUpload, cancel, false).Result);
                Assert.True(applyUpload());
                var uploadedTags = uploaded.GetNodeOperatorAS(uploaded.MasterNodeId).GetAllModuleBaseList()
                    .Single(x => x.FieldBus.HardwareConfiguration.ProductInfo.Name == "AS04AD-A").FieldBus.HardwareConfiguration.TagBehavior.GetAllTagList();
                // Tags are compared by name and comment in order, which covers both the renamed
                // tag and its changed comment.
                Assert.Equal(tags.Select(x => x.TagName + "/" + x.TagComment), uploadedTags.Select(x => x.TagName + "/" + x.TagComment));
            }
            finally
            {
                Obledex.PLC.Common.CustomUI.MyRestrictMessageBox.Answer = null;
                server.Dispose();
                File.Delete(path);
            }
        }

        /// <summary>
        /// Every file lands in one temp folder, which the station's folder callback also returns
        /// and which is deleted at the end.
        /// </summary>
        [Fact]
        public void LegacyFilesSaveAndLoadBack()
        {
            var dir = Path.Combine(Path.GetTempPath(), "legacy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "project.ini");
            try
            {
                // The folder callback gives this directory, so the station works in the same place
                // as the files.
                var station = new Station_AH(Guid.Empty, DeviceId("0x0005032"), (caption, text) => true, id => dir, new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
                station.AddStation(false);
                var node = station.GetNodeOperatorAH(station.MasterNodeId);
                var rack = node.GetAllRackId().Single();
                Assert.True(node.AddModuleToSlot(rack, 3, DeviceId("0x0006221"), true).Result);
                var analog = node.GetModuleBaseBySlotIndex(rack, 3);
                // The analog input range is moved to start at 100; the loaded node must keep that
                // start.
                Assert.True(node.DeviceRange.ResetDeviceRangeStartValue(analog.Id, analog.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType, 100, Obledex.PLC.Define.Enum.DeviceRangeInOut.Input).Result);
                Assert.True(CpuParameter(node, 1).SetValue("1F4"));
                // An AHCPU5x0 project is its .ini with the .hw (racks, modules, ranges) and .para (CPU parameters) beside it.
                Assert.True(node.SaveIniFile(file).Result);
                Assert.True(node.SaveHwFile(Path.ChangeExtension(file, ".hw")).Result);
                Assert.True(node.SaveParaFile(Path.ChangeExtension(file, ".para")).Result);

                // The loaded ini is a result object; its ReturnValue is handed to the legacy
                // loader together with the file path.
                var ini = Obledex.PLC.Network.ProjectConverter.HWCONFIG.IspSoftIni.Load(file);
                Assert.True(ini.Result);
                var loaded = new Station_AH(Guid.Empty, DeviceId("0x0005032"), (caption, text) => true, id => dir, new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
                loaded.AddStation(false);
                var loadedNode = loaded.GetNodeOperatorAH(loaded.MasterNodeId);
                // The legacy loader reads the .hw and .para files found beside the given .ini.
                Assert.True(loadedNode.LoadLegacyHwProject(file, ini.ReturnValue).Result);
                var loadedRack = loadedNode.GetAllRackId().Single();
                Assert.Equal("AHPS05-5A,AHCPU530-EN,AH04AD-5A;01F4", Summary(loadedNode, 1));
                // 100u because StartValue is unsigned.
                Assert.Equal(100u, loadedNode.GetModuleBaseBySlotIndex(loadedRack, 3).FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Each mode builds a connector without opening COM1; only the values it carries are
        /// checked.
        /// </summary>
        [Fact]
        public void SerialConnectorWaitsAndRetriesAsItsSourceIsSet()
        {
            foreach (var mode in new[] { UartConnectorSource.Modes.RTU, UartConnectorSource.Modes.ASCII })
            {
                // The built connector is cast to ModbusMaster, the type that exposes the timeout
                // and retry values set on the source.
                var connector = (Obledex.PLC.Common.Communication.Connector.ModbusMaster)new UartConnectorSource { PortName = "COM1", Mode = mode, TimeoutMs = 200, RetryCount = 1 }.GenerateConnector();
                // Both values are compared as one tuple, so a failure shows both.
                Assert.Equal((200, 1), (connector.TimeoutMs, connector.RetryCount));
            }
        }

        /// <summary>
        /// Empty slots give no entry, so an AH rack with a gap shows only the modules that are
        /// there.
        /// </summary>
        private static string Names(NodeOperator node, Guid rackId)
        {
            return string.Join(",", node.GetAllModuleBasesInRack(rackId).Select(m => m.FieldBus.HardwareConfiguration.ProductInfo.Name));
        }

        /// <summary>
        /// The input and output ranges of the rack's modules that have them, in module order.
        /// </summary>
        private static string Ranges(NodeOperator node, Guid rackId)
        {
            // Ranges of size 0 are dropped, so a module with no input or output adds nothing. Each
            // range renders as in the asserts, for example "X0" or "D28020 - D28023".
            return string.Join(",", node.GetAllModuleBasesInRack(rackId).Select(m => m.FieldBus.HardwareConfiguration.Register.DeviceRange)
                .SelectMany(x => new[] { x.Input, x.Output }).Where(x => x.Size > 0));
        }

        /// <summary>
        /// Walks an AS rack through every edit call and checks the order and ranges after each
        /// group, then saves and loads the node.
        /// </summary>
        [Fact]
        public void AsNodeEditsModulesAndTheirRangesAndKeepsItsCardAndIoLinkDevices()
        {
            // The station builds its node with the device range rule that lays out the D ranges;
            // the network-node test has none.
            var station = new Station_AS(Guid.Empty, DeviceId("0x0003032"), (caption, text) => true, id => Path.GetTempPath(), new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            station.AddStation(false);
            var node = station.GetNodeOperatorAS(station.MasterNodeId);
            var rack = node.GetAllRackId().Single();
            var analog = DeviceId("0x0004004");
            var digital = DeviceId("0x0006016");
            Guid Module(int index) => node.GetAllModuleBasesInRack(rack).ElementAt(index).Id;

            // Modules go right of the CPU, as its catalog and their DDFs allow; the CPU takes none on its left.
            Assert.True(node.AddModuleToTail(rack, analog, false).Result);
            // Trace: the analog module first goes after the CPU, then the IO-Link module goes to
            // its right. Adding in front of the CPU fails. The digital module goes before
            // Module(1), the analog module. A copy of the analog module goes right of Module(2).
            // The result is CPU, digital, analog, analog, IO-Link.
            Assert.True(node.AppendModule(rack, DeviceId("0x0004A40"), Obledex.PLC.Define.Enum.AppendDirection.Right, false).Result);
            Assert.False(node.AddModuleToFront(rack, analog, false).Result);
            // Module looks the module up in the current order each time it is called, so the index
            // always means the position after the edits so far.
            Assert.True(node.InsertBeforeModule(rack, Module(1), digital).Result);
            Assert.True(node.InsertSameModule(rack, Module(2), Obledex.PLC.Define.Enum.AppendDirection.Right).Result);
            Assert.Equal("AS332T-A,AS16AP11T-A,AS04AD-A,AS04AD-A,AS04SIL-A", Names(node, rack));
            // X and Y from 0, D from the CPU's D area, where a module with X or Y keeps a block too.
            Assert.Equal("X0,Y0,D28020 - D28023,D28024 - D28027", Ranges(node, rack));

            // The digital module moves from index 1 to the right of the IO-Link module at index 4.
            // The analogs then start at D28000, since no digital module comes before them.
            Assert.True(node.MoveModule(rack, Module(1), rack, Module(4), Obledex.PLC.Define.Enum.AppendDirection.Right, true).Result);
            Assert.Equal("AS332T-A,AS04AD-A,AS04AD-A,AS04SIL-A,AS16AP11T-A", Names(node, rack));
            Assert.Equal("D28000 - D28003,D28004 - D28007,X0,Y0", Ranges(node, rack));

            // Trace: the first analog module is copied and pasted right of the IO-Link module,
            // giving CPU, analog, analog, IO-Link, analog, digital. The digital module is then cut
            // from index 5 and pasted left of index 1.
            Assert.True(node.CopyDevice(rack, Module(1), null).Result);
            Assert.True(node.ClipboardEnabled());
            Assert.True(node.PasteDevice(rack, Module(3), null, Obledex.PLC.Define.Enum.AppendDirection.Right, true).Result);
            Assert.True(node.CutDevice(rack, Module(5), null).Result);
            Assert.True(node.PasteDevice(rack, Module(1), null, Obledex.PLC.Define.Enum.AppendDirection.Left, true).Result);
            Assert.Equal("AS332T-A,AS16AP11T-A,AS04AD-A,AS04AD-A,AS04SIL-A,AS04AD-A", Names(node, rack));
            // The analog module at index 3 becomes digital, and then the analog module at index 2
            // is deleted, leaving CPU, digital, digital, IO-Link, analog.
            Assert.True(node.ReplaceModule(node.GetBuildingBlockByModuleBase(node.GetAllModuleBasesInRack(rack).ElementAt(3)), digital, true).Result);
            Assert.True(node.DeleteDevice(rack, Module(2), null).Result);
            Assert.Equal("AS332T-A,AS16AP11T-A,AS16AP11T-A,AS04SIL-A,AS04AD-A", Names(node, rack));
            // Two digital modules come before the analog module, 20 words each, so it starts at
            // D28040.
            Assert.Equal("X0,Y0,X1,Y1,D28040 - D28043", Ranges(node, rack));

            // A range moved off its place, as an older project may hold, is laid out again.
            node.GetAllModuleBasesInRack(rack).Last().FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue = 28100;
            // The rearrange moves the start of 28100 back to D28040, where the layout puts it.
            node.DeviceRange.RearrangeDeviceRegister();
            Assert.Equal("X0,Y0,X1,Y1,D28040 - D28043", Ranges(node, rack));
            // The rearranged layout compiles.
            Assert.True(station.CompileHardwareConfiguration().Result);

            // An RS-232 card in the CPU's second card slot; two IO-Link ports in digital modes.
            var cpu = node.GetMainModuleBase();
            // The card box belongs to the CPU. The slot's port id comes from the box and is then
            // used to replace the card.
            var box = cpu.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox;
            // The assert near the end checks that this RS-232 card is in the last slot of the box.
            Assert.True(node.ReplaceFunctionCardSlot(rack, cpu.Id, box.GetFunctionCardPortId(Obledex.PLC.Define.Enum.FunctionCardBoxSlot.Slot2), Obledex.PLC.Define.Enum.FunctionCardSlotType.Rs232, true));
            // The IO-Link module sits at index 3 after the edits above.
            var ioLink = (Obledex.PLC.Network.DeviceBase.As04Sil)node.GetAllModuleBasesInRack(rack).ElementAt(3).FieldBus.HardwareConfiguration;
            // Ports 1 and 2 get sensors; the check after loading shows the other two of the four
            // entries as None.
            ioLink.IoLinkMaster.AddDefaultSensor(1, Obledex.PLC.Define.Enum.OperatingMode.DigitalInput);
            ioLink.IoLinkMaster.AddDefaultSensor(2, Obledex.PLC.Define.Enum.OperatingMode.DigitalOutput);

            // The node project keeps them.
            var loaded = new Station_AS(Guid.Empty, DeviceId("0x0003032"), (caption, text) => true, id => Path.GetTempPath(), new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            // This node is loaded without AddStation being called on its station.
            var loadedNode = loaded.GetNodeOperatorAS(loaded.MasterNodeId);
            // The project comes straight from the node object, with no file in between.
            Assert.Empty(loadedNode.LoadNodeProjectAndReturnMessage(node.GetProjectNode(), parameter => true));
            Assert.Equal("AS332T-A,AS16AP11T-A,AS16AP11T-A,AS04SIL-A,AS04AD-A", Names(loadedNode, rack));
            Assert.Equal("X0,Y0,X1,Y1,D28040 - D28043", Ranges(loadedNode, rack));
            // Every card slot type is compared, not only the RS-232 one.
            Assert.Equal(box.FunctionCardSlotList.Select(x => x.Type), loadedNode.GetMainModuleBase().FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList.Select(x => x.Type));
            Assert.Equal(Obledex.PLC.Define.Enum.FunctionCardSlotType.Rs232, box.FunctionCardSlotList.Last().Type);
            var loadedIoLink = (Obledex.PLC.Network.DeviceBase.As04Sil)loadedNode.GetAllModuleBasesInRack(rack).ElementAt(3).FieldBus.HardwareConfiguration;
            // The list is compared as names so that all four modes show in one message on failure.
            Assert.Equal(new[] { "None", "DigitalInput", "DigitalOutput", "None" }, loadedIoLink.IoLinkMaster.DeviceList.Select(x => x.OperatingMode.ToString()));
        }

        [Fact]
        public void AhNodeTakesRacksAndModulesInSlots()
        {
            // An AH rack has numbered slots, and empty slots stay empty, unlike the AS list, which
            // has no gaps.
            var station = new Station_AH(Guid.Empty, DeviceId("0x0005032"), (caption, text) => true, id => Path.GetTempPath(), new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            station.AddStation(false);
            var node = station.GetNodeOperatorAH(station.MasterNodeId);
            var mainRack = node.GetAllRackId().Single();
            // A new backplane gets its default power supply in slot 0; the CPU sits in slot 1.
            Assert.Equal("AHPS05-5A,AHCPU530-EN", Names(node, mainRack));

            var analog = DeviceId("0x0006221");
            // Slot 0 is the power supply's slot and refuses the module; slot 3 refuses it a second
            // time because it is taken.
            Assert.True(node.AddModuleToSlot(mainRack, 3, analog, true).Result);
            Assert.False(node.AddModuleToSlot(mainRack, 0, analog, true).Result);
            Assert.False(node.AddModuleToSlot(mainRack, 3, analog, true).Result);
            // Slots 0 and 1 hold the power supply and the CPU and slot 3 holds the analog module,
            // so 2, 4 and 5 are the slots left for it.
            Assert.Equal(new[] { 2, 4, 5 }, node.GetAvailableSlots(mainRack, analog, "AH04AD-5A"));
            // GetSlotIndex is the inverse of GetModuleBaseBySlotIndex for the same module.
            Assert.Equal(3, node.GetSlotIndex(mainRack, node.GetModuleBaseBySlotIndex(mainRack, 3).Id));

            var backplane = DeviceId("0x0000104");
            // The AddRack call returns the new rack's id; Guid.Empty means it was refused.
            var second = node.AddRack(backplane);
            Assert.NotEqual(Guid.Empty, second);
            // The CPU's DDF allows one extension rack.
            Assert.Equal(Guid.Empty, node.AddRack(backplane));
            Assert.Equal(new[] { mainRack, second }, node.GetAllRackId());
            // The extension rack takes the analog module in its slot 2.
            Assert.True(node.AddModuleToSlot(second, 2, analog, true).Result);

            // SwapRack swaps the two racks' order. InsertRack(second, mainRack) then puts the main
            // rack in front again.
            Assert.True(node.SwapRack(mainRack, second));
            Assert.Equal(new[] { second, mainRack }, node.GetAllRackId());
            Assert.True(node.InsertRack(second, mainRack));
            Assert.Equal(new[] { mainRack, second }, node.GetAllRackId());

            // A replaced rack is a new rack under the old id that keeps the old rack's modules.
            var oldRack = node.GetRackInfo(second);
            // The rack is replaced with the same backplane. The id stays the same but the rack
            // info object is new.
            node.ReplaceRackInfo(second, backplane);
            var replaced = node.GetAllRackId().Last();
            Assert.Equal(second, replaced);
            Assert.NotSame(oldRack, node.GetRackInfo(replaced));
            // The new rack has its own power supply, and the analog module stays in slot 2.
            Assert.Equal("AHPS05-5A,AH04AD-5A", Names(node, replaced));

            // Moves the extension rack's module into slot 4 of the main rack; slot 2 there stays
            // empty, so Names lists four modules.
            Assert.True(node.MoveModule(replaced, node.GetModuleBaseBySlotIndex(replaced, 2).Id, mainRack, 4, true).Result);
            Assert.Equal("AHPS05-5A,AHCPU530-EN,AH04AD-5A,AH04AD-5A", Names(node, mainRack));
            Assert.Equal("AHPS05-5A", Names(node, replaced));
            // The main rack can't be removed. The emptied extension rack can.
            Assert.False(node.RemoveRack(mainRack));
            Assert.True(node.RemoveRack(replaced));
            Assert.Equal(new[] { mainRack }, node.GetAllRackId());

            // AHCPU530-EN has no redundant mode.
            Assert.Null(node.IsEnableRedundantMode());
        }

        [Fact]
        public void AhRedundantCpuMirrorsItsRackInRedundantMode()
        {
            // A redundant-capable AH CPU. Here IsEnableRedundantMode gives a value, false until
            // the parameter is set, where the non-redundant CPU gave null.
            var station = new Station_AH(Guid.Empty, DeviceId("0x0005061"), (caption, text) => true, id => Path.GetTempPath(), new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            station.AddStation(false);
            var node = station.GetNodeOperatorAH(station.MasterNodeId);
            var mainRack = node.GetAllRackId().Single();
            // The analog module in slot 3 is expected to leave the master rack once redundant mode
            // is on.
            Assert.True(node.AddModuleToSlot(mainRack, 3, DeviceId("0x0006221"), true).Result);
            Assert.False(node.IsEnableRedundantMode().Value);
            Assert.Equal(Guid.Empty, node.GetRedundantRackId());

            // The CPU's redundancy parameter turns the mode on: modules that the master rack may
            // not hold in redundant mode leave it, and a redundant rack mirrors it.
            var parameters = node.GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
            // Setting parameter 25 to "1" turns the mode on; the node reacts at once, with no
            // further call.
            Assert.True(parameters.Single(x => x.Param_N == 25).SetValue("1"));
            Assert.True(node.IsEnableRedundantMode().Value);
            // Only the power supply and the CPU remain, and the CPU's name now reads AHCPU560-EN2.
            Assert.Equal("AHPS05-5A,AHCPU560-EN2", Names(node, mainRack));
            var redundantRack = node.GetRedundantRackId();
            Assert.NotEqual(Guid.Empty, redundantRack);
            Assert.True(node.IsRedundantRackId(redundantRack));
            // The redundant rack holds the same modules as the master rack.
            Assert.Equal("AHPS05-5A,AHCPU560-EN2", Names(node, redundantRack));
            // Parameter 306 reads back as zero once converted from hex.
            Assert.Equal(0, parameters.Single(x => x.Param_N == 306).GetValue().ConvertHexStringToInt32());
            // No extension rack is accepted while redundant mode is on.
            Assert.Equal(Guid.Empty, node.AddRack(DeviceId("0x0000104")));

            // Setting "0" turns the mode off, and the redundant rack goes away.
            Assert.True(parameters.Single(x => x.Param_N == 25).SetValue("0"));
            Assert.False(node.IsEnableRedundantMode().Value);
            Assert.Equal(Guid.Empty, node.GetRedundantRackId());
        }

        [Fact]
        public void NetworkNodesTakeModulesWithoutARangeRuleAndAreCopiedWhole()
        {
            // A node added to a network, not made by a station, has no device range rule.
            var network = new NetworkOperator(new Obledex.PLC.Network.Structure.Network(Guid.Empty, Guid.NewGuid(), 0, ProtocolType.EtherNet_IP), (caption, text) => true);
            // AddNode returns a nullable id; Value throws if the node was refused.
            var asNodeId = network.Node.AddNode(DeviceId("0x0003032")).Value;
            // Wrapping the node's shell in NodeOperatorAS gives the AS rack calls on a network
            // node.
            var asNode = new NodeOperatorAS(network.Node.GetNodeOperator(asNodeId).NodeInfoShell, (caption, text) => true);
            var rack = asNode.GetAllRackId().Single();
            // The analog module and then the digital module go after the CPU.
            Assert.True(asNode.AddModuleToTail(rack, DeviceId("0x0004004"), false).Result);
            Assert.True(asNode.AddModuleToTail(rack, DeviceId("0x0006016"), false).Result);
            // The list is taken before the move, so modules[1] is the analog module and modules[2]
            // the digital one.
            var modules = asNode.GetAllModuleBasesInRack(rack);
            // Moving the analog module right of the digital module gives CPU, digital, analog.
            Assert.True(asNode.MoveModule(rack, modules[1].Id, rack, modules[2].Id, Obledex.PLC.Define.Enum.AppendDirection.Right, true).Result);
            Assert.Equal("AS332T-A,AS16AP11T-A,AS04AD-A", Names(asNode, rack));

            // A copy keeps the modules in their order, and the empty slots of an AH rack.
            foreach (var nodeId in new[] { asNodeId, network.Node.AddNode(DeviceId("0x0005032")).Value })
            {
                var node = network.Node.GetNodeOperator(nodeId);
                // MultipleAddNode copies the given node and returns the copy's id. The AS node
                // checks module order and the fresh AH node checks its slot layout.
                var copy = network.Node.GetNodeOperator(network.Node.MultipleAddNode(nodeId).Value);
                Assert.Equal(Names(node, node.GetAllRackId().Single()), Names(copy, copy.GetAllRackId().Single()));
            }
        }

        private static int DeviceId(string prodCode)
        {
            // The DIA reader maps the product code to its device id. ReturnValue is cast to int
            // with no check of the result.
            return (int)DiaReader.GetDiaDeviceIdByProdCode(prodCode).ReturnValue;
        }

        /// <summary>
        /// A port of the node's main module (the CPU) for the protocol.
        /// </summary>
        private static BuildingBlock CpuPort(NetworkOperator network, Guid nodeId, int portId, ProtocolType protocol)
        {
            // The block returned is the building block of the node's CPU.
            var node = network.Node.GetNodeOperator(nodeId);
            var block = node.GetBuildingBlockByModuleBase(node.GetMainModuleBase());
            // Port id and protocol are written on the block before it is returned, so the
            // connection call on it sees the port chosen here.
            block.PortId = portId;
            block.Protocol = protocol;
            return block;
        }

        [Fact]
        public void NetworkConnectsAsAndAhCpusAndKeepsNodePositions()
        {
            // Three nodes, two of them on the same AS CPU, each get their own id.
            var network = new NetworkOperator(new Obledex.PLC.Network.Structure.Network(Guid.Empty, Guid.NewGuid(), 0, ProtocolType.EtherNet_IP), (caption, text) => true);
            var asNode = network.Node.AddNode(DeviceId("0x0003032")).Value;
            var ahNode = network.Node.AddNode(DeviceId("0x0005032")).Value;
            var secondAsNode = network.Node.AddNode(DeviceId("0x0003032")).Value;
            Assert.Equal(3, network.Node.GetAllNodeCount());
            Assert.Equal(3, network.Node.GetAllNodeId().Distinct().Count());

            // The CPUs' Ethernet ports are cascade ports: two of them make a line, a third one joins it.
            Assert.True(network.Connection.AddConnection(CpuPort(network, asNode, 3, ProtocolType.TcpIp), CpuPort(network, ahNode, 2, ProtocolType.TcpIp)));
            Assert.True(network.Connection.AddConnection(CpuPort(network, secondAsNode, 3, ProtocolType.TcpIp), CpuPort(network, ahNode, 2, ProtocolType.TcpIp)));
            Assert.Equal(1, network.Line.LineCount);
            var line = network.Line.GetAllLineId().Single();
            Assert.True(network.Line.IsLineHub(line));
            Assert.Equal(3, network.Connection.GetConnectPortList(line).Count);
            // As in the project test, the TcpIp line reports ModbusTcp.
            Assert.Equal(ProtocolType.ModbusTcp, network.Line.GetLineProtocol(line));

            // Two single COM ports are no Hub/Switch or cascade pair, and ports of two protocols never join.
            Assert.False(network.Connection.AddConnection(CpuPort(network, asNode, 1, ProtocolType.Com), CpuPort(network, ahNode, 1, ProtocolType.Com)));
            Assert.False(network.Connection.AddConnection(CpuPort(network, asNode, 3, ProtocolType.TcpIp), CpuPort(network, ahNode, 1, ProtocolType.Com)));
            Assert.Equal(1, network.Line.LineCount);

            // Positions are kept per node id as floats.
            network.Ui.SetPosition(ahNode, 120, 40);
            Assert.True(network.Ui.HasNodePosition(ahNode));
            network.Ui.GetPosition(ahNode, out var x, out var y);
            Assert.Equal(120f, x);
            Assert.Equal(40f, y);
            // Drag and drop positions are pushed and popped. After the single push, a second pop
            // gives null.
            network.Ui.PushDragAndDropPosition(new NodePositionKeeper.Coord(5, 6));
            Assert.Equal(6f, network.Ui.PopDragAndDropPosition().Y);
            Assert.Null(network.Ui.PopDragAndDropPosition());

            // Removing the line also removes its connections.
            Assert.True(network.Line.RemoveLine(line));
            Assert.Equal(0, network.Line.LineCount);
            Assert.Equal(0, network.Connection.GetConnectionCount());
            // Removing a node twice gives false the second time.
            Assert.True(network.Node.RemoveNode(secondAsNode));
            Assert.False(network.Node.RemoveNode(secondAsNode));
            Assert.Equal(2, network.Node.GetAllNodeCount());
            // RemovePosition drops the stored position, and HasNodePosition then reports false.
            network.Ui.RemovePosition(ahNode);
            Assert.False(network.Ui.HasNodePosition(ahNode));
        }
    }
}
