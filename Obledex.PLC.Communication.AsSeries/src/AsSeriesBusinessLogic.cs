using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Communication.Protocol;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Communication.Protocol.Modbus;
using Obledex.PLC.Common.Communication.Protocol.IO_Link;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.Communication;
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.Language;
using Obledex.PLC.Common.Interface.Communication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Obledex.PLC.Define.Enum.Communication;

namespace Obledex.PLC.Communication.AsSeries
{
    /// <summary>
    /// Shared connect, scan, upload, download and diagnostics flow for the controller family.
    /// Series-specific subclasses supply the abstract members. Public calls open the link when
    /// needed. While IsKeepCommunication is true, the nested helpers leave the link open for the
    /// outer call to close.
    /// </summary>
    public abstract class AsSeriesBusinessLogic
    {
        /// <summary>
        /// When true, helper calls skip their own Close so a multi-step operation keeps one link.
        /// Every failure path resets it through CommunicationFailedOrCancelled.
        /// </summary>
        public bool IsKeepCommunication { get; set; } = false;
        /// <summary>
        /// Set only when the user answers a confirmation dialog with a refusal. Callers use it to
        /// swap the generic error for a cancel message.
        /// </summary>
        public bool IsCancelled { get; set; } = false;
        /// <summary>
        /// Filled by CommunicationFailedOrCancelled and by a few direct assignments such as the
        /// cancel and mismatch texts. Nothing clears it when a new call starts, so after a true
        /// result it may still hold an older failure. Read it only after a false result.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = string.Empty;

        /// <summary>
        /// The upper-case members are aliases that share the numeric values of the first three
        /// members and As524cVariant, so Create reaches them through the same case labels. Only
        /// MsgPort has a value of its own, and Create builds the As300 series for it.
        /// </summary>
        public enum BusinessLogicType
        {
            As300,
            As200,
            As100,
            As524cVariant,
            MsgPort,
            AS300_VARIANT = As300,
            AS200_VARIANT = As200,
            AS100_VARIANT = As100,
            AS524c = As524cVariant
        }

        private enum LogType
        {
            ERROR_LOG,
            DOWNLOAD_LOG,
            PLC_STATUS_LOG,
        }

        /// <summary>
        /// Scan slot records are 24 bytes: the 20 upload bytes plus a 2-byte module status and a
        /// 2-byte module error code.
        /// </summary>
        public static readonly int SLOT_CONFIG_DATA_LENGTH_FOR_SCAN = 24;
        /// <summary>
        /// Upload and download slot record is 20 bytes: id 2, version 4, X/Y start and length 4,
        /// D-in 3, D-out 3, two buffer starts 4.
        /// </summary>
        public static readonly int SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD = 20;
        /// <summary>
        /// At most 9 CPU-rack modules are read per request. The slot loops also use the literal 9,
        /// so change both together.
        /// </summary>
        public static readonly int MAX_READ_MODULE_COUNT = 9;
        public static readonly int MAX_READ_PARAMETER_WORD_COUNT = 121;
        public static readonly int MAX_READ_DATA_EXCHANGE_COUNT = 4;

        public static readonly int MAX_WRITE_MODULE_COUNT = 9;
        public static readonly int MAX_WRITE_PARAMETER_WORD_COUNT = 118;
        public static readonly int MAX_WRITE_DATA_EXCHANGE_COUNT = 4;

        public static readonly int MAX_WRITE_RAW_DATA_LENGTH = 236;
        public static readonly int MAX_READ_RAW_DATA_LENGTH = 243;


        /// <summary>
        /// Counted in words despite the trailing note. A Modbus item is 48 bytes:
        /// 2+2+8+4+2+1+1+4*4+6*2.
        /// </summary>
        public static readonly int MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH = 24;// bytes
        /// <summary>
        /// The Modbus TCP item adds a 4-byte remote IP: 52 bytes, which is 26 words.
        /// </summary>
        public static readonly int MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH = 26;// bytes
        /// <summary>
        /// Trailer after the last item: op mode 1 byte, reserved or auto-scan 1 byte, checksum 2
        /// bytes. That is 4 bytes, or 2 words.
        /// </summary>
        public static readonly int DATA_EXCHANGE_LAST_DATA_WORD_LENGTH = 2;// 2 bytes

        /// <summary>
        /// One error-log record is 6 words, which is 12 bytes. The byte offsets below step by this
        /// times 2.
        /// </summary>
        public static readonly int ERROR_LOG_WORD_LENGTH = 6;
        /// <summary>
        /// One forced coil is 5 bytes: a 4-byte address and a 1-byte status.
        /// </summary>
        public static readonly int FORCE_COIL_DATA_LENGTH = 5;

        /// <summary>
        /// Used three ways below. HwDownload resends a busy data-exchange write until the counter
        /// passes this value, which allows six sends in all. PostHwDownload hands at most this many
        /// 0xC222 replies to HandleResponseBlockException. GetAccessCode counts failed requests
        /// against it.
        /// </summary>
        public static readonly int MAX_RETRY_COUNT = 5;
        public static readonly int MAX_MODULE_QUANTITY_ON_CPU_GROUP = 32;

        /// <summary>
        /// In milliseconds: the flash-write wait gives up after 120 s.
        /// </summary>
        public static readonly int QUERY_RESTORE_QUANTITY_MAX_OPERATION_PERIOD = 120000;
        /// <summary>
        /// Pause between polls in QueryWriteToFlashProgress. With the 120 s limit this gives at
        /// most about 240 polls, and fewer when each request takes noticeable time.
        /// </summary>
        public static readonly int QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND = 500;

        /// <summary>
        /// CPU firmware at or above this value takes part in tag upload and download.
        /// </summary>
        public static readonly int PLC_Support_TAG_FW_VERSION = 0x1070;


        /// <summary>
        /// The single link and packet-factory set used by every method here and by the subclasses.
        /// Each factory keeps the parameters of its last Set call and the ResponseBlock of its last
        /// Unpack. A Set, Pack, SendAndReceive and Unpack sequence must therefore finish, and its
        /// ResponseBlock be read, before the next request on the same factory overwrites them.
        /// </summary>
        protected internal readonly global::Obledex.PLC.Common.Communication.Communication _communication;

        // CheckDeviceAndGetData
        public abstract bool GetSystemData(short slaveID, out AsSystemData asSystemData);
        /// <summary>
        /// Called only when AsSeriesInfo.IsNeedToCompareLabelName is set. The returned text is
        /// trimmed before it is compared with the project's label.
        /// </summary>
        public abstract bool GetLabelName(short slaveID, ParamLabelName asStructure, out string labelName);

        // Scan
        public abstract bool GetFunctionCardInfo(short slaveID, int BID, int SID, out AsStructureScanFunctionCard asStructureScanFunctionCard);
        public abstract bool GetModuleInformation(short slaveID, int BID, int SID, out AsStructureVersionInfo asModuleInfo);

        // Upload
        protected abstract bool GetRemoteIoConfigurationWay(short slaveId, out ushort configurationWay);
        /// <summary>
        /// Called by Upload after the rack and slot layout has been read. Upload then reads
        /// CpuSlotInfo.DataExchangeList without a null check, so the implementation is what creates
        /// CpuSlotInfo.
        /// </summary>
        protected abstract bool UploadCpuParameters(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled);
        /// <summary>
        /// Called first in HwDownload with the access code that PreHwDownload obtained. The same
        /// reference object then goes to DownloadCpuDataExchangeList and PostHwDownload, so a code
        /// replaced by one step is seen by the next.
        /// </summary>
        protected abstract bool DownloadCpuParameters(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled);

        protected abstract bool UploadCpuDataExchangeList(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled);
        protected abstract bool DownloadCpuDataExchangeList(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled);

        /// <summary>
        /// The returned array is stored as ModuleEnable.ModuleConfigurationEnable. PreHwDownload
        /// writes the same ModuleEnable object back through
        /// DownloadModuleEnablesOfIoAllocationSetting.
        /// </summary>
        protected abstract bool UploadModuleEnablesOfIoAllocationSetting(short slaveId, out bool[] enables);
        /// <summary>
        /// Called by Upload only for a CPU that is not a simulator and has firmware at or above
        /// PLC_Support_TAG_FW_VERSION. The bytes become TagRawData.TotalTagRawData, which
        /// DownloadTagRawData later sends back.
        /// </summary>
        protected abstract bool UploadTagRawData(short slaveId, out byte[] tagRawData, ReferenceBool isTaskCanceled);

        // Download
        protected abstract bool DownloadModuleEnablesOfIoAllocationSetting(short slaveId, AsSeriesModuleEnable moduleEnable);
        /// <summary>
        /// Receives the access code taken in PreHwDownload just before module enables are written.
        /// PreHwDownload calls it only for real CPUs at or above the tag firmware version.
        /// </summary>
        protected abstract bool DownloadTagRawData(short slaveId, ReferenceInt accessCode, byte[] tagRawData, ReferenceBool isTaskCanceled);

        // Scan function card / RTU working mode
        protected abstract bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> ProgressNotify);
        protected abstract bool ScanRtuWorkingMode(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> ProgressNotify);

        /// <summary>
        /// Fixed data-exchange layout for CPU-rack modules that host a function-card box. Two
        /// Modbus cards with 32 connections each, at word 0x1000 and 0x2000. Upload reads these
        /// instead of asking the module.
        /// </summary>
        public static IEnumerable<(ushort configurationNumber, string productName, ProjectFile.V0003.ProtocolType protocolType, string connects, string beginWordAddress)> GetAs00scmDataExchangeList()
        {
            // A new list is built on each call, so a caller can keep or change the result without
            // affecting later calls. Upload converts the connection count with Convert.ToUInt16
            // and the address with base 16, which turns "32" into 32 and "0x1000" into 4096.
            return new List<(ushort, string, ProjectFile.V0003.ProtocolType, string, string)>()
            {
                (0, "FunctionCard1", ProjectFile.V0003.ProtocolType.Modbus, "32", "0x1000"),
                (1, "FunctionCard2", ProjectFile.V0003.ProtocolType.Modbus, "32", "0x2000")
            };
        }

        /// <summary>
        /// Maps the enum to a concrete series. Any unlisted value throws instead of returning null.
        /// </summary>
        public static AsSeriesBusinessLogic Create(BusinessLogicType businessLogicType, IConnector connector)
        {
            // Because the aliases share values, AS300_VARIANT lands on the As300 case and AS524c
            // on the As524cVariant case without being listed.
            switch (businessLogicType)
            {
                case BusinessLogicType.As300:
                case BusinessLogicType.MsgPort:
                    return new As300Series(connector);
                case BusinessLogicType.As200:
                    return new As200Series(connector);
                case BusinessLogicType.As100:
                    return new As100Series(connector);
                case BusinessLogicType.As524cVariant:
                    return new As524cVariant(connector);
                default:
                    throw new ArgumentOutOfRangeException(nameof(businessLogicType));
            }
        }

        /// <summary>
        /// Only Create and subclasses can construct an instance. The connector is wrapped but not
        /// opened, and each public operation opens the link on first use.
        /// </summary>
        protected AsSeriesBusinessLogic(IConnector connector)
        {
            _communication = new global::Obledex.PLC.Common.Communication.Communication(connector);
        }

        /// <summary>
        /// Closes the link without touching IsKeepCommunication. If the flag was left true, a later
        /// helper may still skip its own Close.
        /// </summary>
        public void CloseCommunication()
        {
            _communication.Close();
        }

        /// <summary>
        /// Connects, checks the CPU code, reads system data, then asks the user to confirm an older
        /// firmware or a different label name. Returns false on refusal with IsCancelled set.
        /// Closes the link only when IsKeepCommunication is false.
        /// </summary>
        public bool CheckDeviceAndGetData(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, ref AsSeriesInfo asSeriesInfo, bool compareControllerFwAndDdfVersion)
        {
            // Reset first, so a refusal from an earlier call cannot make the callers' IsCancelled
            // checks report a cancel for this call's failure.
            IsCancelled = false;

            try
            {
                // Opens the link without setting IsKeepCommunication, so a standalone call closes
                // it again at the end. Scan, Upload and the download phases set the flag before
                // they call in.
                if (!_communication.IsConnected())
                    _communication.Open();

                // Every false path of CheckMachineCode has already recorded a message, closed the
                // link and cleared IsKeepCommunication, so this method only passes the result on.
                if (!CheckMachineCode(slaveID, asStructure))
                    return false;

                // A false result is returned as it is. The message and the link state are whatever
                // the subclass implementation left.
                if (!GetSystemData(slaveID, out AsSystemData asSystemData))
                    return false;

                // Stored before either confirmation dialog, so the caller's info object holds the
                // controller's system data even when the user refuses afterwards. PreHwDownload
                // relies on it for its simulator, run-state and tag-version checks.
                asSeriesInfo.AsSystemData = asSystemData;

                // True when the project DDF version is newer than the CPU firmware, meaning the
                // controller runs older firmware than the project expects.
                bool isControllerFwVersionApprovable = (ushort)DataConvert.GetDdfVersionFromString(asStructure.CurrentDdfVersion) > asSeriesInfo.AsSystemData.CPUModuleVer;
                // For example, if the project version parses to 0x1080 and CPUModuleVer is 0x1070,
                // the flag is true and the user is asked. Equal versions or a newer CPU skip the
                // dialog, and so does a false compareControllerFwAndDdfVersion.
                if (compareControllerFwAndDdfVersion && isControllerFwVersionApprovable)
                {
                    // Only an explicit No counts as a refusal here, and any other dialog result
                    // lets the check go on. The message shows the CPU version converted from its
                    // last two bytes.
                    if (MyRestrictMessageBox.ShowDialog(string.Format(Language.AsFirmwareOldConfirm, DataConvert.GetDdfVersionFromLast2Bytes(asSeriesInfo.AsSystemData.CPUModuleVer)), global::Obledex.PLC.Language.Common.Confirm,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        IsCancelled = true;
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                }

                // Read from the project structure. Because the empty test comes first, it fails
                // even when IsNeedToCompareLabelName is false, and that path does not set
                // IsCancelled.
                string productLabelName = asStructure.ConfiguredCpuLabelName;
                // A project without a CPU label name is rejected before any label comparison.
                if (string.IsNullOrEmpty(productLabelName))
                    return CommunicationFailedOrCancelled(Language.LabelNameEmpty);

                if (asSeriesInfo.IsNeedToCompareLabelName)
                {
                    string labelName = string.Empty;
                    // A false result is returned without a message of this method's own. The link
                    // and LastErrorMessage stay as GetLabelName left them.
                    if (!GetLabelName(slaveID, asStructure.AsStructureGetLabelName, out labelName))
                        return false;
                    // Only the controller's label is trimmed. The project label is compared as
                    // stored, so trailing spaces in the project make the names differ. The trimmed
                    // label is kept in the info object for the caller.
                    asSeriesInfo.LabelName = labelName.Trim();
                    // An empty label on the controller counts as a match. Only a non-empty,
                    // different label asks the user.
                    if (!string.IsNullOrEmpty(asSeriesInfo.LabelName) && asSeriesInfo.LabelName != productLabelName)
                    {
                        // Unlike the firmware prompt, any result other than Yes is treated as a
                        // refusal here.
                        if (MyRestrictMessageBox.ShowDialog(Language.LabelNameDifferentConfirm, global::Obledex.PLC.Language.Common.Confirm,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                        {
                            IsCancelled = true;
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Catches anything thrown by the link, the packet factories, the subclass calls or
                // the dialogs, and reports it with the exception message through the shared
                // failure path.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // When the flag is set, the outer operation keeps the link and is the one that closes
            // it.
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Compares the controller's machine code with the project's hex CpuCode. A simulator must
        /// match the simulator mapped from that code. A real CPU must match the code exactly.
        /// </summary>
        public bool CheckMachineCode(short slaveID, AsStructureGetDeviceDataAndCheck asStructure)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();
                // GetMachineCode closes the link on success when IsKeepCommunication is false. Its
                // failures have already gone through CommunicationFailedOrCancelled.
                if (!GetMachineCode(slaveID, out ushort machineCode))
                    return false;

                // CpuCode is parsed as hex, so "1A2B" becomes 0x1A2B. A non-hex string throws and
                // is reported through the catch.
                ushort code = ushort.Parse(asStructure.CpuCode, System.Globalization.NumberStyles.HexNumber);

                // The branch is chosen by the code the controller reports, not by the project
                // code. A simulator answering for a real-CPU project is therefore checked through
                // the simulator mapping.
                if (MappingTable.Simulators.IsSimulator(machineCode))
                {
                    // Maps the project's CPU code to the simulator expected for it. In the message
                    // both values are shown through GetDisplayName, the expected one first.
                    Obledex.PLC.Define.Enum.Simulator referCode = MappingTable.Simulators.GetCorrespondingSimulator(code);
                    Obledex.PLC.Define.Enum.Simulator deviceCode = (Obledex.PLC.Define.Enum.Simulator)machineCode;
                    if (referCode != deviceCode)
                    {
                        string msgErr = string.Format(Language.SimulatorError, referCode.GetDisplayName(), deviceCode.GetDisplayName());
                        return CommunicationFailedOrCancelled(msgErr);
                    }
                }
                else
                {
                    // A real CPU must report exactly the parsed project code. For example, project
                    // "1A2B" accepts only machine code 0x1A2B.
                    if (machineCode != code)
                    {
                        // The project's product name and the name read from the controller fill
                        // the CpuIncorrect message in that order.
                        string productInfoName = asStructure.ProductInfoName;
                        // The product name is used only in the error text. Its success flag is not
                        // checked.
                        GetProductName(slaveID, out string productName);
                        // If reading the name fails, GetProductName has already closed the link
                        // and productName is still empty, so the message shows an empty controller
                        // name. The CpuIncorrect text then replaces the read error.
                        string msgErr = string.Format(Language.CpuIncorrect, productInfoName, productName);
                        return CommunicationFailedOrCancelled(msgErr);
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        // System Data (MPU + Remote I/O)
        public bool Scan(short slaveID, AsStructureScan asStructure, Action<int> ProgressNotify, out AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            // Reads the controller's actual hardware in stages, reporting progress 5 to 30 before
            // the subclass scans. The stages are: module counts, the 24-byte slot records with
            // status and error, each slot's configuration words, and the I/O table checksum and
            // quantity. It then marks function-card slots and reads their card types. The out
            // value is created first, so on an early return the caller gets a partly filled object
            // and never an unassigned one.
            asSeriesScanInfo = new AsSeriesInfo();

            try
            {
                // Keep the link open only when this call opened it, so the nested checks do not
                // close it mid-scan.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                // The device check runs on the same link. When Scan opened the link, the flag set
                // above stops the check from closing it.
                if (!CheckDeviceAndGetData(slaveID, asStructure, ref asSeriesScanInfo, compareControllerFwAndDdfVersion))
                {
                    // Only a dialog refusal sets IsCancelled. Other failures keep the message that
                    // the nested call recorded.
                    if (IsCancelled)
                        LastErrorMessage = Language.Cancel;
                    return false;
                }
                // The cancel flag is tested between stages only, so a stage already under way runs
                // to its end before the cancel is seen.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(5);

                // 4252 Functional Code
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0000(slaveID);
                // Pack(null, 0) sends a request with no payload, and everything it carries comes
                // from the preceding Set call. Each request below that has nothing to write uses
                // the same pattern.
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                // An empty receive buffer and a reply that fails to unpack are handled the same
                // way: the factory's last error becomes LastErrorMessage and the link is closed.
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // MPU Module Amount
                asSeriesScanInfo.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;

                // Remote I/O Module Amount
                if (asSeriesScanInfo.RackInfoList == null)
                    asSeriesScanInfo.RackInfoList = new List<AsSeriesRackInfo>();
                // Rack BID 1 is the CPU rack and is always added, even with zero modules. Remote
                // racks follow from BID 2.
                AsSeriesRackInfo rackInfoBid1 = new AsSeriesRackInfo(1, asSeriesScanInfo.MpuModuleAmount);
                // The CPU rack is always index 0 of RackInfoList. The later loops rely on this
                // when they test rackInfoIndex == 0, and Upload and HwDownload take
                // RackInfoList[0] as the CPU rack.
                asSeriesScanInfo.RackInfoList.Add(rackInfoBid1);

                // Each response byte is the module count of one remote rack. Index i maps to BID
                // i+2, and racks with count 0 get no entry.
                int bidCount = _communication.AsPacketFactory.ResponseBlock.Data.Length;
                // RemoteModuleAmount keeps every count, zeros included. Its length therefore
                // equals the reply length, and PreHwDownload can send it back unchanged. For
                // example, Data {0, 3, 0, 2} adds BID 3 with 3 modules and BID 5 with 2 modules
                // after BID 1.
                asSeriesScanInfo.RemoteModuleAmount = new byte[bidCount];
                for (int i = 0; i < bidCount; i++)
                {
                    asSeriesScanInfo.RemoteModuleAmount[i] = _communication.AsPacketFactory.ResponseBlock.Data[i];
                    if (asSeriesScanInfo.RemoteModuleAmount[i] > 0)
                    {
                        AsSeriesRackInfo rackInfo = new AsSeriesRackInfo(i + 2, asSeriesScanInfo.RemoteModuleAmount[i]);
                        asSeriesScanInfo.RackInfoList.Add(rackInfo);
                    }
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(10);

                // 4252 Functional Code
                for (int rackInfoIndex = 0; rackInfoIndex < asSeriesScanInfo.RackInfoList.Count; rackInfoIndex++)
                {
                    // A CPU rack with no modules needs no slot request.
                    if (rackInfoIndex == 0 && asSeriesScanInfo.MpuModuleAmount == 0)
                        continue;

                    // Remote racks take one request each, and the CPU rack is split into requests
                    // of up to MAX_READ_MODULE_COUNT slots. For example, 20 CPU modules give (20 +
                    // 8) / 9 = 3 requests.
                    int readModuleTimes = 1;
                    if (rackInfoIndex == 0)
                        readModuleTimes = (asSeriesScanInfo.MpuModuleAmount + MAX_READ_MODULE_COUNT - 1) / MAX_READ_MODULE_COUNT;
                    for (int readModuleTime = 0; readModuleTime < readModuleTimes; readModuleTime++)
                    {
                        // CPU-rack numbering starts at slot 1 because slot 0 is the CPU itself.
                        // Remote racks start at slot 0.
                        int slotIndex = 0;
                        // Remote racks are read in one request from slot 0 with their full module
                        // count.
                        int moduleAmount = asSeriesScanInfo.RackInfoList[rackInfoIndex].ModuleAmount;
                        if (rackInfoIndex == 0)
                        {
                            // For 20 modules the three requests begin at slots 1, 10 and 19. The
                            // last one asks for 20 - 2 * 9 = 2 modules, and the earlier ones ask
                            // for 9.
                            slotIndex = (readModuleTime * MAX_READ_MODULE_COUNT) + 1;
                            if (readModuleTime == readModuleTimes - 1)
                                moduleAmount = asSeriesScanInfo.RackInfoList[rackInfoIndex].ModuleAmount - (readModuleTime * 9);    // 0: MPU
                            else
                                moduleAmount = 9;   // 0: MPU
                        }
                        int bid = asSeriesScanInfo.RackInfoList[rackInfoIndex].BID;
                        // Asks for moduleAmount consecutive slot records of one rack, starting at
                        // slotIndex.
                        _communication.AsPacketFactory.Set4252FuncParamsAreaCode0001(slaveID, bid, slotIndex, moduleAmount);
                        pack = _communication.AsPacketFactory.Pack(null, 0);
                        receive = _communication.SendAndReceive(pack);
                        if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                        // The power module id is rewritten by each chunk of the same rack, so the
                        // value from the last reply is kept.
                        asSeriesScanInfo.RackInfoList[rackInfoIndex].PowerModuleId = _communication.AsPacketFactory.ResponseBlock.PowerModuleID;
                        // Created once per rack, so the chunks append to one list and the SIDs
                        // rise in request order. Racks that are never read keep a null list.
                        if (asSeriesScanInfo.RackInfoList[rackInfoIndex].SlotInfoList == null)
                        {
                            asSeriesScanInfo.RackInfoList[rackInfoIndex].SlotInfoList = new List<AsSeriesSlotInfo>();
                        }
                        for (int slotInfoPackageIndex = 0; slotInfoPackageIndex < moduleAmount; slotInfoPackageIndex++)
                        {
                            AsSeriesSlotInfo asSeriesSlotInfo = new AsSeriesSlotInfo();
                            // The SID comes from the request start plus the record's position, so
                            // the second record of the chunk starting at 10 gets SID 11. The byte
                            // cast wraps values above 255.
                            asSeriesSlotInfo.SID = (byte)((slotIndex) + slotInfoPackageIndex);

                            byte[] bufferbuff = new byte[SLOT_CONFIG_DATA_LENGTH_FOR_SCAN];
                            // Records sit back to back in the response, so record n starts at
                            // n*24.
                            int buffOrigin = (slotInfoPackageIndex) * SLOT_CONFIG_DATA_LENGTH_FOR_SCAN;
                            // If the reply holds fewer than moduleAmount * 24 bytes, BlockCopy
                            // throws and the catch below ends the scan with that message.
                            Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, buffOrigin, bufferbuff, 0, SLOT_CONFIG_DATA_LENGTH_FOR_SCAN);
                            using (MemoryStream bufferArea = new MemoryStream(bufferbuff))
                            using (BinaryReader binaryReader = new BinaryReader(bufferArea))
                            {
                                if (asSeriesSlotInfo.AsSlotConfigData == null)
                                    asSeriesSlotInfo.AsSlotConfigData = new AsSlotConfigData();
                                // Fields arrive big-endian, so each multi-byte value is
                                // byte-swapped after BinaryReader's little-endian read.
                                asSeriesSlotInfo.AsSlotConfigData.ModuleId = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.Version = binaryReader.ReadUInt32().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.XStartNo = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.XLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.YStartNo = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.YLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.DInStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.DInLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.DOutStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.DOutLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                // The last four bytes of the 24-byte record appear only in scan
                                // replies. Upload's 20-byte records stop after Buffer2DStartNo.
                                asSeriesSlotInfo.AsSlotConfigData.ModuleStatus = binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<ModuleStatus>();
                                asSeriesSlotInfo.AsSlotConfigData.ModuleErrorCode = binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<ModuleErrorCode>();
                                asSeriesScanInfo.RackInfoList[rackInfoIndex].SlotInfoList.Add(asSeriesSlotInfo);
                            }

                        }
                    }
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(15);

                // Second pass: one configuration request per slot found above, in rack order and
                // then SID order.
                for (int rackInfoIndex = 0; rackInfoIndex < asSeriesScanInfo.RackInfoList.Count; rackInfoIndex++)
                {
                    AsSeriesRackInfo rackInfo = asSeriesScanInfo.RackInfoList[rackInfoIndex];
                    // Skips racks with no modules, whose SlotInfoList was never created.
                    if (rackInfo.ModuleAmount > 0)
                    {
                        for (int slotInfoIndex = 0; slotInfoIndex < rackInfo.SlotInfoList.Count; slotInfoIndex++)
                        {
                            AsSeriesSlotInfo slotInfo = rackInfo.SlotInfoList[slotInfoIndex];

                            // 4252 Functional Code
                            _communication.AsPacketFactory.Set4252FuncParamsAreaCode0003(slaveID, rackInfo.BID, slotInfo.SID);
                            pack = _communication.AsPacketFactory.Pack(null, 0);
                            receive = _communication.SendAndReceive(pack);
                            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                            // ConfigDataLength is a word count, and that many big-endian words are
                            // read from the reply. A reply shorter than the count makes ReadUInt16
                            // throw, which the catch reports.
                            slotInfo.ConfigDataLength = _communication.AsPacketFactory.ResponseBlock.ConfigDataLength;
                            // A zero length leaves ConfigData null. Download then sends an empty
                            // payload for that slot.
                            if (slotInfo.ConfigDataLength != 0)
                            {
                                slotInfo.ConfigData = new List<ushort>();
                                using (MemoryStream memoryStream = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                                {
                                    for (int readNo = 0; readNo < slotInfo.ConfigDataLength; readNo++)
                                    {
                                        slotInfo.ConfigData.Add(binaryReader.ReadUInt16().ReverseBytes());
                                    }
                                }
                            }
                            // Stored even when the length is 0. PreHwDownload sends the length and
                            // checksum back unchanged for every slot.
                            slotInfo.ConfigDataChecksum = _communication.AsPacketFactory.ResponseBlock.ConfigDataChecksum;
                        }
                    }
                }

                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(20);

                // 4252 Functional Code
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0002(slaveID);
                pack = _communication.AsPacketFactory.Pack(null, 0);
                receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // These two values go back to the controller in PreHwDownload's 4257 area-2
                // request, which closes the I/O table write.
                asSeriesScanInfo.IOConfigChecksum = _communication.AsPacketFactory.ResponseBlock.IOConfigChecksum;
                asSeriesScanInfo.IOConfigQuantity = _communication.AsPacketFactory.ResponseBlock.IOConfigQuantity;
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(30);

                // Created before the subclass scans run, so ScanFunctionCard and
                // ScanRtuWorkingMode can fill it.
                if (asSeriesScanInfo.CpuSlotInfo == null)
                    asSeriesScanInfo.CpuSlotInfo = new AsSeriesSlotInfo();

                // Any nonzero FunctionCardBoxType marks the CPU slot as able to hold a function
                // card.
                if (asStructure.FunctionCardBoxType != 0)
                    asSeriesScanInfo.CpuSlotInfo.IsSupportFunctionCard = true;
                else
                    asSeriesScanInfo.CpuSlotInfo.IsSupportFunctionCard = false;

                // From here on, progress is reported by the subclass calls through the same
                // callback.
                if (!ScanFunctionCard(slaveID, asSeriesScanInfo, isTaskCanceled, ProgressNotify))
                    return false;

                if (!ScanRtuWorkingMode(slaveID, asSeriesScanInfo, isTaskCanceled, ProgressNotify))
                    return false;

                // Third pass over every rack, remote racks included. Slots whose module id is
                // listed as a function-card box get their installed card types read.
                for (int rackInfoIndex = 0; rackInfoIndex < asSeriesScanInfo.RackInfoList.Count; rackInfoIndex++)
                {
                    AsSeriesRackInfo rackInfo = asSeriesScanInfo.RackInfoList[rackInfoIndex];
                    if (rackInfo.ModuleAmount > 0)
                    {
                        for (int slotInfoIndex = 0; slotInfoIndex < rackInfo.SlotInfoList.Count; slotInfoIndex++)
                        {
                            AsSeriesSlotInfo slotInfo = rackInfo.SlotInfoList[slotInfoIndex];

                            // The module id is matched as a 4-digit uppercase hex string. For
                            // example, 0x00A1 becomes "00A1".
                            var moduleIdStr = slotInfo.AsSlotConfigData.ModuleId.ToString("X4");
                            slotInfo.IsSupportFunctionCard = MapAsSeries.IsModuleIdSupportFunctionCardBox(moduleIdStr);
                            if (slotInfo.IsSupportFunctionCard)
                            {
                                // Reads one word at 0x051b of area 0x0004 of that slot. The first
                                // two reply bytes are decoded below.
                                _communication.AsPacketFactory.Set4254FuncParams(slaveID, rackInfo.BID, slotInfo.SID, 0x0004, 0x051b, 0x0001);
                                pack = _communication.AsPacketFactory.Pack(null, 0);
                                receive = _communication.SendAndReceive(pack);
                                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                                // At least two bytes are needed. A shorter reply throws
                                // IndexOutOfRangeException, and the scan fails through the catch.
                                byte[] datas = _communication.AsPacketFactory.ResponseBlock.Data;

                                // Bits 0-2 give the card-1 type and bits 3-5 the card-2 type. For
                                // example, bytes {0x00, 0x0A} give 0x000A, so card 1 is 2 and card
                                // 2 is 1.
                                ushort functionCardType = (ushort)((datas[0] << 8) | datas[1]);
                                slotInfo.FunctionCard1Type = (ushort)(functionCardType & 0x0007);  // (如果是1 表示有类型一 如果是2 表示有类型二)
                                slotInfo.FunctionCard2Type = (ushort)((functionCardType & 0x0038) >> 3); // (如果是1 表示有类型一 如果是2 表示有类型二)
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the scan through the shared failure path, which also resets
                // IsKeepCommunication.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // On success the link is closed and the flag cleared, whether or not Scan opened the
            // link itself.
            _communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// Reads the stored hardware configuration, CPU parameters, data exchange lists,
        /// function-card settings, module enables and, on newer firmware, tag data. On success the
        /// link is always closed.
        /// </summary>
        public bool Upload(short slaveId, AsStructureUpload asStructure, Action<int> ProgressNotify, out AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled, bool compareCpuFwAndDdfVersion)
        {
            // Reads back the configuration stored in the controller, following Scan's layout with
            // four differences. It uses the 4258 function, reads 20-byte slot records without
            // status, applies the 0x3344 rule to remote racks, and reads function-card exchange
            // lists only from CPU-rack slots. Progress moves from 10 to 95, and the out value
            // exists from this point on.
            asSeriesUploadInfo = new AsSeriesInfo();
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                if (!CheckDeviceAndGetData(slaveId, asStructure, ref asSeriesUploadInfo, compareCpuFwAndDdfVersion))
                {
                    if (IsCancelled)
                        LastErrorMessage = Language.Cancel;
                    return false;
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(10);

                // Read before the layout because its value decides whether the remote rack counts
                // below are used.
                if (!GetRemoteIoConfigurationWay(slaveId, out ushort configurationWay))
                {
                    if (IsCancelled)
                        LastErrorMessage = Language.Cancel;
                    return false;
                }
                asSeriesUploadInfo.ConfigurationWay = configurationWay;

                // 4258 Functional Code
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0000(slaveId);
                // The 4258 area-0 reply has the same shape as Scan's 4252 reply: the CPU-rack
                // count in MpuModuleAmount and one remote count per byte of Data.
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // MPU Module Amount
                asSeriesUploadInfo.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;

                // Remote I/O Module Amount
                if (asSeriesUploadInfo.RackInfoList == null)
                    asSeriesUploadInfo.RackInfoList = new List<AsSeriesRackInfo>();
                AsSeriesRackInfo rackInfoBid1 = new AsSeriesRackInfo(1, asSeriesUploadInfo.MpuModuleAmount);
                asSeriesUploadInfo.RackInfoList.Add(rackInfoBid1);

                int bidCount = _communication.AsPacketFactory.ResponseBlock.Data.Length;
                asSeriesUploadInfo.RemoteModuleAmount = new byte[bidCount];
                for (int i = 0; i < bidCount; i++)
                {
                    // When the configuration way is 0x3344, every remote count is forced to 0.
                    // Only the CPU rack is then uploaded.
                    byte rmtModuleAmount = asSeriesUploadInfo.ConfigurationWay == 0x3344 ? (byte)0 : _communication.AsPacketFactory.ResponseBlock.Data[i];
                    // With configuration way 0x3344 this array still has one entry per reply byte,
                    // but all of them are zero, so PreHwDownload later sends zero counts for every
                    // remote rack.
                    asSeriesUploadInfo.RemoteModuleAmount[i] = rmtModuleAmount;
                    if (asSeriesUploadInfo.RemoteModuleAmount[i] > 0)
                    {
                        AsSeriesRackInfo rackInfo = new AsSeriesRackInfo(i + 2, asSeriesUploadInfo.RemoteModuleAmount[i]);
                        asSeriesUploadInfo.RackInfoList.Add(rackInfo);
                    }
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(20);

                // 4258 Functional Code
                for (int rackInfoIndex = 0; rackInfoIndex < asSeriesUploadInfo.RackInfoList.Count; rackInfoIndex++)
                {
                    // Cancel is checked per rack because each rack may take several requests.
                    if (isTaskCanceled.Value)
                        return CommunicationFailedOrCancelled(Language.Cancel);

                    if (rackInfoIndex == 0 && asSeriesUploadInfo.MpuModuleAmount == 0)
                        continue;

                    // Same chunking as Scan: 20 CPU modules are read as slots 1-9, 10-18 and
                    // 19-20, and remote racks in one request each.
                    int readModuleTimes = 1;
                    if (rackInfoIndex == 0)
                        readModuleTimes = (asSeriesUploadInfo.MpuModuleAmount + MAX_READ_MODULE_COUNT - 1) / MAX_READ_MODULE_COUNT;
                    for (int readModuleTime = 0; readModuleTime < readModuleTimes; readModuleTime++)
                    {
                        int slotIndex = 0;
                        int moduleAmount = asSeriesUploadInfo.RackInfoList[rackInfoIndex].ModuleAmount;
                        if (rackInfoIndex == 0)
                        {
                            slotIndex = (readModuleTime * MAX_READ_MODULE_COUNT) + 1;
                            if (readModuleTime == readModuleTimes - 1)
                                moduleAmount = asSeriesUploadInfo.RackInfoList[rackInfoIndex].ModuleAmount - (readModuleTime * 9);    // 0: MPU
                            else
                                moduleAmount = 9;   // 0: MPU
                        }
                        int bid = asSeriesUploadInfo.RackInfoList[rackInfoIndex].BID;
                        _communication.AsPacketFactory.Set4258FuncParamsAreaCode0001(slaveId, bid, slotIndex, moduleAmount);
                        pack = _communication.AsPacketFactory.Pack(null, 0);
                        receive = _communication.SendAndReceive(pack);
                        if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                        asSeriesUploadInfo.RackInfoList[rackInfoIndex].PowerModuleId = _communication.AsPacketFactory.ResponseBlock.PowerModuleID;
                        if (asSeriesUploadInfo.RackInfoList[rackInfoIndex].SlotInfoList == null)
                        {
                            asSeriesUploadInfo.RackInfoList[rackInfoIndex].SlotInfoList = new List<AsSeriesSlotInfo>();
                        }
                        for (int slotInfoPackageIndex = 0; slotInfoPackageIndex < moduleAmount; slotInfoPackageIndex++)
                        {
                            AsSeriesSlotInfo asSeriesSlotInfo = new AsSeriesSlotInfo();
                            asSeriesSlotInfo.SID = (byte)((slotIndex) + slotInfoPackageIndex);

                            // Upload records are 20 bytes, so record n starts at n * 20. Using the
                            // 24-byte scan size here would misalign every record after the first.
                            byte[] bufferbuff = new byte[SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD];
                            int buffOrigin = (slotInfoPackageIndex) * SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD;
                            Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, buffOrigin, bufferbuff, 0, SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD);
                            using (MemoryStream bufferArea = new MemoryStream(bufferbuff))
                            using (BinaryReader binaryReader = new BinaryReader(bufferArea))
                            {
                                if (asSeriesSlotInfo.AsSlotConfigData == null)
                                    asSeriesSlotInfo.AsSlotConfigData = new AsSlotConfigData();
                                asSeriesSlotInfo.AsSlotConfigData.ModuleId = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.Version = binaryReader.ReadUInt32().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.XStartNo = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.XLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.YStartNo = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.YLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.DInStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.DInLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.DOutStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.DOutLength = binaryReader.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                // Slots are appended in request order. PreHwDownload finds each
                                // SID by value, so it does not depend on this order.
                                asSeriesUploadInfo.RackInfoList[rackInfoIndex].SlotInfoList.Add(asSeriesSlotInfo);
                            }
                        }
                    }
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(50);

                // 4258 Functional Code
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0002(slaveId);
                pack = _communication.AsPacketFactory.Pack(null, 0);
                receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // Sent back by PreHwDownload when it closes the I/O table write.
                asSeriesUploadInfo.IOConfigChecksum = _communication.AsPacketFactory.ResponseBlock.IOConfigChecksum;
                asSeriesUploadInfo.IOConfigQuantity = _communication.AsPacketFactory.ResponseBlock.IOConfigQuantity;
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(55);

                // 4258 Functional Code
                for (int rackInfoIndex = 0; rackInfoIndex < asSeriesUploadInfo.RackInfoList.Count; rackInfoIndex++)
                {
                    AsSeriesRackInfo rackInfo = asSeriesUploadInfo.RackInfoList[rackInfoIndex];
                    if (rackInfo.ModuleAmount > 0)
                    {
                        for (int slotInfoIndex = 0; slotInfoIndex < rackInfo.SlotInfoList.Count; slotInfoIndex++)
                        {
                            AsSeriesSlotInfo slotInfo = rackInfo.SlotInfoList[slotInfoIndex];

                            // 4258 Functional Code
                            _communication.AsPacketFactory.Set4258FuncParamsAreaCode0003(slaveId, rackInfo.BID, slotInfo.SID);
                            pack = _communication.AsPacketFactory.Pack(null, 0);
                            receive = _communication.SendAndReceive(pack);
                            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                            // Same word-count rule as in Scan: a nonzero length reads that many
                            // big-endian words, and zero leaves ConfigData null.
                            slotInfo.ConfigDataLength = _communication.AsPacketFactory.ResponseBlock.ConfigDataLength;
                            if (slotInfo.ConfigDataLength != 0)
                            {
                                slotInfo.ConfigData = new List<ushort>();
                                using (MemoryStream memoryStream = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                                {
                                    for (int readNo = 0; readNo < slotInfo.ConfigDataLength; readNo++)
                                    {
                                        slotInfo.ConfigData.Add(binaryReader.ReadUInt16().ReverseBytes());
                                    }
                                }
                            }
                            slotInfo.ConfigDataChecksum = _communication.AsPacketFactory.ResponseBlock.ConfigDataChecksum;
                        }
                    }
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(60);

                // Subclass step. A false result ends the upload with whatever message and link
                // state the implementation left.
                if (!UploadCpuParameters(slaveId, asStructure, asSeriesUploadInfo, isTaskCanceled))
                    return false;
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(70);

                // UploadCpuParameters is expected to have filled CpuSlotInfo; this line reads it
                // without a null check.
                if (asSeriesUploadInfo.CpuSlotInfo.DataExchangeList == null)
                    asSeriesUploadInfo.CpuSlotInfo.DataExchangeList = new List<AsDataExchange>();

                // Reads the CPU's own exchange lists into CpuSlotInfo.DataExchangeList, which was
                // created just above if it was missing.
                if (!UploadCpuDataExchangeList(slaveId, asStructure, asSeriesUploadInfo, isTaskCanceled))
                    return false;
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(75);

                // 4254 Functional Code
                if ((asSeriesUploadInfo.RackInfoList.Count >= 1) && (asSeriesUploadInfo.MpuModuleAmount >= 0))
                {
                    // Only the CPU rack at index 0 is searched for function-card boxes here, while
                    // Scan checks every rack. Remote function-card slots get no exchange lists
                    // from Upload.
                    AsSeriesRackInfo rackInfo = asSeriesUploadInfo.RackInfoList[0];
                    // Needed because a CPU rack with no modules was skipped earlier and its
                    // SlotInfoList is still null.
                    if (rackInfo.ModuleAmount > 0)
                    {
                        for (int slotInfoIndex = 0; slotInfoIndex < rackInfo.SlotInfoList.Count; slotInfoIndex++)
                        {
                            AsSeriesSlotInfo slotInfo = rackInfo.SlotInfoList[slotInfoIndex];

                            var moduleIdStr = slotInfo.AsSlotConfigData.ModuleId.ToString("X4");
                            slotInfo.IsSupportFunctionCard = MapAsSeries.IsModuleIdSupportFunctionCardBox(moduleIdStr);
                            if (slotInfo.IsSupportFunctionCard)
                            {
                                if (slotInfo.DataExchangeList == null)
                                    slotInfo.DataExchangeList = new List<AsDataExchange>();
                                // Function-card slots take their exchange list from the fixed
                                // table, not from the module. Only the item contents are read from
                                // the device.
                                var Dataexchange00SCM = AsSeriesBusinessLogic.GetAs00scmDataExchangeList();
                                foreach (var as00scmdataExchange in Dataexchange00SCM)
                                {
                                    // Name, protocol, connection count and start address come from
                                    // the fixed table. Only the item contents are read from the
                                    // module.
                                    AsDataExchange asDataExchange = new AsDataExchange();
                                    asDataExchange.Id = (byte)as00scmdataExchange.configurationNumber;
                                    asDataExchange.Name = as00scmdataExchange.productName;
                                    asDataExchange.ProtocolType = as00scmdataExchange.protocolType;
                                    asDataExchange.Connections = Convert.ToUInt16(as00scmdataExchange.connects);
                                    int beginAddress = Convert.ToUInt16(as00scmdataExchange.beginWordAddress, 16);
                                    // Both table entries are Modbus, so here the item size is 24
                                    // words and no remote IP is read. The TCP branches apply only
                                    // if the table holds ModbusTcp entries.
                                    bool isModbusTcp = asDataExchange.ProtocolType == ProjectFile.V0003.ProtocolType.ModbusTcp;
                                    int dataExchangeItemWordLength = isModbusTcp ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                                    if (asDataExchange.DataExchangeItemList == null)
                                        asDataExchange.DataExchangeItemList = new List<AsDataExchangeItem>();

                                    // With 32 connections and 4 items per read, this gives 8
                                    // reads. Modbus read k starts at 0x1000 + k*4*24 words. The
                                    // last read asks for 2 extra words to fetch the trailer.
                                    var readTimes = (asDataExchange.Connections + MAX_READ_DATA_EXCHANGE_COUNT - 1) / MAX_READ_DATA_EXCHANGE_COUNT;
                                    for (int readTime = 0; readTime < readTimes; readTime++)
                                    {
                                        // Item blocks follow each other without gaps. For Modbus
                                        // each read moves 4 * 24 = 96 words, so FunctionCard1
                                        // reads at 0x1000, 0x1060, 0x10C0 and so on up to 0x12A0.
                                        int currentBeginAddress = beginAddress + readTime * MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemWordLength;
                                        int perDataExchangeItemCount = MAX_READ_DATA_EXCHANGE_COUNT;
                                        // A full read asks for 96 words. With 32 connections the
                                        // eighth read still has 4 items and asks for 4 * 24 + 2 =
                                        // 98 words.
                                        int wordCount = MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemWordLength;
                                        if (readTime == readTimes - 1)
                                        {
                                            // Items left for the final read. For example, 10
                                            // connections give 4, 4 and then 2.
                                            perDataExchangeItemCount = asDataExchange.Connections - ((readTime) * MAX_READ_DATA_EXCHANGE_COUNT);
                                            wordCount = (perDataExchangeItemCount * dataExchangeItemWordLength) + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                                        }

                                        _communication.AsPacketFactory.Set4254FuncParams(slaveId, rackInfo.BID, slotInfo.SID, (int)AsAreaCodeWriteType.AreaCode0x0004, currentBeginAddress, wordCount);
                                        pack = _communication.AsPacketFactory.Pack(null, 0);
                                        receive = _communication.SendAndReceive(pack);
                                        if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                                        // This tests the request's word count. Every read here
                                        // asks for at least one item, so it is normally positive.
                                        if (_communication.AsPacketFactory.RequestBlock.WordCount > 0)
                                        {
                                            using (MemoryStream memoryStream = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                                            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                                            {
                                                for (int perIndex = 0; perIndex < perDataExchangeItemCount; perIndex++)
                                                {
                                                    AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem();
                                                    // Fields are read in wire order and byte-swapped
                                                    // from big-endian. Byte arrays such as
                                                    // RemoteDeviceType are kept as they arrive.
                                                    asDataExchangeItem.Enabled = binaryReader.ReadUInt16().ReverseBytes();
                                                    asDataExchangeItem.StationId = binaryReader.ReadUInt16().ReverseBytes();
                                                    if (isModbusTcp)
                                                    {
                                                        // The 4 bytes are kept raw in wire order, without a
                                                        // swap.
                                                        asDataExchangeItem.RemoteIp = binaryReader.ReadBytes(4);
                                                    }
                                                    // The remote IP is present only for Modbus TCP. The
                                                    // following offsets shift by 4 bytes, matching the
                                                    // 26-word item size.
                                                    asDataExchangeItem.RemoteDeviceType = binaryReader.ReadBytes(8);
                                                    asDataExchangeItem.RemoteDeviceFirmwareVersion = binaryReader.ReadBytes(4);
                                                    asDataExchangeItem.Reserved1 = binaryReader.ReadUInt16().ReverseBytes();
                                                    asDataExchangeItem.Reserved2 = binaryReader.ReadByte();
                                                    asDataExchangeItem.AddressType = binaryReader.ReadByte();
                                                    asDataExchangeItem.OutAddress = binaryReader.ReadUInt32().ReverseBytes();
                                                    asDataExchangeItem.WriteAddress = binaryReader.ReadUInt32().ReverseBytes();
                                                    asDataExchangeItem.InAddress = binaryReader.ReadUInt32().ReverseBytes();
                                                    asDataExchangeItem.ReadAddress = binaryReader.ReadUInt32().ReverseBytes();
                                                    asDataExchangeItem.WriteQuantity = binaryReader.ReadUInt16().ReverseBytes();
                                                    asDataExchangeItem.ReadQuantity = binaryReader.ReadUInt16().ReverseBytes();
                                                    asDataExchangeItem.WriteFunctionCode = binaryReader.ReadUInt16().ReverseBytes();
                                                    asDataExchangeItem.ReadFunctionCode = binaryReader.ReadUInt16().ReverseBytes();
                                                    asDataExchangeItem.RequestPacketInterval = binaryReader.ReadUInt16().ReverseBytes();
                                                    asDataExchangeItem.Timeout = binaryReader.ReadUInt16().ReverseBytes();
                                                    // Items are appended across reads, so after the last
                                                    // read the list holds Connections items in order.
                                                    // HwDownload indexes it the same way.
                                                    asDataExchange.DataExchangeItemList.Add(asDataExchangeItem);
                                                }
                                                // Only the last read carries the trailer bytes after
                                                // the items.
                                                if (readTime == readTimes - 1)
                                                {
                                                    asDataExchange.OpMode = binaryReader.ReadByte();
                                                    if (isModbusTcp)
                                                    {
                                                        asDataExchange.Reserved = binaryReader.ReadByte();
                                                    }
                                                    else
                                                    {
                                                        asDataExchange.AutoScanEnable = binaryReader.ReadByte();
                                                    }
                                                    // The list's checksum is stored as read. HwDownload
                                                    // writes it back unchanged on the last write.
                                                    asDataExchange.Checksum = binaryReader.ReadUInt16().ReverseBytes();
                                                }
                                            }
                                        }
                                    }
                                    // The exchange object is added only after all its reads
                                    // succeed, so a failed read adds no partial entry to the
                                    // slot's list.
                                    slotInfo.DataExchangeList.Add(asDataExchange);
                                }
                            }


                        }
                    }
                }

                if (ProgressNotify != null)
                    ProgressNotify(85);

                bool[] enables;
                // A failed enables read ends the upload with the packet factory's last error.
                if (UploadModuleEnablesOfIoAllocationSetting(slaveId, out enables))
                {
                    // Stored in the ModuleEnable object of the new info. PreHwDownload later
                    // downloads that same object.
                    asSeriesUploadInfo.ModuleEnable.ModuleConfigurationEnable = enables;
                }
                else
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                if (ProgressNotify != null)
                    ProgressNotify(90);

                // Simulators and firmware below PLC_Support_TAG_FW_VERSION have no tag area, so
                // TagRawData stays as constructed.
                if (!MappingTable.Simulators.IsSimulator(asSeriesUploadInfo.AsSystemData.CPUModuleNo) && asSeriesUploadInfo.AsSystemData.CPUModuleVer >= PLC_Support_TAG_FW_VERSION)
                {
                    if (UploadTagRawData(slaveId, out byte[] tagRawDatas, isTaskCanceled))
                    {
                        asSeriesUploadInfo.TagRawData.TotalTagRawData = tagRawDatas;
                    }
                    else
                    {
                        // A failed tag upload returns without a message or a Close of its own.
                        // UploadTagRawData supplies both.
                        return false;
                    }
                }

                if (ProgressNotify != null)
                    ProgressNotify(95);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Close and flag reset follow a successful upload, whether or not this call opened the
            // link.
            _communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// First download phase: checks the device, may stop a running CPU, writes the rack and
        /// slot layout, commits it, and takes an access code. It then writes module enables and tag
        /// data. It never closes the link on success, because HwDownload and PostHwDownload
        /// continue on it.
        /// </summary>
        public bool PreHwDownload(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesDownloadInfo, Action<int> ProgressNotify, ReferenceBool isTaskCanceled, ReferenceBool isStopPlc, ReferenceInt accessCode, bool compareCpuFwAndDdfVersion)
        {
            // Declared outside the try so every request step below reuses the same variables.
            byte[] pack = null;
            byte[] receive = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                // Besides the device checks, this fills AsSystemData, which the simulator,
                // run-state and tag-version tests below read.
                if (!this.CheckDeviceAndGetData(slaveID, asStructure, ref asSeriesDownloadInfo, compareCpuFwAndDdfVersion))
                {
                    // Uses the download-specific cancel text in place of the generic one set by
                    // the nested call.
                    if (IsCancelled)
                        LastErrorMessage = Language.CancelDownload;
                    return false;
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(10);

                // Simulator Checking
                if (MappingTable.Simulators.IsSimulator(asSeriesDownloadInfo.AsSystemData.CPUModuleNo))
                {
                    // Only a warning: the OK-only dialog does not stop a download to a simulator.
                    MyRestrictMessageBox.ShowDialog(Language.AsSimDownloadWarning, global::Obledex.PLC.Language.Common.Warning,
                                   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                // Temp Stop Checking
                if (asSeriesDownloadInfo.AsSystemData.CPUModuleStatus == ModuleStatus.Run)
                {
                    // Answering No ends the download with the cancel message but leaves
                    // IsCancelled false.
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, global::Obledex.PLC.Language.Common.Confirm,
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    // Stops the CPU with exceptions reported. On success isStopPlc records the
                    // stop, so PostHwDownload can offer to restore Run.
                    if (!SetCpuOperationStatus(slaveID, OperationStatus.Stop, false))
                        return false;
                    isStopPlc.Value = true;
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(15);

                // Remote I/O Configuration Way Checking
                if (asSeriesDownloadInfo.RackInfoList.Count > 1)
                {
                    // The configuration way is read only when the project has remote racks,
                    // meaning RackInfoList holds more than the CPU rack.
                    if (!GetRemoteIoConfigurationWay(slaveID, out ushort configurationWay))
                    {
                        if (IsCancelled)
                            LastErrorMessage = Language.Cancel;
                        return false;
                    }
                    asSeriesDownloadInfo.ConfigurationWay = configurationWay;
                    // OverwriteConfiguration
                    if (asSeriesDownloadInfo.ConfigurationWay != 0x0000 && asSeriesDownloadInfo.ConfigurationWay != 0x1122)
                    {
                        // Any way other than 0x0000 or 0x1122 asks the user before the stored
                        // remote configuration is replaced.
                        if (MyRestrictMessageBox.ShowDialog(Language.OverwriteConfiguration, global::Obledex.PLC.Language.Common.Confirm,
                                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }
                    }
                }

                // Communication Setting
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0006(slaveID, (int)asSeriesDownloadInfo.IOTableCode);
                // Writes the project's IOTableCode with area 0x0006.
                // CheckNeedToDownloadBeforeOnlineCompare and OnlineCompare read the same code back
                // through 4258 area 0x0006 and report a needed download when it differs.
                pack = _communication.AsPacketFactory.Pack(null, 0);
                receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(20);


                // 4257 Functional Code
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0000(slaveID, asSeriesDownloadInfo.MpuModuleAmount);
                // Sends the CPU-rack count in the parameters and the per-BID remote counts as the
                // payload, in the same layout that Scan and Upload read.
                pack = _communication.AsPacketFactory.Pack(asSeriesDownloadInfo.RemoteModuleAmount, asSeriesDownloadInfo.RemoteModuleAmount.Length);
                receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(25);

                // True when any rack, CPU or remote, lists at least one module.
                bool IsSetAsModuleInfo = false;
                for (int rackInfoIndex = 0; rackInfoIndex < asSeriesDownloadInfo.RackInfoList.Count; rackInfoIndex++)
                {
                    if (asSeriesDownloadInfo.RackInfoList[rackInfoIndex].ModuleAmount > 0)
                    {
                        IsSetAsModuleInfo = true;
                        break;
                    }
                }
                // Slot layout and configuration are written only when at least one rack has
                // modules.
                if (IsSetAsModuleInfo)
                {
                    for (int rackInfoIndex = 0; rackInfoIndex < asSeriesDownloadInfo.RackInfoList.Count; rackInfoIndex++)
                    {
                        if (rackInfoIndex == 0 && asSeriesDownloadInfo.MpuModuleAmount == 0)
                            continue;

                        // Mirrors the read chunking with MAX_WRITE_MODULE_COUNT. For example, 12
                        // CPU modules are written as slots 1-9 and then slots 10-12, and the last
                        // chunk carries 12 - 9 = 3 records.
                        int setModuleTimes = 1;
                        if (rackInfoIndex == 0)
                            setModuleTimes = (asSeriesDownloadInfo.MpuModuleAmount + MAX_WRITE_MODULE_COUNT - 1) / MAX_WRITE_MODULE_COUNT;
                        for (int setModuleTime = 0; setModuleTime < setModuleTimes; setModuleTime++)
                        {
                            int slotIndex = 0;
                            int moduleAmount = asSeriesDownloadInfo.RackInfoList[rackInfoIndex].ModuleAmount;
                            if (rackInfoIndex == 0)
                            {
                                slotIndex = (setModuleTime * MAX_WRITE_MODULE_COUNT) + 1;
                                if (setModuleTime == setModuleTimes - 1)
                                    moduleAmount = asSeriesDownloadInfo.RackInfoList[rackInfoIndex].ModuleAmount - (setModuleTime * MAX_WRITE_MODULE_COUNT);   // 0: MPU
                                else
                                    moduleAmount = 9;   // 0: MPU
                            }
                            int bid = asSeriesDownloadInfo.RackInfoList[rackInfoIndex].BID;
                            // The power module id comes from the Scan or Upload reply that built
                            // this rack and goes into the request parameters.
                            int powerModuleId = asSeriesDownloadInfo.RackInfoList[rackInfoIndex].PowerModuleId;
                            _communication.AsPacketFactory.Set4257FuncParamsAreaCode0001(slaveID, bid, slotIndex, powerModuleId, moduleAmount);

                            byte[] data = null;
                            using (MemoryStream memoryAreaWriter = new MemoryStream())
                            using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                            {
                                // One 20-byte record per slot, so the payload is moduleAmount * 20
                                // bytes, which is 180 for a full chunk of 9.
                                for (int i = 0; i < moduleAmount; i++)
                                {
                                    // Every SID from slotIndex to slotIndex+moduleAmount-1 needs
                                    // an entry in SlotInfoList. A missing one yields null here.
                                    AsSeriesSlotInfo slotInfo = asSeriesDownloadInfo.RackInfoList[rackInfoIndex].SlotInfoList.FirstOrDefault(x => x.SID == (slotIndex) + i);
                                    // Writes the 20-byte upload layout in the same field order and
                                    // big-endian swaps that Upload reads.
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.ModuleId.ReverseBytes());
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.Version.ReverseBytes());
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.XStartNo);
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.XLength);
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.YStartNo);
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.YLength);
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.DInStartNo.ReverseBytes());
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.DInLength);
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.DOutStartNo.ReverseBytes());
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.DOutLength);
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.Buffer1DStartNo.ReverseBytes());
                                    binaryWriter.Write(slotInfo.AsSlotConfigData.Buffer2DStartNo.ReverseBytes());
                                }
                                data = memoryAreaWriter.ToArray();
                            }
                            // Sends the records of one chunk. The parameters from the Set call
                            // above give the rack and the slot range they belong to.
                            pack = _communication.AsPacketFactory.Pack(data, data.Length);
                            receive = _communication.SendAndReceive(pack);
                            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }
                    }
                    // Second pass: writes every slot's configuration words, in list order, after
                    // the whole layout is on the controller.
                    for (int rackInfoIndex = 0; rackInfoIndex < asSeriesDownloadInfo.RackInfoList.Count; rackInfoIndex++)
                    {
                        AsSeriesRackInfo rackInfo = asSeriesDownloadInfo.RackInfoList[rackInfoIndex];
                        for (int slotInfoIndex = 0; slotInfoIndex < rackInfo.SlotInfoList.Count; slotInfoIndex++)
                        {
                            AsSeriesSlotInfo slotInfo = rackInfo.SlotInfoList[slotInfoIndex];
                            // Length and checksum go in the parameters. The words follow as the
                            // payload, or nothing when the length is 0.
                            _communication.AsPacketFactory.Set4257FuncParamsAreaCode0003(slaveID, rackInfo.BID, slotInfo.SID, slotInfo.ConfigDataLength, slotInfo.ConfigDataChecksum);

                            byte[] data = null;
                            int dataLength = 0;

                            // A zero-length slot goes out as Pack(null, 0), which is the same
                            // request with no payload.
                            if (slotInfo.ConfigDataLength != 0)
                            {
                                using (MemoryStream memoryAreaWriter = new MemoryStream())
                                using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                                {
                                    foreach (ushort data2 in slotInfo.ConfigData)
                                    {
                                        // Each word is written big-endian, undoing the swap done
                                        // when Scan or Upload read it.
                                        binaryWriter.Write(data2.ReverseBytes());
                                    }
                                    data = memoryAreaWriter.ToArray();
                                    dataLength = data.Length;
                                }
                            }

                            pack = _communication.AsPacketFactory.Pack(data, dataLength);
                            receive = _communication.SendAndReceive(pack);
                            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }
                    }

                    // Closes the I/O table write with the overall checksum and quantity. It must
                    // follow all slot writes.
                    _communication.AsPacketFactory.Set4257FuncParamsAreaCode0002(slaveID, asSeriesDownloadInfo.IOConfigChecksum, asSeriesDownloadInfo.IOConfigQuantity);
                    // The same remote-count array as in the area-0 write goes out again as the
                    // payload of this closing request.
                    pack = _communication.AsPacketFactory.Pack(asSeriesDownloadInfo.RemoteModuleAmount, asSeriesDownloadInfo.RemoteModuleAmount.Length);
                    receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                ProgressNotify?.Invoke(30);

                // 4257 Functional Code
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0100(slaveID);

                // Sent whether or not the layout block above ran, and before the access code is
                // taken.
                pack = _communication.AsPacketFactory.Pack(null, 0);
                receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                ushort givenAccessCode = 0;
                // On failure GetAccessCode has already recorded a message and closed the link.
                if (!GetAccessCode(slaveID, out givenAccessCode))
                    return false;
                // The access code is returned through the reference so that HwDownload and
                // PostHwDownload use the same value.
                accessCode.Value = givenAccessCode;
                ProgressNotify?.Invoke(40);

                // Written after the access code is known. A false result returns without a message
                // of this method's own.
                if (!DownloadModuleEnablesOfIoAllocationSetting(slaveID, asSeriesDownloadInfo.ModuleEnable))
                    return false;
                if (ProgressNotify != null)
                    ProgressNotify(45);

                if (!MappingTable.Simulators.IsSimulator(asSeriesDownloadInfo.AsSystemData.CPUModuleNo))
                {
                    if (asSeriesDownloadInfo.AsSystemData.CPUModuleVer >= PLC_Support_TAG_FW_VERSION)
                    {
                        // TotalTagRawData is what Upload read or what the project holds. The
                        // download stops if the tag write reports false.
                        if (!DownloadTagRawData(slaveID, accessCode, asSeriesDownloadInfo.TagRawData.TotalTagRawData, isTaskCanceled))
                            return false;
                    }
                    else
                    {
                        // Older firmware cannot store tags. The download stops if the project
                        // contains any.
                        if (!asSeriesDownloadInfo.TagRawData.IsAllTagEmpty)
                        {
                            return CommunicationFailedOrCancelled(Language.NoSupportTag);
                        }
                    }
                }

                if (ProgressNotify != null)
                    ProgressNotify(55);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Success leaves the link open and IsKeepCommunication unchanged, so HwDownload
            // continues on the same link.
            return true;
        }

        /// <summary>
        /// Second download phase: CPU parameters, data exchange lists, then function-card exchange
        /// lists marked IsDownload. Uses the access code from PreHwDownload.
        /// </summary>
        public bool HwDownload(short slaveId, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt acCode, Action<int> ProgressNotify, ReferenceBool isTaskCanceled)
        {
            byte[] pack = null;
            byte[] receive = null;

            try
            {
                // Skipped when PreHwDownload left the link open. A separate call on a closed link
                // opens it and keeps it open for PostHwDownload.
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }

                if (ProgressNotify != null)
                    ProgressNotify(55);

                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                if (ProgressNotify != null)
                    ProgressNotify(60);

                // Both CPU writes receive the same access-code reference from PreHwDownload.
                if (!DownloadCpuParameters(slaveId, asSeriesDownloadInfo, acCode, isTaskCanceled))
                    return false;
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                if (ProgressNotify != null)
                    ProgressNotify(75);

                if (!DownloadCpuDataExchangeList(slaveId, asSeriesDownloadInfo, acCode, isTaskCanceled))
                    return false;
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                if (ProgressNotify != null)
                    ProgressNotify(85);


                if ((asSeriesDownloadInfo.RackInfoList.Count >= 1) && (asSeriesDownloadInfo.MpuModuleAmount >= 0))
                {
                    // Only CPU-rack slots carry function-card exchange lists, matching what Upload
                    // reads.
                    AsSeriesRackInfo rackInfo = asSeriesDownloadInfo.RackInfoList[0];
                    // Iterates SlotInfoList directly, so the CPU rack's list has to exist. Upload
                    // and Scan create it only when the rack has modules.
                    for (int slotInfoIndex = 0; slotInfoIndex < rackInfo.SlotInfoList.Count; slotInfoIndex++)
                    {
                        AsSeriesSlotInfo slotInfo = rackInfo.SlotInfoList[slotInfoIndex];

                        if (slotInfo.IsSupportFunctionCard)
                        {
                            // DataExchangeList must not be null for any slot marked
                            // IsSupportFunctionCard. Upload creates it for each such CPU-rack
                            // slot.
                            foreach (var asDataExchange in slotInfo.DataExchangeList)
                            {
                                // Only lists flagged IsDownload are written, and the others stay
                                // on the module unchanged.
                                if (asDataExchange.IsDownload == false)
                                    continue;

                                // The write layout mirrors the upload read: 4 items per request,
                                // trailer only on the last request. The write count and the
                                // read-count constant used below must stay equal.
                                var writeTimes = (asDataExchange.Connections + MAX_WRITE_DATA_EXCHANGE_COUNT - 1) / MAX_WRITE_DATA_EXCHANGE_COUNT;

                                // The start address comes from the exchange object itself, not
                                // from the fixed 0x1000 and 0x2000 table, so an edited address is
                                // written where it points.
                                int beginAddress = (int)asDataExchange.BeginAddress;
                                bool isModbusTcp = asDataExchange.ProtocolType == ProjectFile.V0003.ProtocolType.ModbusTcp;
                                int dataExchangeItemWordLength = isModbusTcp ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                                for (int writeTime = 0; writeTime < writeTimes; writeTime++)
                                {
                                    // For example, a Modbus list at 0x2000 writes its fourth block
                                    // (writeTime 3) at 0x2000 + 3 * 96 = 0x2120.
                                    int currentBeginAddress = beginAddress + writeTime * MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemWordLength;
                                    int perDataExchangeItemCount = MAX_READ_DATA_EXCHANGE_COUNT;
                                    int wordCount = MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemWordLength;
                                    if (writeTime == writeTimes - 1)
                                    {
                                        // With 32 connections the eighth write carries 32 - 7 * 4
                                        // = 4 items and 98 words. With 30 connections it carries 2
                                        // items and 2 * 24 + 2 = 50 words.
                                        perDataExchangeItemCount = asDataExchange.Connections - ((writeTime) * MAX_READ_DATA_EXCHANGE_COUNT);
                                        wordCount = (perDataExchangeItemCount * dataExchangeItemWordLength) + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                                    }


                                    // Set4253 writes where Upload's Set4254 read, using the same
                                    // area 0x0004, address and word count.
                                    _communication.AsPacketFactory.Set4253FuncParams(slaveId, rackInfo.BID, slotInfo.SID, (int)AsAreaCodeWriteType.AreaCode0x0004, currentBeginAddress, wordCount);

                                    byte[] data = null;
                                    int dataLength = 0;

                                    using (MemoryStream memoryAreaWriter = new MemoryStream())
                                    using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                                    {
                                        for (int perIndex = 0; perIndex < perDataExchangeItemCount; perIndex++)
                                        {
                                            // Global item index. For example, write 2, position 1
                                            // is item 9.
                                            int realIndex = (writeTime * MAX_READ_DATA_EXCHANGE_COUNT) + perIndex;
                                            // The item list must hold at least Connections
                                            // entries. A shorter list throws
                                            // ArgumentOutOfRangeException, and the download fails
                                            // through the catch.
                                            AsDataExchangeItem dataExchangeItem = asDataExchange.DataExchangeItemList[realIndex];
                                            binaryWriter.Write(dataExchangeItem.Enabled.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.StationId.ReverseBytes());
                                            if (isModbusTcp)
                                            {
                                                // RemoteIp is written as stored. The 26-word item
                                                // size assumes exactly 4 bytes.
                                                binaryWriter.Write(dataExchangeItem.RemoteIp);
                                            }
                                            binaryWriter.Write(dataExchangeItem.RemoteDeviceType);
                                            binaryWriter.Write(dataExchangeItem.RemoteDeviceFirmwareVersion);
                                            binaryWriter.Write(dataExchangeItem.Reserved1.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.Reserved2);
                                            binaryWriter.Write(dataExchangeItem.AddressType);
                                            binaryWriter.Write(dataExchangeItem.OutAddress.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.WriteAddress.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.InAddress.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.ReadAddress.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.WriteQuantity.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.ReadQuantity.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.WriteFunctionCode.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.ReadFunctionCode.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.RequestPacketInterval.ReverseBytes());
                                            binaryWriter.Write(dataExchangeItem.Timeout.ReverseBytes());
                                        }
                                        // 傳輸至尾頁
                                        if (writeTime == writeTimes - 1)
                                        {
                                            // The trailer order matches Upload's read: the mode
                                            // byte, then the reserved or auto-scan byte, then the
                                            // big-endian checksum.
                                            binaryWriter.Write(asDataExchange.OpMode);
                                            if (isModbusTcp)
                                            {
                                                binaryWriter.Write(asDataExchange.Reserved);
                                            }
                                            else
                                            {
                                                binaryWriter.Write(asDataExchange.AutoScanEnable);
                                            }
                                            binaryWriter.Write(asDataExchange.Checksum.ReverseBytes());

                                        }

                                        data = memoryAreaWriter.ToArray();
                                        dataLength = data.Length;
                                    }

                                    // Packed once, so every retry below resends the same bytes.
                                    pack = _communication.AsPacketFactory.Pack(data, dataLength);

                                    // A response with function 0xC253 and exception 0x740F is
                                    // retried with the same packet. Any other failure ends the
                                    // download.
                                    int retryTimes = 0;
                                    do
                                    {
                                        // Each busy reply adds one to retryTimes. The sixth busy
                                        // reply makes it 6, which is above MAX_RETRY_COUNT, so at
                                        // most six sends happen before the download fails.
                                        receive = _communication.SendAndReceive(pack);
                                        if (receive.Length == 0)
                                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                        if (_communication.AsPacketFactory.Unpack(receive))
                                        {
                                            break;
                                        }

                                        if (_communication.AsPacketFactory.ResponseBlock.FuncCode == 0xC253 &&
                                            _communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x740F)
                                        {
                                            retryTimes++;
                                            if (retryTimes > MAX_RETRY_COUNT)
                                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                        }
                                        else
                                        {
                                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                        }

                                    } while (retryTimes <= MAX_RETRY_COUNT);

                                }
                            }


                        }
                    }
                }
                // Cancellation is checked once more after all function-card writes.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                if (ProgressNotify != null)
                    ProgressNotify(100);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Not close communication, Need to wait Hardware Download Finish.

            return true;
        }

        /// <summary>
        /// Final download phase: sends the commit request with the access code, and may replace an
        /// invalid code. It then offers to return a CPU that PreHwDownload stopped to Run, and
        /// closes the link.
        /// </summary>
        public bool PostHwDownload(short slaveID, ReferenceBool isStopPlc, ReferenceInt refAccessCode)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                // 4222 Functional Code
                int retryTimes = 0;
                // The code comes from PreHwDownload through the shared reference.
                ushort accessCode = (ushort)refAccessCode.Value;
                do
                {
                    // The 4222 area-0x0003 request carries the access code and no payload.
                    _communication.AsPacketFactory.Set4222FuncParamsAreaCode0003(slaveID, accessCode);
                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    // An empty reply fails at once. Only replies that unpack to 0xC222 go to the
                    // retry path.
                    if (receive.Length == 0)
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    if (_communication.AsPacketFactory.Unpack(receive))
                    {
                        break;
                    }

                    // A 0xC222 exception is handed to HandleResponseBlockException while retries
                    // remain. That may fetch a new access code, which is stored back for the
                    // caller.
                    if (_communication.AsPacketFactory.ResponseBlock.FuncCode == 0xC222 &&
                        retryTimes < MAX_RETRY_COUNT)
                    {
                        // For exception 0x7406 the same code is resent, and for 0x7203 a new code
                        // is fetched. Any other exception fails inside the handler. Five handled
                        // replies are allowed, and a sixth 0xC222 reply falls through to the
                        // failure below because retryTimes is no longer below MAX_RETRY_COUNT.
                        if (!HandleResponseBlockException(slaveID, ref accessCode))
                            return false;
                        // Stored at once, so the caller holds the newest code even if a later step
                        // fails.
                        refAccessCode.Value = accessCode;
                        retryTimes++;
                        continue;
                    }

                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                } while (retryTimes <= MAX_RETRY_COUNT);

                // 自動還原STOP
                if (isStopPlc.Value)
                    if (MyRestrictMessageBox.ShowDialog(Language.RecoverRunStatus, global::Obledex.PLC.Language.Common.Confirm,
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        if (!SetCpuOperationStatus(slaveID, OperationStatus.Run, true))
                            return CommunicationFailedOrCancelled(Language.TempStopFailed);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Reached after the commit succeeds. When PreHwDownload had stopped the CPU and the
            // user answered Yes, the Run request has also been sent, with exceptions ignored.
            // Answering No leaves the CPU stopped.
            _communication.Close();
            this.IsKeepCommunication = false;

            return true;
        }

        /// <summary>
        /// The three phases must run in this order and share isStopPlc and accessCode. A failure in
        /// any phase skips the rest.
        /// </summary>
        public bool Download(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesDownloadInfo, Action<int> ProgressNotify, ReferenceBool isTaskCanceled, bool compareCpuFwAndDdfVersion)
        {
            // New reference objects for each download, so no access code or stop flag carries over
            // from an earlier run.
            ReferenceBool isStopPlc = new ReferenceBool();
            ReferenceInt accessCode = new ReferenceInt();
            // PreHwDownload leaves the link open on success. Each phase returns false on its first
            // failure, and the later phases are then not called.
            if (!this.PreHwDownload(slaveID, asStructure, asSeriesDownloadInfo, ProgressNotify, isTaskCanceled, isStopPlc, accessCode, compareCpuFwAndDdfVersion)) return false;
            if (!this.HwDownload(slaveID, asStructure, asSeriesDownloadInfo, accessCode, ProgressNotify, isTaskCanceled)) return false;
            if (!this.PostHwDownload(slaveID, isStopPlc, accessCode)) return false;
            return true;
        }

        /// <summary>
        /// Tries the second protocol's model-code request first. If that fails, it takes
        /// CPUModuleNo from system data read with slave id 0.
        /// </summary>
        public bool GetMachineCode(int slaveId, out ushort machineCode)
        {
            // Zero on every failure path.
            machineCode = 0;

            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // This request goes through the second protocol's packet factory, not the As
                // factory.
                _communication.DVPSecondProtocolPacketFactory.Set67FuncParams((short)slaveId);

                byte[] pack = _communication.DVPSecondProtocolPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);

                // There is no separate empty-buffer test. Any reply that Unpack rejects sends the
                // code down the fallback path.
                if (!_communication.DVPSecondProtocolPacketFactory.Unpack(receive))
                {
                    // The fallback reads with slave id 0 whatever slaveId was given. On failure
                    // the message comes from the Modbus factory.
                    if (!GetSystemData(0, out AsSystemData systemData))
                        return CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());
                    machineCode = systemData.CPUModuleNo;
                }
                else
                {
                    // The model code is taken straight from the second-protocol reply.
                    machineCode = _communication.DVPSecondProtocolPacketFactory.ResponseBlock.ModelCode;
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Result layout: index 0 is the CPU-rack module count, and index n&gt;0 is the count for
        /// remote BID n+1.
        /// </summary>
        public bool GetModuleAmount(short slaveID, out byte[] data)
        {
            // Stays null on every failure.
            data = null;
            try
            {
                // Opens without setting IsKeepCommunication, so the link is closed at the end
                // unless an outer operation holds it.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0000(slaveID);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // MPU Module Amount
                int bidCount = _communication.AsPacketFactory.ResponseBlock.Data.Length;

                // One extra slot at the front holds the CPU rack. MpuModuleAmount 5 and Data {0,
                // 3} give {5, 0, 3}, so index 2 is BID 3.
                data = new byte[bidCount + 1];
                data[0] = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;
                Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, 0, data, 1, bidCount);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// isIgnoreCatch swallows exceptions, so restoring Run after download does not report a
        /// transport error. The call then still returns true.
        /// </summary>
        public bool SetCpuOperationStatus(short slaveID, OperationStatus status, bool isIgnoreCatch = false)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // The request parameters are the slave id, the wanted status and two zero words,
                // with no payload.
                _communication.AsPacketFactory.Set4224FuncParams(slaveID, status, 0x0000, 0x0000);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                // HINT : 雖然port communications 回應有卡控，但以防萬一，再確認一次ResponseBlock業務邏輯的回應。
                bool isSetFailed = _communication.AsPacketFactory.ResponseBlock.Status != 0;
                // A nonzero status is a failure unless the response echoes the requested status.
                bool isSetTheSameStatus = ((ushort)status) == _communication.AsPacketFactory.ResponseBlock.Status;
                // For example, a Stop request succeeds when the reply status is 0 or equals
                // (ushort)OperationStatus.Stop. Any other value fails with the Stop message.
                if (isSetFailed && !isSetTheSameStatus)
                {
                    switch (status)
                    {
                        case OperationStatus.Run:
                            return CommunicationFailedOrCancelled(Language.SwitchCpuStatusToRunFail);
                        case OperationStatus.Stop:
                            return CommunicationFailedOrCancelled(Language.SwitchCpuStatusToStopFail);
                    }
                    // A status other than Run or Stop fails without a message, leaving the link
                    // open and LastErrorMessage unchanged.
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (!isIgnoreCatch)
                    return CommunicationFailedOrCancelled(ex.Message);
            }
            // After a swallowed exception the method also reaches this point and reports true.
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        // ModuleInfo + ErrorLog + SystemData
        public bool GetModuleDiagnosis(short slaveID, int BID, int SID, out AsModuleDiagnosis asModuleDiagnosis)
        {
            // On an early failure it is returned with no log items, so the caller must check the
            // result.
            asModuleDiagnosis = new AsModuleDiagnosis();

            try
            {
                // When this call opens the link it keeps it across GetSystemData and the log read,
                // and closes it at the end.
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                // BID 1, SID 0 addresses the CPU itself. Any other slot takes the module-log path.
                if (BID == 1 && SID == 0)
                {
                    // 讀取整體系統錯誤訊息

                    if (!GetSystemData(slaveID, out AsSystemData asSystemData))
                        return false;

                    // With no logs, returns true with an empty list.
                    if (asSystemData.ErrorLogAmount == 0)
                        return true;

                    // Asks for ErrorLogAmount records with the parameters 0x0000 and 0xFFFF. The
                    // loop below uses NoOfRecords from the reply, not the requested count.
                    _communication.AsPacketFactory.Set4226FuncParams(slaveID, 0x0000, 0xFFFF, asSystemData.ErrorLogAmount);
                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    // Each record is 12 bytes at offset i * 12. A reply shorter than NoOfRecords *
                    // 12 bytes throws and ends the read through the catch.
                    for (int i = 0; i < _communication.AsPacketFactory.ResponseBlock.NoOfRecords; i++)
                    {
                        // Record layout: BID, SID, module id 2 bytes, error code 2 bytes, then six
                        // BCD time bytes.
                        int bufferOrigin = i * ERROR_LOG_WORD_LENGTH * 2;
                        // The error code comes from bytes 4 and 5, big-endian, so bytes 0x12 0x34
                        // give 0x1234.
                        AsErrorLogItem errorLogItem = new AsErrorLogItem()
                        {
                            ErrorCode = (ushort)((_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 4] << 8) | _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 5])
                        };

                        // BID and SID are single bytes, and ModuleID follows in the next two
                        // bytes, big-endian.
                        errorLogItem.BID = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 0];
                        errorLogItem.SID = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 1];
                        errorLogItem.ModuleID = (ushort)((_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 2] << 8) | _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 3]);

                        // Time bytes are BCD: byte 0x24 prints as "24" and parses as 24. A nibble
                        // above 9 fails to parse and is reported by the catch.
                        int year = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 6].ToString("X"));
                        // Month, day and time use the same BCD conversion as the year: byte 0x09
                        // gives 9 and byte 0x31 gives 31.
                        int month = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 7].ToString("X"));
                        int day = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 8].ToString("X"));
                        int hour = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 9].ToString("X"));
                        int minute = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 10].ToString("X"));
                        int second = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 11].ToString("X"));
                        // An all-zero timestamp means the entry has no time and gives a null
                        // DateTime.
                        if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
                        {
                            errorLogItem.DateTime = null;
                        }
                        else
                        {
                            // The year is stored as an offset from 2000, so 24 becomes 2024. An
                            // invalid month or day throws and ends the read.
                            year = year + 2000;
                            // Invalid BCD or an out-of-range date throws, and the whole diagnosis
                            // returns false through the catch.
                            errorLogItem.DateTime = new DateTime(year, month, day, hour, minute, second);
                        }

                        asModuleDiagnosis.ErrorLogItems.Add(errorLogItem);
                    }
                }
                else
                {
                    // 特功能模組ErrorLog (BID != 1 && SID != 0)
                    _communication.AsPacketFactory.Set4254FuncParams(slaveID, BID, SID, (int)AsAreaCodeReadType.AreaCode0x0011, 0x0000, 0x0000001);
                    // The first request reads one word at address 0 of area 0x0011.
                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());


                    // The first word at address 0 is the log count. Records start at word 1, 6
                    // words each.
                    asModuleDiagnosis.ErrorLogCount = (ushort)((_communication.AsPacketFactory.ResponseBlock.Data[0] << 8) | _communication.AsPacketFactory.ResponseBlock.Data[1]);
                    if (asModuleDiagnosis.ErrorLogCount > 0)
                    {
                        // Every record is 6 words, so 3 logs need 18 words, or 36 bytes, read from
                        // address 0x0001.
                        int wordCount = asModuleDiagnosis.ErrorLogCount * ERROR_LOG_WORD_LENGTH;
                        _communication.AsPacketFactory.Set4254FuncParams(slaveID, BID, SID, (int)AsAreaCodeReadType.AreaCode0x0011, 0x0001, wordCount);
                        pack = _communication.AsPacketFactory.Pack(null, 0);
                        receive = _communication.SendAndReceive(pack);
                        if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                        for (int i = 0; i < asModuleDiagnosis.ErrorLogCount; i++)
                        {
                            // Module records start with the error code at bytes 0-1 and six time
                            // bytes at 2-7. The last four bytes of each 12-byte record are not
                            // read.
                            int bufferOrigin = i * ERROR_LOG_WORD_LENGTH * 2;
                            AsErrorLogItem errorLogItem = new AsErrorLogItem()
                            {
                                ErrorCode = (ushort)((_communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 0] << 8) | _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 1])
                            };

                            // Unlike the CPU log, module log times are plain binary bytes, not
                            // BCD.
                            int year = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 2];
                            // Plain binary: byte 0x18 is taken as 24, while the CPU path would
                            // read it as BCD 18.
                            int month = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 3];
                            int day = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 4];
                            int hour = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 5];
                            int minute = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 6];
                            int second = _communication.AsPacketFactory.ResponseBlock.Data[bufferOrigin + 7];
                            if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
                            {
                                errorLogItem.DateTime = null;
                            }
                            else
                            {
                                year = year + 2000;
                                // Same year offset as the CPU path. Out-of-range values throw, and
                                // the call fails through the catch.
                                errorLogItem.DateTime = new DateTime(year, month, day, hour, minute, second);
                            }
                            asModuleDiagnosis.ErrorLogItems.Add(errorLogItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Closes whether or not this call opened the link.
            _communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        public bool ClearModuleDiagnosis(short slaveID, int BID, int SID)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();
                // The CPU log is cleared with 4227. Other slots use a 4254 request on area 0x0011
                // at address 0x0002 with a zero word count, and nothing is read from either reply.
                if (BID == 1 && SID == 0)
                {
                    _communication.AsPacketFactory.Set4227FuncParams(slaveID, 0x0000);
                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                else
                {
                    // ErrorLog
                    _communication.AsPacketFactory.Set4254FuncParams(slaveID, BID, SID, (int)AsAreaCodeReadType.AreaCode0x0011, 0x0002, 0x0000);
                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        public bool GetCpuMac(short slaveID, out byte[] data)
        {
            data = null;

            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();
                // The 42E2 request is sent with parameter 0x0001 and the 4-byte payload built
                // below.
                _communication.AsPacketFactory.Set42E2FuncParams(slaveID, 0x0001);

                using (MemoryStream memoryAreaWriter = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                {
                    ushort cpuNumbers = 0x0001;
                    // Request length is 4 + 2 per CPU, which gives 6 for one CPU.
                    ushort readLength = (ushort)(uint)(4 + cpuNumbers * 2);
                    // Payload bytes in wire order: 00 01 for one CPU, then 00 06 for the read
                    // length.
                    binaryWriter.Write(cpuNumbers.ReverseBytes());
                    binaryWriter.Write(readLength.ReverseBytes());

                    data = memoryAreaWriter.ToArray();
                }
                byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // Response holds four version bytes followed by the 6-byte MAC, so at least 10
                // bytes are needed.
                if (_communication.AsPacketFactory.ResponseBlock.Data.Length < 10)
                    return CommunicationFailedOrCancelled("Data length error!");
                byte m_useSection = _communication.AsPacketFactory.ResponseBlock.Data[0];
                byte m_useMajor = _communication.AsPacketFactory.ResponseBlock.Data[1];
                byte m_useMinor = _communication.AsPacketFactory.ResponseBlock.Data[2];
                byte m_useBeta = _communication.AsPacketFactory.ResponseBlock.Data[3];

                // data is reused: the request payload is replaced by the 6 MAC bytes at offsets 4
                // to 9 of the reply.
                data = new byte[6];
                Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, 4, data, 0, 6);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Reports isNeedToDownload when the controller's I/O table code differs from the project.
        /// With remote racks, it also reports when the configuration way is not 0x0000 or 0x1122.
        /// </summary>
        public bool CheckNeedToDownloadBeforeOnlineCompare(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesInfo, out bool isNeedToDownload, bool compareControllerFwAndDdfVersion)
        {
            // Stays false unless one of the checks below finds a difference.
            isNeedToDownload = false;
            byte[] pack = null;
            byte[] receive = null;

            try
            {
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                // Runs the full device check first, prompts included. A refusal is reported with
                // the online-specific cancel text.
                if (!CheckDeviceAndGetData(slaveID, asStructure, ref asSeriesInfo, compareControllerFwAndDdfVersion))
                {
                    if (IsCancelled)
                        LastErrorMessage = Language.CancelOnline;
                    return false;
                }
                // need CPU MAC in Client
                if (!GetCpuMac(slaveID, out byte[] mac))
                    return false;

                // The MAC is kept in the info object for the caller.
                asSeriesInfo.CpuMac = mac;

                // IO Table Code
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0006(slaveID);
                // Reads the controller's I/O table code, which is the value PreHwDownload writes
                // with 4257 area 0x0006.
                pack = _communication.AsPacketFactory.Pack(null, 0);
                receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // For example, project code 0x12345678 against controller code 0x12345679 gives
                // true at once, and the configuration way is then not read.
                isNeedToDownload = asSeriesInfo.IOTableCode != _communication.AsPacketFactory.ResponseBlock.IOTableCode;

                // The rack test uses the project's RackInfoList. OnlineCompare instead builds its
                // list from the controller's counts.
                if (!isNeedToDownload && asSeriesInfo.RackInfoList.Count > 1)
                {
                    if (!GetRemoteIoConfigurationWay(slaveID, out ushort configurationWay))
                    {
                        if (IsCancelled)
                            LastErrorMessage = Language.Cancel;
                        return false;
                    }
                    asSeriesInfo.ConfigurationWay = configurationWay;
                    // OverwriteConfiguration
                    if (asSeriesInfo.ConfigurationWay != 0x0000 && asSeriesInfo.ConfigurationWay != 0x1122)
                        isNeedToDownload = true;
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Polls until cancelled, every 100 ms. Returns false with OnlineNoMatchReDownload once the
        /// controller no longer matches ioTableCode.
        /// </summary>
        public bool OnlineCompare(short slaveID, uint ioTableCode, Action<AsSeriesInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            try
            {
                // Each cycle reads system data, the I/O table code and the rack layout. It then
                // fails, stops on a mismatch, or hands a fresh snapshot to updateUI.
                while (!isTaskCanceled.Value)
                {
                    // Checked in every cycle, so the link is reopened if a nested call closed it.
                    if (!_communication.IsConnected())
                    {
                        this.IsKeepCommunication = true;
                        _communication.Open();
                    }
                    // A new object per cycle, so updateUI receives a different instance each time.
                    AsSeriesInfo asSeriesInfo = new AsSeriesInfo();
                    if (!GetSystemData(slaveID, out AsSystemData asSystemData))
                        return false;
                    asSeriesInfo.AsSystemData = asSystemData;


                    // IO Table Code
                    _communication.AsPacketFactory.Set4258FuncParamsAreaCode0006(slaveID);
                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                    // Computed before the layout read, but acted on only after the remote check
                    // below.
                    bool isNeedToDownload = ioTableCode != _communication.AsPacketFactory.ResponseBlock.IOTableCode;


                    // System Data (MPU + Remote I/O)
                    _communication.AsPacketFactory.Set4252FuncParamsAreaCode0000(slaveID);
                    pack = _communication.AsPacketFactory.Pack(null, 0);
                    receive = _communication.SendAndReceive(pack);
                    // Among the requests in this loop, only this one also tests for a null receive
                    // buffer.
                    if (receive == null ||
                        receive.Length == 0 ||
                        !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                    // MPU Module Amount
                    asSeriesInfo.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;

                    // Remote I/O Module Amount
                    if (asSeriesInfo.RackInfoList == null)
                        asSeriesInfo.RackInfoList = new List<AsSeriesRackInfo>();
                    AsSeriesRackInfo asSeriesRackInfo = new AsSeriesRackInfo(1, asSeriesInfo.MpuModuleAmount);
                    asSeriesInfo.RackInfoList.Add(asSeriesRackInfo);

                    int remoteIoModuleAmount = _communication.AsPacketFactory.ResponseBlock.Data.Length;
                    asSeriesInfo.RemoteModuleAmount = new byte[remoteIoModuleAmount];
                    for (int i = 0; i < remoteIoModuleAmount; i++)
                    {
                        asSeriesInfo.RemoteModuleAmount[i] = _communication.AsPacketFactory.ResponseBlock.Data[i];
                        if (asSeriesInfo.RemoteModuleAmount[i] > 0)
                        {
                            AsSeriesRackInfo rackInfo = new AsSeriesRackInfo(i + 2, asSeriesInfo.RemoteModuleAmount[i]);
                            asSeriesInfo.RackInfoList.Add(rackInfo);
                        }
                    }

                    // Here the rack list comes from the controller's own counts, so remote racks
                    // are the ones reporting at least one module.
                    if (!isNeedToDownload && asSeriesInfo.RackInfoList.Count > 1)
                    {
                        if (!GetRemoteIoConfigurationWay(slaveID, out ushort configurationWay))
                        {
                            if (IsCancelled)
                                LastErrorMessage = Language.Cancel;
                            return false;
                        }
                        asSeriesInfo.ConfigurationWay = configurationWay;
                        // OverwriteConfiguration
                        if (asSeriesInfo.ConfigurationWay != 0x0000 && asSeriesInfo.ConfigurationWay != 0x1122)
                            isNeedToDownload = true;
                    }

                    if (isNeedToDownload)
                    {
                        // The mismatch ends polling with false and this message without calling
                        // CommunicationFailedOrCancelled, so the link stays open and
                        // IsKeepCommunication keeps its value.
                        LastErrorMessage = Language.OnlineNoMatchReDownload;
                        return false;
                    }

                    // 4252 Functional Code
                    for (int rackInfoIndex = 0; rackInfoIndex < asSeriesInfo.RackInfoList.Count; rackInfoIndex++)
                    {
                        // Same chunked 24-byte slot read as in Scan, repeated every cycle so
                        // module status and error codes stay current.
                        if (rackInfoIndex == 0 && asSeriesInfo.MpuModuleAmount == 0)
                            continue;

                        int readModuleTimes = 1;
                        if (rackInfoIndex == 0)
                            readModuleTimes = (asSeriesInfo.MpuModuleAmount + MAX_READ_MODULE_COUNT - 1) / MAX_READ_MODULE_COUNT;
                        for (int readModuleTime = 0; readModuleTime < readModuleTimes; readModuleTime++)
                        {
                            int slotIndex = 0;
                            int moduleAmount = asSeriesInfo.RackInfoList[rackInfoIndex].ModuleAmount;
                            if (rackInfoIndex == 0)
                            {
                                slotIndex = (readModuleTime * MAX_READ_MODULE_COUNT) + 1;
                                if (readModuleTime == readModuleTimes - 1)
                                    moduleAmount = asSeriesInfo.RackInfoList[rackInfoIndex].ModuleAmount - (readModuleTime * 9);    // 0: MPU
                                else
                                    moduleAmount = 9;   // 0: MPU
                            }
                            int bid = asSeriesInfo.RackInfoList[rackInfoIndex].BID;
                            _communication.AsPacketFactory.Set4252FuncParamsAreaCode0001(slaveID, bid, slotIndex, moduleAmount);
                            pack = _communication.AsPacketFactory.Pack(null, 0);
                            receive = _communication.SendAndReceive(pack);
                            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                            asSeriesInfo.RackInfoList[rackInfoIndex].PowerModuleId = _communication.AsPacketFactory.ResponseBlock.PowerModuleID;
                            if (asSeriesInfo.RackInfoList[rackInfoIndex].SlotInfoList == null)
                            {
                                asSeriesInfo.RackInfoList[rackInfoIndex].SlotInfoList = new List<AsSeriesSlotInfo>();
                            }
                            for (int slotInfoPackageIndex = 0; slotInfoPackageIndex < moduleAmount; slotInfoPackageIndex++)
                            {
                                AsSeriesSlotInfo asSeriesSlotInfo = new AsSeriesSlotInfo();
                                asSeriesSlotInfo.SID = (byte)((slotIndex) + slotInfoPackageIndex);

                                byte[] bufferbuff = new byte[SLOT_CONFIG_DATA_LENGTH_FOR_SCAN];
                                int buffOrigin = (slotInfoPackageIndex) * SLOT_CONFIG_DATA_LENGTH_FOR_SCAN;
                                Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, buffOrigin, bufferbuff, 0, SLOT_CONFIG_DATA_LENGTH_FOR_SCAN);
                                using (MemoryStream bufferArea = new MemoryStream(bufferbuff))
                                using (BinaryReader binaryReader = new BinaryReader(bufferArea))
                                {
                                    if (asSeriesSlotInfo.AsSlotConfigData == null)
                                        asSeriesSlotInfo.AsSlotConfigData = new AsSlotConfigData();
                                    asSeriesSlotInfo.AsSlotConfigData.ModuleId = binaryReader.ReadUInt16().ReverseBytes();
                                    asSeriesSlotInfo.AsSlotConfigData.Version = binaryReader.ReadUInt32().ReverseBytes();
                                    asSeriesSlotInfo.AsSlotConfigData.XStartNo = binaryReader.ReadByte();
                                    asSeriesSlotInfo.AsSlotConfigData.XLength = binaryReader.ReadByte();
                                    asSeriesSlotInfo.AsSlotConfigData.YStartNo = binaryReader.ReadByte();
                                    asSeriesSlotInfo.AsSlotConfigData.YLength = binaryReader.ReadByte();
                                    asSeriesSlotInfo.AsSlotConfigData.DInStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                    asSeriesSlotInfo.AsSlotConfigData.DInLength = binaryReader.ReadByte();
                                    asSeriesSlotInfo.AsSlotConfigData.DOutStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                    asSeriesSlotInfo.AsSlotConfigData.DOutLength = binaryReader.ReadByte();
                                    asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                    asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = binaryReader.ReadUInt16().ReverseBytes();
                                    asSeriesSlotInfo.AsSlotConfigData.ModuleStatus = binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<ModuleStatus>();
                                    asSeriesSlotInfo.AsSlotConfigData.ModuleErrorCode = binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<ModuleErrorCode>();
                                    asSeriesInfo.RackInfoList[rackInfoIndex].SlotInfoList.Add(asSeriesSlotInfo);
                                }

                            }
                        }
                    }
                    // updateUI runs on the thread that runs this loop, before the 100 ms pause.
                    if (updateUI != null)
                        updateUI(asSeriesInfo);
                    // Paces polling so each cycle's requests are not sent back to back.
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Reached only after cancellation. The link is then closed and the flag cleared.
            _communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        public MyResult<byte[]> GetIoLinkMasterSataus(short slaveID, AsStructureModuleStatus asStructure)
        {
            // Unlike GetModuleStatus, blocks are chosen by length: a block with zero length is
            // left out of the request.
            byte[] data = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                _communication.AsPacketFactory.Set4202FuncParams(slaveID);
                using (MemoryStream memoryAreaWriter = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                {
                    // Each included block adds 6 bytes to the payload: a 4-byte start address,
                    // then a 2-byte length, both big-endian.
                    if (asStructure.InputLength > 0)
                    {
                        binaryWriter.Write(asStructure.InputBeginAddress.ReverseBytes());
                        binaryWriter.Write(asStructure.InputLength.ReverseBytes());
                    }
                    if (asStructure.OutputLength > 0)
                    {
                        binaryWriter.Write(asStructure.OutputBeginAddress.ReverseBytes());
                        binaryWriter.Write(asStructure.OutputLength.ReverseBytes());
                    }
                    data = memoryAreaWriter.ToArray();
                }
                byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                {
                    // Failures return a MyResult directly instead of calling
                    // CommunicationFailedOrCancelled, so LastErrorMessage is unchanged and the
                    // link is not closed here.
                    return MyResult<byte[]>.Failure(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // Uses ex.ToString(), so the message includes the exception type and the stack
                // trace.
                return MyResult<byte[]>.Failure(ex.ToString());
            }
            if (!IsKeepCommunication)
                _communication.Close();

            // Returns the raw reply bytes unparsed. GetModuleStatus shows how a 4202 reply with
            // per-block word counts is read.
            return MyResult<byte[]>.OK(_communication.AsPacketFactory.ResponseBlock.Data);
        }

        /// <summary>
        /// Live I/O and forced-coil monitor loop. Each cycle sends one combined register read,
        /// reads system data, then reads forced coils when any exist.
        /// </summary>
        public bool GetModuleStatus(short slaveID, AsStructureModuleStatus asStructure, Action<AsSeriesModuleStatusInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            byte[] data = null;
            try
            {
                // The link is opened once before the loop and is not rechecked in each cycle,
                // unlike in OnlineCompare.
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                while (isTaskCanceled.Value == false)
                {
                    // A fresh object per cycle, handed to updateUI at the end of the cycle.
                    AsSeriesModuleStatusInfo asSeriesModuleStatusInfo = new AsSeriesModuleStatusInfo();

                    uint inputBeginAddress = 0x0000; // 輸入起始位址
                    ushort inputLength = 0x0000;
                    uint outputBeginAddress = 0x0000;
                    ushort outputLength = 0x0000;
                    // 4202 Functional Code
                    _communication.AsPacketFactory.Set4202FuncParams(slaveID);
                    using (MemoryStream memoryAreaWriter = new MemoryStream())
                    using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                    {
                        // A data type of 0xFFFF marks an unused block. It is left out of both
                        // request and response parsing, so the order is input then output.
                        if (asStructure.InputDataType != (DataType)0xFFFF)
                        {
                            // Only blocks with a real data type are requested. For example, an
                            // input block alone gives a 6-byte payload and a reply with one word
                            // count.
                            inputBeginAddress = asStructure.InputBeginAddress;
                            inputLength = asStructure.InputLength;
                            binaryWriter.Write(inputBeginAddress.ReverseBytes());
                            binaryWriter.Write(inputLength.ReverseBytes());
                        }
                        if (asStructure.OutputDataType != (DataType)0xFFFF)
                        {
                            outputBeginAddress = asStructure.OutputBeginAddress;
                            outputLength = asStructure.OutputLength;
                            binaryWriter.Write(outputBeginAddress.ReverseBytes());
                            binaryWriter.Write(outputLength.ReverseBytes());
                        }
                        data = memoryAreaWriter.ToArray();
                    }
                    byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                    // Blocks are parsed in the order they were requested, input first, because the
                    // reply carries no type markers.
                    using (MemoryStream memoryArea = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(memoryArea))
                    {
                        if (asStructure.InputDataType != (DataType)0xFFFF)
                        {
                            AsSeriesRegisterInfo registerInfo = new AsSeriesRegisterInfo()
                            {
                                IsInput = true,
                            };
                            registerInfo.Type = asStructure.InputDataType;
                            // Each block in the response starts with its own word count, followed
                            // by that many big-endian words.
                            registerInfo.WordCount = binaryReader.ReadUInt16().ReverseBytes();
                            for (int wordIndex = 0; wordIndex < registerInfo.WordCount; wordIndex++)
                            {
                                ushort bufferValue = binaryReader.ReadUInt16().ReverseBytes();
                                registerInfo.ValueList.Add(bufferValue);
                            }
                            asSeriesModuleStatusInfo.RegisterInfoList.Add(registerInfo);
                        }
                        if (asStructure.OutputDataType != (DataType)0xFFFF)
                        {
                            AsSeriesRegisterInfo registerInfo = new AsSeriesRegisterInfo()
                            {
                                IsInput = false,
                            };
                            registerInfo.Type = asStructure.OutputDataType;
                            registerInfo.WordCount = binaryReader.ReadUInt16().ReverseBytes();
                            for (int wordIndex = 0; wordIndex < registerInfo.WordCount; wordIndex++)
                            {
                                ushort bufferValue = binaryReader.ReadUInt16().ReverseBytes();
                                registerInfo.ValueList.Add(bufferValue);
                            }
                            asSeriesModuleStatusInfo.RegisterInfoList.Add(registerInfo);
                        }

                        // Called only after both register blocks are parsed, because this request
                        // replaces the factory's ResponseBlock.
                        if (!GetSystemData(slaveID, out AsSystemData asSystemData))
                            return false;
                        asSeriesModuleStatusInfo.AsSystemData = asSystemData;

                        // The forced-coil count comes from system data, and zero skips the 4243
                        // request.
                        asSeriesModuleStatusInfo.ForceDevAmount = asSystemData.ForceDevAmount;
                        if (asSeriesModuleStatusInfo.ForceCoilList == null)
                            asSeriesModuleStatusInfo.ForceCoilList = new List<AsForceCoil>();
                        if (asSeriesModuleStatusInfo.ForceDevAmount > 0)
                        {
                            // 4243 Functional Code
                            _communication.AsPacketFactory.Set4243FuncParams(slaveID, 0, (int)asSeriesModuleStatusInfo.ForceDevAmount);
                            // The 4243 request asks for ForceDevAmount coils starting at index 0.
                            pack = _communication.AsPacketFactory.Pack(null, 0);
                            receive = _communication.SendAndReceive(pack);
                            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());


                            for (int forceCoilIndex = 0; forceCoilIndex < asSeriesModuleStatusInfo.ForceDevAmount; forceCoilIndex++)
                            {
                                AsForceCoil asForceCoil = new AsForceCoil();
                                byte[] bufferbuff = new byte[FORCE_COIL_DATA_LENGTH];
                                // Coil n starts at byte n*5.
                                int buffOrigin = (forceCoilIndex) * FORCE_COIL_DATA_LENGTH;
                                // For example, coil 2 starts at byte 10. A reply shorter than
                                // ForceDevAmount * 5 bytes throws and ends the loop through the
                                // catch.
                                Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, buffOrigin, bufferbuff, 0, FORCE_COIL_DATA_LENGTH);
                                using (MemoryStream bufferArea = new MemoryStream(bufferbuff))
                                using (BinaryReader binaryReader2 = new BinaryReader(bufferArea))
                                {
                                    // The address is a big-endian 32-bit value, and the status
                                    // byte is converted to CoilStatus as it is.
                                    asForceCoil.Address = binaryReader2.ReadUInt32().ReverseBytes();
                                    asForceCoil.Status = binaryReader2.ReadByte().ChangeToEnum<CoilStatus>();
                                    asSeriesModuleStatusInfo.ForceCoilList.Add(asForceCoil);
                                }
                            }
                        }
                    }

                    if (updateUI != null)
                        updateUI(asSeriesModuleStatusInfo);
                    // 100 ms pause between cycles, as in OnlineCompare.
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // When this call opened the link, the flag it set keeps the link open after
            // cancellation, and CloseCommunication closes it.
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        public bool SetModuleStatus(short slaveID, uint coilAddress, ForceCommand command)
        {
            byte[] data = null;
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                _communication.AsPacketFactory.Set4241FuncParams(slaveID);
                using (MemoryStream memoryAreaWriter = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                {
                    // The payload is 6 bytes: the 4-byte coil address, then the command as a
                    // 2-byte value, both big-endian.
                    binaryWriter.Write(coilAddress.ReverseBytes());
                    binaryWriter.Write(((ushort)command).ReverseBytes());
                    data = memoryAreaWriter.ToArray();
                }
                byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        public bool SetModuleStatusAllCancel(short slaveID)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // Sent with no payload. Only the slave id goes into the parameters.
                _communication.AsPacketFactory.Set4242FuncParams(slaveID);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        public bool IoModuleDataWrite(short slaveID, int bid, int sid, int dataArea, int beginAddress, int wordCount, List<ushort> configData)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // wordCount goes into the parameters as given, while the payload is always
                // configData.Count * 2 bytes, so the two are expected to agree.
                _communication.AsPacketFactory.Set4253FuncParams(slaveID, bid, sid, dataArea, beginAddress, wordCount);

                byte[] data = null;
                int dataLength = 0;
                using (MemoryStream memoryAreaWriter = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryAreaWriter))
                {
                    foreach (ushort data2 in configData)
                    {
                        binaryWriter.Write(data2.ReverseBytes());
                    }
                    data = memoryAreaWriter.ToArray();
                    dataLength = data.Length;
                }
                byte[] pack = _communication.AsPacketFactory.Pack(data, dataLength);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Requests an access code, retrying failed attempts. It reports failure once the attempt
        /// count reaches MAX_RETRY_COUNT.
        /// </summary>
        public bool GetAccessCode(short slaveID, out ushort accessCode)
        {
            accessCode = 0;

            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();
                // Counts failed requests. A successful reply breaks out with the code.
                uint retryTimes = 0;
                do
                {
                    _communication.AsPacketFactory.Set4228FuncParamsActionType0000(slaveID);

                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    {
                        // A failed request is retried at once with a new Set call, with no pause
                        // between attempts.
                        retryTimes++;
                        continue;
                    }
                    else
                    {
                        // This code is what PreHwDownload passes on and what
                        // HandleResponseBlockException may replace.
                        accessCode = _communication.AsPacketFactory.ResponseBlock.AccessCode;
                        break;
                    }
                } while (retryTimes <= MAX_RETRY_COUNT);

                // For example, six failed requests leave retryTimes at 6, which ends the loop and
                // reports the last factory error.
                if (retryTimes >= MAX_RETRY_COUNT)
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        public bool ReleaseAccessCode(short slaveID, ushort accessCode)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // Releases the code with action type 0x0001. HandleResponseBlockException does not
                // check this call's result.
                _communication.AsPacketFactory.Set4228FuncParamsActionType0001(slaveID, accessCode);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        public bool GetModuleDataRead4221(short slaveID, int beginAddress, int wordCount, out List<ushort> configData)
        {
            configData = null;

            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // Reads wordCount words from beginAddress. Unlike IoModuleDataRead, no rack or
                // slot is given.
                _communication.AsPacketFactory.Set4221FuncParams(slaveID, beginAddress, wordCount);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // A reply with a different word count is rejected rather than partly returned.
                if ((int)wordCount != _communication.AsPacketFactory.ResponseBlock.WordCount)
                    return CommunicationFailedOrCancelled(Language.WordCountIncorrect);

                // A matching count of zero leaves configData null while the method still returns
                // true.
                if (_communication.AsPacketFactory.ResponseBlock.WordCount > 0)
                {
                    configData = new List<ushort>();
                    using (MemoryStream memoryStream = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        for (int readNo = 0; readNo < _communication.AsPacketFactory.ResponseBlock.WordCount; readNo++)
                        {
                            configData.Add(binaryReader.ReadUInt16().ReverseBytes());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // The finally block also runs after the failure paths, which have already closed
                // the link and cleared the flag.
                if (!IsKeepCommunication)
                    _communication.Close();
            }

            return true;
        }


        /// <summary>
        /// Module parameters are data area 0 of the module read.
        /// </summary>
        public bool GetModuleParameter(short slaveID, int bid, int sid, int beginAddress, int wordCount, out List<ushort> configData)
        {
            return IoModuleDataRead(slaveID, bid, sid, 0, beginAddress, wordCount, out configData);
        }

        public bool IoModuleDataRead(short slaveID, int bid, int sid, int dataArea, int beginAddress, int wordCount, out List<ushort> configData)
        {
            configData = null;

            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();
                // Same read as GetModuleDataRead4221, but addressed to one rack slot and data area
                // through 4254.
                _communication.AsPacketFactory.Set4254FuncParams(slaveID, bid, sid, dataArea, beginAddress, wordCount);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // Same count check as GetModuleDataRead4221.
                if ((int)wordCount != _communication.AsPacketFactory.ResponseBlock.WordCount)
                    return CommunicationFailedOrCancelled(Language.WordCountIncorrect);

                if (_communication.AsPacketFactory.ResponseBlock.WordCount > 0)
                {
                    configData = new List<ushort>();
                    using (MemoryStream memoryStream = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        for (int readNo = 0; readNo < _communication.AsPacketFactory.ResponseBlock.WordCount; readNo++)
                        {
                            configData.Add(binaryReader.ReadUInt16().ReverseBytes());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                    _communication.Close();
            }
            return true;
        }

        public bool Send0x42E1(short slaveID, ushort areaCode, byte[] payload)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // The area code goes into the parameters, and the first 6 bytes of payload follow
                // as data.
                _communication.AsPacketFactory.Set42E1FuncParams(slaveID, areaCode);
                // Always sends 6 payload bytes, so payload must hold at least 6.
                byte[] pack = _communication.AsPacketFactory.Pack(payload, 6);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                    _communication.Close();
            }
            return true;
        }

        public bool Send0x42E8(short slaveID, ushort status)
        {
            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                // The status goes into the parameters, and the request has no payload.
                _communication.AsPacketFactory.Set42E8FuncParams(slaveID, status);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                    _communication.Close();
            }
            return true;
        }

        /// <summary>
        /// Polls every 500 ms until RestoreQuantity is nonzero, the task is cancelled, or 120 s
        /// pass. Cancel returns true.
        /// </summary>
        public bool QueryWriteToFlashProgress(short slaveId, ReferenceInt accessCode, int totalDataLength, ReferenceBool isTaskCanceled)
        {
            try
            {
                // Elapsed time is measured with DateTime.UtcNow, so local daylight-saving changes
                // do not shift the 120 s limit.
                DateTime startTime = DateTime.UtcNow;
                // Uses the link as it is. Nothing here opens it, and nothing closes it on success
                // or cancel.
                while (!isTaskCanceled.Value)
                {
                    // The Ah factory builds this request with the access code and the values 2 and
                    // 0 in the parameters.
                    _communication.AhPacketFactory.Set4212FuncParams(slaveId, accessCode.Value, 2, 0);
                    byte[] pack = _communication.AhPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AhPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());

                    // Any nonzero RestoreQuantity ends the wait with true.
                    if (_communication.AhPacketFactory.ResponseBlock.RestoreQuantity != 0)
                    {
                        break;
                    }
                    else
                    {
                        // For example, after about 240 empty polls of 500 ms the elapsed time
                        // passes 120000 ms. The call then fails with the no-response message,
                        // without closing the link.
                        if ((DateTime.UtcNow - startTime).TotalMilliseconds > QUERY_RESTORE_QUANTITY_MAX_OPERATION_PERIOD)
                        {
                            LastErrorMessage = Language.MessageNoResponseFromPlc;
                            return false;
                        }

                        Thread.Sleep(QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND);
                    }
                }
            }
            catch
            {
                // Exceptions end the wait with false and no message, and the link is left as it
                // was.
                return false;
            }

            return true;
        }
        #region IO-Link
        /// <summary>
        /// Connects, checks the CPU, then writes device settings, input data and output data for
        /// each port in list order. Errors are prefixed with the 1-based port number.
        /// </summary>
        public MyResult IOLinkDownload(AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, DownloadMasterInfo downloadMaster, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // PortCount must be nonzero. With 4 ports each port adds 25 to the progress after the
            // starting 20.
            int everyPortProgressValue = 100 / downloadMaster.PortCount;

            // Opens the link if needed and sets IsKeepCommunication, so the steps below share it
            // until the final Close.
            MyResult result = CheckCommgr(isTaskCanceled);
            if (!result.Result) return result;
            if (progressNotify != null)
                progressNotify(10);

            // Checks the CPU code against the project, so a mismatch fails before any port is
            // written.
            result = CheckMainModule(asStructureGetDeviceDataAndCheck, downloadMaster.SlaveId, isTaskCanceled, true);
            if (!result.Result) return result;
            if (progressNotify != null)
                progressNotify(20);

            foreach (var portInfo in downloadMaster.DownloadPortInfoList)
            {
                // Per port, in list order: device settings first, then the input block, then the
                // output block. The first failing step ends the whole download.
                result = DownloadDeviceSetting(downloadMaster.BID, downloadMaster.SID, downloadMaster.SlaveId, portInfo.PortIndex, portInfo.DeviceSetting, isTaskCanceled);
                if (!result.Result)
                {
                    // The failing port is named 1-based: PortIndex 0 gives "Port: 1: " followed by
                    // the step's message and a line break.
                    result.ErrorMessage = string.Format("Port: {0}: {1}", portInfo.PortIndex + 1, result.ErrorMessage) + Environment.NewLine;
                    return result;
                }

                result = DownloadProcessData(portInfo.ProcessDataInput, downloadMaster.BID, downloadMaster.SID, downloadMaster.SlaveId, portInfo.PortIndex, isTaskCanceled);
                if (!result.Result)
                {
                    result.ErrorMessage = string.Format("Port: {0}: {1}", portInfo.PortIndex + 1, result.ErrorMessage) + Environment.NewLine;
                    return result;
                }

                result = DownloadProcessData(portInfo.ProcessDataOutput, downloadMaster.BID, downloadMaster.SID, downloadMaster.SlaveId, portInfo.PortIndex, isTaskCanceled);
                if (!result.Result)
                {
                    result.ErrorMessage = string.Format("Port: {0}: {1}", portInfo.PortIndex + 1, result.ErrorMessage) + Environment.NewLine;
                    return result;
                }

                // Progress follows PortIndex, not list position. With 4 ports, PortIndex 1 reports
                // 20 + 25 * 2 = 70.
                if (progressNotify != null)
                    progressNotify(20 + everyPortProgressValue * (portInfo.PortIndex + 1));
            }

            if (progressNotify != null)
                progressNotify(100);

            // Success closes the link and clears the flag.
            _communication.Close();
            this.IsKeepCommunication = false;
            return new MyResult() { Result = true };
        }

        public MyResult IOLinkUpload(AsStructureUpload asStructure, ref UploadMasterInfo uploadMasterInfo, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // PortCount 0 throws DivideByZeroException here, before any request, because this
            // method has no try block.
            int everyPortProgressValue = 100 / uploadMasterInfo.PortCount;

            MyResult result = CheckCommgr(isTaskCanceled);
            if (!result.Result) return new MyResult()
            {
                Result = result.Result,
                ErrorMessage = result.ErrorMessage
            };

            // Same CPU-code check as the download path.
            result = CheckMainModule(asStructure, uploadMasterInfo.SlaveId, isTaskCanceled, true);
            if (!result.Result) return new MyResult()
            {
                Result = result.Result,
                ErrorMessage = result.ErrorMessage
            };

            // Each port's setting is read into a new UploadPortInfo, which replaces the entry at
            // the same index. UploadPortInfoList must already hold PortCount entries.
            for (int portIndex = 0; portIndex < uploadMasterInfo.PortCount; portIndex++)
            {
                // Port indexes run from 0 to PortCount - 1, and each port's setting is read with
                // 4258 area 0x0004.
                UploadPortInfo uploadPortInfo = new UploadPortInfo((byte)portIndex);
                var myResult = UploadDeviceSetting(uploadMasterInfo.BID, uploadMasterInfo.SID, uploadMasterInfo.SlaveId, (byte)portIndex, isTaskCanceled);
                if (!myResult.Result)
                {
                    return new MyResult()
                    {
                        Result = myResult.Result,
                        ErrorMessage = string.Format("Port: {0}, {1}", uploadPortInfo.PortIndex + 1, myResult.ErrorMessage) + Environment.NewLine
                    };
                }
                uploadPortInfo.DeviceSetting = myResult.ReturnValue;
                // Replaces the entry at that index. A list shorter than PortCount throws
                // ArgumentOutOfRangeException, which this method does not catch.
                uploadMasterInfo.UploadPortInfoList[portIndex] = uploadPortInfo;
            }

            if (progressNotify != null)
                progressNotify(100);

            // Closes the link and clears the flag once every port has been read.
            _communication.Close();
            this.IsKeepCommunication = false;
            return new MyResult() { Result = true };
        }

        public MyResult IOLinkScan(ref List<ScanMasterInfo> scanModuleList, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // An empty list is reported as a failure, not a no-op.
            if (!scanModuleList.Any())
                return new MyResult() { Result = false, ErrorMessage = "No IO-Link master need to scan." };

            // Opens the link for the whole scan and checks for cancel.
            MyResult result = CheckCommgr(isTaskCanceled);
            if (!result.Result) return new MyResult()
            {
                Result = result.Result,
                ErrorMessage = result.ErrorMessage
            };

            if (progressNotify != null)
                progressNotify(55);

            // Every module is told to start scanning before any module is polled, so their scans
            // run at the same time.
            result = NoticeIOLinkScan(scanModuleList, isTaskCanceled);
            if (!result.Result) return new MyResult()
            {
                Result = result.Result,
                ErrorMessage = result.ErrorMessage
            };

            if (progressNotify != null)
                progressNotify(60);

            // The private Scan waits about 10 s before the first module. It then polls each
            // module's status and reads the devices found.
            result = Scan(ref scanModuleList, progressNotify, isTaskCanceled);
            if (!result.Result) return new MyResult()
            {
                Result = result.Result,
                ErrorMessage = result.ErrorMessage
            };

            if (progressNotify != null)
                progressNotify(95);

            // Closes the link after every module has been read.
            _communication.Close();
            this.IsKeepCommunication = false;
            return new MyResult() { Result = true };
        }

        // 單獨掃描
        public MyResult IOLinkScan(AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, short slaveId, ushort prodCode, ref ScanMasterInfo scanModuleInfo, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // 檢查Cancel
            if (isTaskCanceled.Value)
            {
                // The cancel result is false, and computing it also closes the link through the
                // shared failure path.
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }
            // 檢查生產碼
            descriptionNotify(Language.PreparingToScan);
            // The CPU check comes first, and the remaining steps use the link it opened.
            MyResult result = CheckMainModule(asStructureGetDeviceDataAndCheck, slaveId, isTaskCanceled, true);
            if (!result.Result) return result;

            // progressNotify and descriptionNotify are called without null checks in this
            // overload, so both callbacks must be supplied.
            progressNotify(10);

            // 檢查Cancel
            if (isTaskCanceled.Value)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }

            descriptionNotify("確認要掃描的模組在不在");
            // Checks that the slot reports prodCode before the scan is triggered.
            result = CheckModuleIsExisted(prodCode, scanModuleInfo.SlaveId, scanModuleInfo.BID, scanModuleInfo.SID, isTaskCanceled);
            if (!result.Result) return result;

            progressNotify(20);

            // 檢查Cancel
            if (isTaskCanceled.Value)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }

            // 通知開始掃描IO-Link
            descriptionNotify(Language.StartingScan);
            // Writes the scan request to word 0x0650 of the module.
            result = NoticeIOLinkScanByOneModule(scanModuleInfo, isTaskCanceled);
            if (!result.Result) return result;

            progressNotify(40);

            // 檢查Cancel
            if (isTaskCanceled.Value)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }

            // Waits 10 s with progress from 41, then polls the scan status up to 30 times.
            descriptionNotify(Language.WaitingForScan);
            // 設定模組IO-Link掃描狀態
            result = SetIOLinkScanStatus(scanModuleInfo, progressNotify, isTaskCanceled);
            if (!result.Result) return result;

            progressNotify(80);
            // 檢查Cancel
            if (isTaskCanceled.Value)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }
            // Reads device information for each port that reported a device.
            descriptionNotify(Language.Scanning);
            // 獲取模組IO-Link掃描資訊
            result = IOLinkScanIfPortHasDevice(scanModuleInfo, isTaskCanceled);
            if (!result.Result) return result;

            progressNotify(100);
            // Unlike the list overload, success here does not close the link.
            return new MyResult()
            {
                Result = true
            };
        }

        public MyResult WriteIoLinkProcessDataData(short slaveID, short startAddress, byte[] data)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                // Builds a Modbus function 0x10 request with startAddress and the value 0x0001,
                // and sends data as the payload.
                _communication.ModbusPacketFactory.Set10FuncParams(slaveID, startAddress, 0x0001);
                byte[] pack = _communication.ModbusPacketFactory.Pack(data, data.Length);
                byte[] receive = _communication.SendAndReceive(pack);
                // No empty-buffer test here. An empty or rejected reply is reported with the
                // Modbus factory's error.
                if (!_communication.ModbusPacketFactory.Unpack(receive))
                {
                    return new MyResult() { Result = false, ErrorMessage = _communication.ModbusPacketFactory.GetLastError() };
                }
            }
            catch (Exception ex)
            {
                return new MyResult() { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
            finally
            {
                // The finally block closes the link and clears the flag on every path, even when
                // the link was open before the call.
                _communication.Close();
                this.IsKeepCommunication = false;
            }
            return new MyResult() { Result = true };
        }

        public MyResult IOLinkIsduCommunicate(IsduCommunicateInfo isduCommunicateInfo)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                // 因為有獨立發送和獨立接收
                // 所以至少會發送2次 第1次回應請求已經接收 第2.3...次回應Isdu結果
                int areaCode = 0x04;
                // The request goes to word 0x0600 of area 0x0004, and the answer is polled from
                // word 0x0628 of the same area.
                int beginAddress = 0x0600;
                // h600代表Isdu請求首碼知外 多1個byte的編號
                var isduRequestResult = isduCommunicateInfo.GetIsduRequest();
                if (!isduRequestResult.Result)
                {
                    return new MyResult() { Result = false, ErrorMessage = isduRequestResult.ErrorMessage };
                }
                // Raw request bytes built by IsduCommunicateInfo, sent as they are.
                byte[] data = isduRequestResult.ReturnValue;
                // Rounds odd byte counts up. For example, a 5-byte request is 3 words.
                int wordCount = (data.Length + 1) / 2;
                // Written with 4253 to the module at BID and SID, using the rounded-up word count.
                _communication.AsPacketFactory.Set4253FuncParams(isduCommunicateInfo.SlaveId, isduCommunicateInfo.BID, isduCommunicateInfo.SID, areaCode, beginAddress, wordCount);
                byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] receive = _communication.SendAndReceive(pack);
                // CommunicationFailedOrCancelled is called for its side effects, recording the
                // message and closing the link, and the result is built separately.
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                {
                    CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    return new MyResult() { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
                }

                // 等待從站需要時間
                Thread.Sleep(200);

                // 獲取結果
                // 5 = 2MSB (長度末端(2byte：第一個byte固定為0x00、第二個byte為真正資料)(0x00,0xD2) + 2LSB（同上) + 1CRC (CRC:亂數->有比對需求可以比對) = 總長度
                int numberByte = 5;
                // 最新獲取資料的byte數
                // 如果datalength 206 +5 / 2 是 最新得到的資料長度佔用數量
                int resultLength = (isduCommunicateInfo.DataByteLength + numberByte + 1) / 2;
                // Never reads fewer than 4 words. DataByteLength 1 gives (1+6)/2=3, which is
                // raised to 4, and 206 gives 106.
                if (resultLength < 4)
                {
                    resultLength = 4;
                }
                int resultAreaCode = 0x04;
                // Start of the answer area. Each poll reads resultLength words from here.
                int resultBeginAddress = 0x0628;
                // Up to 9 polls, 200 ms apart. Polling stops at the first success or error answer.
                for (int i = 0; i < 9; i++)
                {
                    _communication.AsPacketFactory.Set4254FuncParams(isduCommunicateInfo.SlaveId, isduCommunicateInfo.BID, isduCommunicateInfo.SID, resultAreaCode, resultBeginAddress, resultLength);
                    pack = _communication.AsPacketFactory.Pack(null, 0);
                    receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    {
                        CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        return new MyResult() { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
                    }
                    // SetIsduResult decodes the answer. An answer that is neither Success nor
                    // Error leads to another poll.
                    isduCommunicateInfo.SetIsduResult(_communication.AsPacketFactory.ResponseBlock.Data);
                    // Success and Error answers both end with Result true, and the caller tells
                    // them apart through IsduResult.IsduAnswer.
                    if (isduCommunicateInfo.IsduResult.IsduAnswer == IsduCommunicateStatus.Sucess || isduCommunicateInfo.IsduResult.IsduAnswer == IsduCommunicateStatus.Error)
                    {
                        return new MyResult() { Result = true };
                    }
                    Thread.Sleep(200);
                }
            }
            catch (Exception ex)
            {
                return new MyResult() { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
            finally
            {
                _communication.Close();
                this.IsKeepCommunication = false;
            }

            // When nine polls bring no final answer, the loop ends here and Result is also true,
            // with IsduResult holding the last polled state. The finally block has already closed
            // the link.
            return new MyResult() { Result = true };
        }

        #region Common
        // 檢查通訊是否正常
        public MyResult CheckCommgr(ReferenceBool isTaskCanceled)
        {
            try
            {
                // Opens with IsKeepCommunication set, so the IO-Link steps that follow share one
                // link.
                if (!_communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    _communication.Open();
                }
                // 檢查Cancel
                if (isTaskCanceled.Value)
                {
                    // A cancel closes the link and returns false with the cancel text.
                    return new MyResult()
                    {
                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                        ErrorMessage = Language.Cancel
                    };
                }

            }
            catch (Exception ex)
            {
                return new MyResult() { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
            return new MyResult { Result = true };
        }
        // 檢查是否可以正常使用
        private MyResult CheckMainModule(AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, int slaveID, ReferenceBool isTaskCanceled, bool isNeedToCheckMainModule)
        {
            try
            {
                // 檢查生產碼
                if (isNeedToCheckMainModule)
                {
                    // Calls the public overload, which runs CheckMachineCode and sets the cancel
                    // text on a refusal.
                    MyResult result = CheckMainModule(asStructureGetDeviceDataAndCheck, (short)slaveID);
                    if (!result.Result)
                    {
                        // Routes the message through the shared failure path, so the link is
                        // closed and the flag cleared.
                        return new MyResult()
                        {
                            Result = CommunicationFailedOrCancelled(result.ErrorMessage),
                            ErrorMessage = result.ErrorMessage
                        };
                    }
                }

                // 檢查Cancel
                if (isTaskCanceled.Value)
                {
                    return new MyResult()
                    {
                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                        ErrorMessage = Language.Cancel
                    };
                }

            }
            catch (Exception ex)
            {
                return new MyResult() { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
            return new MyResult() { Result = true };
        }

        #endregion
        // 下載設定檔
        private MyResult DownloadDeviceSetting(int bid, int sid, int slaveID, byte portId, DeviceSetting deviceSetting, ReferenceBool isTaskCanceled)
        {
            try
            {

                // An area-0x0004 request for one port of the module at BID and SID, carrying the
                // packed DeviceSetting.
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0004(slaveID, bid, sid, portId);
                // Packing can fail before anything is sent, and that failure also closes the link.
                var packetResult = deviceSetting.Packet();
                if (!packetResult.Result)
                {
                    return new MyResult()
                    {
                        Result = CommunicationFailedOrCancelled(packetResult.ErrorMessage),
                        ErrorMessage = packetResult.ErrorMessage
                    };
                }
                byte[] data = packetResult.ReturnValue;
                byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
                // Cancel is checked after the send, so the setting is still written when cancel
                // was requested while the packet was being built.
                byte[] receive = _communication.SendAndReceive(pack);
                // 檢查Cancel
                if (isTaskCanceled.Value)
                {
                    return new MyResult()
                    {
                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                        ErrorMessage = Language.Cancel
                    };
                }
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                {
                    string messageError = string.Empty;
                    // Exception 0x8578 on write means the module does not match. Upload maps
                    // 0x8583 the same way.
                    if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8578)
                    {
                        // A module mismatch gets a readable message for the user, while
                        // LastErrorMessage keeps the factory's raw error.
                        messageError = Language.ModuleIsNotConsistent;
                    }
                    else
                    {
                        messageError = _communication.AsPacketFactory.GetLastError();
                    }
                    return new MyResult()
                    {
                        Result = CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError()),
                        ErrorMessage = messageError
                    };
                }
                // 檢查Cancel
                if (isTaskCanceled.Value)
                {
                    return new MyResult()
                    {
                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                        ErrorMessage = Language.Cancel
                    };
                }
            }
            catch (Exception ex)
            {
                return new MyResult() { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
            return new MyResult() { Result = true };
        }
        // 下載ProcessData
        private MyResult DownloadProcessData(ProcessData sourceProcessData, int bid, int sid, int slaveID, byte portId, ReferenceBool isTaskCanceled)
        {
            try
            {
                // A null port block throws and is returned as a failure by the catch. An empty
                // item list succeeds without sending.
                if (sourceProcessData == null)
                    throw new InvalidOperationException();

                // 檢查是否有ProcessData
                if (sourceProcessData.ProcessDataItemList.Any() == false)
                {
                    return new MyResult()
                    {
                        Result = true
                    };
                }

                // The packet list splits the items into one payload per request.
                MyResult<List<byte[]>> result = sourceProcessData.ProcessDataPacket();
                if (!result.Result)
                {
                    // This packing failure returns without closing the link.
                    return new MyResult()
                    {
                        Result = false,
                        ErrorMessage = result.ErrorMessage
                    };
                }
                // 每組資料用4byte
                List<byte[]> datas = result.ReturnValue;
                for (int i = 0; i < datas.Count; i++)
                {
                    byte[] data = datas[i];
                    // An area-0x0008 request per packet. Unlike the device setting, no port index
                    // goes into the parameters.
                    _communication.AsPacketFactory.Set4257FuncParamsAreaCode0008(slaveID, bid, sid);
                    byte[] pack = _communication.AsPacketFactory.Pack(data, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    // 檢查Cancel
                    if (isTaskCanceled.Value)
                    {
                        return new MyResult()
                        {
                            Result = CommunicationFailedOrCancelled(Language.Cancel),
                            ErrorMessage = Language.Cancel
                        };
                    }
                    // Same mismatch mapping as the device-setting write, for code 0x8578.
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    {
                        string messageError = string.Empty;
                        if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8578)
                        {
                            messageError = Language.ModuleIsNotConsistent;
                        }
                        else
                        {
                            messageError = _communication.AsPacketFactory.GetLastError();
                        }
                        return new MyResult()
                        {
                            Result = CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError()),
                            ErrorMessage = messageError
                        };
                    }
                    // 檢查Cancel
                    if (isTaskCanceled.Value)
                    {
                        return new MyResult()
                        {
                            Result = CommunicationFailedOrCancelled(Language.Cancel),
                            ErrorMessage = Language.Cancel
                        };
                    }
                }

            }
            catch (Exception ex)
            {
                return new MyResult() { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
            return new MyResult()
            {
                Result = true
            };
        }
        // 上傳ISplus上的IO-Link Master設定
        private MyResult<DeviceSetting> UploadDeviceSetting(int bid, int sid, int slaveID, byte portId, ReferenceBool isTaskCanceled)
        {
            try
            {

                // Reads one port's setting with 4258 area 0x0004, and DeviceSetting.Unpack decodes
                // the reply bytes.
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0004(slaveID, bid, sid, portId);
                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receive = _communication.SendAndReceive(pack);
                // 檢查Cancel
                if (isTaskCanceled.Value)
                {
                    return new MyResult<DeviceSetting>()
                    {
                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                        ErrorMessage = Language.Cancel
                    };
                }

                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                {
                    string messageError = string.Empty;
                    // On this read, exception 0x8583 maps to the mismatch message.
                    if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8583)
                    {
                        messageError = Language.ModuleIsNotConsistent;
                    }
                    else
                    {
                        messageError = _communication.AsPacketFactory.GetLastError();
                    }
                    return new MyResult<DeviceSetting>()
                    {
                        Result = CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError()),
                        ErrorMessage = messageError
                    };
                }
                // 檢查Cancel
                if (isTaskCanceled.Value)
                {
                    return new MyResult<DeviceSetting>()
                    {
                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                        ErrorMessage = Language.Cancel
                    };
                }
                // The decoded setting is returned, and IOLinkUpload stores it in a new
                // UploadPortInfo.
                DeviceSetting deviceSetting = DeviceSetting.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
                return new MyResult<DeviceSetting>()
                {
                    Result = true,
                    ReturnValue = deviceSetting
                };
            }
            catch (Exception ex)
            {
                return new MyResult<DeviceSetting>() { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

        // 掃描IO-Link，只通知現存的模組來掃描
        private MyResult NoticeIOLinkScan(List<ScanMasterInfo> scanModuleList, ReferenceBool isTaskCanceled)
        {
            try
            {
                // Modules are notified in list order, and the first failure stops the rest from
                // being notified.
                foreach (var module in scanModuleList)
                {
                    MyResult result = NoticeIOLinkScanByOneModule(module, isTaskCanceled);
                    if (!result.Result)
                        return result;
                }
                return new MyResult() { Result = true };
            }
            catch (Exception ex)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(ex.Message),
                    ErrorMessage = ex.Message
                };
            }
        }
        // 掃描IO-Link，只通知一個現存的模組來掃描
        private MyResult NoticeIOLinkScanByOneModule(ScanMasterInfo scanModule, ReferenceBool isTaskCanceled)
        {
            // ScanPack(false) returns null when the port count exceeds the limit. That is reported
            // with its own message.
            byte[] data = scanModule.ScanPack(false);
            if (data == null)
                return new MyResult() { Result = false, ErrorMessage = Language.TheNumberOfMouthwashExceedsTheLimit };

            int writeWordCount = (data.Length + 1) / 2;// 因為寫入資料byte數為奇數會無法換算wordcount 利用加1在除法得出正確的wordcount
            int writeAreaCode = 0x04;
            // Word 0x0650 of area 0x0004 is also the word that CancelIOLinkScan writes.
            int writeBeginAddress = 0x0650;

            _communication.AsPacketFactory.Set4253FuncParams(scanModule.SlaveId, scanModule.BID, scanModule.SID, writeAreaCode, writeBeginAddress, writeWordCount);
            byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
            byte[] receive = _communication.SendAndReceive(pack);
            // On failure the shared handler closes the link, and the result carries the factory
            // error.
            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
            {
                CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = _communication.AsPacketFactory.GetLastError()
                };
            }
            // After a notice is sent, cancelling writes the cancel pack, so the module does not
            // keep scanning.
            if (isTaskCanceled.Value)
            {
                return CancelIOLinkScan(scanModule);
            }
            return new MyResult() { Result = true };
        }
        // 掃描IO-Link
        private MyResult Scan(ref List<ScanMasterInfo> scanInfoList, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // 設定模組IO-Link掃描狀態
            MyResult SetIOLinkScanStatus(ScanMasterInfo iOLinkScan, int index)
            {
                // Same status poll as the class-level SetIOLinkScanStatus, but without its 10 s
                // wait. The module loop below waits once, before the first module.
                try
                {
                    int readAreaCode = 0x04;
                    int readBeginAddress = 0x0651; // 讀取掃描狀態
                    // 暫定最長檢查時間15秒，若最後沒成功就ERROR RETURN
                    for (int i = 0; i < 30; i++)
                    {
                        if (isTaskCanceled.Value)
                        {
                            return CancelIOLinkScan(iOLinkScan);
                        }
                        // HACK - 從0x04場域中Address0x0651開始按Word得到2Byte的LSB(結果，一律3(8byte中，最末端2bit，轉uint)) 這裡比較特別，因為是LSB寫入結果，且是Word所以會有2byte，但實際只有1byte，所以結果會是看最末端2bit
                        _communication.AsPacketFactory.Set4254FuncParams(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, readAreaCode, readBeginAddress, 1);
                        byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                        byte[] receive = _communication.SendAndReceive(pack);
                        if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        {
                            CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            return new MyResult()
                            {
                                Result = false,
                                ErrorMessage = _communication.AsPacketFactory.GetLastError()
                            };
                        }
                        // 獲取port4、3、2、1掃描狀態
                        byte[] data = _communication.AsPacketFactory.ResponseBlock.Data;
                        // ScanStatusUnpack updates this module's ScanPortInfoList, and a failed
                        // decode is returned as it is.
                        var scanStatusResult = iOLinkScan.ScanStatusUnpack(data);
                        if (!scanStatusResult.Result)
                            return scanStatusResult;
                        // 檢查是否都掃描成功(如果有一個port掃描中代表全部掃描中)
                        if (iOLinkScan.ScanPortInfoList.All(x => x.ScanStatus.DeviceStatus != ScanDeviceStatus.Scanning))
                        {
                            return new MyResult() { Result = true };
                        }
                        // Up to 30 polls 500 ms apart, about 15 s per module.
                        Thread.Sleep(500);
                    }
                    // After 30 polls with a port still scanning, the message names the module's
                    // BID and SID.
                    return new MyResult()
                    {
                        Result = false,
                        ErrorMessage = string.Format(Language.TheLimitOfRetryTimes, iOLinkScan.BID, iOLinkScan.SID)
                    };
                }
                catch (Exception ex)
                {
                    return new MyResult()
                    {
                        Result = CommunicationFailedOrCancelled(ex.Message),
                        ErrorMessage = ex.Message
                    };
                }
            }
            // 檢查每個Port是否有掃描到設備，如果有則會獲取資訊
            MyResult IOLinkScanIfPortHasDevice(ScanMasterInfo iOLinkScan)
            {
                // A module with no port entries throws InvalidOperationException out of the scan
                // instead of returning a result.
                if (!iOLinkScan.ScanPortInfoList.Any())
                    throw new InvalidOperationException();

                // Cancel is tested once here, before the ports. The class-level version also tests
                // it for each port.
                if (isTaskCanceled.Value)
                {
                    return CancelIOLinkScan(iOLinkScan);
                }
                // 如果Port有偵測到設備
                foreach (var item in iOLinkScan.ScanPortInfoList)
                {
                    switch (item.ScanStatus.DeviceStatus)
                    {
                        case ScanDeviceStatus.Exist:// 設備有偵測到
                            {
                                try
                                {
                                    // A 4252 area-0x0005 request for one port, whose reply is
                                    // decoded into ScanInformation.
                                    _communication.AsPacketFactory.Set4252FuncParamsAreaCode0005(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, item.PortIndex);
                                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                                    byte[] receive = _communication.SendAndReceive(pack);
                                    // 檢查Cancel
                                    if (isTaskCanceled.Value)
                                    {
                                        return new MyResult()
                                        {
                                            Result = CommunicationFailedOrCancelled(Language.Cancel),
                                            ErrorMessage = Language.Cancel
                                        };
                                    }
                                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                    {
                                        CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                        return new MyResult()
                                        {
                                            Result = false,
                                            ErrorMessage = _communication.AsPacketFactory.GetLastError()
                                        };
                                    }
                                    item.ScanInformation = ScanInformation.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
                                }
                                catch (Exception ex)
                                {
                                    return new MyResult()
                                    {
                                        Result = CommunicationFailedOrCancelled(ex.Message),
                                        ErrorMessage = ex.Message
                                    };
                                }
                                break;
                            }
                        case ScanDeviceStatus.NotExist:// 設備未偵測到
                            break;
                        // Unreachable after the status wait, which returns only when no port is
                        // Scanning. Any such value throws.
                        case ScanDeviceStatus.Scanning:// 掃描中(不會發生)
                        default:
                            throw new InvalidOperationException();
                    }

                }
                return new MyResult() { Result = true };
            }
            // Modules are handled one after another in list order, and the first failure stops the
            // loop.
            for (int i = 0; i < scanInfoList.Count; i++)
            {
                ScanMasterInfo item = scanInfoList[i];

                // 如果有多張IO-Link模組掃描需要延長時間
                if (i == 0)
                {
                    // Only before the first module: 20 half-second waits, 10 s in all, reporting
                    // progress 70, 75, 80 and 85.
                    for (int j = 0; j < 20; j++)
                    {
                        if (isTaskCanceled.Value)
                        {
                            return CancelIOLinkScan(item);
                        }
                        if (j % 5 == 0)
                        {
                            progressNotify(70 + j);
                        }
                        Thread.Sleep(500);
                    }
                }
                // Reported before each module's status poll.
                progressNotify(85);
                // 設定模組IO-Link掃描狀態
                MyResult result = SetIOLinkScanStatus(item, i);
                if (!result.Result) return result;
                // 檢查每個Port是否有掃描到設備，如果有則會獲取資訊
                result = IOLinkScanIfPortHasDevice(item);
                if (!result.Result) return result;
                scanInfoList[i] = item;
            }
            // IOLinkScan reports 95 after this returns.
            progressNotify(90);
            return new MyResult() { Result = true, };
        }
        // 設定模組IO-Link掃描狀態
        private MyResult SetIOLinkScanStatus(ScanMasterInfo iOLinkScan, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            try
            {
                // 因為需要點時間所以先等待10秒
                for (int i = 0; i < 20; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CancelIOLinkScan(iOLinkScan);
                    }
                    // Progress climbs from 41 to 60 during the 20 half-second waits, about 10 s in
                    // all.
                    progressNotify(40 + i + 1);
                    Thread.Sleep(500);
                }
                int readAreaCode = 0x04;
                int readBeginAddress = 0x0651; // 讀取掃描狀態
                // 暫定最長檢查時間15秒，若最後沒成功就ERROR RETURN
                for (int i = 0; i < 30; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CancelIOLinkScan(iOLinkScan);
                    }
                    // HACK - 從0x04場域中Address0x0651開始按Word得到2Byte的LSB(結果，一律3)
                    _communication.AsPacketFactory.Set4254FuncParams(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, readAreaCode, readBeginAddress, 1);
                    byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] receive = _communication.SendAndReceive(pack);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    {
                        CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        return new MyResult()
                        {
                            Result = false,
                            ErrorMessage = _communication.AsPacketFactory.GetLastError()
                        };
                    }
                    // 獲取port4、3、2、1掃描狀態
                    byte[] data = _communication.AsPacketFactory.ResponseBlock.Data;
                    // Same decode and all-ports-done test as the nested poll in Scan.
                    var scanStatusResult = iOLinkScan.ScanStatusUnpack(data);
                    if (!scanStatusResult.Result)
                        return scanStatusResult;
                    // 檢查是否都掃描成功(如果有一個port掃描中代表全部掃描中)
                    if (iOLinkScan.ScanPortInfoList.All(x => x.ScanStatus.DeviceStatus != ScanDeviceStatus.Scanning))
                    {
                        return new MyResult() { Result = true };
                    }
                    if (i % 2 == 0)
                    {
                        // Every other poll. For example, i=10 reports 75.
                        progressNotify(60 + (i * 3 / 2));
                    }
                    Thread.Sleep(500);
                }
                // After 30 unfinished polls, about 15 s, the message names BID and SID.
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = string.Format(Language.TheLimitOfRetryTimes, iOLinkScan.BID, iOLinkScan.SID)
                };
            }
            catch (Exception ex)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(ex.Message),
                    ErrorMessage = ex.Message
                };
            }
        }

        // 獲取模組IO-Link掃描狀態，如果有偵測到設備則會獲取資訊
        private MyResult IOLinkScanIfPortHasDevice(ScanMasterInfo iOLinkScan, ReferenceBool isTaskCanceled)
        {
            // Cancel is checked before the empty-list test, so a cancelled scan does not throw
            // here.
            if (isTaskCanceled.Value)
            {
                return CancelIOLinkScan(iOLinkScan);
            }
            if (!iOLinkScan.ScanPortInfoList.Any())
                throw new InvalidOperationException();
            // 如果Port有偵測到設備
            foreach (var item in iOLinkScan.ScanPortInfoList)
            {
                if (isTaskCanceled.Value)
                {
                    return CancelIOLinkScan(iOLinkScan);
                }
                // Exist reads the port's device information, and NotExist skips the port. Scanning
                // or any other value throws.
                switch (item.ScanStatus.DeviceStatus)
                {
                    case ScanDeviceStatus.Exist:// 設備有偵測到
                        {
                            try
                            {
                                // One 4252 area-0x0005 request per port with a device, using that
                                // port's index.
                                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0005(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, item.PortIndex);
                                byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
                                byte[] receive = _communication.SendAndReceive(pack);
                                // 檢查Cancel
                                if (isTaskCanceled.Value)
                                {
                                    return new MyResult()
                                    {
                                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                                        ErrorMessage = Language.Cancel
                                    };
                                }
                                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                                {
                                    CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                    return new MyResult()
                                    {
                                        Result = false,
                                        ErrorMessage = _communication.AsPacketFactory.GetLastError()
                                    };
                                }
                                item.ScanInformation = ScanInformation.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
                            }
                            catch (Exception ex)
                            {
                                return new MyResult()
                                {
                                    Result = CommunicationFailedOrCancelled(ex.Message),
                                    ErrorMessage = ex.Message
                                };
                            }
                            break;
                        }
                    case ScanDeviceStatus.NotExist:// 設備未偵測到
                        break;
                    case ScanDeviceStatus.Scanning:// 掃描中(不會發生)
                    default:
                        throw new InvalidOperationException();
                }
            }
            return new MyResult() { Result = true };
        }

        private MyResult CheckModuleIsExisted(ushort prodCode, int slaveId, int bid, int sid, ReferenceBool isTaskCanceled)
        {
            // 0x001F0200
            // 0200是LSB 1F是MSB
            int getBeginAddress()
            {
                int beginAddress = 0x0200; //主模組
                // CPU rack modules are at 0x0200+sid. Remote rack BID b starts at 0x0230 +
                // 0x10*(b-2), so BID 3 SID 2 is 0x0242.
                if (bid > 1)
                    beginAddress = 0x0230 + (0x10 * (bid - 2));
                return beginAddress + sid;
            }
            if (isTaskCanceled.Value)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }
            int beginAddress = getBeginAddress();
            // Reads the one product-code word at the computed address with 4221.
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, beginAddress, 1);
            byte[] pack = _communication.AsPacketFactory.Pack(null, 0);
            byte[] receive = _communication.SendAndReceive(pack);// C221 0200 0001 D221 0001 0001 FFAA C2BB
            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
            {
                CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = _communication.AsPacketFactory.GetLastError()
                };
            }
            byte[] data = _communication.AsPacketFactory.ResponseBlock.Data;
            // One word is expected, which is exactly 2 bytes.
            if (data.Length != 2)
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = "Data array length is wrong."
                };
            ushort checkCode = 0;
            using (MemoryStream bufferArea = new MemoryStream(data))
            using (BinaryReader binaryReader = new BinaryReader(bufferArea))
            {
                // A big-endian word, so bytes 0x00 0x1F give 0x001F.
                checkCode = binaryReader.ReadUInt16().ReverseBytes();
            }

            // Only an exact match passes.
            if (checkCode != prodCode)
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = Language.ModuleDoesNotMatch
                };

            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Writes the cancel pack to the scan command word. It then records Cancel and closes the
        /// link, but returns OK so callers pass it straight back.
        /// </summary>
        private MyResult CancelIOLinkScan(ScanMasterInfo scanMasterInfo)
        {
            // ScanPack(true) builds the cancel command, which is written as one word at the scan
            // command address.
            byte[] data = scanMasterInfo.ScanPack(true);
            int areaCode = 0x04;
            int beginAddress = 0x0650;

            _communication.AsPacketFactory.Set4253FuncParams(scanMasterInfo.SlaveId, scanMasterInfo.BID, scanMasterInfo.SID, areaCode, beginAddress, 1);
            byte[] pack = _communication.AsPacketFactory.Pack(data, data.Length);
            byte[] receive = _communication.SendAndReceive(pack);
            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
            {
                CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = _communication.AsPacketFactory.GetLastError()
                };
            }
            // Records the cancel text and closes the link after a successful write.
            CommunicationFailedOrCancelled(Language.Cancel);
            return MyResult.OK();
        }
        #endregion


        // 檢查是否可以正常使用
        public MyResult CheckMainModule(AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, short slaveID)
        {
            // 檢查通訊是否正常
            if (!_communication.IsConnected())
            {
                // Sets IsKeepCommunication when it opens the link, so CheckMachineCode does not
                // close it. The IO-Link flows close it at their end.
                this.IsKeepCommunication = true;
                _communication.Open();
            }
            // 檢查生產碼
            if (!CheckMachineCode(slaveID, asStructureGetDeviceDataAndCheck))
            {
                // A refusal swaps in the cancel text, and other failures keep the message that
                // CheckMachineCode recorded.
                if (IsCancelled)
                    LastErrorMessage = Language.Cancel;
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = LastErrorMessage
                };
            }

            // On success the link stays open for the next step.
            return new MyResult() { Result = true };
        }
        /// <summary>
        /// 執行不成功結束處理
        /// </summary>
        /// <param name="message"></param>
        /// <returns>通訊失敗、被取消</returns>
        protected bool CommunicationFailedOrCancelled(string message)
        {
            // Every call overwrites LastErrorMessage, closes the link and clears
            // IsKeepCommunication, then returns false so callers can write return
            // CommunicationFailedOrCancelled(...).
            LastErrorMessage = message;
            _communication.Close();
            this.IsKeepCommunication = false;
            return false;
        }
        private bool GetProductName(int slaveId, out string productName)
        {
            productName = string.Empty;
            // A Modbus function 0x2B request on the Modbus factory, followed by the three payload
            // bytes.
            _communication.ModbusPacketFactory.Set2BFuncParams((short)slaveId);
            // Modbus read device identification: MEI type 0x0E, read code 2, starting at object 5.
            byte[] pack2 = { 0x0E, 0x02, 0x05 };
            byte[] pack = _communication.ModbusPacketFactory.Pack(pack2, pack2.Length);
            byte[] receive = _communication.SendAndReceive(pack);
            // A failure closes the link through the shared handler before CheckMachineCode writes
            // its own message.
            if (!_communication.ModbusPacketFactory.Unpack(receive))
                return CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());

            // Object 5 is looked up in the parsed identification list.
            MyResult<string> myResult = GetObjectValueByObjectId(5);
            if (!myResult.Result)
                return CommunicationFailedOrCancelled(Language.WordCountIncorrect);

            productName = myResult.ReturnValue;

            return true;
        }
        private MyResult<string> GetObjectValueByObjectId(byte objectId)
        {
            // Parses the Modbus factory's last reply, so it must follow a successful 0x2B
            // exchange.
            ReadBasicIdentification readBasicIdentification = new ReadBasicIdentification();
            if (!readBasicIdentification.Unpack(_communication.ModbusPacketFactory.ResponseBlock.Data))
                return new MyResult<string> { Result = false };

            try
            {
                // Object bytes become a hex string and then ASCII text. A missing object makes
                // First throw, which returns a failed result.
                string value = readBasicIdentification.ObjectDataList.First(x => x.Item1 == objectId).Item3.ByteArrayToHexString();
                return new MyResult<string>
                {
                    Result = true,
                    ReturnValue = value.ConvertHexStringToAsciiString()
                };
            }
            catch (InvalidOperationException)
            {
                // Only the InvalidOperationException from First becomes a failed result, and other
                // exceptions propagate.
                return new MyResult<string> { Result = false };
            }
        }
        /// <summary>
        /// Exception 0x7203 releases the old access code and fetches a new one into accessCode.
        /// Exception 0x7406 keeps the code for a resend. Any other code ends the operation.
        /// </summary>
        protected bool HandleResponseBlockException(short slaveID, ref ushort accessCode)
        {
            switch (_communication.AsPacketFactory.ResponseBlock.ExceptCode)
            {
                case 0x7203: // Invalid accessCode
                    // The old code is released first, and the result of the release is not
                    // checked.
                    ReleaseAccessCode(slaveID, accessCode);
                    // On success accessCode holds the new code, which PostHwDownload stores back
                    // into the shared reference.
                    if (!GetAccessCode(slaveID, out accessCode))
                        return false;
                    break;
                case 0x7406:
                    // accessCode resending
                    return true;
                default:
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
            return true;
        }
    }
}
