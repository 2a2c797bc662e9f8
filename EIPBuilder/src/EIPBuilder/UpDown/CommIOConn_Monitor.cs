/*
 * Runs a step-by-step online monitor of a controller's data-exchange table. IOConn_StartMonitor
 * prepares a working copy of the port's saved table file and calls IOConnOnLine, which alternates
 * between Read_GetNextCommandPackage (advance the step and build a request) and
 * Read_HandleRecvCommandPackage (decode the reply into fields). Requests are packed by COMMGRLib
 * and sent to a local TCP service on port 8895, reusing one connection across steps. The steps
 * confirm the controller model, read the version and connection count, compare verification codes
 * with the file, then repeatedly read per-connection status and pass it to the owning form.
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

namespace EIPBuilder.UpDown  
{
    /// <summary>
    /// Polls a controller's data-exchange table through the local communication service, one
    /// request and one reply per step, until a step fails. Each pass of the loop in IOConnOnLine
    /// advances CurrentStep once, and the loop then repeats. So the monitor runs until a nonzero status or
    /// an exception ends it.
    /// </summary>
    class CommIOConn_Monitor 
    {
        /// <summary>
        /// Step ids used by both switch statements. Step_First is only the starting value and never
        /// builds a request. Step_Range_Confirm2 is entered only when the model reply reports
        /// SERIES_AS300.
        /// </summary>
        private const UInt16 Step_First            = 0;
        private const UInt16 Step_Range_Confirm    = 1;
        private const UInt16 Step_Range_Confirm2   = 2;
        private const UInt16 Step_Table_Monitor    = 3;
        private const UInt16 Step_VerifyCode_Get   = 4;
        private const UInt16 Step_VersionType_Get  = 5;                      
        private const UInt16 RW_IO_End = 0;
        private const UInt16 RW_IO_Pass = 1;
        private const UInt16 RW_IO_ToRead = 2;
    
        private const UInt16 SERIES_AS300 = 0x3000;
        private const UInt16 MaxDataByteSize = 980;           

        /// <summary>
        /// Version number from the VersionType_Get reply, kept as text. It decides what happens to
        /// the .NoTag file and is passed to the file reader.
        /// </summary>
        private string Version;
        private UInt16 CurrentStep;
        private Byte[] SendCommandPackage;
        private Byte[] RecvCommandPackage;
        private int ResponseDataByteSize;
        /// <summary>
        /// Created on entering Step_Table_Monitor and cleared before and after each status reply,
        /// so it holds only the current reply's payload.
        /// </summary>
        private List<Byte> ResponsePureData;

        private ModuleInfo TModuleInfo;
        private int TPortInx;
        private NodeInfo TNodeInfo;

        private bool checkTable;
        private int BeginningWord;
        private UInt16 SeriesId;
        private TcpClientConnctor TCPConnctor;

        /// <summary>
        /// Number of used connection entries: the index of the first zero verification code. Reset
        /// to 0 by IOConn_StartMonitor and sent to the form with each status array.
        /// </summary>
        private int BlockCount;
        /// <summary>
        /// VerifyCodeRecord holds the codes read from the controller and VerifyCodeFromFile holds
        /// those read from the .temp file. Both have MaxConn entries and are compared index by
        /// index every monitor cycle.
        /// </summary>
        private uint[] VerifyCodeRecord;
        private uint[] VerifyCodeFromFile;
        private string[] FileIPs;
        private string[] FileDevNames;
        /// <summary>
        /// Two UInt16 words per connection (MaxConn*2), refilled from each Table_Monitor reply.
        /// </summary>
        private UInt16[] MonitorStatus;
        private DataExchForm Master_Form;
        /// <summary>
        /// Starts at 128 but is replaced by the value in the VersionType_Get reply before any array
        /// is sized from it.
        /// </summary>
        private Int16 MaxConn = 128; 
        private static int PING_TIMEOUT = 3000;
        private string tempFilePath = "";
        private string noTagFilePath = "";

        public COMMGRLib CommgrConnector = new COMMGRLib();
        private string ErrorMessage = "";

        public CommIOConn_Monitor(ModuleInfo moduleInfo, int portInx, NodeInfo nodeInfo, Form mainForm)
        {
            TModuleInfo = moduleInfo;
            TPortInx = portInx;
            TNodeInfo = nodeInfo;
            Master_Form = mainForm as DataExchForm;
        }

        /// <summary>
        /// Returns 0 only if the loop ends without error, which does not happen in normal running.
        /// Otherwise it returns the failing step's status: 7 when neither .temp nor .dmp exists, 1
        /// on an exception, 2 for a table mismatch, 3 for an error reply, 4 when unpacking fails, 6
        /// for a wrong controller model.
        /// </summary>
        public UInt16 IOConn_StartMonitor(bool checkTableDiff)
		{
			CurrentStep = Step_First;
			BlockCount = 0;
            BeginningWord = 0;
            checkTable = checkTableDiff;
            // All three files sit in the project folder named by the CPU module's CreateTime. Each
            // is named by this module's CreateTime and the port, for example "<module>_P1.dmp".
            String copath = Utility.ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
            String tfile = copath + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".dmp";
            tempFilePath = copath + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
            noTagFilePath = copath + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".NoTag";

            // The monitor works on the .temp copy. An existing .temp is kept as is; otherwise it
            // is created from the .dmp, and with neither file monitoring never starts.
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

			// On failure the attempt is appended to the log, the form shows ErrorMessage with the
			// status code, and the method waits 3 s before returning.
			if (status != 0)
            {
                StreamWriter log_monitor = new StreamWriter(Application.StartupPath + "\\DataExMonitorLog.txt", true);
                using (log_monitor) {
                    log_monitor.WriteLine("監控失敗 " + DateTime.Now.ToString("t"));
                    log_monitor.Close();
                }
				Master_Form.ShowOnlineException(ErrorMessage, status);
                Thread.Sleep(3000);
            }
			return status;
        }
        
        /// <summary>
        /// Sends one request and handles its reply, then loops for the next step. Table_Monitor
        /// cycles repeat roughly every 3 s. Any
        /// exception ends the loop with status 1 and the ONLINE_EXCEPTION message.
        /// </summary>
        private UInt16 IOConnOnLine()
        {
            try
            {
              while (true)
              {
                // A nonzero status here comes from the Table_Monitor checks (table mismatch or
                // Ping creation) before anything is sent.
                UInt16 status = Read_GetNextCommandPackage();
                if (status != 0) { CloseConnection(); return status; }
                
                Byte[] encodePackage = CommgrConnector.Pack(SendCommandPackage, SendCommandPackage.Length);
                // The connection is opened lazily and reused across iterations. CloseConnection
                // sets it back to null, so a later start opens a new one.
                if (TCPConnctor == null)
                {
                    TCPConnctor = new TcpClientConnctor();
                }
                if (!TCPConnctor.IsConnected()) TCPConnctor.Open("127.0.0.1", 8895);
                TCPConnctor.Send(encodePackage, encodePackage.Length);
                RecvCommandPackage = TCPConnctor.Recv();
                // Reply handling depends on CurrentStep, which Read_GetNextCommandPackage has
                // already advanced for this request.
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
                // Only status cycles report to the form and pause. The setup steps run back to
                // back without delay.
                if (CurrentStep == Step_Table_Monitor)
                {
                    Master_Form.UpdateAfterMonitor(MonitorStatus, BlockCount);
                    Thread.Sleep(3000);
                }
                // The whole monitoring loop stays inside this try. An exception in any cycle is
                // caught below.
              }
            }
            catch (System.Exception Ex)
            {
                StreamWriter log_monitor2 = new StreamWriter(Application.StartupPath + "\\DataExMonitorLog.txt", true);
                using (log_monitor2)
                {
                    log_monitor2.WriteLine("exception2: " + Ex.ToString() + " " + DateTime.Now.ToString("t"));
                    log_monitor2.Close();
                }
                // Any ErrorMessage set earlier is replaced here by the generic online exception
                // text.
                ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "ONLINE_EXCEPTION");
				return 1;
            }
        }

        /// <summary>
        /// Works in two passes. The first switch moves CurrentStep to the next step and the second
        /// builds SendCommandPackage for it. Sequence: Range_Confirm, then Range_Confirm2 for AS300
        /// only, VersionType_Get, VerifyCode_Get, then Table_Monitor for every following call.
        /// Returns 0 when a request is ready.
        /// </summary>
        private UInt16 Read_GetNextCommandPackage() 
			{
            AHPacketFactory factory = null, factory20 = null, factory2E = null, factory30 = null;
            switch (CurrentStep) 
				{
                case Step_First: 
					CurrentStep = Step_Range_Confirm; 
					break;
				case Step_Range_Confirm: 
					// SeriesId is set only by the Range_Confirm reply handler, so this branch sees
					// the model just reported.
					if (SeriesId == SERIES_AS300) 
						CurrentStep = Step_Range_Confirm2; 
					else 
						CurrentStep = Step_VersionType_Get; 
					break;
				case Step_Range_Confirm2: 
					CurrentStep = Step_VersionType_Get; 
					break;
				case Step_VersionType_Get: 
					CurrentStep = Step_VerifyCode_Get; 
					break;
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
                case Step_Range_Confirm:
					{
						factory = new AHPacketFactory();
						factory.Set4229FuncParams(Utility.CommSetInfo.GetStationNo()); 
						SendCommandPackage = factory.Pack(null, 0);                   
						break;
					}
				case Step_Range_Confirm2:
					{
						factory20 = new AHPacketFactory();
						factory20.Set4221FuncParams(Utility.CommSetInfo.GetStationNo(), 0xffff, 0x100, 1); 
						SendCommandPackage = factory20.Pack(null, 0);                   
						break;
					}
				case Step_VersionType_Get:
					{
						factory20 = new AHPacketFactory();
						factory20.Set4221FuncParams(Utility.CommSetInfo.GetStationNo(), 0x600, 0, 4); 
						SendCommandPackage = factory20.Pack(null, 0);                   
						break;
					}
				case Step_VerifyCode_Get:
					{
						factory2E = new AHPacketFactory();
						// Asks for MaxConn*2 items, two per 32-bit verification code. With MaxConn
						// 128 that is 256, giving 1024 bytes that the reply handler reverses in
						// 4-byte groups.
						factory2E.Set4221FuncParams(Utility.CommSetInfo.GetStationNo(), 0x610, 0, MaxConn*2);  
						SendCommandPackage = factory2E.Pack(null, 0);                   
						break;
					}
				case Step_Table_Monitor:
					{
                        int i;
                        // Each code must equal the file's code at the same index, up to and
                        // including the first zero. Example: controller [A,B,0] and file [A,B,0]
                        // give BlockCount 2, while a first entry of 0 gives BlockCount 0, which is
                        // rejected below.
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
                        // If no zero code is found, BlockCount keeps its earlier value, which is 0
                        // on the first cycle.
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
                        // The AS300 request differs only in its second argument (0x0000 instead of
                        // 0x0001). The choice uses the module id in TModuleInfo, not SeriesId.
                        if (EIPCommon.IsAS300Series(TModuleInfo.DeltaModuleId))
                        {
                            factory30.Set4254FuncParams(Utility.CommSetInfo.GetStationNo(), 0x0000, 0x0000, 0x0017, 0x0000, MaxConn*2); 
                        }
                        else
                        {
                            factory30.Set4254FuncParams(Utility.CommSetInfo.GetStationNo(), 0x0001, 0x0000, 0x0017, 0x0000, MaxConn*2); 
                        }
                       
						SendCommandPackage = factory30.Pack(null, 0);                  
						break;
					}
                }
            return 0;
        }
           
        /// <summary>
        /// Unpacks the reply and interprets it for CurrentStep. Each step except Range_Confirm2
        /// first checks bit 0x80 of byte 1 as an error flag and builds ErrorMessage from the code
        /// in bytes 3 and 4, returning 3. The other results are stored in fields that later steps
        /// use.
        /// </summary>
        private UInt16 Read_HandleRecvCommandPackage() 
			{                               
            if (CurrentStep == Step_First) 
			{ 
				XtraMessageBox.Show("Bug HandleRecvCommandPackage() FIRST_COMMAND_STEP"); 
				return 7;
			}
                           
            Byte[] recvData = null;

            // recvData is a copy of CommgrConnector.Data, so later byte reversals do not change
            // the connector's buffer.
            bool flag = CommgrConnector.Unpack(RecvCommandPackage);

            if (flag)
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
					// The model id is big-endian in bytes 5 and 6. Reversing them in place lets
					// BitConverter read it on a little-endian machine.
					Array.Reverse(recvData, 5, 2);
					UInt16 moduleId = BitConverter.ToUInt16(recvData, 5);

					// An AS300 model skips the project's hardware id check and instead routes the
					// sequence through Range_Confirm2.
					if (moduleId == SERIES_AS300)
						{
							SeriesId = moduleId;
							return 0;
						}

					if (moduleId != Utility.ProjectInfo.GetHwPlcId())
						{
							ErrorMessage = Resource.Resx.MultiLanguage.GetString("IOConn", "PLC_ERROR");
							return 6;
						}
					return 0;
				case Step_Range_Confirm2:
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

                        // Bytes 13 and 14 give the connection count and bytes 9 and 10 the
                        // version, both big-endian. MaxConn must be set here because every later
                        // array size and request length comes from it.
                        Array.Reverse(recvData, 13, 2);
                        MaxConn = BitConverter.ToInt16(recvData, 13);

						Array.Reverse(recvData, 9, 2);
						Version = BitConverter.ToInt16(recvData, 9).ToString();
                        // Version "1" discards any .NoTag file. Any other version overwrites the
                        // .temp working copy with the .NoTag file and then removes it, before the
                        // next step reads .temp.
                        if (Version == "1" )
                        {
                            if (File.Exists(noTagFilePath))
                                File.Delete(noTagFilePath);
                        }
                        else
                        {
                            File.Copy(noTagFilePath, tempFilePath, true);
                            File.Delete(noTagFilePath);
                        }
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

                        MonitorStatus = new UInt16[MaxConn*2];
                        VerifyCodeRecord = new uint[MaxConn];
                        // Codes start at byte 9, four bytes each and big-endian. Reversing every
                        // group first lets the raw BlockCopy produce correct uint values on a
                        // little-endian machine.
                        for (int i = 0; i < MaxConn; i++)
                        {
                            Array.Reverse(recvData, 9 + 4 * i, 4);
                        }
                        
						Buffer.BlockCopy(recvData, 9, VerifyCodeRecord, 0, (4 * MaxConn) );
					
						string copath = Utility.ProjectInfo.ProjectPath+"\\"+TNodeInfo.CpuModule.CreateTime;
						string fpath = copath +"\\"+ TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                        FileIPs = new string[MaxConn];
                        FileDevNames = new string[MaxConn];
                        VerifyCodeFromFile = new uint[MaxConn];
                        // File codes start at zero, so any entry the file reader leaves unset
                        // reads as an empty slot in the Table_Monitor comparison.
                        for (int i = 0; i < MaxConn; i++)
                        {
                            VerifyCodeFromFile[i] = 0;
                        }
                        DataExFileProcess dataExFileProcess = DataExFileProcess.GetInstance(TModuleInfo); 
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
					// Bytes 7 and 8 give the payload length in words, big-endian. Example:
					// 0x01,0x00 means 256 words, which is 512 bytes and is accepted only when
					// MaxConn is 128.
					ResponseDataByteSize = (recvData[7] * 256 + recvData[8]) * 2;

					// A length mismatch returns 3 without setting ErrorMessage.
					if (ResponseDataByteSize != (MaxConn * 4))
						return 3;

					for (int i = 0; i < ResponseDataByteSize; i++)
					{
						ResponsePureData.Add(recvData[9 + i]);
					}

					Byte[] TableData = new Byte[MaxConn * 4];
					TableData = ResponsePureData.ToArray();

					// The status words are copied without byte swapping, so each UInt16 takes the
					// machine's byte order. The list is then cleared so the next cycle starts
					// empty.
					Buffer.BlockCopy(TableData, 0, MonitorStatus, 0, (4 * MaxConn) );
					ResponsePureData.Clear();

					return 0;
				}
				default: 
					XtraMessageBox.Show("Bug Unknown CurrentStep"); 
					return 7;
                }
			}

        /// <summary>
        /// Closes and drops the shared connection. If Close throws, the error is shown in a message
        /// box and the old connector object is kept.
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
