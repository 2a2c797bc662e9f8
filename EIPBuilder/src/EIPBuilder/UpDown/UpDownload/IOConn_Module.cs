/*
 * Moves the I/O connection table of one module port between the project and the device, in either
 * direction, over a Communication object created for each transfer. Download and Upload open with
 * the same sequence: a range-confirm request, a four-word read at 0x600 that yields the table
 * version and the connection count, and a read of the per-connection verify codes at 0x610. A
 * false result from any step ends the chain. Download then writes blocks taken from the port's
 * .temp mapping file, while Upload reads the block of each used connection and saves the collected
 * bytes to that file. The steps pass state through fields (MaxConn, Version, the verify-code
 * arrays, DataList, the length definitions and ErrorMessage), so the version step has to run
 * before the steps that read them.
 */
using Delta.Communication.Protocol;
using Delta.IO;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DevExpress.XtraEditors;
using Delta.General;
using System.Windows.Forms;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

namespace EIPBuilder.UpDown.UpDownload
{
    /// <summary>
    /// Holds the state of one transfer for one module port. Download and Upload reset the block
    /// count and the communication object, but the version, connection count and verify codes are
    /// filled in by the steps as they run.
    /// </summary>
    class IOConn_Module
    {
        private const ushort SERIES_AS300 = 0x3000;
        private const ushort MaxDataByteSize = 980;
        /// <summary>
        /// Table version reported by the device, kept as decimal text and set by
        /// HandleStep_VersionType_Get. "1" selects the tagged layout and any other value selects
        /// the untagged one; Upload also passes it to the main form.
        /// </summary>
        private string Version;
        /// <summary>
        /// Mapping data read from the .temp file for a download, made of UpDownloadBlockCount
        /// blocks of deLenthDefine.TOTAL_LENGTH bytes each, placed one after another.
        /// </summary>
        private byte[] DataList;
        private int DataLen;
        /// <summary>
        /// Byte count of the last table-read reply payload, which is twice the word count given in
        /// the reply.
        /// </summary>
        private int ResponseDataByteSize;
        private ModuleInfo TModuleInfo;
        private IniHelper ini;
        private int TPortInx;
        private NodeInfo TNodeInfo;
        /// <summary>
        /// Passed by reference to each Communication call, so those calls can change it; no method
        /// in this class reads it directly.
        /// </summary>
        private ushort step;
        private TcpClientConnctor TCPConnctor;
        /// <summary>
        /// Block lengths (TOTAL_LENGTH, and AS300_MAX_TOTAL_LENGTH for AS300 modules). UseTag and
        /// NoUseTag switch the layout it holds, so every length read depends on whichever of these
        /// was called last.
        /// </summary>
        private DataExLenthDefine deLenthDefine;
        private MainForm Main_Form;
        private Communication communication;
        /// <summary>
        /// Number of whole blocks in DataList. It is set to zero at the start of each transfer and
        /// set again by ReadIniFile.
        /// </summary>
        private int UpDownloadBlockCount;
        /// <summary>
        /// Verify codes read from the device, indexed by connection number from 0 to MaxConn-1. A
        /// zero marks a connection for which the device holds nothing.
        /// </summary>
        private uint[] VerifyCodeRecord;
        /// <summary>
        /// Verify codes taken from the project file, indexed the same way. In monitor mode they are
        /// compared with VerifyCodeRecord to choose which connections to write.
        /// </summary>
        private uint[] VerifyCodeFromFile;
        private uint ScannerIPAddress;
        /// <summary>
        /// Connection count. It is 128 only until HandleStep_VersionType_Get replaces it with the
        /// device's value, which then sizes the verify-code read and every per-connection loop and
        /// array.
        /// </summary>
        private short MaxConn = 128;
        /// <summary>
        /// Last failure text, filled by the step handlers and by Communication calls, and copied
        /// into the ReturnMessage by Download and Upload.
        /// </summary>
        private string ErrorMessage = "";
        private COMMGRLib CommgrConnector = new COMMGRLib();
        /// <summary>
        /// Keeps the port's IP address as the scanner address for later Communication objects and
        /// sets the driver type on a new length definition. portInx must be a valid index into
        /// moduleInfo.PortList. The as cast leaves Main_Form null if mainForm is not a MainForm.
        /// </summary>
        public IOConn_Module(ModuleInfo moduleInfo, int portInx, System.Windows.Forms.Form mainForm, NodeInfo nodeInfo)
        {
            TModuleInfo = moduleInfo;
            TPortInx = portInx;
            Main_Form = mainForm as MainForm;
            TNodeInfo = nodeInfo;
            ScannerIPAddress = moduleInfo.PortList[portInx].IPAddr;

            deLenthDefine = new DataExLenthDefine(moduleInfo);
            deLenthDefine.SetDriverType(CommSetInfo.GetDriverType());
        }

        public bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            // project\cpuCreateTime\moduleCreateTime_P{port}.temp is the same mapping file that
            // ReadIniFile reads and Upload writes; for example, port 1 gives a name ending in
            // _P1.temp.
            string FileName = ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp"; //儲存DataMapping file
            // The RtuIOConn object is not stored; only its construction with this file name
            // happens here.
            new RtuIOConn(TModuleInfo, FileName, true);

            // Set to zero before the steps run; ReadIniFile sets it again when it reads the
            // mapping file.
            UpDownloadBlockCount = 0;
            communication = new Communication(TModuleInfo, ScannerIPAddress);
            message = new ReturnMessage();
            // On failure the connection is closed and the stored ErrorMessage is returned; on
            // success DownloadStep has already closed it.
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

        /// <summary>
        /// Runs the range-confirm, version and verify-code steps, then writes the table. The write
        /// is skipped only when no mapping data is loaded and every device verify code is zero,
        /// because then there is nothing to send and nothing to clear.
        /// </summary>
        private bool DownloadStep()
        {
            bool isDownload= true;
            byte[] SendCommandPackage = null;
            byte[] RecvCommandPackage = null;
            bool Result = Write_Step_Range_Confirm(ref SendCommandPackage, RecvCommandPackage);
            if (!Result)
            {
                return false;
            }
            Result = Step_VersionType_Get(ref SendCommandPackage, RecvCommandPackage, isDownload);
            if (!Result)
            {
                return false;
            }
            Result = Step_VerifyCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!Result)
            {
                return false;
            }
            if (DataList == null)
            {
                // Looks for a connection the device still holds; i reaching MaxConn means every
                // code is zero. For example, with MaxConn 4 and codes {0,0,7,0} the loop stops at
                // i=2, and the table write runs so that TableWrite clears that entry with a blank
                // block.
                int i = 0;
                for (; i < MaxConn; i++)
                {
                    if (VerifyCodeRecord[i] != 0)
                        break;
                }
                if (i != MaxConn)
                {
                    Result = Step_Table_Write(ref SendCommandPackage, RecvCommandPackage);
                    if (!Result)
                    {
                        return false;
                    }
                }
            }
            else
            {
                Result = Step_Table_Write(ref SendCommandPackage, RecvCommandPackage);
                if (!Result)
                {
                    return false;
                }
            }
            CloseConnection();
            return true;
        }

        /// <summary>
        /// Reads the device table into the port's .temp file, creating the CPU's folder if needed,
        /// then asks the main form to rebuild its table with the reported Version. If the main form
        /// returns false, the UPLOAD_CANCEL message is returned, but the file has already been
        /// overwritten by then.
        /// </summary>
        public bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            UpDownloadBlockCount = 0;
            communication = new Communication(TModuleInfo, ScannerIPAddress);
            message = new ReturnMessage();
            List<byte> ResponsePureData = new List<byte>();

            bool result = UploadStep(ref ResponsePureData);
            if (!result)
            {
                message.ErrorMessage = ErrorMessage;
                CloseConnection();
                return false;
            }

            string FolderPath = ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
            if (!Directory.Exists(FolderPath))
            {
                Directory.CreateDirectory(FolderPath);
            }

            string FileName = FolderPath + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
            IniHelper ini = new IniHelper(FileName);
            // Writes the raw bytes of every used connection under IO_CONN/MAP_DATA, in connection
            // order; when no connection is used, the count is zero.
            ini.WriteMultiKey("IO_CONN", "MAP_DATA", ResponsePureData.ToArray(), ResponsePureData.Count);

            //擷取到的Data，建立新Table
            if (!Main_Form.UpdateAfterUploadTable_Module(TModuleInfo, TPortInx, TNodeInfo, Version))
            {
                message.ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "UPLOAD_CANCEL");
                return false;
            };

            return true;
        }

        /// <summary>
        /// Runs the same opening steps as a download, then reads each connection that has a nonzero
        /// verify code and appends its bytes to ResponsePureData.
        /// </summary>
        private bool UploadStep(ref List<byte> ResponsePureData)
        {
            bool isDownload = false;
            byte[] SendCommandPackage = null;
            byte[] RecvCommandPackage = null;
            bool Result = Write_Step_Range_Confirm(ref SendCommandPackage, RecvCommandPackage);
            if (!Result)
            {
                return false;
            }
            Result = Step_VersionType_Get(ref SendCommandPackage, RecvCommandPackage, isDownload);
            if (!Result)
            {
                return false;
            }
            Result = Step_VerifyCode_Get(ref SendCommandPackage, RecvCommandPackage);
            if (!Result)
            {
                return false;
            }
            Result = Step_Table_Read(ref SendCommandPackage, RecvCommandPackage, ref ResponsePureData);
            if (!Result)
            {
                return false;
            }
            CloseConnection();

            Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!Result)
            {
                return false;
            }
            byte[] recvBuf = null;

            Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
            if (!Result)
            {
                return false;
            }

            return true;            
        }

        /// <summary>
        /// Sends the 4255 request and passes the pure reply data to
        /// Communication.HandleStep_Range_Confirm. RecvCommandPackage is passed by value, so the
        /// reply buffer stays local to this step.
        /// </summary>
        private bool Write_Step_Range_Confirm(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool Result = communication.Send4255(ref SendCommandPackage);
            if (!Result)
            {
                return false;
            }

            Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!Result)
            {
                return false;
            }
            byte[] recvBuf = null;

            Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
            if (!Result)
            {
                return false;
            }

            Result = communication.HandleStep_Range_Confirm(ref recvBuf, ref ErrorMessage, ref step, false);
            if (!Result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads four words starting at 0x600. The reply's first data word (bytes 9-10) is the
        /// version and its third (bytes 13-14) is the connection count, so this step must run
        /// before Step_VerifyCode_Get, whose request size depends on MaxConn.
        /// </summary>
        private bool Step_VersionType_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage, bool isDownload)
        {
            //For VersionType
            bool Result = communication.Send4254(0x600, 0, 0x04, ref SendCommandPackage);
            if (!Result)
            {
                return false;
            }

            Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!Result)
            {
                return false;
            }
            byte[] recvBuf = null;

            Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
            if (!Result)
            {
                return false;
            }
            Result = HandleStep_VersionType_Get(recvBuf, isDownload);
            if (!Result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each verify code is 32 bits, so two words are requested per connection; with MaxConn 128
        /// this asks for 256 words, which is 512 bytes of data.
        /// </summary>
        private bool Step_VerifyCode_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            //For Verify
            bool Result = communication.Send4254(0x610, 0, MaxConn * 2, ref SendCommandPackage); //the start addr corresponds to the DATAEX.EDS & the count corresponds to the document.
            if (!Result)
            {
                return false;
            }

            Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
            if (!Result)
            {
                return false;
            }
            byte[] recvBuf = null;

            Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
            if (!Result)
            {
                return false;
            }
            Result = HandleStep_VerifyCode_Get(recvBuf);
            if (!Result)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Walks every connection index and builds one packet per index with TableWrite; when
        /// TableWrite sets pass, nothing is exchanged for that index. In monitor mode only indexes
        /// whose device code differs from the file's code are touched, so matching connections are
        /// left as they are. Otherwise all MaxConn indexes go through TableWrite.
        /// </summary>
        private bool Step_Table_Write(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            for (int i = 0; i < MaxConn; i++)
            {
                // Monitor mode compares against VerifyCodeFromFile, which only ReadIniFile fills,
                // so this path relies on the version step having read the file.
                if (ProjectInfo.IsMonitor)
                {
                    if (VerifyCodeRecord[i] != VerifyCodeFromFile[i])
                    {
                        bool pass = false;
                        bool Result = TableWrite(ref SendCommandPackage, i, out pass);
                        if (!Result)
                        {
                            return false;
                        }
                        if (!pass) //can down
                        {
                            // The packet built by TableWrite goes to RecvCommandPacket, and the
                            // reply is checked only for an exception code.
                            Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (!Result)
                            {
                                return false;
                            }
                            byte[] recvBuf = null;

                            Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
                            if (!Result)
                            {
                                return false;
                            }
                            Result = HandleTableCheck(ref recvBuf);
                            if (!Result)
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    bool pass = false;
                    bool Result = TableWrite(ref SendCommandPackage, i, out pass);
                    if (!Result)
                    {
                        return false;
                    }
                    if (!pass) //can down
                    {
                        Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                        if (!Result)
                        {
                            return false;
                        }
                        byte[] recvBuf = null;

                        Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
                        if (!Result)
                        {
                            return false;
                        }
                        Result = HandleTableCheck(ref recvBuf);
                        if (!Result)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For each connection with a nonzero device verify code, reads TOTAL_LENGTH bytes
        /// (TOTAL_LENGTH/2 words) from address i*0x1000. Connections with code zero add nothing, so
        /// the result holds only the used connections, in index order.
        /// </summary>
        private bool Step_Table_Read(ref byte[] SendCommandPackage, byte[] RecvCommandPackage, ref List<byte> ResponsePureData)
        {
            for (int i = 0; i < MaxConn; i++)
            {
                if (VerifyCodeRecord[i] != 0x00)
                {
                    // AS300 modules fetch the block in pieces of at most AS300_MAX_TOTAL_LENGTH
                    // bytes, each piece in its own request.
                    if (EIPCommon.IsAS300Series(TModuleInfo.DeltaModuleId))
                    {
                        MyLogger.Debug(NodeProtocol.EIP, "**********Upload Read Start**********");
                        MyLogger.Debug(NodeProtocol.EIP, "Step_Table_Read DeLenthDefine.TOTAL_LENGTH / 2 = " + (deLenthDefine.TOTAL_LENGTH / 2));

                        int offset = 0;
                        int actualGetCount = 0;
                        int remain = deLenthDefine.TOTAL_LENGTH;

                        // The byte offset is added directly onto the address. For example, with
                        // TOTAL_LENGTH 300, a maximum of 200 and connection 2, the first request
                        // is at 0x2000 for 100 words and the second at 0x2000+200 for 50 words;
                        // after that remain is zero and the loop ends.
                        while (remain > 0)
                        {
                            if (remain > deLenthDefine.AS300_MAX_TOTAL_LENGTH)
                            {
                                actualGetCount = deLenthDefine.AS300_MAX_TOTAL_LENGTH;
                            }
                            else
                            {
                                actualGetCount = remain;
                            }

                            MyLogger.Debug(NodeProtocol.EIP, "actualGetCount / 2 = " + (actualGetCount / 2));
                            MyLogger.Debug(NodeProtocol.EIP, "BeginAddr = " + (i * 0x1000 + offset));

                            bool Result = communication.Send4254(0x601, i * 0x1000 + offset, actualGetCount / 2, ref SendCommandPackage);
                            if (!Result)
                            {
                                return false;
                            }

                            Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                            if (!Result)
                            {
                                return false;
                            }
                            byte[] recvBuf = null;
                            Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
                            if (!Result)
                            {
                                return false;
                            }

                            // Each piece is collected in a new list before it is appended, so a
                            // failed piece adds nothing to ResponsePureData; pieces read earlier
                            // stay in it.
                            List<byte> Temp = new List<byte>();
                            Result = Handle_Step_Table_Read(recvBuf, ref Temp);
                            if (!Result)
                            {
                                return false;
                            }

                            MyLogger.Debug(NodeProtocol.EIP, "temp length = " + Temp.Count);
                            foreach (byte value in Temp)
                            {
                                ResponsePureData.Add(value);
                            }

                            offset = offset + actualGetCount;
                            remain = remain - actualGetCount;
                        }

                        MyLogger.Debug(NodeProtocol.EIP, "**********Upload Read End**********");
                    }
                    else
                    {
                        // Other modules read the whole block in one request and append it directly
                        // into ResponsePureData.
                        bool Result = communication.Send4254(0x601, i * 0x1000, deLenthDefine.TOTAL_LENGTH/2, ref SendCommandPackage);
                        if (!Result)
                        {
                            return false;
                        }

                        Result = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);
                        if (!Result)
                        {
                            return false;
                        }
                        byte[] recvBuf = null;

                        Result = communication.CreateCommgrRecvBuf(ref recvBuf, RecvCommandPackage, ref ErrorMessage, ref step); //Back To Send Data Pure Data
                        if (!Result)
                        {
                            return false;
                        }
                        Result = Handle_Step_Table_Read(recvBuf, ref ResponsePureData);
                        if (!Result)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The reply layout used by every handler here: the high bit of byte 1 flags an exception,
        /// bytes 3-4 hold its code, bytes 7-8 hold the word count in big-endian order, and data
        /// starts at byte 9. Any index error is caught, shown in a message box and returned as
        /// false.
        /// </summary>
        private bool Handle_Step_Table_Read(byte[] recvBuf, ref List<byte> ResponsePureData)
        {
            try
            {
                //Response Exception Code
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    // For example, bytes 3 and 4 of 0x00 and 0x02 give "0x0002", which is looked
                    // up under the key "error0x0002".
                    string result = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string MLResult = Resource.Resx.MultiLanguage.GetString("Exception", "error" + result);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + result + " " + MLResult;
                    return false;
                }

                // For example, bytes 7 and 8 of 0x00 and 0x32 mean 50 words, so 100 bytes are
                // copied from index 9 through 108.
                ResponseDataByteSize = (recvBuf[7] * 256 + recvBuf[8]) * 2;
                
                for (int i = 0; i < ResponseDataByteSize; i++)
                {
                    ResponsePureData.Add(recvBuf[9 + i]);
                }
            
            }
            catch (Exception e)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString() + "\nHandle_Step_Table_Read Error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks a table-write reply only for the exception flag; the rest of the reply is not
        /// read.
        /// </summary>
        private bool HandleTableCheck(ref byte[] recvBuf)
        {
            try
            {
                //Response Exception Code
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string result = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string MLResult = Resource.Resx.MultiLanguage.GetString("Exception", "error" + result);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + result + " " + MLResult;
                    return false;
                }
            }
            catch (Exception e)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString() + "\nTable Write Error");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Turns the reply data into VerifyCodeRecord; each code arrives as four big-endian bytes,
        /// starting at offset 9.
        /// </summary>
        private bool HandleStep_VerifyCode_Get(byte[] recvBuf)
        {
            try
            {
                //Response Exception Code
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string result = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string MLResult = Resource.Resx.MultiLanguage.GetString("Exception", "error" + result);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + result + " " + MLResult;
                    return false;
                }


                for (int i = 0; i < MaxConn; i++)
                {
                    // Reversing each 4-byte group in place puts it into the order BlockCopy reads
                    // on a little-endian host. For example, 00 00 01 2C becomes 2C 01 00 00, which
                    // reads as 300. The reply buffer itself is changed.
                    Array.Reverse(recvBuf, 9 + 4 * i, 4);
                }
                // The array is rebuilt using the current MaxConn, so its length matches the count
                // this transfer reported.
                VerifyCodeRecord = new uint[MaxConn];
                Buffer.BlockCopy(recvBuf, 9, VerifyCodeRecord, 0, 4 * MaxConn);
            }
            catch (Exception e)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString() + "\nCreate VerifyCodeRecord Error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the write packet for connection count but does not send it; pass set to true
        /// tells the caller to skip the exchange. The packet is a 4253 write of TOTAL_LENGTH/2
        /// words at count*0x1000, the same address Step_Table_Read reads from.
        /// </summary>
        private bool TableWrite(ref byte[] SendCommandPackage, int count, out bool pass)
        {
            try
            {
                pass = false;
                // A connection with a block in DataList (the one whose connection table index is
                // count) is sent from it; any other is either cleared with a blank block or
                // skipped when the device already holds nothing.
                int block = DataExFileProcess.BlockOf(DataList, UpDownloadBlockCount, deLenthDefine.TOTAL_LENGTH, count);
                if (block < 0)
                {
                    if (VerifyCodeRecord[count] != 0)
                    {
                        AHPacketFactory PacketFactory = new AHPacketFactory();
                        PacketFactory.Set4253FuncParams(
                            CommSetInfo.GetStationNo(),
                            TModuleInfo.Rack,  //Rack ID, Default : 0x00
                            TModuleInfo.Slot,  //Slot ID, Default : 0x04
                            0x601,
                            count * 0x1000,
                            deLenthDefine.TOTAL_LENGTH / 2);

                        // A zeroed block carrying only the connection number: byte 1 takes the
                        // first byte of BitConverter.GetBytes(count), which is the low byte on a
                        // little-endian host.
                        byte[] Data = new byte[deLenthDefine.TOTAL_LENGTH];

                        for (int i = 0; i < deLenthDefine.TOTAL_LENGTH; i++)
                        {
                            Data[i] = 0;
                        }
                        byte[] item = BitConverter.GetBytes(count);
                        Data[1] = item[0];

                        DataExFileProcess process = DataExFileProcess.GetInstance(TModuleInfo);

                        //Sum
                        ushort lrc = process.CalculateLRC(Data, (deLenthDefine.TOTAL_LENGTH - 2));
                        // The LRC covers every byte except the last two and is stored high byte
                        // first; for example, an LRC of 0x1234 puts 0x12 at TOTAL_LENGTH-2 and
                        // 0x34 at TOTAL_LENGTH-1.
                        byte Low = (byte)(lrc & 0xff);
                        byte High = (byte)((lrc >> 8) & 0xff);
                        Data[(deLenthDefine.TOTAL_LENGTH - 2)] = High;
                        Data[(deLenthDefine.TOTAL_LENGTH - 1)] = Low;
                        SendCommandPackage = PacketFactory.Pack(Data, Data.Length);
                        return true;
                    }

                    // Neither the device nor the file has anything for this index, so no packet is
                    // built and SendCommandPackage is left as it was.
                    pass = true;
                    return true;
                }

                AHPacketFactory PacketFactory2 = new AHPacketFactory();
                PacketFactory2.Set4253FuncParams(
                        CommSetInfo.GetStationNo(),
                        TModuleInfo.Rack,  //Rack ID, Default : 0x00
                        TModuleInfo.Slot,  //Slot ID, Default : 0x04
                        0x601,
                        count * 0x1000,
                        deLenthDefine.TOTAL_LENGTH / 2);
                byte[] Data2 = new byte[deLenthDefine.TOTAL_LENGTH];
                // Block i starts at TOTAL_LENGTH * i; e.g. with a 100-byte block, block 3 is bytes
                // 300 to 399 of DataList.
                Array.Copy(DataList, (deLenthDefine.TOTAL_LENGTH * block), Data2, 0, deLenthDefine.TOTAL_LENGTH);

                // Blocks from the file are sent exactly as stored, including their checksum; no
                // LRC is computed here.
                SendCommandPackage = PacketFactory2.Pack(Data2, deLenthDefine.TOTAL_LENGTH);

            }
            catch (Exception e)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString() + "\nTable Write Error");
                pass = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the version and connection count from the 0x600 reply and selects the data layout.
        /// On a download, the mapping file is loaded through ReadIniFile; on an upload, only the
        /// length definition is switched, so the later reads use the matching block size. A false
        /// result from ReadIniFile is reported as NoSupportTag.
        /// </summary>
        private bool HandleStep_VersionType_Get(byte[] recvBuf, bool isDownload)
        {
            try
            {
                //Response Exception Code
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    string result = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    string MLResult = Resource.Resx.MultiLanguage.GetString("Exception", "error" + result);
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + result + " " + MLResult;
                    return false;
                }

                // Both fields are big-endian words; swapping each pair lets BitConverter read them
                // on a little-endian host. Later steps size their loops and arrays from the
                // MaxConn set here.
                Array.Reverse(recvBuf, 13, 2);
                MaxConn = BitConverter.ToInt16(recvBuf, 13);

                Array.Reverse(recvBuf, 9, 2);
                Version = BitConverter.ToInt16(recvBuf, 9).ToString();

                bool Result = true;
                // Version is compared as decimal text, so only a device reporting exactly 1 takes
                // the tagged path; 0, 2 or any other value takes the untagged one.
                if (Version == "1")
                {
                    //---------------
                    // DataMapping File
                    //---------------
                    if(isDownload)
                    {
                        Result = ReadIniFile(DataMappingFile.Temp);
                    }
                    else
                    {
                        deLenthDefine.UseTag(TModuleInfo);
                    }
                    //---------------
                }
                else
                {
                    //---------------
                    // DataMapping File
                    //---------------
                    if(isDownload)
                    {
                        Result = ReadIniFile(DataMappingFile.NoTag);
                    }
                    else
                    {
                        deLenthDefine.NoUseTag(TModuleInfo);
                    }
                    //---------------
                }
                if (!Result)
                {
                    ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "NoSupportTag");
                    return false;
                }
            }
            catch (Exception e)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString() + "\nCreate MaxConn Error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the port's mapping file into DataList and the file's verify codes into
        /// VerifyCodeFromFile. It starts with tagged block lengths, and whether the stored length
        /// divides evenly by them decides how an untagged device is handled.
        /// </summary>
        private bool ReadIniFile(DataMappingFile file)
        {
            try
            {
                String fileName = "";
                fileName = ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp"; //儲存DataMapping file

                deLenthDefine.UseTag(TModuleInfo);

                IniHelper ini = new IniHelper(fileName);
                byte[] buff = new byte[deLenthDefine.TOTAL_LENGTH * 150];
                int len = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref buff);

                // For an untagged device (NoTag), data that divides into whole tagged blocks is
                // rewritten in the file by RestoreDataMapping, and data that does not is read
                // again with untagged lengths. In the tagged case the data is used as read.
                if (len % deLenthDefine.TOTAL_LENGTH == 0)
                {
                    if (file == DataMappingFile.NoTag)
                    {
                        RestoreDataMapping(fileName, ini);
                    }
                }
                else
                {
                    if (file == DataMappingFile.NoTag)
                    {
                        deLenthDefine.NoUseTag(TModuleInfo);

                        buff = new byte[deLenthDefine.TOTAL_LENGTH * 150];
                        len = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref buff);
                    }
                }

                DataList = new byte[len];
                Array.Copy(buff, 0, DataList, 0, len);
                // Only whole blocks are counted; for example, with 100-byte blocks and 350 bytes
                // read, the count is 3.
                UpDownloadBlockCount = len / deLenthDefine.TOTAL_LENGTH;

                string reservePath = ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";

                string[] ProductName = new string[MaxConn];
                string[] ProductCode = new string[MaxConn];

                // Starts at all zeros before ReadFileToGetVerify fills it from the same .temp
                // path.
                VerifyCodeFromFile = new uint[MaxConn];
                
                for (int i = 0; i < MaxConn; i++)
                {
                    VerifyCodeFromFile[i] = 0;
                }

                DataExFileProcess process = DataExFileProcess.GetInstance(TModuleInfo);

                process.ReadFileToGetVerify(process, reservePath, ref VerifyCodeFromFile, ref ProductName, ref ProductCode, TModuleInfo, Version);
            }
            catch (Exception e)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites the file's mapping data in the version "1" layout: it unpacks the data with
        /// tagged lengths, sets each packet's 12-byte reserved field to zeros, then packs and saves
        /// it again through SaveBackToDataExFile.
        /// </summary>
        private void RestoreDataMapping(string fileName, IniHelper ini)
        {
            string version = "1";

            DataExFileProcess process = DataExFileProcess.GetInstance(TModuleInfo);
            process.deLenthDefine.UseTag(TModuleInfo);

            byte[] buff = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];
            int len = ini.ReadMultiKey("IO_CONN", "MAP_DATA", ref buff);

            int blockCount = len / process.deLenthDefine.TOTAL_LENGTH;

            DataExFwPacket[] saveItem = new DataExFwPacket[blockCount];

            process.Unpack(buff, len, blockCount, ref saveItem, TModuleInfo, version);

            byte[] productCode = new byte[12];
            for (int i = 0; i < productCode.Length; i++)
            {
                productCode[i] = 0x00;
            }

            // Every packet is given the same array instance, so changing those bytes through one
            // packet changes them for all.
            for (int i = 0; i < saveItem.Length; i++)
            {
                saveItem[i].reserved = productCode;
            }

            SaveBackToDataExFile(blockCount, fileName, saveItem, TModuleInfo, process, version, ini);
        }

        /// <summary>
        /// Packs each block, stamps its verify code and LRC, and writes all the blocks in order
        /// under IO_CONN/MAP_DATA; with zero blocks the key is written empty.
        /// </summary>
        private void SaveBackToDataExFile(int blockCount, string fileName, DataExFwPacket[] saveItem, ModuleInfo TModuleInfo, DataExFileProcess process, string version, IniHelper ini)
        {
            if (blockCount == 0)
            {
                ini.WriteMultiKey("IO_CONN", "MAP_DATA", null, 0);
                return;
            }

            byte[] buff = new byte[process.deLenthDefine.TOTAL_LENGTH * blockCount];

            byte[][] msg = new byte[blockCount][];

            for (int k = 0; k < blockCount; k++)
            {
                msg[k] = process.Pack(saveItem[k], TModuleInfo);

                // The verify code is written first because the LRC computed next covers bytes 2-5
                // as well; doing it in the other order would leave the LRC out of date.
                uint verifyCode = process.CalculateVerifyCode(msg[k], (process.deLenthDefine.TOTAL_LENGTH - 2));
                byte[] verifyCodeByte = BitConverter.GetBytes(verifyCode);

                // Stores the code in big-endian order in bytes 2-5: on a little-endian host,
                // 0x0000012C is written as 00 00 01 2C.
                for (int i = 0; i <= 3; i++)
                {
                    msg[k][2 + i] = verifyCodeByte[3 - i];
                }

                ushort lrc = process.CalculateLRC(msg[k], (process.deLenthDefine.TOTAL_LENGTH - 2));
                byte Low = (byte)(lrc & 0xff);
                byte High = (byte)((lrc >> 8) & 0xff);
                msg[k][(process.deLenthDefine.TOTAL_LENGTH - 2)] = High;
                msg[k][(process.deLenthDefine.TOTAL_LENGTH - 1)] = Low;

                for (int i = 0; i < (process.deLenthDefine.TOTAL_LENGTH); i++)
                {
                    // Block k lands at offset TOTAL_LENGTH*k, the same layout TableWrite copies
                    // from.
                    buff[(process.deLenthDefine.TOTAL_LENGTH * k) + i] = msg[k][i];
                }
            }
            ini.WriteMultiKey("IO_CONN", "MAP_DATA", buff, (process.deLenthDefine.TOTAL_LENGTH * blockCount));
        }

        /// <summary>
        /// Closes and clears TCPConnctor if it is set. A failure to close is shown in a message box
        /// and not passed on, and the field then stays set; calling this again after a successful
        /// close does nothing.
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
                catch (Exception e)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(e.ToString());
                }
            }
        }


    }
}
