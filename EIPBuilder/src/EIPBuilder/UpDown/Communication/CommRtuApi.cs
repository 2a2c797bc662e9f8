/*
 * Builds AH requests, each with a new packet factory, sends them through the shared connection
 * manager, and unpacks the answers, putting any factory error in the manager's ErrorMessage. A
 * Send method leaves the raw answer in buffer, and the matching Check, Save, Set or Get method
 * unpacks that same buffer, so callers pair them in that order. Save stores an area's payload
 * under a key in the RTU hardware file, and Load reads it back for the Write methods. The ioTable
 * field carries the I/O table from the 4257 header call to its data calls and collects the frames
 * of 4258 reads, so those calls depend on their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EIPBuilder.NetworkNode;
using EIPBuilder.Parameter;
using EIPBuilder.Utility;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

namespace EIPBuilder.UpDown.Communication
{
    /// <summary>
    /// The requests of an RTU or EDS backup transfer, sent through the communication manager
    /// connection of the transfer (SendData/ReceiveData) as AH requests: each setting of the RTU
    /// is one area (the Area constants) read by 4221/4254 and written by 4222/4253, the I/O
    /// table of an RTU under a controller goes by 4257/4258.
    /// <para>What an upload reads is kept in the RTU's RIO.dlhw file, section RtuArea, one key a
    /// setting, and a download writes it from there.</para>
    /// </summary>
    internal class CommRtuApi
    {
        private const int AreaPlcSetup = 0x0100;
        private const int AreaErrorHandling = 0x0B00;
        private const int AreaEthernetBasic = 0x0B01;
        private const int AreaEthernetAdv = 0x0B02;
        private const int AreaDisconnect = 0x0B03;
        private const int AreaRtuIOTable = 0x0B04;
        private const int AreaRtuIOTableVersion = 0x0B05;
        /// <summary>
        /// AreaBackupDevice and AreaBackupParam are bases to which an index is added. For example,
        /// module 2 of the backup table is read at 0x0C10 + 2 = 0x0C12.
        /// </summary>
        private const int AreaBackupTable = 0x0C00;
        private const int AreaBackupDevice = 0x0C10;
        private const int AreaBackupParam = 0x0D00;
        /// <summary>Words read of one area.</summary>
        private const int AreaWords = 100;
        /// <summary>Bytes of one I/O table frame (4257/4258).</summary>
        private const int IOTableChunk = 200;
        private const string Section = "RtuArea";
        /// <summary>
        /// The only table version Check4221_RtuIOTableVersion accepts, compared with the first word
        /// of the answer.
        /// </summary>
        private const int IOTableVersion = 1;

        private readonly GeneralCommManger manager;
        /// <summary>
        /// This is null when the manager is not an RtuCommManger, so every method that uses rack,
        /// slot or RtuHwPath needs an RTU manager.
        /// </summary>
        private readonly RtuCommManger rtu;
        /// <summary>
        /// Starts empty. Send4257_WriteIOTableHeader fills it from the file for the 4257 data
        /// frames, Save4258_IOTableHeader empties it, and Save4258_IOTableData extends it frame by
        /// frame.
        /// </summary>
        private byte[] ioTable = new byte[0];

        public CommRtuApi(GeneralCommManger manager)
        {
            this.manager = manager;
            this.rtu = manager as RtuCommManger;
        }

        #region Exchange
        private AHPacketFactory Factory()
        {
            return new AHPacketFactory();
        }

        /// <summary>
        /// The request goes to the manager's NodeId, and the returned flag comes from ReceiveData
        /// alone.
        /// </summary>
        private bool Exchange(byte[] request, ref byte[] buffer)
        {
            manager.SendData(request, manager.NodeId);
            return manager.ReceiveData(ref buffer);
        }

        /// <summary>The data of an answer, after its fields; null with the reason set when it is an error.</summary>
        private byte[] Payload(byte[] buffer)
        {
            AHPacketFactory factory = Factory();
            if (!factory.Unpack(buffer))
            {
                manager.ErrorMessage = factory.GetLastError();
                return null;
            }
            return factory.ResponseBlock.Data;
        }

        /// <summary>
        /// Asks for AreaWords words from offset 0 of the area, addressed by station number only.
        /// </summary>
        private bool Read(int area, ref byte[] buffer)
        {
            AHPacketFactory factory = Factory();
            factory.Set4221FuncParams(CommSetInfo.GetStationNo(), area, 0, AreaWords);
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        /// <summary>
        /// Writes from offset 0 under the access code. The answer is received but not unpacked, so
        /// success means only that an answer arrived.
        /// </summary>
        private bool Write(int accessCode, int area, byte[] data)
        {
            AHPacketFactory factory = Factory();
            factory.Set4222FuncParams(CommSetInfo.GetStationNo(), accessCode, area, 0);
            byte[] buffer = null;
            return Exchange(factory.Pack(data, data.Length), ref buffer);
        }

        /// <summary>
        /// Same request as Read, but sent as 4254 to the module at the RTU's StationRack and
        /// StationSlot.
        /// </summary>
        private bool ReadModule(int area, ref byte[] buffer)
        {
            AHPacketFactory factory = Factory();
            factory.Set4254FuncParams(CommSetInfo.GetStationNo(), rtu.StationRack, rtu.StationSlot, area, 0, AreaWords);
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        /// <summary>
        /// Stores the whole answer payload under key in section RtuArea of RtuHwPath. When
        /// unpacking fails, nothing is written and the manager's ErrorMessage holds the reason.
        /// </summary>
        private bool Save(string key, ref byte[] buffer)
        {
            byte[] data = Payload(buffer);
            if (data == null)
            {
                return false;
            }
            new Delta.IO.IniHelper(rtu.RtuHwPath).WriteMultiKey(Section, key, data, data.Length);
            return true;
        }

        /// <summary>
        /// A key that is absent gives an empty array, never null, so Write always has data to pack,
        /// even if that data is zero bytes. The result is cut to the length that ReadMultiKey
        /// reports.
        /// </summary>
        private byte[] Load(string key)
        {
            byte[] data = null;
            int length = new Delta.IO.IniHelper(rtu.RtuHwPath).ReadMultiKey(Section, key, ref data);
            return data == null ? new byte[0] : data.Take(length).ToArray();
        }

        /// <summary>
        /// Big-endian and only the low 16 bits of each value: Words(3, 0x0102) gives 00 03 01 02.
        /// </summary>
        private static byte[] Words(params int[] values)
        {
            return values.SelectMany(x => new[] { (byte)(x >> 8), (byte)x }).ToArray();
        }

        /// <summary>
        /// Reads the index-th big-endian word and gives 0 when the data is too short. For data 00
        /// 05, Word(data, 0) is 5 and Word(data, 1) is 0, which cannot be told apart from a real
        /// zero.
        /// </summary>
        private static int Word(byte[] data, int index)
        {
            return data.Length >= index * 2 + 2 ? (data[index * 2] << 8) | data[index * 2 + 1] : 0;
        }
        #endregion

        #region System data, access code, run state
        /// <summary>
        /// The answer of this request is checked with Check4229_Id and Check4229_RunStop.
        /// </summary>
        public bool Send4229_ReadSystemData(ref byte[] buffer)
        {
            AHPacketFactory factory = Factory();
            factory.Set4229FuncParams(CommSetInfo.GetStationNo());
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        /// <summary>The controller's id is the first word of its system data.</summary>
        public bool Check4229_Id(ref byte[] buffer, int id)
        {
            byte[] data = Payload(buffer);
            if (data == null)
            {
                return false;
            }
            // An answer shorter than two bytes gives -1, which fails for any non-negative id.
            int deviceId = data.Length >= 2 ? Word(data, 0) : -1;
            if (deviceId != id)
            {
                manager.ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "PLC_ERROR");
                return false;
            }
            return true;
        }

        /// <summary>The run state follows the id in the system data: 1 is running.</summary>
        public bool Check4229_RunStop(ref byte[] buffer, out bool isRun)
        {
            byte[] data = Payload(buffer);
            // isRun needs at least five bytes with byte 4 equal to 1. A short answer still returns
            // true, with isRun false.
            isRun = data != null && data.Length > 4 && data[4] == 1;
            return data != null;
        }

        public bool Send4224_RunStop(ref byte[] buffer, AHPacketFactory.Status status, int bid, int sid)
        {
            AHPacketFactory factory = Factory();
            factory.Set4224FuncParams(CommSetInfo.GetStationNo(), status, bid, sid);
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        public bool Send4228_GetAccessCode(ref byte[] buffer)
        {
            AHPacketFactory factory = Factory();
            factory.Set4228FuncParams0000(CommSetInfo.GetStationNo());
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        /// <summary>
        /// The code obtained here is what each 4222 write and Send4222_WriteFinish take, and
        /// Send4228_ReleaseAccessCode gives it back.
        /// </summary>
        public bool Get4228_AccessCode(ref byte[] buffer, out int accessCode)
        {
            AHPacketFactory factory = Factory();
            accessCode = 0;
            if (!factory.Unpack(buffer))
            {
                manager.ErrorMessage = factory.GetLastError();
                return false;
            }
            accessCode = factory.ResponseBlock.AccessCode;
            return true;
        }

        public bool Send4228_ReleaseAccessCode(int accessCode)
        {
            AHPacketFactory factory = Factory();
            factory.Set4228FuncParams0001(CommSetInfo.GetStationNo(), accessCode);
            byte[] buffer = null;
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        /// <summary>Ends a download: the controller takes over what was written.</summary>
        public bool Send4222_WriteFinish(int accessCode)
        {
            AHPacketFactory factory = Factory();
            factory.Set4222FuncParamsAreaCode0003(CommSetInfo.GetStationNo(), accessCode);
            byte[] buffer = null;
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        /// <summary>An upload changes the project, which then asks to be saved.</summary>
        public bool SetUploadFlag()
        {
            // Always returns true, so it can stand as one step among the other bool-returning
            // transfer steps.
            ProjectInfo.IsOperated = true;
            return true;
        }
        #endregion

        #region Controller setup and RTU address
        public bool Send4221_ReadPLCSetup(ref byte[] buffer)
        {
            return Read(AreaPlcSetup, ref buffer);
        }

        /// <summary>The label of the controller (text of its setup) must be the project's.</summary>
        public bool Check4221_LabelName(ref byte[] buffer, string labelName)
        {
            byte[] data = Payload(buffer);
            if (data == null)
            {
                return false;
            }
            // The whole payload is decoded with the system's default encoding, and NULs and spaces
            // are trimmed from both ends. An empty or null labelName skips the comparison, so any
            // label passes.
            string label = Encoding.Default.GetString(data).Trim('\0', ' ');
            if (!string.IsNullOrEmpty(labelName) && label != labelName)
            {
                manager.ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "PLC_ERROR");
                return false;
            }
            return true;
        }

        /// <summary>The RTU's address is the first four bytes of the setup read.</summary>
        public bool Set4221_IpAddress(ref byte[] buffer)
        {
            byte[] data = Payload(buffer);
            if (data == null || data.Length < 4)
            {
                return false;
            }
            manager.Ip = string.Join(".", data.Take(4));
            return true;
        }

        /// <summary>
        /// The 4254 answer is parsed exactly like the 4221 setup answer.
        /// </summary>
        public bool Set4254_IpAddress(ref byte[] buffer)
        {
            return Set4221_IpAddress(ref buffer);
        }
        #endregion

        #region RTU settings
        /// <summary>
        /// Each setting below uses one area and one key for three steps: read the area, save the
        /// payload under the key, and later write the area back from that key.
        /// </summary>
        public bool Send4221_ReadEthernetBasic(ref byte[] buffer) { return Read(AreaEthernetBasic, ref buffer); }
        public bool Save4221_EthernetBasic(ref byte[] buffer) { return Save("EthernetBasic", ref buffer); }
        public bool Send4222_WriteEthernetBasic(int accessCode) { return Write(accessCode, AreaEthernetBasic, Load("EthernetBasic")); }

        public bool Send4221_ReadEthernetAdv(ref byte[] buffer) { return Read(AreaEthernetAdv, ref buffer); }
        public bool Save4221_EthernetAdv(ref byte[] buffer) { return Save("EthernetAdv", ref buffer); }
        public bool Send4222_WriteEthernetAdv(int accessCode) { return Write(accessCode, AreaEthernetAdv, Load("EthernetAdv")); }

        public bool Send4221_ReadErrorHandling(ref byte[] buffer) { return Read(AreaErrorHandling, ref buffer); }
        public bool Save4221_ErrorHandling(ref byte[] buffer) { return Save("ErrorHandling", ref buffer); }
        public bool Send4222_WriteErrorHandling(int accessCode) { return Write(accessCode, AreaErrorHandling, Load("ErrorHandling")); }

        public bool Send4221_ReadDisconnect(ref byte[] buffer) { return Read(AreaDisconnect, ref buffer); }
        public bool Save4221_Disconnect(ref byte[] buffer) { return Save("Disconnect", ref buffer); }
        public bool Send4222_WriteDisconnection(int accessCode) { return Write(accessCode, AreaDisconnect, Load("Disconnect")); }
        #endregion

        #region RTU I/O table
        public bool Send4221_ReadRtuIOTableVersion(ref byte[] buffer) { return Read(AreaRtuIOTableVersion, ref buffer); }

        public bool Send4254_ReadRtuIOTableVersion(ref byte[] buffer) { return ReadModule(AreaRtuIOTableVersion, ref buffer); }

        /// <summary>The controller must keep the table in the version this program writes.</summary>
        public bool Check4221_RtuIOTableVersion(ref byte[] buffer)
        {
            byte[] data = Payload(buffer);
            if (data == null)
            {
                return false;
            }
            // Because Word returns 0 for a short answer, an answer without a full first word also
            // fails as not supported.
            if (Word(data, 0) != IOTableVersion)
            {
                manager.ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "NOT_SUPPORT");
                return false;
            }
            return true;
        }

        public bool Check4254_RtuIOTableVersion(ref byte[] buffer)
        {
            return Check4221_RtuIOTableVersion(ref buffer);
        }

        public bool Send4221_ReadRtuIOTable(ref byte[] buffer) { return Read(AreaRtuIOTable, ref buffer); }

        public bool Send4254_ReadRtuIOTable(ref byte[] buffer) { return ReadModule(AreaRtuIOTable, ref buffer); }

        /// <summary>The table starts with the number of master configurations in it.</summary>
        public bool Save4221_RtuIOTableHeader(ref byte[] buffer, out int masterConfigQty)
        {
            byte[] data = Payload(buffer);
            // The count is 0 when unpacking fails, and false is returned then.
            masterConfigQty = data == null ? 0 : Word(data, 0);
            return data != null;
        }

        public bool Save4254_RtuIOTableHeader(ref byte[] buffer, out int masterConfigQty)
        {
            return Save4221_RtuIOTableHeader(ref buffer, out masterConfigQty);
        }

        /// <summary>
        /// The 4221 and 4254 reads store the full payload under the same RtuIOTable key, which
        /// Send4222_WriteRtuIOTable and Send4253_WriteRtuIOTable then load.
        /// </summary>
        public bool Save4221_RtuIOTableData(ref byte[] buffer, int masterConfigQty) { return Save("RtuIOTable", ref buffer); }

        public bool Save4254_RtuIOTableData(ref byte[] buffer, int masterConfigQty) { return Save("RtuIOTable", ref buffer); }

        public bool Send4222_WriteRtuIOTable(int accessCode) { return Write(accessCode, AreaRtuIOTable, Load("RtuIOTable")); }

        public bool Send4253_WriteRtuIOTable()
        {
            byte[] data = Load("RtuIOTable");
            AHPacketFactory factory = Factory();
            // The word count rounds up, so a 5-byte table is sent as 3 words.
            factory.Set4253FuncParams(CommSetInfo.GetStationNo(), rtu.StationRack, rtu.StationSlot, AreaRtuIOTable, 0, (data.Length + 1) / 2);
            byte[] buffer = null;
            return Exchange(factory.Pack(data, data.Length), ref buffer);
        }

        /// <summary>Starts the I/O table download: its checksum and the number of frames that follow.</summary>
        public bool Send4257_WriteIOTableHeader(ref int frameCount)
        {
            // The table comes from the IOTable key that Save4258_IOTableData writes, and it stays
            // in ioTable for the data frames.
            ioTable = Load("IOTable");
            // This rounds up: 450 bytes give 3 frames of 200, 200 and 50 bytes, and an empty table
            // gives 0 frames.
            frameCount = (ioTable.Length + IOTableChunk - 1) / IOTableChunk;
            // A byte sum kept to 16 bits: bytes FF FF 02 give 255 + 255 + 2 = 0x0200.
            int checksum = ioTable.Aggregate(0, (sum, b) => (sum + b) & 0xFFFF);
            AHPacketFactory factory = Factory();
            factory.Set4257FuncParamsAreaCode0000(CommSetInfo.GetStationNo(), checksum, frameCount, 0);
            byte[] buffer = null;
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        public bool Send4257_WriteIOTableData(int index)
        {
            // Frame index covers bytes index*200 up to 200 bytes on. For 450 bytes, index 2 sends
            // bytes 400 to 449, and an index past the last frame sends an empty frame. The header
            // call must come first, or ioTable is whatever it last held.
            byte[] chunk = ioTable.Skip(index * IOTableChunk).Take(IOTableChunk).ToArray();
            AHPacketFactory factory = Factory();
            factory.Set4257FuncParamsAreaCode0001(CommSetInfo.GetStationNo(), index, 0, 0);
            byte[] buffer = null;
            return Exchange(factory.Pack(chunk, chunk.Length), ref buffer);
        }

        /// <summary>Asks whether the controller still checks the table (check status 0).</summary>
        public bool Send4257_IOTablePolling(ref byte[] buffer, out bool isPolling)
        {
            AHPacketFactory factory = Factory();
            factory.Set4257FuncParamsAreaCode0100(CommSetInfo.GetStationNo());
            // isPolling is false whenever the exchange or the unpacking fails.
            isPolling = false;
            if (!Exchange(factory.Pack(null, 0), ref buffer))
            {
                return false;
            }
            AHPacketFactory answer = Factory();
            if (!answer.Unpack(buffer))
            {
                manager.ErrorMessage = answer.GetLastError();
                return false;
            }
            isPolling = answer.ResponseBlock.CheckStatus == 0;
            return true;
        }

        public bool Send4258_ReadIOTableHeader(ref byte[] buffer)
        {
            AHPacketFactory factory = Factory();
            factory.Set4258FuncParamsAreaCode0000(CommSetInfo.GetStationNo());
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        public bool Save4258_IOTableHeader(ref byte[] buffer, ref int rackCount)
        {
            AHPacketFactory factory = Factory();
            if (!factory.Unpack(buffer))
            {
                manager.ErrorMessage = factory.GetLastError();
                return false;
            }
            // rackCount is changed only on success. Emptying ioTable makes the frames read next
            // start a new table.
            rackCount = factory.ResponseBlock.RackCount;
            ioTable = new byte[0];
            return true;
        }

        public bool Send4258_ReadIOTableData(ref byte[] buffer, int index)
        {
            AHPacketFactory factory = Factory();
            factory.Set4258FuncParamsAreaCode0001(CommSetInfo.GetStationNo(), index);
            return Exchange(factory.Pack(null, 0), ref buffer);
        }

        /// <summary>Adds the rack's frame to the I/O table kept in the RTU's file.</summary>
        public bool Save4258_IOTableData(ref byte[] buffer, int index)
        {
            byte[] data = Payload(buffer);
            if (data == null)
            {
                return false;
            }
            // Frame index 0 starts the table again, and any other index appends in call order, so
            // frames must be read in sequence. The file is rewritten with the whole table after
            // each frame.
            ioTable = (index == 0 ? new byte[0] : ioTable).Concat(data).ToArray();
            new Delta.IO.IniHelper(rtu.RtuHwPath).WriteMultiKey(Section, "IOTable", ioTable, ioTable.Length);
            return true;
        }
        #endregion

        #region EDS parameter backup table
        public bool Send4221_ReadBackupTable(ref byte[] buffer) { return Read(AreaBackupTable, ref buffer); }

        /// <summary>The backup table: the number of modules and the module being backed up.</summary>
        public bool Save4221_ReadBackupTable(ref byte[] buffer, EdsBackupOperator backup, out int moduleCount, out int nowModuleIndex)
        {
            byte[] data = Payload(buffer);
            // Word 0 is the module count and word 1 the current module, both 0 when unpacking
            // fails.
            moduleCount = data == null ? 0 : Word(data, 0);
            nowModuleIndex = data == null ? 0 : Word(data, 1);
            return data != null;
        }

        /// <summary>
        /// The module index is added to the base area: index 2 reads 0x0C12.
        /// </summary>
        public bool Send4221_ReadBackupDeviceList(ref byte[] buffer, int index) { return Read(AreaBackupDevice + index, ref buffer); }

        /// <summary>
        /// One module of the backup table: station, slot, side, port and the range of its
        /// parameters in the parameter list; the module joins the backup if it is not in it yet.
        /// </summary>
        public bool Save4221_ReadBackupDeviceList(ref byte[] buffer, EdsBackupOperator backup, out BackupModuleInfo module, out int deviceStart, out int deviceEnd)
        {
            byte[] data = Payload(buffer);
            module = null;
            deviceStart = 0;
            // On failure the range is start 0 and end -1, which is empty.
            deviceEnd = -1;
            if (data == null)
            {
                return false;
            }
            int nodeId = Word(data, 0), slot = Word(data, 1), side = Word(data, 2), port = Word(data, 3);
            deviceStart = Word(data, 4);
            deviceEnd = Word(data, 5);
            // A module already in the backup counts as the same only when node, slot, side and
            // port all match, with side 1 meaning a right module.
            module = backup.Modules.Find(x => x.NodeId == nodeId && x.SlotIndex == slot && x.IsRightModule == (side == 1) && x.PortIndex == port);
            if (module == null)
            {
                // A new module at slot 0 that is not on the right side is typed CPU, and any other
                // is NORMAL.
                module = new BackupModuleInfo { NodeId = nodeId, SlotIndex = slot, IsRightModule = side == 1, PortIndex = port, ModuleType = slot == 0 && side != 1 ? ModuleType.CPU : ModuleType.NORMAL, Parameters = new Dictionary<uint, EdsParaItem>() };
                backup.Modules.Add(module);
            }
            return true;
        }

        public bool Send4221_ReadBackupParamList(ref byte[] buffer, int index) { return Read(AreaBackupParam + index, ref buffer); }

        /// <summary>One parameter: its number, its size and its value bytes; it joins the module as its EDS describes it.</summary>
        public bool Save4221_ReadBackupParamList(ref byte[] buffer, EdsBackupOperator backup, BackupModuleInfo module)
        {
            byte[] data = Payload(buffer);
            if (data == null)
            {
                return false;
            }
            uint number = (uint)Word(data, 0);
            // Value bytes start after the two header words, so the claimed size is capped to what
            // follows. If the header claims 10 bytes and the payload has 8 in all, only 4 are
            // taken.
            int size = Math.Min(Word(data, 1), Math.Max(data.Length - 4, 0));
            EdsParaItem item;
            // Only parameter numbers found in the module's EDS handling are stored, and unknown
            // numbers are skipped while still returning true. The module keeps a DeepClone of the
            // handling's item, not that item itself, before its Value is set.
            if (module != null && module.Parameters != null && module.GetParamHandling() != null && module.GetParamHandling().Parameters.TryGetValue(number, out item))
            {
                item = module.Parameters[number] = DataHandling.DeepClone(item);
                item.Value = item.ByteToValue(data.Skip(4).Take(size).ToArray());
            }
            return true;
        }

        public bool Send4222_WriteBackupTable(int accessCode, EdsBackupOperator backup)
        {
            // Writes the module count and 0 in the word that Save4221_ReadBackupTable reads as the
            // current module index.
            return Write(accessCode, AreaBackupTable, Words(backup.Modules.Count, 0));
        }

        /// <summary>
        /// Writes one module of the backup table; paramIndex is where its parameters start in the
        /// parameter list and moves past them.
        /// </summary>
        public bool Send4222_WriteBackupDeviceList(int accessCode, BackupModuleInfo module, ref int paramIndex, int deviceIndex)
        {
            int count = module.Parameters == null ? 0 : module.Parameters.Count;
            // The range is inclusive. With paramIndex 5 and 3 parameters it is 5 to 7 and
            // paramIndex becomes 8, and a module with no parameters gets end = start - 1. Modules
            // must be written in order with one running paramIndex, matching the order of the
            // items passed to Send4222_WriteBackupParamList.
            byte[] data = Words(module.NodeId, module.SlotIndex, module.IsRightModule ? 1 : 0, module.PortIndex, paramIndex, paramIndex + count - 1);
            paramIndex += count;
            return Write(accessCode, AreaBackupDevice + deviceIndex, data);
        }

        public bool Send4222_WriteBackupParamList(int accessCode, List<EdsParaItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                byte[] value = items[i].ValueToByte(items[i].Value);
                // Item i goes to area AreaBackupParam + i as a number word, a size word, then the
                // value bytes, which is the layout Save4221_ReadBackupParamList reads. The loop
                // stops at the first failed write, and the earlier writes stay done.
                if (!Write(accessCode, AreaBackupParam + i, Words((int)items[i].Number, value.Length).Concat(value).ToArray()))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
