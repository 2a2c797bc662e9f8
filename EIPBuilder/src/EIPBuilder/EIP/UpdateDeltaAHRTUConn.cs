/*
 * Moves RTU connection settings between packets read from a controller, RIO.dlhw ini files kept
 * per module under the project folder, and data-exchange blocks. WriteDeltaAHRTUToDlhwFile walks
 * an array of DataExFwPacket entries and finds the RTU module each one targets by its host IP. It
 * then writes an RTUpkt section into that module's RIO.dlhw file, queues the packet to be written
 * later as numbered AIO_ entries, or collects chassis configuration that is handed on once every
 * packet has been read. UpdateAHRTUConnFromHW reads an RTUpkt section back into a DataExBlock,
 * filling its config bytes, addresses, RPI and connection flags from the same comma-separated RTU
 * value the writer builds. The two methods share no state and agree only on key names and field
 * order, so a change to that format must be made in both.
 */
namespace EIPBuilder.EIP
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds no fields, so neither method keeps anything between calls and they can be called in
    /// any order.
    /// </summary>
    public static class UpdateDeltaAHRTUConn
    {
        /// <summary>
        /// Fills block from the RTUpkt section of the ini file at rtuHwwPath and from the devices
        /// in RTUHWDic, returning true on success. Any exception inside, such as a malformed
        /// number, too few fields in the RTU value or a too-short ConfigData array, is caught. It
        /// sets CannotSetUpDeltaRTU to true and returns false, and fields assigned before the
        /// failure keep their new values. block is never reassigned, so the caller sees only
        /// changes made to the object itself.
        /// </summary>
        public static bool UpdateAHRTUConnFromHW(ref DataExBlock block, string rtuHwwPath, List<RTUDevice> RTUHWDic)
        {
            // databyType refers to the same object as block, so writes through either name land on
            // one instance.
            DataExBlock databyType = block;
            if (databyType == null)
            {
                databyType = block as EIPBlock;
            }
            try
            {
                // One ConnectionEds instance answers every EDS question below (sizes,
                // adjustability, config size, tag connection) for the adapter EDS named on the
                // block.
                ConnectionEds ceds = new ConnectionEds();
                Delta.IO.Ini forRead = new Delta.IO.Ini(rtuHwwPath);
                string rtu_cfgdata = string.Empty;
                // A block still flagged isASRTUConn gets its first 32 config bytes zeroed instead
                // of read from the file. The flag is cleared at the end of a successful call, so
                // later calls take the file branch.
                if (block.isASRTUConn)
                {
                    for (int j = 0; j < 64; j++)
                    {
                        rtu_cfgdata = rtu_cfgdata + "0";
                    }
                }
                else
                {
                    // The writer stores the first 32 cfg_data bytes under this key as 64 hex
                    // characters. A missing or blank value gives all zeros, and a shorter one is
                    // padded with '0' on the right, so "0A1B" yields the bytes 0x0A and 0x1B
                    // followed by 30 zero bytes.
                    rtu_cfgdata = forRead.ReadString("RTUpkt", "RtuErrActLittleEndian_0", "", 0x3e8);
                    if (string.IsNullOrWhiteSpace(rtu_cfgdata))
                    {
                        for (int j = 0; j < 0x40; j++)
                        {
                            rtu_cfgdata = rtu_cfgdata + "0";
                        }
                    }
                    else
                    {
                        rtu_cfgdata = rtu_cfgdata.PadRight(0x40, '0');
                    }
                }
                // The pieces are written into ConfigData from index 0 upward, so ConfigData must
                // be at least as long as the number of pieces.
                List<string> rtu_cfgdata_form = EIPBuilder.Utility.DataHandling.FragmentStringPacket(rtu_cfgdata, 2);
                int i = 0;
                while (i < rtu_cfgdata_form.Count)
                {
                    // Each pair is parsed as a hexadecimal byte, matching the X2 format the
                    // writer uses, so "12" gives 18. A pair that is not hex throws
                    // FormatException, which ends the method with false.
                    databyType.ConfigData[i] = Convert.ToByte(rtu_cfgdata_form[i], 16);
                    i++;
                }
                // Device config blocks follow the 32 fixed bytes, packed back to back in list
                // order, and AIO devices are skipped. With two non-AIO devices of 10 and 6 bytes,
                // the first fills 32..41 and the second 42..47. If ConfigData is too short,
                // Array.Copy throws and the method returns false.
                int index = 0x20;
                foreach (RTUDevice dev in RTUHWDic)
                {
                    if (!dev.isAIO)
                    {
                        Array.Copy(dev.ConfigData, 0, databyType.ConfigData, index, dev.ConfigData.Length);
                        index += dev.ConfigData.Length;
                    }
                }
                // The RTU value is the comma-separated string the writer builds: device name,
                // rack, slot, T2O instance, O2T instance, connection key, RPI, connection type,
                // timeout text, trigger mode. Fields 3 to 9 are read by position. A value with
                // fewer than ten fields throws, and so does a missing key, whose empty default has
                // a single field; either way the method returns false.
                string tagInfo = forRead.ReadString("RTUpkt", "RTU", "", 0x3e8);
                string rtuInBuffer = tagInfo.Split(new char[] { ',' })[3];
                string rtuOutBuffer = tagInfo.Split(new char[] { ',' })[4];
                string connKey = string.Empty;
                connKey = tagInfo.Split(new char[] { ',' })[5];
                // Multiplying by 1000 undoes the writer's division of the packet's RPI field, so a
                // stored "10" gives the block an RPI of 10000.
                uint rpi = Convert.ToUInt32(tagInfo.Split(new char[] { ',' })[6]) * 1000u;
                // Field 8 is the timeout text and field 7 the connection type, because the writer
                // puts the type before the timeout.
                string timeout = tagInfo.Split(new char[] { ',' })[8];
                string multicast = tagInfo.Split(new char[] { ',' })[7];
                string triggerMode = tagInfo.Split(new char[] { ',' })[9];
                // CPUSetting carries the fault state the writer copied from the packet. "0" is
                // used when the key is absent, and a non-numeric value throws in the conversion
                // further down.
                string CPUSetting = forRead.ReadString("RTUpkt", "CPUSetting", "0", 0x3e8);
                // ConnectionKey must be set before the EDS calls below, because each of them looks
                // up the connection by the adapter EDS name and this key.
                databyType.ConnectionKey = connKey;
                // Read and write amounts start as the T2O and O2T sizes the EDS gives for this
                // connection. They pass through UInt16, so a negative or oversized size throws.
                block.ReadAmount = Convert.ToUInt16(ceds.GetT2O_Size(databyType.AdapterEdsName, databyType.ConnectionKey)).ToString();
                block.WriteAmount = Convert.ToUInt16(ceds.GetO2T_Size(databyType.AdapterEdsName, databyType.ConnectionKey)).ToString();
                // Only the first non-AIO device in the list adds its sizes, even when there are
                // several. For example, an EDS T2O size of 20 plus that device's T2OSize of 8
                // gives ReadAmount "28". With no non-AIO device, the EDS sizes stand alone.
                if (RTUHWDic.Exists(x => !x.isAIO))
                {
                    int ReadAmount = Convert.ToInt32(block.ReadAmount);
                    ReadAmount += RTUHWDic.Find(x => !x.isAIO).T2OSize;
                    block.ReadAmount = ReadAmount.ToString();
                    int WriteAmount = Convert.ToInt32(block.WriteAmount);
                    WriteAmount += RTUHWDic.Find(x => !x.isAIO).O2TSize;
                    block.WriteAmount = WriteAmount.ToString();
                }
                // Both isAdjustLength calls share minlengh and maxlength by reference, so after
                // the second call they hold the write-direction values.
                int minlengh = 0;
                int maxlength = 0;
                block.CanAdjestRead = ceds.isAdjustLength(false, databyType.AdapterEdsName, databyType.ConnectionKey, ref minlengh, ref maxlength);
                block.CanAdjestWrite = ceds.isAdjustLength(true, databyType.AdapterEdsName, databyType.ConnectionKey, ref minlengh, ref maxlength);
                // isCfgZero is only ever set to true here. A block that already has it set keeps
                // it even when the EDS reports a nonzero config size.
                if (ceds.GetConfigSize(databyType.AdapterEdsName, databyType.ConnectionKey) == 0)
                {
                    block.isCfgZero = true;
                }
                // UseTag is likewise only set to "1" here and never cleared by this method.
                if (ceds.IsTagConnect(databyType.AdapterEdsName, databyType.ConnectionKey))
                {
                    databyType.UseTag = "1";
                }
                // Fields 3 and 4 are instance numbers, and the "D" prefix turns a stored "100"
                // into the address string "D100".
                databyType.InAddress = "D" + rtuInBuffer;
                databyType.OutAddress = "D" + rtuOutBuffer;
                databyType.Multicast = multicast;
                databyType.TriggerMode = triggerMode;
                databyType.RPI = rpi;
                databyType.Timeout = timeout;
                // Reaching this point means every read and conversion succeeded. The failure flag
                // is cleared, and the AS RTU flag is dropped so the next update reads the file.
                databyType.CannotSetUpDeltaRTU = false;
                // ToUInt16 throws for a value outside 0..65535, which sends control to the catch
                // with the earlier fields already assigned.
                databyType.Fault_State = Convert.ToUInt16(CPUSetting);
                databyType.isASRTUConn = false;
                return true;
            }
            catch (Exception)
            {
                // The exception is swallowed; callers learn of the failure only from the return
                // value and this flag.
                databyType.CannotSetUpDeltaRTU = true;
                return false;
            }
        }

        /// <summary>
        /// Processes the packets in uploadItem for the connection line that holds moduleInfo. When
        /// callByLoadFile is false, packets with conn_mode 1 are checked against the slave tag
        /// dictionary, the RTU key is written into DIO entries, and collected chassis data goes to
        /// UploadFromDataExchange. When it is true, the tag check and the RTU key are skipped, and
        /// the chassis data goes to UpdateConfigSetting. Packets whose RTU_index marks no RTU are
        /// used only for the tag check.
        /// </summary>
        public static void WriteDeltaAHRTUToDlhwFile(bool callByLoadFile, EIPBuilder.NetworkNode.ModuleInfo moduleInfo, DataExFileProcess fp, DataExFwPacket[] uploadItem, EIPBuilder.NetworkNode.BaseOperator Operator)
        {
            // Any exception stops the rest of the processing and is shown in a message box.
            // Files already written stay written.
            try
            {
                // The slave tag dictionary must be filled before the tag check in the packet loop
                // reads it.
                DataExchTag.AddTagToDataExchTagDic();
                int lineId = 0;
                bool got = false;
                foreach (int line in Operator.GetAllLineId())
                {
                    foreach (EIPBuilder.NetworkNode.ConnectionInfo savedConn in Operator.GetAllConnectionFromLine(line))
                    {
                        EIPBuilder.NetworkNode.ModuleInfo found = Operator.GetModule(savedConn.NodeId, savedConn.IsRightModule, savedConn.SlotIdx, savedConn.ModuleType);
                        if (moduleInfo == found)
                        {
                            lineId = savedConn.LineId;
                            got = true;
                            break;
                        }
                    }
                    if (got)
                    {
                        break;
                    }
                }
                // Every later IP lookup searches only this line's connections, so an RTU reached
                // through another line is not found and its packet is skipped.
                List<EIPBuilder.NetworkNode.ConnectionInfo> savedConnList = Operator.GetAllConnectionFromLine(lineId);
                // RTUConfigData collects packets from vendors other than 0x31f, grouped by RTU IP.
                // uploadList gathers 0x31f packets with RTUOptimizeConn 0 for AIO writing after
                // the loop.
                Dictionary<string, RTUData> RTUConfigData = new Dictionary<string, RTUData>();
                // canGo limits the missing-tag warning to one per call; once it is false, no
                // further packet is checked. The check does not stop processing, and the packet
                // still goes through the RTU handling below.
                bool canGo = true;
                List<DataExFwPacket> uploadList = new List<DataExFwPacket>();
                for (int i = 0; i < uploadItem.Length; i++)
                {
                    if ((!callByLoadFile && (uploadItem[i].conn_mode == 1)) && canGo)
                    {
                        if (DataExchTag.SlaveDataExchTagDic.Count == 0)
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "NO_CORRESPOND_TAG"), Resource.Resx.MultiLanguage.GetString("Common", "WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            canGo = false;
                        }
                        else
                        {
                            string tagAddress = string.Empty;
                            // The tag address is the master device prefix from t2o_M_Dev followed
                            // by the T2O instance number. Modules for which IsAH10EN,
                            // IsAH500SeriesDvp15mc or IsAH10EMC is true take the instance from
                            // t2o_M_inst_ah, and any other module takes it from t2o_M_inst_other.
                            if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                            {
                                string masterDev = EIPBuilder.Utility.DataHandling.GetMasterDev(fp.ReverseBytes(uploadItem[i].t2o_M_Dev));
                                tagAddress = masterDev + fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah).ToString();
                            }
                            else if (EIPCommon.IsAH500SeriesDvp15mc(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
                            {
                                string masterDev = EIPBuilder.Utility.DataHandling.GetMasterDev(fp.ReverseBytes(uploadItem[i].t2o_M_Dev));
                                tagAddress = masterDev + fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah).ToString();
                            }
                            else
                            {
                                string masterDev = EIPBuilder.Utility.DataHandling.GetMasterDev(fp.ReverseBytes(uploadItem[i].t2o_M_Dev));
                                tagAddress = masterDev + fp.ReverseBytes(uploadItem[i].t2o_M_inst_other).ToString();
                            }
                            bool tagFound = false;
                            // A match needs exact string equality with some tag's Address; an
                            // empty dictionary has already been reported above.
                            foreach (KeyValuePair<string, EIPTAG> tag in DataExchTag.SlaveDataExchTagDic)
                            {
                                if (tag.Value.Address == tagAddress)
                                {
                                    tagFound = true;
                                    break;
                                }
                            }
                            if (!tagFound)
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "NO_CORRESPOND_TAG"), Resource.Resx.MultiLanguage.GetString("Common", "WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                canGo = false;
                            }
                        }
                    }
                    // An RTU_index of 0xffff marks a packet with no RTU target, and such packets
                    // skip the rest of the loop body.
                    if (uploadItem[i].RTU_index != 0xffff)
                    {
                        string ipAddr;
                        ushort RTU_IP_Addr0 = fp.ReverseBytes(uploadItem[i].host_ip_0);
                        ushort RTU_IP_Addr1 = fp.ReverseBytes(uploadItem[i].host_ip_1);
                        short hostip1 = (short)((RTU_IP_Addr0 & 0xff00) >> 8);
                        short hostip2 = (short)(RTU_IP_Addr0 & 0xff);
                        short hostip3 = (short)((RTU_IP_Addr1 & 0xff00) >> 8);
                        short hostip4 = (short)(RTU_IP_Addr1 & 0xff);
                        ipAddr = (((hostip1.ToString() + "." + hostip2.ToString()) + "." + hostip3.ToString()) + "." + hostip4.ToString());
                        EIPBuilder.NetworkNode.ModuleInfo targetModule = null;
                        EIPBuilder.NetworkNode.NodeInfo found = null;
                        foreach (EIPBuilder.NetworkNode.ConnectionInfo savedConn in savedConnList)
                        {
                            if (EIPBuilder.Utility.DataHandling.IpUintToStr(savedConn.PortIPAddr) == ipAddr)
                            {
                                found = Operator.GetNode(savedConn.NodeId);
                                targetModule = Operator.GetModule(savedConn.NodeId, savedConn.IsRightModule, savedConn.SlotIdx, savedConn.ModuleType);
                                break;
                            }
                        }
                        // A packet is dropped when any of these holds: no connection on the line
                        // has its IP; IsAs300As200Dvp50mcDvpES3Series is true for the CPU module
                        // at index 0; an AS RTU target has RTUOptimizeConn 3; or an AH RTU target
                        // has RTUOptimizeConn 2.
                        if ((targetModule != null) && (!EIPCommon.IsAs300As200Dvp50mcDvpES3Series(Operator.GetCpuModule(0).DeltaModuleId)))
                        {
                            if (!EIPCommon.IsASRTU(targetModule.DeltaModuleId) || (uploadItem[i].RTUOptimizeConn != 3))
                            {
                                if (!EIPCommon.IsAHRTU(targetModule.DeltaModuleId) || (uploadItem[i].RTUOptimizeConn != 2))
                                {
                                    // The label is the first 16 bytes of label_name, decoded with
                                    // the system default code page and trimmed of whitespace. It
                                    // counts as a default name when the target's EDS file name
                                    // without extension contains it. An empty label is contained
                                    // in any string, so it is never treated as custom.
                                    string tagName = System.Text.Encoding.Default.GetString(uploadItem[i].label_name, 0, 0x10).Trim();
                                    string edsfile = System.IO.Path.GetFileNameWithoutExtension(targetModule.DescFilePath);
                                    bool isCustomName = true;
                                    if (edsfile.Contains(tagName))
                                    {
                                        isCustomName = false;
                                    }
                                    else
                                    {
                                        isCustomName = true;
                                    }
                                    // A vendor 0x31f packet goes straight into the module's DIO
                                    // entries when its label is custom and RTUOptimizeConn is 1.
                                    // With RTUOptimizeConn 0 it goes into uploadList, and any
                                    // other value drops it. Packets from other vendors take the
                                    // else branch and become chassis configuration.
                                    if (fp.ReverseBytes(uploadItem[i].vendor) == 0x31f)
                                    {
                                        if (isCustomName && (uploadItem[i].RTUOptimizeConn == 1))
                                        {
                                            ConnectionEds boardEds = new ConnectionEds();
                                            // The target file is RIO.dlhw in a folder named after
                                            // the module's CreateTime under the project path. Each
                                            // WriteString below updates the RTUpkt section of that
                                            // file immediately, so keys written before an
                                            // exception stay written.
                                            Delta.IO.Ini targetiniService = new Delta.IO.Ini(EIPBuilder.Utility.ProjectInfo.ProjectPath + @"\" + targetModule.CreateTime + @"\RIO.dlhw");

                                            int T2OSize = 0;
                                            int O2TSize = 0;
                                            T2OSize = fp.ReverseBytes(uploadItem[i].t2o_size);
                                            O2TSize = fp.ReverseBytes(uploadItem[i].o2t_size);
                                            ushort T2OInst = fp.ReverseBytes(uploadItem[i].t2o_inst);
                                            ushort O2TInst = fp.ReverseBytes(uploadItem[i].o2t_inst);
                                            ushort StartInst = fp.ReverseBytes(uploadItem[i].cfg_inst);
                                            string DevName = string.Empty;
                                            string ConnectionKey = string.Empty;
                                            string DataLinkOffset = string.Empty;
                                            string ConnectionTyp = string.Empty;
                                            string TriggerMode = string.Empty;
                                            uint deltaInstance_T2O = 0;
                                            uint deltaInstance_O2T = 0;
                                            if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                                            {
                                                if (uploadItem[i].conn_mode == 1)
                                                {
                                                    deltaInstance_T2O = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                                }
                                                else
                                                {
                                                    deltaInstance_T2O = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                                }
                                                deltaInstance_O2T = fp.ReverseBytes(uploadItem[i].o2t_M_inst_ah);
                                            }
                                            else if (EIPCommon.IsAH500SeriesDvp15mc(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
                                            {
                                                deltaInstance_T2O = fp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                                deltaInstance_O2T = fp.ReverseBytes(uploadItem[i].o2t_M_inst_ah);
                                            }
                                            else
                                            {
                                                deltaInstance_T2O = fp.ReverseBytes(uploadItem[i].t2o_M_inst_other);
                                                deltaInstance_O2T = fp.ReverseBytes(uploadItem[i].o2t_M_inst_other);
                                            }
                                            // The connection key is looked up in the target
                                            // module's EDS from the O2T, T2O and config instances.
                                            // Its EDS T2O and O2T sizes are the base lengths later
                                            // subtracted for DIO_IOLength.
                                            boardEds.GetConnectionKeyFromInst(targetModule.DescFilePath, O2TInst, T2OInst, StartInst, ref ConnectionKey);
                                            int DataLinklength = boardEds.GetT2O_Size(targetModule.DescFilePath, ConnectionKey);
                                            int pointlength = boardEds.GetO2T_Size(targetModule.DescFilePath, ConnectionKey);
                                            // A zero size in the packet is replaced by the EDS
                                            // size, which makes that half of DIO_IOLength zero.
                                            if (T2OSize == 0)
                                            {
                                                T2OSize = DataLinklength;
                                            }
                                            if (O2TSize == 0)
                                            {
                                                O2TSize = pointlength;
                                            }
                                            // The RPI field is divided by 1000 with integer
                                            // division, so 10500 becomes 10; UpdateAHRTUConnFromHW
                                            // multiplies it back by 1000.
                                            uint rpi = fp.ReverseBytes(uploadItem[i].o2t_rpi_usec) / 1000u;
                                            string CPUSetting = string.Empty;
                                            // The first 32 config bytes become 64 uppercase hex
                                            // characters for RtuErrActLittleEndian_0, which
                                            // UpdateAHRTUConnFromHW parses back into
                                            // ConfigData[0..31]. A cfg_data shorter than 32 bytes
                                            // throws and ends the whole call.
                                            for (int s = 0; s < 0x20; s++)
                                            {
                                                CPUSetting = CPUSetting + uploadItem[i].cfg_data[s].ToString("X2");
                                            }
                                            string deviceData = string.Empty;
                                            string RtuSetting = string.Empty;
                                            // AS RTU targets store bytes 0..19 as RTU_Setting and
                                            // bytes 36..51 as NewDIO_ConfigData, so cfg_data needs
                                            // at least 52 bytes. Other targets store every byte
                                            // from 32 on as DIO_ConfigData, which is empty when
                                            // cfg_data holds exactly 32 bytes.
                                            if (EIPCommon.IsASRTU(targetModule.DeltaModuleId))
                                            {
                                                for (int s = 0; s < 20; s++)
                                                {
                                                    RtuSetting = RtuSetting + uploadItem[i].cfg_data[s].ToString("X2");
                                                }
                                                for (int k = 0; k < 0x10; k++)
                                                {
                                                    deviceData = deviceData + uploadItem[i].cfg_data[36 + k].ToString("X2");
                                                }
                                            }
                                            else
                                            {
                                                for (int k = 0x20; k < uploadItem[i].cfg_data.Length; k++)
                                                {
                                                    deviceData = deviceData + uploadItem[i].cfg_data[k].ToString("X2");
                                                }
                                            }
                                            // The stored field is compared with byte-reversed
                                            // constants, so it needs no conversion. Any other
                                            // value shows a message box and leaves ConnectionTyp
                                            // empty, and the empty value is still written into the
                                            // RTU value.
                                            if (uploadItem[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x40))
                                            {
                                                ConnectionTyp = "POINT_TO_POINT";
                                            }
                                            else if (uploadItem[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x20))
                                            {
                                                ConnectionTyp = "MULTICAST";
                                            }
                                            else
                                            {
                                                DevExpress.XtraEditors.XtraMessageBox.Show("BUG Multicast值錯誤");
                                            }
                                            // A value n from 0 to 7 maps to the multiplier 4
                                            // shifted left by n, so 3 gives "RPI x 32". Values
                                            // above 7 show a message box and leave DataLinkOffset
                                            // empty.
                                            ushort rpi_tout = fp.ReverseBytes(uploadItem[i].rpi_tout);
                                            switch (rpi_tout)
                                            {
                                                case 0:
                                                    {
                                                        DataLinkOffset = "RPI x 4";
                                                        break;
                                                    }
                                                case 1:
                                                    {
                                                        DataLinkOffset = "RPI x 8";
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        DataLinkOffset = "RPI x 16";
                                                        break;
                                                    }
                                                case 3:
                                                    {
                                                        DataLinkOffset = "RPI x 32";
                                                        break;
                                                    }
                                                case 4:
                                                    {
                                                        DataLinkOffset = "RPI x 64";
                                                        break;
                                                    }
                                                case 5:
                                                    {
                                                        DataLinkOffset = "RPI x 128";
                                                        break;
                                                    }
                                                case 6:
                                                    {
                                                        DataLinkOffset = "RPI x 256";
                                                        break;
                                                    }
                                                case 7:
                                                    {
                                                        DataLinkOffset = "RPI x 512";
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        DevExpress.XtraEditors.XtraMessageBox.Show("BUG Get Timeout value error");
                                                        break;
                                                    }
                                            }
                                            // trigger_mode is formatted as lowercase hex and
                                            // passed to hex2binary with 4 and 6. Results 1, 2 and
                                            // 4 select cyclic, change and application triggers,
                                            // and any other result falls back to cyclic.
                                            string triggerdata = Convert.ToString(fp.ReverseBytes(uploadItem[i].trigger_mode), 0x10);
                                            ushort triggerMode1 = (ushort)boardEds.hex2binary(triggerdata, 4, 6);
                                            switch (triggerMode1)
                                            {
                                                case 1:
                                                    {
                                                        TriggerMode = "TRIGGER_CYCLIC";
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        TriggerMode = "TRIGGER_CHANGE";
                                                        break;
                                                    }
                                                case 4:
                                                    {
                                                        TriggerMode = "TRIGGER_APPLICATION";
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        TriggerMode = "TRIGGER_CYCLIC";
                                                        break;
                                                    }
                                            }
                                            // The EDS product name is mapped to a device name
                                            // through the NAMETODELTA section of DeviceMapping.ini
                                            // in the executable's folder; an unmapped name gives
                                            // an empty string.
                                            string deviceProName = boardEds.GetDeviceProName(targetModule.DescFilePath);
                                            DevName = new Delta.IO.Ini(EIPBuilder.Utility.ProjectInfo.GetEipExePath() + @"\DeviceMapping.ini").ReadString("NAMETODELTA", deviceProName, "", 0x3e8);
                                            // A ten-character value starting with "0x" keeps only
                                            // its last four hex digits, so "0x12345678" becomes
                                            // "0x5678"; other values are used as read.
                                            if ((DevName.StartsWith("0x") && (DevName.Length == 10)))
                                            {
                                                DevName = DevName.Substring(DevName.Length - 4);
                                                DevName = "0x" + DevName;
                                            }
                                            CPUSetting = CPUSetting.PadRight(0x40, '0');
                                            // Field order here is what UpdateAHRTUConnFromHW reads
                                            // by position, with rack and slot fixed at 0 for DIO
                                            // entries. Adding or moving a field means changing the
                                            // indexes there as well.
                                            string CfgData = (((((((((((((DevName + "," + 0.ToString()) + ",") + 0.ToString()) + "," + deltaInstance_T2O.ToString()) + ",") + deltaInstance_O2T.ToString()) + "," + ConnectionKey) + ",") + rpi.ToString()) + ",") + ConnectionTyp) + ",") + DataLinkOffset) + "," + TriggerMode;
                                            ushort CPUSetting1 = fp.ReverseBytes(uploadItem[i].fault_state);
                                            string FaultState = CPUSetting1.ToString();

                                            // DIO_IOLength is the packet size beyond the EDS base
                                            // size, halved with integer division. A T2OSize of 40
                                            // against an EDS size of 20 gives 10, and a difference
                                            // of 5 gives 2.
                                            targetiniService.WriteString("RTUpkt", "DIO_IOLength", ((((T2OSize - DataLinklength) / 2) + ",") + ((O2TSize - pointlength) / 2)));
                                            targetiniService.WriteString("RTUpkt", "RtuErrActLittleEndian_0", CPUSetting);
                                            // On a load-file call the RTU key keeps its current
                                            // value in the file, while the other keys are
                                            // refreshed.
                                            if (!callByLoadFile)
                                            {
                                                targetiniService.WriteString("RTUpkt", "RTU", CfgData);
                                            }
                                            if (EIPCommon.IsASRTU(targetModule.DeltaModuleId))
                                            {
                                                targetiniService.WriteString("RTUpkt", "RTU_Setting", RtuSetting);
                                                targetiniService.WriteString("RTUpkt", "NewDIO_ConfigData", deviceData);
                                            }
                                            else
                                            {
                                                targetiniService.WriteString("RTUpkt", "DIO_ConfigData", deviceData);
                                            }
                                            // DIO_cnt is always written as 1, and continue skips
                                            // the uploadList check below.
                                            targetiniService.WriteString("RTUpkt", "DIO_cnt", "1");
                                            targetiniService.WriteString("RTUpkt", "CPUSetting", FaultState);
                                            continue;
                                        }
                                        if (uploadItem[i].RTUOptimizeConn == 0)
                                        {
                                            uploadList.Add(uploadItem[i]);
                                        }
                                    }
                                    else
                                    {
                                        // The EDS path is rebuilt from the packet identity:
                                        // vendor, device type, product code, major revision masked
                                        // to its low 7 bits, and minor revision, each as four
                                        // uppercase hex digits. For example, vendor 0x0001, device
                                        // type 0x000C, code 0x0023, major 0x0081 and minor 0x0002
                                        // give "0001000C002300010002.eds" in the EDS folder.
                                        ConnectionEds NewRTUEds = new ConnectionEds();
                                        string tempConnectionKey = "";
                                        ushort tempO2TInst = fp.ReverseBytes(uploadItem[i].o2t_inst);
                                        ushort tempT2OInst = fp.ReverseBytes(uploadItem[i].t2o_inst);
                                        ushort tempStartInst = fp.ReverseBytes(uploadItem[i].cfg_inst);
                                        string vendorhex = fp.ReverseBytes(uploadItem[i].vendor).ToString("X4");
                                        string devtypehex = fp.ReverseBytes(uploadItem[i].devtype).ToString("X4");
                                        string codehex = fp.ReverseBytes(uploadItem[i].code).ToString("X4");
                                        string majorhex = (((ushort)127) & fp.ReverseBytes(uploadItem[i].major)).ToString("X4");
                                        string minorhex = fp.ReverseBytes(uploadItem[i].minor).ToString("X4");
                                        string productcode = vendorhex + devtypehex + codehex + majorhex + minorhex;
                                        string edspath = EIPBuilder.Utility.ProjectInfo.GetEdsPath() + productcode + ".eds";
                                        // When the module's description path contains this EDS
                                        // path, the key lookup uses the config instance. Otherwise
                                        // an overload is used that also receives the module's own
                                        // description path.
                                        if (targetModule.DescFilePath.Contains(edspath))
                                        {
                                            NewRTUEds.GetConnectionKeyFromInst(edspath, tempO2TInst, tempT2OInst, tempStartInst, ref tempConnectionKey);
                                        }
                                        else
                                        {
                                            NewRTUEds.GetConnectionKeyFromInst(edspath, tempO2TInst, tempT2OInst, ref tempConnectionKey, targetModule.DescFilePath);
                                        }
                                        // When PortAddrMinusOne returns true for this connection,
                                        // 1 is added to the packet's port address, so a stored 3
                                        // becomes 4.
                                        int actuallyPortAddr = 0;
                                        if (NewRTUEds.PortAddrMinusOne(edspath, tempConnectionKey, targetModule.DescFilePath))
                                        {
                                            actuallyPortAddr = fp.ReverseBytes(uploadItem[i].port_addr) + 1;
                                        }
                                        else
                                        {
                                            actuallyPortAddr = fp.ReverseBytes(uploadItem[i].port_addr);
                                        }
                                        // Configurations are keyed by RTU IP and then by adjusted
                                        // port address. A second packet with the same IP and port
                                        // makes Dictionary.Add throw, which ends the whole call
                                        // through the outer catch.
                                        if (RTUConfigData.ContainsKey(ipAddr))
                                        {
                                            RTUConfigData[ipAddr].Config.Add(actuallyPortAddr, edspath);
                                        }
                                        else
                                        {
                                            // The chassis EDS path comes from the first 40 bytes
                                            // of tag_name in the first packet seen for this IP;
                                            // later packets for the same IP only add port entries.
                                            RTUData data = new RTUData();
                                            data.ModInfo = targetModule;
                                            data.NodeInfo = found;
                                            data.ChassisEdsPath = EIPBuilder.Utility.ProjectInfo.GetEdsPath() + System.Text.Encoding.Default.GetString(uploadItem[i].tag_name, 0, 40).Trim() + ".eds";
                                            data.Config = new Dictionary<int, string>();
                                            data.Config.Add(actuallyPortAddr, edspath);
                                            RTUConfigData.Add(ipAddr, data);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Chassis configurations are passed on only after every packet has been read, so
                // each RTU receives its complete port map in one call.
                if (callByLoadFile)
                {
                    if (RTUConfigData.Count != 0)
                    {
                        foreach (KeyValuePair<string, RTUData> kvp in RTUConfigData)
                        {
                            EIPBuilder.Parameter.ConfigurationData chassisConfigData = new EIPBuilder.Parameter.ConfigurationData();
                            chassisConfigData.ChassisEdsPath = kvp.Value.ChassisEdsPath;
                            chassisConfigData.Config = kvp.Value.Config;
                            EIPBuilder.Callback.NotifyDataExchange.UpdateConfigSetting(kvp.Value.NodeInfo, kvp.Value.ModInfo, chassisConfigData);
                        }
                    }
                }
                else if (RTUConfigData.Count != 0)
                {
                    foreach (KeyValuePair<string, RTUData> kvp in RTUConfigData)
                    {
                        EIPBuilder.Parameter.ConfigurationData chassisConfigData = new EIPBuilder.Parameter.ConfigurationData();
                        chassisConfigData.ChassisEdsPath = kvp.Value.ChassisEdsPath;
                        chassisConfigData.Config = kvp.Value.Config;
                        EIPBuilder.Parameter.ConfigurationEdit.UploadFromDataExchange(kvp.Value.NodeInfo, kvp.Value.ModInfo, chassisConfigData);
                    }
                }
                // AIO packets are grouped by their two host IP fields converted to decimal text
                // and joined. They are then ordered by port_addr, so the numbered AIO_ entries
                // follow port order within each RTU.
                if (uploadList.Count != 0)
                {
                    foreach (IGrouping<string, DataExFwPacket> packetGroup in from x in (IEnumerable<DataExFwPacket>)uploadList group x by x.host_ip_0.ToString() + x.host_ip_1.ToString())
                    {
                        List<DataExFwPacket> packetList = packetGroup.ToList<DataExFwPacket>();
                        packetList = packetList.OrderBy<DataExFwPacket, ushort>(x => x.port_addr).ToList<DataExFwPacket>();
                        // I_Size and O_Size accumulate half of each packet's T2O and O2T size
                        // across one group.
                        int I_Size = 0;
                        int O_Size = 0;
                        for (int i = 0; i < packetList.Count; i++)
                        {
                            ConnectionEds currChassisEDS = new ConnectionEds();

                            ushort RTU_IP_Addr0 = fp.ReverseBytes(packetList[i].host_ip_0);
                            ushort RTU_IP_Addr1 = fp.ReverseBytes(packetList[i].host_ip_1);
                            short hostip1 = (short)((RTU_IP_Addr0 & 0xff00) >> 8);
                            short hostip2 = (short)(RTU_IP_Addr0 & 0xff);
                            short hostip3 = (short)((RTU_IP_Addr1 & 0xff00) >> 8);
                            short hostip4 = (short)(RTU_IP_Addr1 & 0xff);
                            string ipAddr = (((hostip1.ToString() + "." + hostip2.ToString()) + "." + hostip3.ToString()) + "." + hostip4.ToString());
                            // The target module is found by IP among the current line's
                            // connections. If none matches, targetMod stays null, and reading its
                            // DescFilePath below throws and ends the call through the outer catch.
                            EIPBuilder.NetworkNode.ModuleInfo targetMod = null;
                            foreach (EIPBuilder.NetworkNode.ConnectionInfo savedConn in savedConnList)
                            {
                                if (EIPBuilder.Utility.DataHandling.IpUintToStr(savedConn.PortIPAddr) == ipAddr)
                                {
                                    targetMod = Operator.GetModule(savedConn.NodeId, savedConn.IsRightModule, savedConn.SlotIdx, savedConn.ModuleType);
                                    break;
                                }
                            }
                            Delta.IO.Ini ini;
                            uint rpi = fp.ReverseBytes(packetList[i].o2t_rpi_usec) / 1000u;
                            ushort currportaddr = fp.ReverseBytes(packetList[i].port_addr);
                            string actuallyvendorhex = fp.ReverseBytes(packetList[i].vendor).ToString("X4");
                            string actuallydevtypehex = fp.ReverseBytes(packetList[i].devtype).ToString("X4");
                            string actuallycodehex = fp.ReverseBytes(packetList[i].code).ToString("X4");
                            string actuallymajorhex = (((ushort)127) & fp.ReverseBytes(packetList[i].major)).ToString("X4");
                            string actuallyminorhex = fp.ReverseBytes(packetList[i].minor).ToString("X4");
                            string actuallyproductcode = ((((actuallyvendorhex + actuallydevtypehex) + actuallycodehex) + actuallymajorhex) + actuallyminorhex);
                            string actuallyedspath = EIPBuilder.Utility.ProjectInfo.GetEdsPath() + actuallyproductcode + ".eds";
                            string actuallyCCProName = currChassisEDS.GetDeviceProName(actuallyedspath);
                            uint actuallyInstance_T2O = 0;
                            uint actuallyInstance_O2T = 0;
                            if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                            {
                                if (packetList[i].conn_mode == 1)
                                {
                                    actuallyInstance_T2O = fp.ReverseBytes(packetList[i].t2o_M_inst_ah);
                                }
                                else
                                {
                                    actuallyInstance_T2O = fp.ReverseBytes(packetList[i].t2o_M_inst_ah);
                                }
                                actuallyInstance_O2T = fp.ReverseBytes(packetList[i].o2t_M_inst_ah);
                            }
                            else if (EIPCommon.IsAH500SeriesDvp15mc(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
                            {
                                actuallyInstance_T2O = fp.ReverseBytes(packetList[i].t2o_M_inst_ah);
                                actuallyInstance_O2T = fp.ReverseBytes(packetList[i].o2t_M_inst_ah);
                            }
                            else
                            {
                                actuallyInstance_T2O = fp.ReverseBytes(packetList[i].t2o_M_inst_other);
                                actuallyInstance_O2T = fp.ReverseBytes(packetList[i].o2t_M_inst_other);
                            }
                            // Unlike the DIO branch, the whole cfg_data array is hex-encoded here
                            // and appended as the last field of the AIO entry.
                            string CPU_Setting = string.Empty;
                            for (int j = 0; j < packetList[i].cfg_data.Length; j++)
                            {
                                CPU_Setting = CPU_Setting + packetList[i].cfg_data[j].ToString("X2");
                            }
                            ushort O2TInst = fp.ReverseBytes(packetList[i].o2t_inst);
                            ushort T2OInst = fp.ReverseBytes(packetList[i].t2o_inst);
                            ushort O2TSize = fp.ReverseBytes(packetList[i].o2t_size);
                            ushort T2OSize = fp.ReverseBytes(packetList[i].t2o_size);
                            // Sizes are halved before adding, so packets with T2O sizes 8 and then
                            // 4 leave I_Size at 4 and then 6.
                            I_Size = I_Size + (T2OSize / 2);
                            O_Size = O_Size + (O2TSize / 2);
                            string ConnectionKey = string.Empty;
                            string ConnectionTyp = string.Empty;
                            string DataLinkOffset = string.Empty;
                            string TriggerMode = string.Empty;
                            // This branch always uses the overload that takes the module's own
                            // description path and no config instance.
                            currChassisEDS.GetConnectionKeyFromInst(actuallyedspath, O2TInst, T2OInst, ref ConnectionKey, targetMod.DescFilePath);
                            if (packetList[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x40))
                            {
                                ConnectionTyp = "POINT_TO_POINT";
                            }
                            else if (packetList[i].t2o_cnxn_type == fp.ReverseBytes((ushort)0x20))
                            {
                                ConnectionTyp = "MULTICAST";
                            }
                            else
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show("Error Multicast");
                            }
                            ushort rpi_tout = fp.ReverseBytes(packetList[i].rpi_tout);
                            switch (rpi_tout)
                            {
                                case 0:
                                    {
                                        DataLinkOffset = "RPI x 4";
                                        break;
                                    }
                                case 1:
                                    {
                                        DataLinkOffset = "RPI x 8";
                                        break;
                                    }
                                case 2:
                                    {
                                        DataLinkOffset = "RPI x 16";
                                        break;
                                    }
                                case 3:
                                    {
                                        DataLinkOffset = "RPI x 32";
                                        break;
                                    }
                                case 4:
                                    {
                                        DataLinkOffset = "RPI x 64";
                                        break;
                                    }
                                case 5:
                                    {
                                        DataLinkOffset = "RPI x 128";
                                        break;
                                    }
                                case 6:
                                    {
                                        DataLinkOffset = "RPI x 256";
                                        break;
                                    }
                                case 7:
                                    {
                                        DataLinkOffset = "RPI x 512";
                                        break;
                                    }
                                default:
                                    {
                                        DevExpress.XtraEditors.XtraMessageBox.Show("Failed to get timeout value");
                                        break;
                                    }
                            }
                            string triggerdata = Convert.ToString(fp.ReverseBytes(packetList[i].trigger_mode), 0x10);
                            ushort triggerMode1 = (ushort)currChassisEDS.hex2binary(triggerdata, 4, 6);
                            switch (triggerMode1)
                            {
                                case 1:
                                    {
                                        TriggerMode = "TRIGGER_CYCLIC";
                                        break;
                                    }
                                case 2:
                                    {
                                        TriggerMode = "TRIGGER_CHANGE";
                                        break;
                                    }
                                case 4:
                                    {
                                        TriggerMode = "TRIGGER_APPLICATION";
                                        break;
                                    }
                                default:
                                    {
                                        TriggerMode = "TRIGGER_CYCLIC";
                                        break;
                                    }
                            }
                            // The mapped device name is used as read, without the four-digit
                            // shortening applied in the DIO branch.
                            ini = new Delta.IO.Ini(EIPBuilder.Utility.ProjectInfo.GetEipExePath() + @"\DeviceMapping.ini");
                            string DevName = ini.ReadString("NAMETODELTA", actuallyCCProName, "", 0x3e8);
                            int rack = 0;
                            int slot = 0;
                            // FindRTUBackandSlot turns the port address into rack and slot, which
                            // fill the two fields the DIO branch writes as 0.
                            EIPBuilder.Utility.DataHandling.FindRTUBackandSlot(currportaddr, ref rack, ref slot);
                            ini = new Delta.IO.Ini(EIPBuilder.Utility.ProjectInfo.ProjectPath + @"\" + targetMod.CreateTime + @"\RIO.dlhw");
                            string CfgData = (string.Concat(new object[] { DevName, ",", rack, ",", slot, ",", actuallyInstance_T2O, ",", actuallyInstance_O2T, ",", ConnectionKey, ",", rpi, ",", ConnectionTyp, ",", DataLinkOffset, ",", TriggerMode }) + "," + CPU_Setting);
                            // Entries are numbered from 1 within the group (AIO_1, AIO_2, and so
                            // on). AIO_cnt and AIO_IOLength are rewritten for every packet, so
                            // after the last one they hold the group's count and running totals.
                            ini.WriteString("RTUpkt", "AIO_" + (i + 1), CfgData);
                            ini.WriteString("RTUpkt", "AIO_cnt", packetList.Count.ToString());
                            string AIO_IOLength = (I_Size + ",") + O_Size;
                            ini.WriteString("RTUpkt", "AIO_IOLength", AIO_IOLength);
                        }
                        I_Size = 0;
                        O_Size = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is shown to the user and nothing is rethrown, so the
                // caller cannot tell that processing stopped partway.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }
    }
}
