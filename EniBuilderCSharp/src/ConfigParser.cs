/*
 * Converts between an XML configuration file and the Configuration object that describes a master
 * device and its slaves. LoadConfiguration streams the file and hands each Info, Master and Slave
 * element, as its own XPath subtree, to a Parse method. Each Parse method logs problems through
 * EniBuilder.LogError and returns a bool, and the first false stops the load with a null result.
 * SaveConfiguration writes the same layout back through the _xmlWriter field, which it assigns
 * first and which every Write helper uses. Per-slave change lists are stored as string
 * dictionaries and travel as Add/Remove/Edit groups of Entry elements, one attribute per
 * dictionary key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace EniBuilderCSharp
{
    /// <summary>
    /// Callers reach the single shared object through Instance, because the constructor is private.
    /// </summary>
    public class ConfigParser
    {
        /// <summary>
        /// Backing field for Instance, filled on first access.
        /// </summary>
        private static ConfigParser _instance;
        /// <summary>
        /// Open writer shared by all Write* helpers; it is assigned in SaveConfiguration's using
        /// block, so the helpers only work while that call is running.
        /// </summary>
        private XmlTextWriter _xmlWriter;
        
        public static ConfigParser Instance
        {
            get 
            { 
                // Creates the parser on the first access and returns that same object on every
                // later access.
                return _instance ?? (_instance = new ConfigParser()); 
            }
        }
 
        private ConfigParser()
        {
        }

        /// <summary>
        /// Returns a filled Configuration, or null in these cases: the file can't be opened, the
        /// XML is malformed, a section fails to parse, or the file's major format version is older
        /// than the current one. Each of these failures is logged.
        /// </summary>
        public Configuration LoadConfiguration(string filename)
        {
            Stream stream = null;
            try
            {
                stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                var reader = new XmlTextReader(stream)
                {
                    WhitespaceHandling = WhitespaceHandling.None
                };
                // MoveToContent skips the XML declaration and stops on the root element, so the
                // first Read steps into its children. The root's own name matches no case below.
                reader.MoveToContent();

                // Set to false by the first failing section. Because it is tested after Read, the
                // loop ends at the next node and no later section is parsed.
                var ret = true;
                var cfg = new Configuration();
                // Counts slaves parsed successfully. Since any failure ends the loop, this equals
                // the zero-based position of the Slave element being parsed, which log messages
                // use before the slave has an address.
                uint slaveCnt = 0;
                // Every element in document order is checked, so Slave elements nested in a Slaves
                // wrapper (as SaveConfiguration writes them) are found; the wrapper itself matches
                // no case.
                while (reader.Read() && ret)
                {
                    if (reader.NodeType ==
                        XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "Info":
                                // ReadSubtree yields this element and all its descendants, and
                                // loading them into an XPathDocument consumes them, so nested
                                // elements are not seen again by this loop. The navigator starts
                                // at the document root, hence the selection of the element by its
                                // own name.
                                var node1 = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                node1 = node1.SelectSingleNode("Info");
                                // ReSharper disable once PossibleNullReferenceException
                                if (!ParseInfo(cfg, node1))
                                {
                                    ret = false;
                                }
                                else
                                {
                                    // A file whose major version is below the current major is
                                    // refused. For example, if the current major were 2, a file at
                                    // 1.1 fails and a file at 2.0 or 3.0 passes.
                                    if (DefaultSettings.CfgFileVersionCurrent.Major > cfg.CurrentVersion.Major)
                                    {
                                        EniBuilder.LogError("Sorry. Can't load config file version " +
                                                            cfg.CurrentVersion.Major + " format. Please upgrade your configuration file.");
                                        ret = false;
                                    }
                                }
                                break;
                            case "Master":
                                // Master is handled the same way as Info: an isolated subtree,
                                // then a navigator positioned on the Master element itself.
                                var node2 = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                node2 = node2.SelectSingleNode("Master");
                                if (!ParseMaster(cfg, node2))
                                {
                                    ret = false;
                                }
                                break;
                            case "Slave":
                                var node3 = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                // ReSharper disable once PossibleNullReferenceException
                                node3 = node3.SelectSingleNode("Slave");
                                if (!ParseSlave(cfg, node3, slaveCnt))
                                {
                                    ret = false;
                                }
                                else
                                {
                                    // Incremented only after success, keeping slaveCnt aligned
                                    // with the position of the next Slave element.
                                    slaveCnt++;
                                }
                                break;
                        }
                    }
                }
                reader.Close();

                // A relative ENI path is resolved against the configuration file's directory.
                // Loading "cfg/plant.xml" with EniFileName "out.xml" gives "cfg/out.xml".
                cfg.EniFileName = EniBuilder.FixPlatformPath(cfg.EniFileName);
                if (!Path.IsPathRooted(cfg.EniFileName))
                {
                    var dir = Path.GetDirectoryName(filename);
                    cfg.EniFileName = Path.Combine(dir, cfg.EniFileName);
                }

                // A failed section yields null rather than a partly filled configuration.
                return ret ? cfg : null;
            }
            catch (Exception e)
            {
                // Any exception from opening, reading or parsing, including malformed XML and a
                // failed version parse, is logged here and ends in the null return below.
                EniBuilder.LogError("Configuration couldn't be loaded:\n" + e.Message);
            }
            finally
            {
                // Releases the file on every path, including after an exception thrown before the
                // reader was closed.
                if (stream != null)
                    stream.Close();
            }
            return null;
        }
        
        /// <summary>
        /// Writes cfg to filename, replacing the file. Any exception, such as a missing required
        /// key in a slave's data dictionaries, is logged and not rethrown, so the method returns
        /// normally either way.
        /// </summary>
        public void SaveConfiguration(Configuration cfg, string filename)
        {
            try
            {
                Device masterDevice;
                Device.DeviceDcInfo masterDcInfo;

                // The using block disposes the writer even if a helper throws. The field must be
                // assigned here because every Write* helper writes through _xmlWriter rather than
                // taking a parameter.
                using (_xmlWriter = new XmlTextWriter(filename, null))
                {
                    _xmlWriter.Indentation = 2;
                    _xmlWriter.IndentChar = ' ';
                    _xmlWriter.Formatting = Formatting.Indented;
                    
                    masterDevice = cfg.Device;
                    masterDcInfo = cfg.Device.DcInfo;
                    
                    _xmlWriter.WriteStartDocument();
                    _xmlWriter.WriteStartElement("Config");
                    //Info
                    _xmlWriter.WriteStartElement("Info");
                    // EsiPath and FileFormatVersion are fixed literals, not values from cfg.
                    // LoadConfiguration requires both tags and needs the version in major.minor
                    // form.
                    _xmlWriter.WriteElementString("EsiPath", "EtherCAT");
                    _xmlWriter.WriteElementString("EniFileName", cfg.EniFileName);
                    _xmlWriter.WriteElementString("FileFormatVersion", "1.1");
                    _xmlWriter.WriteEndElement();
                    //Master
                    _xmlWriter.WriteStartElement("Master");
                    // The Name attribute is left out when empty. On load a missing attribute reads
                    // back as an empty string, so the value survives a round trip.
                    if (masterDevice.Name != "")
                        _xmlWriter.WriteAttributeString("Name", masterDevice.Name);
                    _xmlWriter.WriteElementString("CycleTime", masterDevice.CycleTimeUs.ToString());
                    // Dc
                    _xmlWriter.WriteStartElement("Dc");
                    _xmlWriter.WriteAttributeString("Mode", masterDevice.DcInfo.DcMode);
                    // Booleans are written as "1" or "0" and read back through
                    // EniBuilder.ParseBoolean in ParseMasterDc.
                    _xmlWriter.WriteAttributeString("SyncWindowMonitoring", masterDcInfo.SyncWindowMonitoring ? "1":"0");
                    _xmlWriter.WriteAttributeString("ContinuousRunTimeMeasuring", masterDcInfo.ContinuousRunTimeMeasuring ? "1" : "0"); 
                    _xmlWriter.WriteAttributeString("SystemTime64Bit", masterDcInfo.SystemTime64Bit ? "1" : "0");
                    _xmlWriter.WriteEndElement();
                    // The first call closes Dc and the second closes Master.
                    _xmlWriter.WriteEndElement();
                    //Slaves
                    _xmlWriter.WriteStartElement("Slaves");
                    // Each slave becomes one Slave element. With no slaves an empty Slaves element
                    // is still written.
                    foreach (var slave in cfg.Slaves)
                        WriteNode(slave);
                    _xmlWriter.WriteEndElement();
                    _xmlWriter.WriteEndElement();
                }
            }
            catch (Exception e)
            {
                EniBuilder.LogError("Configuration couldn't be saved:\n" + e.Message);
                return;
            }
        }

        /// <summary>
        /// Writes the slave's attributes, then Description, then the optional PreviousPort,
        /// HotConnect and Dc elements, then the list sections, each of which is left out when
        /// empty. PhysAddr and VendorId are written with ToString, and ProductCode and RevisionNo
        /// with ToHexDec; the loader parses all four with EniBuilder.ParseHexInt.
        /// </summary>
        private void WriteNode(Slave slave)
        {
            String name = slave.Name;
            uint sa = slave.StationAddress;
            uint productCode = slave.ProductCode;
            uint revisionNo = slave.RevisionNo;

            _xmlWriter.WriteStartElement("Slave");
            // When the name is left out, ParseSlave later generates one from the address, such as
            // "Slave_005".
            if (name != "")
                _xmlWriter.WriteAttributeString("Name", name);
            _xmlWriter.WriteAttributeString("PhysAddr", sa.ToString());
            // Description
            _xmlWriter.WriteStartElement("Description");
            _xmlWriter.WriteElementString("VendorId", slave.VendorId.ToString());
            _xmlWriter.WriteElementString("ProductCode", EcEniEngine.EcBaseXMLUtility.ToHexDec(productCode));
            _xmlWriter.WriteElementString("RevisionNo", EcEniEngine.EcBaseXMLUtility.ToHexDec(revisionNo));
            _xmlWriter.WriteEndElement();
            //PreviousPort
            if (slave.PreviousPort != null)
            {
                var pp = slave.PreviousPort; 
                _xmlWriter.WriteStartElement("PreviousPort");
                _xmlWriter.WriteElementString("PhysAddr", pp.PhysAddr.ToString());
                _xmlWriter.WriteElementString("Port", pp.Port);
                _xmlWriter.WriteEndElement();
            }
            //Hot Connect
            var hc = slave.HotConnectInfo;
            if (hc != null)
            {
                _xmlWriter.WriteStartElement("HotConnect");
                _xmlWriter.WriteElementString("GroupMemberCount", hc.MemberCnt.ToString());
                _xmlWriter.WriteElementString("IdentificationValue", hc.IdentificationValue.ToString());
                _xmlWriter.WriteEndElement();
            }
            //Dc
            var dc = slave.DcInfo;
            // ParseDc creates DcInfo only for a non-empty Id, so a Dc element without an Id is not
            // written back.
            if (dc != null)
            {
                _xmlWriter.WriteStartElement("Dc");
                _xmlWriter.WriteAttributeString("Id", dc.OperationMode);
                _xmlWriter.WriteEndElement();
            }
            //Pdos
            WritePdos(slave);
            //PdoEntries
            WritePdoEntries(slave);
            //ExcludePdo
            WritePdoExclude(slave);
            //InitCmds
            WriteInitCmds(slave);
            //Mdp
            WriteMdps(slave);
            //CopyLink
            WriteCopyLink(slave);
            //EoE
            WriteEoe(slave);
            //TypeSpecific
            WriteTypeSpecific(slave);

            _xmlWriter.WriteEndElement(); //Slave
        }

        /// <summary>
        /// Copies only the known keys of each change into a new dictionary, so other keys never
        /// become attributes. Index is required in all three lists; if it is missing, a
        /// KeyNotFoundException aborts the whole save through SaveConfiguration's catch. Name and
        /// Type are optional.
        /// </summary>
        private void WritePdos(Slave slave)
        {
            var pdoAdd = new List<Dictionary<string, string>>();
            foreach (var dd in slave.Pdos.DataToAdd)
            {
                var data = new Dictionary<string, string>();
                if (dd.ContainsKey("Name"))
                    data.Add("Name", dd["Name"]);
                data.Add("Index", dd["Index"]);
                if (dd.ContainsKey("Type"))
                    data.Add("Type", dd["Type"]);
                pdoAdd.Add(data);
            }
            var pdoRemove = new List<Dictionary<string, string>>();
            foreach (var dd in slave.Pdos.DataToRemove)
            {
                var data = new Dictionary<string, string>();
                data.Add("Index", dd["Index"]);
                pdoRemove.Add(data);
            }
            var pdoEdit = new List<Dictionary<string, string>>();
            foreach (var dd in slave.Pdos.DataToEdit)
            {
                var data = new Dictionary<string, string>();
                data.Add("Index", dd["Index"]);
                if (dd.ContainsKey("Name"))
                    data.Add("Name", dd["Name"]);
                if (dd.ContainsKey("Type"))
                    data.Add("Type", dd["Type"]);
                pdoEdit.Add(data);
            }
            WriteListNode("Pdo", pdoAdd, pdoRemove, pdoEdit);
        }

        /// <summary>
        /// Add entries need PdoIndex, Index, SubIndex, DataType and Size, with Name optional.
        /// Remove entries need the PdoIndex/Index/SubIndex triple, and Edit entries need the triple
        /// plus Name. A missing required key throws and aborts the save.
        /// </summary>
        private void WritePdoEntries(Slave slave)
        {
            var entryAdd = new List<Dictionary<string, string>>();
            foreach (var dd in slave.PdoEntries.DataToAdd)
            {
                var data = new Dictionary<string, string>();
                data.Add("PdoIndex", dd["PdoIndex"]);
                if (dd.ContainsKey("Name"))
                    data.Add("Name", dd["Name"]);
                data.Add("Index", dd["Index"]);
                data.Add("SubIndex", dd["SubIndex"]);
                data.Add("DataType", dd["DataType"]);
                data.Add("Size", dd["Size"]);
                entryAdd.Add(data);
            }
            var entryRemove = new List<Dictionary<string, string>>();
            foreach (var dd in slave.PdoEntries.DataToRemove)
            {
                var data = new Dictionary<string, string>();
                data.Add("PdoIndex", dd["PdoIndex"]);
                data.Add("Index", dd["Index"]);
                data.Add("SubIndex", dd["SubIndex"]);
                entryRemove.Add(data);
            }
            var entryEdit = new List<Dictionary<string, string>>();
            foreach (var dd in slave.PdoEntries.DataToEdit)
            {
                var data = new Dictionary<string, string>();
                data.Add("PdoIndex", dd["PdoIndex"]);
                data.Add("Index", dd["Index"]);
                data.Add("SubIndex", dd["SubIndex"]);
                data.Add("Name", dd["Name"]);
                entryEdit.Add(data);
            }
            WriteListNode("PdoEntry", entryAdd, entryRemove, entryEdit);
        }

        /// <summary>
        /// Add entries carry only Index, and Remove entries add an optional SyncManager. No Edit
        /// group is written, so the call passes just two lists.
        /// </summary>
        private void WritePdoExclude(Slave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var dd in slave.ExcludePdos.DataToAdd)
            {
                var data = new Dictionary<string, string>();
                data.Add("Index", dd["Index"]);
                add.Add(data);
            }
            var remove = new List<Dictionary<string, string>>();
            foreach (var dd in slave.ExcludePdos.DataToRemove)
            {
                var data = new Dictionary<string, string>();
                data.Add("Index", dd["Index"]);
                if (dd.ContainsKey("SyncManager"))
                    data.Add("SyncManager", dd["SyncManager"]);
                remove.Add(data);
            }
            WriteListNode("ExcludePdo", add, remove);
        }

        /// <summary>
        /// Add requires Index, SubIndex, Ccs and Transitions, with CompleteAccess, Data and Comment
        /// optional. Remove identifies a command by Index, SubIndex and Ccs, and Edit also requires
        /// Data.
        /// </summary>
        private void WriteInitCmds(Slave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var dd in slave.InitCmds.DataToAdd)
            {
                var data = new Dictionary<string, string>();
                data.Add("Index", dd["Index"]);
                data.Add("SubIndex", dd["SubIndex"]);
                data.Add("Ccs", dd["Ccs"]);
                if (dd.ContainsKey("CompleteAccess"))
                    data.Add("CompleteAccess", dd["CompleteAccess"]);
                data.Add("Transitions", dd["Transitions"]);
                if (dd.ContainsKey("Data"))
                    data.Add("Data", dd["Data"]);
                if (dd.ContainsKey("Comment"))
                    data.Add("Comment", dd["Comment"]);
                add.Add(data);
            }
            var remove = new List<Dictionary<string, string>>();
            foreach (var dd in slave.InitCmds.DataToRemove)
            {
                var data = new Dictionary<string, string>();
                data.Add("Index", dd["Index"]);
                data.Add("SubIndex", dd["SubIndex"]);
                data.Add("Ccs", dd["Ccs"]);
                remove.Add(data);
            }
            var edit = new List<Dictionary<string, string>>();
            foreach (var dd in slave.InitCmds.DataToEdit)
            {
                var data = new Dictionary<string, string>();
                data.Add("Index", dd["Index"]);
                data.Add("SubIndex", dd["SubIndex"]);
                data.Add("Ccs", dd["Ccs"]);
                data.Add("Data", dd["Data"]);
                edit.Add(data);
            }
            WriteListNode("InitCmd", add, remove, edit);
        }

        /// <summary>
        /// Additions carry SlotNr and ModuleIdent, and removals carry only SlotNr; Name, which
        /// ParseSlave reads for Mdp entries, is not written.
        /// </summary>
        private void WriteMdps(Slave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var dd in slave.Mdp.DataToAdd)
            {
                var data = new Dictionary<string, string>();
                data.Add("SlotNr", dd["SlotNr"]);
                data.Add("ModuleIdent", dd["ModuleIdent"]);
                add.Add(data);
            }
            var remove = new List<Dictionary<string, string>>();
            foreach (var dd in slave.Mdp.DataToRemove)
            {
                var data = new Dictionary<string, string>();
                data.Add("SlotNr", dd["SlotNr"]);
                remove.Add(data);
            }
            WriteListNode("Mdp", add, remove);
        }

        /// <summary>
        /// PhysAddr is taken from the "PhysAddr" key or, when that is absent, from
        /// "DstSlavePhysAddr". The loader reads only PhysAddr, so after a reload the value is
        /// stored under that key. Only additions are written; passing null for removals makes
        /// WriteListEntry skip them.
        /// </summary>
        private void WriteCopyLink(Slave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var dd in slave.CopyLinks.DataToAdd)
            {
                var data = new Dictionary<string, string>();
                data.Add("PhysAddr", dd.ContainsKey("PhysAddr") ? dd["PhysAddr"] : dd["DstSlavePhysAddr"]);
                data.Add("BitSize", dd["BitSize"]);
                data.Add("SrcBitOffs", dd["SrcBitOffs"]);
                data.Add("DstBitOffs", dd["DstBitOffs"]);
                add.Add(data);
            }
            WriteListNode("CopyLink", add, null);
        }

        private void WriteEoe(Slave slave)
        {
            var settings = slave.Eoe;
            // An empty settings dictionary writes nothing. WriteParameterList also writes nothing
            // when none of the ten known keys are present.
            if (settings.Count != 0)
            {
                // Only the ten known keys are copied, in this fixed order, and they become child
                // elements rather than attributes.
                var data = new Dictionary<string, string>();
                if (settings.ContainsKey("Enable"))
                    data.Add("Enable", settings["Enable"]);
                if (settings.ContainsKey("VirtualMacAddress"))
                    data.Add("VirtualMacAddress", settings["VirtualMacAddress"]);
                if (settings.ContainsKey("TimeStampRequested"))
                    data.Add("TimeStampRequested", settings["TimeStampRequested"]);
                if (settings.ContainsKey("PortMode"))
                    data.Add("PortMode", settings["PortMode"]);
                if (settings.ContainsKey("OverwriteIpSettings"))
                    data.Add("OverwriteIpSettings", settings["OverwriteIpSettings"]);
                if (settings.ContainsKey("IpAddress"))
                    data.Add("IpAddress", settings["IpAddress"]);
                if (settings.ContainsKey("SubnetMask"))
                    data.Add("SubnetMask", settings["SubnetMask"]);
                if (settings.ContainsKey("DefaultGateway"))
                    data.Add("DefaultGateway", settings["DefaultGateway"]);
                if (settings.ContainsKey("DnsServer"))
                    data.Add("DnsServer", settings["DnsServer"]);
                if (settings.ContainsKey("DnsName"))
                    data.Add("DnsName", settings["DnsName"]);
                WriteParameterList("EoE", data);
            }
        }

        /// <summary>
        /// Settings need Name, SubName and Value. Inputs and Outputs need Name and Type, with Count
        /// optional. A missing required key throws and aborts the save.
        /// </summary>
        private void WriteTypeSpecific(Slave slave)
        {
            var settings = new List<Dictionary<string, string>>();
            foreach (var setting in slave.TypeSpecific.Settings)
            {
                var data = new Dictionary<string, string>();
                data.Add("Name", setting["Name"]);
                data.Add("SubName", setting["SubName"]);
                data.Add("Value", setting["Value"]);
                settings.Add(data);
            }
            var inputs = new List<Dictionary<string, string>>();
            foreach (var input in slave.TypeSpecific.Inputs)
            {
                var data = new Dictionary<string, string>();
                data.Add("Name", input["Name"]);
                data.Add("Type", input["Type"]);
                if (input.ContainsKey("Count"))
                    data.Add("Count", input["Count"]);
                inputs.Add(data);
            }
            var outputs = new List<Dictionary<string, string>>();
            foreach (var output in slave.TypeSpecific.Outputs)
            {
                var data = new Dictionary<string, string>();
                data.Add("Name", output["Name"]);
                data.Add("Type", output["Type"]);
                if (output.ContainsKey("Count"))
                    data.Add("Count", output["Count"]);
                outputs.Add(data);
            }
            WriteTypeSpecificNode("TypeSpecific", settings, inputs, outputs);
        }

        /// <summary>
        /// Leaves out the whole element when every list is null or empty. Otherwise, for example,
        /// one addition {Index:"0x1600"} with no removals or edits gives
        /// &lt;Pdo&gt;&lt;Add&gt;&lt;Entry Index="0x1600"/&gt;&lt;/Add&gt;&lt;/Pdo&gt;; empty
        /// groups are skipped by WriteListEntry.
        /// </summary>
        private void WriteListNode(string name, List<Dictionary<string, string>> add, List<Dictionary<string, string>> remove, List<Dictionary<string, string>> edit = null)
        {
            if ((add == null || add.Count == 0) && 
                (remove == null || remove.Count == 0) &&
                (edit == null || edit.Count == 0))
                return;

            _xmlWriter.WriteStartElement(name);
            WriteListEntry("Add", add);
            WriteListEntry("Remove", remove);
            WriteListEntry("Edit", edit);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Each dictionary becomes one Entry element, and each key/value pair becomes an attribute
        /// of it. ParseListEntry reverses this on load. The parameter is named add but holds
        /// whichever group is being written.
        /// </summary>
        private void WriteListEntry(string name, List<Dictionary<string, string>> add)
        {
            if (add == null || add.Count == 0)
                return;

            _xmlWriter.WriteStartElement(name);
            foreach (var data in add)
            {
                _xmlWriter.WriteStartElement("Entry");
                foreach (var d in data)
                    _xmlWriter.WriteAttributeString(d.Key, d.Value);
                _xmlWriter.WriteEndElement();
            }
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Each pair becomes a child element named after its key, with the value as text; for
        /// example, Enable="1" gives &lt;EoE&gt;&lt;Enable&gt;1&lt;/Enable&gt;&lt;/EoE&gt;.
        /// ParseParameterList reads this form back.
        /// </summary>
        private void WriteParameterList(string name, Dictionary<string, string> add)
        {
            if (add == null || add.Count == 0)
                return;

            _xmlWriter.WriteStartElement(name);
            foreach (var data in add)
            {
                _xmlWriter.WriteStartElement(data.Key);
                _xmlWriter.WriteString(data.Value);
                _xmlWriter.WriteEndElement();
            }
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Follows the same shape as WriteListNode, with Settings, Inputs and Outputs as the
        /// groups, and is left out entirely when all three are empty.
        /// </summary>
        private void WriteTypeSpecificNode(string name, List<Dictionary<string, string>> settings,
            List<Dictionary<string, string>> inputs, List<Dictionary<string, string>> outputs)
        {
            if ((settings == null || settings.Count == 0) &&
                (inputs == null || inputs.Count == 0) &&
                (outputs == null || outputs.Count == 0))
                return;

            _xmlWriter.WriteStartElement(name);
            WriteListEntry("Settings", settings);
            WriteListEntry("Inputs", inputs);
            WriteListEntry("Outputs", outputs);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// VendorId, ProductCode and RevisionNo are all required. A ParseHexInt result of
        /// UInt32.MaxValue is treated as a format error, so that value is never stored. Errors are
        /// logged by position because StationAddress is assigned only after this returns.
        /// </summary>
        private bool ParseSlaveDescription(Slave slave, XPathNavigator slaveNode, uint slaveCnt)
        {
            XPathNavigator node = slaveNode.SelectSingleNode("VendorId");
            if (node == null)
            {
                LogSlaveTagExpected(slaveCnt, "Description/VendorId");
                return false;
            }
            slave.VendorId = EniBuilder.ParseHexInt(node.Value);
            if (slave.VendorId == UInt32.MaxValue)
            {
                LogSlaveWrongTagFormat(slaveCnt, "Description/VendorId");
                return false;
            }

            node = slaveNode.SelectSingleNode("ProductCode");
            if (node == null)
            {
                LogSlaveTagExpected(slaveCnt, "Description/ProductCode");
                return false;
            }
            slave.ProductCode = EniBuilder.ParseHexInt(node.Value);
            if (slave.ProductCode == UInt32.MaxValue)
            {
                LogSlaveWrongTagFormat(slaveCnt, "Description/ProductCode");
                return false;
            }

            node = slaveNode.SelectSingleNode("RevisionNo");
            if (node == null)
            {
                LogSlaveTagExpected(slaveCnt, "Description/RevisionNo");
                return false;
            }
            slave.RevisionNo = EniBuilder.ParseHexInt(node.Value);
            if (slave.RevisionNo == UInt32.MaxValue)
            {
                LogSlaveWrongTagFormat(slaveCnt, "Description/RevisionNo");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Builds a new Slave and adds it to cfg.Slaves only after every part succeeds, so a slave
        /// that fails leaves the list untouched. StationAddress is set before PreviousPort,
        /// HotConnect and Dc are parsed, so their error messages can name the address.
        /// </summary>
        private bool ParseSlave(Configuration cfg, XPathNavigator slaveNode, uint slaveCnt)
        {
            // Slave Attributes
            string atPhysAddr = slaveNode.GetAttribute("PhysAddr", "");
            uint physAddr = EniBuilder.ParseHexInt(atPhysAddr);
            // This upper bound lets the UInt16 cast below keep the value unchanged, and it also
            // rejects UInt32.MaxValue.
            if (physAddr > 0xFFFF)
            {
                LogSlaveWrongTagFormat(slaveCnt, "PhysAddr", true);
                return false;
            }
            string name = slaveNode.GetAttribute("Name", "");
            // The default name uses the decimal address padded to at least three digits: 5 gives
            // "Slave_005" and 4097 gives "Slave_4097".
            if (string.IsNullOrEmpty(name))
                name = string.Format("Slave_{0:D3}", physAddr);

            // Description
            XPathNavigator description = slaveNode.SelectSingleNode("Description");
            if (description == null)
            {
                LogSlaveWrongTagFormat(slaveCnt, "Description");
                return false;
            }
            var newslave = new Slave();
            if (!ParseSlaveDescription(newslave, description, slaveCnt))
                return false;

            newslave.Name = name;
            newslave.StationAddress = (UInt16)physAddr;
            if (!ParsePreviousPort(newslave, slaveNode)) return false;
            if (!ParseHotConnect(newslave, slaveNode)) return false;
            if (!ParseDc(newslave, slaveNode)) return false;

            // Each array lists the attributes that ParseListEntry copies from the Entry elements
            // of that section; other attributes are ignored. The same array applies to the Add,
            // Remove and Edit groups.
            var fieldsPdo = new[] { "Name", "Index", "Type" };
            if (!ParseListEntries(slaveNode, "Pdo", fieldsPdo, newslave.Pdos)) return false;
            
            var fieldsPdoEntry = new[] { "PdoIndex", "Name", "Index", "SubIndex", "DataType", "Size" };
            if (!ParseListEntries(slaveNode, "PdoEntry", fieldsPdoEntry, newslave.PdoEntries)) return false;

            var fieldsExPdo = new[] { "Index", "SyncManager" };
            if (!ParseListEntries(slaveNode, "ExcludePdo", fieldsExPdo, newslave.ExcludePdos)) return false;

            var fieldsMdp = new[] { "SlotNr", "ModuleIdent", "Name" };
            if (!ParseListEntries(slaveNode, "Mdp", fieldsMdp, newslave.Mdp)) return false;

            var fieldsBootCmd = new[] { "Index", "SubIndex", "Ccs", "Transitions", "Data", "Comment", "CompleteAccess" };
            if (!ParseListEntries(slaveNode, "InitCmd", fieldsBootCmd, newslave.InitCmds)) return false;

            var fieldsCopyLink = new[] { "PhysAddr", "BitSize", "SrcBitOffs", "DstBitOffs" };
            if (!ParseListEntries(slaveNode, "CopyLink", fieldsCopyLink, newslave.CopyLinks)) return false;

            // EoE values come from child elements of the EoE node, not from attributes.
            var fieldsEoe = new[] { "Enable", "VirtualMacAddress", "TimeStampRequested", "PortMode", "OverwriteIpSettings",
                                    "IpAddress", "SubnetMask", "DefaultGateway", "DnsServer", "DnsName" };
            if (!ParseParameterList(slaveNode, "EoE", fieldsEoe, newslave.Eoe)) return false;

            if (!ParseTypeSpecificListEntries(slaveNode, "TypeSpecific", newslave.TypeSpecific)) return false;

            cfg.Slaves.Add(newslave);

            return true;
        }

        /// <summary>
        /// A missing section is allowed. Entries are appended to the existing lists rather than
        /// replacing them, and the method returns true in every case.
        /// </summary>
        private bool ParseListEntries(XPathNavigator slaveNode, string nodeName, string[] fieldNames, Slave.GenericDataList dataList)
        {
            // optional
            XPathNavigator node = slaveNode.SelectSingleNode(nodeName);
            if (node == null)
                return true;
            ParseListEntry(node, "Add", fieldNames, dataList.DataToAdd);
            ParseListEntry(node, "Remove", fieldNames, dataList.DataToRemove);
            ParseListEntry(node, "Edit", fieldNames, dataList.DataToEdit);

            return true;
        }

        /// <summary>
        /// Adds one dictionary per Entry element, holding only those listed attributes that are
        /// present and non-empty. With fields {Name, Index, Type}, &lt;Entry Index="5" Type=""
        /// Extra="x"/&gt; gives {Index:"5"}. An Entry with none of the fields still adds an empty
        /// dictionary.
        /// </summary>
        private void ParseListEntry(XPathNavigator node, string nodeName, string[] fieldNames, List<Dictionary<string, string>> dataList)
        {
            // optional
            XPathNavigator entryNode = node.SelectSingleNode(nodeName);
            if (entryNode == null)
                return;
            XPathNodeIterator entryIter = entryNode.Select("Entry");
            while (entryIter.MoveNext())
            {
                if (entryIter.Current != null)
                {
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    foreach (string fieldName in fieldNames)
                    {
                        string entry = entryIter.Current.GetAttribute(fieldName, "");
                        if (!String.IsNullOrEmpty(entry))
                            data[fieldName] = entry;
                    }
                    dataList.Add(data);
                }
            }
        }

        /// <summary>
        /// For each listed name, stores the text of the first child element with that name,
        /// overwriting any existing key. Names with no matching element are skipped. Returns true
        /// even when the node is absent.
        /// </summary>
        public bool ParseParameterList(XPathNavigator node, string nodeName, string[] fieldNames, Dictionary<string, string> dataList)
        {
            // optional
            XPathNavigator entryNode = node.SelectSingleNode(nodeName);
            if (entryNode == null)
                return true;
            foreach (string fieldName in fieldNames)
            {
                XPathNavigator fieldNode = entryNode.SelectSingleNode(fieldName);
                if (fieldNode != null)
                    dataList[fieldName] = fieldNode.Value;
            }
            return true;
        }

        /// <summary>
        /// Settings entries keep Name, SubName and Value, while Inputs and Outputs keep Name, Type
        /// and Count. A missing TypeSpecific element is allowed.
        /// </summary>
        private bool ParseTypeSpecificListEntries(XPathNavigator slaveNode, string nodeName, Slave.TypeSpecificDataList dataList)
        {
            // optional
            XPathNavigator node = slaveNode.SelectSingleNode(nodeName);
            if (node == null)
                return true;
            string[] settingFields = { "Name", "SubName", "Value" };
            ParseListEntry(node, "Settings", settingFields, dataList.Settings);
            string[] otherFields = { "Name", "Type", "Count" };
            ParseListEntry(node, "Inputs", otherFields, dataList.Inputs);
            ParseListEntry(node, "Outputs", otherFields, dataList.Outputs);

            return true;
        }

        /// <summary>
        /// Once a HotConnect element is present, both GroupMemberCount and IdentificationValue are
        /// required. HotConnectInfo is assigned only after both values are valid, so a failure
        /// leaves the property unset.
        /// </summary>
        private bool ParseHotConnect(Slave slave, XPathNavigator slaveNode)
        {
            XPathNavigator hotConnectNode = slaveNode.SelectSingleNode("HotConnect");
            // optional
            if (hotConnectNode == null)
                return true;
            XPathNavigator node = hotConnectNode.SelectSingleNode("GroupMemberCount");
            if (node == null)
            {
                LogSlaveTagExpected(slave, "HotConnect/GroupMemberCount");
                return false;
            }
            uint groupMemberCnt = EniBuilder.ParseHexInt(node.Value);
            if (groupMemberCnt == UInt32.MaxValue)
            {
                LogSlaveWrongTagFormat(slave, "HotConnect/GroupMemberCount");
                return false;
            }
            node = hotConnectNode.SelectSingleNode("IdentificationValue");
            if (node == null)
            {
                LogSlaveTagExpected(slave, "HotConnect/IdentificationValue");
                return false;
            }
            uint identificationValue = EniBuilder.ParseHexInt(node.Value);
            // The 0xFFFF bound keeps the UInt16 cast below exact.
            if (identificationValue > 0xFFFF)
            {
                LogSlaveWrongTagFormat(slave, "HotConnect/IdentificationValue");
                return false;
            }
            slave.HotConnectInfo = new Slave.SlaveHotConnectInfo()
            {
                MemberCnt = groupMemberCnt,
                IdentificationValue = (UInt16)identificationValue
            };
            return true;
        }

        /// <summary>
        /// Once PreviousPort is present, both PhysAddr and Port are required. PhysAddr is limited
        /// to 0xFFFF but kept as uint, and Port is stored as text without any further check.
        /// </summary>
        private bool ParsePreviousPort(Slave slave, XPathNavigator slaveNode)
        {
            // optional
            XPathNavigator previousPortNode = slaveNode.SelectSingleNode("PreviousPort");
            if (previousPortNode == null)
                return true;

            XPathNavigator node = previousPortNode.SelectSingleNode("PhysAddr");
            if (node == null)
            {
                LogSlaveTagExpected(slave, "PreviousPort/PhysAddr");
                return false;
            }
            uint physAddr = EniBuilder.ParseHexInt(node.Value);
            if (physAddr > 0xFFFF)
            {
                LogSlaveWrongTagFormat(slave, "PreviousPort/PhysAddr");
                return false;
            }
 
            node = previousPortNode.SelectSingleNode("Port");
            if (node == null)
            {
                LogSlaveTagExpected(slave, "PreviousPort/Port");
                return false;
            }
            string val = node.Value;
            slave.PreviousPort = new Slave.SlavePreviousPort()
            {
                PhysAddr = physAddr,
                Port = val
            };
            return true;
        }

        /// <summary>
        /// Only the Id attribute is read. A Dc element with an empty or missing Id leaves DcInfo as
        /// it was and still counts as success.
        /// </summary>
        private bool ParseDc(Slave slave, XPathNavigator slaveNode)
        {
            // optional
            XPathNavigator dcNode = slaveNode.SelectSingleNode("Dc");
            if (dcNode == null)
                return true;
            string type = dcNode.GetAttribute("Id", "");
            if (!String.IsNullOrEmpty(type))
            {
                slave.DcInfo = new Slave.SlaveDcInfo()
                {
                    OperationMode = type
                };
            }
            return true;
        }

        /// <summary>
        /// "1.1" gives version 1.1. "2" or "1.2.3" do not split into two parts, so they give new
        /// Version(), which is 0.0 and not null, and loading goes on to the major check. "1.x"
        /// makes Int32.Parse throw, which is logged and returns null. A missing tag also returns
        /// null.
        /// </summary>
        private Version ParseFileFormatVersion(XPathNavigator infoNode)
        {
            XPathNavigator node = infoNode.SelectSingleNode("FileFormatVersion");
            if (node == null)
            {
                EniBuilder.LogError("Expected tag Info/FileFormatVersion");
                return null;
            }
            try
            {
                var txt = node.Value;
                if (!String.IsNullOrEmpty(txt))
                {
                    string[] str = txt.Split('.');
                    if (str.Length == 2)
                    {
                        return new Version(Int32.Parse(str[0]), Int32.Parse(str[1]));
                    }
                }
                return new Version();
            }
            catch (Exception)
            {
                EniBuilder.LogError("Wrong format for tag Info/FileFormatVersion");
                return null;
            }
        }

        /// <summary>
        /// The version is parsed first, and a null result stops here. EniFileName is stored as
        /// written and resolved against the config directory later in LoadConfiguration. EsiPath is
        /// required as well.
        /// </summary>
        private bool ParseInfo(Configuration cfg, XPathNavigator infoNode)
        {
            cfg.CurrentVersion = ParseFileFormatVersion(infoNode);
            if (cfg.CurrentVersion == null)
                return false;

            XPathNavigator node = infoNode.SelectSingleNode("EniFileName");
            if (node == null)
            {
                EniBuilder.LogError("Expected tag Info/EniFileName");
                return false;
            }
            cfg.EniFileName = node.Value;

            node = infoNode.SelectSingleNode("EsiPath");
            if (node == null)
            {
                EniBuilder.LogError("Expected tag Info/EsiPath");
                return false;
            }
            cfg.EsiPath = node.Value;

            return true;
        }

        /// <summary>
        /// Starts from a new DeviceDcInfo, so attributes absent from the element keep that object's
        /// defaults and any earlier DcInfo is replaced. An empty attribute counts as missing.
        /// Always returns true.
        /// </summary>
        private bool ParseMasterDc(Configuration cfg, XPathNavigator dcNode)
        {
            var info = new Device.DeviceDcInfo();
            string mode = dcNode.GetAttribute("Mode", "");
            if (!String.IsNullOrEmpty(mode))
                info.DcMode = mode;
            mode = dcNode.GetAttribute("SyncWindowMonitoring", "");
            if (!String.IsNullOrEmpty(mode))
                info.SyncWindowMonitoring = EniBuilder.ParseBoolean(mode);
            mode = dcNode.GetAttribute("SystemTime64Bit", "");
            if (!String.IsNullOrEmpty(mode))
                info.SystemTime64Bit = EniBuilder.ParseBoolean(mode);
            mode = dcNode.GetAttribute("ContinuousRunTimeMeasuring", "");
            if (!String.IsNullOrEmpty(mode))
                info.ContinuousRunTimeMeasuring = EniBuilder.ParseBoolean(mode);
            
            cfg.Device.DcInfo = info;
            return true;
        }

        /// <summary>
        /// Name becomes an empty string when the attribute is absent. CycleTimeUs changes only when
        /// a CycleTime tag exists, and the Dc element is optional.
        /// </summary>
        private bool ParseMaster(Configuration cfg, XPathNavigator masterNode)
        {
            if (masterNode == null)
                return true;

            cfg.Device.Name = masterNode.GetAttribute("Name", "");

            XPathNavigator node = masterNode.SelectSingleNode("CycleTime");
            if (node != null)
                cfg.Device.CycleTimeUs = EniBuilder.ParseUint(node.Value);

			// optional
            XPathNavigator dcInfo = masterNode.SelectSingleNode("Dc");
            if (dcInfo != null && !ParseMasterDc(cfg, dcInfo))
                return false;

            return true;
        }

        /// <summary>
        /// Each message has two overloads. The Slave ones name the slave by StationAddress and are
        /// used once it is set; the uint ones name it by position. attr chooses between "attribute"
        /// and "tag"; for example, (2, "PhysAddr", true) logs "Slave[2]: Wrong format for attribute
        /// PhysAddr".
        /// </summary>
        private void LogSlaveWrongTagFormat(Slave slave, string tagname, bool attr = false)
        {
            EniBuilder.LogError(string.Format("Slave PhysAddr={0}: Wrong format for {1} {2}", slave.StationAddress, (attr?"attribute":"tag"), tagname));
        }

        private void LogSlaveWrongTagFormat(uint slaveCnt, string tagname, bool attr = false)
        {
            EniBuilder.LogError(string.Format("Slave[{0}]: Wrong format for {1} {2}", slaveCnt, (attr ? "attribute" : "tag"), tagname));
        }

        /// <summary>
        /// For example, a slave at address 4096 missing its port gives "Slave PhysAddr=4096: tag
        /// PreviousPort/Port expected".
        /// </summary>
        private void LogSlaveTagExpected(Slave slave, string tagname, bool attr = false)
        {
            EniBuilder.LogError(string.Format("Slave PhysAddr={0}: {1} {2} expected", slave.StationAddress, (attr ? "attribute" : "tag"), tagname));
        }

        private void LogSlaveTagExpected(uint slaveCnt, string tagname, bool attr = false)
        {
            EniBuilder.LogError(string.Format("Slave[{0}]: {1} {2} expected", slaveCnt, (attr ? "attribute" : "tag"), tagname));
        }
    }
}
