/*
 * Copies an I/O connection table between a project's temp ini file and a controller, one request
 * at a time over a local TCP connection. Download and Upload reset the shared step fields, then
 * start a recursive loop (WriteIOConn or ReadIOConn). Each pass asks a step function for the next
 * request, wraps and sends it through CommgrConnector, receives one reply and hands it to the
 * handler for that step. The steps identify the controller, read its version and connection count,
 * and read one verify code per connection; a download then takes an access code, writes each
 * block, ends the write and releases the code, while an upload reads each occupied block. Handlers
 * set fields that later steps rely on (MaxConn, Version, VerifyCodeRecord, AccessCode and the
 * block length in DeLenthDefine), so the step order must be kept, and any failure leaves its text
 * in ErrorMessage for the public methods to return.
 */
using System;
using System.Collections.Generic;
using EIPBuilder.Utility;
using Delta.Communication.Protocol;
using Delta.IO;
using EIPBuilder.DataExg;
using EIPBuilder.EIP;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using Resource;
using EIPBuilder.NetworkNode;
using System.IO;

namespace EIPBuilder
{
    /// <summary>
    /// One instance carries all transfer progress in instance fields, so Download and Upload on the
    /// same object share the same step state and must run one after the other.
    /// </summary>
    internal class CommIOConn
    {
        /// <summary>
        /// These values only name the states. The order of steps is set by the switches in the step
        /// functions, not by these numbers; Step_VerifyCode_Get (8), for example, runs before
        /// Step_AccessCode_Get (2).
        /// </summary>
        const ushort Step_First = 0;
        const ushort Step_Range_Confirm = 1;
        const ushort Step_AccessCode_Get = 2;
        const ushort Step_Table_Write = 3;
        const ushort Step_Table_Read = 4;
        const ushort Step_Table_Write_End = 5;
        const ushort Step_Table_Read_End = 6;
        const ushort Step_AccessCode_Release = 7;

        const ushort Step_VerifyCode_Get = 8;
        const ushort Step_VersionType_Get = 9;
        const ushort Step_Range_Confirm2 = 10;

        const ushort RW_IO_End = 0;
        const ushort RW_IO_Pass = 1;
        const ushort RW_IO_ToDo = 2;

        /// <summary>
        /// Hardware id compared with the one in the range-confirm reply. When it matches, the extra
        /// Step_Range_Confirm2 request is inserted into the sequence.
        /// </summary>
        const ushort SERIES_AS300 = 0x3000;
        /// <summary>
        /// Set from the version-type reply as the decimal text of a 16-bit word. "1" selects the
        /// tagged block layout, and the value is passed to MainForm after an upload.
        /// </summary>
        string Version;

        /// <summary>
        /// Starts at 128 until the version-type reply replaces it with the controller's connection
        /// count. It sizes VerifyCodeRecord and bounds the block loops in both directions.
        /// </summary>
        short MaxConn = 128;
        ushort CurrentStep = Step_First;
        private byte[] SendCommandPackage;
        private byte[] RecvCommandPackage;

        /// <summary>
        /// Taken from the access-code reply and passed in every table write, in the write-end
        /// request and in the release.
        /// </summary>
        int AccessCode = 0;
        const ushort MaxDataByteSize = 0x03D4; // 490*2
        int MaxDataWordSize = 490;

        /// <summary>
        /// Holds the whole stored table, TOTAL_LENGTH bytes per block, once ReadIniFile has found
        /// data.
        /// </summary>
        private byte[] DataList;    // send receive packege
        private int DataLen;        // send receive packege len
        /// <summary>
        /// Upload accumulator. The payload of each read reply is appended, so the final list is the
        /// occupied blocks joined in index order.
        /// </summary>
        private int ResponseDataByteSize;
        private List<byte> ResponsePureData;
        public COMMGRLib CommgrConnector = new COMMGRLib();

        private string ErrorMessage = "";

        DataExchForm Deform;
        private EIPBuilder.NetworkNode.ModuleInfo TModuleInfo;
        private int TPortInx;
        /// <summary>
        /// Reset to 0 by Download and Upload, and passed as the last parameter of the write-end
        /// request.
        /// </summary>
        private int BeginningWord = 0;
        /// <summary>
        /// Created on the first send and set back to null by CloseConnection.
        /// </summary>
        TcpClientConnctor TCPConnctor;
        private IniHelper ini;
        /// <summary>
        /// Number of whole blocks in DataList, set by ReadIniFile and passed to BlockOf to find a
        /// connection's block.
        /// </summary>
        private int UpDownloadBlockCount;
        /// <summary>
        /// Index of the connection being written or read. It selects the VerifyCodeRecord entry and
        /// the block address RWCountTemp*0x1000.
        /// </summary>
        private int RWCountTemp;

        /// <summary>
        /// One host-order UInt32 per connection. During upload a zero entry skips the read; during
        /// download it skips only connections that have no stored block.
        /// </summary>
        private UInt32[] VerifyCodeRecord = null;

        /// <summary>
        /// Stays 0 unless the controller reports SERIES_AS300. Neither Download nor Upload resets
        /// it.
        /// </summary>
        private UInt16 SeriesId;

        /// <summary>
        /// Provides TOTAL_LENGTH, the byte length of one block. UseTag and NoUseTag switch it
        /// between the two layouts, so every length taken from it depends on which of them was
        /// called last.
        /// </summary>
        private DataExLenthDefine DeLenthDefine;

        /// <summary>
        /// Cast with as, so it is null when the form passed in is not a MainForm. It is used only
        /// after a successful upload.
        /// </summary>
        private MainForm Main_Form = null;

        /// <summary>
        /// Passed on to MainForm after an upload; the requests themselves use
        /// CommSetInfo.GetStationNo().
        /// </summary>
        private int StationId;

        /// <summary>
        /// Stores the target module, port index and station, and builds the length definition from
        /// the module. No connection is opened until the first request is sent.
        /// </summary>
        public CommIOConn(EIPBuilder.NetworkNode.ModuleInfo moduleInfo, int portInx, Form mainForm,int stationId)
        {
            AccessCode=0;
            TModuleInfo = moduleInfo;
            TPortInx = portInx;
            Main_Form = mainForm as MainForm;
            StationId = stationId;

            this.DeLenthDefine = new DataExLenthDefine(moduleInfo);
        }

        /// <summary>
        /// Resets the step fields so that a repeat call starts from the beginning, runs the write
        /// loop, and on failure copies ErrorMessage into message.
        /// </summary>
        public bool Download(bool showWarningWindows, out UpDown.ReturnMessage message)
        {
            CurrentStep = Step_First;
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            message = new UpDown.ReturnMessage();
            RWCountTemp = 0;
            BeginningWord = 0;
            if (WriteIOConn()==true)
            {
                message.ErrorMessage = "";
                return true;
            }
            else
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }
        }

        /// <summary>
        /// 讀取ini下載所有驅動器資料 
        /// </summary>
        private bool ReadIniFile(DataMappingFile file)
        {
            // Loads the table stored for this module and port into DataList, trying the tagged
            // block length first. file is Temp for version-1 controllers and NoTag otherwise. A
            // layout mismatch, a leftover length or an exception returns false, and that ends the
            // download.
            try
            {
                string TMPFileName = "";

                // For a CreateTime of X and port 2, the file is ProjectPath\X\X_P2.temp, the same
                // path that Upload writes.
                TMPFileName = EIPBuilder.Utility.ProjectInfo.ProjectPath + "\\" + TModuleInfo.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";

                this.DeLenthDefine.UseTag(this.TModuleInfo);
                this.ini = new IniHelper(TMPFileName);
                // The buffer holds up to 150 blocks, so a stored table longer than that cannot be
                // read in full.
                byte[] TMPDataList = new byte[DeLenthDefine.TOTAL_LENGTH * 150];
                // TEMP is the byte count that was read; 0 is treated as no stored table.
                int TEMP = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref TMPDataList);//讀取ini相對應modelname的資料
                // Only a NoTag request can be refused at this point. A Temp request whose length
                // does not fit the tagged size still falls through to the untagged layout.
                if (TEMP != 0)
                {
                    // A length that is not a whole number of tagged blocks means the file was
                    // stored in the untagged layout, so the lengths are switched and the data is
                    // read again.
                    if (TEMP % this.DeLenthDefine.TOTAL_LENGTH != 0)
                    {
                        // The retried count replaces TEMP. The remainder check further down
                        // catches a length that fits neither layout.
                        this.DeLenthDefine.NoUseTag(this.TModuleInfo);
                        TMPDataList = new byte[this.DeLenthDefine.TOTAL_LENGTH * 150];
                        TEMP = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref TMPDataList);//讀取ini相對應modelname的資料
                    }
                    else
                    {
                        // A file that divides evenly into tagged blocks is refused when the
                        // controller expects the untagged layout.
                        if (file == DataMappingFile.NoTag)
                        {
                            return false;
                        }
                    }                    
                }
                // When the ini holds no data, DataLen is 0 and DataList keeps whatever value it
                // already had.
                DataLen = TEMP;
                
                if (DataLen != 0)
                {
                    DataList = new byte[TEMP];
                    Array.Copy(TMPDataList, 0, DataList, 0, DataLen);
                    // Any remainder after this division is reported as an error below.
                    this.UpDownloadBlockCount = DataLen / this.DeLenthDefine.TOTAL_LENGTH;

                    if (DataLen % this.DeLenthDefine.TOTAL_LENGTH != 0)
                    {
                        // The dialog is shown in addition to the NoTag message that the caller
                        // sets when this returns false.
                        XtraMessageBox.Show("BUG 下載資料長度錯誤！");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is shown in a dialog and returned as false, which the caller
                // reports as the NoTag error.
                XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs one step of the download and then calls itself for the next, so a full download is
        /// a chain of nested calls that ends at RW_IO_End or at the first failure. Every ending
        /// path closes the connection.
        /// </summary>
        private bool WriteIOConn()
        {
            try
            {
                ushort WriteResult = Write_GetNextCommandPackage();

                if (WriteResult == RW_IO_End)
                {
                    // Reaching End means the access-code release has already been sent and
                    // acknowledged.
                    CloseConnection();
                    return true;
                }
                else if (WriteResult == RW_IO_Pass)
                {
                    // Recursion keeps the call stack one frame deep per step, so the depth grows
                    // with MaxConn.
                    return WriteIOConn();//直接跳下一步
                }
                else
                {
                    // Pack adds the framing used on the TCP link; the handler removes it again
                    // with Unpack.
                    byte[] SendByteArray = CommgrConnector.Pack(SendCommandPackage, SendCommandPackage.Length);

                    //-----用TCPCONNCTOR改寫-----
                    #region
                    if (TCPConnctor == null)
                    {
                        TCPConnctor = new TcpClientConnctor();
                    }

                    if (!TCPConnctor.IsConnected())
                    {
                        // Opened on first use to a fixed local endpoint and kept open across steps
                        // until CloseConnection.
                        TCPConnctor.Open("127.0.0.1", 8895);
                    }

                    TCPConnctor.Send(SendByteArray, SendByteArray.Length);
                    #endregion

                    // Recv returns one reply, and the handler treats it as the answer to the
                    // request just sent.
                    RecvCommandPackage = TCPConnctor.Recv();

                    if (!Write_HandleRecvCommandPackage())
                    {
                        // The release is tried before closing, so an access code taken earlier is
                        // given back after a failed write.
                        ReleaseAccessCodeAfterError();
                        CloseConnection();
                        return false;
                    }
                    return WriteIOConn();
                }
            }
            catch (Exception Ex)
            {                
                // The exception text is discarded; only the localized message is reported.
                Ex.ToString();
                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "EXCEPTION_DOWNLOAD");
                // Same cleanup as a handler failure, because an exception can occur while an
                // access code is held.
                ReleaseAccessCodeAfterError();
                CloseConnection();
                return false;
            }
        }

        /// <summary>
        /// Sends the access-code release only after a failure at a table-write or write-end step.
        /// Errors during the release are swallowed, so ErrorMessage keeps the original failure.
        /// </summary>
        private void ReleaseAccessCodeAfterError()
        {
            if (TCPConnctor == null || (CurrentStep != Step_Table_Write && CurrentStep != Step_Table_Write_End))
            {
                return;
            }
            try
            {
                AHPacketFactory Msg_4228_0001 = new AHPacketFactory();
                Msg_4228_0001.Set4228FuncParams0001(CommSetInfo.GetStationNo(), AccessCode);
                byte[] ReleasePackage = Msg_4228_0001.Pack(null, 0);
                byte[] SendByteArray = CommgrConnector.Pack(ReleasePackage, ReleasePackage.Length);
                TCPConnctor.Send(SendByteArray, SendByteArray.Length);
                // The reply is read but not examined.
                TCPConnctor.Recv();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works in two stages. The first switch moves CurrentStep from the step just finished to
        /// the next one, and the second builds SendCommandPackage for that step. The order is
        /// Range_Confirm, an optional Range_Confirm2, VersionType_Get, VerifyCode_Get,
        /// AccessCode_Get, one Table_Write per connection, Table_Write_End and AccessCode_Release;
        /// the call after the release returns RW_IO_End.
        /// </summary>
        private ushort Write_GetNextCommandPackage()
        {
            switch (CurrentStep)
            {
                // Step_First is set by Download and left at once, so no request is ever built for
                // it.
                case Step_First:
                    CurrentStep = Step_Range_Confirm;
                    break;
                case Step_Range_Confirm:
                    // SeriesId was set by the range-confirm handler that ran just before this
                    // call.
                    if (SeriesId == SERIES_AS300)
                    {
                        CurrentStep = Step_Range_Confirm2;
                    }
                    else
                    {
                        CurrentStep = Step_VersionType_Get;
                    }                    
                    break;
                case Step_Range_Confirm2:
                    CurrentStep = Step_VersionType_Get;
                    break;
                case Step_VersionType_Get:
                    CurrentStep = Step_VerifyCode_Get;
                    break;
                case Step_VerifyCode_Get:
                    CurrentStep = Step_AccessCode_Get;
                    break;
                case Step_AccessCode_Get:

                    int i = 0;
                    // With no table to send, the write phase runs only if the controller has at
                    // least one nonzero verify code. If every code is zero, the access code is
                    // still taken and then released, and nothing is written.
                    if (DataList == null)
                    {
                        for (i = 0; i < MaxConn; i++)
                        {
                            // VerifyCodeRecord is filled in the verify-code step, which always
                            // comes before this step, and it holds exactly MaxConn entries.
                            if (VerifyCodeRecord[i] != 0)
                            {
                                break;
                            }
                        }
                        // i equals MaxConn only when the loop ran to the end without a break. With
                        // codes {0,0,5} and MaxConn 3, it breaks at 2, so the table is written.
                        if (i == MaxConn)
                        {
                            // 表示全部都為0則不用下載
                            CurrentStep = Step_AccessCode_Release;
                        }
                        else
                        {
                            CurrentStep = Step_Table_Write;
                        }
                    }
                    else
                    {
                        CurrentStep = Step_Table_Write;
                    }
                    
                    break;
                case Step_Table_Write:
                    // The counter is raised before the next block is built, so block 0 is sent
                    // first (RWCountTemp starts at 0) and blocks 1 through MaxConn-1 follow. When
                    // the counter reaches MaxConn, the write-end command is sent.
                    this.RWCountTemp = this.RWCountTemp + 1;
                    if (this.RWCountTemp >= this.MaxConn)
                    {
                        CurrentStep = Step_Table_Write_End;
                    }
                    else
                    {
                        CurrentStep = Step_Table_Write;
                    }
                    break;
                case Step_Table_Write_End:
                    CurrentStep = Step_AccessCode_Release;
                    break;
                case Step_AccessCode_Release:
                    // Reached on the call after the release reply was accepted, so no request is
                    // built.
                    return RW_IO_End;

            }

            switch (CurrentStep)
            {
                case Step_Range_Confirm:
                    {
                        AHPacketFactory Msg_4229 = new AHPacketFactory();
                        Msg_4229.Set4229FuncParams(CommSetInfo.GetStationNo());
                        SendCommandPackage = Msg_4229.Pack(null, 0);
                    }
                    break;
                case Step_Range_Confirm2:
                    {
                        AHPacketFactory Msg_4221_2 = new AHPacketFactory();
                        // The reply to this request is not examined; the step only adds the
                        // request to the sequence for SERIES_AS300 controllers.
                        Msg_4221_2.Set4221FuncParams(CommSetInfo.GetStationNo(), 0xFFFF, 0x0100, 0x01);
                        SendCommandPackage = Msg_4221_2.Pack(null, 0);
                    }
                    break;
                case Step_VersionType_Get:
                    {
                        AHPacketFactory Msg_4221 = new AHPacketFactory();
                        // Its reply supplies the version word at byte 9 and the connection count
                        // at byte 13.
                        Msg_4221.Set4221FuncParams(CommSetInfo.GetStationNo(), 0x0600, 0x0000, 0x04);
                        SendCommandPackage = Msg_4221.Pack(null, 0);
                    }
                    break;
                case Step_VerifyCode_Get:
                    {
                        AHPacketFactory Msg_4221 = new AHPacketFactory();
                        // MaxConn*2 words is 4 bytes per connection, which matches the 4-byte
                        // verify codes parsed from the reply. MaxConn here is the count just read
                        // from the controller, so 128 connections ask for 256 words.
                        Msg_4221.Set4221FuncParams(CommSetInfo.GetStationNo(), 0x0610, 0x0000, MaxConn * 2);
                        SendCommandPackage = Msg_4221.Pack(null, 0);
                    }
                    break;

                case Step_AccessCode_Get: //4228_0000
                    {
                        AHPacketFactory Msg_4228 = new AHPacketFactory();
                        Msg_4228.Set4228FuncParams0000(CommSetInfo.GetStationNo());
                        SendCommandPackage = Msg_4228.Pack(null, 0);
                    }
                    break;

                case Step_Table_Write:
                    // Connections that the stored table holds no block for (its connection table
                    // index), or every one when the project has no table, are written as empty
                    // blocks, but only when their verify code is nonzero; connections with a zero
                    // verify code are skipped.
                    int block = DataList == null ? -1 : DataExFileProcess.BlockOf(DataList, this.UpDownloadBlockCount, this.DeLenthDefine.TOTAL_LENGTH, RWCountTemp);
                    if (block < 0)
                    {
                        // RWCountTemp is below MaxConn here, because the step switch leaves
                        // Table_Write once it reaches MaxConn, so the index stays inside
                        // VerifyCodeRecord.
                        if (VerifyCodeRecord[RWCountTemp] != 0)
                        {
                            AHPacketFactory Msg_4222 = new AHPacketFactory();
                            // Each block is addressed at RWCountTemp*0x1000, so block 2 goes to
                            // 0x2000. The product is an int, so indexes at or above 16 give values
                            // past 0xFFFF.
                            Msg_4222.Set4222FuncParams(CommSetInfo.GetStationNo(), AccessCode, 0x0601, RWCountTemp * 0x1000);

                            byte[] TMPVledBlock = new byte[this.DeLenthDefine.TOTAL_LENGTH];

                            for (int i = 0; i < this.DeLenthDefine.TOTAL_LENGTH; i++)//清空
                            {
                                TMPVledBlock[i] = 0x00;
                            }

                            // Only the low byte of the block index is placed in byte 1 of the
                            // empty block, so indexes above 255 wrap; every other byte stays zero
                            // apart from the two check bytes at the end.
                            byte[] TempBlock = BitConverter.GetBytes(this.RWCountTemp);

                            TMPVledBlock[1] = TempBlock[0];


                            DataExFileProcess FormInstance = DataExFileProcess.GetInstance(this.TModuleInfo);
                            // The check value is computed over every byte except the last two,
                            // which are reserved for it, so TOTAL_LENGTH must be at least 2.
                            UInt16 CRCTemp = FormInstance.CalculateLRC(TMPVledBlock, this.DeLenthDefine.TOTAL_LENGTH - 2);

                            byte[] CRCList = new byte[2];

                            // The 16-bit value is split into low and high bytes here and placed in
                            // reverse order below.
                            CRCList[0] = (byte)(CRCTemp & 0xFF);
                            CRCList[1] = (byte)((CRCTemp >> 8) & 0xFF);

                            // The check value is stored high byte first: a value of 0x12AB puts
                            // 0x12 at TOTAL_LENGTH-2 and 0xAB at TOTAL_LENGTH-1.
                            TMPVledBlock[this.DeLenthDefine.TOTAL_LENGTH - 2] = CRCList[1];
                            TMPVledBlock[this.DeLenthDefine.TOTAL_LENGTH - 1] = CRCList[0];

                            // The blank block is sent to the address a stored block for this index
                            // would use, with the same length.
                            SendCommandPackage = Msg_4222.Pack(TMPVledBlock, this.DeLenthDefine.TOTAL_LENGTH);
                        }
                        else
                        { 
                            // Returning Pass leaves CurrentStep at Step_Table_Write, so the next
                            // call moves on to the next block without sending anything.
                            return RW_IO_Pass;
                        }
                    }
                    else
                    {
                        AHPacketFactory Msg_4222 = new AHPacketFactory();
                        // Stored blocks are sent whatever their verify code, so a connection
                        // present in the project is written even when the controller reports a
                        // zero code for it.
                        Msg_4222.Set4222FuncParams(CommSetInfo.GetStationNo(), AccessCode, 0x0601, RWCountTemp * 0x1000);

                        byte[] TMPData;
                        TMPData = new byte[this.DeLenthDefine.TOTAL_LENGTH];

                        // Block n is taken from offset TOTAL_LENGTH*n in DataList; for example,
                        // with TOTAL_LENGTH 40, block 3 starts at byte 120.
                        Array.Copy(DataList, (this.DeLenthDefine.TOTAL_LENGTH * block), TMPData, 0, this.DeLenthDefine.TOTAL_LENGTH);
                        
                        SendCommandPackage = Msg_4222.Pack(TMPData, this.DeLenthDefine.TOTAL_LENGTH);

                    } 
                    break;

                case Step_Table_Write_End://4222_0003
                    {
                        AHPacketFactory Msg_4222 = new AHPacketFactory();
                        // Sent once after the last block, or not at all when every verify code was
                        // zero and no table was loaded.
                        Msg_4222.Set4222FuncParams(CommSetInfo.GetStationNo(), AccessCode, 0x0003, BeginningWord);
                        SendCommandPackage = Msg_4222.Pack(null, 0);
                    }
                    break;

                case Step_AccessCode_Release: 
                    {
                        AHPacketFactory Msg_4228_0001 = new AHPacketFactory();
                        Msg_4228_0001.Set4228FuncParams0001(CommSetInfo.GetStationNo(), AccessCode);
                        SendCommandPackage = Msg_4228_0001.Pack(null, 0);
                    }
                    break;
            }

            return RW_IO_ToDo;
        }

        /// <summary>
        /// Checks the reply against CurrentStep, which the step function has already advanced to
        /// the step whose request was sent. Every step except Range_Confirm2 first tests bit 0x80
        /// of byte 1 as an error flag; when it is set, the code in bytes 3 and 4 selects a
        /// localized message. Returning false stops the download.
        /// </summary>
        private bool Write_HandleRecvCommandPackage()
        {
            if (CurrentStep == Step_First)
            {
                XtraMessageBox.Show("Bug HandleRecvCommandPackage() FIRST_COMMAND_STEP");
                return false;
            }

            try
            {
                byte[] UnPackedRecvCommandPackage = null;
                // A false result is reported as a connection failure. The payload is copied, so
                // the in-place reversals below change only the copy.
                bool UnPackFlag = CommgrConnector.Unpack(RecvCommandPackage);

                if (UnPackFlag == true)
                {
                    UnPackedRecvCommandPackage = new byte[CommgrConnector.Data.Length];
                    CommgrConnector.Data.CopyTo(UnPackedRecvCommandPackage, 0);
                }
                else
                {
                    ErrorMessage = Resx.MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                    return false;
                }

                switch (CurrentStep)
                {
                    case Step_Range_Confirm:
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)
                            {
                                // Bytes 3 and 4 of 0x12 and 0x34 give the text 0x1234, and the
                                // same text with an error prefix selects the localized
                                // description.
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }

                            // The controller sends words high byte first; the two bytes are
                            // reversed so BitConverter, which is little-endian on Windows, reads
                            // the value correctly.
                            Array.Reverse(UnPackedRecvCommandPackage, 5, 2);
                            UInt16 TempHWPlcId = BitConverter.ToUInt16(UnPackedRecvCommandPackage, 5);
                            // The AS300 series is accepted without matching the project's hardware
                            // id. Recording it here adds the extra range step to the sequence.
                            if (TempHWPlcId == SERIES_AS300)
                            {
                                this.SeriesId = TempHWPlcId;
                            }
                            else if (TempHWPlcId != ProjectInfo.GetHwPlcId())
                            {
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "PLC_ERROR");
                                return false;
                            }
                        }
                        break;
                    case Step_Range_Confirm2:
                        // The reply to the extra range step is accepted as it is.
                        break;
                    case Step_VersionType_Get:
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                            // The word at byte 13 is the connection count and the word at byte 9
                            // is the version. These must be read before the verify-code request,
                            // because that request asks for MaxConn*2 words.
                            Array.Reverse(UnPackedRecvCommandPackage, 13, 2);
                            this.MaxConn = BitConverter.ToInt16(UnPackedRecvCommandPackage, 13);
                            Array.Reverse(UnPackedRecvCommandPackage, 9, 2);
                            // Version is kept as text, so a word of 1 becomes "1".
                            this.Version = BitConverter.ToInt16(UnPackedRecvCommandPackage, 9).ToString();

                            // get tag first , if 0 get no tag
                            bool flag = false;
                            // Version 1 means the tagged block layout; any other version means the
                            // untagged layout.
                            if (Version == "1")
                            {
                                flag = ReadIniFile(DataMappingFile.Temp);
                            }
                            else
                            {
                                flag = ReadIniFile(DataMappingFile.NoTag);
                            }

                            if (!flag)
                            {
                                // Every false from ReadIniFile, whether from a layout mismatch, a
                                // leftover length or an exception, is reported with this same
                                // message.
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "NoTag");
                                return false;
                            }
                            MyLogger.Debug(NodeProtocol.EIP, "Download version = " + this.Version);
                        }
                        break;
                    case Step_VerifyCode_Get:
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                            // Each 4-byte verify code is reversed in place so BlockCopy produces
                            // host-order UInt32 values. The response must hold at least
                            // 9+4*MaxConn bytes, or an exception ends the transfer.
                            for (int i = 0; i < MaxConn; i++)
                            {
                                // Bytes 00 00 00 05 at offset 9 become 05 00 00 00, which
                                // BlockCopy reads as 5 on a little-endian host.
                                Array.Reverse(UnPackedRecvCommandPackage, 9 + 4*i, 4);
                            }

                            VerifyCodeRecord = new UInt32[MaxConn];
                            Buffer.BlockCopy(UnPackedRecvCommandPackage, 9, VerifyCodeRecord, 0, 4* MaxConn);
                        }
                        break;    
                    case Step_AccessCode_Get://4228_00_00
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)//   異常
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                            Array.Reverse(UnPackedRecvCommandPackage, 5, 2);
                            // The access code is needed by every later write and by the release,
                            // so this step must succeed before any table write is sent.
                            AccessCode = BitConverter.ToInt16(UnPackedRecvCommandPackage, 5);
                        }
                        break;
                    case Step_Table_Write://4222_0001
                        {
                            // A table-write reply is checked only for the error flag; its content
                            // is not read.
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)//   異常
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                        }
                        break;

                    case Step_Table_Write_End://4222_0003
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)//   異常
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                        }
                        break;

                    // Accepting this reply lets the next step call return RW_IO_End, which closes
                    // the connection.
                    case Step_AccessCode_Release: //4228_0001
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)//   異常
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                        }
                        break;
                    default:
                        // Reached only when CurrentStep holds a step that the download never uses,
                        // such as Step_Table_Read.
                        XtraMessageBox.Show("Bug Unknown CurrentStep");
                        return false;
                }
                return true;
            }
            catch (Exception Ex)
            {
                // The exception is caught here, so WriteIOConn sees false and still attempts the
                // access-code release.
                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "EXCEPTION_DOWNLOAD");
                return false;
            }
        }

        /// <summary>
        /// Resets the same step fields as Download, runs the read loop, and on success writes the
        /// collected bytes to the module's temp file and asks MainForm to refresh from it. A false
        /// from MainForm is reported as a cancelled upload, after the file has already been
        /// written.
        /// </summary>
        public bool Upload(bool showWarningWindows, out UpDown.ReturnMessage message)
        {
            CurrentStep = Step_First;
            AccessCode = 0;
            UpDownloadBlockCount = 0;
            message = new UpDown.ReturnMessage();
            RWCountTemp = 0;
            BeginningWord = 0;

            bool result = ReadIOConn();
            if (!result)
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            // Nothing is written to disk and the project is not updated when no blocks were read.
            if (ResponsePureData.Count != 0)
            {
                string TMPFileTemp = EIPBuilder.Utility.ProjectInfo.ProjectPath + "\\" + TModuleInfo.CreateTime;

                if (!Directory.Exists(TMPFileTemp))
                {
                    // The module's folder may not exist yet for a module that was never downloaded
                    // or saved, so it is created before the file is written.
                    Directory.CreateDirectory(TMPFileTemp);
                }

                TMPFileTemp = EIPBuilder.Utility.ProjectInfo.ProjectPath + "\\" + TModuleInfo.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";

                IniHelper ini = new IniHelper(TMPFileTemp);

                // The upload is stored under the same file name that ReadIniFile loads, so the
                // next download sends this data back.
                ini.WriteMultiKey("IO_CONN", "MAP_DATA", ResponsePureData.ToArray(), ResponsePureData.Count);

                //--伺服驅動器備份功能

                if (!Main_Form.UpdateAfterUploadTable_CPU(
                                        TModuleInfo,
                                        TPortInx,
                                        StationId,
                                        this.Version))
                {
                    message.ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "UPLOAD_CANCEL");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The same recursive send-and-handle loop as WriteIOConn, except that a failure only
        /// closes the connection, because an upload never takes an access code.
        /// </summary>
        private bool ReadIOConn()
        {
            try
            {
                ushort ReadResult = Read_GetNextCommandPackage();
                if (ReadResult == RW_IO_End)
                {
                    CloseConnection();
                    return true;
                }
                else if (ReadResult == RW_IO_Pass)
                {
                    return ReadIOConn();//直接跳下一步
                }
                else
                {
                    byte[] SendByteArray = CommgrConnector.Pack(SendCommandPackage, SendCommandPackage.Length);

                    //-----用TCPCONNCTOR改寫-----
                    #region
                    if (TCPConnctor == null)
                    {
                        TCPConnctor = new TcpClientConnctor();
                    }

                    if (!TCPConnctor.IsConnected())
                    {
                        TCPConnctor.Open("127.0.0.1", 8895);
                    }

                    TCPConnctor.Send(SendByteArray, SendByteArray.Length);
                    #endregion

                    RecvCommandPackage = TCPConnctor.Recv();

                    if (!Read_HandleRecvCommandPackage())
                    {
                        CloseConnection();
                        return false;
                    }
                    return ReadIOConn();
                }
            }
            catch (Exception Ex)
            {
                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "EXCEPTION_UPLOAD");
                CloseConnection();
                return false;
            }
        }

        /// <summary>
        /// Uses the same two-stage pattern as the write side. The order is Range_Confirm, an
        /// optional Range_Confirm2, VersionType_Get, VerifyCode_Get, then one Table_Read for each
        /// connection index from 0 to MaxConn-1.
        /// </summary>
        private ushort Read_GetNextCommandPackage()
        {
            switch (CurrentStep)
            {
                case Step_First:
                    CurrentStep = Step_Range_Confirm;
                    break;
                case Step_Range_Confirm:
                    if (SeriesId == SERIES_AS300)
                    {
                        CurrentStep = Step_Range_Confirm2;
                    }
                    else
                    {
                        CurrentStep = Step_VersionType_Get;
                    }                    
                    break;
                case Step_Range_Confirm2:
                    CurrentStep = Step_VersionType_Get;
                    break;
                case Step_VersionType_Get:
                    CurrentStep = Step_VerifyCode_Get;
                    break;
                case Step_VerifyCode_Get:
                    CurrentStep = Step_Table_Read;    
                    // Collected data is cleared just before the first table read, so a repeated
                    // Upload does not carry bytes over from an earlier run.
                    ResponsePureData = new List<byte>();
                    ResponsePureData.Clear();
                    break;
                
                case Step_Table_Read:
                    this.RWCountTemp = this.RWCountTemp + 1;
                    // The read loop ends as soon as the last index is passed, without any
                    // access-code request or release, because an upload never locks the
                    // controller.
                    if (this.RWCountTemp == this.MaxConn)
                    {
                        return RW_IO_End;
                    }
                    else
                    {
                        CurrentStep = Step_Table_Read;
                    }
                    break;
            }

            switch (CurrentStep)
            {
                case Step_Range_Confirm:
                    {
                        AHPacketFactory Msg_4229 = new AHPacketFactory();
                        Msg_4229.Set4229FuncParams(CommSetInfo.GetStationNo());
                        SendCommandPackage = Msg_4229.Pack(null, 0);
                    }
                    break;
                case Step_Range_Confirm2:
                    {
                        AHPacketFactory Msg_4221_2 = new AHPacketFactory();
                        Msg_4221_2.Set4221FuncParams(CommSetInfo.GetStationNo(), 0xFFFF, 0x0100, 0x01);
                        SendCommandPackage = Msg_4221_2.Pack(null, 0);
                    }
                    break;
                case Step_VersionType_Get:
                    {
                        AHPacketFactory Msg_4221 = new AHPacketFactory();
                        Msg_4221.Set4221FuncParams(CommSetInfo.GetStationNo(), 0x0600, 0x0000, 0x04);
                        SendCommandPackage = Msg_4221.Pack(null, 0);
                    }
                    break;
                case Step_VerifyCode_Get:
                    {
                        AHPacketFactory Msg_4221 = new AHPacketFactory();
                        Msg_4221.Set4221FuncParams(CommSetInfo.GetStationNo(), 0x0610, 0x0000, MaxConn * 2);
                        SendCommandPackage = Msg_4221.Pack(null, 0);
                    }
                    break;
                
                case Step_Table_Read:
                    // Blocks with a zero verify code are skipped, so the uploaded table contains
                    // only the occupied connections, packed together with no gaps.
                    if (VerifyCodeRecord[RWCountTemp] != 0)
                    {
                        AHPacketFactory Msg_4221 = new AHPacketFactory();
                        // The request length is given in words, so TOTAL_LENGTH must be even.
                        Msg_4221.Set4221FuncParams(CommSetInfo.GetStationNo(), 0x0601, RWCountTemp * 0x1000, this.DeLenthDefine.TOTAL_LENGTH / 2);
                        SendCommandPackage = Msg_4221.Pack(null, 0);
                    }
                    else
                    {
                        // Pass skips the send, and the next call moves on to the next index.
                        return RW_IO_Pass;
                    }
                    break;               
            }
            return RW_IO_ToDo;
        }

        /// <summary>
        /// Parses the upload replies with the same error-flag check as the download handler. Here
        /// the version step only picks the block layout, and the read step appends each payload to
        /// ResponsePureData.
        /// </summary>
        private bool Read_HandleRecvCommandPackage()
        {
            if (CurrentStep == Step_First)
            {
                XtraMessageBox.Show("Bug HandleRecvCommandPackage() FIRST_COMMAND_STEP");
                return false;
            }

            try
            {
                byte[] UnPackedRecvCommandPackage = null;
                bool UnPackFlag = CommgrConnector.Unpack(RecvCommandPackage);

                if (UnPackFlag == true)
                {
                    UnPackedRecvCommandPackage = new byte[CommgrConnector.Data.Length];
                    CommgrConnector.Data.CopyTo(UnPackedRecvCommandPackage, 0);
                }
                else
                {
                    ErrorMessage = Resx.MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                    return false;
                }

                switch (CurrentStep)
                {
                    case Step_Range_Confirm:
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)
                            {                                
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }

                            Array.Reverse(UnPackedRecvCommandPackage, 5, 2);
                            UInt16 TempHWPlcId = BitConverter.ToUInt16(UnPackedRecvCommandPackage, 5);
                            if (TempHWPlcId == SERIES_AS300)
                            {
                                this.SeriesId = TempHWPlcId;
                            }
                            else if (TempHWPlcId != ProjectInfo.GetHwPlcId())
                            {
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "PLC_ERROR");
                                return false;
                            }
                        }
                        break;
                    case Step_Range_Confirm2:
                        break;
                    case Step_VersionType_Get:
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                            // The upload only chooses the block length here; the data itself comes
                            // from the controller.
                            Array.Reverse(UnPackedRecvCommandPackage, 13, 2);
                            this.MaxConn = BitConverter.ToInt16(UnPackedRecvCommandPackage, 13);
                            Array.Reverse(UnPackedRecvCommandPackage, 9, 2);
                            this.Version = BitConverter.ToInt16(UnPackedRecvCommandPackage, 9).ToString();
                            if (Version == "1")
                            {
                                // This choice sets the length requested by each later table read.
                                this.DeLenthDefine.UseTag(this.TModuleInfo);
                            }
                            else
                            {
                                this.DeLenthDefine.NoUseTag(this.TModuleInfo);
                            }
                            MyLogger.Debug(NodeProtocol.EIP, "Upload version = " + this.Version);
                        }
                        break;
                    case Step_VerifyCode_Get:
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                            // The array is sized from the MaxConn just read, so it always matches
                            // the bound of the read loop.
                            VerifyCodeRecord = new UInt32[MaxConn];
                            for (int i = 0; i < MaxConn; i++)
                            {
                                Array.Reverse(UnPackedRecvCommandPackage, 9 + 4 * i, 4);
                            }

                            Buffer.BlockCopy(UnPackedRecvCommandPackage, 9, VerifyCodeRecord, 0, 4 * MaxConn);
                        }
                        break;
                    
                    case Step_Table_Read:
                        {
                            if ((UnPackedRecvCommandPackage[1] & 0x80) == 0x80)//   異常
                            {
                                string errorCode = "0x" + UnPackedRecvCommandPackage[3].ToString("X2") + UnPackedRecvCommandPackage[4].ToString("X2");
                                string error = Resx.MultiLanguage.GetString("Exception", "error" + errorCode);
                                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " " + error;
                                return false;
                            }
                            // The response word count at bytes 7–8 (high byte first) is doubled to
                            // get bytes; for example, 0x0014 gives 40 bytes, copied starting at
                            // byte 9.
                            ResponseDataByteSize = (UnPackedRecvCommandPackage[7] * 0x100 + UnPackedRecvCommandPackage[8]) * 2;

                            for (int i = 0; i < this.ResponseDataByteSize; i++)
                            {
                                // The byte count comes from the reply itself, not from
                                // TOTAL_LENGTH. A count larger than the reply raises an exception,
                                // and that ends the upload with the upload error message.
                                ResponsePureData.Add(UnPackedRecvCommandPackage[9 + i]);
                            }
                        }
                        break;
                    default:
                        XtraMessageBox.Show("Bug Unknown CurrentStep");
                        return false;
                }
                return true;
            }
            catch (Exception Ex)
            {
                // Returning false here makes ReadIOConn close the connection and stop.
                ErrorMessage = Resx.MultiLanguage.GetString("IOConn", "EXCEPTION_UPLOAD");
                return false;
            }
        }

        /// <summary>
        /// Called once at the end of each transfer, whether it succeeded or failed.
        /// </summary>
        private void CloseConnection()
        {
            if (TCPConnctor != null)
            {
                try
                {
                    TCPConnctor.Close();
                    // The reference is set to null so the next Download or Upload opens a new
                    // connection.
                    TCPConnctor = null;
                }
                catch (Exception ex)
                {
                    // A close failure is shown in a dialog but does not change the transfer
                    // result.
                    XtraMessageBox.Show(ex.ToString());
                }

                // Online edit state is cleared only when a connection object existed, even if
                // closing it threw an exception.
                this.TModuleInfo.OnlineEditDic.Clear();
            }
        }
    }
}
