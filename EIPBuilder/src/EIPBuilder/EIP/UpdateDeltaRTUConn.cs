/*
 * Moves Delta RTU connection settings between an INI-style hardware file and the EIP connection
 * blocks, in both directions. The two UpdateConnFromHWConfig overloads read the RTUpkt section of
 * that file (an error-action hex string and a comma-separated RTU entry). They merge in the rack
 * devices' config bytes and sizes, and fill an EIPBlock or DataExBlock, using ConnectionEds for
 * EDS sizes and flags. WriteDeltaRTUToDlhwFile goes the other way. It decodes uploaded
 * data-exchange packets and matches each one to a module on the same line by IP. It then writes
 * RTU, DIO or AIO entries into that module's RIO.dlhw, or passes grouped per-IP EDS settings to
 * the configuration code. GetMasterDev turns a master device code into the letter prefix used to
 * build tag addresses for the master-mode check.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Delta.IO;
using EIPBuilder.Utility;
using EIPBuilder.Callback;
using EIPBuilder.Parameter;
using EIPBuilder.NetworkNode;
using Delta.General;
using Resource.Resx;
using DataHandling = EIPBuilder.Utility.DataHandling;


namespace EIPBuilder.EIP
{
    /// <summary>
    /// Holds no fields. Each method creates its own Ini and ConnectionEds objects, so the only
    /// state shared between calls is the files they read and write.
    /// </summary>
    public static class UpdateDeltaRTUConn
    {
        /// <summary>
        /// Fills an EIP block from the RTU section of a hardware file (rtuHwwPath) and the rack
        /// device list. Returns false and sets CannotSetUpDeltaRTU on any exception.
        /// </summary>
        public static bool UpdateConnFromHWConfig(ref EIPBlock blk, string rtuHwwPath, List<AHRTUDevice> RTUHWDic)
        {
            try
            {
                // Con answers every EDS lookup below (sizes, adjustable lengths, config size, tag
                // connection) for blk.AdapterEdsName together with the connection key taken from
                // the file.
                ConnectionEds Con = new ConnectionEds();
                Ini ini = new Ini(rtuHwwPath);
                // Reads key RtuErrAct_0 from section RTUpkt and passes an empty default for a
                // missing key.
                string _ParamAct = ini.ReadString("RTUpkt", "RtuErrAct_0", "", 1000);
                if (string.IsNullOrWhiteSpace(_ParamAct))
                {
                    // A missing error-action entry becomes 32 zeros so the first 16 config bytes
                    // are always written.
                    for (int i = 0; i < 32; i++)
                    {
                        _ParamAct += "0";
                    }
                }
                else
                {
                    // Short values are zero-padded to 32 chars; longer values are not cut, so more
                    // than 16 pieces can be written into ConfigData.
                    _ParamAct = _ParamAct.PadRight(32, '0');
                }
                // The 32-char hex string is cut into 2-char pieces, giving 16 entries that fill
                // ConfigData[0..15]; every piece must parse as a byte or the whole update fails.
                List<string> _TmpStrArr = DataHandling.FragmentStringPacket(_ParamAct, 2);
                for (int i = 0; i < _TmpStrArr.Count; i++)
                {
                    // Each piece is parsed as hex, so "1F" gives 31. A non-hex piece throws
                    // FormatException, and the method returns false with the earlier bytes already
                    // overwritten.
                    blk.ConfigData[i] = Convert.ToByte(_TmpStrArr[i], 16);
                }
                // Device config data is appended after the 16 error-action bytes, in list order,
                // skipping AIO devices. The total must fit in blk.ConfigData or Array.Copy throws.
                int _AIOStartIdx = 16;
                // Devices are taken in RTUHWDic order, and that order alone decides where each
                // device's bytes land in ConfigData.
                foreach (AHRTUDevice _AHRTUObj in RTUHWDic)
                {
                    if (!_AHRTUObj.isAIO)
                    {
                        // With two non-AIO devices of 4 and 6 config bytes, the first goes to
                        // ConfigData[16..19] and the second to ConfigData[20..25].
                        Array.Copy(_AHRTUObj.ConfigData, 0, blk.ConfigData, _AIOStartIdx, _AHRTUObj.ConfigData.Length);
                        _AIOStartIdx += _AHRTUObj.ConfigData.Length;
                    }
                }
                string _CrossString = ini.ReadString("RTUpkt", "RTU", "", 1000);
                // Example entry "0x0539,0,0,100,200,key,20,MULTICAST,RPI x 4,TRIGGER_CYCLIC" gives
                // InAddress "D100", OutAddress "D200", ConnectionKey "key" and RPI 20000. This is
                // the same layout that WriteDeltaRTUToDlhwFile writes.
                string _InDevStart = _CrossString.Split(',')[3];
                string _OutDevStart = _CrossString.Split(',')[4];
                string _RTUPath = _CrossString.Split(',')[5];
                // The RTU entry is a comma list; fields 3..9 are input start, output start,
                // connection path, RPI in ms, multicast, timeout and trigger mode. RPI is stored
                // in microseconds, so "10" becomes 10000. Fewer than ten fields or a non-numeric
                // RPI throws and lands in the catch.
                uint _RPIStrArr = (Convert.ToUInt32(_CrossString.Split(',')[6])) * 1000;
                string _Multicast = _CrossString.Split(',')[7];
                string _Timeout = _CrossString.Split(',')[8];
                string _TriggerMode = _CrossString.Split(',')[9];
                // The connection key must be set on blk before the EDS lookups below, because each
                // of them reads blk.ConnectionKey.
                blk.ConnectionKey = _RTUPath;
                // GetT2O_Size returns an int that Convert.ToUInt16 narrows. A negative value or
                // one above 65535 throws OverflowException into the catch.
                UInt16 _T2OSize = Convert.ToUInt16(Con.GetT2O_Size(blk.AdapterEdsName, blk.ConnectionKey));
                UInt16 _O2TSize = Convert.ToUInt16(Con.GetO2T_Size(blk.AdapterEdsName, blk.ConnectionKey));
                blk.ReadAmount = _T2OSize.ToString();
                blk.WriteAmount = _O2TSize.ToString();
                // Only the first non-AIO device's sizes are added to the EDS sizes, even when
                // several non-AIO devices are present.
                if (RTUHWDic.Exists(x => x.isAIO == false))
                {
                    // ReadAmount was just set from _T2OSize, so the value round-trips through its
                    // string form. An EDS size of 32 plus a device t2OSize of 8 gives "40".
                    int _ReadAmInt = Convert.ToInt32(blk.ReadAmount);
                    _ReadAmInt += RTUHWDic.Find(x => x.isAIO == false).t2OSize;
                    blk.ReadAmount = _ReadAmInt.ToString();
                    int _WriteAmInt = Convert.ToInt32(blk.WriteAmount);
                    _WriteAmInt += RTUHWDic.Find(x => x.isAIO == false).O2tSize;
                    blk.WriteAmount = _WriteAmInt.ToString();
                }
                // Both start at 0 before the first isAdjustLength call.
                int oldTSize = 0, oldOSize = 0;
                // Both calls share oldTSize/oldOSize by ref, so the second call sees whatever the
                // first one left in them.
                blk.CanAdjestRead = Con.isAdjustLength(true, blk.AdapterEdsName, blk.ConnectionKey, ref oldTSize, ref oldOSize);
                blk.CanAdjestWrite = Con.isAdjustLength(false, blk.AdapterEdsName, blk.ConnectionKey, ref oldTSize, ref oldOSize);
                // A config size of zero is the only case that changes isCfgZero.
                UInt16 _ConfigSize = Con.GetConfigSize(blk.AdapterEdsName, blk.ConnectionKey);
                // isCfgZero is only ever set here, never cleared, so a block reused after a
                // nonzero config keeps its earlier flag.
                if (_ConfigSize == 0)
                {
                    blk.isCfgZero = true;
                }
                // UseTag is only ever set to "1" here. When the EDS reports no tag connection, the
                // block's earlier value is left as it was.
                if (Con.IsTagConnect(blk.AdapterEdsName, blk.ConnectionKey))
                {
                    blk.UseTag = "1";
                }
                // In/out start addresses from the file are prefixed with the D device.
                blk.InAddress = "D" + _InDevStart;
                blk.OutAddress = "D" + _OutDevStart;
                blk.Multicast = _Multicast;
                blk.TriggerMode = _TriggerMode;
                // RPI is kept in microseconds as a uint. Timeout, Multicast and TriggerMode keep
                // the file's text unchanged, such as "RPI x 4" and "TRIGGER_CYCLIC" as the writer
                // below produces them.
                blk.RPI = _RPIStrArr;
                blk.Timeout = _Timeout;
                // Cleared only after every field is assigned. An exception part-way leaves the
                // fields set so far (ConfigData bytes, ConnectionKey, amounts) changed, while the
                // catch sets the flag to true.
                blk.CannotSetUpDeltaRTU = false;
                return true;
            }
            catch (Exception ex)
            {
                // The exception is neither rethrown nor shown, so the caller learns of the failure
                // only from the false return and this flag.
                blk.CannotSetUpDeltaRTU = true;
                return false;
            }
        }

        /// <summary>
        /// Same steps as the EIPBlock overload, applied to a DataExBlock; keep the two in step when
        /// editing.
        /// </summary>
        public static bool UpdateConnFromHWConfig(ref DataExBlock blk, string rtuHwwPath, List<AHRTUDevice> RTUHWDic)
        {
            try
            {
                // Mirrors the EIPBlock version step for step, including the ConfigData layout: 16
                // error-action bytes followed by each non-AIO device's bytes.
                ConnectionEds Con = new ConnectionEds();
                Ini ini = new Ini(rtuHwwPath);
                string _ParamAct = ini.ReadString("RTUpkt", "RtuErrAct_0", "", 1000);
                if (string.IsNullOrWhiteSpace(_ParamAct))
                {
                    for (int i = 0; i < 32; i++)
                    {
                        _ParamAct += "0";
                    }
                }
                else
                {
                    _ParamAct = _ParamAct.PadRight(32, '0');
                }
                List<string> _TmpStrArr = DataHandling.FragmentStringPacket(_ParamAct, 2);
                // As in the EIPBlock overload, a padded value longer than 32 characters writes
                // more than 16 bytes, and the device data still starts at index 16, over the tail
                // of those bytes.
                for (int i = 0; i < _TmpStrArr.Count; i++)
                {
                    blk.ConfigData[i] = Convert.ToByte(_TmpStrArr[i], 16);
                }
                int _AIOStartIdx = 16;
                foreach (AHRTUDevice _AHRTUObj in RTUHWDic)
                {
                    if (!_AHRTUObj.isAIO)
                    {
                        Array.Copy(_AHRTUObj.ConfigData, 0, blk.ConfigData, _AIOStartIdx, _AHRTUObj.ConfigData.Length);
                        _AIOStartIdx += _AHRTUObj.ConfigData.Length;
                    }
                }
                // The RTU entry needs at least ten comma fields. Split runs once per field read,
                // so a short entry throws IndexOutOfRangeException at the first missing index.
                string _CrossString = ini.ReadString("RTUpkt", "RTU", "", 1000);
                string _InDevStart = _CrossString.Split(',')[3];
                string _OutDevStart = _CrossString.Split(',')[4];
                string _RTUPath = _CrossString.Split(',')[5];
                uint _RPIStrArr = (Convert.ToUInt32(_CrossString.Split(',')[6])) * 1000;
                string _Multicast = _CrossString.Split(',')[7];
                string _Timeout = _CrossString.Split(',')[8];
                string _TriggerMode = _CrossString.Split(',')[9];
                blk.ConnectionKey = _RTUPath;
                UInt16 _T2OSize = Convert.ToUInt16(Con.GetT2O_Size(blk.AdapterEdsName, blk.ConnectionKey));
                UInt16 _O2TSize = Convert.ToUInt16(Con.GetO2T_Size(blk.AdapterEdsName, blk.ConnectionKey));
                blk.ReadAmount = _T2OSize.ToString();
                blk.WriteAmount = _O2TSize.ToString();
                if (RTUHWDic.Exists(x => x.isAIO == false))
                {
                    int _ReadAmInt = Convert.ToInt32(blk.ReadAmount);
                    // Find returns the first non-AIO device in list order; both lookups here pick
                    // that same device.
                    _ReadAmInt += RTUHWDic.Find(x => x.isAIO == false).t2OSize;
                    blk.ReadAmount = _ReadAmInt.ToString();
                    int _WriteAmInt = Convert.ToInt32(blk.WriteAmount);
                    _WriteAmInt += RTUHWDic.Find(x => x.isAIO == false).O2tSize;
                    blk.WriteAmount = _WriteAmInt.ToString();
                }
                int oldTSize = 0, oldOSize = 0;
                // oldTSize and oldOSize both start at 0 and are passed by ref to both calls,
                // exactly as in the EIPBlock overload.
                blk.CanAdjestRead = Con.isAdjustLength(true, blk.AdapterEdsName, blk.ConnectionKey, ref oldTSize, ref oldOSize);
                blk.CanAdjestWrite = Con.isAdjustLength(false, blk.AdapterEdsName, blk.ConnectionKey, ref oldTSize, ref oldOSize);
                UInt16 _ConfigSize = Con.GetConfigSize(blk.AdapterEdsName, blk.ConnectionKey);
                if (_ConfigSize == 0)
                {
                    blk.isCfgZero = true;
                }
                if (Con.IsTagConnect(blk.AdapterEdsName, blk.ConnectionKey))
                {
                    blk.UseTag = "1";
                }
                blk.InAddress = "D" + _InDevStart;
                blk.OutAddress = "D" + _OutDevStart;
                blk.Multicast = _Multicast;
                blk.TriggerMode = _TriggerMode;
                blk.RPI = _RPIStrArr;
                blk.Timeout = _Timeout;
                // Reached only when every parse and lookup above has succeeded.
                blk.CannotSetUpDeltaRTU = false;
                return true;
            }
            catch (Exception ex)
            {
                blk.CannotSetUpDeltaRTU = true;
                return false;
            }
        }

        /// <summary>
        /// Turns uploaded data-exchange packets into RIO.dlhw entries and per-device connection
        /// settings. Packets whose vendor is the DVP ES/EX value write a DIO entry directly; other
        /// RTUs are grouped by IP into config settings; packets matched by label are collected and
        /// written afterwards as AIO entries. All errors are shown in a message box and swallowed.
        /// </summary>
        public static void WriteDeltaRTUToDlhwFile(bool callByLoadFile, ModuleInfo moduleInfo, DataExFileProcess fp, DataExFwPacket[] uploadItem, string tempFilePath, BaseOperator Operator)
        {
            try
            {
                // Called before any packet is read. SlaveDataExchTagDic, checked below for
                // master-mode packets, belongs to the same DataExchTag class.
                DataExchTag.AddTagToDataExchTagDic();
                // lineId starts at 0 and keeps that value if moduleInfo is not found on any line.
                int lineId = 0;
                bool isGetLineId = false;
                // Finds the line that carries moduleInfo. If no match is found, lineId stays 0 and
                // line 0's connections are used.
                foreach (int _lineId in Operator.GetAllLineId())
                {
                    List<ConnectionInfo> connInfoList = Operator.GetAllConnectionFromLine(_lineId);
                    foreach (ConnectionInfo connInfo in connInfoList)
                    {
                        // Modules are compared with ==, so the match depends on how ModuleInfo
                        // defines equality (reference identity unless the operator is overloaded).
                        ModuleInfo curModuleInfo = Operator.GetModule(connInfo.NodeId, connInfo.IsRightModule, connInfo.SlotIdx, connInfo.ModuleType);
                        if (moduleInfo == curModuleInfo)
                        {
                            lineId = connInfo.LineId;
                            isGetLineId = true;
                            break;
                        }
                    }
                    if (isGetLineId) { break; }
                }

                // These connections are searched by port IP in both the main pass and the deferred
                // AIO pass.
                List<ConnectionInfo> lineConn = Operator.GetAllConnectionFromLine(lineId);
                // Keyed by the dotted IP string. Each RTUData collects port-number-to-EDS-path
                // pairs for one non-DVP RTU and is handed to the configuration code after the
                // loop.
                Dictionary<string, RTUData> rtuDataDic = new Dictionary<string, RTUData>();

                // Cleared after the first warning, so later master-mode packets skip the tag check
                // entirely.
                bool isChkMasterConn = true;

                // Holds DVP packets whose module name already contains their label. They are
                // written as AIO entries after the main loop.
                List<DataExFwPacket> notRDIOList = new List<DataExFwPacket>();
                for (int i = 0; i < uploadItem.Length; i++)
                {
                    // Master-mode tag checking runs only for a live upload, and the warning is
                    // shown at most once per call.
                    if (!callByLoadFile && uploadItem[i].conn_mode == (byte)DataExFwPacket.CONN_MODE.DXCHG_CONN_MODE_MASTER)
                    {
                        if (isChkMasterConn)
                        {
                            // An empty slave tag dictionary means no address can match, so the
                            // warning is shown without building an address.
                            if (DataExchTag.SlaveDataExchTagDic.Count == 0)
                            {
                                XtraMessageBox.Show(MultiLanguage.GetString("IOConn", "NO_CORRESPOND_TAG"), MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                isChkMasterConn = false;
                            }
                            else
                            {
                                // The address is the device prefix followed by the decimal
                                // instance; for example, the D code with instance 100 gives
                                // "D100". It must equal a tag's Address string exactly, including
                                // case.
                                string masterAddr = "";
                                //AH10EN is 32bits address.
                                if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                                {
                                    string _assType = GetMasterDev(fp.ReverseBytes(uploadItem[i].t2o_M_Dev));
                                    uint _assAddress = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                    masterAddr = _assType + _assAddress.ToString();
                                }
                                else if (EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
                                {
                                    string _assType = GetMasterDev(fp.ReverseBytes(uploadItem[i].t2o_M_Dev));
                                    uint _assAddress = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                    masterAddr = _assType + _assAddress.ToString();
                                }
                                else
                                {
                                    // Other modules read the 16-bit t2o_M_inst_other field instead
                                    // of the 32-bit AH field used above.
                                    string _assType = GetMasterDev(fp.ReverseBytes(uploadItem[i].t2o_M_Dev));
                                    ushort _assAddress = fp.ReverseBytes(uploadItem[i].t2o_M_inst_other);
                                    masterAddr = _assType + _assAddress.ToString();
                                }
                                bool isGetMatchAddr = false;
                                // Linear scan over all slave tags; the first equal Address ends
                                // it.
                                foreach (var tag in DataExchTag.SlaveDataExchTagDic)
                                {
                                    if (tag.Value.Address == masterAddr)
                                    {
                                        isGetMatchAddr = true;
                                        break;
                                    }
                                }
                                if (!isGetMatchAddr)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("IOConn", "NO_CORRESPOND_TAG"), MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    isChkMasterConn = false;
                                }
                            }
                        }
                    }
                    // 0xFFFF in RTU_index marks a packet with no RTU; it is skipped.
                    if (uploadItem[i].RTU_index != DataExFileProcess.NO_RTU)
                    {
                        ushort _host_ip_0 = fp.ReverseBytes(uploadItem[i].host_ip_0);
                        ushort _host_ip_1 = fp.ReverseBytes(uploadItem[i].host_ip_1);
                        Int16 _ip1 = (Int16)((_host_ip_0 & 0xFF00) >> 0x08);
                        Int16 _ip2 = (Int16)((_host_ip_0 & 0xFF));
                        Int16 _ip3 = (Int16)((_host_ip_1 & 0xFF00) >> 0x08);
                        Int16 _ip4 = (Int16)((_host_ip_1 & 0xFF));
                        string ipString = _ip1 + "." + _ip2 + "." + _ip3 + "." + _ip4;

                        ModuleInfo conModuleInfo = null;
                        NodeInfo conNodeInfo = null;

                        // The first connection whose port IP text equals ipString supplies the
                        // node and module. If none matches, both stay null and the packet is
                        // dropped without a message.
                        foreach (ConnectionInfo conn in lineConn)
                        {
                            var _tmpIPString = DataHandling.IpUintToStr(conn.PortIPAddr);
                            if (_tmpIPString == ipString)
                            {
                                conNodeInfo = Operator.GetNode(conn.NodeId);
                                conModuleInfo = Operator.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType);
                                break;
                            }

                        }

                        if (conModuleInfo != null)
                        {
                            // Reads the first 16 bytes of label_name in the system default code
                            // page; Trim removes whitespace only. A label that trims to empty is
                            // contained in every name, so such a packet counts as matching.
                            string labelName = Encoding.Default.GetString(uploadItem[i].label_name, 0, 16).Trim();

                            string conModName = Path.GetFileNameWithoutExtension(conModuleInfo.DescFilePath);
                            bool needWriteConn = true;

                            // A module whose description file name contains the packet label is
                            // treated as already matching; for the DVP vendor it is deferred to
                            // the AIO pass instead of writing a DIO entry.
                            if (conModName.Contains(labelName))
                            {
                                needWriteConn = false;
                            }
                            else
                            {
                                needWriteConn = true;
                            }

                            // Only this vendor takes the DIO/AIO path. Every other vendor goes to
                            // the rtuDataDic branch whatever needWriteConn holds.
                            if (fp.ReverseBytes(uploadItem[i].vendor) == (ushort)DataExFwPacket.VENDOR.VENDOR_DVP_ES_EX)
                            {
                                if (needWriteConn)
                                {
                                    ConnectionEds Con = new ConnectionEds();
                                    // Each module has its own RIO.dlhw in a folder named by its
                                    // CreateTime under the project path. The Ini writes below go
                                    // to that file.
                                    string dlhwPath = ProjectInfo.ProjectPath + "\\" + conModuleInfo.CreateTime + "\\RIO.dlhw";

                                    Ini ini = new Ini(dlhwPath);

                                    int uploadT2OSize = 0;
                                    int uploadO2TSize = 0;
                                    // Sizes come from the packet after ReverseBytes and are
                                    // compared with the EDS sizes found from the connection key
                                    // below.
                                    uploadT2OSize = fp.ReverseBytes(uploadItem[i].t2o_size);
                                    uploadO2TSize = fp.ReverseBytes(uploadItem[i].o2t_size);

                                    ushort uploadT2OInst = fp.ReverseBytes(uploadItem[i].t2o_inst);
                                    ushort uploadO2TInst = fp.ReverseBytes(uploadItem[i].o2t_inst);

                                    //get device name
                                    string deviceName = "";
                                    string connectionKey = "";

                                    string multicastString = "";

                                    string matchTimeoutStr = "";

                                    string matchTriggerModeStr = "";

                                    // These master instances become fields 3 and 4 of the RTU
                                    // entry, which UpdateConnFromHWConfig later reads back as the
                                    // D start addresses.
                                    uint uploadT2OBigIdleAuxInst = 0, uploadO2TBigIdleAuxInst = 0;

                                    //Find master instance
                                    if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                                    {
                                        byte _connMode = uploadItem[i].conn_mode;
                                        if (_connMode == (byte)(DataExFwPacket.CONN_MODE.DXCHG_CONN_MODE_MASTER))
                                        {
                                            uploadT2OBigIdleAuxInst = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                        }
                                        else
                                        {
                                            uploadT2OBigIdleAuxInst = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                        }
                                        uploadO2TBigIdleAuxInst = fp.ReverseBytes(uploadItem[i].o2t_M_inst_ah);
                                    }
                                    //AH500 and AH10EMC
                                    else if (EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
                                    {
                                        uploadT2OBigIdleAuxInst = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                        uploadO2TBigIdleAuxInst = fp.ReverseBytes(uploadItem[i].o2t_M_inst_ah);
                                    }
                                    else
                                    {
                                        uploadT2OBigIdleAuxInst = fp.ReverseBytes(uploadItem[i].t2o_M_inst_other);
                                        uploadO2TBigIdleAuxInst = fp.ReverseBytes(uploadItem[i].o2t_M_inst_other);
                                    }

                                    // connectionKey starts empty and is filled by reference from
                                    // the output/input instance pair. It is the key for both EDS
                                    // size lookups that follow.
                                    Con.GetConnectionKeyFromInst(conModuleInfo.DescFilePath, uploadO2TInst, uploadT2OInst, ref connectionKey);
                                    int edsT2OSize = Con.GetT2O_Size(conModuleInfo.DescFilePath, connectionKey);
                                    int edsO2TSize = Con.GetO2T_Size(conModuleInfo.DescFilePath, connectionKey);
                                    // A zero size in the packet means the EDS default is used,
                                    // which makes the DIO_IOLength delta 0.
                                    if (uploadT2OSize == 0)
                                    {
                                        uploadT2OSize = edsT2OSize;
                                    }
                                    if (uploadO2TSize == 0)
                                    {
                                        uploadO2TSize = edsO2TSize;
                                    }

                                    // Packet RPI is in microseconds and is stored in ms; 20000
                                    // becomes 20, with integer division truncating any remainder.
                                    uint uploadRPIValue = fp.ReverseBytes(uploadItem[i].o2t_rpi_usec) / 1000;

                                    string _cfgData = "";
                                    // The first 16 config bytes become 32 hex chars for the
                                    // error-action entry, and the rest go to DIO_ConfigData.
                                    // cfg_data must hold at least 16 bytes.
                                    for (int j = 0; j < 16; j++)
                                    {
                                        // Each byte becomes two upper-case hex digits, so 0x0A
                                        // gives "0A".
                                        _cfgData = _cfgData + uploadItem[i].cfg_data[j].ToString("X2");
                                    }

                                    string _cfgData_AIO = "";
                                    // When cfg_data has exactly 16 bytes this loop runs zero times
                                    // and DIO_ConfigData is written empty; 20 bytes give 8 hex
                                    // characters.
                                    for (int kk = 16; kk < uploadItem[i].cfg_data.Length; kk++)
                                    {
                                        _cfgData_AIO = _cfgData_AIO + uploadItem[i].cfg_data[kk].ToString("X2");
                                    }

                                    // The connection type is compared in packet byte order, so the
                                    // constant is reversed rather than the field. 0x40 means
                                    // point-to-point and 0x20 means multicast; any other value
                                    // leaves the string empty and still writes it.
                                    if (uploadItem[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x40u))
                                    {
                                        multicastString = "POINT_TO_POINT";
                                    }
                                    else if (uploadItem[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x20u))
                                    {
                                        multicastString = "MULTICAST";
                                    }
                                    else
                                    {
                                        // Only shows a message box. Processing continues, and the
                                        // entry is written with an empty multicast field.
                                        XtraMessageBox.Show(string.Format("BUG Multicast值錯誤"));
                                    }

                                    //比對transport_trigger，取出Dlhw需要的值!!
                                    switch (fp.ReverseBytes(uploadItem[i].rpi_tout))
                                    {
                                        case 0x00: //0000 0000
                                            matchTimeoutStr = "RPI x 4";
                                            break;
                                        case 0x01: //0000 0001
                                            matchTimeoutStr = "RPI x 8";
                                            break;
                                        case 0x02: //0000 0010
                                            matchTimeoutStr = "RPI x 16";
                                            break;
                                        case 0x03: //0000 0011
                                            matchTimeoutStr = "RPI x 32";
                                            break;
                                        case 0x04: //0000 0100
                                            matchTimeoutStr = "RPI x 64";
                                            break;
                                        case 0x05: //0000 0101
                                            matchTimeoutStr = "RPI x 128";
                                            break;
                                        case 0x06: //0000 0110
                                            matchTimeoutStr = "RPI x 256";
                                            break;
                                        case 0x07: //0000 0111
                                            matchTimeoutStr = "RPI x 512";
                                            break;
                                        default:
                                            XtraMessageBox.Show(string.Format("BUG Get Timeout value error"));
                                            break;
                                    }

                                    // Convert.ToString with base 16 gives lowercase hex with no
                                    // padding, so 33 becomes "21". This text is what hex2binary
                                    // works on.
                                    string transPortT = Convert.ToString((int)fp.ReverseBytes(uploadItem[i].trigger_mode), 16);

                                    // The trigger bits are taken from the hex text of the trigger
                                    // field; 1, 2 and 4 select cyclic, change and application.
                                    UInt32 matchTriggerModeInt = Con.hex2binary(transPortT, 4, 6);
                                    // Any result other than 1, 2 or 4 shows a message and leaves
                                    // the trigger text empty; this includes a mix of bits such as
                                    // 3.
                                    switch (matchTriggerModeInt)
                                    {
                                        case 1:
                                            matchTriggerModeStr = "TRIGGER_CYCLIC";
                                            break;
                                        case 2:
                                            matchTriggerModeStr = "TRIGGER_CHANGE";
                                            break;
                                        case 4:
                                            matchTriggerModeStr = "TRIGGER_APPLICATION";
                                            break;
                                        default:
                                            XtraMessageBox.Show(string.Format("BUG trigger mode值錯誤"));
                                            break;
                                    }

                                    // The product name from the module's description file is the
                                    // key looked up in the NAMETODELTA section of
                                    // DeviceMapping.ini beside the EIP executable. The lookup
                                    // passes an empty default.
                                    string _tag_Name = Con.GetDeviceProName(conModuleInfo.DescFilePath);
                                    string _DeltaDevicePath = ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini";
                                    Ini DMini = new Ini(_DeltaDevicePath);
                                    deviceName = DMini.ReadString("NAMETODELTA", _tag_Name, "", 1000); //0x0101//[0x0BC60539]

                                    // A 10-char mapped name such as "0x0BC60539" is shortened to
                                    // its last four hex digits, "0x0539".
                                    if (deviceName.StartsWith("0x") && deviceName.Length == 10)
                                    {
                                        deviceName = deviceName.Substring(deviceName.Length - 4);
                                        deviceName = "0x" + deviceName;
                                    }

                                    _cfgData = _cfgData.PadRight(32, '0');
                                    // RPI here is in milliseconds, for example 20, and
                                    // UpdateConnFromHWConfig multiplies it back to 20000. The two
                                    // zeros fill the positions that AIO entries use for backplane
                                    // and slot.
                                    string dropStr = deviceName + ",0,0," + uploadT2OBigIdleAuxInst + "," + uploadO2TBigIdleAuxInst + "," + connectionKey + "," + uploadRPIValue + "," + multicastString + "," + matchTimeoutStr + "," + matchTriggerModeStr;
                                    //寫入Config
                                    //RIOMod-1000,0,0,T2O,O2T,ConnPath,RPI,Multicast,Timeout,triggerMode
                                    ini.WriteString("RTUpkt", "DIO_IOLength", ((uploadT2OSize - edsT2OSize) / sizeof(System.UInt16)) + "," + ((uploadO2TSize - edsO2TSize) / sizeof(System.UInt16)));
                                    // Written under RtuErrActRead_0, a different key from the
                                    // RtuErrAct_0 that UpdateConnFromHWConfig reads.
                                    ini.WriteString("RTUpkt", "RtuErrActRead_0", _cfgData);
                                    ini.WriteString("RTUpkt", "RTU", dropStr);
                                    ini.WriteString("RTUpkt", "DIO_ConfigData", _cfgData_AIO);
                                    // DIO_cnt is fixed at 1. A second DVP packet matched to the
                                    // same module overwrites the RTU, DIO_IOLength and config keys
                                    // written here.
                                    ini.WriteString("RTUpkt", "DIO_cnt", "1");

                                }
                                else
                                {
                                    // The packet is kept unchanged and fully decoded again in the
                                    // AIO pass.
                                    notRDIOList.Add(uploadItem[i]);
                                }
                            }
                            else
                            {
                                ConnectionEds Con = new ConnectionEds();

                                // Instance ids and EDS identity fields pass through ReverseBytes
                                // before use, as in the DVP branch.
                                ushort _outputInstanceId = fp.ReverseBytes(uploadItem[i].o2t_inst);
                                ushort _inputInstanceId = fp.ReverseBytes(uploadItem[i].t2o_inst);

                                string _tmpVendor = fp.ReverseBytes(uploadItem[i].vendor).ToString("X4");
                                string _tmpDevtype = fp.ReverseBytes(uploadItem[i].devtype).ToString("X4");
                                string _tmpCode = fp.ReverseBytes(uploadItem[i].code).ToString("X4");
                                // Only the low 7 bits of the major revision go into the EDS file
                                // name; each of the five parts is 4 hex digits.
                                string _tmpMajor = ((ushort)(0x7f & (fp.ReverseBytes(uploadItem[i].major)))).ToString("X4");
                                string _tmpMinor = fp.ReverseBytes(uploadItem[i].minor).ToString("X4");
                                // Vendor 1, device type 12, code 0x0100, major 0x81 and minor 2
                                // give "0001000C010000010002", which is 20 hex characters.
                                string _edsName = _tmpVendor + _tmpDevtype + _tmpCode + _tmpMajor + _tmpMinor;

                                // GetEdsPath and the name are joined without adding a separator.
                                string edsPath = ProjectInfo.GetEdsPath() + _edsName + ".eds";
                                string connectionKey = "";

                                //EdsFile要帶出真正的Connection path匹配的port
                                if (conModuleInfo.DescFilePath.Contains(edsPath))
                                {
                                    // When the module's own description file already is this EDS,
                                    // the lookup uses it alone. Otherwise the module's file is
                                    // passed as an extra argument.
                                    Con.GetConnectionKeyFromInst(edsPath, _outputInstanceId, _inputInstanceId, ref connectionKey);
                                }
                                else
                                {
                                    Con.GetConnectionKeyFromInst(edsPath, _outputInstanceId, _inputInstanceId, ref connectionKey, conModuleInfo.DescFilePath);
                                }

                                int portNum = 0;
                                // Some EDS paths number ports from 1 while the packet counts from
                                // 0, so those get +1.
                                if (Con.PortAddrMinusOne(edsPath, connectionKey, conModuleInfo.DescFilePath))
                                {
                                    //Com port need +1
                                    portNum = fp.ReverseBytes(uploadItem[i].port_addr) + 1;
                                }
                                else
                                {
                                    portNum = fp.ReverseBytes(uploadItem[i].port_addr);
                                }

                                if (rtuDataDic.ContainsKey(ipString))
                                {
                                    // Dictionary.Add throws on a repeated port for the same IP,
                                    // which aborts the remaining packets through the outer catch.
                                    rtuDataDic[ipString].Config.Add(portNum, edsPath);
                                }
                                else
                                {
                                    RTUData _newRTUData = new RTUData()
                                    {
                                        ModInfo = conModuleInfo,
                                        NodeInfo = conNodeInfo,
                                        ChassisEdsPath = ProjectInfo.GetEdsPath() + Encoding.Default.GetString(uploadItem[i].tag_name, 0, 40).Trim() + ".eds",
                                        Config = new Dictionary<int, string> { { portNum, edsPath } },
                                    };

                                    rtuDataDic.Add(ipString, _newRTUData);
                                }

                            }
                        }
                    }
                }

                // Loading a file updates the settings silently; a live upload goes through the
                // configuration edit path.
                if (callByLoadFile)
                {
                    if (rtuDataDic.Count != 0)
                    {
                        foreach (KeyValuePair<string, RTUData> rtuData in rtuDataDic)
                        {
                            ConfigurationData configData = new ConfigurationData()
                            {
                                ChassisEdsPath = rtuData.Value.ChassisEdsPath,
                                Config = rtuData.Value.Config,
                            };

                            // One call per RTU IP, in dictionary enumeration order, with the port
                            // map gathered above.
                            NotifyDataExchange.UpdateConfigSetting(rtuData.Value.NodeInfo, rtuData.Value.ModInfo, configData);
                        }
                    }
                }
                else
                {
                    if (rtuDataDic.Count != 0)
                    {
                        foreach (KeyValuePair<string, RTUData> rtuData in rtuDataDic)
                        {
                            ConfigurationData configData = new ConfigurationData()
                            {
                                ChassisEdsPath = rtuData.Value.ChassisEdsPath,
                                Config = rtuData.Value.Config,
                            };

                            // Same per-IP data as the load-file branch, sent through
                            // ConfigurationEdit instead.
                            ConfigurationEdit.UploadFromDataExchange(rtuData.Value.NodeInfo, rtuData.Value.ModInfo, configData);
                        }
                    }
                }

                // With no deferred DVP packets the AIO pass is skipped.
                if (notRDIOList.Count == 0)
                {
                    return;
                }

                // Deferred packets are grouped by raw IP words, and each group is handled in port
                // order so that AIO_1..n follow the slot order.
                var items = from p in notRDIOList
                            group p by p.host_ip_0.ToString() + p.host_ip_1.ToString() into g
                            select g;

                foreach (var item in items)
                {
                    List<DataExFwPacket> result = item.ToList<DataExFwPacket>();
                    // Sorted by the raw port_addr field before byte reversal. Each packet's
                    // position after sorting sets the N in its AIO_N key.
                    result = result.OrderBy(x => x.port_addr).ToList();
                    for (int i = 0; i < result.Count; i++)
                    {
                        ConnectionEds Con = new ConnectionEds();
                        ushort _host_ip_0 = fp.ReverseBytes(result[i].host_ip_0);
                        ushort _host_ip_1 = fp.ReverseBytes(result[i].host_ip_1);
                        Int16 _ip1 = (Int16)((_host_ip_0 & 0xFF00) >> 0x08);
                        Int16 _ip2 = (Int16)((_host_ip_0 & 0xFF));
                        Int16 _ip3 = (Int16)((_host_ip_1 & 0xFF00) >> 0x08);
                        Int16 _ip4 = (Int16)((_host_ip_1 & 0xFF));
                        string ipString = _ip1 + "." + _ip2 + "." + _ip3 + "." + _ip4;

                        ModuleInfo conModuleInfo = null;

                        // Unlike the main pass, no NodeInfo is looked up here. Only the module is
                        // needed, for the connection-key lookup and the file path.
                        foreach (ConnectionInfo conn in lineConn)
                        {
                            var _tmpIPString = DataHandling.IpUintToStr(conn.PortIPAddr);
                            if (_tmpIPString == ipString)
                            {
                                conModuleInfo = Operator.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType);
                                break;
                            }

                        }


                        // Microseconds are turned into milliseconds by integer division, as in the
                        // DIO branch, so 20500 gives 20.
                        uint _uploadRPIValue = fp.ReverseBytes(result[i].o2t_rpi_usec) / 1000;
                        ushort _portAddress = fp.ReverseBytes(result[i].port_addr);

                        string _tmpVendor = fp.ReverseBytes(result[i].vendor).ToString("X4");
                        string _tmpDevtype = fp.ReverseBytes(result[i].devtype).ToString("X4");
                        string _tmpCode = fp.ReverseBytes(result[i].code).ToString("X4");
                        string _tmpMajor = ((ushort)(0x7f & (fp.ReverseBytes(result[i].major)))).ToString("X4");
                        string _tmpMinor = fp.ReverseBytes(result[i].minor).ToString("X4");
                        string _pathPrefix = ProjectInfo.GetEdsPath();
                        string _path = _pathPrefix + _tmpVendor + _tmpDevtype + _tmpCode + _tmpMajor + _tmpMinor + ".eds";
                        // Here the product name comes from the EDS built from the packet's
                        // identity fields, not from the module's description file as in the DIO
                        // branch.
                        string _tag_Name = Con.GetDeviceProName(_path);

                        uint uploadT2OBigIdleAuxInst = 0, uploadO2TBigIdleAuxInst = 0;
                        if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                        {
                            byte _connMode = result[i].conn_mode;
                            if (_connMode == (byte)(DataExFwPacket.CONN_MODE.DXCHG_CONN_MODE_MASTER))
                            {
                                uploadT2OBigIdleAuxInst = fp.ReverseBytes(result[i].t2o_M_inst_ah);
                            }
                            else
                            {
                                uploadT2OBigIdleAuxInst = fp.ReverseBytes(result[i].t2o_M_inst_ah);
                            }
                            uploadO2TBigIdleAuxInst = fp.ReverseBytes(result[i].o2t_M_inst_ah);
                        }
                        //AH500 and AH10EMC with 32bits
                        else if (EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
                        {
                            uploadT2OBigIdleAuxInst = fp.ReverseBytes(result[i].t2o_M_inst_ah);
                            uploadO2TBigIdleAuxInst = fp.ReverseBytes(result[i].o2t_M_inst_ah);
                        }
                        else
                        {
                            uploadT2OBigIdleAuxInst = fp.ReverseBytes(result[i].t2o_M_inst_other);
                            uploadO2TBigIdleAuxInst = fp.ReverseBytes(result[i].o2t_M_inst_other);
                        }

                        string _cfgData = "";

                        // All cfg_data bytes go into the entry's last field, without the 16-byte
                        // split used in the DIO branch.
                        for (int j = 0; j < result[i].cfg_data.Length; j++)
                        {
                            _cfgData = _cfgData + result[i].cfg_data[j].ToString("X2");
                        }
                        //繞Client的function，用Server API自行收集inst及key
                        ushort _outputInstanceId = fp.ReverseBytes(result[i].o2t_inst);
                        ushort _inputInstanceId = fp.ReverseBytes(result[i].t2o_inst);

                        string _tmpConnectionKey = "";
                        string multicastString = "";
                        string matchTimeoutString = "";
                        string matchTriggerModeString = "";

                        // conModuleInfo is null when no line connection has this IP, and this line
                        // then throws.
                        Con.GetConnectionKeyFromInst(_path, _outputInstanceId, _inputInstanceId, ref _tmpConnectionKey, conModuleInfo.DescFilePath);
                        if (result[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x40u))
                        {
                            multicastString = "POINT_TO_POINT";
                        }
                        else if (result[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x20u))
                        {
                            multicastString = "MULTICAST";
                        }
                        else
                        {
                            XtraMessageBox.Show(string.Format("BUG Multicast值錯誤"));
                        }


                        //比對transport_trigger，取出Dlhw需要的值!!
                        switch (fp.ReverseBytes(result[i].rpi_tout))
                        {
                            case 0x00: //0000 0000
                                matchTimeoutString = "RPI x 4";
                                break;
                            case 0x01: //0000 0001
                                matchTimeoutString = "RPI x 8";
                                break;
                            case 0x02: //0000 0010
                                matchTimeoutString = "RPI x 16";
                                break;
                            case 0x03: //0000 0011
                                matchTimeoutString = "RPI x 32";
                                break;
                            case 0x04: //0000 0100
                                matchTimeoutString = "RPI x 64";
                                break;
                            case 0x05: //0000 0101
                                matchTimeoutString = "RPI x 128";
                                break;
                            case 0x06: //0000 0110
                                matchTimeoutString = "RPI x 256";
                                break;
                            case 0x07: //0000 0111
                                matchTimeoutString = "RPI x 512";
                                break;
                            default:
                                XtraMessageBox.Show(string.Format("BUG Get Timeout value error"));
                                break;
                        }

                        string transPortT = Convert.ToString((int)fp.ReverseBytes(result[i].trigger_mode), 16);
                        UInt32 matchTriggerModeInt = Con.hex2binary(transPortT, 4, 6);
                        switch (matchTriggerModeInt)
                        {
                            case 1:
                                matchTriggerModeString = "TRIGGER_CYCLIC";
                                break;
                            case 2:
                                matchTriggerModeString = "TRIGGER_CHANGE";
                                break;
                            case 4:
                                matchTriggerModeString = "TRIGGER_APPLICATION";
                                break;
                            default:
                                XtraMessageBox.Show(string.Format("BUG trigger mode值錯誤"));
                                break;
                        }

                        string _DeltaDevicePath = ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini";
                        Ini DMini = new Ini(_DeltaDevicePath);
                        string deviceName = DMini.ReadString("NAMETODELTA", _tag_Name, "", 1000); //0x0101

                        if (deviceName.StartsWith("0x") && deviceName.Length == 10)
                        {
                            deviceName = deviceName.Substring(deviceName.Length - 4);
                            deviceName = "0x" + deviceName;
                        }

                        int backIdx = 0;
                        int slotIdx = 0;
                        // The port address is split into a backplane index and a slot index for
                        // the AIO entry.
                        DataHandling.FindRTUBackandSlot(_portAddress, out backIdx, out slotIdx);

                        // Each deferred packet writes into the RIO.dlhw of the module matched by
                        // its IP.
                        string dlhwPath = ProjectInfo.ProjectPath + "\\" + conModuleInfo.CreateTime + "\\RIO.dlhw";
                        Ini ini = new Ini(dlhwPath);
                        // Eleven fields: the DIO layout with backplane and slot in place of the
                        // two zeros, followed by the full config hex.
                        string _dropStr = deviceName + "," + backIdx + "," + slotIdx + "," + uploadT2OBigIdleAuxInst + "," + uploadO2TBigIdleAuxInst + "," + _tmpConnectionKey + "," + _uploadRPIValue + "," + multicastString + "," + matchTimeoutString + "," + matchTriggerModeString + "," + _cfgData;
                        // The index is the position in the sorted group plus one, so the lowest
                        // port_addr gets AIO_1.
                        ini.WriteString("RTUpkt", "AIO_" + (i + 1), _dropStr);
                        // AIO_cnt is rewritten on every pass with the group size. Groups write the
                        // same keys again, so with several IPs the last group written wins in each
                        // file.
                        ini.WriteString("RTUpkt", "AIO_cnt", result.Count.ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception ends the whole upload. Entries already written to RIO.dlhw files
                // and settings already passed on stay in place.
                XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Maps a master device code to its device letter prefix. Unknown codes give "", so the
        /// address becomes digits only.
        /// </summary>
        internal static string GetMasterDev(ushort devNum)
        {
            // Starts empty and stays empty for any unmatched code.
            string _dev = "";
            switch (devNum)
            {
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_X:
                    _dev = "X";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_Y:
                    _dev = "Y";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_M:
                    _dev = "M";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_SM:
                    _dev = "SM";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_SR:
                    _dev = "SR";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_D:
                    _dev = "D";
                    break;
                // Several codes map to a letter that differs from the enum name: LD gives "L",
                // STEP gives "S" and EPR gives "E".
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_LD:
                    _dev = "L";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_STEP:
                    _dev = "S";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_T:
                    _dev = "T";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_C:
                    _dev = "C";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_HC:
                    // The two-letter prefixes are SM, SR and HC; every other matched code gives a
                    // single letter.
                    _dev = "HC";
                    break;
                case (ushort)DataExFwPacket.ASS_MASTER_DEV.ASS_MASTER_DEV_EPR:
                    _dev = "E";
                    break;
                default:
                    break;
            }
            return _dev;
        }
    }
}
