// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): writes a device and its slaves as a plain ENI
// document under the root EncryptedEtherCATConfig, the name the EIP Builder reads it by (its content is plain XML): master,
// slaves with their process data, mailbox init commands, topology and DC, the cycle time and the process image.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    internal static class EcEniWriter
    {
        public static XDocument Write(EcEniDevice device)
        {
            var settings = device.AppliedSettings;
            var inputs = new List<XElement>();
            var outputs = new List<XElement>();
            var slaves = device.Slaves.Select(s => WriteSlave(device, s, inputs, outputs)).ToList();
            var config = new XElement("Config",
                new XElement("Master",
                    new XElement("Info", new XElement("Name", device.Name ?? "")),
                    new XElement("DC",
                        new XElement("Mode", settings.DcMode == EcEniDevice.SettingsDcMode.Busshift ? "BusShift" : "MasterShift"),
                        new XElement("SyncWindowMonitoring", settings.SyncWindowMonitoring),
                        new XElement("SystemTime64Bit", settings.SystemTime64Bit),
                        new XElement("ContinuousRunTimeMeasuring", settings.ContinuousRunTimeMeasuring))),
                slaves,
                new XElement("Cyclic", new XElement("CycleTime", settings.CycleTimeUs)),
                new XElement("ProcessImage",
                    new XElement("Inputs", new XElement("ByteSize", (device.InputBitSize + 7) / 8), inputs),
                    new XElement("Outputs", new XElement("ByteSize", (device.OutputBitSize + 7) / 8), outputs),
                    new XElement("CopyInfos", device.SlaveToSlaveData.Links.Select(l => new XElement("CopyInfo",
                        new XElement("SrcBitOffs", l.Source.InputBitOffs + l.SrcBitOffs),
                        new XElement("DstBitOffs", l.Destination.OutputBitOffs + l.DstBitOffs),
                        new XElement("BitSize", l.BitSize))))));
            return new XDocument(new XElement("EncryptedEtherCATConfig", new XAttribute("Version", "1.3"), config));
        }

        private static XElement WriteSlave(EcEniDevice device, EcEniSlave slave, List<XElement> inputs, List<XElement> outputs)
        {
            var pdos = slave.PdosData;
            var element = new XElement("Slave",
                new XElement("Info",
                    new XElement("Name", slave.Name),
                    new XElement("PhysAddr", slave.Address),
                    new XElement("AutoIncAddr", slave.AutoIncAddr),
                    new XElement("Physics", slave.Physics),
                    new XElement("VendorId", slave.VendorId),
                    new XElement("ProductCode", EcBaseXMLUtility.ToHexDec(slave.ProductCode)),
                    new XElement("RevisionNo", EcBaseXMLUtility.ToHexDec(slave.RevisionNo))),
                new XElement("ProcessData",
                    pdos.SyncManagers.Select((sm, i) => sm.Type == EcEniSlavePdo.SyncManager.ESyncType.Other ? null : new XElement("Sm" + i,
                        new XElement("Type", sm.Esi.Value),
                        new XElement("StartAddress", (string)sm.Esi.Attribute("StartAddress")),
                        new XElement("ControlByte", (string)sm.Esi.Attribute("ControlByte")),
                        pdos.AssignedPdos.Where(p => p.Sm == i).Select(p => new XElement("Pdo", EcBaseXMLUtility.ToHexDec(p.Index))))),
                    pdos.Pdos.Select(WritePdo)));

            var coe = slave.CoeData.InitCmds.Select(c => new XElement("InitCmd",
                c.CompleteAccess ? new XAttribute("CompleteAccess", true) : null,
                c.Transition.Select(t => new XElement("Transition", t)),
                new XElement("Comment", c.Comment ?? ""),
                new XElement("Ccs", c.Ccs),
                new XElement("Index", EcBaseXMLUtility.ToHexDec(c.Index)),
                new XElement("SubIndex", c.SubIndex),
                new XElement("Data", EcBaseXMLUtility.ToHexBinary(c.Data)))).ToList();
            var eoe = slave.EoeData.WrittenSettings;
            if (coe.Count > 0 || eoe != null)
            {
                element.Add(new XElement("Mailbox",
                    coe.Count > 0 ? new XElement("CoE", new XElement("InitCmds", coe)) : null,
                    eoe == null ? null : new XElement("EoE",
                        new XElement("VirtualSwitchPort", eoe.VirtualSwitchPortEnabled),
                        new XElement("MacAddress", EcBaseXMLUtility.ToHexBinary(eoe.MacAddress)),
                        new XElement("UserdefinedMacAddress", eoe.UserdefinedMacAddress),
                        new XElement("TimeStampRequested", eoe.TimeStampSupported),
                        new XElement("IpAddressAssigned", eoe.IpAddressAssigned),
                        new XElement("SetIpRequest", eoe.EoESetIpRequest),
                        new XElement("IpAddress", eoe.IpAddress),
                        new XElement("SubnetMask", eoe.SubnetMask),
                        new XElement("DefaultGateway", eoe.DefaultGateway),
                        new XElement("DnsServer", eoe.DnsServerIpAddress),
                        new XElement("DnsName", eoe.DnsName))));
            }
            if (slave.PreviousSlave != null)
            {
                element.Add(new XElement("PreviousPort",
                    new XElement("Port", slave.PreviousPort.Name),
                    new XElement("PhysAddr", slave.PreviousSlave.Address)));
            }
            var group = device.Groups.FirstOrDefault(g => g.HeadSlave == slave);
            if (group != null || slave.IsDetachedHcNode)
            {
                element.Add(new XElement("HotConnect",
                    slave.IsDetachedHcNode ? new XElement("Detached", true) : null,
                    group == null ? null : new XElement("GroupMemberCnt", group.GroupMemberCnt),
                    group == null ? null : new XElement("IdentificationValue", group.HcIdentificationValue)));
            }
            var opMode = slave.DcData.WrittenOpMode;
            if (opMode != null)
            {
                element.Add(new XElement("DC",
                    new XElement("OpMode", opMode.Name),
                    new XElement("AssignActivate", EcBaseXMLUtility.ToHexDec(opMode.AssignActivate)),
                    new XElement("CycleTime0", device.AppliedSettings.CycleTimeUs * 1000)));
            }

            // Variables of the assigned PDOs, in the order of the process image.
            uint inBits = slave.InputBitOffs, outBits = slave.OutputBitOffs;
            foreach (var pdo in pdos.AssignedPdos)
            {
                foreach (var entry in pdo.PdoEntries)
                {
                    var offs = pdo.IsOutput ? outBits : inBits;
                    if (entry.Index != 0 || entry.Name != null)
                    {
                        (pdo.IsOutput ? outputs : inputs).Add(new XElement("Variable",
                            new XElement("Name", slave.Name + "." + pdo.Name + "." + entry.Name),
                            new XElement("DataType", entry.Datatype),
                            new XElement("BitSize", entry.BitLen),
                            new XElement("BitOffs", offs)));
                    }
                    if (pdo.IsOutput)
                        outBits += entry.BitLen;
                    else
                        inBits += entry.BitLen;
                }
            }
            return element;
        }

        private static XElement WritePdo(EcEniSlavePdo.Pdo pdo)
        {
            return new XElement(pdo.IsOutput ? "RxPdo" : "TxPdo",
                pdo.Sm.HasValue ? new XAttribute("Sm", pdo.Sm.Value) : null,
                new XElement("Index", EcBaseXMLUtility.ToHexDec(pdo.Index)),
                new XElement("Name", pdo.Name),
                pdo.PdoEntries.Select(e => new XElement("Entry",
                    new XElement("Index", EcBaseXMLUtility.ToHexDec(e.Index)),
                    e.Subindex.HasValue ? new XElement("SubIndex", e.Subindex.Value) : null,
                    new XElement("BitLen", e.BitLen),
                    e.Name == null ? null : new XElement("Name", e.Name),
                    e.Datatype == null ? null : new XElement("DataType", e.Datatype))));
        }
    }
}
