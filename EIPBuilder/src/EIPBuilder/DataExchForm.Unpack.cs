/*
 * Turns a raw upload of fixed-size connection records into data-exchange blocks for the form.
 * Unpack reads each record field by field from the byte array. Some field widths depend on the
 * module family, and the record's tail depends on whether the tag layout is in use. Unpack then
 * hands the decoded array to a file writer and to FWStructToSWStruct. FWStructToSWStruct rebuilds
 * DeTable.Blocks from scratch: for each record it derives an IP address and a module ID, resolves
 * EDS and chassis information, and fills a block from the record, byte-reversing most multi-byte
 * values first. A record that cannot be matched is skipped, and the records after it are still
 * converted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;

namespace EIPBuilder
{
    public partial class DataExchForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Decodes len bytes of dataArray as consecutive records and returns true once decoding and
        /// conversion finish. isUseTag selects the layout of the record tail. isFinishUpload is
        /// passed on to the conversion, and path is passed to the file writer.
        /// </summary>
        public bool Unpack(byte[] dataArray, int len, bool isUseTag, bool isFinishUpload, string path)
        {
            // Integer division drops any partial record: if TOTAL_LENGTH is 200, a len of 450
            // gives 2 records, and the last 50 bytes are never read.
            int packCount = len / DeLenthDefine.TOTAL_LENGTH;
            DataExFwPacket[] uploadItem = new DataExFwPacket[packCount];
            MemoryStream ms = new MemoryStream(dataArray);
            // The reader never seeks, so each record starts where the previous record's reads
            // ended. The bytes read per record must therefore add up to TOTAL_LENGTH, or every
            // later record comes out shifted.
            BinaryReader br = new BinaryReader(ms);
            for (int i = 0; i < packCount; i++)
            {
                // Fields are read in record order. BinaryReader reads multi-byte values
                // little-endian, and most of them are byte-reversed later, during conversion.
                uploadItem[i].tableStatus = br.ReadByte();
                uploadItem[i].connTblIndex = br.ReadByte();
                uploadItem[i].verifyCode = new UInt16[2];
                // The two halves of the verification code are stored in reverse order: the first
                // word read goes to index 1.
                uploadItem[i].verifyCode[1] = br.ReadUInt16();
                uploadItem[i].verifyCode[0] = br.ReadUInt16();
                uploadItem[i].connTblLen = br.ReadUInt16();
                uploadItem[i].cfg_data = new byte[DeLenthDefine.CFG_DATA_LENGTH];
                br.Read(uploadItem[i].cfg_data, 0, DeLenthDefine.CFG_DATA_LENGTH);
                uploadItem[i].en = br.ReadUInt16();
                uploadItem[i].host_ip_0 = br.ReadUInt16();
                uploadItem[i].host_ip_1 = br.ReadUInt16();
                uploadItem[i].o2t_inst = br.ReadUInt16();
                uploadItem[i].o2t_size = br.ReadUInt16();
                uploadItem[i].o2t_rpi_usec = br.ReadUInt32();
                uploadItem[i].o2t_run_idle32_used = br.ReadUInt16();
                uploadItem[i].o2t_priority = br.ReadUInt16();
                uploadItem[i].o2t_owner = br.ReadUInt16();
                uploadItem[i].t2o_inst = br.ReadUInt16();
                uploadItem[i].t2o_size = br.ReadUInt16();
                uploadItem[i].t2o_rpi_usec = br.ReadUInt32();
                uploadItem[i].t2o_run_idle32_used = br.ReadUInt16();
                uploadItem[i].t2o_cnxn_type = br.ReadUInt16();
                uploadItem[i].t2o_priority = br.ReadUInt16();
                uploadItem[i].t2o_owner = br.ReadUInt16();
                uploadItem[i].vendor = br.ReadUInt16();
                uploadItem[i].devtype = br.ReadUInt16();
                uploadItem[i].code = br.ReadUInt16();
                uploadItem[i].major = br.ReadUInt16();
                uploadItem[i].minor = br.ReadUInt16();
                uploadItem[i].cfg_inst = br.ReadUInt16();
                uploadItem[i].cfg_size = br.ReadUInt16();
                uploadItem[i].port_used = br.ReadUInt16();
                uploadItem[i].port_port = br.ReadUInt16();
                uploadItem[i].port_addr = br.ReadUInt16();
                uploadItem[i].rpi_tout = br.ReadUInt16();
                uploadItem[i].trigger_mode = br.ReadUInt16();
                uploadItem[i].fault_state = br.ReadUInt16();
                uploadItem[i].o2t_M_Dev = br.ReadUInt16();
                // AH10EMC, AH500-series and AH10EN modules carry a 32-bit originator-to-target
                // master instance. Other modules carry 16 bits and fill the _other field instead.
                // The same test applies to the target-to-originator instance below, so the record
                // length differs between the two families.
                if (EIPCommon.IsAH10EMC(TModuleInfo.DeltaModuleId) || EIPCommon.IsAH500Series(TModuleInfo.DeltaModuleId) || EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
                {
                    uploadItem[i].o2t_M_inst_ah = br.ReadUInt32();
                }
                else
                {
                    uploadItem[i].o2t_M_inst_other = br.ReadUInt16();
                }
                uploadItem[i].t2o_M_Dev = br.ReadUInt16();
                if (EIPCommon.IsAH10EMC(TModuleInfo.DeltaModuleId) || EIPCommon.IsAH500Series(TModuleInfo.DeltaModuleId) || EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
                {
                    uploadItem[i].t2o_M_inst_ah = br.ReadUInt32();
                }
                else
                {
                    uploadItem[i].t2o_M_inst_other = br.ReadUInt16();
                }
                // label_name is a fixed 16-byte field, which FWStructToSWStruct later decodes as
                // the CPU name.
                uploadItem[i].label_name = new byte[16];
                br.Read(uploadItem[i].label_name, 0, 16);
                uploadItem[i].RTU_index = br.ReadUInt16();
                // With tags, the tail holds the connection mode, the electronic key, a 40-byte tag
                // name and 6 reserved bytes, 48 bytes in all. Without tags it holds only 12
                // reserved bytes, and conn_mode, electronic_key and tag_name are never read.
                if (isUseTag)
                {
                    uploadItem[i].conn_mode = br.ReadByte();
                    uploadItem[i].electronic_key = br.ReadByte();
                    uploadItem[i].tag_name = new byte[40];
                    br.Read(uploadItem[i].tag_name, 0, 40);
                    uploadItem[i].reserved = new byte[6];
                    br.Read(uploadItem[i].reserved, 0, 6);
                }
                else
                {
                    uploadItem[i].reserved = new byte[12];
                    br.Read(uploadItem[i].reserved, 0, 12);
                }
                // The check word closes each record; the next iteration continues reading from
                // this point.
                uploadItem[i].connTblChk = br.ReadUInt16();
            }
            // The decoded records are written to the file before any conversion, using the values
            // exactly as read.
            UpdateDeltaRTUConn.WriteDeltaRTUToDlhwFile(true, TModuleInfo, DataExFileProcess.GetInstance(TModuleInfo), uploadItem, path, TEipOp);
            // Conversion comes after the file write and replaces the form's block table.
            FWStructToSWStruct(uploadItem, packCount, isFinishUpload);
            return true;
        }

        /// <summary>
        /// Rebuilds DeTable.Blocks from the first packCount records. Each record goes through
        /// identity and EDS lookup, then RTU slot resolution where it applies, then field mapping
        /// if SetData succeeded. A record that fails a lookup is skipped with continue, and later
        /// records are still converted.
        /// </summary>
        void FWStructToSWStruct(DataExFwPacket[] uploadItem, int packCount, bool isFinishUpload)
        {
            DataExFileProcess dataFp = DataExFileProcess.GetInstance(TModuleInfo);
            ConnectionEds connectEds = new ConnectionEds();
            // Because the table is cleared first, it afterwards holds only what this upload
            // produces.
            DeTable.Blocks.Clear();
            List<AHRTUDevice> TAHRTUDeviceList = new List<AHRTUDevice>();
            for (int i = 0; i < packCount; i++)
            {
                DataExBlock item = new EIPBlock();
                UInt16 tmp1 = dataFp.ReverseBytes(uploadItem[i].host_ip_0);
                UInt16 tmp2 = dataFp.ReverseBytes(uploadItem[i].host_ip_1);
                short ipaddr0_0 = (short)((tmp1 & 0xFF00) >> 8);
                short ipaddr0_1 = (short)(tmp1 & 0x00FF);
                short ipaddr1_0 = (short)((tmp2 & 0xFF00) >> 8);
                short ipaddr1_1 = (short)(tmp2 & 0x00FF);
                string ipaddress = ipaddr0_0 + "." + ipaddr0_1 + "." + ipaddr1_0 + "." + ipaddr1_1;
                // Each identity field is formatted as four uppercase hex digits, so slaveModuleID
                // is always 20 characters. For example, a vendor of 0x031F (decimal 799, the value
                // tested below) becomes "031F".
                tmp1 = dataFp.ReverseBytes(uploadItem[i].vendor);
                string vendor = tmp1.ToString("X4");
                tmp1 = dataFp.ReverseBytes(uploadItem[i].devtype);
                string devtype = tmp1.ToString("X4");
                tmp1 = dataFp.ReverseBytes(uploadItem[i].code);
                string code = tmp1.ToString("X4");
                // Only the low 7 bits of the major revision count: 0x0085 becomes 0x0005 and
                // formats as "0005".
                tmp1 = (UInt16)(dataFp.ReverseBytes(uploadItem[i].major) & 0x7F);
                string major = tmp1.ToString("X4");
                tmp1 = dataFp.ReverseBytes(uploadItem[i].minor);
                string minor = tmp1.ToString("X4");
                string slaveModuleID = vendor + devtype + code + major + minor;
                string edsFileName = "";
                string slaveContent = "";
                string chassisName = "";
                string chassReserved10Str = "";
                string chassisEds = "";
                bool isRTUDefaultEds = true;
                int edsContentListIndex = -1;
                NetworkNode.ConnectionInfo ci = null;
                // FindModule fills the ref arguments from the module ID and IP address. Its return
                // value, together with whether the CPU name already exists, decides whether the
                // record is converted at all.
                bool isScanSlaveEds = FindModule(slaveModuleID, ipaddress, ref edsFileName, ref slaveContent, ref chassisName,
                    ref edsContentListIndex, ref isRTUDefaultEds, ref chassReserved10Str, ref ci, ref chassisEds);
                // The label bytes are decoded with the system default code page. Trim removes only
                // whitespace.
                string cpuName = Encoding.Default.GetString(uploadItem[i].label_name, 0, 16).Trim();
                // A record is converted when its CPU name is not yet in the project or when
                // FindModule reported a scanned slave EDS. Otherwise nothing is added for it.
                if (!TEipOp.IsExistsCpuName(cpuName) || isScanSlaveEds)
                {
                    bool isSetSuccess = true;
                    string chassEDSPathName = "";
                    // NO_RTU in RTU_index marks a record with no remote chassis. Such records are
                    // set up directly unless the EDS name found is "RTU".
                    if (uploadItem[i].RTU_index == DataExFileProcess.NO_RTU)
                    {
                        // When edsFileName is exactly "RTU", SetData is skipped but isSetSuccess
                        // stays true, so the block is still filled and added below.
                        if (string.IsNullOrWhiteSpace(edsFileName) || !string.Equals(edsFileName, "RTU"))
                        {
                            isSetSuccess = item.SetData(ipaddress, 5, true, TConnInfo, TEipOp, TModuleInfo, i, null, edsFileName);
                        }
                    }
                    else
                    {
                        Predicate<AHRTUDevice> matchRTUDeviceByEdsPathAndSlotPositon = null; 
                        UInt16 curRTUIndex = 0;
                        // The list is replaced for each RTU record, so it holds the devices of the
                        // record being converted.
                        TAHRTUDeviceList = new List<AHRTUDevice>();
                        curRTUIndex = 0;
                        // isRTUDefaultEds and chassisEds both come from FindModule. The default
                        // path builds an RTU index from the chassis EDS and reads the device list
                        // stored under that index in dataExchRTU.RTUDic.
                        if (isRTUDefaultEds)
                        {
                            //use default eds file 
                            ConnectionEds cpuEs = new ConnectionEds();
                            curRTUIndex = (UInt16)cpuEs.CreateRTUIndex(chassisEds);
                            dataExchRTU.UpdateRTUListFromFile(curRTUIndex, chassReserved10Str);
                            TAHRTUDeviceList = dataExchRTU.RTUDic[curRTUIndex];
                        }
                        else
                        {
                            //use user edit eds file 
                            TAHRTUDeviceList = CreateRTUFromConfigEdit(ci.NodeId);
                        }
                        string connectionKey = "";
                        // The record's instance pair identifies which EDS connection it uses;
                        // GetConnectionKeyFromInst writes that connection's key into
                        // connectionKey.
                        UInt16 outInst = dataFp.ReverseBytes(uploadItem[i].o2t_inst);
                        UInt16 inInst = dataFp.ReverseBytes(uploadItem[i].t2o_inst);
                        // The slave's EDS file is expected under the project EDS path, named by
                        // its 20-character module ID. When that path equals chassisEds, the record
                        // belongs to the chassis module itself, so no separate chassis file is
                        // passed.
                        string edsFilePath = ProjectInfo.GetEdsPath() + slaveModuleID + ".eds";
                        if (edsFilePath == chassisEds)
                        {
                            connectEds.GetConnectionKeyFromInst(edsFilePath, outInst, inInst, ref connectionKey);
                        }
                        else
                        {
                            connectEds.GetConnectionKeyFromInst(edsFilePath, outInst, inInst, ref connectionKey, chassisEds);
                        }
                        // Slot and rack position come from the port address, with one added when
                        // PortAddrMinusOne returns true. For vendor 799, FindRTUBackandSlot
                        // decodes both values. For other vendors the address is the slot and the
                        // position is fixed at 1.
                        int slot = 0;
                        int RTUPosition = 0;
                        if (dataFp.ReverseBytes(uploadItem[i].vendor) == 799)
                        {
                            if (connectEds.PortAddrMinusOne(edsFilePath, connectionKey, chassisEds))
                            {
                                DataHandling.FindRTUBackandSlot(dataFp.ReverseBytes(uploadItem[i].port_addr) + 1, out RTUPosition, out slot);
                            }
                            else
                            {
                                DataHandling.FindRTUBackandSlot(dataFp.ReverseBytes(uploadItem[i].port_addr), out RTUPosition, out slot);
                            }
                        }
                        else
                        {
                            if (connectEds.PortAddrMinusOne(edsFilePath, connectionKey, chassisEds))
                            {
                                slot = (dataFp.ReverseBytes(uploadItem[i].port_addr) + 1);
                            }
                            else
                            {
                                slot = dataFp.ReverseBytes(uploadItem[i].port_addr);
                            }
                            RTUPosition = 1;
                        }
                        // For the chassis module itself, SetData gets no device, and the slot and
                        // position are written to the block directly.
                        if (edsFilePath == chassisEds)
                        {                            
                            isSetSuccess = item.SetData(ipaddress, 5, true, TConnInfo, TEipOp, TModuleInfo, i, null, true, null, slaveModuleID); 
                            item.Slot = slot;
                            item.Position = RTUPosition;
                            if (dataFp.ReverseBytes(uploadItem[i].vendor) != 799)
                            {                               
                                // Chassis blocks of vendors other than 799 take their Chassis name
                                // from the first device in the list flagged isRTU.
                                item.Chassis = TAHRTUDeviceList.Find(x => x.isRTU == true).ChassisEdsPathWithoutExtension;                                
                            }
                        }
                        else
                        {
                            AHRTUDevice ahRTUt = null;
                            try
                            {
                                // The predicate captures edsFilePath, slot and RTUPosition, so it
                                // matches only the device at exactly this EDS, slot and position.
                                ahRTUt = TAHRTUDeviceList.Find(matchRTUDeviceByEdsPathAndSlotPositon ?? (matchRTUDeviceByEdsPathAndSlotPositon = x => x.EDSPathName == edsFilePath && x.Slot == slot && x.Position == RTUPosition));
                            }
                            catch (ArgumentNullException)
                            {
                                // Either failure skips this record without adding a block.
                                continue;
                            }
                            if (ahRTUt == null)
                            {
                                continue;
                            }
                            // The matched device tells SetData which RTU module the block belongs
                            // to.
                            isSetSuccess = item.SetData(ipaddress, 5, true, TConnInfo, TEipOp, TModuleInfo, i, null, true, ahRTUt, slaveModuleID);
                        }
                        // Searches the line for another module with the record's IP address. The
                        // first one found supplies chassEDSPathName, which the later EDS and RPI
                        // lookups for RTU connections use. If none matches, chassEDSPathName stays
                        // empty.
                        List<ConnectionInfo> cInfoList = TEipOp.GetAllConnectionFromLine(TConnInfo.LineId);
                        foreach (ConnectionInfo cInfo in cInfoList)
                        {
                            string strIp = DataHandling.IpUintToStr(cInfo.PortIPAddr);
                            // The module referenced by TConnInfo is excluded, so the master itself
                            // is never taken as the partner.
                            if (strIp == ipaddress && TEipOp.GetModule(cInfo.NodeId, cInfo.IsRightModule, cInfo.SlotIdx, cInfo.ModuleType) != TEipOp.GetModule(TConnInfo.NodeId, TConnInfo.IsRightModule, TConnInfo.SlotIdx, TConnInfo.ModuleType))
                            {
                                ModuleInfo mInfo = TEipOp.GetModule(cInfo.NodeId, cInfo.IsRightModule, cInfo.SlotIdx, cInfo.ModuleType);
                                chassEDSPathName = mInfo.DescFilePath;
                                break;
                            }
                        }
                    }
                    // The field mapping below runs only when SetData succeeded or was not called.
                    if (isSetSuccess)
                    {

                        /***  init item parameters  ***/
                        UInt16 en = dataFp.ReverseBytes(uploadItem[i].en);
                        // Only a value of exactly 1 enables the block; any other value disables
                        // it.
                        if (en == 1)
                        {
                            item.BlockEnable = "1";
                        }
                        else
                        {
                            item.BlockEnable = "0";
                        }
                        // Address text depends on the module family. AH10EN prefixes the input
                        // with GetMasterDev only when conn_mode is 1 and always writes the output
                        // as a bare instance. AH500-series and AH10EMC prefix both. Other families
                        // prefix both using the 16-bit instance fields. conn_mode is filled only
                        // when Unpack read the tag layout.
                        if (EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
                        {
                            byte useTag = uploadItem[i].conn_mode;
                            if (useTag == 1)
                            {
                                item.InAddress = GetMasterDev(dataFp.ReverseBytes(uploadItem[i].t2o_M_Dev)) + dataFp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                            }
                            else
                            {
                                item.InAddress = dataFp.ReverseBytes(uploadItem[i].t2o_M_inst_ah).ToString();
                            }
                            item.OutAddress = dataFp.ReverseBytes(uploadItem[i].o2t_M_inst_ah).ToString();
                        }
                        else
                            if (EIPCommon.IsAH500Series(TModuleInfo.DeltaModuleId) || EIPCommon.IsAH10EMC(TModuleInfo.DeltaModuleId))
                            {
                                item.InAddress = GetMasterDev(dataFp.ReverseBytes(uploadItem[i].t2o_M_Dev)) + dataFp.ReverseBytes(uploadItem[i].t2o_M_inst_ah);
                                item.OutAddress = GetMasterDev(dataFp.ReverseBytes(uploadItem[i].o2t_M_Dev)) + dataFp.ReverseBytes(uploadItem[i].o2t_M_inst_ah);
                            }
                            else
                            {
                                item.InAddress = GetMasterDev(dataFp.ReverseBytes(uploadItem[i].t2o_M_Dev)) + dataFp.ReverseBytes(uploadItem[i].t2o_M_inst_other);
                                item.OutAddress = GetMasterDev(dataFp.ReverseBytes(uploadItem[i].o2t_M_Dev)) + dataFp.ReverseBytes(uploadItem[i].o2t_M_inst_other);
                            }
                        // Blocks with an EDS try to match the record's instances to a named EDS
                        // connection. Blocks without one take the record's values as they stand.
                        if (item.HasEds)
                        {
                            bool isRTUConn = false;
                            item.VendCode = dataFp.ReverseBytes(uploadItem[i].vendor);
                            item.ProdCode = dataFp.ReverseBytes(uploadItem[i].code);
                            UInt16 outInst = dataFp.ReverseBytes(uploadItem[i].o2t_inst);
                            UInt16 inInst = dataFp.ReverseBytes(uploadItem[i].t2o_inst);
                            string connectionKey = "";
                            // Without an adapter EDS name no connection can be looked up, so the
                            // record is dropped.
                            if (string.IsNullOrWhiteSpace(item.AdapterEdsName))
                            {
                                continue;
                            }
                            bool isCannotFind = true;
                            // RTU AIO/DIO blocks look up the connection using the chassis file
                            // found above.
                            if (item.isRTUConn && item.isAIODIOConn)
                            {
                                isCannotFind = connectEds.GetConnectionKeyFromInst(item.AdapterEdsName, outInst, inInst, ref connectionKey, chassEDSPathName);
                            }
                            else
                            {
                                isCannotFind = connectEds.GetConnectionKeyFromInst(item.AdapterEdsName, outInst, inInst, ref connectionKey);
                            }
                            // When the lookup returns false, the record is kept as a generic
                            // connection. It gets an empty key, "Input"/"Output" addresses, fixed
                            // RPI limits and cyclic triggering, and its sizes, multicast, timeout,
                            // port and tag are copied from the record.
                            if (!isCannotFind)
                            {
                                if (dataFp.ReverseBytes(uploadItem[i].vendor) != 0 || dataFp.ReverseBytes(uploadItem[i].code) != 0)
                                {
                                    isRTUConn = true;
                                }
                                item.ConnectionKey = "";
                                item.ReadAddress = "Input";
                                item.WriteAddress = "Output";
                                // Copies CFG_DATA_LENGTH bytes, so ConfigData must be at least
                                // that long.
                                for (int index = 0; index < DeLenthDefine.CFG_DATA_LENGTH; index++)
                                {
                                    item.ConfigData[index] = uploadItem[i].cfg_data[index];
                                }
                                item.ReadAmount = dataFp.ReverseBytes(uploadItem[i].t2o_size).ToString();
                                item.WriteAmount = dataFp.ReverseBytes(uploadItem[i].o2t_size).ToString();
                                // The raw field is compared against a byte-reversed constant, so
                                // the field itself needs no reversal. 0x0040 selects
                                // point-to-point and 0x0020 selects multicast. Any other value
                                // shows a message and leaves Multicast unchanged.
                                if (uploadItem[i].t2o_cnxn_type == dataFp.ReverseBytes(0x0040))
                                {
                                    item.Multicast = "POINT_TO_POINT";
                                }
                                else
                                    if (uploadItem[i].t2o_cnxn_type == dataFp.ReverseBytes(0x0020))
                                    {
                                        item.Multicast = "MULTICAST";
                                    }
                                    else
                                    {
                                        XtraMessageBox.Show("BUG Multicast值錯誤");
                                    }
                                item.RPI = dataFp.ReverseBytes(uploadItem[i].o2t_rpi_usec);
                                // Fixed limits are used because no EDS connection was matched to
                                // supply them.
                                item.RPI_Min = "1000";
                                item.RPI_Max = "10000000";
                                item.TriggerMode = "TRIGGER_CYCLIC";
                                UInt16 rpi_tout = dataFp.ReverseBytes(uploadItem[i].rpi_tout);
                                // The timeout code n selects a multiplier of 4 × 2^n, so 0 gives
                                // RPI x 4 and 7 gives RPI x 512. Codes above 7 show a message and
                                // leave Timeout unchanged.
                                switch (rpi_tout)
                                {
                                    case 0:
                                        item.Timeout = "RPI x 4";
                                        break;
                                    case 1:
                                        item.Timeout = "RPI x 8";
                                        break;
                                    case 2:
                                        item.Timeout = "RPI x 16";
                                        break;
                                    case 3:
                                        item.Timeout = "RPI x 32";
                                        break;
                                    case 4:
                                        item.Timeout = "RPI x 64";
                                        break;
                                    case 5:
                                        item.Timeout = "RPI x 128";
                                        break;
                                    case 6:
                                        item.Timeout = "RPI x 256";
                                        break;
                                    case 7:
                                        item.Timeout = "RPI x 512";
                                        break;
                                    default:
                                        XtraMessageBox.Show("BUG Get Timeout value error");
                                        break;
                                }
                                UInt16 port_used = dataFp.ReverseBytes(uploadItem[i].port_used);
                                // Port fields are taken only when port_used is exactly 1;
                                // otherwise both are zeroed. Port_Addr is copied in either case.
                                if (port_used == 1)
                                {
                                    item.Port_Used = dataFp.ReverseBytes(uploadItem[i].port_used);
                                    item.Port_Port = dataFp.ReverseBytes(uploadItem[i].port_port);
                                }
                                else
                                {
                                    item.Port_Used = 0;
                                    item.Port_Port = 0;
                                }
                                item.Port_Addr = dataFp.ReverseBytes(uploadItem[i].port_addr);
                                byte useTag = uploadItem[i].conn_mode;
                                if (useTag == 1)
                                {
                                    item.UseTag = "1";
                                }
                                else
                                {
                                    item.UseTag = "0";
                                }
                                // tag_name is null when Unpack used the non-tag layout. NUL
                                // padding is trimmed before the surrounding whitespace.
                                if (uploadItem[i].tag_name != null)
                                {
                                    string strTemp = Encoding.Default.GetString(uploadItem[i].tag_name);
                                    strTemp = strTemp.Trim("\0".ToCharArray());
                                    item.TagName = strTemp.Trim();
                                }
                                else
                                {
                                    item.TagName = "";
                                }
                                DeTable.Blocks.Add(item);
                                // This ends only this record, so later records are still
                                // converted.
                                continue;
                            }
                            // A matched connection keeps its key, which the EDS queries below rely
                            // on.
                            item.ConnectionKey = connectionKey;
                            connectEds.GetConnectionName(item.AdapterEdsName, connectionKey);
                            bool isRTUAioDio = false;
                            // 0x031F is the vendor value 799 tested above. For this vendor, only
                            // the listed product codes count as RTU AIO/DIO modules, and those
                            // read their addresses through GetReadWriteAddrFromConfig.
                            if (item.VendCode == 0x031F)
                            {
                                if (item.ProdCode == 0x0101 || item.ProdCode == 0x0102 || item.ProdCode == 0x0103 ||
                                    item.ProdCode == 0x0200 || item.ProdCode == 0x0201 || item.ProdCode == 0x0202 ||
                                    item.ProdCode == 0x4000 || item.ProdCode == 0x3200)
                                {
                                    isRTUAioDio = true;
                                }
                            }
                            if (!isRTUConn)
                            {
                                // For RTU blocks, ConfigData is cleared over its whole length
                                // before the record's bytes are copied, so any bytes beyond
                                // CFG_DATA_LENGTH end up zero.
                                if (item.isRTUConn)
                                {
                                    item.ReadAddress = "Input";
                                    item.WriteAddress = "Output";
                                    for (int w = 0; w < item.ConfigData.Length; w++)
                                    {
                                        item.ConfigData[w] = 0;
                                    }
                                    for (int index = 0; index < DeLenthDefine.CFG_DATA_LENGTH; index++)
                                    {
                                        item.ConfigData[index] = uploadItem[i].cfg_data[index];
                                    }
                                    // isCfgZero is only ever cleared here, when at least one
                                    // configuration byte is nonzero. An all-zero record leaves the
                                    // flag as it was.
                                    if (uploadItem[i].cfg_data.ToList().Exists(x => x != 0))
                                    {
                                        item.isCfgZero = false;
                                    }
                                    UInt32 minRPI = 0;
                                    string minRPIStr = "0";
                                    string maxRPIStr = "0";
                                    // RPI limits come from the EDS connection, passing the chassis
                                    // file found above. The record's RPI is applied only if this
                                    // lookup succeeds.
                                    if (connectEds.GetRPI(item.AdapterEdsName, item.ConnectionKey, ref minRPI,ref minRPIStr,ref maxRPIStr,chassEDSPathName))
                                    {
                                        item.RPI_Max = maxRPIStr;
                                        item.RPI_Min = minRPIStr;
                                        item.RPI = dataFp.ReverseBytes(uploadItem[i].o2t_rpi_usec);
                                    }
                                    else
                                    {
                                        XtraMessageBox.Show("BUG Get min. and max rpi error");
                                    }
                                }
                                else
                                {
                                    UInt16 _configSize = connectEds.GetConfigSize(item.AdapterEdsName, connectionKey);
                                    // An EDS connection without configuration data gets an
                                    // all-zero ConfigData and isCfgZero set. Its read and write
                                    // address texts are still derived, from that zeroed data.
                                    if (_configSize == 0)
                                    {
                                        item.isCfgZero = true;
                                        for (int index = 0; index < item.ConfigData.Length; index++)
                                        {
                                            item.ConfigData[index] = 0;
                                        }
                                        string strFwText = "";
                                        string strSwText = "";
                                        if (!item.GetReadWriteAddrShowText(item.ConfigData, ref strFwText, ref strSwText, item.AdapterEdsName, item.ConnectionKey))
                                        {
                                            XtraMessageBox.Show("EDS 有誤");
                                        }
                                        item.ReadAddress = strFwText;
                                        item.WriteAddress = strSwText;
                                    }
                                    else
                                    {
                                        string readAddrText = "";
                                        string writeAddrText = "";
                                        // With configuration data, the addresses come from the
                                        // record's bytes. RTU AIO/DIO modules copy those bytes
                                        // only when GetReadWriteAddrFromConfig succeeds. Other
                                        // modules copy them whether or not
                                        // GetReadWriteAddrShowText succeeds, and keep their
                                        // earlier address text on failure.
                                        if (isRTUAioDio)
                                        {
                                            if (GetReadWriteAddrFromConfig(uploadItem[i].cfg_data, out readAddrText, out writeAddrText, item.AdapterEdsName, connectionKey))
                                            {
                                                item.ReadAddress = readAddrText;
                                                item.WriteAddress = writeAddrText;
                                                for (int index = 0; index < DeLenthDefine.CFG_DATA_LENGTH; index++)
                                                {
                                                    item.ConfigData[index] = uploadItem[i].cfg_data[index];
                                                }
                                            }
                                        }
                                        else if (item.GetReadWriteAddrShowText(uploadItem[i].cfg_data, ref readAddrText, ref writeAddrText, item.AdapterEdsName, connectionKey))
                                        {
                                            item.ReadAddress = readAddrText;
                                            item.WriteAddress = writeAddrText;
                                            for (int index = 0; index < DeLenthDefine.CFG_DATA_LENGTH; index++)
                                            {
                                                item.ConfigData[index] = uploadItem[i].cfg_data[index];
                                            }
                                        }
                                        else
                                        {
                                            for (int index = 0; index < DeLenthDefine.CFG_DATA_LENGTH; index++)
                                            {
                                                item.ConfigData[index] = uploadItem[i].cfg_data[index];
                                            }
                                        }
                                    }
                                    UInt32 minRPI = 0;
                                    string minRPIStr = "";
                                    string maxRPIStr = "";
                                    // Unlike the RTU case above, no chassis file is passed here.
                                    if (connectEds.GetRPI(item.AdapterEdsName, item.ConnectionKey, ref minRPI, ref minRPIStr, ref maxRPIStr))
                                    {
                                        item.RPI_Max = maxRPIStr;
                                        item.RPI_Min = minRPIStr;
                                        item.RPI = dataFp.ReverseBytes(uploadItem[i].o2t_rpi_usec);
                                    }
                                    else
                                    {
                                        XtraMessageBox.Show("BUG Get min. and max rpi error");
                                    }
                                }
                                // The sizes, multicast, timeout and port handling repeat the
                                // generic path above; here the trigger mode is also read from the
                                // record.
                                item.ReadAmount = dataFp.ReverseBytes(uploadItem[i].t2o_size).ToString();
                                item.WriteAmount = dataFp.ReverseBytes(uploadItem[i].o2t_size).ToString();
                                if (uploadItem[i].t2o_cnxn_type == dataFp.ReverseBytes(0x0040))
                                {
                                    item.Multicast = "POINT_TO_POINT";
                                }
                                else
                                    if (uploadItem[i].t2o_cnxn_type == dataFp.ReverseBytes(0x0020))
                                    {
                                        item.Multicast = "MULTICAST";
                                    }
                                    else
                                    {
                                        XtraMessageBox.Show("BUG Multicast值錯誤");
                                    }
                                // The trigger field is converted to a hex string, which hex2binary
                                // reduces using the arguments 4 and 6. A result of 1, 2 or 4
                                // selects cyclic, change or application triggering; any other
                                // value shows a message.
                                string triggerMode = Convert.ToString(dataFp.ReverseBytes(uploadItem[i].trigger_mode), 16);
                                uint triggerModeUint = connectEds.hex2binary(triggerMode, 4, 6);
                                switch (triggerModeUint)
                                {
                                    case 1:
                                        item.TriggerMode = "TRIGGER_CYCLIC";
                                        break;
                                    case 2:
                                        item.TriggerMode = "TRIGGER_CHANGE";
                                        break;
                                    case 4:
                                        item.TriggerMode = "TRIGGER_APPLICATION";
                                        break;
                                    default:
                                        XtraMessageBox.Show("BUG trigger mode值錯誤");
                                        break;
                                }
                                UInt16 rpi_tout = dataFp.ReverseBytes(uploadItem[i].rpi_tout);
                                switch (rpi_tout)
                                {
                                    case 0:
                                        item.Timeout = "RPI x 4";
                                        break;
                                    case 1:
                                        item.Timeout = "RPI x 8";
                                        break;
                                    case 2:
                                        item.Timeout = "RPI x 16";
                                        break;
                                    case 3:
                                        item.Timeout = "RPI x 32";
                                        break;
                                    case 4:
                                        item.Timeout = "RPI x 64";
                                        break;
                                    case 5:
                                        item.Timeout = "RPI x 128";
                                        break;
                                    case 6:
                                        item.Timeout = "RPI x 256";
                                        break;
                                    case 7:
                                        item.Timeout = "RPI x 512";
                                        break;
                                    default:
                                        XtraMessageBox.Show("BUG Get Timeout value error");
                                        break;
                                }
                                // The slot is set only for RTU blocks of vendors other than
                                // 0x031F, with the same add-one rule as above. AIO/DIO blocks pass
                                // RTUEdsName to the check.
                                if (item.isRTUConn && item.VendCode != 0x031F)
                                {
                                    /*get slot and port */
                                    if (item.isAIODIOConn)
                                    {
                                        if (connectEds.PortAddrMinusOne(item.AdapterEdsName, item.ConnectionKey, item.RTUEdsName))
                                        {
                                            item.Slot = dataFp.ReverseBytes(uploadItem[i].port_addr) + 1;
                                        }
                                        else
                                        {
                                            item.Slot = dataFp.ReverseBytes(uploadItem[i].port_addr);
                                        }
                                    }
                                    else
                                    {
                                        if (connectEds.PortAddrMinusOne(item.AdapterEdsName, item.ConnectionKey))
                                        {
                                            item.Slot = dataFp.ReverseBytes(uploadItem[i].port_addr) + 1;
                                        }
                                        else
                                        {
                                            item.Slot = dataFp.ReverseBytes(uploadItem[i].port_addr);
                                        }
                                    }
                                }
                                UInt16 port_used = dataFp.ReverseBytes(uploadItem[i].port_used);
                                if (port_used == 1)
                                {
                                    item.Port_Used = dataFp.ReverseBytes(uploadItem[i].port_used);
                                    item.Port_Port = dataFp.ReverseBytes(uploadItem[i].port_port);
                                }
                                else
                                {
                                    item.Port_Used = 0;
                                    item.Port_Port = 0;
                                }
                                item.Port_Addr = dataFp.ReverseBytes(uploadItem[i].port_addr);
                                byte useTag = uploadItem[i].conn_mode;
                                if (useTag == 1)
                                {
                                    item.UseTag = "1";
                                }
                                else
                                {
                                    item.UseTag = "0";
                                }
                                // Unlike the generic path, the tag name is kept only when tags are
                                // in use.
                                if (item.UseTag == "1")
                                {
                                    if (uploadItem[i].tag_name != null)
                                    {
                                        string strTemp = Encoding.Default.GetString(uploadItem[i].tag_name);
                                        strTemp = strTemp.Trim("\0".ToCharArray());
                                        item.TagName = strTemp.Trim();
                                    }
                                    else
                                    {
                                        item.TagName = "";
                                    }
                                }
                                else
                                {
                                    item.TagName = "";
                                }
                                // RTU_EDSIndex stores the record's RTU index after reversal.
                                item.RTU_EDSIndex = dataFp.ReverseBytes(uploadItem[i].RTU_index);
                            }
                        }
                        else
                        {
                            // For blocks without an EDS, a nonzero vendor or product code marks
                            // the record as an RTU connection, with the exception of 0x031F
                            // general devices noted below.
                            bool isRTUConn = false;
                            if (dataFp.ReverseBytes(uploadItem[i].vendor) != 0 || dataFp.ReverseBytes(uploadItem[i].code) != 0)
                            {
                                isRTUConn = true;           //如果為廠商EDS之Block，則初始值為true，反之設為false。
                            }
                            UInt16 fwVendCode = dataFp.ReverseBytes(uploadItem[i].vendor);

                            if (fwVendCode == 0x031F && EIPCommon.IsGeneralDevice(item.AdapterEdsName))       //一般裝置 = >default為無conn之partner為rtu
                            {
                                isRTUConn = false;
                            }

                            // These common fields are set on every block without an EDS. The
                            // remaining fields are filled only for records that are not RTU
                            // connections, so RTU records are added with just these.
                            item.ConnectionKey = "";
                            item.ReadAddress = "Input";
                            item.WriteAddress = "Output";
                            for (int index = 0; index < DeLenthDefine.CFG_DATA_LENGTH; index++)
                            {
                                item.ConfigData[index] = uploadItem[i].cfg_data[index];
                            }
                            if (!isRTUConn)
                            {
                                item.ReadAmount = dataFp.ReverseBytes(uploadItem[i].t2o_size).ToString();
                                item.WriteAmount = dataFp.ReverseBytes(uploadItem[i].o2t_size).ToString();
                                if (uploadItem[i].t2o_cnxn_type == dataFp.ReverseBytes(0x0040))
                                {
                                    item.Multicast = "POINT_TO_POINT";
                                }
                                else
                                    if (uploadItem[i].t2o_cnxn_type == dataFp.ReverseBytes(0x0020))
                                    {
                                        item.Multicast = "MULTICAST";
                                    }
                                    else
                                    {
                                        XtraMessageBox.Show("BUG Multicast值錯誤");
                                    }
                                // Without an EDS, the RPI limits fall back to the same fixed range
                                // as the unmatched path.
                                item.RPI = dataFp.ReverseBytes(uploadItem[i].o2t_rpi_usec);
                                item.RPI_Min = "1000";
                                item.RPI_Max = "10000000";
                                item.TriggerMode = "TRIGGER_CYCLIC";
                                UInt16 rpi_tout = dataFp.ReverseBytes(uploadItem[i].rpi_tout);
                                switch (rpi_tout)
                                {
                                    case 0:
                                        item.Timeout = "RPI x 4";
                                        break;
                                    case 1:
                                        item.Timeout = "RPI x 8";
                                        break;
                                    case 2:
                                        item.Timeout = "RPI x 16";
                                        break;
                                    case 3:
                                        item.Timeout = "RPI x 32";
                                        break;
                                    case 4:
                                        item.Timeout = "RPI x 64";
                                        break;
                                    case 5:
                                        item.Timeout = "RPI x 128";
                                        break;
                                    case 6:
                                        item.Timeout = "RPI x 256";
                                        break;
                                    case 7:
                                        item.Timeout = "RPI x 512";
                                        break;
                                    default:
                                        XtraMessageBox.Show("BUG Get Timeout value error");
                                        break;
                                }
                                UInt16 port_used = dataFp.ReverseBytes(uploadItem[i].port_used);
                                if (port_used == 1)
                                {
                                    item.Port_Used = dataFp.ReverseBytes(uploadItem[i].port_used);
                                    item.Port_Port = dataFp.ReverseBytes(uploadItem[i].port_port);
                                }
                                else
                                {
                                    item.Port_Used = 0;
                                    item.Port_Port = 0;
                                }
                                // Without an EDS there is no slot mapping, so the port address is
                                // stored as 0.
                                item.Port_Addr = 0;
                                byte useTag = uploadItem[i].conn_mode;
                                if (useTag == 1)
                                {
                                    item.UseTag = "1";
                                }
                                else
                                {
                                    item.UseTag = "0";
                                }
                                if (uploadItem[i].tag_name != null)
                                {
                                    string strTemp = Encoding.Default.GetString(uploadItem[i].tag_name);
                                    strTemp = strTemp.Trim("\0".ToCharArray());
                                    item.TagName = strTemp.Trim();
                                }
                                else
                                {
                                    item.TagName = "";
                                }
                                item.RTU_EDSIndex = dataFp.ReverseBytes(uploadItem[i].RTU_index);
                                // An RTU index of 0xFFFF after reversal clears isRTUConn; any
                                // other value sets it.
                                if (item.RTU_EDSIndex == 0xFFFF)
                                {
                                    item.isRTUConn = false;
                                }
                                else
                                {
                                    item.isRTUConn = true;
                                }
                            }
                        }
                        // Blocks from the matched-connection path and the no-EDS path are added
                        // here. The unmatched path added its block earlier and continued.
                        DeTable.Blocks.Add(item);
                    }
                }
            }
        }
    }
}
