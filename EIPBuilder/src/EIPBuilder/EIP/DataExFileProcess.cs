using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// Converts a data exchange table between the grid's blocks, the firmware records
    /// (DataExFwPacket) and their bytes, and keeps the table file of one module port: an INI file
    /// whose key MAP_DATA of section IO_CONN holds the records one after another.
    /// <para>A record is laid out in the order of DataExFwPacket's fields, each word high byte
    /// first as the controller keeps it. Bytes 2 to 5 hold the record's verify code (CRC-32 of the
    /// record without those bytes and without the closing word), the closing word its LRC.</para>
    /// </summary>
    public class DataExFileProcess
    {
        public const string SECTION = "IO_CONN";
        public const string KEY = "MAP_DATA";
        /// <summary>Version text of a table whose records carry no tag.</summary>
        public const string NO_TAG_VERSION = "0";
        /// <summary>RTU_index of a record that is not an RTU connection.</summary>
        public const ushort NO_RTU = 65535;

        private static readonly string[] MasterDevs = { "X", "Y", "M", "SM", "SR", "D", "L", "S", "T", "C", "HC", "E" };

        public DataExLenthDefine deLenthDefine;
        private readonly ModuleInfo TModuleInfo;

        private DataExFileProcess(ModuleInfo moduleInfo)
        {
            TModuleInfo = moduleInfo;
            deLenthDefine = new DataExLenthDefine(moduleInfo);
        }

        /// <summary>
        /// A converter with the record sizes of moduleInfo; each call gets its own, so a caller
        /// that switches the sizes to the untagged layout changes no other caller's.
        /// </summary>
        public static DataExFileProcess GetInstance(ModuleInfo moduleInfo)
        {
            return new DataExFileProcess(moduleInfo);
        }

        public UInt16 ReverseBytes(UInt16 value)
        {
            return DataHandling.ReverseBytes(value);
        }

        public UInt32 ReverseBytes(UInt32 value)
        {
            return DataHandling.ReverseBytes(value);
        }

        private bool IsAhModule(ModuleInfo moduleInfo)
        {
            return EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId) || EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId) || EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId);
        }

        /// <summary>
        /// The bytes of one record, deLenthDefine.TOTAL_LENGTH long. Without a tag (conn_mode,
        /// electronic key and tag name absent) the reserved field is 12 bytes long, else 6.
        /// </summary>
        public byte[] Pack(DataExFwPacket packet, ModuleInfo moduleInfo)
        {
            bool isAh = IsAhModule(moduleInfo ?? TModuleInfo);
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(packet.tableStatus);
            bw.Write(packet.connTblIndex);
            UInt16[] verify = packet.verifyCode ?? new UInt16[2];
            bw.Write(verify[1]);
            bw.Write(verify[0]);
            bw.Write(packet.connTblLen);
            bw.Write(Fixed(packet.cfg_data, deLenthDefine.CFG_DATA_LENGTH));
            bw.Write(packet.en);
            bw.Write(packet.host_ip_0);
            bw.Write(packet.host_ip_1);
            bw.Write(packet.o2t_inst);
            bw.Write(packet.o2t_size);
            bw.Write(packet.o2t_rpi_usec);
            bw.Write(packet.o2t_run_idle32_used);
            bw.Write(packet.o2t_priority);
            bw.Write(packet.o2t_owner);
            bw.Write(packet.t2o_inst);
            bw.Write(packet.t2o_size);
            bw.Write(packet.t2o_rpi_usec);
            bw.Write(packet.t2o_run_idle32_used);
            bw.Write(packet.t2o_cnxn_type);
            bw.Write(packet.t2o_priority);
            bw.Write(packet.t2o_owner);
            bw.Write(packet.vendor);
            bw.Write(packet.devtype);
            bw.Write(packet.code);
            bw.Write(packet.major);
            bw.Write(packet.minor);
            bw.Write(packet.cfg_inst);
            bw.Write(packet.cfg_size);
            bw.Write(packet.port_used);
            bw.Write(packet.port_port);
            bw.Write(packet.port_addr);
            bw.Write(packet.rpi_tout);
            bw.Write(packet.trigger_mode);
            bw.Write(packet.fault_state);
            bw.Write(packet.o2t_M_Dev);
            if (isAh) bw.Write(packet.o2t_M_inst_ah); else bw.Write(packet.o2t_M_inst_other);
            bw.Write(packet.t2o_M_Dev);
            if (isAh) bw.Write(packet.t2o_M_inst_ah); else bw.Write(packet.t2o_M_inst_other);
            bw.Write(Fixed(packet.label_name, DataExLenthDefine.LABEL_NAME_SIZE));
            bw.Write(packet.RTU_index);
            int reserved = deLenthDefine.TOTAL_LENGTH - (int)ms.Length - DataExLenthDefine.VERIFY_SIZE;
            if (reserved > DataExLenthDefine.RESERVE_LENGTH_NOTAG)
            {
                bw.Write(packet.conn_mode);
                bw.Write(packet.electronic_key);
                bw.Write(Fixed(packet.tag_name, DataExLenthDefine.TAGNAME_LENGTH));
                reserved -= 2 + DataExLenthDefine.TAGNAME_LENGTH;
            }
            bw.Write(Fixed(packet.reserved, reserved));
            bw.Write(packet.connTblChk);
            return ms.ToArray();
        }

        private static byte[] Fixed(byte[] data, int length)
        {
            byte[] result = new byte[Math.Max(length, 0)];
            if (data != null)
            {
                Array.Copy(data, result, Math.Min(data.Length, result.Length));
            }
            return result;
        }

        /// <summary>
        /// Reads blockCount records from data into packets. Version "0" is the untagged layout,
        /// any other the tagged one; deLenthDefine is set to that layout.
        /// </summary>
        public void Unpack(byte[] data, int len, int blockCount, ref DataExFwPacket[] packets, ModuleInfo moduleInfo, string version)
        {
            ModuleInfo module = moduleInfo ?? TModuleInfo;
            bool useTag = version != NO_TAG_VERSION;
            if (useTag) deLenthDefine.UseTag(module); else deLenthDefine.NoUseTag(module);
            bool isAh = IsAhModule(module);
            int count = Math.Min(blockCount, len / deLenthDefine.TOTAL_LENGTH);
            if (packets == null || packets.Length < count)
            {
                packets = new DataExFwPacket[count];
            }
            BinaryReader br = new BinaryReader(new MemoryStream(data, 0, len));
            for (int i = 0; i < count; i++)
            {
                DataExFwPacket p = new DataExFwPacket();
                p.tableStatus = br.ReadByte();
                p.connTblIndex = br.ReadByte();
                p.verifyCode = new UInt16[2];
                p.verifyCode[1] = br.ReadUInt16();
                p.verifyCode[0] = br.ReadUInt16();
                p.connTblLen = br.ReadUInt16();
                p.cfg_data = br.ReadBytes(deLenthDefine.CFG_DATA_LENGTH);
                p.en = br.ReadUInt16();
                p.host_ip_0 = br.ReadUInt16();
                p.host_ip_1 = br.ReadUInt16();
                p.o2t_inst = br.ReadUInt16();
                p.o2t_size = br.ReadUInt16();
                p.o2t_rpi_usec = br.ReadUInt32();
                p.o2t_run_idle32_used = br.ReadUInt16();
                p.o2t_priority = br.ReadUInt16();
                p.o2t_owner = br.ReadUInt16();
                p.t2o_inst = br.ReadUInt16();
                p.t2o_size = br.ReadUInt16();
                p.t2o_rpi_usec = br.ReadUInt32();
                p.t2o_run_idle32_used = br.ReadUInt16();
                p.t2o_cnxn_type = br.ReadUInt16();
                p.t2o_priority = br.ReadUInt16();
                p.t2o_owner = br.ReadUInt16();
                p.vendor = br.ReadUInt16();
                p.devtype = br.ReadUInt16();
                p.code = br.ReadUInt16();
                p.major = br.ReadUInt16();
                p.minor = br.ReadUInt16();
                p.cfg_inst = br.ReadUInt16();
                p.cfg_size = br.ReadUInt16();
                p.port_used = br.ReadUInt16();
                p.port_port = br.ReadUInt16();
                p.port_addr = br.ReadUInt16();
                p.rpi_tout = br.ReadUInt16();
                p.trigger_mode = br.ReadUInt16();
                p.fault_state = br.ReadUInt16();
                p.o2t_M_Dev = br.ReadUInt16();
                if (isAh) p.o2t_M_inst_ah = br.ReadUInt32(); else p.o2t_M_inst_other = br.ReadUInt16();
                p.t2o_M_Dev = br.ReadUInt16();
                if (isAh) p.t2o_M_inst_ah = br.ReadUInt32(); else p.t2o_M_inst_other = br.ReadUInt16();
                p.label_name = br.ReadBytes(DataExLenthDefine.LABEL_NAME_SIZE);
                p.RTU_index = br.ReadUInt16();
                if (useTag)
                {
                    p.conn_mode = br.ReadByte();
                    p.electronic_key = br.ReadByte();
                    p.tag_name = br.ReadBytes(DataExLenthDefine.TAGNAME_LENGTH);
                    p.reserved = br.ReadBytes(DataExLenthDefine.RESERVE_LENGTH);
                }
                else
                {
                    p.reserved = br.ReadBytes(DataExLenthDefine.RESERVE_LENGTH_NOTAG);
                }
                p.connTblChk = br.ReadUInt16();
                packets[i] = p;
            }
        }

        /// <summary>
        /// LRC of the first len bytes: the two's complement of their sum, in 16 bits.
        /// </summary>
        public UInt16 CalculateLRC(byte[] data, int len)
        {
            int sum = 0;
            for (int i = 0; i < len && i < data.Length; i++)
            {
                sum += data[i];
            }
            return (UInt16)(-sum);
        }

        /// <summary>
        /// CRC-32 (polynomial 0xEDB88320) of the first len bytes, leaving out bytes 2 to 5 where
        /// the code itself is kept.
        /// </summary>
        public UInt32 CalculateVerifyCode(byte[] data, int len)
        {
            UInt32 crc = 0xFFFFFFFF;
            for (int i = 0; i < len && i < data.Length; i++)
            {
                if (i >= 2 && i < 6)
                {
                    continue;
                }
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        /// <summary>
        /// Puts the verify code (bytes 2 to 5, high byte first) and the LRC (the closing word,
        /// high byte first) into a packed record.
        /// </summary>
        public void SetVerify(byte[] record)
        {
            int len = deLenthDefine.TOTAL_LENGTH - 2;
            UInt32 code = CalculateVerifyCode(record, len);
            record[2] = (byte)(code >> 24);
            record[3] = (byte)(code >> 16);
            record[4] = (byte)(code >> 8);
            record[5] = (byte)code;
            UInt16 lrc = CalculateLRC(record, len);
            record[len] = (byte)(lrc >> 8);
            record[len + 1] = (byte)lrc;
        }

        /// <summary>
        /// The record of a table's bytes whose connection table index (byte 1) is index, or -1 when
        /// none is: an uploaded table holds only the connections in use, one after another.
        /// </summary>
        public static int BlockOf(byte[] table, int blockCount, int blockLength, int index)
        {
            for (int block = 0; block < blockCount; block++)
            {
                if (table[blockLength * block + 1] == index)
                {
                    return block;
                }
            }
            return -1;
        }

        /// <summary>
        /// The verify code, IP and adapter name of each record of the table file, at the record's
        /// connection table index.
        /// </summary>
        public void ReadFileToGetVerify(DataExFileProcess process, string filePath, ref uint[] verifyCodes, ref string[] ips, ref string[] names, ModuleInfo moduleInfo, string version)
        {
            if (!File.Exists(filePath))
            {
                return;
            }
            Delta.IO.IniHelper ini = new Delta.IO.IniHelper(filePath);
            byte[] data = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];
            int len = ini.ReadMultiKey(SECTION, KEY, ref data);
            if (len % process.deLenthDefine.TOTAL_LENGTH != 0)
            {
                version = NO_TAG_VERSION;
                process.deLenthDefine.NoUseTag(moduleInfo ?? TModuleInfo);
            }
            int count = len / process.deLenthDefine.TOTAL_LENGTH;
            DataExFwPacket[] packets = new DataExFwPacket[count];
            process.Unpack(data, len, count, ref packets, moduleInfo, version);
            foreach (DataExFwPacket p in packets)
            {
                int idx = p.connTblIndex;
                if (verifyCodes == null || idx >= verifyCodes.Length)
                {
                    continue;
                }
                verifyCodes[idx] = ((uint)ReverseBytes(p.verifyCode[1]) << 16) | ReverseBytes(p.verifyCode[0]);
                if (ips != null && idx < ips.Length)
                {
                    ips[idx] = IpFromPacket(p);
                }
                if (names != null && idx < names.Length)
                {
                    names[idx] = Encoding.Default.GetString(p.label_name).Trim('\0', ' ');
                }
            }
        }

        private string IpFromPacket(DataExFwPacket p)
        {
            UInt16 ip0 = ReverseBytes(p.host_ip_0);
            UInt16 ip1 = ReverseBytes(p.host_ip_1);
            return (ip0 >> 8) + "." + (ip0 & 0xFF) + "." + (ip1 >> 8) + "." + (ip1 & 0xFF);
        }

        /// <summary>
        /// Splits a controller address such as "D100" into its device code and number. The device
        /// letters are those of DataExFwPacket.ASS_MASTER_DEV; a plain number has device code 0.
        /// </summary>
        public bool GetMAddrFwValue(string address, ref ushort deAddress, ref uint fwValue)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }
            int digits = 0;
            while (digits < address.Length && !char.IsDigit(address[digits]))
            {
                digits++;
            }
            string dev = address.Substring(0, digits);
            int code = dev.Length == 0 ? 0 : Array.IndexOf(MasterDevs, dev) + 1;
            if ((code == 0 && dev.Length > 0) || !uint.TryParse(address.Substring(digits), out fwValue))
            {
                return false;
            }
            deAddress = (ushort)code;
            return true;
        }

        /// <summary>
        /// Writes the blocks of one module port's table as records into its table file (.temp,
        /// or .BackupTemp for DataMappingFile.Backup; untagged records for DataMappingFile.NoTag).
        /// The first block whose tag name repeats an earlier block's is reported in nameSameIndex
        /// and left out.
        /// </summary>
        public void SaveToTemp(ModuleInfo moduleInfo, NodeInfo nodeInfo, ConnectionInfo connInfo, List<DataExBlock> blocks, BaseOperator eipOp, DataMappingFile file, ref int nameSameIndex)
        {
            string dir = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime;
            string path = dir + "\\" + moduleInfo.CreateTime + "_P" + connInfo.PortIdx + (file == DataMappingFile.Backup ? ".BackupTemp" : ".temp");
            if (file == DataMappingFile.NoTag) deLenthDefine.NoUseTag(moduleInfo); else deLenthDefine.UseTag(moduleInfo);

            List<byte> table = new List<byte>();
            List<string> tagNames = new List<string>();
            for (int i = 0; i < blocks.Count; i++)
            {
                DataExBlock block = blocks[i];
                if (block.EDSNotComplete)
                {
                    continue;
                }
                if (block.UseTag == "1" && !string.IsNullOrEmpty(block.TagName))
                {
                    if (tagNames.Contains(block.TagName))
                    {
                        if (nameSameIndex == -1)
                        {
                            nameSameIndex = i;
                        }
                        continue;
                    }
                    tagNames.Add(block.TagName);
                }
                byte[] record = Pack(ToPacket(block, i, moduleInfo), moduleInfo);
                SetVerify(record);
                table.AddRange(record);
            }
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            Delta.IO.IniHelper ini = new Delta.IO.IniHelper(path);
            ini.WriteMultiKey(SECTION, KEY, table.Count == 0 ? null : table.ToArray(), table.Count);
        }

        /// <summary>
        /// The firmware record of one block; what the block does not hold is read from the
        /// adapter's EDS for its connection.
        /// </summary>
        private DataExFwPacket ToPacket(DataExBlock block, int index, ModuleInfo moduleInfo)
        {
            ConnectionEds eds = new ConnectionEds();
            string edsName = block.AdapterEdsName;
            string key = block.ConnectionKey;
            bool hasConn = !string.IsNullOrEmpty(edsName) && !string.IsNullOrEmpty(key) && File.Exists(edsName);
            DataExFwPacket p = new DataExFwPacket();
            p.tableStatus = 1;
            p.connTblIndex = block.swConnTblIndex == byte.MaxValue ? (byte)index : block.swConnTblIndex;
            p.verifyCode = new UInt16[2];
            p.connTblLen = ReverseBytes(deLenthDefine.CONN_PARA_SIZE);
            p.cfg_data = block.ConfigData;
            p.en = ReverseBytes((UInt16)(block.BlockEnable == "0" ? 0 : 1));
            uint ip = DataHandling.IpStrToUint(string.IsNullOrEmpty(block.IpAddress) ? "0.0.0.0" : block.IpAddress);
            byte[] ipBytes = System.Net.IPAddress.Parse(DataHandling.IpUintToStr(ip)).GetAddressBytes();
            p.host_ip_0 = ReverseBytes((UInt16)((ipBytes[0] << 8) | ipBytes[1]));
            p.host_ip_1 = ReverseBytes((UInt16)((ipBytes[2] << 8) | ipBytes[3]));
            ushort value = 0;
            if (hasConn && eds.GetO2TInst(edsName, key, ref value)) p.o2t_inst = ReverseBytes(value);
            value = 0;
            if (hasConn && eds.GetT2OInst(edsName, key, ref value)) p.t2o_inst = ReverseBytes(value);
            p.o2t_size = ReverseBytes(ToUInt16(block.WriteAmount));
            p.t2o_size = ReverseBytes(ToUInt16(block.ReadAmount));
            p.o2t_rpi_usec = ReverseBytes(block.RPI);
            p.t2o_rpi_usec = ReverseBytes(block.RPI);
            p.t2o_cnxn_type = ReverseBytes((UInt16)(block.Multicast == DataExTable.SMulticast ? 0x0020 : 0x0040));
            if (hasConn)
            {
                p.o2t_run_idle32_used = ReverseBytes(eds.GetO2T_RunIdle(edsName, key));
                p.t2o_run_idle32_used = ReverseBytes(eds.GetT2O_RunIdle(edsName, key));
                value = 0; if (eds.GetO2T_Priority(edsName, key, ref value)) p.o2t_priority = ReverseBytes(value);
                value = 0; if (eds.GetT2O_Priority(edsName, key, ref value)) p.t2o_priority = ReverseBytes(value);
                value = 0; if (eds.GetOwner(edsName, key, ref value)) { p.o2t_owner = ReverseBytes(value); p.t2o_owner = p.o2t_owner; }
                p.cfg_inst = ReverseBytes(eds.GetConfigInst(edsName, key));
                p.cfg_size = ReverseBytes(eds.GetConfigSize(edsName, key));
                p.trigger_mode = ReverseBytes(eds.GetTriggerModeValue(edsName, key, TriggerValue(block.TriggerMode)));
            }
            p.vendor = ReverseBytes(block.VendCode);
            p.code = ReverseBytes(block.ProdCode);
            if (!string.IsNullOrEmpty(edsName) && File.Exists(edsName))
            {
                value = 0; if (eds.GetDevType(edsName, ref value)) p.devtype = ReverseBytes(value);
                value = 0; if (eds.GetMajor(edsName, ref value)) p.major = ReverseBytes(value);
                value = 0; if (eds.GetMinor(edsName, ref value)) p.minor = ReverseBytes(value);
            }
            p.port_used = ReverseBytes(block.Port_Used);
            p.port_port = ReverseBytes(block.Port_Port);
            p.port_addr = ReverseBytes(block.Port_Addr);
            p.rpi_tout = ReverseBytes(TimeoutCode(block.Timeout));
            ushort dev = 0;
            uint inst = 0;
            if (GetMAddrFwValue(block.OutAddress, ref dev, ref inst))
            {
                p.o2t_M_Dev = ReverseBytes(dev);
                p.o2t_M_inst_ah = ReverseBytes(inst);
                p.o2t_M_inst_other = ReverseBytes((UInt16)inst);
            }
            dev = 0;
            inst = 0;
            if (GetMAddrFwValue(block.InAddress, ref dev, ref inst))
            {
                p.t2o_M_Dev = ReverseBytes(dev);
                p.t2o_M_inst_ah = ReverseBytes(inst);
                p.t2o_M_inst_other = ReverseBytes((UInt16)inst);
            }
            p.label_name = Encoding.Default.GetBytes(block.AdapterDeviceName ?? "");
            p.RTU_index = block.isRTUConn ? block.RTU_EDSIndex : NO_RTU;
            p.conn_mode = (byte)(block.UseTag == "1" ? DataExFwPacket.CONN_MODE.DXCHG_CONN_MODE_MASTER : DataExFwPacket.CONN_MODE.DXCHG_CONN_MODE_NORMAL);
            p.tag_name = Encoding.Default.GetBytes(block.TagName ?? "");
            return p;
        }

        private static UInt16 ToUInt16(string text)
        {
            UInt16 value;
            return UInt16.TryParse(text, out value) ? value : (UInt16)0;
        }

        /// <summary>The trigger mode texts of the grid as TRIGGERMODE values; cyclic by default.</summary>
        private static UInt16 TriggerValue(string trigger)
        {
            if (trigger == DataExTable.Trigger_Change) return (UInt16)TRIGGERMODE.kCrCnxnTriggerModeChange;
            if (trigger == DataExTable.Trigger_Application) return (UInt16)TRIGGERMODE.kCrCnxnTriggerModeProgrammed;
            return (UInt16)TRIGGERMODE.kCrCnxnTriggerModeCyclic;
        }

        /// <summary>"RPI x 2^(n+2)" as its code n, the reverse of the grid's reading of rpi_tout.</summary>
        private static UInt16 TimeoutCode(string timeout)
        {
            int factor;
            if (string.IsNullOrEmpty(timeout) || !int.TryParse(timeout.Substring(timeout.LastIndexOf(' ') + 1), out factor) || factor < 4)
            {
                return 0;
            }
            UInt16 code = 0;
            while ((4 << code) < factor)
            {
                code++;
            }
            return code;
        }
    }
}
