/*
 * Fills an EIP data-exchange block with default connection settings taken from an EDS description
 * file, for a block that talks to another module on the same line at the block's IpAddress. Both
 * SetDefaultData overloads scan the line's connections for a different module with that address.
 * They then ask ConnectionEds for product and vendor codes, a connection key, port settings, read
 * and write sizes, multicast, trigger mode, RPI and default configuration bytes, and return false
 * as soon as a required value cannot be read. The overload taking RTUHWDic covers AIO adapters
 * (RTUHWDic null) and RTU cards, where some values come from RTUHWDic instead of the file; the
 * other overload covers plain adapters and uses fixed defaults when no usable file exists.
 * CreateTotalData builds the bit string that configuration bytes are cut from, ConnectDistribution
 * gives each block of one adapter device a distinct connection key, and CheckConnectionProxy
 * requires a proxied key to have a matching proxy entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using Delta.Communication;
using EIPBuilder.Utility;
using Obledex.ESIPaser;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using System.Data;
using System.IO;

namespace EIPBuilder
{
    /// <summary>
    /// 设置EIP设备的参数
    /// </summary>
    public class EIPBlock : DataExBlock
    {
        public EIPBlock()
        {
        }

        /// <summary>
        /// Sets defaults for a connection to an RTU card or, when RTUHWDic is null, to an AIO
        /// adapter. It first finds the partner module on the line, then reads codes and connection
        /// keys from AdapterEdsName. The AIO branch takes every remaining value from that file; the
        /// RTU branch mixes file values, read with RTUEdsName as owner path, and RTUHWDic values. A
        /// false result means a required value was missing and the block is left partly filled.
        /// </summary>
        public override bool SetDefaultData(ConnectionInfo connInfo, BaseOperator eipOp, ModuleInfo modInfo, int index, List<DataExBlock> blocks, bool isListenOnly, AHRTUDevice RTUHWDic, string edsFileName)
        {
            // Set before the key lookup below, which receives isRTUConn, so the key list is read
            // in RTU form for both the AIO and the RTU case.
            isRTUConn = true;//设置EIP协议连接到RTU
            ConnectionEds ceds = new ConnectionEds();
            bool isAIOModule = false;
            // A null RTUHWDic is the only thing that selects the AIO path; every later isAIOModule
            // test depends on this flag.
            if (RTUHWDic == null)
            {
                isAIOModule = true;//AIO适配卡
            }
            else
            {
                // For RTU cards the adapter file comes from RTUHWDic, and all adapter queries
                // below (codes, keys, port) read this path; the loop only has to find RTUEdsName.
                AdapterEdsName = RTUHWDic.EDSPathName;
            }
            // Candidates are every connection on the same line as connInfo, whichever node or slot
            // they belong to.
            List<ConnectionInfo> list = eipOp.GetAllConnectionFromLine(connInfo.LineId);
            bool hasFindedEds = false;
            foreach (ConnectionInfo conn in list)
            {
                // The connection's numeric port address is turned into text so it can be compared
                // with IpAddress, which must already be set on this block before the call.
                string ip = DataHandling.IpUintToStr(conn.PortIPAddr);
                ModuleInfo module = eipOp.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType);
                // A candidate must share this block's IP address and be a different module from
                // the one connInfo points at, so a module never pairs with itself.
                if (ip == this.IpAddress && eipOp.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType) != eipOp.GetModule(connInfo.NodeId, connInfo.IsRightModule, connInfo.SlotIdx, connInfo.ModuleType))
                {
                    //EIP,RTU要隶属于AH系列
                    if (!string.IsNullOrWhiteSpace(edsFileName))
                    {
                        // The first matching connection ends the search whether or not edsFileName
                        // is given; edsFileName is not compared against the path in this overload.
                        hasFindedEds = true;
                        NodeInfo nodeEip = eipOp.GetNode(conn.NodeId);
                        this.RTUEdsName = module.DescFilePath;
                        // For an RTU card the adapter file and name already came from RTUHWDic, so
                        // only the matched module's path is kept as RTUEdsName.
                        if (!isAIOModule)
                        {
                            break;
                        }
                        else
                        {
                            this.AdapterEdsName = module.DescFilePath;//检测EIP模块是否存在，还可以检测有几个RTU模块，但后面不再需要检测，本次搜索出来即可,不断刷新EIP适配器,然后直接跳出
                            // For AIO the matched module supplies both file names and the device
                            // name, so RTUEdsName and AdapterEdsName end up equal.
                            this.AdapterDeviceName = module.Name;
                            break;
                        }
                    }
                    else
                    {
                        hasFindedEds = true;
                        NodeInfo nodeEip = eipOp.GetNode(conn.NodeId);
                        this.RTUEdsName = module.DescFilePath;//检测EIP模块是否存在，还可以检测有几个RTU模块，但后面不再需要检测，本次搜索出来即可,不断刷新EIP适配器,然后直接跳出
                        if (!isAIOModule)
                        {
                            break;
                        }
                        else
                        {
                            this.AdapterEdsName = module.DescFilePath;//检测EIP模块是否存在，还可以检测有几个RTU模块，但后面不再需要检测，本次搜索出来即可,不断刷新EIP适配器,然后直接跳出
                            this.AdapterDeviceName = module.Name;
                            break;
                        }
                    }
                }
            }
            // No partner module with this IP on the line: nothing has been read yet and the block
            // stays unfilled.
            if (!hasFindedEds)
            {
                return false;
            }
            //................产品名,路径名,厂商代码均由本模块最初设计时填入，不需要用户选择
            ushort prodCode = 0;
            // The product code is read before the vendor code; with either one missing the method
            // stops before any connection settings change.
            if (!ceds.GetCode(AdapterEdsName, ref prodCode))
            {
                return false;
            }
            ProdCode = prodCode;
            //................通讯配置参数设置
            ushort CIPVendorId = 0;
            // The vendor code is kept both in VendCode and in the local CIPVendorId, and the local
            // copy later chooses between bit packing and word layout for configuration data.
            if (ceds.GetVendor(AdapterEdsName, ref CIPVendorId))
            {
                this.VendCode = CIPVendorId;
            }
            else
            {
                return false;
            }
            string LANEDS = AdapterEdsName;
            List<string> ConnectionKeys = new List<string>();
            ConnectionKeys.Clear();
            // The key list is cleared first, so only keys from LANEDS (the adapter file) are
            // present when the count is checked.
            ceds.GetAllConnectionKey(LANEDS, ref ConnectionKeys, isRTUConn);
            // With an empty key list every setting below is skipped and the method still returns
            // true, leaving only ProdCode, VendCode and the names set.
            if (ConnectionKeys.Count > 0)
            {
                if (isAIOModule)
                {
                    //EIP是专属适配器，Proxy不支持，不能被其他模块使用，只能排除掉，但AIO适配器在前面刚添加，所以ConnectionKeys里暂时没有Connection,只有Proxy...
                    //因为这个特性，应该在刚打开软件生成EDS后，直接将ConnectionKeys给过滤几次
                    if (ConnectionKeys.Exists(x =>
                    {
                        return x.Contains("Connection");
                    }))
                    {
                        ConnectionKeys.RemoveAll(x =>
                        {
                            return x.Contains("Prox");
                        });
                    }
                    else//否则可能EDS的EIP描述中并不存在Connection,直接返回不做操作
                    {
                        return false;
                    }
                }
                if (isAIOModule)
                {
                    // A listen-only AIO block takes the first key whose owner value in the file is
                    // 2; keys whose owner cannot be read are skipped.
                    if (isListenOnly)
                    {
                        foreach (string item in ConnectionKeys)
                        {
                            ushort owner = 0;
                            if (ceds.GetOwner(LANEDS, item, ref owner))
                            {
                                if (owner == 2)
                                {
                                    this.ConnectionKey = item;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without listen-only the first key after filtering is used.
                        this.ConnectionKey = ConnectionKeys[0];
                    }
                }
                else
                {
                    this.ConnectionKey = ConnectionKeys[0];
                }
                //90.  此处主要是解决AH系列RTU卡大量TO 从站后，连线上EIP卡出现卡死不显示的问题。目前没有好的解决方法，所以此处暂时先设置 ConnectionKey 为默认值。因为系列RTU卡EIP连接设定为监听，达到显示位置的目的。如果后续有好的解决方案此处应该删除
                if (string.IsNullOrWhiteSpace(this.ConnectionKey))
                {
                    this.ConnectionKey = ConnectionKeys[0];
                }
                // IsAH10EN modules use a bare "0" start address; every other module uses "D0".
                // Both overloads apply the same rule.
                if (EIPCommon.IsAH10EN(modInfo.DeltaModuleId))
                {
                    this.InAddress = "0";
                    this.OutAddress = "0";
                }
                else
                {
                    this.InAddress = "D0";
                    this.OutAddress = "D0";
                }
                if (isAIOModule)
                {
                    //................通讯设备参数设置
                    this.RTU_EDSIndex = (ushort)ceds.CreateRTUIndex(AdapterEdsName);
                    //....................端口参数设置
                    bool istrue = ceds.PortUsed(AdapterEdsName);
                    // When the file declares a port, its number comes from the file and the port
                    // address is always 0; otherwise all three port fields are 0.
                    if (istrue)
                    {
                        this.Port_Used = 1;
                        this.Port_Port = ceds.PortPort(AdapterEdsName);
                        this.Port_Addr = 0;
                    }
                    else
                    {
                        this.Port_Used = 0;
                        this.Port_Port = 0;
                        this.Port_Addr = 0;
                    }
                    //----------------连接参数设置
                    ushort t2o = Convert.ToUInt16(ceds.GetT2O_Size(LANEDS, ConnectionKey));
                    ushort o2t = Convert.ToUInt16(ceds.GetO2T_Size(LANEDS, ConnectionKey));
                    this.ReadAmount = t2o.ToString();
                    this.WriteAmount = o2t.ToString();
                    int min = 0;
                    int max = 0;
                    // min and max are shared by both calls and overwritten by the second one; only
                    // the two adjustable flags are kept.
                    this.CanAdjestRead = ceds.isAdjustLength(true, AdapterEdsName, this.ConnectionKey, ref min, ref max);
                    this.CanAdjestWrite = ceds.isAdjustLength(false, AdapterEdsName, this.ConnectionKey, ref min, ref max);
                    ushort size = ceds.GetConfigSize(LANEDS, ConnectionKey);
                    // isCfgZero is only ever set here, never cleared, so a true value from an
                    // earlier call survives a non-zero size.
                    if (size == 0)
                    {
                        this.isCfgZero = true;
                    }
                    // UseTag becomes "1" only for tag connections; otherwise it keeps its current
                    // value.
                    if (ceds.IsTagConnect(LANEDS, ConnectionKey))
                    {
                        this.UseTag = "1";
                    }
                    // Multicast support code 1 gives "MULTICAST", 2 and 3 both give
                    // "POINT_TO_POINT", and any other code, including 0, fails the whole call.
                    uint multicat = ceds.GetSupportMulticast(LANEDS, ConnectionKey);
                    switch (multicat)
                    {
                        case 0x01:
                            this.Multicast = "MULTICAST";
                            break;
                        case 0x02:
                            this.Multicast = "POINT_TO_POINT";
                            break;
                        case 0x03:
                            this.Multicast = "POINT_TO_POINT";
                            break;
                        default:
                            {
                                return false;
                            }
                    }
                    // The trigger mask is read as at most three bits, with the lowest bit taking
                    // priority. Mode 5 is "101" and gives TRIGGER_CYCLIC; mode 6 is "110" and
                    // gives TRIGGER_CHANGE; mode 4 is "100" and gives TRIGGER_APPLICATION; mode 0
                    // and mode 8 ("1000", four characters) both fail.
                    uint Mode = ceds.GetSupportTriggerMode(LANEDS, ConnectionKey);
                    string binary = System.Convert.ToString(Mode, 2);
                    if (binary.Length > 3)
                    {
                        return false;
                    }
                    // Padding to three characters lets Substring(2,1) address bit 0,
                    // Substring(1,1) bit 1 and Substring(0,1) bit 2, whatever the length of the
                    // binary text.
                    string TriMode = binary.PadLeft(3, '0');
                    if (TriMode.Substring(2, 1) == "1")
                    {
                        this.TriggerMode = "TRIGGER_CYCLIC";
                    }
                    else if (TriMode.Substring(1, 1) == "1")
                    {
                        this.TriggerMode = "TRIGGER_CHANGE";
                    }
                    else if (TriMode.Substring(0, 1) == "1")
                    {
                        this.TriggerMode = "TRIGGER_APPLICATION";
                    }
                    else
                    {
                        return false;
                    }
                    uint ui32RPI = 0;
                    string strMinRPI = "0";
                    string strMaxRPI = "0";
                    // The RPI default is numeric while its limits stay as the text read from the
                    // file; if the RPI entry is missing the call fails.
                    if (ceds.GetRPI(LANEDS, ConnectionKey, ref ui32RPI, ref strMinRPI, ref strMaxRPI))
                    {
                        this.RPI = ui32RPI;
                        this.RPI_Min = strMinRPI;
                        this.RPI_Max = strMaxRPI;
                    }
                    else
                    {
                        return false;
                    }
                    this.Timeout = "RPI x 4";
                    bool isSpecialE = false;
                    // isSpecialE holds only for vendor 0x31F together with one of the listed
                    // product codes; those devices take their addresses from the file and get no
                    // configuration bytes.
                    if (this.VendCode == 0x31F)
                    {
                        if (ProdCode == 0x103 || ProdCode == 0x200 || ProdCode == 0x102 || ProdCode == 0x101 || ProdCode == 0x201 || ProdCode == 0x202 || ProdCode == 0x4000 || ProdCode == 0x3200)
                        {
                            isSpecialE = true;
                        }
                    }
                    // ConfigData is always reallocated at the length DataExLenthDefine gives for
                    // modInfo, so packing below writes into a fresh zeroed buffer.
                    DataExLenthDefine lengthDef = new DataExLenthDefine(modInfo);
                    this.TagName = "";
                    this.ConfigData = new byte[lengthDef.CFG_DATA_LENGTH];
                    for (int i = 0; i < lengthDef.CFG_DATA_LENGTH; i++)
                    {
                        this.ConfigData[i] = 0;
                    }
                    if (isSpecialE)
                    {
                        this.ReadAddress = "D0";
                        this.WriteAddress = "D0";
                        string inst = "";
                        string outInst = "";
                        // For special devices, the default input and output instances come from
                        // the file; when they cannot be read the addresses fall back to "Input"
                        // and "Output" instead of failing.
                        if (!ceds.GetPLCAdapterDefaultAddress(LANEDS, ConnectionKey, ref inst, ref outInst))
                        {
                            this.ReadAddress = "Input";
                            this.WriteAddress = "Output";
                        }
                        else
                        {
                            this.ReadAddress = inst;
                            this.WriteAddress = outInst;
                        }
                    }
                    else
                    {
                        List<ParamSet> paramset = null;
                        // Vendors other than 0x31F pack parameter defaults bit by bit; vendor
                        // 0x31F uses 16-bit words.
                        if (CIPVendorId != 0x31F)
                        {
                            bool isFind = ceds.GetConnectionDefaultParams(LANEDS, ref paramset, ConnectionKey);
                            if (isFind)
                            {
                                string totalData = "";
                                // Each parameter's first entry gives a bit width and current
                                // value, both cut to ushort. Because CreateTotalData prepends, the
                                // first parameter ends up at the right-hand, least significant end
                                // of totalData.
                                for (int i = 0; i < paramset.Count; i++)
                                {
                                    ParamInfo param = paramset[i].Params[0];
                                    ushort bitSize = (ushort)param.BitSize;
                                    ushort curValue = (ushort)param.CurrValue;
                                    CreateTotalData(ref totalData, bitSize, curValue);
                                }
                                // Example with one 8-character piece: params (4 bits, 3) then (4
                                // bits, 10) give "10100011"; the shift loop builds 1, 2, 5, 10,
                                // 20, 40, 81, 163, so ConfigData[0] becomes 0xA3.
                                List<string> packets = DataHandling.FragmentStringPacket(totalData, 8);
                                packets.Reverse();
                                for (int i = 0; i < packets.Count; i++)
                                {
                                    int dec = 0;
                                    string strData = packets[i];
                                    for (int k = 0; k < strData.Length; k++)
                                    {
                                        char bit = strData[k];
                                        // Each character shifts the value left and adds 1 for '1',
                                        // reading the piece most significant bit first; eight
                                        // characters keep the value within a byte.
                                        dec = dec << 1;
                                        if (bit == '1')//转化为二进制
                                        {
                                            dec++;
                                        }
                                    }
                                    this.ConfigData[i] = System.Convert.ToByte(dec);
                                }
                            }
                            // In this branch the read and write addresses always end up as "Input"
                            // and "Output".
                            string readAdd = "";
                            string writeAdd = "";
                            //这个函数是为了防止有还没有添加动作的connection造成
                            if (string.IsNullOrWhiteSpace(readAdd))
                            {
                                readAdd = "Input";
                            }
                            if (string.IsNullOrWhiteSpace(writeAdd))
                            {
                                writeAdd = "Output";
                            }
                            this.ReadAddress = readAdd;
                            this.WriteAddress = writeAdd;
                        }
                        else//AO系列的特殊处理,idx:4-在uint[2,3]的bit[16~32]起始地址
                        {
                            // Word layout for vendor 0x31F: sizes are halved to 16-bit entry
                            // counts, and each parameter value becomes two bytes in the machine's
                            // byte order (low byte first on little-endian machines). At least
                            // 2*entryT2O + 2*entryO2T parameters are needed, and there is no
                            // fallback here if there are fewer.
                            bool isFind = ceds.GetConnectionDefaultParams(LANEDS, ref paramset, ConnectionKey);
                            if (isFind)
                            {
                                ushort T2oSize = ceds.GetT2O_Size(LANEDS, ConnectionKey);
                                ushort O2tSize = ceds.GetO2T_Size(LANEDS, ConnectionKey);
                                int entryT2O = T2oSize / 2;
                                int entryO2T = O2tSize / 2;
                                int i = 0;
                                // Example with T2oSize 4 and O2tSize 4: entryT2O is 2, so param0
                                // goes to bytes 0-1, param2 to 4-5, param1 to 2-3 and param3 to
                                // 6-7; the first half of the T2O parameters fills the first block
                                // and the second half fills the block after it.
                                for (int idx = 0; idx < entryT2O; idx++)
                                {
                                    ParamInfo param = paramset[idx].Params[0];
                                    ParamInfo param1 = paramset[idx + entryT2O].Params[0];
                                    ushort value1 = (ushort)param.CurrValue;
                                    ushort value2 = (ushort)param1.CurrValue;
                                    byte[] bytes = BitConverter.GetBytes(value1);
                                    ConfigData[i] = bytes[0];
                                    ConfigData[i + 1] = bytes[1];
                                    bytes = BitConverter.GetBytes(value2);
                                    ConfigData[i + entryT2O * 2] = bytes[0];
                                    ConfigData[i + 1 + entryT2O * 2] = bytes[1];
                                    i = i + 2;
                                }
                                // The O2T part starts after the 4*entryT2O bytes of the T2O part.
                                // In the example it begins at byte 8: param4 goes to 8-9, param6
                                // to 12-13, param5 to 10-11 and param7 to 14-15.
                                i = entryT2O * 4;
                                for (int idx = entryT2O * 2; idx < entryT2O * 2 + entryO2T; idx++)
                                {
                                    ParamInfo param = paramset[idx].Params[0];
                                    ParamInfo param1 = paramset[idx + entryO2T].Params[0];
                                    ushort value1 = (ushort)param.CurrValue;
                                    ushort value2 = (ushort)param1.CurrValue;
                                    byte[] bytes = BitConverter.GetBytes(value1);
                                    ConfigData[i] = bytes[0];
                                    ConfigData[i + 1] = bytes[1];
                                    bytes = BitConverter.GetBytes(value2);
                                    ConfigData[i + entryO2T * 2] = bytes[0];
                                    ConfigData[i + 1 + entryO2T * 2] = bytes[1];
                                    i = i + 2;
                                }
                            }
                            string readAdd = "";
                            string writeAdd = "";
                            //这个函数是为了防止有还没有添加动作的connection造成
                            if (string.IsNullOrWhiteSpace(readAdd))
                            {
                                readAdd = "Input";
                            }
                            if (string.IsNullOrWhiteSpace(writeAdd))
                            {
                                writeAdd = "Output";
                            }
                            this.ReadAddress = readAdd;
                            this.WriteAddress = writeAdd;
                        }//if(CIPVendCode!=0x31F)
                    }
                }
                else//RTU卡
                {
                    // RTU card: slot, position and chassis come from the hardware description, and
                    // the chassis name is its EDS path without extension.
                    this.Slot = RTUHWDic.Slot;
                    this.Position = RTUHWDic.Position;
                    this.Chassis = RTUHWDic.ChassisEdsPathWithoutExtension;
                    // The edsFileName argument is overwritten here. The device name is the RTU
                    // file name without extension, minus its first four characters: "abcdEFG"
                    // gives "EFG". Shorter names throw.
                    edsFileName = Path.GetFileNameWithoutExtension(this.RTUEdsName);
                    this.AdapterDeviceName = edsFileName.Substring(4);
                    // In this branch isAIOModule is false, so the flag is always set to true here.
                    isAIODIOConn = !isAIOModule;
                    // For vendor 0x31F the connection key, RPI, multicast, timeout and trigger
                    // mode are copied from RTUHWDic, replacing the key chosen above. Addresses are
                    // "D" plus the instance number, for example T2O_inst 100 gives "D100".
                    if (VendCode == 0x31F)
                    {
                        this.ConnectionKey = RTUHWDic.ConnectionKey;
                        this.RPI = (ushort)RTUHWDic.RPI;
                        this.Multicast = RTUHWDic.Multicast;
                        this.Timeout = RTUHWDic.TimeOut;
                        this.TriggerMode = RTUHWDic.TriggerMode;
                        this.InAddress = "D" + RTUHWDic.T2O_inst.ToString();
                        this.OutAddress = "D" + RTUHWDic.O2T_inst.ToString();
                    }
                    else
                    {
                        uint ui32RPI = 0;
                        string strMin = "0";
                        string strMax = "0";
                        // Other vendors read these values from the adapter file with RTUEdsName as
                        // owner path. A missing RPI is ignored and leaves the old values in place,
                        // but unsupported multicast or trigger codes fail the call as in the AIO
                        // branch.
                        if (ceds.GetRPI(LANEDS, ConnectionKey, ref ui32RPI, ref strMin, ref strMax, RTUEdsName))
                        {
                            this.RPI = ui32RPI;
                            this.RPI_Min = strMin;
                            this.RPI_Max = strMax;
                        }
                        uint multicat = ceds.GetSupportMulticast(LANEDS, ConnectionKey, RTUEdsName);
                        switch (multicat)
                        {
                            case 0x01:
                                this.Multicast = "MULTICAST";
                                break;
                            case 0x02:
                                this.Multicast = "POINT_TO_POINT";
                                break;
                            case 0x03:
                                this.Multicast = "POINT_TO_POINT";
                                break;
                            default:
                                {
                                    return false;
                                }
                        }
                        this.Timeout = "RPI x 4";
                        uint Mode = ceds.GetSupportTriggerMode(LANEDS, ConnectionKey, RTUEdsName);
                        string binary = System.Convert.ToString(Mode, 2);
                        if (binary.Length > 3)
                        {
                            return false;
                        }
                        string TriMode = binary.PadLeft(3, '0');
                        if (TriMode.Substring(2, 1) == "1")
                        {
                            this.TriggerMode = "TRIGGER_CYCLIC";
                        }
                        else if (TriMode.Substring(1, 1) == "1")
                        {
                            this.TriggerMode = "TRIGGER_CHANGE";
                        }
                        else if (TriMode.Substring(0, 1) == "1")
                        {
                            this.TriggerMode = "TRIGGER_APPLICATION";
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // A proxied connection key must have a matching proxy entry in the RTU file's
                    // Connection Manager section, or the call fails.
                    if (!CheckConnectionProxy(ceds, LANEDS, RTUEdsName))
                    {
                        return false;
                    }
                    // The RTU index comes from the RTU file, unlike the AIO case, which uses the
                    // adapter file.
                    this.RTU_EDSIndex = (ushort)ceds.CreateRTUIndex(RTUEdsName);
                    bool istrue = false;
                    istrue = ceds.RTUPortUsed(LANEDS, ConnectionKey, RTUEdsName);//查看是否存在Port1,存在则原封不动设置为1,不存在则设置为0,后期Port2可能会加进来
                    
                    // When the RTU uses a port, the port number is always 1 rather than read from
                    // the file.
                    if (istrue)
                    {
                        this.Port_Used = 1;
                        this.Port_Port = 1;
                    }
                    else
                    {
                        this.Port_Used = 0;
                        this.Port_Port = 0;
                    }
                    //不为空则表示，描述文件没有点--描述端口-0   or  选区Proxy的connection
                    if (ceds.PortAddrMinusOne(LANEDS, ConnectionKey, RTUEdsName))//有"-1"操作的都升级AID版本为5.04
                    {
                        if (RTUHWDic.Slot != 0)
                        {
                            this.Port_Addr = Convert.ToUInt16(RTUHWDic.Slot - 1);
                        }
                        else
                        {
                            this.Port_Addr = Convert.ToUInt16(RTUHWDic.Slot);
                        }
                    }
                    else
                    {
                        this.Port_Addr = Convert.ToUInt16(RTUHWDic.Slot);
                    }
                    //Port_Addr 重新计算方法为机柜编号 * 64 + Slot
                    if (VendCode == 0x31F)
                    {
                        // For vendor 0x31F the address above is discarded and recomputed from
                        // position and slot by CalulateRTUPortAddress.
                        this.Port_Addr = (ushort)DataHandling.CalulateRTUPortAddress(RTUHWDic.Position, RTUHWDic.Slot);
                    }
                    // Sizes come straight from the ushort results as decimal text.
                    this.ReadAmount = ceds.GetT2O_Size(LANEDS, ConnectionKey, RTUEdsName).ToString();
                    this.WriteAmount = ceds.GetO2T_Size(LANEDS, ConnectionKey, RTUEdsName).ToString();
                    int min = 0;
                    int max = 0;
                    this.CanAdjestRead = ceds.isAdjustLength(true, LANEDS, this.ConnectionKey, ref min, ref max, RTUEdsName);
                    this.CanAdjestWrite = ceds.isAdjustLength(false, LANEDS, this.ConnectionKey, ref min, ref max, RTUEdsName);
                    ushort size = ceds.GetConfigSize(LANEDS, ConnectionKey, RTUEdsName);
                    // The configuration counts as empty only when both the file's config size and
                    // RTUHWDic's stored bytes are zero.
                    if (size == 0 && RTUHWDic.ConfigData.Length == 0)
                    {
                        this.isCfgZero = true;
                    }
                    // RTU blocks always show "Input" and "Output" as their read and write
                    // addresses.
                    this.ReadAddress = "Input";
                    this.WriteAddress = "Output";
                    // ConfigData is reallocated and zeroed before any copy, so values from an
                    // earlier call never leak through.
                    DataExLenthDefine lengthDef = new DataExLenthDefine(modInfo);
                    this.ConfigData = new byte[lengthDef.CFG_DATA_LENGTH];
                    for (int i = 0; i < lengthDef.CFG_DATA_LENGTH; i++)
                    {
                        this.ConfigData[i] = 0;
                    }
                    List<ParamSet> paramset = null;
                    if (VendCode == 0x31F)//AH卡,AID版本文件格式不一样
                    {
                        // For vendor 0x31F, stored bytes are copied only when the hardware entry
                        // is AIO; otherwise ConfigData stays all zero. The stored array must fit
                        // in CFG_DATA_LENGTH bytes or Array.Copy throws.
                        if (RTUHWDic.isAIO)
                        {
                            System.Array.Copy(RTUHWDic.ConfigData, 0, this.ConfigData, 0, RTUHWDic.ConfigData.Length);
                        }
                    }
                    else
                    {
                        // Other vendors pack the RTU file's parameter defaults bit by bit exactly
                        // as in the AIO branch, with the first parameter in the low bits.
                        bool isFind = ceds.GetConnectionDefaultParams(LANEDS, ref paramset, ConnectionKey, RTUEdsName);
                        if (isFind)
                        {
                            string totalData = "";
                            for (int i = 0; i < paramset.Count; i++)
                            {
                                ParamInfo param = paramset[i].Params[0];
                                ushort bitSize = (ushort)param.BitSize;
                                ushort curValue = (ushort)param.CurrValue;
                                CreateTotalData(ref totalData, bitSize, curValue);
                            }
                            List<string> packets = DataHandling.FragmentStringPacket(totalData, 8);
                            packets.Reverse();
                            for (int i = 0; i < packets.Count; i++)
                            {
                                int dec = 0;
                                string strData = packets[i];
                                for (int k = 0; k < strData.Length; k++)
                                {
                                    char bit = strData[k];
                                    dec = dec << 1;
                                    if (bit == '1')//转化为二进制
                                    {
                                        dec++;
                                    }
                                }
                                this.ConfigData[i] = System.Convert.ToByte(dec);
                            }
                        }
                    }
                }
            }
            // Reached on every path that did not fail, including the empty key list case.
            return true;
        }

        /// <summary>
        /// 创建组合数据,每次量一个字节
        /// </summary>
        /// <param name="totalData">输出总的数据</param>
        /// <param name="size">该参数的Bit长度</param>
        /// <param name="value">该参数的值</param>
        private void CreateTotalData(ref string totalData, ushort size, ushort value)
        {
            // The value's binary digits are left-padded to size and put in front of what is
            // already there. Example: value 5, size 4 gives "0101"; with totalData "11" the result
            // is "010111". PadLeft never truncates, so a value wider than size keeps all its
            // digits.
            string binaryData = Convert.ToString(value, 2);
            binaryData = binaryData.PadLeft(size, '0');
            totalData = binaryData + totalData;
        }

        /// <summary>
        /// Only keys containing "ProxiedConnect" are checked; every other key passes. The key is
        /// rewritten by removing every "ProxiedConnect" and putting "ProxyConnect" in front, so
        /// "ProxiedConnect2" becomes "ProxyConnect2". That entry is looked up in the owner file's
        /// "Connection Manager" section through the shared EdsParser instance, and the check passes
        /// only if the list it returns is not empty.
        /// </summary>
        private bool CheckConnectionProxy(ConnectionEds ceds, string edsName, string ownerEDSPath)
        {
            string strConnKey = this.ConnectionKey;
            List<string> list = new List<string>();
            EdsParser parser = EdsParser.GetInstance();
            if (strConnKey.Contains("ProxiedConnect"))
            {
                strConnKey = strConnKey.Replace("ProxiedConnect", "");
                strConnKey = "ProxyConnect" + strConnKey;
                parser.ReadStringList(ownerEDSPath, "Connection Manager", strConnKey, ref list);
                if (list.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills this block's defaults for a plain EIP adapter. With a readable description file,
        /// values come from its first free connection; a file without a connection marks the block
        /// EDSNotComplete and fails. Without one, fixed defaults are used and the block may become
        /// user-defined.
        /// </summary>
        public override bool SetDefaultData(ConnectionInfo connInfo, BaseOperator eipOp, ModuleInfo modInfo, int index, List<DataExBlock> blocks, string edsFileName)
        {
            // Cleared first so that when no partner is found the empty path alone decides HasEds
            // below.
            this.AdapterEdsName = "";//这个必须设为空,否则在查找的时候会搜索出两个eds，导通信ip无法添加
            int lineId = connInfo.LineId;
            List<ConnectionInfo> list = eipOp.GetAllConnectionFromLine(lineId);
            bool hasFindedEds = false;
            NodeInfo nodeEip = null;
            ModuleInfo module = null;
            // After the loop, module holds the matched module when a match was found, which is the
            // only case in which the description file branch later reads it.
            foreach (ConnectionInfo conn in list)
            {
                string ip = DataHandling.IpUintToStr(conn.PortIPAddr);
                module = eipOp.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType);
                if (ip == this.IpAddress && eipOp.GetModule(conn.NodeId, conn.IsRightModule, conn.SlotIdx, conn.ModuleType) != eipOp.GetModule(connInfo.NodeId, connInfo.IsRightModule, connInfo.SlotIdx, connInfo.ModuleType))
                {
                    //EIP,RTU要隶属于AH系列
                    if (!string.IsNullOrWhiteSpace(edsFileName))
                    {
                        // In this overload edsFileName filters candidates: the module's
                        // description path must contain it as a substring, otherwise the next
                        // connection is tried.
                        if (!module.DescFilePath.Contains(edsFileName))
                        {
                            continue;
                        }
                        hasFindedEds = true;
                        nodeEip = eipOp.GetNode(conn.NodeId);
                        this.AdapterEdsName = module.DescFilePath;
                        this.AdapterDeviceName = module.Name;
                        // A partner that is an AH RTU switches the block to RTU connection mode
                        // and uses the node id, cut to ushort, as RTU index.
                        if (EIPCommon.IsAHRTU(module.DeltaModuleId))
                        {
                            isRTUConn = true;//设置EIP协议连接到RTU
                            this.RTU_EDSIndex = (ushort)conn.NodeId;
                        }
                        break;
                    }
                    else
                    {
                        hasFindedEds = true;
                        nodeEip = eipOp.GetNode(conn.NodeId);
                        this.AdapterEdsName = module.DescFilePath;//检测EIP模块是否存在，还可以检测有几个RTU模块，但后面不再需要检测，本次搜索出来即可,不断刷新EIP适配器,然后直接跳出
                        this.AdapterDeviceName = module.Name;
                        if (EIPCommon.IsAHRTU(module.DeltaModuleId))
                        {
                            isRTUConn = true;//设置EIP协议连接到RTU
                            this.RTU_EDSIndex = (ushort)conn.NodeId;
                        }
                        break;
                    }
                }
            }
            // UserDefine is only ever set to true here and never reset, so a block that was
            // user-defined before stays so even after a match.
            if (!hasFindedEds)
            {
                this.HasEds = false;
                this.UserDefine = true;
            }
            // General-device files are always handled by the branch without a description file,
            // even when the file exists; other paths need a file present on disk.
            if (EIPCommon.IsGeneralDevice(this.AdapterEdsName) || string.IsNullOrEmpty(this.AdapterEdsName))
            {
                this.HasEds = false;
            }
            else if (!File.Exists(this.AdapterEdsName) || string.IsNullOrEmpty(this.AdapterEdsName))
            {
                this.HasEds = false;
            }
            else
            {
                this.HasEds = true;
            }
           
            if (HasEds)//含有eds时,ConnectionKey为eds第0个connection,info为eds中deivcename属性值
            {
                //1.设置Eds,ProdCode等描述
                //................产品名,路径名,厂商代码均由本模块最初设计时填入，不需要用户选择
                ConnectionEds connEds = new ConnectionEds();
                ushort prodCode = 0;
                // Product code and connection keys come from the matched module's own description
                // file.
                if (!connEds.GetCode(AdapterEdsName, ref prodCode))
                {
                    return false;
                }
                ProdCode = prodCode;
                //2.选择Connection的KEY
                List<string> ConnectionKeys = new List<string>();
                ConnectionKeys.Clear();
                bool isRTU = false;
                // The key list is always read in non-RTU form here, even when the partner is an AH
                // RTU.
                connEds.GetAllConnectionKey(AdapterEdsName, ref ConnectionKeys, isRTU);
                if (ConnectionKeys.Count > 0)
                {
                    // The first key is only a starting point: ConnectDistribution keeps it when no
                    // other block of the same adapter device uses it and otherwise moves to the
                    // first free key.
                    this.ConnectionKey = ConnectionKeys[0];
                    //选定Connection后才能分配
                    bool isdistri = ConnectDistribution(index, blocks);
                    if (!isdistri)//说明指定EIP适配器被所有path都占满了
                    {
                        return false;
                    }
                    // Same address rule as in the RTU overload: "0" for IsAH10EN modules, "D0"
                    // otherwise.
                    if (EIPCommon.IsAH10EN(modInfo.DeltaModuleId))
                    {
                        this.InAddress = "0";
                        this.OutAddress = "0";
                    }
                    else
                    {
                        this.InAddress = "D0";
                        this.OutAddress = "D0";
                    }
                    //端口参数,根据描述文件的设计来确定,先取出connectionkeys中的第一个key
                    bool istrue = connEds.PortUsed(AdapterEdsName);
                    // Port number from the file when a port is declared, address always 0;
                    // otherwise all port fields are 0.
                    if (istrue)
                    {
                        this.Port_Used = 1;
                        this.Port_Port = connEds.PortPort(AdapterEdsName);
                        this.Port_Addr = 0;
                    }
                    else
                    {
                        this.Port_Used = 0;
                        this.Port_Port = 0;
                        this.Port_Addr = 0;
                    }
                    // Read and write amounts are the T2O and O2T sizes of the key chosen by
                    // distribution, not necessarily the first key.
                    this.ReadAmount = connEds.GetT2O_Size(AdapterEdsName, ConnectionKey).ToString();
                    this.WriteAmount = connEds.GetO2T_Size(AdapterEdsName, ConnectionKey).ToString();
                    int min = 0;
                    int max = 0;
                    this.CanAdjestRead = connEds.isAdjustLength(true, AdapterEdsName, this.ConnectionKey, ref min, ref max);
                    this.CanAdjestWrite = connEds.isAdjustLength(false, AdapterEdsName, this.ConnectionKey, ref min, ref max);
                    //Block数据(由于各个厂商描述文件的结构不同，无法统一)可以看出
                    //connection中的RPI等配置信息的参数可以提取，但是其他的信息并没有完全被提取出来，所以这一块儿得另想办法
                    //这时有3种途径，1.其中一个很明显的标志是Block开头的数据改变后常常會导致Block可分配大小失准，
                    //这种情况下，要重算biggest avaliable。2.分配之前算好Biggest avail,并按照Biggest avail为最大分配大小进行分配
                    //3.从IO-scanlist的block大小进去分析，从biggest avali中除去EIP头和各个厂商的Block头的大小
                    //工具只对第1和第2种情况进行处理，第3种
                    //64_80、90_4温控器的参数会被强制设为0,需要在算法中特别强调
                    ushort size = connEds.GetConfigSize(AdapterEdsName, ConnectionKey);
                    // Zero config size sets isCfgZero; a non-zero size leaves the flag as it was.
                    if (size == 0)
                    {
                        this.isCfgZero = true;
                    }
                    // UseTag becomes "1" for tag connections and is otherwise left unchanged.
                    if (connEds.IsTagConnect(AdapterEdsName, ConnectionKey))
                    {
                        this.UseTag = "1";
                    }
                    //Connection Params
                    //3.从描述文件中获取"Connection",里面的Params的默认值对应的bits信息
                    //connection描述和params参数是对应的，有几个连接，就可以分配几个Connections,每个Connection中的每个连接信息的参数设置成该connection中的默认值
                    //但查找的过程可能会用到KeyCode
                    uint multicat = connEds.GetSupportMulticast(AdapterEdsName, ConnectionKey);
                    // Same mapping as elsewhere: 1 gives multicast, 2 and 3 give point-to-point,
                    // anything else fails the call.
                    switch (multicat)
                    {
                        case 0x01:
                            this.Multicast = "MULTICAST";
                            break;
                        case 0x02:
                            this.Multicast = "POINT_TO_POINT";
                            break;
                        case 0x03:
                            this.Multicast = "POINT_TO_POINT";
                            break;
                        default:
                            {
                                return false;
                            }
                    }
                    // Lowest set bit wins: 3 ("011") gives cyclic, 2 ("010") gives change, 4
                    // ("100") gives application; 0 or values of more than three bits fail.
                    uint Mode = connEds.GetSupportTriggerMode(AdapterEdsName, ConnectionKey);
                    string binary = System.Convert.ToString(Mode, 2);
                    if (binary.Length > 3)
                    {
                        return false;
                    }
                    string TriMode = binary.PadLeft(3, '0');
                    if (TriMode.Substring(2, 1) == "1")
                    {
                        this.TriggerMode = "TRIGGER_CYCLIC";
                    }
                    else if (TriMode.Substring(1, 1) == "1")
                    {
                        this.TriggerMode = "TRIGGER_CHANGE";
                    }
                    else if (TriMode.Substring(0, 1) == "1")
                    {
                        this.TriggerMode = "TRIGGER_APPLICATION";
                    }
                    else
                    {
                        return false;
                    }
                    uint ui32RPI = 0;
                    string strMin = "0";
                    string strMax = "0";
                    // A missing RPI entry fails the call here, unlike the RTU card branch, which
                    // keeps the old values.
                    if (connEds.GetRPI(AdapterEdsName, ConnectionKey, ref ui32RPI, ref strMin, ref strMax))
                    {
                        this.RPI = ui32RPI;
                        this.RPI_Min = strMin;
                        this.RPI_Max = strMax;
                    }
                    else
                    {
                        return false;
                    }
                    this.Timeout = "RPI x 4";
                    ushort vendCode = 0;
                    // Here the vendor code is read late, after the connection settings, and the
                    // local vendCode then chooses the packing scheme.
                    if (connEds.GetVendor(AdapterEdsName, ref vendCode))
                    {
                        this.VendCode = vendCode;
                    }
                    else
                    {
                        return false;
                    }
                    bool isSpecialE = false;
                    // Same special product list as in the RTU overload; these devices skip
                    // configuration bytes entirely.
                    if (this.VendCode == 0x31F)
                    {
                        if (this.ProdCode == 0x103 || this.ProdCode == 0x200 || this.ProdCode == 0x102 || this.ProdCode == 0x101 || this.ProdCode == 0x201 || this.ProdCode == 0x202 || this.ProdCode == 0x4000 || this.ProdCode == 0x3200)
                        {
                            isSpecialE = true;
                        }
                    }
                    DataExLenthDefine lengthDef = new DataExLenthDefine(modInfo);
                    this.TagName = "";
                    this.ConfigData = new byte[lengthDef.CFG_DATA_LENGTH];
                    for (int i = 0; i < lengthDef.CFG_DATA_LENGTH; i++)
                    {
                        this.ConfigData[i] = 0;
                    }
                    if (isSpecialE)
                    {
                        this.ReadAddress = "D0";
                        this.WriteAddress = "D0";
                        string inst = "";
                        string outInst = "";
                        // Unlike the AIO branch, a special device without default instances in its
                        // file fails the call instead of falling back to "Input" and "Output".
                        if (!connEds.GetPLCAdapterDefaultAddress(AdapterEdsName, ConnectionKey, ref inst, ref outInst))
                        {
                            return false;
                        }
                        this.ReadAddress = inst;
                        this.WriteAddress = outInst;
                    }
                    else
                    {
                        List<ParamSet> paramset = null;
                        // Non-0x31F vendors: parameter defaults are concatenated as bits, the
                        // first parameter in the lowest bits, then cut into bytes.
                        if (vendCode != 0x31F)
                        {
                            bool isFind = connEds.GetConnectionDefaultParams(AdapterEdsName, ref paramset, ConnectionKey);
                            if (isFind)
                            {
                                string totalData = "";
                                for (int i = 0; i < paramset.Count; i++)
                                {
                                    ParamInfo param = paramset[i].Params[0];
                                    ushort bitSize = (ushort)param.BitSize;
                                    ushort curValue = (ushort)param.CurrValue;
                                    CreateTotalData(ref totalData, bitSize, curValue);
                                }
                                List<string> packets = DataHandling.FragmentStringPacket(totalData, 8);
                                packets.Reverse();
                                // Each 8-character piece is read most significant bit first, so
                                // "00010010" builds 0,0,0,1,2,4,9,18 and stores 18.
                                for (int i = 0; i < packets.Count; i++)
                                {
                                    int dec = 0;
                                    string strData = packets[i];
                                    for (int j = 0; j < strData.Length; j++)
                                    {
                                        char bit = strData[j];
                                        dec = dec << 1;//向左移动一位
                                        if (bit == '1')//转化为二进制
                                        {
                                            dec++;
                                        }
                                    }
                                    this.ConfigData[i] = System.Convert.ToByte(dec);
                                }
                            }
                            string readAdd = "";
                            string writeAdd = "";
                            //这个函数是为了防止有还没有添加动作的connection造成
                            if (string.IsNullOrWhiteSpace(readAdd))
                            {
                                readAdd = "Input";
                            }
                            if (string.IsNullOrWhiteSpace(writeAdd))
                            {
                                writeAdd = "Output";
                            }
                            this.ReadAddress = readAdd;
                            this.WriteAddress = writeAdd;
                        }
                        else//AO系列的特殊处理idx:4-在uint[2,3]的bit[16~32]起始地址
                        {
                            bool isFind = connEds.GetConnectionDefaultParams(AdapterEdsName, ref paramset, ConnectionKey);
                            // The word layout assumes enough parameters and a long enough
                            // ConfigData; any exception inside it switches to bit packing below.
                            try
                            {
                                if (isFind)
                                {
                                    ushort T2oSize = connEds.GetT2O_Size(AdapterEdsName, ConnectionKey);
                                    ushort O2tSize = connEds.GetO2T_Size(AdapterEdsName, ConnectionKey);
                                    int entryT2O = T2oSize / 2;
                                    int entryO2T = O2tSize / 2;
                                    int i = 0;
                                    // Example with T2oSize 2 and O2tSize 2: entryT2O and entryO2T
                                    // are 1, param0 goes to bytes 0-1, param1 to 2-3, then from
                                    // byte 4 param2 goes to 4-5 and param3 to 6-7.
                                    for (int idx = 0; idx < entryT2O; idx++)
                                    {
                                        ParamInfo param = paramset[idx].Params[0];
                                        ParamInfo param1 = paramset[idx + entryT2O].Params[0];
                                        ushort value1 = (ushort)param.CurrValue;
                                        ushort value2 = (ushort)param1.CurrValue;
                                        byte[] bytes = BitConverter.GetBytes(value1);
                                        ConfigData[i] = bytes[0];
                                        ConfigData[i + 1] = bytes[1];
                                        bytes = BitConverter.GetBytes(value2);
                                        ConfigData[i + entryT2O * 2] = bytes[0];
                                        ConfigData[i + 1 + entryT2O * 2] = bytes[1];
                                        i = i + 2;
                                    }
                                    i = entryT2O * 4;
                                    for (int idx = entryT2O * 2; idx < entryT2O * 2 + entryO2T; idx++)
                                    {
                                        ParamInfo param = paramset[idx].Params[0];
                                        ParamInfo param1 = paramset[idx + entryO2T].Params[0];
                                        ushort value1 = (ushort)param.CurrValue;
                                        ushort value2 = (ushort)param1.CurrValue;
                                        byte[] bytes = BitConverter.GetBytes(value1);
                                        ConfigData[i] = bytes[0];
                                        ConfigData[i + 1] = bytes[1];
                                        bytes = BitConverter.GetBytes(value2);
                                        ConfigData[i + entryO2T * 2] = bytes[0];
                                        ConfigData[i + 1 + entryO2T * 2] = bytes[1];
                                        i = i + 2;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                if (isFind)
                                {
                                    string totalData = "";
                                    for (int i = 0; i < paramset.Count; i++)
                                    {
                                        ParamInfo param = paramset[i].Params[0];
                                        ushort bitSize = (ushort)param.BitSize;
                                        ushort curValue = (ushort)param.CurrValue;
                                        CreateTotalData(ref totalData, bitSize, curValue);
                                    }
                                    List<string> packets = DataHandling.FragmentStringPacket(totalData, 8);
                                    packets.Reverse();
                                    for (int i = 0; i < packets.Count; i++)
                                    {
                                        int dec = 0;
                                        string strData = packets[i];
                                        for (int j = 0; j < strData.Length; j++)
                                        {
                                            char bit = strData[j];
                                            dec = dec << 1;//向左移动一位
                                            if (bit == '1')//转化为二进制
                                            {
                                                dec++;
                                            }
                                        }
                                        this.ConfigData[i] = System.Convert.ToByte(dec);
                                    }
                                }
                            }
                            string readAdd = "";
                            string writeAdd = "";
                            // Display addresses are worked out from the finished ConfigData and
                            // the key, except for AH RTU partners; an empty result from either
                            // side falls back to "Input" or "Output".
                            if (!EIPCommon.IsAHRTU(module.DeltaModuleId))
                            {
                                GetReadWriteAddrShowText(this.ConfigData, ref readAdd, ref writeAdd, AdapterEdsName, this.ConnectionKey);
                            }
                            //这个函数是为了防止有还没有添加动作的connection造成
                            if (string.IsNullOrWhiteSpace(readAdd))
                            {
                                readAdd = "Input";
                            }
                            if (string.IsNullOrWhiteSpace(writeAdd))
                            {
                                writeAdd = "Output";
                            }
                            this.ReadAddress = readAdd;
                            this.WriteAddress = writeAdd;
                        }//if(CIPVendCode!=0x31F)
                    }
                }
                else// an EDS without a connection: the block is incomplete and left out
                {
                    this.EDSNotComplete = true;
                    return false;
                }

            }
            else//不含有eds时，ConnectionKey为node文件的deviceName,info是节点文件的路径名
            {
                // No usable file: a product code is read only for general devices, and a failed
                // read is treated as 0.
                ConnectionEds connEds = new ConnectionEds();
                //1.设置Eds,ProdCode等描述
                //................产品名,路径名,厂商代码均由本模块最初设计时填入，不需要用户选择
                ushort prodCode = 0;
                if (EIPCommon.IsGeneralDevice(AdapterEdsName))
                {
                    if (!connEds.GetCode(AdapterEdsName, ref prodCode))
                    {
                        prodCode = 0;
                    }
                }
                ProdCode = prodCode;
                //....通信参数设置
                this.ConnectionKey = "";
                if (EIPCommon.IsAH10EN(modInfo.DeltaModuleId))
                {
                    this.InAddress = "0";
                    this.OutAddress = "0";
                }
                else
                {
                    this.InAddress = "D0";
                    this.OutAddress = "D0";
                }
                // A matched device without a usable file takes its sizes from the node's NodeEIP
                // data; a user-defined block gets zero sizes, the name "User Define" and tag use.
                if (!this.UserDefine)
                {
                    ReadAmount = (nodeEip.NodeBase as NodeEIP).t2o_size.ToString();
                    WriteAmount = (nodeEip.NodeBase as NodeEIP).o2t_size.ToString();
                }
                else
                {
                    ReadAmount = "0";
                    WriteAmount = "0";
                    this.AdapterDeviceName = "User Define";
                    UseTag = "1";
                }
                //3.不含有eds时,“Connection",里面的Params的默认值对应的bits信息根据Eds为标准组建
                this.Multicast = "POINT_TO_POINT";
                this.TriggerMode = "TRIGGER_CYCLIC";
                this.RPI = 20000;
                this.RPI_Min = "1000";
                this.RPI_Max = "10000000";
                this.Timeout = "RPI x 4";
                
                //读写地址设置在通用设备的适配器时在线生成.LD程序,这里只需要设置为输入/输出
                //通用设备和RTU  Proxy Only从站只在通用设备时适用
                if (EIPCommon.IsGeneralDevice(AdapterEdsName))
                {
                    ushort vendCode = 0;
                    if (connEds.GetVendor(AdapterEdsName, ref vendCode))
                    {
                        this.VendCode = vendCode;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    this.VendCode = 0;
                }
                this.TagName = "";
                // Configuration bytes are all zero for blocks without a description file.
                DataExLenthDefine lengthDef = new DataExLenthDefine(modInfo);
                this.ConfigData = new byte[lengthDef.CFG_DATA_LENGTH];
                for (int i = 0; i < lengthDef.CFG_DATA_LENGTH; i++)
                {
                    this.ConfigData[i] = 0;
                }
                // The addresses are the plain "Input" and "Output" labels.
                this.ReadAddress = "Input";
                this.WriteAddress = "Output";
            }
            return true;
        }

        /// <summary>
        /// 为当前块分配一个同一适配器下其他块尚未占用的Connection
        /// </summary>
        /// <param name="blockIndex">当前块的序号</param>
        /// <param name="blocks">所有块</param>
        /// <returns>分配失败返回false</returns>
        private bool ConnectDistribution(int blockIndex, List<DataExBlock> blocks)
        {
            // With no block list there is nothing to compare against, so the current key is kept.
            if (blocks == null)
            {
                return true;
            }
            ConnectionEds connEds = new ConnectionEds();
            // Every key in the adapter file starts as free. Dictionary.Add throws if the file
            // yields the same key twice.
            Dictionary<string, bool> usedKeys = new Dictionary<string, bool>();
            string deviceName = this.AdapterDeviceName;
            List<string> connectionKeys = new List<string>();
            connectionKeys.Clear();
            bool isRTU = false;
            connEds.GetAllConnectionKey(AdapterEdsName, ref connectionKeys, isRTU);
            foreach (string key in connectionKeys)
            {
                usedKeys.Add(key, false);
            }
            // Other blocks count as users of the same adapter when their AdapterDeviceName
            // matches; the block at blockIndex is skipped so it never blocks itself. A matching
            // block whose key is not in this file fails distribution.
            for (int i = 0; i < blocks.Count; i++)
            {
                string blockDeviceName = blocks[i].AdapterDeviceName;
                if (blockDeviceName == deviceName && i != blockIndex)
                {
                    if (!usedKeys.ContainsKey(blocks[i].ConnectionKey))
                    {
                        return false;
                    }
                    usedKeys[blocks[i].ConnectionKey] = true;
                }
            }
            // A non-empty current key must belong to the file and is kept when free. Example: keys
            // C1, C2, C3 with another block on C1; a current key of C2 is kept, while C1 moves to
            // C2.
            if (this.ConnectionKey != "")
            {
                if (!usedKeys.ContainsKey(this.ConnectionKey))
                {
                    return false;
                }
                if (!usedKeys[this.ConnectionKey])
                {
                    return true;
                }
            }
            bool hasFree = false;
            // The first free key in the dictionary's enumeration order is taken; an empty current
            // key also reaches this search.
            foreach (KeyValuePair<string, bool> pair in usedKeys)
            {
                if (!pair.Value)
                {
                    this.ConnectionKey = pair.Key;
                    hasFree = true;
                    break;
                }
            }
            if (!hasFree)
            {
                // When every key is taken, the key is set back to the first one and distribution
                // fails because the adapter is full: the block is incomplete and left out. If the
                // key list is empty, this index throws.
                this.ConnectionKey = connectionKeys[0];
                this.EDSNotComplete = true;
                return false;
            }
            return true;
        }
    }
}
