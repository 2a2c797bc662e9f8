/*
 * Moves an I/O connection mapping table between the port's .temp project file and a controller, in
 * both directions. Download and Upload each make a fresh Communication to the port's address and
 * run a fixed chain of request and reply steps. The chain is a range confirm, an extra confirm for
 * the AS300 series id, the version and slot count, and the per-slot verify codes. Download then
 * gets an access code, writes or clears each slot, sends an end-of-write packet and releases the
 * code; Upload reads each used slot and saves the bytes. The version step sets the block layout in
 * DeLenthDefine and, for download, loads DataList and the file's verify codes, so it must run
 * before any table step. A step returns false on the first failed exchange or error reply, and the
 * caller stops there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EIPBuilder.NetworkNode;
using EIPBuilder.UpDown;
using Delta.Communication.Protocol;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.EIP;
using EIPBuilder.Utility;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

namespace EIPBuilder.UpDown.UpDownload
{
    class IOConn
    {
        /// <summary>
        /// Holds the text of the last error reply, or whatever Communication writes through its ref
        /// parameter; Download and Upload copy it into the ReturnMessage when they fail.
        /// </summary>
        private string ErrorMessage = "";
        private const ushort SERIES_AS300 = 0x3000;
        private string Version;
        /// <summary>
        /// Filled from the access code reply and put into every table write, end-of-write and
        /// release packet; Download and Upload reset it to 0 before starting.
        /// </summary>
        private int AccessCode;
        /// <summary>
        /// Mapping blocks read from the .temp file, TOTAL_LENGTH bytes each and laid back to back;
        /// only ReadIniFile sets it.
        /// </summary>
        private byte[] DataList;
        /// <summary>
        /// Byte count of the last table read reply, twice the word count the reply reports.
        /// </summary>
        private int ResponseDataByteSize;
        private const ushort MaxDataByteSize = 980;
        /// <summary>
        /// Number of connection slots; it starts at 128, but the version reply overwrites it, and
        /// the verify code arrays and slot loops use whatever value it holds when they run.
        /// </summary>
        private short MaxConn = 128;

        private ModuleInfo TModuleInfo;
        private int TPortInx;
        private int BeginningWord;
        /// <summary>
        /// Passed by ref to every CreateCommgrRecvBuf call, so its value carries from one exchange
        /// to the next.
        /// </summary>
        private ushort step;
        private int StationId;
        /// <summary>
        /// Compared with SERIES_AS300 to decide whether the second range confirm runs.
        /// </summary>
        private ushort SeriesId;
        private TcpClientConnctor TCPConnctor;
        public COMMGRLib CommgrConnector = new COMMGRLib();
        private DataExLenthDefine DeLenthDefine;
        private EIPBuilder.EIP.MainForm Main_Form;
        private Communication communication;
        private NodeInfo NodeInfo;
        private int UpDownloadBlockCount;    //PLC中Block個數
        private uint[] VerifyCodeRecord;     //PLC中記錄的VerifyCode
        private uint[] VerifyCodeFromFile;   //PC中記錄的
        /// <summary>
        /// Address of the chosen port, taken once here and given to each new Communication.
        /// </summary>
        private uint ScannerIPAddress;

        /// <summary>
        /// Only stores its arguments and prepares DeLenthDefine; nothing is sent until Download or
        /// Upload is called.
        /// </summary>
        public IOConn(ModuleInfo moduleInfo, int portInx, Form mainForm, int stationId, NodeInfo nodeeInfo)
        {
            NodeInfo = nodeeInfo;
            AccessCode = 0;
            TModuleInfo = moduleInfo;
            TPortInx = portInx;
            Main_Form = mainForm as MainForm;
            StationId = stationId;

            DeLenthDefine = new DataExLenthDefine(moduleInfo);

            // The driver type comes from the shared communication settings at construction time.
            DeLenthDefine.SetDriverType(Utility.CommSetInfo.GetDriverType());

            ScannerIPAddress = moduleInfo.PortList[portInx].IPAddr;
        }

        public bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            // Same path ReadIniFile reads: project folder, then the CPU module's CreateTime
            // folder, then the module CreateTime with "_P" and the port index, so port 1 ends in
            // "_P1.temp".
            string filePath = Utility.ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
            RtuIOConn RtuioConn = new RtuIOConn(TModuleInfo, filePath, true);

            // State left by an earlier transfer on this instance is cleared before the new
            // Communication is made.
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            message = new ReturnMessage();
            BeginningWord = 0;
            
            communication = new Communication(TModuleInfo, ScannerIPAddress);

            // DownloadStep closes the connection itself only on success, so the failure branch
            // closes it here.
            bool result = DownloadStep();
            if (!result)
            {
                CloseConnection();
                message.ErrorMessage = ErrorMessage;
                return false;
            }
            message.ErrorMessage = "";
            return true;
        }

        private bool ReadIniFile(DataMappingFile file)
        {
            try
            {
                string DataExchangeFile = "";
                DataExchangeFile = Utility.ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";

                // Start by assuming the tagged layout, so TOTAL_LENGTH gives the tagged block size
                // used to test the file below.
                DeLenthDefine.UseTag(TModuleInfo);

                Delta.IO.IniHelper iniio = new Delta.IO.IniHelper(DataExchangeFile);   //載入檔案讀取路徑
                // Room for 150 blocks; ReadMultiKey returns how many bytes it actually filled.
                byte[] readRecord = new byte[DeLenthDefine.TOTAL_LENGTH * 150];
                int readByteLength = iniio.ReadMultiKey("IO_CONN", "MAP_DATA", ref readRecord);

                // A byte count that divides evenly by the tagged block size is taken as tagged
                // data. Example: if TOTAL_LENGTH were 200, 600 bytes would pass as 3 blocks, while
                // 610 would go to the else branch.
                if (readByteLength % DeLenthDefine.TOTAL_LENGTH == 0)
                {
                    // A NoTag request whose data already matches the tagged size is rewritten in
                    // place by RestoreDataMapping.
                    if (file == DataMappingFile.NoTag)
                    {
                        //無tag的檔，修復成有tag的
                        RestoreDataMapping(DataExchangeFile, iniio);
                    }
                }
                else if (file == DataMappingFile.NoTag)
                {
                    // A NoTag request with a length that does not fit switches DeLenthDefine to
                    // the untagged layout and reads the key again with a buffer sized for it; a
                    // Temp request keeps the tagged layout whatever the length.
                    DeLenthDefine.NoUseTag(TModuleInfo);
                    readRecord = new byte[DeLenthDefine.TOTAL_LENGTH * 150];
                    readByteLength = iniio.ReadMultiKey("IO_CONN", "MAP_DATA", ref readRecord);
                }

                // Only the filled part of the buffer is kept, so DataList.Length equals the byte
                // count read.
                DataList = new byte[readByteLength];
                Array.Copy(readRecord, 0, DataList, 0, readByteLength);
                // Integer division, so a trailing partial block is not counted.
                UpDownloadBlockCount = (readByteLength / DeLenthDefine.TOTAL_LENGTH);

                //ip >> modbus
                string filePath = Utility.ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                string[] Item1 = new string[MaxConn];  //IP or ModbusId
                string[] Item2 = new string[MaxConn];  //Num or Port
                // Sized by MaxConn, which the version reply has already set when this runs from
                // HandleStep_VersionType_Get; Step_Table_Write compares it slot by slot with
                // VerifyCodeRecord.
                VerifyCodeFromFile = new uint[MaxConn];

                for(int index=0; index<MaxConn; index++)
                    VerifyCodeFromFile[index] = 0;

                DataExFileProcess mDataExFileProcess = DataExFileProcess.GetInstance(TModuleInfo);
                mDataExFileProcess.ReadFileToGetVerify(mDataExFileProcess, filePath, ref VerifyCodeFromFile, ref Item1, ref Item2, TModuleInfo, Version);

                return true;
            }
            catch (System.Exception ex)
            {
                // The exception text is shown and false returned; ErrorMessage is left as it was.
                XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        private void RestoreDataMapping(string fileName, Delta.IO.IniHelper ini)
        {
            // The stored data is unpacked as version "1", the tagged layout.
            string version = "1";

            DataExFileProcess process = DataExFileProcess.GetInstance(TModuleInfo);
            process.deLenthDefine.UseTag(TModuleInfo);
            // Reads the key again with the block size from the shared DataExFileProcess instance's
            // own length definition, set to tagged, rather than this class's DeLenthDefine.
            byte[] readRecord = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];
            int readByteLength = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref readRecord);

            // Integer division, so a partial trailing block is dropped before unpacking.
            int blockCount = readByteLength / process.deLenthDefine.TOTAL_LENGTH;
            DataExFwPacket[] saveItem = new DataExFwPacket[blockCount];

            process.Unpack(readRecord, readByteLength, blockCount, ref saveItem, TModuleInfo, version);
            
            // 重新修補檔案，將tag寫入
            byte[] FiftyTwoZeroByte = new byte[12];
            for (int index = 0; index < FiftyTwoZeroByte.Length; index++)
            {
                FiftyTwoZeroByte[index] = 0;
            }
            
            // Every packet gets the same zeroed 12-byte array as its reserved field before
            // repacking.
            for (int index = 0; index < saveItem.Length; index++)
            {
                saveItem[index].reserved = FiftyTwoZeroByte;
            }

            // Repacking recomputes each block's verify code and LRC, so the rewritten file carries
            // checks that match the new contents.
            SaveBackToDataExFile(blockCount, fileName, saveItem, TModuleInfo, process, version, ini);
        }

        private void SaveBackToDataExFile(int blockCount, string fileName, DataExFwPacket[] saveItem, ModuleInfo TModuleInfo, DataExFileProcess process, string version, Delta.IO.IniHelper ini)
        {
            // With no blocks the key is written with no data.
            if (blockCount != 0)
            {
                byte[] Save_byte = new byte[process.deLenthDefine.TOTAL_LENGTH * blockCount];
                byte[][] packRecord = new byte[blockCount][];

                for (int i = 0; i < blockCount; i++)
                {
                    packRecord[i] = process.Pack(saveItem[i], TModuleInfo);

                    /* CRC Calculate*/
                    UInt32 VarifyCodeCRCCalResult = process.CalculateVerifyCode(packRecord[i], (process.deLenthDefine.TOTAL_LENGTH - 2));
                    // BitConverter follows machine byte order; on a little-endian machine the loop
                    // below puts the CRC into bytes 2 to 5 most significant byte first. Example:
                    // 0x11223344 comes out here as 44 33 22 11 and lands in the block as 11 22 33
                    // 44.
                    byte[] BytesArray = BitConverter.GetBytes(VarifyCodeCRCCalResult);

                    for (int index = 0; index <= 3; index++)
                    {
                        packRecord[i][2 + index] = BytesArray[3 - index];
                    }

                    /* LRC calculate */
                    UInt16 LRC_verify = process.CalculateLRC(packRecord[i], process.deLenthDefine.TOTAL_LENGTH - 2);
                    // The LRC is computed after the CRC is placed, so it covers those four bytes;
                    // doing the two steps in the other order would give a different LRC.
                    byte varify1 = (byte)(LRC_verify & 0xff);
                    byte varify2 = (byte)((LRC_verify >> 8) & 0xff);

                    // High byte first: an LRC of 0x1A2B is stored as 0x1A then 0x2B in the last
                    // two bytes.
                    packRecord[i][process.deLenthDefine.TOTAL_LENGTH - 2] = varify2;
                    packRecord[i][process.deLenthDefine.TOTAL_LENGTH - 1] = varify1;

                    for (int j = 0; j < process.deLenthDefine.TOTAL_LENGTH; j++)
                    {
                        Save_byte[process.deLenthDefine.TOTAL_LENGTH * i + j] = packRecord[i][j];
                    }
                }

                // All blocks are written as one key of blockCount times TOTAL_LENGTH bytes,
                // replacing the old mapping.
                ini.WriteMultiKey("IO_CONN", "MAP_DATA", Save_byte, process.deLenthDefine.TOTAL_LENGTH * blockCount);
                return;
            }
            ini.WriteMultiKey("IO_CONN", "MAP_DATA", null, 0);
        }

        private bool DownloadStep() 
        {
            bool result;
            bool isDownload = true;
            byte[] SendCommandPackage=null;
            byte[] RecvCommandPackage=null;

            // Each step takes SendCommandPackage by ref and leaves its last built packet there;
            // RecvCommandPackage is passed by value, so every step starts from null here and works
            // only on its own reply.
            result = Write_Step_Range_Confirm(ref SendCommandPackage, RecvCommandPackage);
            if (!result) return false;

            // The extra range exchange runs only for the AS300 series id.
            if (SeriesId == SERIES_AS300)
            {
                result = Step_Range_Confirm2(ref SendCommandPackage, RecvCommandPackage);
                if (!result) return false;
            }

            // Must come before the verify code and table steps: it sets MaxConn, the block layout
            // and, for download, DataList and VerifyCodeFromFile.
            result = Step_VersionType_Get(ref SendCommandPackage, RecvCommandPackage, isDownload);
            if (!result) return false;
            result = Step_VerifyCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!result) return false;

            // The access code is requested only now; every packet from here through the release
            // carries it.
            result = Step_AccessCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!result) return false;

            // DataList stays null when the version step did not load the file. Table writes are
            // attempted only if the controller reports at
            // least one used slot; otherwise the access code is released straight away.
            if (DataList == null)
            {
                int i = 0;
                // Stops at the first slot with a nonzero controller verify code; reaching MaxConn
                // means the controller reports every slot empty.
                while (i < MaxConn)
                {
                    if (VerifyCodeRecord[i] != 0)
                        break;
                    i++;
                }

                if (i == MaxConn)
                {
                    // No slot needs writing or clearing, so the access code is released here.
                    result = Step_AccessCode_Release(ref SendCommandPackage, RecvCommandPackage);
                    if (!result) return false;
                }
                else
                {
                    result = Step_Table_Write(ref SendCommandPackage, RecvCommandPackage);
                    if (!result) return ReleaseAfterWriteError(ref SendCommandPackage, RecvCommandPackage);
                }
            }
            else
            {
                result = Step_Table_Write(ref SendCommandPackage, RecvCommandPackage);
                if (!result) return ReleaseAfterWriteError(ref SendCommandPackage, RecvCommandPackage);
            }


            // Marks the end of the table writes; a failure here still gives the access code back.
            result = Step_Table_Write_End(ref SendCommandPackage,RecvCommandPackage);
            if (!result) return ReleaseAfterWriteError(ref SendCommandPackage, RecvCommandPackage);


            // A failed release returns false with no second attempt.
            result = Step_AccessCode_Release(ref SendCommandPackage, RecvCommandPackage);
            if (!result) return false;

            CloseConnection();
            return true;
        }

        public bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            BeginningWord = 0;

            // Each upload gets a fresh Communication to the port's address.
            communication = new Communication(TModuleInfo, ScannerIPAddress);

            message = new ReturnMessage();
            List<byte> ResponsePureData = new List<byte>();
            // Collects the blocks of every used slot, in slot order.
            bool result = UploadStep(ref ResponsePureData);
            if (!result)
            {
                message.ErrorMessage = ErrorMessage;
                CloseConnection();
                return false;
            }

            //資料夾路徑
            string directoryPath = Utility.ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime;
            //判斷資料夾是否存在
            if (!System.IO.Directory.Exists(directoryPath))
                //創建資料夾
                System.IO.Directory.CreateDirectory(directoryPath);

            //檔案路徑
            string savedFilePath = directoryPath + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
            // The uploaded bytes are written unchanged, in the layout the controller's version
            // chose, to the same path Download reads.
            Delta.IO.IniHelper ini = new Delta.IO.IniHelper(savedFilePath);
            ini.WriteMultiKey("IO_CONN", "MAP_DATA", ResponsePureData.ToArray(), ResponsePureData.Count);
            
            // The form gets the version along with the module, port and station; if it returns
            // false the upload is reported as cancelled, though the file is already written by
            // then.
            if (!Main_Form.UpdateAfterUploadTable_CPU(TModuleInfo, TPortInx, StationId, Version))
            {
                message.ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "UPLOAD_CANCEL");
                return false;
            }
            return true;
        }

        private bool UploadStep(ref List<byte> ResponsePureData)
        {
            bool result;
            // With isDownload false the version step only sets the layout and does not load the
            // file.
            bool isDownload = false;
            byte[] SendCommandPackage = null;
            byte[] RecvCommandPackage =null;

            result = Write_Step_Range_Confirm(ref SendCommandPackage, RecvCommandPackage);
            if (!result) return false;

            if (SeriesId == SERIES_AS300)
            {
                result = Step_Range_Confirm2(ref SendCommandPackage, RecvCommandPackage);
                if (!result) return false;
            }

            result = Step_VersionType_Get(ref SendCommandPackage, RecvCommandPackage, isDownload);
            if (!result) return false;
            result = Step_VerifyCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!result) return false;
            // Reads only slots with a nonzero verify code, so the verify code step must run first.
            result = Step_Table_Read(ref SendCommandPackage, RecvCommandPackage, ref ResponsePureData);
            if (!result) return false;

            CloseConnection();

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;


            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            return true;
        }

        private bool Write_Step_Range_Confirm(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            // Builds the 4229 request and hands it to RecvCommandPacket for the reply;
            // CreateCommgrRecvBuf turns that reply into tRecvBuf, which Communication then checks.
            // Every step below follows this pattern of building a packet, exchanging it, unpacking
            // the reply and handling it.
            bool result = communication.Send4229(ref SendCommandPackage);
            if (!result) return false;

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;

            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            result = communication.HandleStep_Range_Confirm(ref tRecvBuf, ref ErrorMessage, ref step, true);
            if (!result) return false;

            return true;
        }

        private bool Step_Range_Confirm2(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            // The reply is only unpacked; none of its content is checked.
            bool result = communication.Send4221(0xffff, 0x100, 1, ref SendCommandPackage);
            if (!result) return false;

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;

            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            return true;
        }

        private bool Step_VersionType_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage, bool isDownload)
        {
            // Requests 0x600 with a length of 4; the handler reads the version from reply bytes 9
            // and 10 and the slot count from bytes 13 and 14.
            bool result = communication.Send4221(0x600, 0, 4, ref SendCommandPackage);
            if (!result) return false;

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;

            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            result = HandleStep_VersionType_Get(tRecvBuf, isDownload);
            if (!result) return false;

            return true;
        }

        private bool Step_VerifyCode_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            // The length is MaxConn * 2 because the handler reads 4 bytes per slot, two 16-bit
            // words; with 128 slots that is 256 words, or 512 bytes.
            bool result = communication.Send4221(0x610, 0, MaxConn * 2, ref SendCommandPackage);
            if (!result) return false;

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;

            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            result = HandleStep_VerifyCode_Get(tRecvBuf);
            if (!result) return false;

            return true;
        }

        private bool Step_Table_Read(ref byte[] SendCommandPackage, byte[] RecvCommandPackage, ref List<byte> ResponsePureData)
        {
            bool result;
            for (int count = 0; count < MaxConn; count++)
            {
                // Slots the controller reports as unused, with verify code 0, are skipped and
                // leave no gap in the result.
                if (VerifyCodeRecord[count] != 0)
                {
                    if (EIPCommon.IsAS300Series(TModuleInfo.DeltaModuleId))
                    {
                        Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "**********Upload Read Start**********");
                        Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "Step_Table_Read DeLenthDefine.TOTAL_LENGTH / 2 = " + (DeLenthDefine.TOTAL_LENGTH / 2));
                        int recvIndex = 0;
                        int actualGetCount = 0;
                        // An AS300 reply is limited to AS300_MAX_TOTAL_LENGTH bytes, so a block is
                        // read in pieces. Example: if TOTAL_LENGTH were 500 and the limit 200,
                        // three requests ask for 200, 200 and 100 bytes at offsets 0, 200 and 400
                        // from the slot base.
                        int noGetCount = DeLenthDefine.TOTAL_LENGTH;
                        int totalGetCount = 0;
                        while (noGetCount > 0)
                        {
                            if (noGetCount > DeLenthDefine.AS300_MAX_TOTAL_LENGTH)
                            {
                                actualGetCount = DeLenthDefine.AS300_MAX_TOTAL_LENGTH;
                            }
                            else
                            {
                                actualGetCount = noGetCount;
                            }
                            Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "actualGetCount / 2 = " + (actualGetCount / 2));
                            Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "BeginAddr = " + (count * 0x1000) + recvIndex);
                            // Each slot's block starts at count * 0x1000, so slot 3 starts at
                            // 0x3000; the length is sent as half the byte count.
                            result = communication.Send4221(0x601, count * 0x1000 + recvIndex , actualGetCount / 2, ref SendCommandPackage);
                            if (!result) return false;

                            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (!result) return false;

                            byte[] tRecvBuf1 = null;
                            result = communication.CreateCommgrRecvBuf(ref tRecvBuf1, RecvCommandPackage, ref ErrorMessage, ref step);
                            if (!result) return false;

                            // Each piece is gathered in its own list and then appended, so the
                            // pieces stay in request order.
                            List<byte> temp = new List<byte>();
                            result = Handle_Step_Table_Read(tRecvBuf1, ref temp);
                            if (!result) return false;

                            Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "temp length = " + temp.Count);
                            foreach (byte tempByte in temp)
                            {
                                ResponsePureData.Add(tempByte);
                            }

                            recvIndex += actualGetCount;
                            noGetCount -= actualGetCount;
                            totalGetCount += actualGetCount;
                        }
                        Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "**********Upload Read End**********");
                    }
                    else
                    {
                        // Other series read the whole block in one request at the slot base.
                        result = communication.Send4221(0x601, count * 0x1000, DeLenthDefine.TOTAL_LENGTH / 2, ref SendCommandPackage);
                        if (!result) return false;

                        result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                        if (!result) return false;

                        byte[] tRecvBuf1 = null;
                        result = communication.CreateCommgrRecvBuf(ref tRecvBuf1, RecvCommandPackage, ref ErrorMessage, ref step);
                        if (!result) return false;

                        result = Handle_Step_Table_Read(tRecvBuf1, ref ResponsePureData);
                        if (!result) return false;
                    }
                }
            }

            return true;
        }

        private bool Step_AccessCode_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            // Builds the 4228 request; the handler keeps the code the controller returns in
            // AccessCode.
            bool result = communication.Send4228(ref SendCommandPackage);
            if (!result) return false;

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;

            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            result = HandlStep_AccessCode_Get(tRecvBuf);
            if (!result) return false;

            return true;
        }

        private bool Step_Table_Write(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            for (int count = 0; count < MaxConn; count++)
            {
                // In monitor mode only slots whose controller verify code differs from the file's
                // are sent; otherwise every slot is offered for writing.
                if (Utility.ProjectInfo.IsMonitor)
                {
                    if (VerifyCodeRecord[count] != VerifyCodeFromFile[count])
                    {
                        bool pass = false;
                        // TableWrite either builds a packet in SendCommandPackage or sets pass
                        // when the slot has nothing to send and nothing to clear.
                        bool result = TableWrite(ref SendCommandPackage, count, ref pass);
                        if (!result) return false;

                        // With pass set no new packet was built, so SendCommandPackage still holds
                        // the previous one and must not be exchanged again.
                        if (pass == false)
                        {
                            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (!result) return false;

                            byte[] tRecvBuf = null;
                            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                            if (!result) return false;

                            result = HandleTableCheck(ref tRecvBuf);
                            if (!result) return false;

                        }
                    }
                }
                else
                {
                    bool pass = false;
                    bool result;
                    // AS300 modules get fragmented writes that exchange their own packets inside
                    // SeparateIntoFewPacket, so nothing more is exchanged here for them.
                    if (EIPCommon.IsAS300Series(TModuleInfo.DeltaModuleId))
                    {
                        result = SeparateIntoFewPacket(SendCommandPackage, ref RecvCommandPackage, count, ref pass);
                        if (!result) return false;
                        if (pass == true) continue;
                    }
                    else
                    {
                        result = TableWrite(ref SendCommandPackage, count, ref pass);
                        if (!result) return false;

                        if (pass == false)
                        {
                            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (!result) return false;

                            byte[] tRecvBuf = null;
                            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                            if (!result) return false;

                            result = HandleTableCheck(ref tRecvBuf);
                            if (!result) return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool SeparateIntoFewPacket(byte[] SendCommandPackage, ref byte[] RecvCommandPackage,int count, ref bool pass)
        {
            try
            {
                // The file holds no block for the slot, but the controller uses it, so a zeroed
                // block is sent in its place to clear it.
                int block = DataExFileProcess.BlockOf(DataList, UpDownloadBlockCount, DeLenthDefine.TOTAL_LENGTH, count);
                // A negative block means DataList has no block for slot count; otherwise the
                // file's block for the slot is found at that index.
                if (block < 0)
                {
                    if (VerifyCodeRecord[count] != 0)
                    {
                        byte[] temp = new byte[DeLenthDefine.TOTAL_LENGTH];
                        for (int index = 0; index < DeLenthDefine.TOTAL_LENGTH; index++)
                            temp[index] = 0;

                        byte[] countBytes = BitConverter.GetBytes(count);
                        // Only the low byte of the slot index goes into byte 1; slot 5 gives 05
                        // there, and every other byte except the LRC stays 0.
                        temp[1] = countBytes[0];

                        /* LRC calculate */
                        DataExFileProcess m_DataExFileProcess = DataExFileProcess.GetInstance(TModuleInfo);
                        UInt16 LRC_verify = m_DataExFileProcess.CalculateLRC(temp, (DeLenthDefine.TOTAL_LENGTH - 2));
                        byte varify1 = (byte)(LRC_verify & 0xff);
                        byte varify2 = (byte)((LRC_verify >> 8) & 0xff);
                        temp[(DeLenthDefine.TOTAL_LENGTH - 2)] = varify2;
                        temp[(DeLenthDefine.TOTAL_LENGTH - 1)] = varify1;

                        // FragmentPacket splits the block by AS300_MAX_TOTAL_LENGTH, and offset
                        // grows by that amount after each piece, so the pieces go to consecutive
                        // offsets from the slot base.
                        List<byte[]> packstemp = Utility.DataHandling.FragmentPacket(temp, DeLenthDefine.AS300_MAX_TOTAL_LENGTH);
                        int offset = 0;
                        for (int piece = 0; piece < packstemp.Count; piece++)
                        {
                            AHPacketFactory mAHPacketFactory = new AHPacketFactory();
                            // Each piece is a 4222 write that carries the access code and is aimed
                            // at count * 0x1000 plus the piece's offset; its reply is checked
                            // before the next piece goes out.
                            mAHPacketFactory.Set4222FuncParams(Utility.CommSetInfo.GetStationNo(), AccessCode, 0x601, count * 0x1000 + offset);
                            byte[] packet = mAHPacketFactory.Pack(packstemp[piece], packstemp[piece].Length);
                            bool result;
                            result = communication.RecvCommandPacket(packet, ref RecvCommandPackage, ref ErrorMessage);
                            if (!result) return false;

                            byte[] tRecvBuf = null;
                            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                            if (!result) return false;

                            result = HandleTableCheck(ref tRecvBuf);
                            if (!result) return false;

                            offset += DeLenthDefine.AS300_MAX_TOTAL_LENGTH;
                        }

                    }
                    else
                    {
                        // The slot is empty on both sides, so pass tells Step_Table_Write to move
                        // on.
                        pass = true;
                        return true;
                    }
                }
                else
                {
                    // The file's block for this slot is copied out and written in pieces the same
                    // way.
                    byte[] temp = new byte[DeLenthDefine.TOTAL_LENGTH];
                    Array.Copy(DataList, DeLenthDefine.TOTAL_LENGTH * block, temp, 0, DeLenthDefine.TOTAL_LENGTH);
                    List<byte[]> packstemp = Utility.DataHandling.FragmentPacket(temp, DeLenthDefine.AS300_MAX_TOTAL_LENGTH);
                    int offset = 0;
                    for (int piece = 0; piece < packstemp.Count; piece++)
                    {
                        AHPacketFactory mAHPacketFactory = new AHPacketFactory();
                        mAHPacketFactory.Set4222FuncParams(Utility.CommSetInfo.GetStationNo(), AccessCode, 0x601, count * 0x1000 + offset);
                        byte[] packet = mAHPacketFactory.Pack(packstemp[piece], packstemp[piece].Length);
                        bool result;
                        result = communication.RecvCommandPacket(packet, ref RecvCommandPackage, ref ErrorMessage);
                        if (!result) return false;

                        byte[] tRecvBuf = null;
                        result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
                        if (!result) return false;

                        result = HandleTableCheck(ref tRecvBuf);
                        if (!result) return false;

                        offset += DeLenthDefine.AS300_MAX_TOTAL_LENGTH;
                    }
                    return true;
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception is shown with its text and turned into a failed write.
                XtraMessageBox.Show(e.ToString() + "\nTable Write Error");
                return false;
            }
        }

        private bool Step_Table_Write_End(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {   
            // The end packet carries the same access code, and its reply goes through the same
            // error check as the writes.
            bool result = Send4222(ref SendCommandPackage);
            if (!result) return false;

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;

            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            result = HandleTableCheck(ref tRecvBuf);
            if (!result) return false;
            return true;
        }

        private bool HandleTableCheck(ref byte[] recvBuf)
        {
            try
            {
                // Bit 7 of reply byte 1 marks an error reply; bytes 3 and 4 then give the code,
                // which is looked up in the language resources. Example: bytes 0x12 and 0x34 give
                // "0x1234" and the key "error0x1234".
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string error_code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string errorString = Resource.Resx.MultiLanguage.GetString("Exception", "error" + error_code);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + error_code + " " + errorString;
                    return false;
                }
                else
                    return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nTable Write Error");
                return false;
            }
        }

        /// <summary>
        /// A failed table write still gives the access code back, so the controller is not left
        /// locked; the write's error message is kept.
        /// </summary>
        private bool ReleaseAfterWriteError(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            // Step_AccessCode_Release may overwrite ErrorMessage, so the write error is saved and
            // put back.
            string error = ErrorMessage;
            Step_AccessCode_Release(ref SendCommandPackage, RecvCommandPackage);
            ErrorMessage = error;
            return false;
        }

        private bool Step_AccessCode_Release(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            // Builds the release packet for the current AccessCode; its reply gets the usual error
            // bit check.
            bool result = Send4228_ReleaseAccessCode(ref SendCommandPackage);
            if (!result) return false;

            result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!result) return false;

            byte[] tRecvBuf = null;
            result = communication.CreateCommgrRecvBuf(ref tRecvBuf, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!result) return false;

            result = HandlStep_AccessCode_Release(tRecvBuf);
            if (!result) return false;

            return true;
        }

        private bool TableWrite(ref byte[] SendCommandPackage, int count, ref bool pass)
        {
            try
            {
                // Same choice as SeparateIntoFewPacket, but the whole block goes into one packet
                // and the caller does the exchange.
                int block = DataExFileProcess.BlockOf(DataList, UpDownloadBlockCount, DeLenthDefine.TOTAL_LENGTH, count);
                if (block < 0)
                {
                    if (VerifyCodeRecord[count] != 0)
                    {
                        AHPacketFactory mAHPacketFactory = new AHPacketFactory();
                        // A 4222 write with the access code, aimed at the slot base count *
                        // 0x1000.
                        mAHPacketFactory.Set4222FuncParams(Utility.CommSetInfo.GetStationNo(), AccessCode, 0x601, count * 0x1000);
                        byte[] temp = new byte[DeLenthDefine.TOTAL_LENGTH];
                        for (int index = 0; index < DeLenthDefine.TOTAL_LENGTH; index++)
                            temp[index] = 0;

                        byte[] countBytes = BitConverter.GetBytes(count);
                        // As in the fragmented path, byte 1 holds the low byte of the slot index
                        // and the LRC fills the last two bytes, high byte first.
                        temp[1] = countBytes[0];

                        /* LRC calculate */
                        DataExFileProcess m_DataExFileProcess = DataExFileProcess.GetInstance(TModuleInfo);
                        UInt16 LRC_verify = m_DataExFileProcess.CalculateLRC(temp, (DeLenthDefine.TOTAL_LENGTH - 2));
                        byte varify1 = (byte)(LRC_verify & 0xff);
                        byte varify2 = (byte)((LRC_verify >> 8) & 0xff);
                        temp[(DeLenthDefine.TOTAL_LENGTH - 2)] = varify2;
                        temp[(DeLenthDefine.TOTAL_LENGTH - 1)] = varify1;

                        SendCommandPackage = mAHPacketFactory.Pack(temp, DeLenthDefine.TOTAL_LENGTH);

                        return true;
                    }
                    else
                    {
                        // Nothing to send; control falls through and returns true with pass set.
                        pass = true;
                    }
                }
                else
                {
                    AHPacketFactory mAHPacketFactory = new AHPacketFactory();
                    mAHPacketFactory.Set4222FuncParams(Utility.CommSetInfo.GetStationNo(), AccessCode, 0x601, count * 0x1000);
                    byte[] temp = new byte[DeLenthDefine.TOTAL_LENGTH];
                    // Reads the slot's block from DataList, the one whose connection table index
                    // is count.
                    Array.Copy(DataList, DeLenthDefine.TOTAL_LENGTH * block, temp, 0, DeLenthDefine.TOTAL_LENGTH);
                    // The block's bytes are logged as space-separated decimal values before
                    // packing.
                    string bytesText = "";
                    foreach (byte b in temp)
                    {
                        bytesText = bytesText + " " + b.ToString();
                    }
                    Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "Step_Table_Write = "+bytesText);           
                    SendCommandPackage = mAHPacketFactory.Pack(temp, DeLenthDefine.TOTAL_LENGTH);
                    return true;
                }
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nTable Write Error");
                return false;
            }
        }

        private bool HandleStep_VerifyCode_Get(byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string error_code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string errorString = Resource.Resx.MultiLanguage.GetString("Exception", "error" + error_code);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + error_code + " " + errorString;
                    return false;
                }
                else
                {
                    // Reply data starts at byte 9, 4 bytes per slot, most significant byte first;
                    // reversing each group lets the raw BlockCopy give the right uint on a
                    // little-endian machine. Example: 00 00 01 02 becomes 02 01 00 00 and reads as
                    // 258.
                    for (int index = 0; index < MaxConn; index++)
                    {
                        Array.Reverse(recvBuf, 9 + 4 * index, 4);
                    }
                    // A new array is made on every call, so codes from an earlier transfer do not
                    // remain.
                    VerifyCodeRecord = new uint[MaxConn];
                    Buffer.BlockCopy(recvBuf, 9, this.VerifyCodeRecord, 0, 4 * MaxConn);
                }
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nCreate VerifyCodeRecord Error");
                return false;
            }
        }

        private bool Handle_Step_Table_Read(byte[] recvBuf, ref List<byte> ResponsePureData)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string error_code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string errorString = Resource.Resx.MultiLanguage.GetString("Exception", "error" + error_code);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + error_code + " " + errorString;
                    return false;
                }
                else
                {
                    // Bytes 7 and 8 give a big-endian word count, and the data bytes follow from
                    // byte 9. Example: 0x00 0x40 means 64 words, so 128 bytes are appended.
                    ResponseDataByteSize = (recvBuf[7] * 0x100 + recvBuf[8]) * 2;
                    for (int i = 0; i < ResponseDataByteSize; i++)
                    {
                        ResponsePureData.Add(recvBuf[9 + i]);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nHandle_Step_Table_Read Error");
                return false;
            }
        }

        private bool HandleStep_VersionType_Get(byte[] recvBuf, bool isDownload)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string error_code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string errorString = Resource.Resx.MultiLanguage.GetString("Exception", "error" + error_code);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + error_code + " " + errorString;
                    return false;
                }
                else
                {
                    // Both fields are big-endian 16-bit values, reversed in place before
                    // BitConverter reads them. Example: bytes 0x00 0x80 at 13 give a MaxConn of
                    // 128.
                    Array.Reverse(recvBuf, 13, 2);
                    MaxConn = BitConverter.ToInt16(recvBuf, 13);

                    Array.Reverse(recvBuf, 9, 2);
                    this.Version = BitConverter.ToInt16(recvBuf, 9).ToString();
                    // Version "1" uses the tagged block layout and any other value the untagged
                    // one; a download loads the mapping file in that layout, while an upload only
                    // sets the layout.
                    if (this.Version == "1")
                    {
                        if (isDownload) { if (!ReadIniFile(DataMappingFile.Temp)) return false; }
                        else DeLenthDefine.UseTag(TModuleInfo);
                    }
                    else
                    {
                        if (isDownload) { if (!ReadIniFile(DataMappingFile.NoTag)) return false; }
                        else DeLenthDefine.NoUseTag(TModuleInfo);
                    }

                    Utility.MyLogger.Debug(Utility.NodeProtocol.EIP, "Version = " + Version);
                }
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nCreate MaxConn Error");
                return false;
            }
        }

        private bool Send4228_ReleaseAccessCode(ref byte[] SendCommandPackage)
        {
            try
            {
                AHPacketFactory mAHPacketFactory = new AHPacketFactory();
                // The packet carries only the station number and access code, with no payload.
                mAHPacketFactory.Set4228FuncParams0001(Utility.CommSetInfo.GetStationNo(), AccessCode);
                SendCommandPackage = mAHPacketFactory.Pack(null, 0);
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nSend 4228 Params0001 Error");
                return false;
            }
        }

        private bool Send4222(ref byte[] SendCommandPackage)
        {
            try
            {
                AHPacketFactory mAHPacketFactory = new AHPacketFactory();
                // BeginningWord is set only to 0, by Download and Upload, and nowhere else in this
                // class, so the end packet always targets 0.
                mAHPacketFactory.Set4222FuncParams(Utility.CommSetInfo.GetStationNo(), AccessCode, 3, BeginningWord);
                SendCommandPackage = mAHPacketFactory.Pack(null, 0);
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nSend 4222 Error");
                return false;
            }
        }

        private bool HandlStep_AccessCode_Get(byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string error_code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string errorString = Resource.Resx.MultiLanguage.GetString("Exception", "error" + error_code);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + error_code + " " + errorString;
                    return false;
                }
                // The code is a big-endian 16-bit value at reply bytes 5 and 6; for example 0x01
                // 0x02 gives 258.
                Array.Reverse(recvBuf, 5, 2);
                AccessCode = BitConverter.ToInt16(recvBuf, 5);
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nGet AccessCode Error");
                return false;
            }
        }

        private bool HandlStep_AccessCode_Release(byte[] recvBuf)
        {
            try
            {
                // Same error test as the other handlers; a success reply has nothing more to read.
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string error_code = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string errorString = Resource.Resx.MultiLanguage.GetString("Exception", "error" + error_code);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + error_code + " " + errorString;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "\nGet AccessCode Release Error");
                return false;
            }
        }

        private void CloseConnection()
        {
            // Does nothing when no connector is set; clearing it after closing makes a second call
            // do nothing, and an exception from Close is shown rather than thrown.
            if (TCPConnctor != null)
            {
                try
                {
                    TCPConnctor.Close();
                    TCPConnctor = null;
                }
                catch (Exception e)
                {
                    XtraMessageBox.Show(e.ToString());
                }
            }
        }
    }
}
