/*
 * Loads a configuration XML file into a Configuration object and saves one back out. A singleton
 * ConfigParser does both jobs. Loading streams the file with an XmlTextReader and stops at each
 * Info, Master and Slave element, wherever it sits. Each such element is read as a subtree into
 * its own XPathDocument, and a chain of Parse* methods fills cfg from it; each returns false after
 * logging an error, and the first false aborts the whole load. Saving writes Info, Master and a
 * Slaves list through the shared _xmlWriter field. Each slave's add/remove/edit lists and
 * parameter maps go out through generic helpers, mirroring the names the parser looks up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using EcEniEngine;

namespace EniBuilder
    {
    /// <summary>
    /// Converts between the configuration XML and Configuration/Slave objects. Errors are reported
    /// through EniBuilder.LogError rather than thrown to the caller.
    /// </summary>
    public class ConfigParser
        {
        /// <summary>
        /// Backing field for Instance, filled on first access and reused after that.
        /// </summary>
        private static ConfigParser _instance;
        /// <summary>
        /// Writer used by all the Write* helpers during a save. It is assigned only inside
        /// SaveConfiguration's using block, so the helpers must run while that block is active.
        /// Because the parser is a shared singleton, every caller of SaveConfiguration shares this
        /// field.
        /// </summary>
        private XmlWriter _xmlWriter;

        /// <summary>
        /// Creates the single parser lazily on first use and returns the same instance on every
        /// later access.
        /// </summary>
        public static ConfigParser Instance => _instance ?? (_instance = new ConfigParser());

        /// <summary>
        /// Private so that instances can only be obtained through Instance.
        /// </summary>
        private ConfigParser()
            {
            }

        /// <summary>
        /// Returns a filled Configuration only when every Info, Master and Slave section parsed
        /// without error. It returns null after logging in every other case, whether a section
        /// failed validation or an exception was thrown.
        /// </summary>
        public Configuration LoadConfiguration(string filename)
            {
            Stream s = null;
            try
                {
                // Opened read-only; the stream is closed in the finally block even if parsing
                // throws.
                s = File.Open(filename, FileMode.Open, FileAccess.Read);
                // Whitespace-only nodes are dropped so the loop only sees meaningful nodes. A null
                // XmlResolver keeps the reader from resolving any external resources that the
                // document references.
                XmlTextReader reader = new XmlTextReader(s) {WhitespaceHandling = WhitespaceHandling.None, XmlResolver = null};
                // Skips the XML declaration and any leading comments, so reading starts at the
                // root element.
                reader.MoveToContent();

                // Cleared by the first section that fails; it both ends the loop and makes the
                // method return null.
                bool ok = true;

                // Parse the file and fill structures
                Configuration cfg = new Configuration();
                XPathNavigator nav = null;
                XPathNavigator slaveNavigator;
                // Counts successfully parsed Slave elements. It is passed to ParseSlave so errors
                // can name a slave before its address is known.
                uint slaveSlotNr = 0;
                // A failed section sets ok to false, which ends the loop at its next test.
                // Elements matching no case, such as the Config root and the Slaves wrapper
                // written by SaveConfiguration, are skipped, but the reader still descends into
                // their children, so nested Slave elements are found.
                while (reader.Read() && ok)
                    {
                    // Scan for XML element tags 
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    // Read current element 
                    switch (reader.Name)
                        {
                        // Info
                        case "Info":
                            // ReadSubtree exposes the current element and its descendants only,
                            // and the XPathDocument built from it has a document node as root. The
                            // next line therefore steps down to the Info element itself before it
                            // is parsed.
                            nav = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                            nav = nav.SelectSingleNode("Info");
                            if (!ParseInfo(cfg, nav))
                                {
                                // Setting ok and continuing makes the while condition end the
                                // scan; the version check below is skipped for a failed Info.
                                ok = false; // Abort
                                continue;
                                }

                            // Check if version of the current config file is supported by the application
                            if (DefaultSettings.CfgFileVersionCurrent.Major > cfg.CurrentVersion.Major)
                                {
                                // Reached when the file's major format version is lower than the
                                // application's current major version, so only older majors are
                                // refused. If the application's major were 1, a file declaring
                                // "0.9", or one with an empty version that parses to 0.0, would
                                // land here, while "2.0" would pass.
                                EniBuilder.LogError("Sorry. Can't load config file version " + cfg.CurrentVersion.Major + " format. Please upgrade your configuration file.");
                                ok = false; // Abort
                                }
                            break;
                        // Master
                        case "Master":
                            nav = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                            nav = nav.SelectSingleNode("Master");
                            if (!ParseMaster(cfg, nav))
                                {
                                ok = false; // Abort
                                continue;
                                }
                            break;
                        // Slave
                        case "Slave":
                            // Same subtree technique as Info and Master, giving each slave its own
                            // navigator rooted at its Slave element.
                            slaveNavigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                            slaveNavigator = slaveNavigator.SelectSingleNode("Slave");
                            if (!ParseSlave(cfg, slaveNavigator, slaveSlotNr))
                                {
                                ok = false; // Abort
                                continue;
                                }
                            // Incremented only after a successful parse, and since a failure stops
                            // the load, it matches the zero-based position of the next Slave
                            // element. If the third slave lacks VendorId, the log reads "Slave[2]:
                            // tag Description/VendorId expected".
                            slaveSlotNr++;
                            break;
                        }
                    }
                    // The reader is finished once the scan ends; the underlying stream is still
                    // closed separately in finally.
                    reader.Close();

                // We need to convert eni filename from OS-independent format to current OS format
                cfg.EniFileName = EniBuilder.FixPlatformPath(cfg.EniFileName);

                // If the path is relative - let's make it relative to the config file.
                if (!Path.IsPathRooted(cfg.EniFileName))
                    {
                    // Relative ENI names are resolved against the config file's folder. For
                    // "/proj/cfg.xml" with EniFileName "out/net.xml" the result is
                    // "/proj/out/net.xml". A bare file name with no folder gives an empty
                    // directory, and Path.Combine then leaves the ENI name as it is.
                    string cfgFileDir = Path.GetDirectoryName(filename);
                    cfg.EniFileName = Path.Combine(cfgFileDir, cfg.EniFileName);
                    }

                // The path fix-up above runs even when a section failed, but the Configuration is
                // handed back only when ok is still true.
                return (ok) ? cfg : null;
                }
            // Catch all exceptions
            catch (Exception ex)
                {
                // Catches anything thrown while opening or reading, such as a missing file or
                // malformed XML, logs its message and falls through to return null.
                EniBuilder.LogError("Configuration couldn't be loaded:\n" + ex.Message);
                }
            finally
                {
                if (s != null)
                    s.Close();
                }
            
            // Reached only through the catch block, since the try block returns on every path.
            return null;
            }

        /// <summary>
        /// Writes cfg as an indented XML document in the layout LoadConfiguration reads: Config
        /// containing Info, Master and Slaves. Failures, including missing required keys in the
        /// slave lists, are logged rather than thrown, so the caller gets no result value to check.
        /// </summary>
        public void SaveConfiguration(Configuration cfg, string filename)
            {

            try
                {
                Device device = cfg.Device;
                Device.DeviceDcInfo dcInfo = cfg.Device.DcInfo;
                // A null encoding makes XmlTextWriter use UTF-8. The using block disposes the
                // writer, and with it the file, even when writing throws.
                using (XmlTextWriter writer = new XmlTextWriter(filename, null))
                    {
                    writer.Indentation = 2;
                    writer.IndentChar = ' ';
                    writer.Formatting = Formatting.Indented;

                    // Published to the field so WriteNode and the list helpers can write into the
                    // same document without passing the writer along.
                    _xmlWriter = writer;

                    // Begin of document
                    _xmlWriter.WriteStartDocument();

                    // Config
                    _xmlWriter.WriteStartElement("Config");
                    
                    // Info
                    _xmlWriter.WriteStartElement("Info");
                    // The ESI path is always written as the fixed value "EtherCAT" rather than
                    // taken from cfg.EsiPath.
                    _xmlWriter.WriteElementString("EsiPath", "EtherCAT");
                    // The configured ENI file name is written as EniFileName. On load, a relative value
                    // is resolved against the config file's folder and an absolute one is kept.
                    _xmlWriter.WriteElementString("EniFileName", cfg.EniFileName);
                    // The format version written is fixed. On reload it parses as major 1, minor 1
                    // and then goes through the major-version check in LoadConfiguration.
                    _xmlWriter.WriteElementString("FileFormatVersion", "1.1");
                    _xmlWriter.WriteEndElement(); // Info
                    
                    // Master
                    _xmlWriter.WriteStartElement("Master");
                        // An empty name is left out. ParseMaster turns a missing Name attribute
                        // back into an empty string, so an empty name survives a round trip.
                        if (device.Name != "") _xmlWriter.WriteAttributeString("Name", device.Name);
                        // Written in decimal from CycleTimeUs; ParseMaster reads it back with
                        // ParseUint.
                        _xmlWriter.WriteElementString("CycleTime", device.CycleTimeUs.ToString());

                        // Dc
                        _xmlWriter.WriteStartElement("Dc");
                            _xmlWriter.WriteAttributeString("Mode", device.DcInfo.DcMode);
                            // Booleans are written as "1" or "0". ParseMasterDc turns them back
                            // into booleans with ParseBoolean.
                            _xmlWriter.WriteAttributeString("SyncWindowMonitoring", dcInfo.SyncWindowMonitoring ? "1" : "0");
                            _xmlWriter.WriteAttributeString("ContinuousRunTimeMeasuring", dcInfo.ContinuousRunTimeMeasuring ? "1" : "0");
                            _xmlWriter.WriteAttributeString("SystemTime64Bit", dcInfo.SystemTime64Bit ? "1" : "0");
                        _xmlWriter.WriteEndElement(); // Dc
                    _xmlWriter.WriteEndElement(); // Master
                    

                    // Slaves
                    _xmlWriter.WriteStartElement("Slaves");
                    // Each slave becomes one Slave element under Slaves, written in list order.
                    // The loader finds these children even though it skips the Slaves wrapper
                    // itself.
                    foreach (Slave node in cfg.Slaves)
                        {
                        WriteNode(node);
                        }
                    _xmlWriter.WriteEndElement(); // Slaves
                    
                    // Config
                    _xmlWriter.WriteEndElement(); // Config
                    }
                }
            // Catch all exceptions
            catch (Exception ex)
                {
                EniBuilder.LogError("Configuration couldn't be saved:\n" + ex.Message);
                }
            }
        
        #region XML Generator

        /// <summary>
        /// Writes one Slave element. The address and identity go first, then the optional
        /// PreviousPort, HotConnect and Dc blocks when the slave has them, then the list and
        /// parameter sections, each of which is left out when empty. The loader finds child
        /// elements by name, so this order is not needed for reading back.
        /// </summary>
        private void WriteNode(Slave slave)
            {
            // Parse name
            string name = slave.Name;
            
            // Store slave address
            uint slaveAddr = slave.StationAddress;

            // Parse product code
            uint prodCode = slave.ProductCode;
            
            // Parse revision number
           uint revNo = slave.RevisionNo;

            // PhysAddr is written as an attribute, matching ParseSlave's GetAttribute lookup; the
            // name is written only when not empty.
            _xmlWriter.WriteStartElement("Slave");
                if (name != "") _xmlWriter.WriteAttributeString("Name", name);
                _xmlWriter.WriteAttributeString("PhysAddr", slaveAddr.ToString());

                // Description
                _xmlWriter.WriteStartElement("Description");
                    _xmlWriter.WriteElementString("VendorId", slave.VendorId.ToString());
                    // Product code and revision are formatted by ToHexDec, while VendorId above
                    // uses plain ToString. All three are read back by ParseHexInt in
                    // ParseSlaveDescription.
                    _xmlWriter.WriteElementString("ProductCode", EcBaseXMLUtility.ToHexDec(prodCode));
                    _xmlWriter.WriteElementString("RevisionNo", EcBaseXMLUtility.ToHexDec(revNo));
                _xmlWriter.WriteEndElement(); // Description

                // Previous Port
                if (slave.PreviousPort != null)
                    {
                    // Written only when the slave has previous-port info, as elements PhysAddr and
                    // Port, the pair ParsePreviousPort requires.
                    Slave.SlavePreviousPort prevPort = slave.PreviousPort;
                    _xmlWriter.WriteStartElement("PreviousPort");
                        _xmlWriter.WriteElementString("PhysAddr", prevPort.PhysAddr.ToString());
                        _xmlWriter.WriteElementString("Port", prevPort.Port);
                    _xmlWriter.WriteEndElement(); // Previous Port
                    }
                
                // HotConnectInfo
                Slave.SlaveHotConnectInfo hotConnInfo = slave.HotConnectInfo;
                // HotConnect is written only when present; both child elements are written because
                // ParseHotConnect fails if either one is missing.
                if (hotConnInfo != null)
                    {
                    _xmlWriter.WriteStartElement("HotConnect");
                        _xmlWriter.WriteElementString("GroupMemberCount", hotConnInfo.MemberCnt.ToString());
                        _xmlWriter.WriteElementString("IdentificationValue", hotConnInfo.IdentificationValue.ToString());
                    _xmlWriter.WriteEndElement(); // HotConnect
                    }
                
                // Dc info
                Slave.SlaveDcInfo dcInfo = slave.DcInfo;
                // The slave's operation mode goes into the Id attribute, which ParseDc reads back
                // as OperationMode.
                if (dcInfo != null)
                    {
                    _xmlWriter.WriteStartElement("Dc");
                    _xmlWriter.WriteAttributeString("Id", dcInfo.OperationMode);
                    _xmlWriter.WriteEndElement(); // Dc
                    }

                // Pdo settings
                WritePdos(slave);

                // Pdo entry settings
                WritePdoEntries(slave);

                // Exclude Pdo settings
                WritePdoExclude(slave);

                // Init cmds
                WriteInitCmds(slave);

                // Mdp
                WriteMdps(slave);

                // CopyLinks
                WriteCopyLink(slave);

                // EoE settings
                WriteEoe(slave);

                // TypeSpecific
                WriteTypeSpecific(slave);

            // Closes the Slave element opened above, after every optional section has been
            // written.
            _xmlWriter.WriteEndElement(); // Slave
            }


        // Pdo settings
        private void WritePdos(Slave slave)
            {
            // Add            
            List<Dictionary<string, string>> add = new List<Dictionary<string, string>>();
            // Copies each PDO entry to add into a fresh dictionary, so only the keys listed here
            // become attributes. Index is required and is read with the indexer, which throws
            // KeyNotFoundException when it is missing. SaveConfiguration's catch then logs that
            // and the save stops. Name and Type are copied only when present.
            foreach (Dictionary<string, string> entry in slave.Pdos.DataToAdd)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                if (current.ContainsKey("Name"))
                    tmp.Add("Name", current["Name"]);
                tmp.Add("Index", current["Index"]);
                if (current.ContainsKey("Type"))
                    tmp.Add("Type", current["Type"]);
                add.Add(tmp);
                }

            // Remove
            List<Dictionary<string, string>> remove = new List<Dictionary<string, string>>();
            // Removal entries carry only Index; any other keys in the source dictionary are
            // dropped.
            foreach (Dictionary<string, string> entry in slave.Pdos.DataToRemove)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Index", current["Index"]);
                remove.Add(tmp);
                }

            // Edit
            List<Dictionary<string, string>> edit = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.Pdos.DataToEdit)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Index", current["Index"]);
                if (current.ContainsKey("Name"))
                    tmp.Add("Name", current["Name"]);
                if (current.ContainsKey("Type"))
                    tmp.Add("Type", current["Type"]);
                edit.Add(tmp);
                }
            
            // The Pdo element is written only when at least one of the three lists has entries.
            WriteListNode("Pdo", add, remove, edit);
            }

        // Pdo entry settings
        private void WritePdoEntries(Slave slave)
            {
            // Add            
            List<Dictionary<string, string>> add = new List<Dictionary<string, string>>();
            // PDO entry additions require PdoIndex, Index, SubIndex, DataType and Size, while Name
            // is optional. The same keys appear in the field list ParseSlave passes for PdoEntry.
            foreach (Dictionary<string, string> entry in slave.PdoEntries.DataToAdd)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("PdoIndex", current["PdoIndex"]);
                if (current.ContainsKey("Name"))
                    tmp.Add("Name", current["Name"]);
                tmp.Add("Index", current["Index"]);
                tmp.Add("SubIndex", current["SubIndex"]);
                tmp.Add("DataType", current["DataType"]);
                tmp.Add("Size", current["Size"]);
                add.Add(tmp);
                }

            // Remove
            List<Dictionary<string, string>> remove = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.PdoEntries.DataToRemove)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("PdoIndex", current["PdoIndex"]);
                tmp.Add("Index", current["Index"]);
                tmp.Add("SubIndex", current["SubIndex"]);
                remove.Add(tmp);
                }

            // Edit
            List<Dictionary<string, string>> edit = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.PdoEntries.DataToEdit)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("PdoIndex", current["PdoIndex"]);
                tmp.Add("Index", current["Index"]);
                tmp.Add("SubIndex", current["SubIndex"]);
                tmp.Add("Name", current["Name"]);
                edit.Add(tmp);
                }
            
            // Remove entries are keyed by PdoIndex, Index and SubIndex. Edit entries carry the
            // same three plus a required Name.
            WriteListNode("PdoEntry", add, remove, edit);
            }

        // ExcludePdo settings
        private void WritePdoExclude(Slave slave)
            {
            // Add            
            List<Dictionary<string, string>> add = new List<Dictionary<string, string>>();
            // ExcludePdo additions keep only Index. Removals keep Index plus an optional
            // SyncManager.
            foreach (Dictionary<string, string> entry in slave.ExcludePdos.DataToAdd)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Index", current["Index"]);
                add.Add(tmp);
                }

            // Remove
            List<Dictionary<string, string>> remove = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.ExcludePdos.DataToRemove)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Index", current["Index"]);
                if (current.ContainsKey("SyncManager"))
                    tmp.Add("SyncManager", current["SyncManager"]);
                remove.Add(tmp);
                }
            
            // ExcludePdo has no edit list, so the edit argument takes its null default and no Edit
            // element is written.
            WriteListNode("ExcludePdo", add, remove);
            }

        // Init cmds
        private void WriteInitCmds(Slave slave)
            {
            // Add            
            List<Dictionary<string, string>> add = new List<Dictionary<string, string>>();
            // Init command additions require Index, SubIndex, Ccs and Transitions; CompleteAccess,
            // Data and Comment are optional. Removes are keyed by Index, SubIndex and Ccs, and
            // edits add a required Data value.
            foreach (Dictionary<string, string> entry in slave.InitCmds.DataToAdd)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Index", current["Index"]);
                tmp.Add("SubIndex", current["SubIndex"]);
                tmp.Add("Ccs", current["Ccs"]);
                if (current.ContainsKey("CompleteAccess"))
                    tmp.Add("CompleteAccess", current["CompleteAccess"]);
                tmp.Add("Transitions", current["Transitions"]);
                if (current.ContainsKey("Data"))
                    tmp.Add("Data", current["Data"]);
                if (current.ContainsKey("Comment"))
                    tmp.Add("Comment", current["Comment"]);
                add.Add(tmp);
                }

            // Remove
            List<Dictionary<string, string>> remove = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.InitCmds.DataToRemove)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Index", current["Index"]);
                tmp.Add("SubIndex", current["SubIndex"]);
                tmp.Add("Ccs", current["Ccs"]);
                remove.Add(tmp);
                }

            // Edit
            List<Dictionary<string, string>> edit = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.InitCmds.DataToEdit)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Index", current["Index"]);
                tmp.Add("SubIndex", current["SubIndex"]);
                tmp.Add("Ccs", current["Ccs"]);
                tmp.Add("Data", current["Data"]);
                edit.Add(tmp);
                }
            
            WriteListNode("InitCmd", add, remove, edit);
            }

        // Mdps
        private void WriteMdps(Slave slave)
            {
            // Add            
            List<Dictionary<string, string>> add = new List<Dictionary<string, string>>();
            // Module entries keep only SlotNr and ModuleIdent when adding, and only SlotNr when
            // removing. Mdp has no edit list.
            foreach (Dictionary<string, string> entry in slave.Mdp.DataToAdd)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("SlotNr", current["SlotNr"]);
                tmp.Add("ModuleIdent", current["ModuleIdent"]);
                add.Add(tmp);
                }

            // Remove
            List<Dictionary<string, string>> remove = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.Mdp.DataToRemove)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("SlotNr", current["SlotNr"]);
                remove.Add(tmp);
                }
            
            WriteListNode("Mdp", add, remove);
            }
            
        // CopyLink
        private void WriteCopyLink(Slave slave)
            {
            // Add            
            List<Dictionary<string, string>> add = new List<Dictionary<string, string>>();
            // Copy links have only an add list, with all four keys required.
            foreach (Dictionary<string, string> entry in slave.CopyLinks.DataToAdd)
                {
                Dictionary<string, string> current = entry;
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("PhysAddr", current["PhysAddr"]);
                tmp.Add("BitSize", current["BitSize"]);
                tmp.Add("SrcBitOffs", current["SrcBitOffs"]);
                tmp.Add("DstBitOffs", current["DstBitOffs"]);
                add.Add(tmp);
                }
                        
            // Passing null for remove makes WriteListEntry skip it, so only an Add element can
            // appear under CopyLink.
            WriteListNode("CopyLink", add, null);
            }
            
        // EoE settings
        private void WriteEoe(Slave slave)
            {
            // EoE settings are a flat name-to-value map, written as child elements rather than as
            // list entries.
            Dictionary<string, string> entry = slave.Eoe;
            
            // An empty map writes nothing, so slaves without EoE settings get no EoE element.
            if (entry.Count != 0)
                {
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                // Only the ten known keys are copied, each only when present, so unknown keys in
                // the slave's map are dropped. These are the same names ParseSlave asks
                // ParseParameterList to read.
                if (entry.ContainsKey("Enable"))
                    tmp.Add("Enable", entry["Enable"]);
                if (entry.ContainsKey("VirtualMacAddress"))
                    tmp.Add("VirtualMacAddress", entry["VirtualMacAddress"]);
                if (entry.ContainsKey("TimeStampRequested"))
                    tmp.Add("TimeStampRequested", entry["TimeStampRequested"]);
                if (entry.ContainsKey("PortMode"))
                    tmp.Add("PortMode", entry["PortMode"]);
                if (entry.ContainsKey("OverwriteIpSettings"))
                    tmp.Add("OverwriteIpSettings", entry["OverwriteIpSettings"]);
                if (entry.ContainsKey("IpAddress"))
                    tmp.Add("IpAddress", entry["IpAddress"]);
                if (entry.ContainsKey("SubnetMask"))
                    tmp.Add("SubnetMask", entry["SubnetMask"]);
                if (entry.ContainsKey("DefaultGateway"))
                    tmp.Add("DefaultGateway", entry["DefaultGateway"]);
                if (entry.ContainsKey("DnsServer"))
                    tmp.Add("DnsServer", entry["DnsServer"]);
                if (entry.ContainsKey("DnsName"))
                    tmp.Add("DnsName", entry["DnsName"]);

                // Each copied key becomes a child element of EoE whose text is the value.
                WriteParameterList("EoE", tmp);
                }
            }

        // TypeSpecificData settings
        private void WriteTypeSpecific(Slave slave)
            {
            // Settings entries need Name, SubName and Value, and all three are copied with the
            // indexer. The value is kept as an opaque string.
            List<Dictionary<string, string>> settings = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.TypeSpecific.Settings)
                {
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Name", entry["Name"]);
                tmp.Add("SubName", entry["SubName"]);
                tmp.Add("Value", entry["Value"]);
                settings.Add(tmp);
                }

            List<Dictionary<string, string>> inputs = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.TypeSpecific.Inputs)
                {
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Name", entry["Name"]);
                tmp.Add("Type", entry["Type"]);
                // Count is optional for inputs and outputs; Name and Type are required.
                if (entry.ContainsKey("Count"))
                    tmp.Add("Count", entry["Count"]);
                inputs.Add(tmp);
                }

            List<Dictionary<string, string>> outputs = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> entry in slave.TypeSpecific.Outputs)
                {
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                tmp.Add("Name", entry["Name"]);
                tmp.Add("Type", entry["Type"]);
                if (entry.ContainsKey("Count"))
                    tmp.Add("Count", entry["Count"]);
                outputs.Add(tmp);
                }

            // The TypeSpecific element is written only when at least one of the three lists is
            // non-empty.
            WriteTypeSpecificNode("TypeSpecific", settings, inputs, outputs);
            }

        // Helpers
        private void WriteListNode(string name, List<Dictionary<string, string>> add, List<Dictionary<string, string>> remove, List<Dictionary<string, string>> edit = null)
            {
            // A null list counts the same as an empty one. For example, Pdo with two adds and no
            // removes or edits gives Pdo containing one Add element with two Entry children.
            bool cond = ((add != null && add.Count != 0) || (remove != null && remove.Count != 0) || (edit != null && edit.Count != 0));
            if (!cond)
                return;
            
            // Each non-empty list becomes a child element named after its role; WriteListEntry
            // skips empty or null lists.
            _xmlWriter.WriteStartElement(name);
                WriteListEntry("Add", add);
                WriteListEntry("Remove", remove);
                WriteListEntry("Edit", edit);
            _xmlWriter.WriteEndElement();
            }

        /// <summary>
        /// Writes one element named name, with one Entry child per dictionary; every key/value pair
        /// becomes an attribute of that Entry. Attributes appear in the dictionary's enumeration
        /// order. The parameter is named add but is used for every role. A null or empty list
        /// writes nothing at all.
        /// </summary>
        private void WriteListEntry(string name, List<Dictionary<string, string>> add)
            {
            if (add == null || add.Count == 0)
                return;
            
            _xmlWriter.WriteStartElement(name);
            
            // Each dictionary is one Entry. ParseListEntry reads the same shape back by selecting
            // the Entry children and their attributes.
            foreach (Dictionary<string,string> el in add)
                {
                _xmlWriter.WriteStartElement("Entry");
                
                // Keys are used directly as attribute names, so they must be valid XML names; the
                // Write* callers only copy fixed key names.
                foreach (KeyValuePair<string,string> entry in el)
                    {
                    _xmlWriter.WriteAttributeString(entry.Key, entry.Value);
                    }
                
                _xmlWriter.WriteEndElement();
                }
            
            _xmlWriter.WriteEndElement();
            }
            
        /// <summary>
        /// Writes name as an element with one child element per key whose text is the value.
        /// ParseParameterList reads this layout back. Null or empty input writes nothing.
        /// </summary>
        private void WriteParameterList(string name, Dictionary<string, string> add)
            {
            if (add == null || add.Count == 0)
                return;
            
            _xmlWriter.WriteStartElement(name);
            
            // Keys become element names; the values are escaped as text by the writer.
            foreach (KeyValuePair<string,string> el in add)
                {
                _xmlWriter.WriteStartElement(el.Key);
                _xmlWriter.WriteString(el.Value);
                _xmlWriter.WriteEndElement();
                }
            
            _xmlWriter.WriteEndElement();
            }

        /// <summary>
        /// Same shape as WriteListNode, but with the fixed child names Settings, Inputs and Outputs
        /// that ParseTypeSpecificListEntries looks for.
        /// </summary>
        private void WriteTypeSpecificNode(string name, List<Dictionary<string, string>> settings, List<Dictionary<string, string>> inputs, List<Dictionary<string, string>> outputs)
            {
            // The element is left out when all three lists are null or empty.
            bool cond = ((settings != null && settings.Count != 0) || (inputs != null && inputs.Count != 0) || (outputs != null && outputs.Count != 0));
            if (!cond)
                return;

            _xmlWriter.WriteStartElement(name);
                WriteListEntry("Settings", settings);
                WriteListEntry("Inputs", inputs);
                WriteListEntry("Outputs", outputs);
            _xmlWriter.WriteEndElement();
            }
        
        #endregion

        #region XML Parser

        /// <summary>
        /// Reads VendorId, ProductCode and RevisionNo from a slave's Description element. All three
        /// are required and are stored on slave as they are read. The first missing or unparsable
        /// one is logged with the slave's slot number and makes the method return false.
        /// </summary>
        private bool ParseSlaveDescription(Slave slave, XPathNavigator slaveNode, uint slaveCnt)
            {
            // Find and parse Vendor Id
            XPathNavigator elem = slaveNode.SelectSingleNode("VendorId");
            if (elem == null)
                {
                LogSlaveTagExpected(slaveCnt, "Description/VendorId");
                return false;
                }
            // ParseHexInt's uint.MaxValue result is treated as a parse failure, so that exact
            // value can never be accepted as a vendor id.
            slave.VendorId = EniBuilder.ParseHexInt(elem.Value);
            // The same sentinel check is repeated for ProductCode and RevisionNo below.
            if (slave.VendorId == uint.MaxValue)
                {
                LogSlaveWrongTagFormat(slaveCnt, "Description/VendorId");
                return false;
                }

            // Find and parse  Product code
            elem = slaveNode.SelectSingleNode("ProductCode");
            if (elem == null)
                {
                LogSlaveTagExpected(slaveCnt, "Description/ProductCode");
                return false;
                }
            slave.ProductCode = EniBuilder.ParseHexInt(elem.Value);
            if (slave.ProductCode == uint.MaxValue)
                {
                LogSlaveWrongTagFormat(slaveCnt, "Description/ProductCode");
                return false;
                }

            // Find and parse Revision no
            elem = slaveNode.SelectSingleNode("RevisionNo");
            if (elem == null)
                {
                LogSlaveTagExpected(slaveCnt, "Description/RevisionNo");
                return false;
                }
            slave.RevisionNo = EniBuilder.ParseHexInt(elem.Value);
            if (slave.RevisionNo == uint.MaxValue)
                {
                LogSlaveWrongTagFormat(slaveCnt, "Description/RevisionNo");
                return false;
                }

            return true;
            }

        /// <summary>
        /// Builds one Slave from a Slave element and adds it to cfg only after every part has
        /// parsed. Errors before the station address is set are reported by slot number; later ones
        /// use the slave overloads, which print the address.
        /// </summary>
        private bool ParseSlave(Configuration cfg, XPathNavigator slaveNode, uint slaveCnt)
            {
            // Find and parse Physical address
            string attr = slaveNode.GetAttribute("PhysAddr", "");
            // GetAttribute returns an empty string when PhysAddr is absent, and that string goes
            // to ParseHexInt unchanged.
            uint physAddr = EniBuilder.ParseHexInt(attr);
            // Station addresses must fit 16 bits. The check also rejects the uint.MaxValue
            // parse-failure result, and attr true makes the log call it an attribute.
            if (physAddr > 65535u) // We don't support values > 65535
                {
                LogSlaveWrongTagFormat(slaveCnt, "PhysAddr", true);
                return false;
                }
            
            // Find and parse Slave Name. If no name is found default one is generated.
            string name = slaveNode.GetAttribute("Name", "");
            // An absent or empty Name attribute gets a generated name from the address.
            if (string.IsNullOrEmpty(name))
                {
                // D3 pads to at least three digits: address 5 gives "Slave_005", and 1001 gives
                // "Slave_1001".
                name = string.Format("Slave_{0:D3}", physAddr);
                }
            
            // Slave description
            XPathNavigator descNode = slaveNode.SelectSingleNode("Description");
            if (descNode == null)
                {
                LogSlaveWrongTagFormat(slaveCnt, "Description");
                return false;
                }
            // The Slave is filled in place by the helpers. On any failure it is dropped without
            // being added to cfg.
            Slave slave = new Slave();
            if (!ParseSlaveDescription(slave, descNode, slaveCnt))
                {
                return false;
                }
            
            // Fill Slave structures
            slave.Name = name;
            // The cast keeps the full value because of the 65535 check above. It is set before the
            // helpers below run, because their log overloads print slave.StationAddress.
            slave.StationAddress = (ushort) physAddr;

            // Previous Port
            if (!ParsePreviousPort(slave, slaveNode))
                {
                return false;
                }
            // HotConnect
            if (!ParseHotConnect(slave, slaveNode))
                {
                return false;
                }
            // Dc
            if (!ParseDc(slave, slaveNode))
                {
                return false;
                }
            // Pdos
            if (!ParseListEntries(slaveNode, "Pdo", 
                                        "Name;Index;Type".Split(';'), slave.Pdos))
                {
                return false;
                }
            // PdoEntries
            if (!ParseListEntries(slaveNode, "PdoEntry", 
                                        "PdoIndex;Name;Index;SubIndex;DataType;Size".Split(';'), slave.PdoEntries))
                {
                return false;
                }
            // ExcludePdos
            if (!ParseListEntries(slaveNode, "ExcludePdo", 
                                        "Index;SyncManager".Split(';'), slave.ExcludePdos))
                {
                return false;
                }
            // Mdp
            if (!ParseListEntries(slaveNode, "Mdp", 
                                        "SlotNr;ModuleIdent;Name".Split(';'), slave.Mdp))
                {
                return false;
                }
            // InitCmds
            if (!ParseListEntries(slaveNode, "InitCmd", 
                                        "Index;SubIndex;Ccs;Transitions;Data;Comment;CompleteAccess".Split(';'), slave.InitCmds))
                {
                return false;
                }
            // CopyLinks
            if (!ParseListEntries(slaveNode, "CopyLink", 
                                        "PhysAddr;BitSize;SrcBitOffs;DstBitOffs".Split(';'), slave.CopyLinks))
                {
                return false;
                }
            
            // Eoe
            if (!ParseParameterList(slaveNode, "EoE", 
                                        "Enable;VirtualMacAddress;TimeStampRequested;PortMode;OverwriteIpSettings;IpAddress;SubnetMask;DefaultGateway;DnsServer;DnsName".Split(';'), slave.Eoe))
                {
                return false;
                }
            // TypeSpecific is Beckhoff specific and as we don't know about what's inside 
            // we just need to read it and store it as Dictionary to allow change that value.
            if (!ParseTypeSpecificListEntries(slaveNode, "TypeSpecific", slave.TypeSpecific))
                {
                return false;
                }
            
            // Reached only after every section parsed, so cfg.Slaves never holds a partly parsed
            // slave.
            cfg.Slaves.Add(slave);
            
            return true;
            }

        /// <summary>
        /// Fills the add, remove and edit lists of dataList from the nodeName element's Add, Remove
        /// and Edit children. fieldNames lists the attributes to keep. A missing nodeName element
        /// or missing children simply leave the lists untouched, so this always returns true.
        /// </summary>
        private bool ParseListEntries(XPathNavigator slaveNode, string nodeName, string[] fieldNames, Slave.GenericDataList dataList)
            {
            XPathNavigator node = slaveNode.SelectSingleNode(nodeName);
            // An absent section is not an error; the slave keeps whatever its lists already held.
            if (node == null)
                {
                // Lists are optional
                return true;
                }
          
            // Add
            ParseListEntry(node, "Add", fieldNames, dataList.DataToAdd);
            
            // Remove
            ParseListEntry(node, "Remove", fieldNames, dataList.DataToRemove);
            
            // Edit
            ParseListEntry(node, "Edit", fieldNames, dataList.DataToEdit);

            return true;
            }
        
        /// <summary>
        /// Appends one dictionary per Entry child of the nodeName element to dataList. Only the
        /// attributes named in fieldNames are kept. Attributes that are missing or empty are left
        /// out, and unknown attributes are ignored.
        /// </summary>
        private void ParseListEntry(XPathNavigator node, string nodeName, string[] fieldNames, 
                                    List<Dictionary<string, string>> dataList)
            {
            XPathNavigator nodeEntry = node.SelectSingleNode(nodeName);
                if (nodeEntry == null)
                    {
                    return;
                    }

            // Only direct Entry children are selected, matching what WriteListEntry writes.
            XPathNodeIterator entryIter = nodeEntry.Select("Entry");
            while (entryIter.MoveNext())
                {
                if (entryIter.Current == null)
                    continue;

                Dictionary<string, string> dictEntry = new Dictionary<string, string>();
                
                // An Entry with none of the listed attributes still yields an empty dictionary,
                // which is added to the list.
                foreach (string name in fieldNames)
                    {
                    string tmp = entryIter.Current.GetAttribute(name, "");
                    // Empty attribute values are treated the same as missing ones, so the
                    // dictionary never holds an empty string.
                    if (!string.IsNullOrEmpty(tmp))
                        {
                        dictEntry[name] = tmp;
                        }
                    }
                
                // Entries are appended in document order after any already in the list.
                dataList.Add(dictEntry);
                }
            }
        
        /// <summary>
        /// Copies the text of each child element named in fieldNames under nodeName into dataList.
        /// A missing nodeName element or missing children are skipped, and the result is always
        /// true.
        /// </summary>
        public bool ParseParameterList(XPathNavigator node, string nodeName, string[] fieldNames,
                                        Dictionary<string, string> dataList)
            {
            XPathNavigator entryNode = node.SelectSingleNode(nodeName);
            if (entryNode == null)
                {
                // EoE information is optional
                return true;
                }
            
            foreach (var name in fieldNames)
                {
                // Each field is looked up as a child element, not an attribute, matching
                // WriteParameterList.
                XPathNavigator paramNode = entryNode.SelectSingleNode(name);
                if (paramNode == null)
                    continue;
                // Unlike ParseListEntry, an element that is present but empty stores an empty
                // string. An existing key is overwritten rather than added twice.
                dataList[name] = paramNode.Value;
                }
            
            return true;
            }

        /// <summary>
        /// Reads the TypeSpecific block into three generic lists without interpreting the values,
        /// so they can be written back unchanged by WriteTypeSpecific.
        /// </summary>
        private bool ParseTypeSpecificListEntries(XPathNavigator slaveNode, string nodeName, Slave.TypeSpecificDataList dataList)
            {
            XPathNavigator node = slaveNode.SelectSingleNode(nodeName);
            if (node == null)
                {
                // TypeSpecific is optional
                return true;
                }
            
            // Settings rows carry Name/SubName/Value, while inputs and outputs carry
            // Name/Type/Count, the same keys WriteTypeSpecific copies.
            string[] name_subname_value_list = { "Name", "SubName", "Value" };
            string[] name_type_count_list = { "Name", "Type", "Count" };
            
            // Settings
            ParseListEntry(node, "Settings", name_subname_value_list, dataList.Settings);

            // Inputs
            ParseListEntry(node, "Inputs", name_type_count_list, dataList.Inputs);
            
            // Outputs
            ParseListEntry(node, "Outputs", name_type_count_list, dataList.Outputs);

            return true;
            }

        /// <summary>
        /// Optional section. When present, both GroupMemberCount and IdentificationValue are
        /// required and must parse, and only then is HotConnectInfo set on the slave.
        /// </summary>
        private bool ParseHotConnect(Slave slave, XPathNavigator slaveNode)
            {
            XPathNavigator hotConnectNode = slaveNode.SelectSingleNode("HotConnect");
            if (hotConnectNode == null)
                {
                // Hot Connect info is optional
                return true;
                }
            
            // Group member count
            XPathNavigator memberCntNode = hotConnectNode.SelectSingleNode("GroupMemberCount");
            if (memberCntNode == null)
                {
                LogSlaveTagExpected(slave, "HotConnect/GroupMemberCount");
                return false;
                }
            // Only the uint.MaxValue parse-failure result is rejected here; any other value is
            // accepted as the member count.
            uint groupMemberCnt = EniBuilder.ParseHexInt(memberCntNode.Value);
            if (groupMemberCnt == uint.MaxValue)
                {
                LogSlaveWrongTagFormat(slave, "HotConnect/GroupMemberCount");
                return false;
                }
            // Identification Value
            memberCntNode = hotConnectNode.SelectSingleNode("IdentificationValue");
            if (memberCntNode == null)
                {
                LogSlaveTagExpected(slave, "HotConnect/IdentificationValue");
                return false;
                }
            uint identificationValue = EniBuilder.ParseHexInt(memberCntNode.Value);
            // The identification value must fit 16 bits because it is stored as ushort below. A
            // value that parses to 70000, or the uint.MaxValue failure result, is rejected.
            if (identificationValue > 65535u)
                {
                LogSlaveWrongTagFormat(slave, "HotConnect/IdentificationValue");
                return false;
                }

            // Assigned only after both values are checked, so a failure leaves HotConnectInfo as
            // it was.
            slave.HotConnectInfo = new Slave.SlaveHotConnectInfo() {MemberCnt = groupMemberCnt, IdentificationValue = (ushort) identificationValue};
            
            return true;
            }

        /// <summary>
        /// Optional section. When present, PhysAddr must parse to at most 65535 and Port must
        /// exist. Port is stored as the raw element text with no further checks.
        /// </summary>
        private bool ParsePreviousPort(Slave slave, XPathNavigator slaveNode)
            {
            XPathNavigator prevPortNode = slaveNode.SelectSingleNode("PreviousPort");
            if (prevPortNode == null)
                {
                // Previous port info is optional
                return true;
                }
            
            // Physical address
            XPathNavigator physAddrNode = prevPortNode.SelectSingleNode("PhysAddr");
            if (physAddrNode == null)
                {
                LogSlaveTagExpected(slave, "PreviousPort/PhysAddr");
                return false;
                }
            // The 65535 limit also catches ParseHexInt's uint.MaxValue failure result.
            uint physAddr = EniBuilder.ParseHexInt(physAddrNode.Value);
            if (physAddr > 65535u)
                {
                LogSlaveWrongTagFormat(slave, "PreviousPort/PhysAddr");
                return false;
                }

            // Port
            physAddrNode = prevPortNode.SelectSingleNode("Port");
            if (physAddrNode == null)
                {
                LogSlaveTagExpected(slave, "PreviousPort/Port");
                return false;
                }

            // The address is kept as uint here, unlike the slave's own ushort station address.
            slave.PreviousPort = new Slave.SlavePreviousPort() {PhysAddr = physAddr, Port = physAddrNode.Value};
            
            return true;
            }

        /// <summary>
        /// Optional section; a Dc element without a non-empty Id attribute is accepted but sets
        /// nothing.
        /// </summary>
        private bool ParseDc(Slave slave, XPathNavigator slaveNode)
            {
            XPathNavigator dcNode = slaveNode.SelectSingleNode("Dc");
            if (dcNode == null)
                {
                // Dc info is optional
                return true;
                }

            // Only the Id attribute is read; WriteNode writes OperationMode back to the same
            // attribute.
            string attr = dcNode.GetAttribute("Id", "");
            if (!string.IsNullOrEmpty(attr))
                {
                slave.DcInfo = new Slave.SlaveDcInfo() {OperationMode = attr};
                }
            
            return true;
            }

        // Gets file format version from XML file. If version value is empty returns "0.0" version.
        private Version ParseFileFormatVersion(XPathNavigator infoNode)
            {
            // Get information about config file format version.
            XPathNavigator node = infoNode.SelectSingleNode("FileFormatVersion");
            // A missing element is an error and is reported as such, unlike an empty value, which
            // yields 0.0.
            if (node == null)
                {
                EniBuilder.LogError("Expected tag Info/FileFormatVersion");
                return null;
                }
            // Check if supported by the application
            try
                {
                // node.Value is the element's text, for example "1.1" as written by
                // SaveConfiguration.
                string strVal = node.Value;
                if (!string.IsNullOrEmpty(strVal))
                    {
                    // Exactly two parts are required: "1.1" gives version 1.1, while "1.2.3" or
                    // "7" fall through to the 0.0 result below.
                    string[] parts = strVal.Split('.');
                    if (parts.Length == 2)
                        return new Version (int.Parse(parts[0]), int.Parse(parts[1]));
                    }
                // The parameterless Version is 0.0. Its major of 0 then goes through the
                // major-version check in LoadConfiguration.
                return new Version ();
                }
            catch (Exception)
                {
                // Reached when a part is not an integer, e.g. "a.b", or is out of range for
                // int.Parse or the Version constructor; the null result makes ParseInfo fail.
                EniBuilder.LogError("Wrong format for tag Info/FileFormatVersion");
                }
            return null;
            }

        /// <summary>
        /// Reads the format version, the ENI file name and the ESI path from Info, in that order;
        /// the version must come first because a null version stops parsing. All three are
        /// required. The ENI name is stored as written and is resolved against the config file's
        /// folder later by LoadConfiguration.
        /// </summary>
        private bool ParseInfo(Configuration cfg, XPathNavigator infoNode)
            {
            // File format version
            cfg.CurrentVersion = ParseFileFormatVersion(infoNode);
            // ParseFileFormatVersion has already logged the reason, so this just propagates the
            // failure.
            if (cfg.CurrentVersion == null)
                return false;

            // Eni file name
            XPathNavigator node = infoNode.SelectSingleNode("EniFileName");
            if (node == null)
                {
                EniBuilder.LogError("Expected tag Info/EniFileName");
                return false;
                }
            // Stored unchanged; LoadConfiguration converts it to the current platform's path
            // format after the scan.
            cfg.EniFileName = node.Value;

            // Esi path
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
        /// Replaces any existing master DC info with a fresh DeviceDcInfo, then overrides its
        /// fields from whichever attributes are present and non-empty. Absent attributes keep
        /// DeviceDcInfo's defaults, and the method always returns true.
        /// </summary>
        private bool ParseMasterDc(Configuration cfg, XPathNavigator dcNode)
            {
            // Dc information is optional
            cfg.Device.DcInfo = new Device.DeviceDcInfo ();
            // Mode is copied as a string; the three flags below go through
            // EniBuilder.ParseBoolean.
            string attr = dcNode.GetAttribute("Mode", "");
            if (!string.IsNullOrEmpty(attr))
                cfg.Device.DcInfo.DcMode = attr;
            
            attr = dcNode.GetAttribute("SyncWindowMonitoring", "");
            // SaveConfiguration writes these flags as "1" or "0".
            if (!string.IsNullOrEmpty(attr))
                cfg.Device.DcInfo.SyncWindowMonitoring = EniBuilder.ParseBoolean(attr);
            
            attr = dcNode.GetAttribute("SystemTime64Bit", "");
            if (!string.IsNullOrEmpty(attr))
                cfg.Device.DcInfo.SystemTime64Bit = EniBuilder.ParseBoolean(attr);
            
            attr = dcNode.GetAttribute("ContinuousRunTimeMeasuring", "");
            if (!string.IsNullOrEmpty(attr))
                cfg.Device.DcInfo.ContinuousRunTimeMeasuring = EniBuilder.ParseBoolean(attr);
            
            return true;
            }

        /// <summary>
        /// Fills master-level settings on cfg.Device. Name, CycleTime and Dc are each optional.
        /// Only a failing ParseMasterDc can make this return false, and as shown that method always
        /// returns true.
        /// </summary>
        private bool ParseMaster(Configuration cfg, XPathNavigator masterNode)
            {
            // LoadConfiguration passes the Master element it just selected, so this branch covers
            // direct calls with no element.
            if (masterNode == null) // Master entry is optional
                return true;

            // Name
            cfg.Device.Name = masterNode.GetAttribute("Name", "");

            // Cycle Time is optional
            XPathNavigator cycleTimeNode = masterNode.SelectSingleNode("CycleTime");
            // Without a CycleTime element, CycleTimeUs keeps its current value.
            if (cycleTimeNode != null)
                cfg.Device.CycleTimeUs = EniBuilder.ParseUint(cycleTimeNode.Value);

            // Dc info is optional
            XPathNavigator dcNode = masterNode.SelectSingleNode("Dc");
            if (dcNode != null)
                {
                if (!ParseMasterDc(cfg, dcNode))
                    return false;
                }
            
            return true;
            }

        /// <summary>
        /// Reports a bad value for a slave whose station address is already set, identifying it by
        /// that address. attr selects the word "attribute" or "tag" in the message.
        /// </summary>
        private void LogSlaveWrongTagFormat(Slave slave, string tagname, bool attr = false)
            {
            EniBuilder.LogError(string.Format("Slave PhysAddr={0}: Wrong format for tag {1} {2}", slave.StationAddress, attr ? "attribute" : "tag", tagname));
            }

        /// <summary>
        /// Same as above, but for errors raised before the address is known, so the slave is named
        /// by slot number. For example, (2, "PhysAddr", true) logs "Slave[2]: Wrong format for
        /// attribute PhysAddr".
        /// </summary>
        private void LogSlaveWrongTagFormat(uint slaveCnt, string tagname, bool attr = false)
            {
            EniBuilder.LogError(string.Format("Slave[{0}]: Wrong format for {1} {2}", slaveCnt, attr ? "attribute" : "tag", tagname));
            }

        /// <summary>
        /// Reports a missing required tag for a slave whose station address is set, naming it by
        /// that address, e.g. "Slave PhysAddr=4097: tag HotConnect/GroupMemberCount expected".
        /// </summary>
        private void LogSlaveTagExpected(Slave slave, string tagname, bool attr = false)
            {
            EniBuilder.LogError(string.Format("Slave PhysAddr={0}: {1} {2} expected", slave.StationAddress, attr ? "attribute" : "tag", tagname));
            }

        /// <summary>
        /// Slot-number variant used while parsing the description, e.g. "Slave[0]: tag
        /// Description/ProductCode expected".
        /// </summary>
        private void LogSlaveTagExpected(uint slaveCnt, string tagname, bool attr = false)
            {
            EniBuilder.LogError(string.Format("Slave[{0}]: {1} {2} expected", slaveCnt, attr ? "attribute" : "tag", tagname));
            }

        #endregion
        }
    }
