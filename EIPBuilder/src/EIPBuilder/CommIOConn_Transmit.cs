/*
 * Moves a module port's I/O connection mapping table between the project files and a rack module,
 * in both directions, over a socket to a connector process on the local machine. Download and
 * Upload reset the shared step and index fields, then call a recursive driver, WriteIOConn or
 * ReadIOConn. The driver asks a GetNextCommandPackage method for the next request, sends it, and
 * passes the reply to a matching HandleRecvCommandPackage method. Both directions confirm the rack
 * and module ID, read the version and connection count, and read one verify code per connection
 * index before transferring one table record per index. The reply handlers fill MaxConn, Version,
 * VerifyCodeRecord and the record layout, which the later request builders depend on, so the steps
 * must run in that order on one instance. A failure stores localized text in MErrorMessage and
 * closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Delta.IO;
using Delta.Communication.Protocol;
using EIPBuilder.NetworkNode;
using EIPBuilder.Rtu;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;
using Resource.Resx;
using DevExpress.Data;
using System.IO;
using EIPBuilder.EIP;
using Delta.Communication.Function;
namespace EIPBuilder
{
    /// <summary>
    /// Keeps all per-run state in fields, so an instance runs one Download or Upload at a time, and
    /// each public call re-initializes the counters it uses.
    /// </summary>
    class CommIOConn_Transmit
    {
        /// <summary>
        /// Step values held in CurrentStep. Both GetNextCommandPackage methods advance them as
        /// First, Range_Confirm, VersionType_Get, VerifyCode_Get, then Table_Write or Table_Read,
        /// which is not their numeric order.
        /// </summary>
        private const ushort Step_First = 0;
        private const ushort Step_Range_Confirm = 1;
        private const ushort Step_Table_Write = 3;
        private const ushort Step_Table_Read = 4;
        private const ushort Step_VerifyCode_Get = 5;
        private const ushort Step_VersionType_Get = 6;

        private const ushort RW_IO_End = 0;
        private const ushort RW_IO_Pass = 1;
        private const ushort RW_IO_ToDo = 2;
        private const ushort MaxDataByteSize = 980; //給遠程機箱模塊比一次讀取還要多的長度，以防回應的資料過來時，以AH500的IO Conn_position 計算基準點，剛好是前一個Slot的資料
        private string Version;
        /// <summary>
        /// Starts at 128 but is replaced by the count in the VersionType_Get reply. That count then
        /// sizes the verify-code request, VerifyCodeRecord and the table loop.
        /// </summary>
        private short MaxConn = 128;
        private int MaxDataWordSize = 490; //給遠程機箱模塊比一次讀取還要多的長度，以防回應的資料過來時，以AH500的IO Conn_position 計算基準點，剛好是前一個Slot的資料
        private ushort CurrentStep; //目前步驟索引
        private byte[] SendCommandPackage; //目前送出指令資料
        private byte[] RecvCommandPackage; //目前收到指令資料
		/// <summary>
		/// Wraps every outgoing request and unwraps every reply. After a successful Unpack, its
		/// Data property holds the reply payload.
		/// </summary>
		private COMMGRLib CommgrConnector = new COMMGRLib();

        private string MErrorMessage = "";
        private int AccessCode; //存取碼
        /// <summary>
        /// Filled by ReadIniFile with a whole number of TOTAL_LENGTH-byte records. A record is
        /// located by connection index through DataExFileProcess.BlockOf.
        /// </summary>
        private byte[] DataList; //下載資料
        private byte[] DeleteDataList;
        private int DataLen;
        
        private int ResponseDataByteSize; //回應資料長度
        /// <summary>
        /// Recreated when the upload reaches Table_Read. Read records are appended in
        /// connection-index order, and skipped indexes add nothing.
        /// </summary>
        private List<byte> ResponsePureData; //回應純資料(無指令編碼)
        private DataExchForm Deform;
        private ModuleInfo TModuleInfo;
        private IniHelper ini;
        private int TPortInx;
        private NodeInfo TNodeInfo;
        private int BeginningWord;
        /// <summary>
        /// Created on the first send and reused across steps until CloseConnection sets it back to
        /// null.
        /// </summary>
        private TcpClientConnctor TCPConnctor;
        /// <summary>
        /// Set by ReadIniFile to the number of TOTAL_LENGTH-byte records in DataList, which BlockOf
        /// searches.
        /// </summary>
        private int UpDownloadBlockCount; //總傳輸大小
        /// <summary>
        /// Current connection index. The first table step uses 0 and each later one adds 1, so
        /// table requests cover indexes 0 to MaxConn-1.
        /// </summary>
        private int RWCountTemp;
        private int DeleteRWCountTemp;
        /// <summary>
        /// Holds one verify code per connection index, filled from the VerifyCode_Get reply. A zero
        /// entry marks an index the table steps skip, except on download when the project data has
        /// a record for it.
        /// </summary>
        private uint[] VerifyCodeRecord;
        private int RackId;
        private int SlotId;
        /// <summary>
        /// Supplies TOTAL_LENGTH, the byte size of one table record. UseTag or NoUseTag switches
        /// its layout from the device version before any table request is built.
        /// </summary>
        DataExLenthDefine deLenthDefine;
        MainForm Main_Form;

        /// <summary>
        /// Stores the module, port and node used later for file paths and addresses. mainForm is
        /// cast with as, so a form of another type leaves Main_Form null.
        /// </summary>
        public CommIOConn_Transmit(ModuleInfo moduleInfo, int portInx, Form mainForm, NodeInfo nodeInfo)
        {
            TModuleInfo = moduleInfo;
            TPortInx = portInx;
            Main_Form = mainForm as MainForm;
            TNodeInfo = nodeInfo;
            deLenthDefine = new DataExLenthDefine(moduleInfo);
        }

        /// <summary>
        /// Runs the whole write sequence and copies its outcome into message. showWarningWindows is
        /// not read, and rack and slot are taken from the module at call time.
        /// </summary>
        public bool Download(bool showWarningWindows,out UpDown.ReturnMessage message)
        {
            CurrentStep = Step_First;
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            message = new UpDown.ReturnMessage();
            RWCountTemp = 0;
            RackId = TModuleInfo.Rack;
            SlotId = TModuleInfo.Slot;
            BeginningWord = 0;
            DeleteRWCountTemp = 0;
            if (WriteIOConn())
            {
                message.ErrorMessage = "";
                return true;
            }
            else
            {
                message.ErrorMessage = MErrorMessage;
                return false;
            }
        }

        /// <summary>
        /// Loads this port's mapping records from the project folder, reading either the tagged
        /// .temp file or the untagged .NoTag file. It switches the record layout to match before
        /// measuring, and its read buffer holds up to 150 records. A length that is not a whole
        /// number of records is rejected before any file is moved. For example, with a 100-byte
        /// record, 450 bytes give 4 blocks and a remainder of 50, so the method returns false.
        /// </summary>
        private bool ReadIniFile(DataMappingFile file)
        {
            try
            {
                string iniFilePath = "";
                if (file == DataMappingFile.Temp)
                {
                    iniFilePath = ProjectInfo.ProjectPath + "\\" + TModuleInfo.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                    // Called before TOTAL_LENGTH is read below, so any change it makes to
                    // TOTAL_LENGTH is already in effect for the buffer size and block count.
                    deLenthDefine.UseTag(TModuleInfo);
                }
                else
                {
                    iniFilePath = ProjectInfo.ProjectPath + "\\" + TModuleInfo.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".NoTag";
                    deLenthDefine.NoUseTag(TModuleInfo);
                }
                ini = new IniHelper(iniFilePath);
                byte[] arrDataList = new byte[deLenthDefine.TOTAL_LENGTH * 150];
                // Returns how many bytes were read into the buffer. Zero leaves DataList and the
                // block count as they were.
                Int32 arrLength = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref arrDataList);
                DataLen = arrLength;

                if (DataLen != 0)
                {
                    DataList = new byte[arrLength];
                    Array.Copy(arrDataList, 0, DataList, 0, DataLen);
                    UpDownloadBlockCount = DataLen / deLenthDefine.TOTAL_LENGTH;
                    if (DataLen % deLenthDefine.TOTAL_LENGTH != 0)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show("BUG 下載資料長度錯誤！");
                        return false;
                    }
                }
                // Leaves the mapping under the .temp name either way. In the untagged case the
                // .NoTag file is copied over .temp and removed; in the tagged case a leftover
                // .NoTag file is deleted.
                if (file == DataMappingFile.NoTag)
                {
                    string temp = ProjectInfo.ProjectPath + "\\" + TModuleInfo.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                    File.Copy(iniFilePath, temp, true);
                    File.Delete(iniFilePath);
                }
                else
                {
                    string temp = ProjectInfo.ProjectPath + "\\" + TModuleInfo.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".NoTag";
                    if (File.Exists(temp))
                        File.Delete(temp);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any file error, such as a missing source for File.Copy, is shown to the user and
                // returns false. The caller then sets the download error text.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 下載函數
        /// </summary>
        private bool WriteIOConn()
        {
            try
            {
                // Each call handles one step and then calls itself, so the stack grows by one
                // frame per sent request or skipped index until End.
                ushort getCommandResult = Write_GetNextCommandPackage();
                if (getCommandResult == RW_IO_End) //end
                {
                    CloseConnection();
                    return true;
                }
                else if (getCommandResult == RW_IO_Pass) //pass
                {
                    return WriteIOConn();
                }

                // The request is wrapped by CommgrConnector and sent to the connector on the local
                // machine at a fixed port. The connection opens only when needed and stays open
                // between steps.
                byte[] sendByteAry = CommgrConnector.Pack(SendCommandPackage, SendCommandPackage.Length);
                if (TCPConnctor == null)
                    TCPConnctor = new TcpClientConnctor();
                if (!TCPConnctor.IsConnected())
                {
                    TCPConnctor.Open("127.0.0.1", 8895);
                }
                TCPConnctor.Send(sendByteAry, sendByteAry.Length);
                RecvCommandPackage = TCPConnctor.Recv();

                // A failed or rejected reply closes the connection here. MErrorMessage was already
                // set by the handler.
                if (!Write_HandleRecvCommandPackage())
                {
                    CloseConnection();
                    return false;
                }
                return WriteIOConn();
            }
            catch (Exception)
            {
                // Any exception while building, sending or handling a step ends the download with
                // the generic download error text and a closed connection.
                MErrorMessage = MultiLanguage.GetString("IOConn", "EXCEPTION_DOWNLOAD");
                CloseConnection();
                return false;
            }
        }
        
        /// <summary>
        /// 取得指令
        /// </summary>
        private ushort Write_GetNextCommandPackage()
        {
            // The first switch advances CurrentStep from the step just finished, and the second
            // builds the request for the new step.
            switch (CurrentStep)
            {
                case Step_First:
                    CurrentStep = Step_Range_Confirm;
                    break;
                case Step_Range_Confirm:
                    CurrentStep = Step_VersionType_Get;
                    break;
                case Step_VersionType_Get:
                    CurrentStep = Step_VerifyCode_Get;
                    break;
                case Step_VerifyCode_Get:
                    CurrentStep = Step_Table_Write;
                    break;
                case Step_Table_Write:
                    // Entering Table_Write from VerifyCode_Get does not increment, so the first
                    // record written is index 0. With MaxConn 128, the last is index 127 and the
                    // next call returns End.
                    RWCountTemp++;
                    if (RWCountTemp >= MaxConn)
                        return RW_IO_End;
                    CurrentStep = Step_Table_Write;
                    break;
            }

            switch (CurrentStep)
            {
                case Step_Range_Confirm:
                    AHPacketFactory factoryRangeConfirm = new AHPacketFactory();
                    CommSetInfo.GetStationNo();
                    factoryRangeConfirm.Set4255FuncParams0000(CommSetInfo.GetStationNo());
                    SendCommandPackage = factoryRangeConfirm.Pack(null, 0);
                    break;
                case Step_VersionType_Get:
                    AHPacketFactory factoryVersionTypeGet = new AHPacketFactory();
                    // Request for the module at RackId and SlotId with arguments 0x600, 0 and 4.
                    // Its reply supplies the version and MaxConn read in
                    // Write_HandleRecvCommandPackage.
                    factoryVersionTypeGet.Set4254FuncParams(CommSetInfo.GetStationNo(), RackId, SlotId, 0x600, 0, 4);
                    SendCommandPackage = factoryVersionTypeGet.Pack(null, 0);
                    break;
                case Step_VerifyCode_Get:
                    AHPacketFactory factoryVerifyCode = new AHPacketFactory();
                    // Table requests pass TOTAL_LENGTH / 2 for TOTAL_LENGTH bytes, so in the same
                    // unit MaxConn*2 covers 4 bytes per index, which is what the reply handler
                    // reads.
                    factoryVerifyCode.Set4254FuncParams(CommSetInfo.GetStationNo(), RackId, SlotId, 0x610, 0, MaxConn*2);
                    SendCommandPackage = factoryVerifyCode.Pack(null, 0);
                    break;
                case Step_Table_Write:
                    // Any index the project's data holds no block for (its connection table index)
                    // is treated as a clear candidate. Indexes whose verify code is 0 on the
                    // module are skipped with RW_IO_Pass.
                    int block = DataList == null ? -1 : DataExFileProcess.BlockOf(DataList, UpDownloadBlockCount, deLenthDefine.TOTAL_LENGTH, RWCountTemp);
                    if (block < 0)
                    {
                        if (VerifyCodeRecord[RWCountTemp] != 0)
                        {
                            AHPacketFactory factoryTableWrite = new AHPacketFactory();
                            // Each connection record is addressed at index * 4096, for example
                            // index 3 at 12288, with TOTAL_LENGTH / 2 as the count. The upload
                            // uses the same addressing.
                            factoryTableWrite.Set4253FuncParams(CommSetInfo.GetStationNo(), RackId, SlotId, 0x601, RWCountTemp * 4096, deLenthDefine.TOTAL_LENGTH / 2);
                            byte[] data = new byte[deLenthDefine.TOTAL_LENGTH];
                            for (int i = 0; i < deLenthDefine.TOTAL_LENGTH; i++)
                                data[i] = 0;
                            // On a little-endian machine GetBytes puts the low byte first, so byte
                            // 1 of the zeroed record receives the index modulo 256; for example,
                            // index 5 gives 05.
                            byte[] temp = System.BitConverter.GetBytes(RWCountTemp);
                            data[1] = temp[0];
                            DataExFileProcess dePro = DataExFileProcess.GetInstance(TModuleInfo);
                            // The LRC covers every byte except the last two, and it is stored high
                            // byte first in those two bytes.
                            ushort crc = dePro.CalculateLRC(data, deLenthDefine.TOTAL_LENGTH - 2);
                            byte lsb = (byte)(crc & 0x00FF);
                            byte msb = (byte)((crc >> 8) & 0x00FF);
                            data[deLenthDefine.TOTAL_LENGTH - 2] = msb;
                            data[deLenthDefine.TOTAL_LENGTH - 1] = lsb;
                            SendCommandPackage = factoryTableWrite.Pack(data, deLenthDefine.TOTAL_LENGTH);
                        }
                        else
                        {
                            // Neither the module nor the project has a record at this index, so
                            // nothing is sent and the driver moves straight to the next index.
                            return RW_IO_Pass;
                        }
                    }
                    else
                    {
                        AHPacketFactory factoryTableWrite = new AHPacketFactory();
                        factoryTableWrite.Set4253FuncParams(CommSetInfo.GetStationNo(), RackId, SlotId, 0x601, RWCountTemp * 4096, deLenthDefine.TOTAL_LENGTH / 2);
                        byte[] data = new byte[deLenthDefine.TOTAL_LENGTH];
                        // Copies record number block, not record number RWCountTemp, because
                        // BlockOf gives the position in the file data that holds this connection
                        // index.
                        Array.Copy(DataList, deLenthDefine.TOTAL_LENGTH * block, data, 0, deLenthDefine.TOTAL_LENGTH);
                        SendCommandPackage = factoryTableWrite.Pack(data, deLenthDefine.TOTAL_LENGTH);
                    }
                    break;
            }
            return RW_IO_ToDo;
        }

        /// <summary>
        /// 處理回應指令
        /// </summary>
        private bool Write_HandleRecvCommandPackage()
        {
            // Step_First never has a request, so a reply handled in that state is reported and
            // fails the run.
            if (CurrentStep == Step_First)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("Bug HandleRecvCommandPackage() FIRST_COMMAND_STEP");
                return false;
            }
            try
            {
                COMMGRLib commgrConnector = CommgrConnector;
                byte[] recvBuf = null;
                // An unpack failure is reported as a connection failure. On success, the payload
                // is copied out of the shared Data before it is parsed and byte-swapped in place.
                Boolean unpackResul = commgrConnector.Unpack(RecvCommandPackage);
                
                if (unpackResul == true)
                {
                    recvBuf = new byte[commgrConnector.Data.Length];
                    commgrConnector.Data.CopyTo(recvBuf, 0);
                }
                else
                {
                    MErrorMessage = MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                    return false;
                }
                switch (CurrentStep)
                {
                    case Step_Range_Confirm:
                        // Bit 0x80 of byte 1 flags an exception reply, and bytes 3 and 4 form the
                        // code. For example, 80 02 gives 0x8002 and the lookup key error0x8002.
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        else
                        {
                            Array.Reverse(recvBuf, 7, 2); // ex:00 0F --> 0F 00
                            // A module rack greater than this maximum is rejected; an equal rack
                            // is accepted.
                            UInt16 maxRackNumber = BitConverter.ToUInt16(recvBuf, 7);
                            if (TModuleInfo.Rack > maxRackNumber)
                            {
                                MErrorMessage = MultiLanguage.GetString("IOConn", "RACK_OUTRANGE");
                                return false;
                            }
                            // Slot entries are 10 bytes each, starting after the 8 bytes from
                            // offset 7, and the ID sits 2 bytes into each entry. So slot 1 reads
                            // offset 17 and slot 3 reads offset 37.
                            Array.Reverse(recvBuf, (7 + 8) + ((int)(TModuleInfo.Slot - 1) * 10) + 2, 2);// ex:95 07 --> 07 95
                            UInt32 moduleId = BitConverter.ToUInt16(recvBuf, (7 + 8) + ((int)(TModuleInfo.Slot - 1) * 10) + 2);
                            // The module's configured ID string is parsed as hexadecimal. A string
                            // that is not valid hex throws, which ends in the catch below.
                            if (moduleId != Convert.ToUInt32(TModuleInfo.DeltaModuleId,16))
                            {
                                MErrorMessage = MultiLanguage.GetString("IOConn", "PLC_ERROR");
                                return false;
                            }
                        }
                        break;

                    case Step_VersionType_Get:
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        else
                        {
                            // Bytes 13 and 14 are swapped into little-endian order for
                            // BitConverter. The result replaces MaxConn for all later steps.
                            Array.Reverse(recvBuf, 13, 2); //取得MaxConn數目
                            MaxConn = BitConverter.ToInt16(recvBuf, 13);
                            // Bytes 9 and 10 are read unswapped here. The check against "0" below
                            // only asks whether both bytes are zero, which byte order does not
                            // change.
                            Version = BitConverter.ToInt16(recvBuf, 9).ToString();

                            // A failed read of the mapping file ends the download with an error.
                            bool readOk;
                            // A nonzero version selects the tagged .temp file and layout, and zero
                            // selects the untagged .NoTag file. Loading here makes DataList ready
                            // before the first Table_Write.
                            if (Version != "0")
                                readOk = ReadIniFile(DataMappingFile.Temp);
                            else
                                readOk = ReadIniFile(DataMappingFile.NoTag);
                            if (!readOk)
                            {
                                MErrorMessage = MultiLanguage.GetString("IOConn", "EXCEPTION_DOWNLOAD");
                                return false;
                            }
                        }

                        MyLogger.Debug(NodeProtocol.EIP, "Download version = " + Version);
                        break;

                    case Step_VerifyCode_Get:
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        // Sized from the MaxConn of the previous reply. Each 4-byte code from
                        // offset 9 is reversed in place, so 00 00 12 34 becomes 34 12 00 00 and
                        // reads as 0x1234.
                        VerifyCodeRecord = new uint[MaxConn];
                        for (int i = 0; i < MaxConn; i++)
                        {
                            Array.Reverse(recvBuf, 9 + 4 * i, 4);
                        } //Verify Code與電腦端byte order為小到大
                        Buffer.BlockCopy(recvBuf, 9, VerifyCodeRecord, 0, 4 * (int)MaxConn);
                        break;

                    case Step_Table_Write:
                        // Write acknowledgements are checked only for the exception flag.
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        break;

                    default:
                        DevExpress.XtraEditors.XtraMessageBox.Show("Bug Unknown CurrentStep");
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Parsing failures, such as a reply shorter than the offsets read above, become
                // the generic download error.
                MErrorMessage = MultiLanguage.GetString("IOConn", "EXCEPTION_DOWNLOAD"); 
                return false;
            }
        }
        /// <summary>
        /// 上傳函數
        /// </summary>
        public bool Upload(bool showWarningWindows, out UpDown.ReturnMessage message)
        {
            CurrentStep = Step_First;
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            message = new UpDown.ReturnMessage();
            RWCountTemp = 0;
            BeginningWord = 0;

            RackId = TModuleInfo.Rack;
            SlotId = TModuleInfo.Slot;

            // A true result means the run reached Table_Read, where ResponsePureData was created,
            // so the Count check below always has a list.
            bool result = ReadIOConn();

            if (!result)
            {
                message.ErrorMessage = MErrorMessage;
                return false;
            }
            if (ResponsePureData.Count != 0)
            {
                // The upload is saved under the folder named after the node's CPU module creation
                // time, which is created if missing. The file name is built from this module's
                // creation time and port.
                string moduleConfigDir = ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
                if (!Directory.Exists(moduleConfigDir))
                {
                    Directory.CreateDirectory(moduleConfigDir);
                }

                string iniFilePath = ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                IniHelper fileIni = new IniHelper(iniFilePath);
                fileIni.WriteMultiKey("IO_CONN", "MAP_DATA", ResponsePureData.ToArray(), ResponsePureData.Count);
                // The main form then updates the module's table from the new file using Version. A
                // false return is reported as a cancelled upload, even though the file has already
                // been written.
                if (!Main_Form.UpdateAfterUploadTable_Module(TModuleInfo, TPortInx, TNodeInfo, Version))
                {
                    message.ErrorMessage = MultiLanguage.GetString("IOConn", "UPLOAD_CANCEL");
                    return false;
                }
            }
            return true;

        }
        /// <summary>
        /// Works like WriteIOConn, one step per recursive call with the same connector and cleanup,
        /// but reports the upload error text on exceptions.
        /// </summary>
        private bool ReadIOConn()
        {
            try
            {
                ushort getCommandResult = Read_GetNextCommandPackage();
                if (getCommandResult == RW_IO_End) //end
                {
                    CloseConnection();
                    return true;
                }
                else if (getCommandResult == RW_IO_Pass) //pass
                {
                    return ReadIOConn();
                }

                byte[] sendByteAry = CommgrConnector.Pack(SendCommandPackage, SendCommandPackage.Length);
                if (TCPConnctor == null)
                    TCPConnctor = new TcpClientConnctor();
                if (!TCPConnctor.IsConnected())
                {
                    TCPConnctor.Open("127.0.0.1", 8895);
                }
                TCPConnctor.Send(sendByteAry, sendByteAry.Length);
                RecvCommandPackage = TCPConnctor.Recv();

                if (!Read_HandleRecvCommandPackage())
                {
                    CloseConnection();
                    return false;
                }
                return ReadIOConn();
            }
            catch (Exception)
            {
                MErrorMessage = MultiLanguage.GetString("IOConn", "EXCEPTION_UPLOAD");
                CloseConnection();
                return false;
            }
        }

        private ushort Read_GetNextCommandPackage()
        {
            switch (CurrentStep)
            {
                case Step_First:
                    CurrentStep = Step_Range_Confirm;
                    break;
                case Step_Range_Confirm:
                    CurrentStep = Step_VersionType_Get;
                    break;
                case Step_VersionType_Get:
                    CurrentStep = Step_VerifyCode_Get;
                    break;
                case Step_VerifyCode_Get:
                    // The list is recreated before the first table read, so each upload starts
                    // from empty data.
                    ResponsePureData = new List<byte>();
                    ResponsePureData.Clear();
                    CurrentStep = Step_Table_Read;
                    break;
                case Step_Table_Read:
                    RWCountTemp++;

                    // Reads indexes 0 to MaxConn-1. The first Table_Read after VerifyCode_Get uses
                    // index 0 without incrementing.
                    if (RWCountTemp == MaxConn) //遍歷所有卡號
                        return RW_IO_End;
                    CurrentStep = Step_Table_Read;
                    break;
            }

            switch (CurrentStep) //送出指令
            {
                case Step_Range_Confirm:
                    AHPacketFactory factoryRangeConfirm = new AHPacketFactory();
                    factoryRangeConfirm.Set4255FuncParams0000(CommSetInfo.GetStationNo());
                    SendCommandPackage = factoryRangeConfirm.Pack(null, 0);
                    break;
                case Step_VersionType_Get:
                    AHPacketFactory factoryVersionTypeGet = new AHPacketFactory();
                    factoryVersionTypeGet.Set4254FuncParams(CommSetInfo.GetStationNo(), RackId, SlotId, 0x600, 0, 4);
                    SendCommandPackage = factoryVersionTypeGet.Pack(null, 0);
                    break;
                case Step_VerifyCode_Get:
                    AHPacketFactory factoryVerifyCode = new AHPacketFactory();
                    factoryVerifyCode.Set4254FuncParams(CommSetInfo.GetStationNo(), RackId, SlotId, 0x610, 0, MaxConn*2);
                    SendCommandPackage = factoryVerifyCode.Pack(null, 0);
                    break;
                case Step_Table_Read:
                    // A skipped index adds no bytes, so the saved data holds only records the
                    // module reported.
                    if (VerifyCodeRecord[RWCountTemp] == 0) //沒有實體模板
                        return RW_IO_Pass;
                    AHPacketFactory factoryTableRead = new AHPacketFactory();
                    // Uses the same address scheme as the download, index * 4096 with TOTAL_LENGTH
                    // / 2 as the count, and the layout chosen from the version reply.
                    factoryTableRead.Set4254FuncParams(CommSetInfo.GetStationNo(), RackId, SlotId, 0x601, RWCountTemp * 4096, deLenthDefine.TOTAL_LENGTH / 2);
                    SendCommandPackage = factoryTableRead.Pack(null, 0);
                    break;
            }
            return RW_IO_ToDo;
        }

        private bool Read_HandleRecvCommandPackage() //取回的data byte array specification -->指令(command)+分隔byte+資料+分隔byte(可選擇)+校驗碼(checkSum)
        {
            if (CurrentStep == Step_First)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("Bug HandleRecvCommandPackage() FIRST_COMMAND_STEP");
                return false;
            }
            try
            {
                COMMGRLib commgrConnector = CommgrConnector;
                byte[] recvBuf = null;
                Boolean unpackResul = commgrConnector.Unpack(RecvCommandPackage);
                
                if (unpackResul == true)
                {
                    recvBuf = new byte[commgrConnector.Data.Length];
                    commgrConnector.Data.CopyTo(recvBuf, 0);
                }
                else
                {
                    MErrorMessage = MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                    return false;
                }
                switch (CurrentStep)
                {
                    case Step_Range_Confirm:
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        else
                        {
                            Array.Reverse(recvBuf, 7, 2); // ex:00 0F --> 0F 00
                            UInt16 maxRackNumber = BitConverter.ToUInt16(recvBuf, 7);
                            if (TModuleInfo.Rack > maxRackNumber)
                            {
                                MErrorMessage = MultiLanguage.GetString("IOConn", "RACK_OUTRANGE");
                                return false;
                            }
                            Array.Reverse(recvBuf, (7 + 8) + ((int)(TModuleInfo.Slot - 1) * 10) + 2, 2);// ex:95 07 --> 07 95
                            UInt32 moduleId = BitConverter.ToUInt16(recvBuf, (7 + 8) + ((int)(TModuleInfo.Slot - 1) * 10) + 2);
                            if (moduleId != Convert.ToUInt32(TModuleInfo.DeltaModuleId, 16))
                            {
                                MErrorMessage = MultiLanguage.GetString("IOConn", "PLC_ERROR");
                                return false;
                            }
                        }
                        break;

                    case Step_VersionType_Get:
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        else
                        {
                            Array.Reverse(recvBuf, 13, 2); //取得MaxConn數目
                            MaxConn = BitConverter.ToInt16(recvBuf, 13);
                            // Bytes 9 and 10 are swapped before reading here, so a big-endian 00
                            // 01 reads as "1" and selects the tagged layout. The Table_Read
                            // requests and the saved data both use the resulting TOTAL_LENGTH.
                            Array.Reverse(recvBuf, 9, 2);
                            Version = BitConverter.ToInt16(recvBuf, 9).ToString();
                            if (Version == "1")
                                deLenthDefine.UseTag(TModuleInfo);
                            else
                                deLenthDefine.NoUseTag(TModuleInfo);
                        }

                        MyLogger.Debug(NodeProtocol.EIP, "Upload version = " + Version);
                        break;

                    case Step_VerifyCode_Get:
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        VerifyCodeRecord = new uint[MaxConn];
                        for (int i = 0; i < MaxConn; i++)
                        {
                            Array.Reverse(recvBuf, 9 + 4 * i, 4);
                        } //Verify Code與電腦端byte order為小到大
                        Buffer.BlockCopy(recvBuf, 9, VerifyCodeRecord, 0, 4 * (int)MaxConn);
                        break;

                    case Step_Table_Read:
                        if ((recvBuf[1] & 0x80) == 0x80) //異常
                        {
                            string errorCode = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                            string errorDescription = MultiLanguage.GetString("Exception", "error" + errorCode);
                            MErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + errorDescription;
                            return false;
                        }
                        else
                        {
                            // Bytes 7 and 8 give the word count high byte first, doubled to get
                            // bytes. For example, 00 32 means 50 words, so 100 bytes are appended
                            // from offset 9.
                            ResponseDataByteSize = (recvBuf[7] * 256 + recvBuf[8]) * 2;
                            for (int i = 0; i < ResponseDataByteSize; i++)
                            {
                                ResponsePureData.Add(recvBuf[9 + i]);
                            }
                        }
                        break;

                    default:
                        DevExpress.XtraEditors.XtraMessageBox.Show("Bug Unknown CurrentStep");
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Parsing failures, such as a reply shorter than the count it declares, become the
                // generic upload error.
                MErrorMessage = MultiLanguage.GetString("IOConn", "EXCEPTION_UPLOAD");
                return false;
            }
        }
        /// <summary>
        /// Acts only when a client exists. If Close throws, the error is shown and the reference is
        /// kept. The module's OnlineEditDic is cleared in both cases, but not when no client was
        /// created.
        /// </summary>
        private void CloseConnection()
        {
            if (TCPConnctor != null)
            {
                try
                {
                    TCPConnctor.Close();
                    TCPConnctor = null;
                }
                catch (Exception error)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(error.ToString());
                }
                TModuleInfo.OnlineEditDic.Clear();
            }
        }
    }
}
