/*
 * Moves a controller's data-mapping table between the project INI file (section IO_CONN, key
 * MAP_DATA) and the device through an UpDownload.Communication session. Download and Upload each
 * reset the per-session state and then run a fixed chain of steps. In most steps a request is
 * built, handed to RecvCommandPacket, turned into a reply buffer by CreateCommgrRecvBuf and
 * checked, and any false result stops the chain with ErrorMessage set. The version step fixes
 * MaxConn and Version, the verify-code step reads one code per connection slot, and those values
 * then decide which slots are read, written or cleared; table writes carry the AccessCode fetched
 * before them. A separate pair of helpers re-packs the file's blocks with zeroed reserved bytes
 * and freshly computed verify code and LRC.
 */
using System;
using System.Collections.Generic;
using System.Text;

using EIPBuilder.IO;
using EIPBuilder.UpDown;
using Delta.Communication.Protocol;
using NLog;
using EIPBuilder.Utility;
using Resource.Resx;
using EIPBuilder.EIP;
using Delta.IO;


namespace EIPBuilder.DataMapping
{
    class DataMappingConn
    {
        public COMMGRLib CommgrConnector = new COMMGRLib();
        /// <summary>
        /// Decimal text of the controller's version word, set by HandleStep_VersionType_Get; it
        /// picks the file variant on download and is passed on to ReadFileToGetVerify and
        /// UpdateAfterUploadTable_CPU.
        /// </summary>
        string Version;
        private const ushort SERIES_AS300 = 0x3000;
        /// <summary>
        /// Number of connection slots; 128 only until HandleStep_VersionType_Get overwrites it with
        /// the controller's value, after which it sizes the verify-code arrays and bounds every
        /// slot loop.
        /// </summary>
        public short MaxConn = 128;
        /// <summary>
        /// Reset to 0 at the start of each transfer and filled by HandlStep_AccessCode_Get; every
        /// 4222 and 4228 packet built here carries this value.
        /// </summary>
        private int AccessCode = 0;
        private const UInt16 MaxDataByteSize = 980;//980
        /// <summary>
        /// Shared error text: the communication calls receive it by ref and the reply handlers
        /// overwrite it, and Download/Upload copy it into the ReturnMessage when a step fails.
        /// </summary>
        private string ErrorMessage = "";
        /// <summary>
        /// Raw MAP_DATA bytes loaded by ReadIniFile on download; table writes slice it into
        /// 500-byte blocks by block index.
        /// </summary>
        private byte[] DataList; 
    
        //接收response封包時,回應Data長度
        private int ResponseDataByteSize;

        /// <summary>
        /// Target module: DeltaModuleId chooses the AS300 read/write paths, and PortList supplies
        /// the scanner address.
        /// </summary>
        private NetworkNode.ModuleInfo TModuleInfo;
        //參與通訊的Port
        private int TPortInx;


        /// <summary>
        /// Start address placed in the closing 4222 (0x0003) packet; reset to 0 by both Download
        /// and Upload.
        /// </summary>
        private int BeginningWord = 0;
        /// <summary>
        /// Step counter threaded by ref through every CreateCommgrRecvBuf and
        /// HandleStep_Range_Confirm call, so its value carries from one step of a transfer to the
        /// next.
        /// </summary>
        private ushort step = 0;
        private int StationId;
        private ushort SeriesId;
        private string IniPath;
        private TcpClientConnctor TCPConnctor;
        private EIPBuilder.EIP.MainForm Main_Form;
        UpDown.UpDownload.Communication communication;
        private NetworkNode.NodeInfo NodeInfo;
        /// <summary>
        /// Number of whole 500-byte blocks in DataList (data length / 500); a trailing partial
        /// block is not counted.
        /// </summary>
        int UpDownloadBlockCount;
        /// <summary>
        /// Controller's verify code per slot after HandleStep_VerifyCode_Get; a nonzero code is
        /// treated as a used slot, so only those are read on upload and only those are cleared when
        /// the file has no block for them.
        /// </summary>
        uint[] VerifyCodeRecord;
        /// <summary>
        /// Verify codes per slot taken from the project file by ReadIniFile; in monitor mode a slot
        /// is written only when its code differs from VerifyCodeRecord.
        /// </summary>
        uint[] VerifyCodeFromFile;
        /// <summary>
        /// Address of the chosen port, handed to every new Communication instance.
        /// </summary>
        uint ScannerIPAddress;
        /// <summary>
        /// DataMappingConn
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="portInx"></param>
        /// <param name="mainForm"></param>
        /// <param name="stationId"></param>
        public DataMappingConn(EIPBuilder.NetworkNode.ModuleInfo moduleInfo, int portInx, System.Windows.Forms.Form mainForm, int stationId, NetworkNode.NodeInfo nodeeInfo, string IniPath)
        {
            // The form is cast with "as", so Main_Form is null when the caller passes another form
            // type, and Upload's final call then needs a MainForm. The scanner address is read
            // once here, so portInx must index moduleInfo.PortList.
            NodeInfo = nodeeInfo;
            AccessCode = 0;
            TModuleInfo = moduleInfo;
            TPortInx = portInx;
            Main_Form = mainForm as EIPBuilder.EIP.MainForm;
            StationId = stationId;
            this.IniPath = IniPath;
            ScannerIPAddress = moduleInfo.PortList[portInx].IPAddr;
        }

        public bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            // Session state is cleared on every call so the same object can run repeated
            // transfers; a fresh Communication replaces any previous one.
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            message = new ReturnMessage();
            BeginningWord = 0;
            communication = new UpDown.UpDownload.Communication(TModuleInfo, ScannerIPAddress);
            // DownloadStep closes the connection itself on success, so only the failure path
            // closes it here.
            bool success = DownloadStep();
            if (!success)
            {
                CloseConnection();
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            // An empty ErrorMessage is what the caller gets on success.
            message.ErrorMessage = "";//DataMap Download, success                
            return true;
        }

        /// <summary>
        /// Loads the mapping table from the INI file into DataList and the per-slot file verify
        /// codes into VerifyCodeFromFile. Because it sizes its arrays from MaxConn, it only runs
        /// from the version step once MaxConn has been read. Any exception is shown in a message
        /// box and yields false.
        /// </summary>
        private bool ReadIniFile(DataMappingFile file)
        {
            try
            {
                string filePath = IniPath;
                Delta.IO.IniHelper ini = new Delta.IO.IniHelper(filePath);
                // Fixed 75,000-byte buffer that ReadMultiKey fills; the returned length says how
                // much of it holds data.
                byte[] tempFileData = new byte[75 * 1000]; //75kb
                int dataLength = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref tempFileData);
                // DataList is trimmed to exactly the bytes read, e.g. 1,250 bytes read gives a
                // 1,250-byte list and UpDownloadBlockCount = 1250 / 500 = 2.
                DataList = new byte[dataLength];
                Array.Copy(tempFileData, 0, DataList, 0, dataLength);
                UpDownloadBlockCount = (dataLength / 500);//1 block(500 bytes) = 250 words
                string pcPath = IniPath;
                string[] TagDescriptions = new string[MaxConn];
                string[] Annotations = new string[MaxConn];
                VerifyCodeFromFile = new uint[MaxConn];
                // Starts every slot at code 0 so slots the file says nothing about compare as
                // empty.
                for (int i = 0; i < MaxConn; i++)
                {
                    VerifyCodeFromFile[i] = 0;
                }
                EIPBuilder.EIP.DataExFileProcess eipDataExProcess = EIPBuilder.EIP.DataExFileProcess.GetInstance(TModuleInfo);                
                // Only the verify codes are kept; the tag descriptions and annotations filled here
                // are local and discarded.
                eipDataExProcess.ReadFileToGetVerify(eipDataExProcess, pcPath, ref VerifyCodeFromFile, ref TagDescriptions, ref Annotations, TModuleInfo, Version);

                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads MAP_DATA, unpacks it into TOTAL_LENGTH-sized packets with version fixed at "1",
        /// zeroes each packet's reserved field and writes the result back through
        /// SaveBackToDataExFile. Bytes after the last whole TOTAL_LENGTH block are dropped by the
        /// integer division.
        /// </summary>
        private void RestoreDataMapping(string fileName, Delta.IO.IniHelper ini)
        {
            string version = "1";
            DataExFileProcess process = EIPBuilder.EIP.DataExFileProcess.GetInstance(TModuleInfo);
            byte[] tempFileData = new byte[75 * 1000];
            int tempFileLength = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref tempFileData);
            int blockCount = tempFileLength / process.deLenthDefine.TOTAL_LENGTH;
            DataExFwPacket[] saveItem = new DataExFwPacket[blockCount];
            process.Unpack(tempFileData, tempFileLength, blockCount, ref saveItem, TModuleInfo, version);
            // A single 12-byte zero array is assigned to every packet, so all packets share the
            // same reserved array instance.
            byte[] reserved = new byte[12];
            for (int j = 0; j < reserved.Length; j++)
            {
                reserved[j] = 0;
            }
            for (int i = 0; i < saveItem.Length; i++)
            {
                saveItem[i].reserved = reserved;
            }
            SaveBackToDataExFile(blockCount, fileName, saveItem, TModuleInfo, process, version, ini);
        }

        /// <summary>
        /// Packs each packet, stamps its verify code and LRC, and writes all blocks back-to-back as
        /// MAP_DATA. The verify code is written before the LRC is computed because the LRC covers
        /// the first TOTAL_LENGTH - 2 bytes, which include the verify-code field.
        /// </summary>
        private void SaveBackToDataExFile(int blockCount, string fileName, DataExFwPacket[] saveItem, NetworkNode.ModuleInfo TModuleInfo, DataExFileProcess process, string version, Delta.IO.IniHelper ini)
        {
            // With no blocks the key is written with no data instead of building an empty buffer.
            if (blockCount == 0)
            {
                ini.WriteMultiKey("IO_CONN", "MAP_DATA", null, 0);
                return;
            }
            byte[] buffer = new byte[process.deLenthDefine.TOTAL_LENGTH * blockCount];
            byte[][] listValues = new byte[blockCount][];
            for (int i = 0; i < blockCount; i++)
            {
                listValues[i] = process.Pack(saveItem[i], TModuleInfo);
                //Recalculate VerifyCode                
                uint verifyCode = process.CalculateVerifyCode(listValues[i], process.deLenthDefine.TOTAL_LENGTH - 2);
                byte[] verifyByte = BitConverter.GetBytes(verifyCode);
                // Stores the verify code big-endian in bytes 2..5 by reversing BitConverter's
                // little-endian bytes; e.g. 0x11223344 becomes 11 22 33 44.
                for (int x = 0; x <= verifyByte.Length - 1; x++)
                {
                    listValues[i][2 + x] = verifyByte[3 - x];
                }

                //Recalculate LRC
                UInt16 LRC = process.CalculateLRC(listValues[i], process.deLenthDefine.TOTAL_LENGTH - 2);
                // Casting to byte keeps only the low 8 bits, so for LRC 0x1A2B, h = 0x2B and h2 =
                // 0x1A, and the last two bytes become 1A 2B (high byte first).
                byte h = (byte)(LRC & 0x0000ffff);
                byte h2 = (byte)((LRC >> 8) & 0x0000ffff);
                listValues[i][process.deLenthDefine.TOTAL_LENGTH - 2] = h2;
                listValues[i][process.deLenthDefine.TOTAL_LENGTH - 1] = h;
                for (int j = 0; j < process.deLenthDefine.TOTAL_LENGTH; j++)
                {
                    buffer[process.deLenthDefine.TOTAL_LENGTH * i + j] = listValues[i][j];
                }
            }
            ini.WriteMultiKey("IO_CONN", "MAP_DATA", buffer, process.deLenthDefine.TOTAL_LENGTH * blockCount);
        }

        /// <summary>
        /// Download sequence, in dependent order: range confirm; version/type, which sets MaxConn
        /// and loads the file; verify codes, whose request length needs MaxConn; access code,
        /// needed inside every write packet; slot writes; then the closing 4222 packet. The first
        /// failing step returns false and leaves ErrorMessage set.
        /// </summary>
        private bool DownloadStep()
        {
            bool value;
            byte[] SendCommandPackage = null;
            byte[] RecvCommandPackage = null;
            value = Write_Step_Range_Confirm(ref SendCommandPackage, RecvCommandPackage);
            if (!value)
            {
                return false;
            }
            value = Step_VersionType_Get(ref SendCommandPackage, RecvCommandPackage, true);
            if (!value)
            {
                return false;
            }
            value = Step_VerifyCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!value)
            {
                return false;
            }
            value = Step_AccessCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!value)
            {
                return false;
            }
            value = Step_Table_Write(ref SendCommandPackage, RecvCommandPackage);
            if (!value)
            {
                return false;
            }
            value = Step_Table_Write_End(ref SendCommandPackage, RecvCommandPackage);
            if (!value)
            {
                return false;
            }
            CloseConnection();
            return true;
        }

        /// <summary>
        /// Reads the controller's table into memory, stores it as MAP_DATA in the INI file and then
        /// lets the main form refresh from it. A false from UpdateAfterUploadTable_CPU is reported
        /// as UPLOAD_CANCEL after the INI file has already been written.
        /// </summary>
        public bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            BeginningWord = 0;
            communication = new UpDown.UpDownload.Communication(TModuleInfo, ScannerIPAddress);
            message = new ReturnMessage();

            // Collects the 500-byte blocks of every used slot in slot order, so the written
            // MAP_DATA is their plain concatenation.
            List<byte> ResponsePureData = new List<byte>();
            bool success = UploadStep(ref ResponsePureData);
            if (!success)
            {
                message.ErrorMessage = ErrorMessage;
                CloseConnection();
                return false;
            }
            string pcPath = IniPath;
            Delta.IO.IniHelper ini = new Delta.IO.IniHelper(pcPath);
            ini.WriteMultiKey("IO_CONN", "MAP_DATA", ResponsePureData.ToArray(), ResponsePureData.Count);

            if (!Main_Form.UpdateAfterUploadTable_CPU(TModuleInfo, TPortInx, StationId, Version))
            {
                message.ErrorMessage = MultiLanguage.GetString("IOConn", "UPLOAD_CANCEL");
                return false;
            }
            return true;
        }       

        /// <summary>
        /// Upload sequence: range confirm, version/type with isDownload false (so no file is read),
        /// verify codes, then table reads for used slots. No access code is requested because
        /// nothing is written to the controller.
        /// </summary>
        private bool UploadStep(ref List<byte> ResponsePureData)
        {
            bool value;
            byte[] SendCommandPackage = null;
            byte[] RecvCommandPackage = null;

            value = Write_Step_Range_Confirm(ref SendCommandPackage, RecvCommandPackage);
            if (!value)
            {
                return false;
            }

            value = Step_VersionType_Get(ref SendCommandPackage, RecvCommandPackage, false);
            if (!value)
            {
                return false;
            }
            value = Step_VerifyCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!value)
            {
                return false;
            }
            value = Step_Table_Read(ref SendCommandPackage, RecvCommandPackage, ref ResponsePureData);
            if (!value)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the 4229 request, exchanges it through RecvCommandPacket and hands the converted
        /// reply to HandleStep_Range_Confirm, which also updates the shared step counter.
        /// </summary>
        private bool Write_Step_Range_Confirm(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool value = communication.Send4229(ref SendCommandPackage);
            if (value == false)
            {
                return false;
            }

            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (value == false)
            {
                return false;
            }

            byte[] recvBuf = null;
            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (value == false)
            {
                return false;
            }

            value = communication.HandleStep_Range_Confirm(ref recvBuf, ref ErrorMessage, ref step, true);
            if (value == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Requests one word at address 256 under code 65535 and only checks that the reply can be
        /// converted to a buffer; nothing in the reply is inspected.
        /// </summary>
        private bool Step_Range_Confirm2(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool value = communication.Send4221(65535, 256, 1, ref SendCommandPackage);
            if (value == false)
            {
                return false;
            }

            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (value == false)
            {
                return false;
            }

            byte[] recvBuf = null;
            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (value == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads four words from 0x0600 starting at 0; HandleStep_VersionType_Get takes MaxConn and
        /// Version from the reply and, on download, loads the project file.
        /// </summary>
        private bool Step_VersionType_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage, bool isDownload)
        {
            bool value = communication.Send4221(0x0600, 0, 4, ref SendCommandPackage);
            if (value == false)
            {
                return false;
            }

            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (value == false)
            {
                return false;
            }

            byte[] recvBuf = null;
            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (value == false)
            {
                return false;
            }

            value = HandleStep_VersionType_Get(recvBuf, isDownload);
            if (value == false)
            {
                return false;
            }

            return true;
        }

        private bool Step_VerifyCode_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            // Asks for MaxConn * 2 words, i.e. 4 * MaxConn bytes, one 32-bit verify code per slot;
            // with MaxConn 128 that is 256 words.
            bool value = communication.Send4221(0x0610, 0, (ushort)(MaxConn * 2), ref SendCommandPackage);
            if (value == false)
            {
                return false;
            }

            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (value == false)
            {
                return false;
            }

            byte[] recvBuf = null;
            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (value == false)
            {
                return false;
            }

            value = HandleStep_VerifyCode_Get(recvBuf);
            if (value == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the 500-byte block of each slot whose controller verify code is nonzero, at
        /// address slot * 0x1000 under 0x0601. For example, if only slots 0 and 5 are used, two
        /// reads at 0x0000 and 0x5000 append 1,000 bytes in total.
        /// </summary>
        private bool Step_Table_Read(ref byte[] SendCommandPackage, byte[] RecvCommandPackage, ref List<byte> ResponsePureData)
        {
            bool value;
            for (int i = 0; i < MaxConn; i++)
            {
                if (VerifyCodeRecord[i] != 0)
                {
                    if (EIPCommon.IsAS300Series(TModuleInfo.DeltaModuleId))//For CR1859
                    {
                        MyLogger.Debug(NodeProtocol.EIP, "**********Upload Read Start**********");

                        MyLogger.Debug(NodeProtocol.EIP, "Step_Table_Read DataMappingInfo.packLength / 2 = " + 250);

                        // getCount is in bytes and starts at one 500-byte block, so the loop sends
                        // a single 250-word request; larger totals would be cut into 500-byte
                        // chunks, with endTimes added to the start address.
                        int endTimes = 0, times = 0, getCount = 1 * 500, actualGetCount = 0;
                        int sumByte = 0;
                        while (getCount > 0)
                        {                            
                            if (getCount > 500)
                                actualGetCount = 500;
                            else
                                actualGetCount = getCount;

                            MyLogger.Debug(NodeProtocol.EIP, "actualGetCount / 2 = " + actualGetCount / 2);
                            MyLogger.Debug(NodeProtocol.EIP, "BeginAddr = " + ((i * 0x1000) + endTimes));
                            value = communication.Send4221(0x0601, ((i * 0x1000) + endTimes), (ushort)(actualGetCount / 2), ref SendCommandPackage);//0x1000*i為Page+(n*250)
                            if (value == false)
                            {
                                return false;
                            }

                            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (value == false)
                            {
                                return false;
                            }
                            byte[] recvBuf = null;
                            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                            if (value == false)
                            {
                                return false;
                            }

                            // Each chunk is parsed into its own list first and then appended, so
                            // ResponsePureData grows only by chunks that were parsed without
                            // error.
                            List<byte> temp = new List<byte>();
                            value = Handle_Step_Table_Read(recvBuf, ref temp);
                            if (value == false)
                            {
                                return false;
                            }

                            MyLogger.Debug(NodeProtocol.EIP, "temp length = " + temp.Count);
                            foreach (byte t in temp)
                            {
                                ResponsePureData.Add(t);                                
                            }

                            endTimes += actualGetCount;
                            getCount -= actualGetCount;
                            sumByte += actualGetCount;                           
                        }
                        
                        MyLogger.Debug(NodeProtocol.EIP, "**********Upload Read End**********");
                    }
                    else
                    {
                        // Other modules read the whole block in one request of 0x00FA = 250 words
                        // = 500 bytes, appended directly to ResponsePureData.
                        value = communication.Send4221(0x0601, (i * 0x1000), 0x00FA, ref SendCommandPackage);//0x1000*i為Page+(n*250)
                        if (value == false)
                        {
                            return false;
                        }

                        value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                        if (value == false)
                        {
                            return false;
                        }
                        byte[] recvBuf = null;
                        value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                        if (value == false)
                        {
                            return false;
                        }

                        value = Handle_Step_Table_Read(recvBuf, ref ResponsePureData);
                        if (value == false)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Sends 4228, and on a valid reply HandlStep_AccessCode_Get stores the granted AccessCode
        /// for the later write packets.
        /// </summary>
        private bool Step_AccessCode_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool value = communication.Send4228(ref SendCommandPackage);
            if (value == false)
            {
                return false;
            }

            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (value == false)
            {
                return false;
            }

            byte[] recvBuf = null;
            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (value == false)
            {
                return false;
            }

            value = HandlStep_AccessCode_Get(recvBuf);
            if (value == false)
            {
                return false;
            }           

            return true;
        }
        /// <summary>
        /// Writes or clears the table slot by slot. In monitor mode only slots whose controller
        /// code differs from the file code are touched, always through TableWrite. Otherwise every
        /// slot is handled, and AS300 modules use SeparateIntoFewPacket, which sends on its own.
        /// When pass is set, TableWrite has built nothing for that slot and no exchange takes
        /// place.
        /// </summary>
        private bool Step_Table_Write(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool value; 
            for (int i = 0; i < MaxConn; i++)
            {              
                if (ProjectInfo.IsMonitor)
                {
                    if (VerifyCodeRecord[i] != VerifyCodeFromFile[i])
                    {
                        bool pass = false;
                        value = TableWrite(ref SendCommandPackage, i, ref pass);
                        if (value == false)
                        {
                            return false;
                        }
                        if (pass == false)
                        {
                            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (value == false)
                            {
                                return false;
                            }

                            byte[] recvBuf = null;
                            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                            if (value == false)
                            {
                                return false;
                            }
                            value = HandleTableCheck(ref recvBuf);
                            if (!value)
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    bool pass = false;
                    if (EIPCommon.IsAS300Series(TModuleInfo.DeltaModuleId))
                    {
                        // The AS300 path exchanges its packets inside SeparateIntoFewPacket, so no
                        // reply conversion or HandleTableCheck runs here.
                        value = SeparateIntoFewPacket(SendCommandPackage, ref RecvCommandPackage, i, ref pass);
                        if (value == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        value = TableWrite(ref SendCommandPackage, i, ref pass);
                        if (value == false)
                        {
                            return false;
                        }
                        if (pass == false)
                        {
                            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (value == false)
                            {
                                return false;
                            }

                            byte[] recvBuf = null;
                            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                            if (value == false)
                            {
                                return false;
                            }
                            value = HandleTableCheck(ref recvBuf);
                            if (!value)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Sends one slot's block as one or more 4222 packets under 0x0601 at slot * 0x1000 plus a
        /// running offset. Slot 2 starts at 0x2000, and any further piece adds 500. It returns with
        /// pass set when the slot is empty in both the file and the controller. Exceptions are
        /// shown in a message box and return false.
        /// </summary>
        private bool SeparateIntoFewPacket(byte[] SendCommandPackage, ref byte[] RecvCommandPackage, int count, ref bool pass)
        {            
            try
            {
                // Slots that the file holds no block for (its connection table index) are cleared
                // only if the controller still holds a nonzero code for them. Slots already empty
                // are skipped.
                int block = DataExFileProcess.BlockOf(DataList, UpDownloadBlockCount, 500, count);
                if (block < 0)//Write Null
                {
                    if (VerifyCodeRecord[count] != 0)
                    {
                        byte[] sendArray = new byte[500];
                        for (int i = 0; i < 500; i++)
                        {
                            sendArray[i] = 0;
                        }
                        // Only the low byte of the slot index is placed in byte 1, which holds the
                        // whole index for slot numbers below 256.
                        byte[] countArray = BitConverter.GetBytes(count);
                        sendArray[1] = countArray[0];
                        DataExFileProcess process = EIPBuilder.EIP.DataExFileProcess.GetInstance(TModuleInfo);
                        // LRC over the first 498 bytes, stored high byte at 498 and low byte at
                        // 499, giving the same layout as the cleared block that TableWrite builds.
                        UInt16 LRC = process.CalculateLRC(sendArray, 498);
                        byte h = (byte)(LRC & 0x0000ffff);
                        byte h2 = (byte)((LRC >> 8) & 0x0000ffff);
                        sendArray[498] = h2;
                        sendArray[499] = h;

                        // FragmentPacket splits the 500-byte block into the pieces sent below;
                        // each piece is packed with the current write address.
                        List<byte[]> listValues = DataHandling.FragmentPacket(sendArray, 500);
                        int writeAddress = 0;
                        for (int i = 0; i < listValues.Count; i++)
                        {
                            AHPacketFactory packetFactory = new AHPacketFactory();
                            packetFactory.Set4222FuncParams(
                                    CommSetInfo.GetStationNo(),
                                    AccessCode,
                                    0x0601,
                                    count * 0x1000 + writeAddress);
                            
                            byte[] a = packetFactory.Pack(listValues[i], listValues[i].Length);
                            // RecvCommandPacket is given the freshly packed piece, so each piece
                            // goes through its own request/reply exchange.
                            bool value = communication.RecvCommandPacket(a, ref RecvCommandPackage, ref ErrorMessage);                            
                            if (value == false)
                            {
                                return false;
                            }
                            writeAddress+=500;
                        }
                    }
                    else
                    {//當Tag Class為None時，則跳過不寫This version is None  
                        pass = true;
                        return true;
                    }
                }
                else
                {
                    byte[] tempArray = new byte[500];
                    // Copies block number "block" of DataList, i.e. bytes 500 * block up to 500 *
                    // block + 499, which BlockOf found for this slot.
                    Array.Copy(DataList, 500 * block, tempArray, 0, 500);
                    List<byte[]> listValues = DataHandling.FragmentPacket(tempArray, 500);
                    int writeAddress = 0; ;
                    for (int i = 0; i < listValues.Count;i++ )
                    {
                        AHPacketFactory packetFactory = new AHPacketFactory();
                        packetFactory.Set4222FuncParams(
                                CommSetInfo.GetStationNo(),
                                AccessCode,
                                0x0601,
                                count * 0x1000 + writeAddress);
                        byte[] a = packetFactory.Pack(listValues[i], listValues[i].Length);
                        bool value = communication.RecvCommandPacket(a, ref RecvCommandPackage, ref ErrorMessage);
                        if (value == false)
                        {
                            return false;
                        }
                        writeAddress += 500;
                    }
                    return true;
                }


                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nTable Write Error");
                return false;
            }
        }
        /// <summary>
        /// Closes the download with a 4222 packet under 0x0003 at BeginningWord carrying no data,
        /// and accepts the result only if the reply has no error flag.
        /// </summary>
        private bool Step_Table_Write_End(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool value = Send4222(ref SendCommandPackage);
            if (value == false)
            {
                return false;
            }

            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (value == false)
            {
                return false;
            }

            byte[] recvBuf = null;
            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (value == false)
            {
                return false;
            }
            value = HandleTableCheck(ref recvBuf);
            if (!value)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A reply with bit 0x80 of byte 1 set is an error: bytes 3 and 4 form a hex code such as
        /// "0x0102", which is looked up in the Exception text table and put into ErrorMessage. A
        /// reply shorter than five bytes throws, is shown in a message box and gives false.
        /// </summary>
        private bool HandleTableCheck(ref byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string des = MultiLanguage.GetString("Exception", "error" + code);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + des;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nTable Write Error");
                return false;
            }
            
        }

        /// <summary>
        /// Builds the 4228 release packet carrying the current AccessCode, exchanges it and checks
        /// the reply's error flag.
        /// </summary>
        private bool Step_AccessCode_Release(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool value = Send4228_ReleaseAccessCode(ref SendCommandPackage);
            if (value == false)
            {
                return false;
            }

            value = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (value == false)
            {
                return false;
            }

            byte[] recvBuf = null;
            value = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (value == false)
            {
                return false;
            }

            value = HandlStep_AccessCode_Release(recvBuf);
            if (value == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds, but does not send, the 4222 packet for one slot under 0x0601 at slot * 0x1000.
        /// The payload is the slot's 500-byte block from DataList. When the file has no block for
        /// the slot, the payload is a cleared block, built only if the controller holds a nonzero
        /// code; otherwise pass is set and nothing is built.
        /// </summary>
        private bool TableWrite(ref byte[] SendCommandPackage, int count, ref bool pass)
        {
            try
            {
                // A slot with no data in the file (no block with its connection table index) gets
                // a zero block that carries only the slot index and the LRC, so the controller's
                // table entry is cleared.
                int block = DataExFileProcess.BlockOf(DataList, UpDownloadBlockCount, 500, count);
                if (block < 0)//Write Null
                {
                    if (VerifyCodeRecord[count] != 0)
                    {
                        AHPacketFactory packetFactory = new AHPacketFactory();
                        packetFactory.Set4222FuncParams(
                                CommSetInfo.GetStationNo(),
                                AccessCode,
                                0x0601,
                                count * 0x1000);
                        byte[] sendArray = new byte[500];
                        for (int i = 0; i < 500; i++)
                        {
                            sendArray[i] = 0;
                        }
                        // Only the low byte of the slot index goes into byte 1; the other bytes
                        // stay zero apart from the trailing LRC.
                        byte[] countArray = BitConverter.GetBytes(count);
                        sendArray[1] = countArray[0];
                        DataExFileProcess process = EIPBuilder.EIP.DataExFileProcess.GetInstance(TModuleInfo);
                        UInt16 LRC = process.CalculateLRC(sendArray, 498);
                        byte h = (byte)(LRC & 0x0000ffff);
                        byte h2 = (byte)((LRC >> 8) & 0x0000ffff);
                        sendArray[498] = h2;
                        sendArray[499] = h;
                        SendCommandPackage = packetFactory.Pack(sendArray, 500);
                        return true;
                    }
                    else
                    {//當Tag Class為None時，則跳過不寫This version is None  
                        pass = true;                       
                        return true;
                    }
                }
                else
                {
                    AHPacketFactory packetFactory = new AHPacketFactory();
                    packetFactory.Set4222FuncParams(
                            CommSetInfo.GetStationNo(),
                            AccessCode,
                            0x0601,
                            count * 0x1000);
                    byte[] sendArray = new byte[500];
                    Array.Copy(DataList, 500 * block, sendArray, 0, 500);
                    // Renders all 500 payload bytes as decimal text for the debug log.
                    string str = "";
                    foreach (byte a in sendArray)
                    {
                        str += " " + a;
                    }
                    MyLogger.Debug(NodeProtocol.EIP, "Step_Table_Write = " + str);
                    SendCommandPackage = packetFactory.Pack(sendArray, 500);
                    return true;
                }
                                
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nTable Write Error");
                return false;
            }
        }

        /// <summary>
        /// On a good reply, reads MaxConn big-endian 32-bit codes starting at byte 9. Each 4-byte
        /// group is reversed in place, so Buffer.BlockCopy's raw copy yields the value on a
        /// little-endian host: bytes 00 00 12 34 become 34 12 00 00 and read as 0x1234. A reply
        /// shorter than 9 + 4 * MaxConn bytes throws and returns false.
        /// </summary>
        private bool HandleStep_VerifyCode_Get(byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string des = MultiLanguage.GetString("Exception", "error" + code);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + des;
                    return false;
                }
                for (int j = 0; j < MaxConn; j++)
                {
                    Array.Reverse(recvBuf, 9 + (4 * j), 4);
                }
                VerifyCodeRecord = new uint[MaxConn];
                Buffer.BlockCopy(recvBuf, 9, VerifyCodeRecord, 0, (4 * MaxConn));                
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nCreate VerifyCodeRecord Error");
                return false;
            }
        }

        /// <summary>
        /// Appends the reply payload to ResponsePureData. The payload length is the big-endian word
        /// count in bytes 7-8 times two, so 00 FA means 250 words, i.e. 500 bytes taken from byte 9
        /// onward.
        /// </summary>
        private bool Handle_Step_Table_Read(byte[] recvBuf, ref List<byte> ResponsePureData)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string des = MultiLanguage.GetString("Exception", "error" + code);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + des;
                    return false;
                }


                this.ResponseDataByteSize = (recvBuf[7] * 256 + recvBuf[8]) * 2;                
                for (int j = 0; j < this.ResponseDataByteSize; j++)
                {
                    ResponsePureData.Add(recvBuf[9 + j]);
                }

                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nHandle_Step_Table_Read Error");
                return false;
            }
        }

        /// <summary>
        /// Byte pair 13-14 is read big-endian as MaxConn and byte pair 9-10 as the version number.
        /// For example, bytes 00 01 at 9-10 give Version "1" and 00 80 at 13-14 give MaxConn 128.
        /// The reversals change recvBuf in place.
        /// </summary>
        private bool HandleStep_VersionType_Get(byte[] recvBuf, bool isDownload)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string des = MultiLanguage.GetString("Exception", "error" + code);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + des;
                    return false;
                }
                Array.Reverse(recvBuf, 13, 2);
                MaxConn = BitConverter.ToInt16(recvBuf, 13);


                Array.Reverse(recvBuf, 9, 2);
                Version = BitConverter.ToInt16(recvBuf, 9).ToString();
                // Both branches load the project file only on download; the result of ReadIniFile
                // is not checked, so a read failure shows a message box but does not stop the
                // version step.
                if (Version == "1")
                {
                    if (isDownload)
                    {
                        ReadIniFile(DataMappingFile.Temp);
                    }                    
                }
                else
                {
                    if (isDownload)
                    {
                        ReadIniFile( DataMappingFile.NoTag);
                    }
                        
                }
                MyLogger.Debug(NodeProtocol.EIP, "Version = " + Version);
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nCreate MaxConn Error");
                return false;
            }
        }
        /// <summary>
        /// Builds, but does not send, a 4228 request with sub-function 0001 for the station and
        /// current AccessCode, with no payload.
        /// </summary>
        private bool Send4228_ReleaseAccessCode(ref byte[] SendCommandPackage)
        {
            try
            {                
                AHPacketFactory packetFactory = new AHPacketFactory();
                packetFactory.Set4228FuncParams0001(
                        CommSetInfo.GetStationNo(),
                        AccessCode);
                SendCommandPackage = packetFactory.Pack(null, 0);
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nSend 4228 Params0001 Error");
                return false;
            }
        }

        /// <summary>
        /// Builds, but does not send, the closing 4222 packet; its AccessCode must already come
        /// from Step_AccessCode_Get.
        /// </summary>
        private bool Send4222(ref byte[] SendCommandPackage)
        {
            try
            {                
                AHPacketFactory packetFactory = new AHPacketFactory();
                packetFactory.Set4222FuncParams(
                        CommSetInfo.GetStationNo(),
                        AccessCode,
                        0x0003,
                        BeginningWord);
                SendCommandPackage = packetFactory.Pack(null, 0);
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nSend 4222 Error");
                return false;
            }
        }
      

        /// <summary>
        /// After the error check, bytes 5-6 are read big-endian as a signed 16-bit value, so 00 2A
        /// gives AccessCode 42, and values with the top bit set come out negative.
        /// </summary>
        private bool HandlStep_AccessCode_Get(byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string des = MultiLanguage.GetString("Exception", "error" + code);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + des;
                    return false;
                }
                Array.Reverse(recvBuf, 5, 2);
                AccessCode = BitConverter.ToInt16(recvBuf, 5);
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nGet AccessCode Error");
                return false;
            }
        }
        /// <summary>
        /// Only checks the error flag of the release reply; nothing else is taken from it.
        /// </summary>
        private bool HandlStep_AccessCode_Release(byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string des = MultiLanguage.GetString("Exception", "error" + code);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + des;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString() + "\nGet AccessCode Release Error");
                return false;
            }
        }

        /// <summary>
        /// If a TCP connector is set, it is closed and cleared. Closing it twice is harmless
        /// because the field is nulled, and an exception during close is shown in a message box and
        /// not rethrown.
        /// </summary>
        private void CloseConnection()
        {
            if (TCPConnctor != null)
            {
                try                {
                    TCPConnctor.Close();
                    TCPConnctor = null;
                }
                catch (Exception ex)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                }                
            }
        }
    }
}
