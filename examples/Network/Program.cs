/*
 * Drives the network model as a host would, entirely from the console, with every yes/no prompt
 * answered yes. The steps run in a fixed order: DDFs are installed and the database saved and
 * reloaded, then an AH station is built, compiled and tagged. The project node, tag INI and legacy
 * files are then written to the output folder. A second, network model links an AS and an AH CPU
 * over their Ethernet ports and is saved as JSON. With a fifth argument, an AS station is pointed
 * at a local TCP port and its rack is scanned, and the scan is applied.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Network.Structure.Connector;
using Obledex.PLC.ProjectFile.V0003;

namespace NetworkExample
{
    /// <summary>
    /// Does the host's part for the network model: installs the DDFs of a folder into a library, builds an
    /// AH station (CPU, power supply, an analog module), compiles it, gives its tags their default names,
    /// saves the project model, the tag INI and the legacy files, builds a network of an AS and an AH CPU,
    /// and, given the port and label of an AS PLC on this machine, scans its rack.
    /// Usage: NetworkExample.exe LIBRARY-FOLDER DDF-FOLDER OUTPUT-FOLDER [PLC-PORT PLC-LABEL]
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Product codes, turned into DIA device ids by DeviceId once the DDFs are installed.
        /// </summary>
        private const string AsCpu = "0x0003032", AhCpu = "0x0005032", AhAnalog = "0x0006221";

        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: NetworkExample.exe LIBRARY-FOLDER DDF-FOLDER OUTPUT-FOLDER [PLC-PORT PLC-LABEL]");
                return 1;
            }
            ProjectInfo.DESCRIPTION_PATH = Path.GetFullPath(args[0]);
            foreach (var file in Directory.GetFiles(args[1], "*.ddf"))
            {
                var info = FileManagerOperator.GetInstallInformation(FileTypeCode.DDF, file);
                Console.WriteLine($"DDF {Path.GetFileName(file)}: {info.DeviceName} {(info.Checked && FileManagerOperator.Install(FileTypeCode.DDF, file, true) ? "installed" : info.Message)}");
            }
            FileManagerOperator.SaveDb();
            // The database is saved and reloaded before any device id is looked up or any station
            // is built from the installed DDFs.
            FileManagerOperator.ReloadDb();
            var output = Directory.CreateDirectory(args[2]).FullName;
            // Confirmation callback for the station and the network, logging each prompt and
            // always answering yes.
            Func<string, string, bool> askYesNo = (caption, text) => { Console.WriteLine($"{caption}: {text} -> yes"); return true; };

            // Every id passed to the folder callback maps to the output folder.
            var station = new Station_AH(Guid.Empty, DeviceId(AhCpu), askYesNo, id => output, new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
            station.AddStation(false);
            var node = station.GetNodeOperatorAH(station.MasterNodeId);
            // The analog module goes into the first rack of the station's master node, at slot 3.
            var rack = node.GetAllRackId().First();
            Report("Add the analog module to slot 3", node.AddModuleToSlot(rack, 3, DeviceId(AhAnalog), true));
            Report("Compile", station.CompileHardwareConfiguration());
            Console.WriteLine($"Default tag names: {station.SetDefaultTagName(TagType.Device, false)}");
            foreach (var module in node.GetAllModuleBasesInRack(rack))
            {
                var hw = module.FieldBus.HardwareConfiguration;
                // SetTagInfo runs on each module before its tag list is read, so the listed tags
                // match the names set above.
                hw.TagBehavior.SetTagInfo();
                var range = hw.Register.DeviceRange;
                Console.WriteLine($"  slot {node.GetSlotIndex(rack, module.Id)}: {hw.ProductInfo.Name}  in {range.Input.DataType} {range.Input.StartValue}/{range.Input.Size}"
                    + $"  out {range.Output.DataType} {range.Output.StartValue}/{range.Output.Size}  tags {string.Join(" ", hw.TagBehavior.GetAllTagList().Select(x => x.TagName + "=" + x.TagAddress))}");
            }

            // TypeNameHandling.Auto writes a $type entry wherever an object's runtime type differs
            // from its declared type, so interface-typed members keep their concrete type in the
            // JSON.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented };
            File.WriteAllText(Path.Combine(output, "node.json"), JsonConvert.SerializeObject(node.GetProjectNode(), settings));
            Console.WriteLine($"Tag INI saved: {station.SaveTag(Path.Combine(output, "tags.ini"))}");
            var legacy = Path.Combine(output, "legacy.ini");
            // The three legacy files share the base name legacy and differ only in extension:
            // .ini, .hw and .para.
            Report("Legacy .ini", node.SaveIniFile(legacy));
            Report("Legacy .hw", node.SaveHwFile(Path.ChangeExtension(legacy, ".hw")));
            Report("Legacy .para", node.SaveParaFile(Path.ChangeExtension(legacy, ".para")));

            var network = new NetworkOperator(new Network(Guid.Empty, Guid.NewGuid(), 0, ProtocolType.EtherNet_IP), askYesNo);
            var asNode = network.Node.AddNode(DeviceId(AsCpu)).Value;
            var ahNode = network.Node.AddNode(DeviceId(AhCpu)).Value;
            // Port 3 of the AS CPU is joined to port 2 of the AH CPU, both set to TCP/IP by
            // CpuPort.
            Console.WriteLine($"Connect the CPUs' Ethernet ports: {network.Connection.AddConnection(CpuPort(network, asNode, 3), CpuPort(network, ahNode, 2))}");
            foreach (var line in network.Line.GetAllLineId())
            {
                Console.WriteLine($"  line {line}: {network.Line.GetLineProtocol(line)}, {network.Connection.GetConnectPortList(line).Count} ports");
            }
            // The network file holds the project's node, line and connection lists in one object.
            File.WriteAllText(Path.Combine(output, "network.json"), JsonConvert.SerializeObject(new ProjectNetwork
            {
                Nodes = network.Project.GetProjectNodeList(),
                Lines = network.Project.GetProjectLineList(),
                Connections = network.Project.GetProjectConnectionList(),
            }, settings));
            Console.WriteLine($"Saved in {output}: {string.Join(", ", Directory.GetFiles(output).Select(Path.GetFileName))}");

            // Both optional arguments are needed; with only a port given, the scan is skipped.
            if (args.Length > 4)
            {
                var asStation = new Station_AS(Guid.Empty, DeviceId(AsCpu), askYesNo, id => output, new BindingList<ProjectTreeCustomNode>(), Guid.Empty);
                asStation.AddStation(false);
                // The label is written into parameter 100 as two hex digits per character, so
                // "PLC1" becomes "504C4331".
                var asOperator = asStation.GetNodeOperatorAS(asStation.MasterNodeId);
                // The scan only talks to the PLC whose label the project's CPU holds (parameter 100, as hex bytes).
                asOperator.GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Single(x => x.Param_N == 100)
                    .SetValue(string.Concat(args[4].Select(c => ((int)c).ToString("X2"))));
                // Connects to the given port on this machine as slave 1; a port that is not a
                // number makes int.Parse throw.
                asOperator.SetConnectorSource(new TcpConnectorSource("127.0.0.1") { Port = int.Parse(args[3]), SlaveID = 1 });
                // The scan ignores progress; apply is called only when the scan succeeded, and the
                // rack is printed only when apply returns true.
                var scan = asStation.Scan(progress => { }, out var apply, new ReferenceBool(), false, false);
                Report("Scan the AS rack", scan);
                if (scan.Result && apply())
                {
                    Console.WriteLine("  " + string.Join(", ", asOperator.GetAllModuleBasesInRack(asOperator.GetAllRackId().First()).Select(x => x.FieldBus.HardwareConfiguration.ProductInfo.Name)));
                }
            }
            return 0;
        }

        /// <summary>
        /// Takes ReturnValue of the product-code lookup as the device id without checking Result.
        /// </summary>
        private static int DeviceId(string prodCode) => (int)DiaReader.GetDiaDeviceIdByProdCode(prodCode).ReturnValue;

        /// <summary>
        /// Returns the building block of the node's main module, set to the given port and to
        /// TCP/IP for AddConnection.
        /// </summary>
        private static BuildingBlock CpuPort(NetworkOperator network, Guid nodeId, int portId)
        {
            var node = network.Node.GetNodeOperator(nodeId);
            var block = node.GetBuildingBlockByModuleBase(node.GetMainModuleBase());
            block.PortId = portId;
            block.Protocol = ProtocolType.TcpIp;
            return block;
        }

        private static void Report(string what, MyResult result)
        {
            // Prints OK, or failed followed by the result's error message.
            Console.WriteLine($"{what}: {(result.Result ? "OK" : "failed " + result.ErrorMessage)}");
        }
    }
}
