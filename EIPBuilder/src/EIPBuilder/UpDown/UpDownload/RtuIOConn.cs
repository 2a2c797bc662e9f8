/*
 * Reads the IO_CONN / MAP_DATA multi-key of an INI file into a byte buffer and parses it as
 * fixed-length connection-table records. RTU nodes are collected by IP address. The constructor
 * drives the whole run. It first assumes the tag record layout and falls back to the no-tag layout
 * when the byte count does not fit. Unpack then fills commRTUDic and, through CheckDownloadRTUIo,
 * sets DownloadRTUIo. Only when that flag is set does it upload or download each RTU node that has
 * an Owner, showing a message box for every failure.
 */
using System;
using System.Collections.Generic;
using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using System.Windows.Forms;
using EIPBuilder.Utility;
using System.IO;
using EIPBuilder.UpDown.Communication;

namespace EIPBuilder.UpDown.UpDownload
{
    class RtuIOConn
    {
        /// <summary>
        /// 紀錄Module 資訊
        /// </summary>
        ModuleInfo TmoduleInfo;
        /// <summary>
        /// 取得如果不使用Tag 長度不一樣
        /// </summary>
        DataExLenthDefine deLenthDefine;


        /// <summary>
        /// RTU nodes keyed by dotted IP string; when several records share an IP, the first node
        /// found is kept and later ones are skipped.
        /// </summary>
        private Dictionary<string, NodeInfo> commRTUDic;
        private DataExFileProcess fp;
        /// <summary>
        /// Starts false and latches true in CheckDownloadRTUIo; the constructor transfers nothing
        /// unless at least one parsed record set it.
        /// </summary>
        private bool DownloadRTUIo;
        public RtuIOConn(ModuleInfo moduleInfo, string path,bool isDownload)
        {
            this.TmoduleInfo = moduleInfo;
            fp = DataExFileProcess.GetInstance(TmoduleInfo);
            this.deLenthDefine = new DataExLenthDefine(TmoduleInfo);
            commRTUDic = new Dictionary<string, NodeInfo>();
            bool isUseTag = true;
            // Tag layout first, so TOTAL_LENGTH includes the conn_mode, electronic_key and
            // tag_name fields read near the end of Unpack.
            deLenthDefine.UseTag(TmoduleInfo);

            Delta.IO.IniHelper ini = new Delta.IO.IniHelper(path);
            // Room for up to 150 records of the current layout; ReadMultiKey returns how many
            // bytes it actually filled.
            byte[] dataArray = new byte[deLenthDefine.TOTAL_LENGTH * 150];
            int len = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref dataArray);

            // A byte count that is not a whole number of tag-layout records is taken as the no-tag
            // layout; for instance, with a record length of 200, reading 390 bytes leaves 190 and
            // switches layouts.
            if ((len % deLenthDefine.TOTAL_LENGTH) != 0)
            {
                isUseTag = false;
                deLenthDefine.NoUseTag(TmoduleInfo);
                // Reallocated and re-read so the buffer size follows the new TOTAL_LENGTH; the
                // second length is not checked again.
                dataArray = new byte[deLenthDefine.TOTAL_LENGTH * 150];
                len = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref dataArray);
            }
            bool isOK = Unpack(dataArray, len, isUseTag);
            // On a parse failure the dictionary may hold nodes from earlier records, but no
            // transfer is attempted.
            if (!isOK) return;
            if (DownloadRTUIo)
            {
                // Counts only nodes that have an Owner, so CommRtuIo receives consecutive indexes
                // in dictionary enumeration order.
                int rCount = 0;
                foreach (var kvp in commRTUDic)
                {
                    if (kvp.Value.Owner != null)
                    {
                        CommRtuIo cio = new CommRtuIo(kvp.Value, rCount);
                        ReturnMessage retMessage = new ReturnMessage();
                        if (isDownload)
                        {
                            isOK = cio.Download(false, out retMessage);
                            // A failed node only shows its error; the loop goes on to the next
                            // node.
                            if (!isOK) MessageBox.Show(retMessage.ErrorMessage);
                        }
                        else
                        {
                            isOK = cio.Upload(false, out retMessage);
                            if (!isOK) MessageBox.Show(retMessage.ErrorMessage);
                        }
                        rCount++;
                    }
                }
            }

        }

        /// <summary>
        /// Reads len / TOTAL_LENGTH whole records in sequence, ignoring leftover bytes. Field
        /// widths must match the stored layout exactly, because one wrong width shifts every later
        /// field. Any exception, such as running past the stream end, returns false.
        /// </summary>
        public bool Unpack(byte[] dataArray, int len, bool isUseTag)
        {
            try
            {
                int tableLen = len / deLenthDefine.TOTAL_LENGTH;
                int iResult = 0;
                DataExFwPacket[] dataItem = new DataExFwPacket[tableLen];
                MemoryStream ms = new MemoryStream(dataArray);
                BinaryReader br = new BinaryReader(ms);
                for (int i = 0; i < tableLen; i++)
                {
                    dataItem[i].tableStatus = br.ReadByte();
                    dataItem[i].connTblIndex = br.ReadByte();
                    dataItem[i].verifyCode = new ushort[2];
                    // The first word read goes into index 1 and the second into index 0.
                    dataItem[i].verifyCode[1] = br.ReadUInt16();
                    dataItem[i].verifyCode[0] = br.ReadUInt16();

                    dataItem[i].connTblLen = br.ReadUInt16();
                    dataItem[i].cfg_data = new byte[deLenthDefine.CFG_DATA_LENGTH];
                    br.Read(dataItem[i].cfg_data, 0, deLenthDefine.CFG_DATA_LENGTH);
                    dataItem[i].en = br.ReadUInt16();
                    dataItem[i].host_ip_0 = br.ReadUInt16();
                    dataItem[i].host_ip_1 = br.ReadUInt16();

                    ushort tIP_0 = fp.ReverseBytes(dataItem[i].host_ip_0);
                    ushort tIP_1 = fp.ReverseBytes(dataItem[i].host_ip_1);
                    short _IP_0 = (short)((tIP_0 & 0xFF00) >> 8);
                    short _IP_1 = (short)(tIP_0 & 0xFF);
                    short _IP_2 = (short)((tIP_1 & 0xFF00) >> 8);
                    short _IP_3 = (short)(tIP_1 & 0xFF);
                    string ip = _IP_0.ToString() + "." + _IP_1.ToString() + "." +
                                _IP_2.ToString() + "." + _IP_3.ToString();

                    dataItem[i].o2t_inst = br.ReadUInt16();
                    dataItem[i].o2t_size = br.ReadUInt16();
                    dataItem[i].o2t_rpi_usec = br.ReadUInt32();
                    dataItem[i].o2t_run_idle32_used = br.ReadUInt16();
                    dataItem[i].o2t_priority = br.ReadUInt16();
                    dataItem[i].o2t_owner = br.ReadUInt16();

                    dataItem[i].t2o_inst = br.ReadUInt16();
                    dataItem[i].t2o_size = br.ReadUInt16();
                    dataItem[i].t2o_rpi_usec = br.ReadUInt32();
                    dataItem[i].t2o_run_idle32_used = br.ReadUInt16();
                    dataItem[i].t2o_cnxn_type = br.ReadUInt16();
                    dataItem[i].t2o_priority = br.ReadUInt16();
                    dataItem[i].t2o_owner = br.ReadUInt16();

                    dataItem[i].vendor = br.ReadUInt16();
                    dataItem[i].devtype = br.ReadUInt16();
                    dataItem[i].code = br.ReadUInt16();
                    dataItem[i].major = br.ReadUInt16();
                    dataItem[i].minor = br.ReadUInt16();

                    dataItem[i].cfg_inst = br.ReadUInt16();
                    dataItem[i].cfg_size = br.ReadUInt16();
                    dataItem[i].port_used = br.ReadUInt16();
                    dataItem[i].port_port = br.ReadUInt16();
                    dataItem[i].port_addr = br.ReadUInt16();
                    dataItem[i].rpi_tout = br.ReadUInt16();

                    dataItem[i].trigger_mode = br.ReadUInt16();
                    dataItem[i].fault_state = br.ReadUInt16();
                    dataItem[i].o2t_M_Dev = br.ReadUInt16();

                    // For these module families the instance fields take 4 bytes, otherwise 2, so
                    // the record length depends on DeltaModuleId.
                    if (EIPCommon.IsAH10EMC(TmoduleInfo.DeltaModuleId) ||
                        EIPCommon.IsAH500Series(TmoduleInfo.DeltaModuleId) ||
                        EIPCommon.IsAH10EN(TmoduleInfo.DeltaModuleId))
                    {
                        dataItem[i].o2t_M_inst_ah = br.ReadUInt32();
                    }
                    else
                    {
                        dataItem[i].o2t_M_inst_other = br.ReadUInt16();
                    }
                    dataItem[i].t2o_M_Dev = br.ReadUInt16();
                    if (EIPCommon.IsAH10EMC(TmoduleInfo.DeltaModuleId) ||
                        EIPCommon.IsAH500Series(TmoduleInfo.DeltaModuleId) ||
                        EIPCommon.IsAH10EN(TmoduleInfo.DeltaModuleId))
                    {
                        dataItem[i].t2o_M_inst_ah = br.ReadUInt32();
                    }
                    else
                    {
                        dataItem[i].t2o_M_inst_other = br.ReadUInt16();
                    }
                    dataItem[i].label_name = new byte[16];
                    br.Read(dataItem[i].label_name, 0, 16);
                    dataItem[i].RTU_index = br.ReadUInt16();

                    #region All RTU

                    // Only records carrying an RTU index are looked up; FindRTUNodeInfo fills
                    // netInfo for the IP and reports whether it found one.
                    if (dataItem[i].RTU_index != DataExFileProcess.NO_RTU)
                    {
                        NodeInfo netInfo = new NodeInfo();
                        var isOK = DataHandling.FindRTUNodeInfo(ref netInfo, ip);
                        if (isOK)
                        {
                            if (!commRTUDic.ContainsKey(ip))
                            {
                                commRTUDic.Add(ip, netInfo);
                            }
                            iResult++;
                        }
                    }
                    #endregion

                    #region use Tag
                    // The tag layout reads 1 + 1 + 40 + 6 = 48 bytes here, while the no-tag layout
                    // reads 12, so a tag record is 36 bytes longer.
                    if (isUseTag)
                    {
                       
                        dataItem[i].conn_mode = br.ReadByte();
                        dataItem[i].electronic_key = br.ReadByte();
                        dataItem[i].tag_name = new byte[40];
                        br.Read(dataItem[i].tag_name, 0, 40);
                        dataItem[i].reserved = new byte[6];
                        br.Read(dataItem[i].reserved, 0, 6);

                    }
                    else
                    {
                        dataItem[i].reserved = new byte[12];
                        br.Read(dataItem[i].reserved, 0, 12);
                    }
                    #endregion

                    // Closes the record; the next iteration continues from the following byte.
                    dataItem[i].connTblChk = br.ReadUInt16();
                    CheckDownloadRTUIo(ip, dataItem[i]);
                }
                return true;
            }
            catch (Exception)
            {
                return false;

            }

        }
        /// <summary>
        /// The vendor word is stored byte-swapped, so it is reversed before the comparison; once
        /// the flag is true, later records are not checked.
        /// </summary>
        void CheckDownloadRTUIo(string ip, DataExFwPacket packet)
        {
            if (!DownloadRTUIo)
            {
                var vendor = DataHandling.ReverseBytes(packet.vendor);
                if (vendor == 799 && packet.RTU_index != DataExFileProcess.NO_RTU) DownloadRTUIo = true;
            }
        }
        /// <summary>
        /// Builds a name from five uppercase hex fields, each padded to four digits, after byte
        /// reversal and flipping bit 0x80 of major; e.g. vendor 0x1A, devtype 0x0C, code 0x2B,
        /// major 0x81, minor 0x02 give "001A000C002B00010002.eds".
        /// </summary>
        string FindEDSFileName(string ip, DataExFwPacket packet)
        {
            var strNameVendor = fp.ReverseBytes(packet.vendor);
            var strNameDevType = fp.ReverseBytes(packet.devtype);
            var strNameCode = fp.ReverseBytes(packet.code);
            var strNameMajor = fp.ReverseBytes(packet.major);
            strNameMajor = (ushort)(0x80 ^ strNameMajor);
            var strNameMinor = fp.ReverseBytes(packet.minor);
            return Convert.ToString(strNameVendor, 16).PadLeft(4, '0').ToUpper()
                + Convert.ToString(strNameDevType, 16).PadLeft(4, '0').ToUpper()
                + Convert.ToString(strNameCode, 16).PadLeft(4, '0').ToUpper()
                + Convert.ToString(strNameMajor, 16).PadLeft(4, '0').ToUpper()
                + Convert.ToString(strNameMinor, 16).PadLeft(4, '0').ToUpper() + ".eds";
        }
    }
}
