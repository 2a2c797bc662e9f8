/*
 * Turns a parsed Configuration, made of a master Device plus Slave nodes whose settings are string
 * dictionaries, into an ENI file through the EcEniEngine object model. The singleton is set up
 * once by Init, which sets file paths, creates the EcEniFile, starts logging and loads the ESI
 * cache; AddEsi can then extend that cache. GenerateEni creates each slave from the cache, links
 * the slaves into a topology and registers hot-connect groups. It then applies each slave's
 * settings through the Parse* methods and writes the file. Those methods read attributes through
 * the ReadValue helpers, abort the build with false on hard errors, and only log soft ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;

using EcEniEngine;
using EcResources.Logger;

namespace EniBuilder
{
    /// <summary>
    /// Singleton that holds the EcEniFile and LogManager for the process and acts as the engine's
    /// IErrorHandler; Init passes this instance into the EcEniFile constructor, which is how
    /// HandleEniEngineNotification is reached.
    /// </summary>
    public class EniBuilder : EcEniFile.IErrorHandler
    {
        /// <summary>
        /// Backing field for Instance; null until the first read of Instance.
        /// </summary>
        private static EniBuilder _instance;

        /// <summary>
        /// Created lazily on first read through the ?? assignment; with the constructor private,
        /// all callers share this object, and its EniFile and Logger stay null until Init has run
        /// on it.
        /// </summary>
        public static EniBuilder Instance {
            get { return _instance ?? (_instance = new EniBuilder()); }
        }

        /// <summary>
        /// Version text produced by the engine for the fixed tool name; it touches no instance
        /// state, so it works before Init.
        /// </summary>
        public static string CmdLineVersionInfo {
            get {
                return EcEniEngine.EcEniEngine.GetCmdLineVersionInfo("EniBuilderForCpp");
            }
        }

        /// <summary>
        /// Set only by Init; AddEsi and GenerateEni dereference it, so calling either before Init
        /// throws NullReferenceException.
        /// </summary>
        public EcEniFile EniFile { get; private set; }
        /// <summary>
        /// Set by InitLogger during Init; the Parse* methods, GenerateEni and
        /// HandleEniEngineNotification write through it.
        /// </summary>
        public LogManager Logger { get; private set; }

        private EniBuilder()
        {

        }

        /// <summary>
        /// Must run once before AddEsi or GenerateEni. The order matters: the paths are set on the
        /// file I/O object before EcEniFile is built with it, the logger is created after EniFile
        /// because it reads the log file name through EcEniFile.GlobalIoManager, and the cache is
        /// loaded last, when a notification raised during loading already finds a Logger to write
        /// to.
        /// </summary>
        public void Init(string appDataDir, bool indentXmlFiles)
        {
            var fileIo = new EcDefaultFileIo();

            // ESI files are expected in an EtherCAT subfolder of appDataDir, and the trailing
            // separator is added explicitly; for example, appDataDir "/data" gives
            // "/data/EtherCAT/" on a Unix-style path.
            fileIo.EsiPath = Path.Combine(appDataDir, "EtherCAT") + Path.DirectorySeparatorChar;
            fileIo.EsiCacheFilename = Path.Combine(appDataDir, "ESICache.xml");
            // The log file goes into the install directory, not into appDataDir.
            fileIo.LogFileName = Path.Combine(EcDefaultFileIo.GetInstallDir(),"EniBuilderForCpp.log");
            EniFile = new EcEniFile(this, fileIo);

            InitLogger();

            // AddEsi rebuilds the cache with the same "1033" argument used here.
            EniFile.EsiManager.LoadCache("1033", false);
            // Stored in a static setting, so it holds for every later build in the process, not
            // just for this EcEniFile.
            EcBaseDefaultSettings.IndentXmlFiles = indentXmlFiles;
        }

        /// <summary>
        /// The engine's code name is used as a composite format string with args, so a name
        /// containing {0} receives the first argument. Messages go through Instance.Logger, which
        /// is this object when it is the singleton.
        /// </summary>
        public void HandleEniEngineNotification(EcEniEngineCode code, params object[] args)
        {
            // eENIENGINE_NO_ERROR and codes below 200 are dropped. Codes 200–299 are logged as
            // info, 300–399 as warnings, and everything else, including 400 and above, as errors.
            if (code == EcEniEngineCode.eENIENGINE_NO_ERROR || (int)code < 200)
                return;

            if ((int)code >= 200 && (int)code < 300)
                Instance.Logger.LogMsg(LogLevel.Info, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
            else if ((int)code >= 300 && (int)code < 400)
                Instance.Logger.LogMsg(LogLevel.Warn, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
            else
                Instance.Logger.LogMsg(LogLevel.Error, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
        }

        /// <summary>
        /// Registers one ESI file and, only when the engine accepts it, rebuilds the whole cache so
        /// the new descriptions can be found by CreateSlave in a later GenerateEni. A rejected file
        /// leaves the cache as it was and returns false.
        /// </summary>
        public bool AddEsi(string path)
        {
            if (!EniFile.EsiManager.AddEsi(path))
                return false;

            EniFile.EsiManager.BuildCache("1033", null);
            return true;
        }

        /// <summary>
        /// Runs in fixed phases: create all engine slaves, place each one in the topology, register
        /// hot-connect groups, configure each slave, then write cfg.EniFileName. Every slave is
        /// created before any is placed because PreviousPort is resolved by station address among
        /// created slaves, so a predecessor listed after its successor is still found. Any failure
        /// returns false at once.
        /// </summary>
        public bool GenerateEni(Configuration cfg)
        {
            // When cfg.Device is null, this is the engine's device with its settings unchanged.
            var device = CreateDevice(EniFile, cfg.Device);
            if (device == null)
                return false;

            // Maps each configuration node to its engine slave by reference; later phases look
            // slaves up here, and Add throws ArgumentException if the same node object appears
            // twice in cfg.Slaves.
            var dictSlaveToEnginveSlave = new Dictionary<Slave, EcEniSlave>();
            foreach (var it in cfg.Slaves)
            {
                // Matched against the ESI cache by the vendor, product and revision triple; null
                // means no matching description was loaded.
                var slave = device.CreateSlave(it.VendorId, it.ProductCode, it.RevisionNo);
                if (slave == null)
                {
                    var errMsg = string.Format("No ESI entry found in ESI cache for EtherCAT slave {0} with VendorId: {1}, ProductCode: {2}, RevisionNo: {3} (detected by bus scan).\nPlease update ESI and rebuild the ESI cache",
                        it.StationAddress, it.VendorId, it.ProductCode, it.RevisionNo);
                    // Logged and fatal: one slave without a cache entry stops the whole build
                    // before any topology is created.
                    Logger.LogError(errMsg);
                    return false;
                }
                // Address must be set in this first pass because the topology pass finds
                // predecessors by comparing Address with PreviousPort.PhysAddr.
                slave.Address = it.StationAddress;
                slave.Name = it.Name;
                dictSlaveToEnginveSlave.Add(it, slave);
            }

            foreach (var slaveNode in cfg.Slaves)
            {
                var slave = dictSlaveToEnginveSlave[slaveNode];

                // Three cases. With no PreviousPort and no HotConnectInfo, the slave is added to
                // the device without a parent port. With HotConnectInfo but no PreviousPort, it
                // becomes a detached hot-connect node. Otherwise it is attached behind the given
                // port of the named predecessor.
                if (slaveNode.PreviousPort == null && slaveNode.HotConnectInfo == null)
                {
                    device.AddSlave(slave, false);
                }
                else if (slaveNode.PreviousPort == null && slaveNode.HotConnectInfo != null)
                {
                    slave.AddAsDetachedHcNode();
                }
                else
                {
                    if (slaveNode.PreviousPort == null)
                    {
                        LogSlaveWrongTagFormat(slave, "PreviousPort/Port");
                        return false;
                    }

                    // The port is given by its short name; a name that does not parse yields
                    // PortName.None, and the build aborts with a logged tag error.
                    var prevPort = EcEniSlave.SlavePort.ParseShortName(slaveNode.PreviousPort.Port);
                    if (prevPort == EcEniSlave.SlavePort.PortName.None)
                    {
                        LogSlaveWrongTagFormat(slave, "PreviousPort/Port");
                        return false;
                    }

                    // The predecessor is whichever created slave FirstOrDefault meets first with
                    // the given station address. A missing predecessor, or a port name the
                    // predecessor does not have, returns false without logging.
                    var prevSlave = dictSlaveToEnginveSlave.Values.FirstOrDefault(s => s.Address == slaveNode.PreviousPort.PhysAddr);
                    if (prevSlave == null)
                        return false;
                    var port = prevSlave.Ports.FirstOrDefault(p => p.Name == prevPort);
                    if (port == null)
                        return false;

                    device.AddSlave(prevSlave, port, slave, false);
                }
            }

           
            // Called here after the topology is built, again after grouping, and again after
            // configuration; the same call follows batches of changes throughout this file.
            device.VerifyUpdateDependencies(false);

            // Groups are registered walking cfg.Slaves from last to first; ToList copies the
            // sequence, so Reverse reorders only the copy and leaves cfg.Slaves as it was.
            var cfgSlaveListReversed = cfg.Slaves.ToList();
            cfgSlaveListReversed.Reverse();
            foreach (var slaveNode in cfgSlaveListReversed)
            {
                if (slaveNode.HotConnectInfo == null)
                    continue;

                var slave = dictSlaveToEnginveSlave[slaveNode];
                // Each slave that carries HotConnectInfo becomes the head of a group whose member
                // count and identification value are taken straight from the configuration.
                var groupMember = new EcEniDevice.GroupMember();
                groupMember.GroupMemberCnt = slaveNode.HotConnectInfo.MemberCnt;
                groupMember.HcIdentificationValue = slaveNode.HotConnectInfo.IdentificationValue;
                groupMember.HeadSlave = slave;
                // Added through the slave's own Device property rather than through the local
                // device variable.
                slave.Device.GroupAdd(groupMember, false);
            }

            device.VerifyUpdateDependencies(false);

            // Runs in cfg.Slaves order and stops at the first slave whose ConfigureSlave returns
            // false; later slaves then stay unconfigured and no file is written.
            foreach (var slaveNode in cfg.Slaves)
            {
                if (!ConfigureSlave(slaveNode, dictSlaveToEnginveSlave[slaveNode]))
                    return false;
            }

            device.VerifyUpdateDependencies(false);
            // The return value is the engine's result for writing the file to cfg.EniFileName.
            return device.GenerateEni(cfg.EniFileName, false);
        }

        /// <summary>
        /// Registers two sinks with different thresholds: the file logger takes Debug and above,
        /// the console only Info and above, so debug detail appears only in the log file.
        /// </summary>
        private void InitLogger()
        {
            Logger = new LogManager();

            var fileLogger = new FileLogger(EcEniEngine.EcEniFile.GlobalIoManager.GetLogFileName(), true);
            fileLogger.SetLogLevel(LogLevel.Debug);
            Logger.RegisterLogger(fileLogger);

            var consoleLogger = new ConsoleLogger();
            consoleLogger.SetLogLevel(LogLevel.Info);
            Logger.RegisterLogger(consoleLogger);
        }

        /// <summary>
        /// Applies one slave's settings in a fixed order: DC operation mode, MDP slots, PDOs, PDO
        /// entries, excluded PDOs, init commands, copy links, EoE, then type-specific data. Each
        /// step returns false only on a hard error, which stops the sequence for this slave. PDOs
        /// are handled before their entries and before exclusions, so those steps can refer to PDOs
        /// added in the same configuration.
        /// </summary>
        private bool ConfigureSlave(Slave slaveNode, EcEniSlave slave)
        {
            // DC is configured only when the node has DcInfo; the slave must then support DC and
            // offer an operation mode whose Name equals OperationMode exactly, or the build fails.
            if (slaveNode.DcInfo != null)
            {
                    if (!slave.IsSupported(EcEniSlave.EFeature.DcSupported))
                    {
                        LogSlaveError(slave, "No DC or DC operation modes available.");
                        return false;
                    }

                    var opMode = slave.DcData.OpModes.FirstOrDefault(it => it.Name == slaveNode.DcInfo.OperationMode);
                    if (opMode == null)
                    {
                        LogSlaveError(slave, "No DC operation mode with ID '" + slaveNode.DcInfo.OperationMode + "' found. Using default operation mode!");
                        return false;
                    }
                    // The chosen mode is set on the current Settings object, which is then passed
                    // back through DcData.Write.
                    slave.DcData.Settings.OpMode = opMode;
                    slave.DcData.Write(slave.DcData.Settings);
                    slave.Device.VerifyUpdateDependencies(false);
            }
            if (!ParseMdpList(slave, slaveNode))
                return false;
            if (!ParsePdoList(slave, slaveNode))
                return false;
            if (!ParsePdoEntryList(slave, slaveNode))
                return false;
            if (!ParseExcludePdoList(slave, slaveNode))
                return false;
            if (!ParseInitCmdList(slave, slaveNode))
                return false;
            if (!ParseCopyLinkList(slave, slaveNode))
                return false;
            if (!ParseEoeParameters(slave, slaveNode))
                return false;
            if (!ParseTypeSpecificParameters(slave, slaveNode))
                return false;
            return true;
        }

        /// <summary>
        /// Handles Add entries first, then Remove entries. Add calls ChangeAssignment(pdo, false)
        /// for each listed index. Remove calls ChangeAssignment with a sync manager index that is
        /// either given or chosen from the PDO's direction. Both need the PDO to exist on the slave
        /// already, so both depend on ParsePdoList having run before.
        /// </summary>
        private bool ParseExcludePdoList(EcEniSlave slave, Slave slaveNode)
        {
            // Counts processed entries for error messages and to decide whether the dependency
            // update after the loop is needed.
            var i = 0;
            foreach (var entry in slaveNode.ExcludePdos.DataToAdd)
            {
                uint excludePdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "ExcludePdo/Add", "Index", false, out excludePdoIndex))
                    return false;

                var excludePdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == excludePdoIndex);
                if (excludePdo == null)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Pdo not found for ExcludePdo/Add/Entry[{1}]", slave.Address, i));
                    return false;
                }

                slave.PdosData.ChangeAssignment(excludePdo, false);

                ++i;
            }
            // Skipped when there were no Add entries.
            if (i > 0)
                slave.Device.VerifyUpdateDependencies(false);

            i = 0;
            foreach (var entry in slaveNode.ExcludePdos.DataToRemove)
            {
                uint excludePdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "ExcludePdo/Remove", "Index", false, out excludePdoIndex))
                    return false;

                uint? syncManagerIndex = null;

                // optional
                uint tmp;
                // With optional set, a missing or badly formatted SyncManager is not logged and
                // leaves syncManagerIndex null, which selects the automatic choice below.
                if (ReadValueAsHexInt(slaveNode, entry, "ExcludePdo/Remove", "SyncManager", true, out tmp))
                    syncManagerIndex = tmp;

                var excludePdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == excludePdoIndex);
                if (excludePdo == null)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Pdo not found for ExcludePdo/Remove/Entry[{1}]", slave.Address, i));
                    return false;
                }

                // Automatic choice: an output PDO goes to the first RxPdosEBox sync manager, an
                // input PDO to the first TxPdosEBox one, and that sync manager's position in
                // SyncManagers becomes the index; for example, if it is the third element, index 2
                // is passed.
                if (syncManagerIndex == null)
                {
                    var tmpSyncMms = slave.PdosData.SyncManagers;
                    if (tmpSyncMms == null)
                        return false;
                    var syncMm = slave.PdosData.SyncManagers.FirstOrDefault(s => s.Type == (excludePdo.IsOutput ? EcEniSlavePdo.SyncManager.ESyncType.RxPdosEBox : EcEniSlavePdo.SyncManager.ESyncType.TxPdosEBox));
                    if (syncMm == null)
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: SyncManager not found for ExcludePdo/Remove/Entry[{1}]", slave.Address, i));
                        return false;
                    }
                    syncManagerIndex = (uint)slave.PdosData.SyncManagers.IndexOf(syncMm);
                }

                // Unlike in the Add branch, the result of ChangeAssignment is checked here, and
                // false aborts the build.
                if (!slave.PdosData.ChangeAssignment(excludePdo, syncManagerIndex))
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Change PDO assignment failed for ExcludePdo/Remove/Entry[{1}]", slave.Address, i));
                    return false;
                }

                ++i;
            }
            return true;
        }

        /// <summary>
        /// Applies PDO additions, removals and renames, in that order. Add requires Index, Name and
        /// Type, and a missing one aborts. Remove and Edit log a PDO they cannot find and carry on,
        /// so this method returns false only for missing or malformed attributes.
        /// </summary>
        private bool ParsePdoList(EcEniSlave slave, Slave slaveNode)
        {
            var i = 0;
            foreach (var entry in slaveNode.Pdos.DataToAdd)
            {
                uint pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "Pdo/Add", "Index", false, out pdoIndex))
                    return false;

                string pdoName;
                if (!ReadValue(slaveNode, entry, "Pdo/Add", "Name", false, out pdoName))
                    return false;

                string pdoType;
                if (!ReadValue(slaveNode, entry, "Pdo/Add", "Type", false, out pdoType))
                    return false;

                // Type is compared case-sensitively: only "Rx" makes an output PDO, and any other
                // text makes an input PDO.
                var pdo = new EcEniSlavePdo.Pdo
                              {
                                  Index = pdoIndex,
                                  Name = pdoName,
                                  IsOutput = pdoType.Equals("Rx")
                              };

                // The new PDO is added without entries, which ParsePdoEntryList can add later; it
                // is then passed to the three-argument ChangeAssignment overload with true.
                slave.PdosData.Add(pdo, null, null, pdo.IsOutput);
                slave.PdosData.ChangeAssignment(pdo, true, false);

                ++i;
            }
            if (i > 0)
                slave.Device.VerifyUpdateDependencies(false);

            i = 0;
            foreach (var entry in slaveNode.Pdos.DataToRemove)
            {
                uint pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "Pdo/Remove", "Index", false, out pdoIndex))
                    return false;

                var found = false;
                // Only the first PDO with the index is deleted; the break leaves the loop right
                // after Delete, so enumeration never continues over the changed collection.
                foreach (var pdoEntry in slave.PdosData.Pdos)
                {
                    if (pdoEntry.Index != pdoIndex)
                    {
                        continue;
                    }

                    found = true;
                    slave.PdosData.Delete(pdoEntry);
                    break;
                }
                if (!found)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Pdo not found for Pdo/Remove[{1}]", slave.Address, i));
                }

                ++i;
            }

            i = 0;
            foreach (var entry in slaveNode.Pdos.DataToEdit)
            {
                uint pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "Pdo/Edit", "Index", false, out pdoIndex))
                    return false;

                string pdoType;
                if (!ReadValue(slaveNode, entry, "Pdo/Edit", "Type", false, out pdoType))
                    return false;

                string pdoName;
                if (!ReadValue(slaveNode, entry, "Pdo/Edit", "Name", false, out pdoName))
                    return false;

                var found = false;
                // Here the test runs the other way: "Tx" selects InputPdos and any other text
                // selects OutputPdos, so Type must match the PDO's direction for the index to be
                // found.
                var pdoList = pdoType.Equals("Tx") ? slave.PdosData.InputPdos : slave.PdosData.OutputPdos;
                foreach (var pdoEntry in pdoList)
                {
                    if (pdoEntry.Index != pdoIndex)
                    {
                        continue;
                    }

                    found = true;
                    pdoEntry.Name = pdoName;
                    // The new name is passed back to the slave's PDO data through Write.
                    slave.PdosData.Write(pdoEntry);
                    break;
                }
                if (!found)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Pdo not found for Pdo/Edit[{1}]", slave.Address, i));
                }

                ++i;
            }
            return true;
        }

        /// <summary>
        /// Adds, removes and renames entries of existing PDOs. Each change copies the PDO's entries
        /// to a list, changes the list, and hands the whole list to PdosData.Write. A missing
        /// parent PDO aborts in all three branches. A missing entry aborts on Edit but is only
        /// logged on Remove.
        /// </summary>
        private bool ParsePdoEntryList(EcEniSlave slave, Slave slaveNode)
        {
            var i = 0;
            foreach (var entry in slaveNode.PdoEntries.DataToAdd)
            {
                uint pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Add", "PdoIndex", false, out pdoIndex))
                    return false;

                string name;
                if (!ReadValue(slaveNode, entry, "PdoEntry/Add", "Name", false, out name))
                    return false;

                uint index;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Add", "Index", false, out index))
                    return false;

                uint subIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Add", "SubIndex", false, out subIndex))
                    return false;

                string dataType;
                if (!ReadValue(slaveNode, entry, "PdoEntry/Add", "DataType", false, out dataType))
                    return false;

                uint size;
                // Size is read as HexDec like every numeric attribute and is stored as a bit length.
                // For example, "16" and "#x10" give BitLen 16.
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Add", "Size", false, out size))
                    return false;

                // DataType text is stored as given and is not checked against anything here.
                var pdoEntry = new EcEniSlavePdo.PdoEntry
                                   {
                                       Index = index,
                                       Subindex = subIndex,
                                       BitLen = size,
                                       Name = name,
                                       Datatype = dataType
                                   };

                // The parent PDO is found after the entry is built, by PdoIndex among all PDOs of
                // either direction.
                var pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Pdo not found for PdoEntry/Add/Entry[{1}]", slave.Address, i));
                    return false;
                }

                // The new entry is appended, so it follows the PDO's existing entries.
                var pdoEntryList = pdo.PdoEntries.ToList();
                pdoEntryList.Add(pdoEntry);
                slave.PdosData.Write(pdo, null, pdoEntryList);

                // Dependencies are updated after each added entry, not once per batch.
                slave.Device.VerifyUpdateDependencies(false);

                ++i;
            }

            i = 0;
            foreach (var entry in slaveNode.PdoEntries.DataToRemove)
            {
                uint pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Remove", "PdoIndex", false, out pdoIndex))
                    return false;

                uint index;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Remove", "Index", false, out index))
                    return false;

                uint subIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Remove", "SubIndex", false, out subIndex))
                    return false;

                var pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Pdo not found for PdoEntry/Remove/Entry[{1}]", slave.Address, i));
                    return false;
                }

                var found = false;
                foreach (var pdoEntry in pdo.PdoEntries)
                {
                    if (pdoEntry.Index != index)
                    {
                        continue;
                    }
                    // && binds tighter than ||, so an entry with a Subindex must match it exactly,
                    // while an entry without one matches only SubIndex 0; for example, Index
                    // 0x6000 with no Subindex is removed by SubIndex 0 but not by SubIndex 1.
                    if (pdoEntry.Subindex.HasValue && subIndex == pdoEntry.Subindex || !pdoEntry.Subindex.HasValue && subIndex == 0)
                    {
                        // A fresh copy is taken and the loop is left right after Write, so
                        // pdo.PdoEntries is never enumerated again after the change.
                        var pdoEntryList = pdo.PdoEntries.ToList();
                        pdoEntryList.Remove(pdoEntry);
                        slave.PdosData.Write(pdo, null, pdoEntryList);

                        slave.Device.VerifyUpdateDependencies(false);

                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: PdoEntry not found for PdoEntry/Remove[{1}]", slave.Address, i));
                }
                
                ++i;
            }

            i = 0;
            foreach (var entry in slaveNode.PdoEntries.DataToEdit)
            {
                uint pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Edit", "PdoIndex", false, out pdoIndex))
                    return false;

                uint pdoEntryIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Edit", "Index", false, out pdoEntryIndex))
                    return false;

                uint pdoEntrySubIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "PdoEntry/Edit", "SubIndex", false, out pdoEntrySubIndex))
                    return false;

                string name;
                if (!ReadValue(slaveNode, entry, "PdoEntry/Edit", "Name", false, out name))
                    return false;

                var pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Pdo not found for PdoEntry/Edit/Entry[{1}]", slave.Address, i));
                    return false;
                }

                var pdoEntryList = pdo.PdoEntries.ToList();
                // Uses the same subindex rule as removal; ToList copies references, so setting
                // Name on the found entry changes the very object that is then written back with
                // the list.
                var pdoEntry = pdoEntryList.FirstOrDefault(e => (
                        e.Index == pdoEntryIndex &&
                        (e.Subindex.HasValue ? pdoEntrySubIndex == e.Subindex : pdoEntrySubIndex == 0)
                        )
                    );
                if (pdoEntry == null)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: PdoEntry not found for PdoEntry/Edit/Entry[{1}]", slave.Address, i));
                    return false;
                }

                pdoEntry.Name = name;
                slave.PdosData.Write(pdo, null, pdoEntryList);

                ++i;
            }
            return true;
        }

        /// <summary>
        /// Returns true without reading anything when the slave lacks MDP support, so MDP entries
        /// for such slaves are ignored. Removals run before additions, which lets an Add fill a
        /// slot emptied in the same configuration, since Add refuses an occupied slot. Edits run
        /// last and can rename modules just added. Lookup failures are logged and skipped; only
        /// missing or malformed required attributes return false.
        /// </summary>
        private bool ParseMdpList(EcEniSlave slave, Slave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.Mdp))
                return true;

            uint i = 0;
            foreach (var entry in slaveNode.Mdp.DataToRemove)
            {
                uint slotNr;
                if (!ReadValueAsHexInt(slaveNode, entry, "Mdp/Remove", "SlotNr", false, out slotNr))
                    return false;

                var found = false;
                // The slot number is first looked for among SlotModulePairs, then the slot is
                // fetched with FindSlot and cleared; if FindSlot returns null, the entry is
                // reported as not found.
                foreach (var slotmodule in slave.MdpData.SlotModulePairs)
                {
                    if (slotmodule.Slot.Nr != slotNr)
                        continue;

                    var slot = slave.MdpData.FindSlot(slotNr);
                    if (slot == null)
                        break;
                    slave.MdpData.ClearSlot(slot, null);

                    found = true;
                    break;
                }
                if (!found)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: Slot number not found for Mdp/Remove[{1}]", slave.Address, i));
                }

                ++i;
            }
            // Runs whenever any Remove entry was read, even if none matched.
            if (i > 0)
                slave.Device.VerifyUpdateDependencies(false);

            i = 0;
            foreach (var entry in slaveNode.Mdp.DataToAdd)
            {
                uint slotNr;
                if (!ReadValueAsHexInt(slaveNode, entry, "Mdp/Add", "SlotNr", false, out slotNr))
                    return false;

                uint moduleIdent;
                if (!ReadValueAsHexInt(slaveNode, entry, "Mdp/Add", "ModuleIdent", false, out moduleIdent))
                    return false;

                // Name is optional; ReadValue sets it to null when it is absent, so it is reset to
                // an empty string, which then skips SetCustomModuleName.
                string name = "";
                if (!ReadValue(slaveNode, entry, "Mdp/Add", "Name", true, out name))
                    name = "";

                var slot = slave.MdpData.FindSlot(slotNr);
                var module = slave.MdpData.FindModuleEntry(moduleIdent);

                // All three conditions must hold: the slot exists, it has no module, and the slave
                // knows the module identity. The else branch reports the first failed condition,
                // in that order.
                if (slot != null && !slot.IsModuleAssigned && module != null)
                {
                    slave.MdpData.ApplySlot(slot, module, null);
                    if (!string.IsNullOrEmpty(name))
                        slave.MdpData.SetCustomModuleName(slot, name);
                }
                else
                {
                    if (slot == null)
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: Slot not found for Mdp/Add[{1}]", slave.Address, i));
                    }
                    else if (slot.IsModuleAssigned)
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: Slot is not empty for Mdp/Add[{1}]", slave.Address, i));
                    }
                    else
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: Module not found for Mdp/Add[{1}]", slave.Address, i));
                    }
                }
                ++i;
            }

            i = 0;
            foreach (var entry in slaveNode.Mdp.DataToEdit)
            {
                uint slotNr;
                if (!ReadValueAsHexInt(slaveNode, entry, "Mdp/Edit", "SlotNr", false, out slotNr))
                    return false;

                string name;
                if (!ReadValue(slaveNode, entry, "Mdp/Edit", "Name", false, out name))
                    return false;

                var slot = slave.MdpData.FindSlot(slotNr);

                // An empty name is rejected and logged, so Edit cannot clear a custom name.
                if (slot != null && slot.IsModuleAssigned && !string.IsNullOrEmpty(name))
                {
                    slave.MdpData.SetCustomModuleName(slot, name);
                }
                else
                {
                    if (slot == null)
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: Slot not found for Mdp/Edit[{1}]", slave.Address, i));
                    }
                    else if (!slot.IsModuleAssigned)
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: Slot is not assigned for Mdp/Edit[{1}]", slave.Address, i));
                    }
                    else
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: Name is empty for Mdp/Edit[{1}]", slave.Address, i));
                    }
                }
                ++i;
            }
            return true;
        }

        /// <summary>
        /// Does something only for slaves with CoE support; others return true unchanged. Remove
        /// and Edit identify a command by its Index, SubIndex and Ccs, and act on the first command
        /// that matches all three. Add aborts on a missing required attribute; unmatched Remove and
        /// Edit entries are logged and skipped.
        /// </summary>
        private bool ParseInitCmdList(EcEniSlave slave, Slave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.Coe))
                return true;

            var i = 0;
            foreach (var entry in slaveNode.InitCmds.DataToAdd)
            {
                // Created before the attributes are read; an early return leaves it unused and
                // never added.
                var initCmd = new EcEniSlaveCoe.InitCmd();
                uint index;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Add", "Index", false, out index))
                    return false;

                uint subIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Add", "SubIndex", false, out subIndex))
                    return false;

                uint ccs;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Add", "Ccs", false, out ccs))
                    return false;

                string transStr;
                if (!ReadValue(slaveNode, entry, "InitCmd/Add", "Transitions", false, out transStr))
                    return false;

                initCmd.Index = index;
                initCmd.SubIndex = subIndex;
                initCmd.Ccs = ccs;

                // Transitions is a semicolon-separated list, and tokens that parse to Unknown are
                // dropped; if no token is recognized, the command is still added, with an empty
                // Transition list.
                foreach (var str in transStr.Split(';'))
                {
                    var transition = EcEniSlaveInitCmd.ETransitionHelper.Parse(str);
                    if (transition != EcEniSlaveInitCmd.ETransition.Unknown)
                        initCmd.Transition.Add(transition);
                }

                string dataStr;
                // Data, Comment and CompleteAccess are optional, and absent ones leave the
                // command's defaults in place; Data text is parsed as hex binary.
                if (ReadValue(slaveNode, entry, "InitCmd/Add", "Data", true, out dataStr))
                    initCmd.Data = EcEniEngine.EcBaseXMLUtility.ParseHexBinary(dataStr);

                string commentStr;
                if (ReadValue(slaveNode, entry, "InitCmd/Add", "Comment", true, out commentStr))
                    initCmd.Comment = commentStr;

                bool completeAccess;
                if (ReadValueAsBoolean(slaveNode, entry, "InitCmd/Add", "CompleteAccess", true, out completeAccess))
                    initCmd.CompleteAccess = completeAccess;

                slave.CoeData.AddInitCmd(initCmd);

                ++i;
            }
            // As in the other methods, the update runs only if at least one command was added.
            if (i > 0)
                slave.Device.VerifyUpdateDependencies(false);

            i = 0;
            foreach (var entry in slaveNode.InitCmds.DataToRemove)
            {
                uint index;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Remove", "Index", false, out index))
                    return false;

                uint subIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Remove", "SubIndex", false, out subIndex))
                    return false;

                uint ccs;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Remove", "Ccs", false, out ccs))
                    return false;

                var found = false;
                foreach (var initCmd in slave.CoeData.InitCmds)
                {
                    if (initCmd.Index != index)
                        continue;
                    if (initCmd.SubIndex != subIndex)
                        continue;
                    if (initCmd.Ccs != ccs)
                        continue;

                    slave.CoeData.RemoveInitCmd(initCmd);
                    found = true;
                    break;
                }
                if (!found)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: InitCommand not found for InitCmds/Remove[{1}]", slave.Address, i));
                }

                ++i;
            }

            i = 0;
            foreach (var entry in slaveNode.InitCmds.DataToEdit)
            {
                uint index;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Edit", "Index", false, out index))
                    return false;

                uint subIndex;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Edit", "SubIndex", false, out subIndex))
                    return false;

                uint ccs;
                if (!ReadValueAsHexInt(slaveNode, entry, "InitCmd/Edit", "Ccs", false, out ccs))
                    return false;

                string dataStr;
                if (!ReadValue(slaveNode, entry, "InitCmd/Edit", "Data", false, out dataStr))
                    return false;

                var found = false;
                // Only Data is replaced, and Transition, Comment and CompleteAccess keep their
                // values; Data is required here, unlike in Add.
                foreach (var initCmd in slave.CoeData.InitCmds)
                {
                    if (initCmd.Index != index)
                        continue;
                    if (initCmd.SubIndex != subIndex)
                        continue;
                    if (initCmd.Ccs != ccs)
                        continue;

                    initCmd.Data = EcEniEngine.EcBaseXMLUtility.ParseHexBinary(dataStr);
                    slave.CoeData.EditInitCmd(initCmd);
                    found = true;
                    break;
                }
                if (!found)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: InitCommand not found for InitCmds/Edit[{1}]", slave.Address, i));
                }
                
                ++i;
            }
            return true;
        }

        /// <summary>
        /// Each Add entry links bits of this slave to bits of the slave at PhysAddr. A missing
        /// attribute or an unknown destination aborts the build; the error names only this slave,
        /// not the entry.
        /// </summary>
        private bool ParseCopyLinkList(EcEniSlave slave, Slave slaveNode)
        {
            foreach (var entry in slaveNode.CopyLinks.DataToAdd)
            {
                uint physAddr;
                if (!ReadValueAsHexInt(slaveNode, entry, "CopyLink/Add", "PhysAddr", false, out physAddr))
                    return false;

                uint bitSize;
                if (!ReadValueAsHexInt(slaveNode, entry, "CopyLink/Add", "BitSize", false, out bitSize))
                    return false;

                uint srcBitOffs;
                if (!ReadValueAsHexInt(slaveNode, entry, "CopyLink/Add", "SrcBitOffs", false, out srcBitOffs))
                    return false;

                uint dstBitOffs;
                if (!ReadValueAsHexInt(slaveNode, entry, "CopyLink/Add", "DstBitOffs", false, out dstBitOffs))
                    return false;

                // The destination may be any slave on the device, including this one, and it is
                // found by station address. The offsets are relative, and all values are HexDec.
                var destSlave = slave.Device.Slaves.FirstOrDefault(s => s.Address == physAddr);
                if (destSlave == null)
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: CopyLink parameter PhysAddr is invalid", slave.Address));
                    return false;
                }

                // slave and destSlave are passed in that order, followed by the source offset, the
                // destination offset and the bit size.
                slave.Device.SlaveToSlaveData.ApplyLinkWithRelativeOffsets(slave, destSlave, srcBitOffs, dstBitOffs, bitSize);
            }
            return true;
        }

        /// <summary>
        /// Reads the single slaveNode.Eoe dictionary. Every attribute is optional and overwrites
        /// its setting only when present, so absent ones keep the slave's current values. Text that
        /// does not parse as a MAC or IP address aborts before the settings are written. The
        /// settings are passed back once, at the end, through EoeData.Write.
        /// </summary>
        private bool ParseEoeParameters(EcEniSlave slave, Slave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.Eoe))
                return true;

            var settings = slave.EoeData.Settings;

            // ReadValueAsBoolean succeeds whenever the attribute is present, so any present value,
            // whatever its text, sets the field through ParseBoolean.
            bool enable;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "Enable", true, out enable))
                settings.VirtualSwitchPortEnabled = enable;

            string mac;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "VirtualMacAddress", true, out mac))
            {
                // The literal "Auto", compared case-sensitively, clears the user-defined flag and
                // has the engine derive the MAC from the station address into settings.MacAddress.
                if (mac.Equals("Auto"))
                {
                    settings.UserdefinedMacAddress = false;
                    EcEniEngine.EcBaseEoEHelper.GenerateDefaultMacAddress(slave.Address, settings.MacAddress);
                }
                else
                {
                    settings.UserdefinedMacAddress = true;
                    var macBytes = EcEniEngine.EcBaseEoEHelper.MacAddressFromString(mac);
                    // A user MAC must parse to exactly six bytes; the copy then runs over
                    // settings.MacAddress.Length elements.
                    if (macBytes == null || macBytes.Length != 6)
                    {
                        Logger.LogError(String.Format("Slave PhysAddr={0}: Eoe parameter VirtualMacAddress is invalid", slave.Address));
                        return false;
                    }
                    for (int i = 0; i < settings.MacAddress.Length; i++)
                        settings.MacAddress[i] = macBytes[i];
                }
            }

            bool timestamp;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "TimeStampRequested", true, out timestamp))
                settings.TimeStampSupported = timestamp;

            bool portModeIp;
            // PortMode is read as a boolean and stored in IpAddressAssigned.
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "PortMode", true, out portModeIp))
                settings.IpAddressAssigned = portModeIp;

            bool overwrite;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "OverwriteIpSettings", true, out overwrite))
                settings.EoESetIpRequest = overwrite;

            string ip;
            // IpAddress, SubnetMask, DefaultGateway and DnsServer each go through
            // IPAddress.TryParse, which accepts IPv4 and IPv6 text; a failure aborts with a
            // message naming the attribute.
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "IpAddress", true, out ip))
            {
                System.Net.IPAddress outIp;
                if (!System.Net.IPAddress.TryParse(ip, out outIp))
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: EoE parameter IpAddress is invalid", slave.Address));
                    return false;
                }
                settings.IpAddress = outIp;
            }

            string mask;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "SubnetMask", true, out mask))
            {
                System.Net.IPAddress outIp;
                if (!System.Net.IPAddress.TryParse(mask, out outIp))
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: EoE parameter SubnetMask is invalid", slave.Address));
                    return false;
                }
                settings.SubnetMask = outIp;
            }

            string gateway;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DefaultGateway", true, out gateway))
            {
                System.Net.IPAddress outIp;
                if (!System.Net.IPAddress.TryParse(gateway, out outIp))
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: EoE parameter DefaultGateway is invalid", slave.Address));
                    return false;
                }
                settings.DefaultGateway = outIp;
            }

            string dns;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DnsServer", true, out dns))
            {
                System.Net.IPAddress outIp;
                if (!System.Net.IPAddress.TryParse(dns, out outIp))
                {
                    Logger.LogError(String.Format("Slave PhysAddr={0}: EoE parameter DnsServer is invalid", slave.Address));
                    return false;
                }
                settings.DnsServerIpAddress = outIp;
            }

            string name;
            // DnsName is copied as given, without any check.
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DnsName", true, out name))
                settings.DnsName = name;

            slave.EoeData.Write(settings);
            return true;
        }

        /// <summary>
        /// Applies named settings and adds input and output variables for slaves described by XML.
        /// It does nothing unless both the global EnableXmlSlaveSupport switch and the slave's
        /// XmlSlaveData.IsSupported are true. Settings are matched by Name, then SubName. Variables
        /// go into the slave's first virtual PDO of the matching direction and take their bit size
        /// from a data type found by name in GetDataTypes.
        /// </summary>
        private bool ParseTypeSpecificParameters(EcEniSlave slave, Slave slaveNode)
        {
            if (!EcBaseDefaultSettings.EnableXmlSlaveSupport)
                return true;

            if (!slave.XmlSlaveData.IsSupported)
                return true;

            // Called once before any entry is read, and again after each write below.
            slave.Device.VerifyUpdateDependencies(false);

            var i = 0;
            if (slaveNode.TypeSpecific.Settings.Count > 0)
            {
                foreach (var entry in slaveNode.TypeSpecific.Settings)
                {
                    string entryName;
                    if (!ReadValue(slaveNode, entry, "TypeSpecific/Settings", "Name", false, out entryName))
                        return false;

                    string subEntryName;
                    if (!ReadValue(slaveNode, entry, "TypeSpecific/Settings", "SubName", false, out subEntryName))
                        return false;

                    string value;
                    if (!ReadValue(slaveNode, entry, "TypeSpecific/Settings", "Value", false, out value))
                        return false;

                    // Name and SubName comparisons are exact and case-sensitive, and any missing
                    // match aborts.
                    var outerEntry = slave.XmlSlaveData.Entries.FirstOrDefault(e => e.Name.Equals(entryName));
                    if (outerEntry == null)
                    {
                        LogError(String.Format("Slave PhysAddr={0}: Name of type specific setting not found TypeSpecific/Settings[{1}]", slave.Address, i));
                        return false;
                    }

                    var subEntry = outerEntry.SubEntries.FirstOrDefault(e => e.Name.Equals(subEntryName));
                    if (subEntry == null)
                    {
                        LogError(String.Format("Slave PhysAddr={0}: SubName of type specific setting not found TypeSpecific/Settings[{1}]", slave.Address, i));
                        return false;
                    }

                    slave.XmlSlaveData.Write(subEntry, value);
                    slave.Device.VerifyUpdateDependencies(false);

                    ++i;
                }
            }

            i = 0;
            // The first input PDO with Virtual set to true; if the slave has none, all Inputs
            // entries are ignored without a message.
            var pdoInput = slave.PdosData.Pdos.FirstOrDefault(p => !p.IsOutput && p.Virtual.HasValue && p.Virtual.Value);
            if (null != pdoInput)
            {
                foreach (var entry in slaveNode.TypeSpecific.Inputs)
                {
                    string name;
                    if (!ReadValue(slaveNode, entry, "TypeSpecific/Inputs", "Name", false, out name))
                        return false;

                    string type;
                    if (!ReadValue(slaveNode, entry, "TypeSpecific/Inputs", "Type", false, out type))
                        return false;

                    EcEniSlaveCoe.OdDataType dataType = null;
                    var dataTypes = slave.XmlSlaveData.GetDataTypes();
                    foreach (var d in dataTypes)
                    {
                        if (d.Name.Equals(type))
                        {
                            dataType = d;
                            break;
                        }
                    }

                    if (null == dataType)
                    {
                        LogError(String.Format("Slave PhysAddr={0}: Type specific data type not found TypeSpecific/Inputs[{1}]", slave.Address, i));
                        return false;
                    }

                    // Looked up again by the virtual PDO's index among input PDOs; if it is not
                    // found, the entry is skipped and i is not advanced, so later error indices
                    // count only added variables.
                    var pdo = slave.PdosData.Pdos.FirstOrDefault(p => !p.IsOutput && p.Index == pdoInput.Index);
                    if (pdo != null)
                    {
                        slave.VariablesData.AddVariable(pdo, name, dataType.Name, dataType.BitSize);
                        slave.Device.VerifyUpdateDependencies(false);
                        ++i;
                    }
                }
            }

            i = 0;
            // Mirrors the input branch for output PDOs; the data type lookup uses FirstOrDefault
            // in place of the explicit loop, with the same result.
            var pdoOutput = slave.PdosData.Pdos.FirstOrDefault(p => p.IsOutput && p.Virtual.HasValue && p.Virtual.Value);
            if (null != pdoOutput)
            {
                foreach (var entry in slaveNode.TypeSpecific.Outputs)
                {
                    string name;
                    if (!ReadValue(slaveNode, entry, "TypeSpecific/Outputs", "Name", false, out name))
                        return false;

                    string type;
                    if (!ReadValue(slaveNode, entry, "TypeSpecific/Outputs", "Type", false, out type))
                        return false;

                    EcEniSlaveCoe.OdDataType dataType = slave.XmlSlaveData.GetDataTypes().FirstOrDefault(d => d.Name.Equals(type));
                    if (null == dataType)
                    {
                        LogError(String.Format("Slave PhysAddr={0}: Type specific data type not found TypeSpecific/Outputs[{1}]", slave.Address, i));
                        return false;
                    }

                    var pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.IsOutput && p.Index == pdoOutput.Index);
                    if (pdo != null)
                    {
                        slave.VariablesData.AddVariable(pdo, name, dataType.Name, dataType.BitSize);
                        slave.Device.VerifyUpdateDependencies(false);
                        ++i;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fetches an attribute from an entry's string dictionary. When the key is absent it leaves
        /// val null and returns false, logging only for required attributes. Callers therefore
        /// treat false from an optional read as keeping the default.
        /// </summary>
        private static bool ReadValue(Slave slave, Dictionary<string, string> dictionary, string path, string name, bool optional, out string val)
        {
            val = null;

            if (!dictionary.ContainsKey(name))
            {
                if (!optional)
                {
                    LogError(String.Format("Slave PhysAddr={0}: Attribute not found [{1}][{2}]@{3}", slave.StationAddress, path, DictionaryIndexOf(dictionary, name), name));
                }
                return false;
            }

            val = dictionary[name];
            return true;
        }

        /// <summary>
        /// Reads the attribute as text, then parses it with ParseHexInt. A result equal to
        /// UInt32.MaxValue counts as a format error, so accepted values range from 0 to 0xFFFFFFFE.
        /// optional suppresses the log message but not the false result. val is 0 when the
        /// attribute is missing and UInt32.MaxValue when it is rejected.
        /// </summary>
        private static bool ReadValueAsHexInt(Slave slave, Dictionary<string, string> dictionary, string path, string name, bool optional, out uint val)
        {
            val = 0;

            string str;
            if (!ReadValue(slave, dictionary, path, name, optional, out str))
                return false;

            val = ParseHexInt(str);
            if (val >= UInt32.MaxValue)
            {
                if (!optional)
                {
                    LogError(String.Format("Slave PhysAddr={0}: Wrong format for attribute [{1}][{2}]@{3}", slave.StationAddress, path, DictionaryIndexOf(dictionary, name), name));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true whenever the attribute exists, whatever text it holds; ParseBoolean
        /// converts the text, so this helper never reports a format error.
        /// </summary>
        private static bool ReadValueAsBoolean(Slave slave, Dictionary<string, string> dictionary, string path, string name, bool optional, out bool val)
        {
            val = false;

            string str;
            if (!ReadValue(slave, dictionary, path, name, optional, out str))
                return false;

            val = ParseBoolean(str);
            return true;
        }

        /// <summary>
        /// Zero-based position of name in the dictionary's enumeration order, used only to label
        /// log messages; returns 0 when the key is absent, the same as for the first key.
        /// </summary>
        private static int DictionaryIndexOf(Dictionary<string, string> dictionary, string name)
        {
            var i = 0;
            foreach (var pair in dictionary)
            {
                if (pair.Key.Equals(name))
                    return i;
                ++i;
            }
            return 0;
        }

        /// <summary>
        /// Copies the master settings onto EniFile's existing device and returns it. With no master
        /// node, the device is returned as is and SettingsUpdate is not called. Name and
        /// CycleTimeUs are always copied; the DC fields only when DcInfo is present.
        /// </summary>
        private EcEniDevice CreateDevice(EcEniFile eniFile, Device masterNode)
        {
            var device = eniFile.Device;

            if (null == masterNode)
                return device;

            device.Name = masterNode.Name;
            device.SettingsData.CycleTimeUs = masterNode.CycleTimeUs;

            if (null != masterNode.DcInfo)
            {
                // A null or empty DcMode keeps the current mode; "BusShift" and "MasterShift" must
                // match exactly, and any other text only logs a warning and keeps the current
                // mode.
                if (!String.IsNullOrEmpty(masterNode.DcInfo.DcMode))
                {
                    if (masterNode.DcInfo.DcMode.Equals("BusShift"))
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.Busshift;
                    else if (masterNode.DcInfo.DcMode.Equals("MasterShift"))
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.Mastershift;
                    else
                    {
                        Logger.LogWarn("Wrong format for attribute Master/Dc@Mode. Using default mode");
                    }
                }

                // These three flags are copied whenever DcInfo exists, even if DcMode was
                // rejected.
                device.SettingsData.SyncWindowMonitoring = masterNode.DcInfo.SyncWindowMonitoring;
                device.SettingsData.SystemTime64Bit = masterNode.DcInfo.SystemTime64Bit;
                device.SettingsData.ContinuousRunTimeMeasuring = masterNode.DcInfo.ContinuousRunTimeMeasuring;
            }

            // All changes made to SettingsData are handed back through SettingsUpdate in one call.
            device.SettingsUpdate(device.SettingsData);
            return device;
        }

        /// <summary>
        /// These static helpers log through LogManager.GlobalLogger, while the Parse* methods
        /// mostly use the instance Logger; both prefix slave messages with the station address.
        /// </summary>
        private static void LogSlaveError(EcEniSlave slave, string errStr)
        {
            LogManager.GlobalLogger.LogError(String.Format("Slave PhysAddr={0}: {1}", slave.Address, errStr));
        }

        /// <summary>
        /// attr only picks the word printed before tagname; the callers here use the default false.
        /// </summary>
        private static void LogSlaveWrongTagFormat(EcEniSlave slave, string tagname, bool attr = false)
        {
            LogManager.GlobalLogger.LogError(String.Format("Slave PhysAddr={0}: Wrong format for tag {1} {2}", slave.Address, attr ? "attribute" : "tag", tagname));
        }

        public static void LogError(string message)
        {
            LogManager.GlobalLogger.LogError(message);
        }

        public static void LogWarn(string message)
        {
            LogManager.GlobalLogger.LogWarn(message);
        }

        /// <summary>
        /// Thin wrappers over EcBaseXMLUtility; ParseHexInt and ParseUint pass null for the two
        /// extra arguments, and ReadValueAsHexInt relies on ParseHexInt for every numeric
        /// attribute.
        /// </summary>
        public static uint ParseHexInt(string str)
        {
            return EcBaseXMLUtility.ParseHexInt(str, null, null);
        }

        public static uint ParseUint(string str)
        {
            return EcBaseXMLUtility.ParseUint(str, null, null);
        }

        public static bool ParseBoolean(string str)
        {
            return EcBaseXMLUtility.ParseBoolean(str);
        }

        /// <summary>
        /// Passes the path straight through to the EcBaseXMLUtility method of the same name.
        /// </summary>
        public static string FixPlatformPath(string path)
        {
            return EcBaseXMLUtility.FixPlatformPath(path);
        }
    }
}
