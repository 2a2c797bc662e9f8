/*
 * Checks a rack/slot module against the project, reads its connection count and verify codes,
 * compares them with the project's .temp table, then polls the module's status table every 3 s and
 * hands it to DataExchForm. IOConn_StartMonitor seeds the .temp file and calls IOConnOnLine, which
 * loops. In each pass, Read_GetNextCommandPackage advances CurrentStep and builds a request,
 * CommgrConnector packs it, the request goes out over a reused TcpClientConnctor, and
 * Read_HandleRecvCommandPackage parses the reply into shared fields. MaxConn, VerifyCodeRecord,
 * VerifyCodeFromFile and MonitorStatus are filled by earlier steps and read by later ones, so the
 * step order must hold. A nonzero status closes the connection and ends the loop, and an exception
 * ends it with status 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using DevExpress.XtraEditors;
using Delta.Communication;
using Delta.Communication.Protocol;
using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;      
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

namespace EIPBuilder.UpDown  
{
    /// <summary>
    /// Module version of the monitor. It addresses a rack/slot module with function 4254 requests
    /// instead of the controller itself. It has no Range_Confirm2 step and no .NoTag handling.
    /// </summary>
    class CommIOConn_Monitor_Module 
    {
        /// <summary>
        /// No request is built or parsed for Step_First. It only seeds the first transition, and
        /// the reply handler rejects it with status 7.
        /// </summary>
        private const UInt16 Step_First = 0;
        private const UInt16 Step_Range_Confirm = 1;
        /// <summary>
        /// The numbering differs from the controller class. Order is still First, Range_Confirm,
        /// VersionType_Get, VerifyCode_Get, then Table_Monitor repeated.
        /// </summary>
        private const UInt16 Step_Table_Monitor = 2;
        private const UInt16 Step_VerifyCode_Get = 3;
        private const UInt16 Step_VersionType_Get = 4;
        private const UInt16 RW_IO_End = 0;
        private const UInt16 RW_IO_Pass = 1;
        /// <summary>
        /// Returned as status 2 when the module's verify codes disagree with the file. IOConnOnLine
        /// treats it like any other nonzero status and stops.
        /// </summary>
        private const UInt16 RW_IO_ToRead = 2;
        private const UInt16 MaxDataByteSize = 980;
        /// <summary>
        /// Decimal text of the version word from the version/type reply. It is passed with the
        /// .temp path to ReadFileToGetVerify.
        /// </summary>
        private string Version;
        /// <summary>
        /// Only Read_GetNextCommandPackage changes this. The reply handler reads it to know which
        /// reply it is parsing, so the two calls must alternate one to one.
        /// </summary>
        private UInt16 CurrentStep;         
        private Byte[] SendCommandPackage;
        private Byte[] RecvCommandPackage;           
        private int ResponseDataByteSize;
        /// <summary>
        /// Scratch buffer for one table reply. It is cleared before each table request and again
        /// after the copy into MonitorStatus.
        /// </summary>
        private List<Byte> ResponsePureData;

        private ModuleInfo TModuleInfo;
        private int TPortInx;
        private NodeInfo TNodeInfo;

        private int BeginningWord;
        private bool checkTable;
        /// <summary>
        /// Null until the first send and again after a successful CloseConnection.
        /// </summary>
        private TcpClientConnctor TCPConnctor;

        /// <summary>
        /// Index of the first zero verify code, which is the number of used connections. It is
        /// passed to the form with each status table.
        /// </summary>
        private int BlockCount;
        private uint[] VerifyCodeRecord;
        /// <summary>
        /// Codes read from the .temp file, zero where the file gives none, compared index by index
        /// with VerifyCodeRecord.
        /// </summary>
        private uint[] VerifyCodeFromFile;
        private string[] FileIPs;
        private string[] FileDevNames;
        /// <summary>
        /// Two words per connection, sized MaxConn*2 in VerifyCode_Get and overwritten by every
        /// table reply.
        /// </summary>
        private UInt16[] MonitorStatus;
        private Int32 RackId;
        private Int32 SlotId;
        private DataExchForm Master_Form;
        /// <summary>
        /// Overwritten by the version/type reply, and it sizes all later arrays and requests.
        /// </summary>
        private Int16 MaxConn = 128; 

        /// <summary>
        /// Pack wraps each outgoing request, and Unpack checks a reply and exposes its payload as
        /// Data.
        /// </summary>
        public COMMGRLib CommgrConnector = new COMMGRLib();

        /// <summary>
        /// Set by the failing step and shown by IOConn_StartMonitor through ShowOnlineException.
        /// </summary>
        private string ErrorMessage = "";
        private static int PING_TIMEOUT = 3000;

        /// <summary>
        /// mainForm is cast with as, so Master_Form is null when the form is not a DataExchForm.
        /// </summary>
        public CommIOConn_Monitor_Module(ModuleInfo moduleInfo, int portInx, NodeInfo nodeInfo, Form mainForm)
        {
            TModuleInfo = moduleInfo;
            TPortInx = portInx;
            TNodeInfo = nodeInfo;
            Master_Form = mainForm as DataExchForm;
        }

        /// <summary>
        /// Returns 7 when no .temp or .dmp table exists. Any other nonzero value is a failed step,
        /// which has been logged and shown on the form.
        /// </summary>
        public UInt16 IOConn_StartMonitor(bool checkTableDiff)
		{
			// Each start restarts the step chain from the beginning and clears the block count
			// from a previous run.
			CurrentStep = Step_First;
            checkTable = checkTableDiff;
            BlockCount = 0;
            // Rack and slot are copied once, so every request of this run targets the module
            // position held at start.
            RackId = TModuleInfo.Rack;
            SlotId = TModuleInfo.Slot;
            BeginningWord = 0;
            // Example: port index 2 and module creation time T give T_P2.dmp and T_P2.temp under
            // the CPU module's folder.
            String copath = Utility.ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
            String tfile = copath + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".dmp";
            string tempFilePath = "";

            tempFilePath = copath + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";

            // The .temp copy is seeded from the .dmp only when it is missing, so an existing .temp
            // is kept across starts.
            if (!File.Exists(tempFilePath))
            {
                if (File.Exists(tfile))
                {
                    File.Copy(tfile, tempFilePath, true);
                }
                else
                    return 7;
            }
			UInt16 status = IOConnOnLine();

			if (status != 0)
            {
                // The log file is opened in append mode, and each failure adds one line stamped
                // with the short time.
                StreamWriter log_monitor = new StreamWriter(Application.StartupPath + "\\DataExMonitorLog.txt", true);
                using (log_monitor) {
                    log_monitor.WriteLine("監控失敗 " + DateTime.Now.ToString("t"));
                    log_monitor.Close();
                }
				Master_Form.ShowOnlineException(ErrorMessage, status);
                // Blocks the calling thread for 3 s after the error is shown.
                Thread.Sleep(3000);
            }
			return status;
        }

        /// <summary>
        /// Loops once per step and once per 3 s monitoring cycle, until a step returns nonzero
        /// or an exception is caught.
        /// </summary>
        private UInt16 IOConnOnLine()
        {
            try
            {
                while (true)
                {
                // Only the Table_Monitor verify-code check can return nonzero here, and then no
                // request is sent.
                UInt16 status = Read_GetNextCommandPackage();
                if (status != 0) { CloseConnection(); return status; }
                
                Byte[] encodePackage = CommgrConnector.Pack(SendCommandPackage, SendCommandPackage.Length);
                if (TCPConnctor == null)
                {
                    TCPConnctor = new TcpClientConnctor();
                }

                // The connection is opened to the local communication service only when it is
                // missing or dropped, and otherwise reused between steps.
                if (!TCPConnctor.IsConnected())
                    TCPConnctor.Open("127.0.0.1", 8895);
                TCPConnctor.Send(encodePackage, encodePackage.Length);
                // The reply is handed to Read_HandleRecvCommandPackage through RecvCommandPackage,
                // which holds the reply for the step just sent.
                RecvCommandPackage = TCPConnctor.Recv();
                status = Read_HandleRecvCommandPackage();

                if (status != 0)
                {
                    StreamWriter log_monitor = new StreamWriter(Application.StartupPath + "\\DataExMonitorLog.txt", true);
                    using (log_monitor)
                    {
                        log_monitor.WriteLine("exception: " + ErrorMessage + " " + DateTime.Now.ToString("t"));
                        log_monitor.Close();
                    }
					CloseConnection();
                    return status;
                }

                // Setup steps go straight on to the next request. Only table replies reach the
                // form and are followed by the 3 s pause.
                if (CurrentStep == Step_Table_Monitor)
                {
                    Master_Form.UpdateAfterMonitor(MonitorStatus, BlockCount);
                    Thread.Sleep(3000);
                }

                }
            }
            catch (System.Exception Ex)
            {
                // This path does not call CloseConnection, so TCPConnctor keeps its connector, and
                // the next start reuses it if it is still connected.
                StreamWriter log_monitor2 = new StreamWriter(Application.StartupPath + "\\DataExMonitorLog.txt", true);
                using (log_monitor2)
                {
                    log_monitor2.WriteLine("exception2: " + Ex.ToString() + " " + DateTime.Now.ToString("t"));
                    log_monitor2.Close();
                }
                ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "ONLINE_EXCEPTION");
				return 1;
            }
        }

        /// <summary>
        /// Moves CurrentStep one transition forward, then builds SendCommandPackage for the new
        /// step. Table_Monitor can return a failure status before any request is built.
        /// </summary>
        private UInt16 Read_GetNextCommandPackage() 
			{
				AHPacketFactory factory= null, factory20= null, factory30= null,factory2E= null;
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
					// The table buffer is created only here, so Table_Monitor always follows
					// VerifyCode_Get.
					case Step_VerifyCode_Get: 
						ResponsePureData = new List<Byte>(); 
						ResponsePureData.Clear(); 
						CurrentStep = Step_Table_Monitor; 
						break;
					case Step_Table_Monitor: 
						ResponsePureData.Clear(); 
						CurrentStep = Step_Table_Monitor; 
						break;
				}
			
switch (CurrentStep) 
			{
				// The first request carries only the station number. Its reply lists the racks and
				// slot modules checked in the handler.
				case Step_Range_Confirm:
					factory = new AHPacketFactory();
					factory.Set4255FuncParams0000(Utility.CommSetInfo.GetStationNo());
                    
					SendCommandPackage = factory.Pack(null, 0);                   
					break;
                case Step_VersionType_Get:         
                    factory20 = new AHPacketFactory();
                    // The version/type and verify-code reads go to the module at RackId/SlotId,
                    // which are captured at start.
                    factory20.Set4254FuncParams(Utility.CommSetInfo.GetStationNo(), RackId, SlotId, 0x0600, 0x0000, 4);
                    SendCommandPackage = factory20.Pack(null, 0);                   
                    break; 
				case Step_VerifyCode_Get:
					factory2E = new AHPacketFactory();
					// MaxConn*2 words is 4 bytes per connection. Example: MaxConn 64 asks for 128
					// words, which the handler reads as 64 32-bit codes.
					factory2E.Set4254FuncParams(Utility.CommSetInfo.GetStationNo(), RackId,SlotId,0x0610, 0x0000, MaxConn*2);
					SendCommandPackage = factory2E.Pack(null, 0);                   
					break;
				case Step_Table_Monitor:
                    // BlockCount is set only when a zero code is found, so a later cycle that
                    // finds none keeps the earlier value.
                    int i;
                    // The controller codes must match the file codes index by index. The first
                    // zero ends the used range and sets BlockCount. A zero first entry, or no zero
                    // at all, is reported as inconsistent.
                    for (i = 0; i < MaxConn; i++)
                    {
                        if (VerifyCodeRecord[i] != VerifyCodeFromFile[i])
                        {
                            ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "TABLE_INCONSISTENT");
                            return RW_IO_ToRead;
                        }
                        if (VerifyCodeRecord[i] == 0)
                        {
                            BlockCount = i;
                            break;
                        }
                    }
                    if (BlockCount == 0)
                    {
                        ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "TABLE_INCONSISTENT");
                        return RW_IO_ToRead;
                    }

                    try
                    {
                        Ping pingSend = new Ping();
                    }
                    catch (Exception e)
                    {
                        ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                        return 1;
                    }

					factory30 = new AHPacketFactory();
					// The status table is also MaxConn*2 words long, which the reply handler
					// checks against MaxConn*4 bytes.
					factory30.Set4254FuncParams(Utility.CommSetInfo.GetStationNo(),RackId,SlotId,0x0017, 0x0000, MaxConn*2);
                    SendCommandPackage = factory30.Pack(null, 0);                   
					break;
            }

            return 0;
        }
           
        /// <summary>
        /// Unpacks the reply, then parses its payload according to CurrentStep. Each step first
        /// checks the error flag in bit 0x80 of byte 1 and returns 3 with the code from bytes 3–4
        /// when it is set.
        /// </summary>
        private UInt16 Read_HandleRecvCommandPackage() 
			{
            if (CurrentStep == Step_First) 
			{ 
				XtraMessageBox.Show("Bug HandleRecvCommandPackage() FIRST_COMMAND_STEP"); //show error
				return 7;
			}
                           
            Byte[] recvData = null;

            // A reply that fails to unpack ends monitoring with status 4 and the CONNECT_FAIL
            // message.
            bool flag = CommgrConnector.Unpack(RecvCommandPackage);
 
            if(flag)
            {
                recvData = new Byte[CommgrConnector.Data.Length];
                CommgrConnector.Data.CopyTo(recvData, 0);
            }
            else
            {
                ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                return 4;
            }

            switch (CurrentStep)
				{
                case Step_Range_Confirm: 
					if ((recvData[1] & 0x80) == 0x80)
						{
							string strEcode = "0x" + recvData[3].ToString("X2") + recvData[4].ToString("X2");
							string strErrorMessage = Resource.Resx.MultiLanguage.GetString("Exception", "error" + strEcode);
							ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + strEcode + " " + strErrorMessage;
							return 3;
						}

					// Bytes 7–8 give the highest rack, big-endian. A project rack above it fails
					// with status 5.
					Array.Reverse(recvData, 7, 2);
					// Example: bytes 0x00,0x03 give a highest rack of 3, so a project rack of 4
					// fails.
					UInt32 maxrack = BitConverter.ToUInt16(recvData, 7);

					if (TModuleInfo.Rack > maxrack)
					{
						ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "RACK_OUTRANGE");
						return 5;
					}

					// Each slot has a 10-byte record starting at byte 15, with the module id at
					// offset 2. Example: slot 3 reads bytes 37–38. Slot 0 or any slot past the
					// reply throws.
					Array.Reverse(recvData, (15 + ((TModuleInfo.Slot - 1) * 10) + 2), 2);
					// Slot numbers count from 1, which is why Slot-1 picks the record.
					UInt32 moduleId = BitConverter.ToUInt16(recvData, 15+((TModuleInfo.Slot-1)*10)+2);
					// DeltaModuleId is stored as a hex string, so it is parsed in base 16 before
					// the comparison.
					if (moduleId != Convert.ToUInt32(TModuleInfo.DeltaModuleId, 16))
					{
						ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "PLC_ERROR");
						return 6;
					}
					return 0;
                case Step_VersionType_Get:
                    {
                        if ((recvData[1] & 0x80) == 0x80)
                        {
                            string strEcode = "0x" + recvData[3].ToString("X2") + recvData[4].ToString("X2");
                            string strErrorMessage = Resource.Resx.MultiLanguage.GetString("Exception", "error" + strEcode);
                            ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + strEcode + " " + strErrorMessage;
                            return 3;
                        }

                        // MaxConn comes from bytes 13–14 and Version from bytes 9–10, both
                        // big-endian.
                        Array.Reverse(recvData, 13, 2);
                        // Example: bytes 0x00,0x40 give MaxConn 64. The value is read as signed,
                        // and every later array and request size comes from it.
                        MaxConn = BitConverter.ToInt16(recvData, 13);

                        Array.Reverse(recvData, 9, 2);
                        Version = BitConverter.ToInt16(recvData, 9).ToString();
                        return 0;
                    }
				case Step_VerifyCode_Get:
					{
						if ((recvData[1] & 0x80) == 0x80)
						{
							string strEcode = "0x" + recvData[3].ToString("X2") + recvData[4].ToString("X2");
							string strErrorMessage = Resource.Resx.MultiLanguage.GetString("Exception", "error" + strEcode);
							ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + strEcode + " " + strErrorMessage;
							return 3;
						}

                        // Allocated here, before any table reply, so each table cycle reuses this
                        // array.
                        MonitorStatus = new UInt16[MaxConn*2];
                       
                        VerifyCodeRecord = new uint[MaxConn];
                        for (int i = 0; i < MaxConn; i++)
                        {
                            // The codes are reversed per 4 bytes so that BlockCopy produces
                            // host-order uints.
                            Array.Reverse(recvData, 9+4*i, 4);
                        }
                        // The byte count is 4*MaxConn, so the reply must hold at least 9 +
                        // 4*MaxConn bytes or BlockCopy throws.
                        Buffer.BlockCopy(recvData, 9, VerifyCodeRecord, 0, (4 * MaxConn) );

						string copath = Utility.ProjectInfo.ProjectPath+"\\"+TNodeInfo.CpuModule.CreateTime;
						// The same .temp path that IOConn_StartMonitor seeded, rebuilt from the
						// project and module creation times.
						string fpath = copath +"\\"+ TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                        FileIPs = new string[MaxConn];
                        FileDevNames = new string[MaxConn];
                        VerifyCodeFromFile = new uint[MaxConn];
                        // Zeros in the file codes stand for unused entries and meet the zero end
                        // marker check.
                        for( int i = 0 ; i < MaxConn ; i++ )
                        {
                             VerifyCodeFromFile[i] = 0 ;
                        }

                        DataExFileProcess dataExFileProcess = DataExFileProcess.GetInstance(TModuleInfo); 
                        // Fills the file codes, IP and device-name arrays by reference, with the
                        // reply's version passed along.
                        dataExFileProcess.ReadFileToGetVerify(dataExFileProcess, fpath, ref VerifyCodeFromFile, ref FileIPs, ref FileDevNames, TModuleInfo, Version);
							
						return 0;
					}
				case Step_Table_Monitor: 
					{
					if ((recvData[1] & 0x80) == 0x80)
					{
						string strEcode = "0x" + recvData[3].ToString("X2") + recvData[4].ToString("X2");
						string strErrorMessage = Resource.Resx.MultiLanguage.GetString("Exception", "error" + strEcode);
						ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR_CODE") + strEcode + " " + strErrorMessage;
						return 3;
					}

					// The word count in bytes 7–8 times 2 must equal MaxConn*4 bytes. Otherwise
					// the handler returns 3 without a message.
					ResponseDataByteSize = (recvData[7] * 256 + recvData[8]) * 2;

					if (ResponseDataByteSize != (MaxConn * 4))
						return 3;

					// Data starts at byte 9, after the header, and a reply shorter than 9 +
					// ResponseDataByteSize bytes throws.
					for (int i = 0; i < ResponseDataByteSize; i++)
					{
						ResponsePureData.Add(recvData[9 + i]);
					}

					Byte[] TableData = new Byte[MaxConn * 4];
					// TableData ends up as the array copied from the buffer, which holds exactly
					// MaxConn*4 bytes after the length check.
					TableData = ResponsePureData.ToArray();

					// The status words are copied in reply byte order, without reversal.
					Buffer.BlockCopy(TableData, 0, MonitorStatus, 0, (4 * MaxConn) );
					// Cleared here and before the next request, so the buffer never carries bytes
					// from one cycle into the next.
					ResponsePureData.Clear();
					return 0;
				}
				default: 
					XtraMessageBox.Show("Bug Unknown CurrentStep"); //show error
					return 7;
                }
			}

        /// <summary>
        /// Closes the connector and drops it, so the next IOConnOnLine opens a fresh one. If Close
        /// throws, the error is shown and the old connector is kept.
        /// </summary>
        public void CloseConnection()
        {
            if(TCPConnctor != null)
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
