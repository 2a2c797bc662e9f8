/*
 * Moves ASRTU connection settings between an RTU's RIO.dlhw settings file and a controller's
 * data-exchange configuration, in both directions. UpdateASRTUConnFromHW reads the file's RTU,
 * IOLength and CPUSetting values into a DataExBlock. It sizes the data from the EDS connection
 * plus either the file's IOLength or an ASRTU device's sizes from the RTU list.
 * WriteDeltaASRTUToDlhwFile goes the other way: it finds, by IP address, the ASRTU module on the
 * controller module's network line and writes one uploaded packet's settings back into that
 * module's RIO.dlhw. The RTU field order written by one method is the order read by the other and
 * by DataExchASRTU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using EIPBuilder.NetworkNode;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Delta.IO;
using EIPBuilder.Utility;
using EIPBuilder;
using Delta.Communication.EIP.SpecificMessages;

namespace EIPBuilder.EIP
{
    public static class UpdateDeltaASRTUConn
    {
        /// <summary>
        /// Update Connection Key with ASRTU
        /// </summary>
        /// <param name="block">EIP Block</param>
        /// <param name="rtuHwwPath">HWW File Path</param>
        public static bool UpdateASRTUConnFromHW(ref DataExBlock block, string rtuHwwPath, List<RTUDevice> RTUHWDic)
        {
            DataExBlock dataExBlock = block as DataExBlock;
            if (dataExBlock == null)
            {
                dataExBlock = block as EIPBlock;
            }
            try
            {
                ConnectionEds TConnectionEds = new ConnectionEds();
                Ini ini = new Ini(rtuHwwPath);
                string connList = ini.ReadString("RTUpkt", "RtuErrActLittleEndian_0", "", 1000);
                // Config data is reset to zeros of the block's current length; a block with no
                // config data throws here and ends in the catch.
                dataExBlock.ConfigData = Enumerable.Repeat((byte)0, block.ConfigData.Length).ToArray();

                string rtu = ini.ReadString("RTUpkt", "RTU", "", 1000);//1,192.168.1.1,INA160,0,128,1A012001,20,DO,1000,TRIG,00,I/O,FF000001,FF000002,1,DISABLE  
                // Fields 3 and 4 become the D input and output addresses, field 5 the connection
                // key, field 6 the RPI, and fields 7 to 9 the multicast, timeout and trigger mode.
                string InAdd = rtu.Split(',')[3];
                string OutAdd = rtu.Split(',')[4];
                string connKey = rtu.Split(',')[5];
                // RPI is multiplied by 1000, so 10 gives 10000; this reverses the division in
                // WriteDeltaASRTUToDlhwFile.
                uint RPI = Convert.ToUInt32(rtu.Split(',')[6]) * 1000;
                string multicast = rtu.Split(',')[7];
                string timeOut = rtu.Split(',')[8];
                string trigger = rtu.Split(',')[9];

                string fault_state = ini.ReadString("RTUpkt", "CPUSetting", "", 1000);//Clx msg setting
                // A missing or blank CPUSetting counts as fault state 0.
                if (string.IsNullOrWhiteSpace(fault_state))
                {
                    fault_state = "0";
                }
                // The key must be set before the EDS lookups below, which read it from the block.
                dataExBlock.ConnectionKey = connKey;
                // Base sizes come from the adapter's EDS for this connection key; the branch below
                // then replaces them or adds to them.
                ushort readAmount = Convert.ToUInt16(TConnectionEds.GetT2O_Size(dataExBlock.AdapterEdsName, dataExBlock.ConnectionKey));
                ushort writeAmount = Convert.ToUInt16(TConnectionEds.GetO2T_Size(dataExBlock.AdapterEdsName, dataExBlock.ConnectionKey));
                dataExBlock.ReadAmount = readAmount.ToString();
                dataExBlock.WriteAmount = writeAmount.ToString();
                if (dataExBlock.isASRTUMerge)
                {
                    string IO_length = ini.ReadString("RTUpkt", "IOLength", "", 1000);//28,28,24,24
                    // Merged mode uses the file's IOLength word counts, doubled into bytes, in
                    // place of the EDS sizes, so 28 words gives 56.
                    int readAmountASRTUMerge = Convert.ToInt32(IO_length.Split(',')[0]) * 2;
                    int writeAmountASRTUMerge = Convert.ToInt32(IO_length.Split(',')[1]) * 2;
                    dataExBlock.ReadAmount = readAmountASRTUMerge.ToString();
                    dataExBlock.WriteAmount = writeAmountASRTUMerge.ToString();
                }
                else
                {
                    int data = Convert.ToInt32(dataExBlock.ReadAmount);
                    // Otherwise the sizes of the first ASRTU device in RTUHWDic are added to the
                    // EDS sizes; if there is no such device, Find gives null and the exception
                    // path returns false.
                    data += RTUHWDic.Find(x => x.isASRTU).T2OSize;
                    dataExBlock.ReadAmount = data.ToString();
                    int data2 = Convert.ToInt32(dataExBlock.WriteAmount);
                    data2 += RTUHWDic.Find(x => x.isASRTU).O2TSize;
                    dataExBlock.WriteAmount = data2.ToString();
                }

                // The sizes are fixed from the file, so the read and write amounts are marked as
                // not adjustable.
                dataExBlock.CanAdjestRead = false;
                dataExBlock.CanAdjestWrite = false;
                // isCfgZero and UseTag are only ever set here and never cleared, so earlier true
                // values remain.
                if (TConnectionEds.GetConfigSize(dataExBlock.AdapterEdsName, dataExBlock.ConnectionKey) == 0)
                { dataExBlock.isCfgZero = true; }
                if (TConnectionEds.IsTagConnect(dataExBlock.AdapterEdsName, dataExBlock.ConnectionKey))
                { dataExBlock.UseTag = "1"; }
                dataExBlock.InAddress = "D" + InAdd;
                dataExBlock.OutAddress = "D" + OutAdd;
                dataExBlock.Multicast = multicast;
                dataExBlock.TriggerMode = trigger;
                dataExBlock.RPI = RPI;
                dataExBlock.Timeout = timeOut;
                dataExBlock.CannotSetUpDeltaRTU = false;
                dataExBlock.Fault_State = Convert.ToUInt16(fault_state);
                dataExBlock.isASRTUConn = true;
                return true;
            }
            catch (Exception)
            {
                // Any failure leaves the fields set so far in place and flags the block as not set
                // up.
                dataExBlock.CannotSetUpDeltaRTU = true;
                return false;
            }
        }

        /// <summary>
        /// Write Connection of DVP-ES3 Slave to RIO.dlhw
        /// </summary>
        public static void WriteDeltaASRTUToDlhwFile(bool callByLoadFile, ModuleInfo moduleInfo, DataExFileProcess fp,
            DataExFwPacket[] uploadItem, BaseOperator Operator)
        {
            try
            {
                ConnectionEds ced = new ConnectionEds();
                int lineId = 0;
                bool findModule = false;
                foreach (int tmpId in Operator.GetAllLineId())
                {
                    foreach (ConnectionInfo item in Operator.GetAllConnectionFromLine(tmpId))
                    {
                        ModuleInfo tmpModule = Operator.GetModule(item.NodeId, item.IsRightModule,
                            item.SlotIdx, item.ModuleType);
                        // The inner break only leaves the connection loop; the flag carries the
                        // stop out to the line loop.
                        if (moduleInfo == tmpModule)
                        {
                            lineId = item.LineId;
                            findModule = true;
                            break;
                        }
                    }
                    if (findModule)
                    {
                        break;
                    }
                }
                List<ConnectionInfo> lineInfoDic = Operator.GetAllConnectionFromLine(lineId);
                for (int packetIdx = 0; packetIdx < uploadItem.Length; packetIdx++)
                {
                    // Skips packets whose RTU index is 0xFFFF and those whose byte-reversed vendor
                    // is not 799.
                    if (uploadItem[packetIdx].RTU_index != 0xFFFF && fp.ReverseBytes(uploadItem[packetIdx].vendor) == 799)
                    {
                        // && binds tighter than ||, so the first module family always qualifies
                        // and the second only when RTUOptimizeConn is 3.
                        if (EIPCommon.IsAs300As200Dvp50mcDvpES3Series(moduleInfo.DeltaModuleId)
                            || EIPCommon.IsAH500SeriesDvp15mc(moduleInfo.DeltaModuleId) && uploadItem[packetIdx].RTUOptimizeConn == 3)
                        {
                            string vendor = fp.ReverseBytes(uploadItem[packetIdx].vendor).ToString("X4");
                            string devtype = fp.ReverseBytes(uploadItem[packetIdx].devtype).ToString("X4");
                            string code = fp.ReverseBytes(uploadItem[packetIdx].code).ToString("X4");
                            // Only the low 7 bits of the major revision go into the file name, so
                            // 0x81 gives 0001.
                            string major = (fp.ReverseBytes(uploadItem[packetIdx].major) & 0x7F).ToString("X4");
                            string minor = fp.ReverseBytes(uploadItem[packetIdx].minor).ToString("X4");

                            // The EDS name joins five 4-digit hex fields; vendor 799, for example,
                            // gives 031F as its first four characters.
                            string edsfullpath = ProjectInfo.GetEdsPath() + vendor + devtype + code + major + minor + ".eds";
                            string servername = ced.GetDeviceProName(edsfullpath);
                            ushort ipLong = fp.ReverseBytes(uploadItem[packetIdx].host_ip_0);
                            ushort ipLong1 = fp.ReverseBytes(uploadItem[packetIdx].host_ip_1);
                            // Each reversed 16-bit word holds two address octets, high byte first,
                            // so 0x0A01 gives 10 and 1.
                            short u16_h = (short)((ipLong & 0xFF00) >> 8); ; short u16_l = (short)(ipLong & 0xFF);
                            short u16_h1 = (short)((ipLong1 & 0xFF00) >> 8); ; short u16_l1 = (short)(ipLong1 & 0xFF);
                            string cIp = u16_h.ToString() + "." + u16_l.ToString() + "." + u16_h1.ToString() + "." + u16_l1.ToString();
                            ModuleInfo target = null;
                            // The first connection on the line whose port address matches the
                            // packet's host address becomes the target.
                            foreach (ConnectionInfo ci in lineInfoDic)
                            {
                                if (EIPBuilder.Utility.DataHandling.IpUintToStr(ci.PortIPAddr) == cIp)
                                {
                                    NodeInfo tmpNode = Operator.GetNode(ci.NodeId);
                                    target = Operator.GetModule(ci.NodeId, ci.IsRightModule, ci.SlotIdx, ci.ModuleType);
                                    break;
                                }
                            }
                            // Only targets whose module ID is an ASRTU get their settings file
                            // written.
                            if (target != null && EIPCommon.IsASRTU(target.DeltaModuleId))
                            {
                                Ini ASRTU = new Ini(ProjectInfo.ProjectPath + @"\" + target.CreateTime + @"\RIO.dlhw");
                                int t2o_size = 0; int o2t_size = 0;
                                t2o_size = fp.ReverseBytes(uploadItem[packetIdx].t2o_size);
                                o2t_size = fp.ReverseBytes(uploadItem[packetIdx].o2t_size);
                                ushort t2o_inst = fp.ReverseBytes(uploadItem[packetIdx].t2o_inst);
                                ushort o2t_inst = fp.ReverseBytes(uploadItem[packetIdx].o2t_inst);
                                ushort cfg_inst = fp.ReverseBytes(uploadItem[packetIdx].cfg_inst);

                                string rtuAddress = "";
                                string connKey = "";
                                string Market = "";
                                string timeout_value = "";
                                string triggerMode = "";
                                uint t2o_M_inst = 0; uint o2t_M_inst = 0;
                                // The module family of the controller decides which pair of
                                // instance fields is read.
                                if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                                {
                                    if (uploadItem[packetIdx].conn_mode == 1)
                                    {
                                        t2o_M_inst = fp.ReverseBytes(uploadItem[packetIdx].t2o_M_inst_ah);
                                    }
                                    else
                                    {
                                        t2o_M_inst = fp.ReverseBytes(uploadItem[packetIdx].t2o_M_inst_ah);
                                    }
                                    o2t_M_inst = fp.ReverseBytes(uploadItem[packetIdx].o2t_M_inst_ah);
                                }
                                else if (EIPCommon.IsAH500SeriesDvp15mc(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
                                {
                                    t2o_M_inst = fp.ReverseBytes(uploadItem[packetIdx].t2o_M_inst_ah);
                                    o2t_M_inst = fp.ReverseBytes(uploadItem[packetIdx].o2t_M_inst_ah);
                                }
                                else
                                {
                                    t2o_M_inst = fp.ReverseBytes(uploadItem[packetIdx].t2o_M_inst_other);
                                    o2t_M_inst = fp.ReverseBytes(uploadItem[packetIdx].o2t_M_inst_other);
                                }
                                // The connection key is looked up in the EDS from the O2T, T2O and
                                // config instances and returned through ref; it stays empty if the
                                // call does not set it.
                                ced.GetConnectionKeyFromInst(edsfullpath, o2t_inst, t2o_inst, cfg_inst, ref connKey);
                                // The uploaded sizes are in bytes and include the EDS base sizes.
                                // Halving gives the word count stored in IOLength, base included,
                                // the reverse of the doubling done on read.
                                t2o_size = t2o_size / 2;
                                o2t_size = o2t_size / 2;
                                // Converts microseconds to the milliseconds stored in the RTU
                                // field, so 20000 becomes 20.
                                uint rpi = fp.ReverseBytes(uploadItem[packetIdx].o2t_rpi_usec) / 1000;
                                string CfgData = "";
                                // The first 32 config bytes become 64 hex digits; a packet with
                                // fewer than 32 bytes throws and reaches the catch.
                                for (int i = 0; i < 32; i++)
                                {
                                    CfgData += uploadItem[packetIdx].cfg_data[i].ToString("X2");
                                }
                                string CfgDataLarge = "";
                                for (int i = 32; i < uploadItem[packetIdx].cfg_data.Length; i++)
                                {
                                    CfgDataLarge += uploadItem[packetIdx].cfg_data[i].ToString("X2");
                                }

                                // The field is compared without reversal against reversed
                                // constants, which matches it in its uploaded byte order.
                                if (uploadItem[packetIdx].t2o_cnxn_type == fp.ReverseBytes((ushort)0x40))
                                {
                                    Market = "POINT_TO_POINT";
                                }
                                else if (uploadItem[packetIdx].t2o_cnxn_type == fp.ReverseBytes((ushort)0x20))
                                {
                                    Market = "MULTICAST";
                                }
                                else
                                {
                                    // An unknown type shows a message and leaves Market empty, but
                                    // the packet is still written.
                                    XtraMessageBox.Show("Multicast Error");

                                }
                                // Codes 0 to 7 map to RPI x 4 up to RPI x 512, doubling at each
                                // step, so 2 gives RPI x 16; any other code leaves the timeout
                                // empty after a message.
                                switch (fp.ReverseBytes(uploadItem[packetIdx].rpi_tout))
                                {
                                    case 0:
                                        timeout_value = "RPI x 4";
                                        break;
                                    case 1:
                                        timeout_value = "RPI x 8";
                                        break;
                                    case 2:
                                        timeout_value = "RPI x 16";
                                        break;
                                    case 3:
                                        timeout_value = "RPI x 32";
                                        break;
                                    case 4:
                                        timeout_value = "RPI x 64";
                                        break;
                                    case 5:
                                        timeout_value = "RPI x 128";
                                        break;
                                    case 6:
                                        timeout_value = "RPI x 256";
                                        break;
                                    case 7:
                                        timeout_value = "RPI x 512";
                                        break;
                                    default:
                                        XtraMessageBox.Show("Get timeout value error");
                                        break;
                                }
                                // The reversed trigger value is passed as a hex string to
                                // hex2binary, and the result is matched to a trigger name;
                                // unmatched values fall back to cyclic.
                                string trigger_mode = Convert.ToString((int)fp.ReverseBytes(uploadItem[packetIdx].trigger_mode), 16);
                                uint binary = ced.hex2binary(trigger_mode, 4, 6);
                                switch (binary)
                                {
                                    case (uint)TriggerMode.TRIGGER_CYCLIC:
                                        triggerMode = "TRIGGER_CYCLIC";
                                        break;
                                    case (uint)TriggerMode.TRIGGER_CHANGE:
                                        triggerMode = "TRIGGER_CHANGE";
                                        break;
                                    case (uint)TriggerMode.TRIGGER_APPCMD:
                                        triggerMode = "TRIGGER_APPLICATION";
                                        break;
                                    default:
                                        triggerMode = "TRIGGER_CYCLIC";
                                        break;
                                }
                                // The device ID is looked up by EDS product name in
                                // DeviceMapping.ini; an unmapped name gives an empty ID.
                                string deviceId = new Ini(ProjectInfo.GetEipExePath() + @"\DeviceMapping.ini").ReadString("NAMETODELTA", servername, "", 1000);
                                CfgData = CfgData.PadRight(64, '0');
                                // The field order matches what the readers split: 0 device ID, 1
                                // and 2 zero, 3 and 4 instances, 5 key, 6 RPI, 7 multicast, 8
                                // timeout, 9 trigger.
                                string connList = deviceId + ",0,0," + t2o_M_inst.ToString() + "," + o2t_M_inst.ToString() + "," + connKey + "," + rpi.ToString() + "," + Market + "," + timeout_value + "," + triggerMode;
                                ushort faultState = fp.ReverseBytes(uploadItem[packetIdx].fault_state);
                                string faultStateStr = faultState.ToString();

                                ASRTU.WriteString("RTUpkt", "RtuErrActLittleEndian_0", CfgData);
                                // When loading, only the config data and CPUSetting are refreshed,
                                // so the file's own RTU line is also kept.
                                if (!callByLoadFile)
                                {//如果是由Load的程序進來的話，下面兩個值不要覆蓋將writeAmount和readAmount覆蓋掉
                                    // Only the two word counts are written, and readers use only
                                    // these first two fields.
                                    ASRTU.WriteString("RTUpkt", "IOLength", t2o_size.ToString() + "," + o2t_size.ToString());
                                    ASRTU.WriteString("RTUpkt", "RTU", connList);
                                }
                                // Stored as decimal text, which UpdateASRTUConnFromHW parses back
                                // with Convert.ToUInt16.
                                ASRTU.WriteString("RTUpkt", "CPUSetting", faultStateStr);
                                // Leaves the packet loop, so at most one ASRTU file is written per
                                // call.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error, including a parse or index failure in a single packet, stops the
                // whole pass and shows the exception text.
                XtraMessageBox.Show(ex.ToString());
            }
        }
    }
}
