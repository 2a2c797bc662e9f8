/*
 * Polls the connection table of one module port over a Communication link and passes status words
 * to a DataExchForm until a step reports a problem. IOConn_StartMonitor makes sure a .temp copy of
 * the port's .dmp file exists, then IOConnOnLine runs MonitorStep over and over with pauses
 * between rounds. Each round runs its exchanges in a fixed order: range confirm, plus a second one
 * for series 12288; version and MaxConn read; verify codes compared with the .temp file; then a
 * ping and the table-status read, whose result goes to UpdateAfterMonitor. The steps share fields
 * such as MaxConn, Version, the verify-code arrays, MonitorStatus and ErrorMessage. A nonzero step
 * code ends the loop and is returned as the result.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using EIPBuilder;
using EIPBuilder.Utility;
using Resource.Resx;
using Infralution.Localization;
using EIPBuilder.EIP;
using DevExpress.XtraEditors;
using Delta.Communication.Protocol;
using System.IO;
using EIPBuilder.NetworkNode;
using System.Collections.Generic;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;


namespace EIPBuilder.UpDown.UpDownload
{
    /// <summary>
    /// One monitoring session for a single port of one module; its state lives in fields that carry
    /// over between rounds, so the step methods must run in MonitorStep's order on the same
    /// instance.
    /// </summary>
    class Monitor_IOConn
    {
        #region Private Membe Variables

        /// <summary>
        /// Version number from the device, kept as decimal text and passed to ReadFileToGetVerify
        /// with the .temp path.
        /// </summary>
        string Version;

        /// <summary>
        /// Timeout in milliseconds for each ping sent before the table read.
        /// </summary>
        private static int PING_TIMEOUT = 1500;

        /// <summary>
        /// Compared with communication.SeriesId; a match adds Step_Range_Confirm2 to each round.
        /// </summary>
        private const ushort SERIES_AS300 = 12288;

        private bool checkTable = false;

        EIPBuilder.NetworkNode.ModuleInfo TModuleInfo;
        int TPortInx;
        EIPBuilder.NetworkNode.NodeInfo TNodeInfo;
        /// <summary>
        /// Result code shared by all steps: 0 keeps polling, any other value ends IOConnOnLine and
        /// is returned. Handlers here set 3 for an error reply, 1 for a failed ping and
        /// FailureCategory.DIFFERENT for a verify-code mismatch.
        /// </summary>
        ushort step = 0;
        TcpClientConnctor TCPConnctor;

        DataExchForm Master_Form;
        Communication communication;

        /// <summary>
        /// Connection-entry count, 128 until the version reply replaces it each round; it sizes the
        /// verify-code arrays, MonitorStatus and the read lengths.
        /// </summary>
        short MaxConn = 128;


        /// <summary>
        /// Index of the first zero verify code, i.e. how many leading entries are in use; handed to
        /// UpdateAfterMonitor and reset to 0 only when a session starts.
        /// </summary>
        int BlockCount = 0;

        /// <summary>
        /// Verify codes from the device, one per entry, already in host byte order.
        /// </summary>
        uint[] VerifyCodeRecord;

        /// <summary>
        /// Verify codes read from the .temp file, compared entry by entry with VerifyCodeRecord.
        /// </summary>
        uint[] VerifyCodeFromFile;

        /// <summary>
        /// Working copy of the port's .dmp file; created from it on start when missing.
        /// </summary>
        String tempFilePath = "";
        String noTagFilePath = "";

        /// <summary>
        /// Status words from the last table read, MaxConn * 2 entries, reallocated each round in
        /// the verify-code step.
        /// </summary>
        ushort[] MonitorStatus;

        /// <summary>
        /// Port address taken from the module's port list and handed to Communication.
        /// </summary>
        uint ScannerIPAddress;
        public COMMGRLib CommgrConnector = new COMMGRLib();

        #endregion

        /// <summary>
        /// Localized text of the last failure, filled by the steps and by Communication through
        /// ref, and shown by IOConn_StartMonitor.
        /// </summary>
        string ErrorMessage = "";

        /// <summary>
        /// portInx must index moduleInfo.PortList; Master_Form ends up null when mainForm is not a
        /// DataExchForm.
        /// </summary>
        public Monitor_IOConn(EIPBuilder.NetworkNode.ModuleInfo moduleInfo, int portInx, EIPBuilder.NetworkNode.NodeInfo nodeInfo, System.Windows.Forms.Form mainForm)
        {
            this.TModuleInfo = moduleInfo;
            this.TPortInx = portInx;
            this.TNodeInfo = nodeInfo;
            this.Master_Form = mainForm as DataExchForm;
            ScannerIPAddress = moduleInfo.PortList[portInx].IPAddr;

            communication = new Communication(this.TModuleInfo, this.ScannerIPAddress);
        }

        /// <summary>
        /// Returns 7 when neither the .temp nor the .dmp file exists, otherwise the code that ended
        /// polling. Files live in the CPU module's CreateTime folder under the project path and are
        /// named from the module's CreateTime and the port, e.g. port 0 gives a name ending in
        /// _P0.dmp.
        /// </summary>
        public ushort IOConn_StartMonitor()
        {
            BlockCount = 0;

            String projectPath = ProjectInfo.ProjectPath;
            String cpuFolder = projectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
            String realFile = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".dmp";
            tempFilePath = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
            noTagFilePath = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".NoTag";
            // An existing .temp file is reused unchanged; only a missing one is recreated from the
            // .dmp file.
            if (!File.Exists(tempFilePath))
            {
                if (File.Exists(realFile))
                {
                    File.Copy(realFile, tempFilePath, true);
                }
                else
                {
                    return 7;
                }
            }
            // IOConnOnLine returns only with a nonzero step or code 1 from an exception, so every
            // return from it shows the error on the form and waits 2 s.
            ushort num = IOConnOnLine();
            if (num != 0)
            {
                Master_Form.ShowOnlineException(ErrorMessage, num);
                System.Threading.Thread.Sleep(2000);
            }
            return num;
        }

        /// <summary>
        /// Repeats MonitorStep until step is nonzero, then closes the connector and returns it. A
        /// stage that fails without touching step, such as a failed receive, leaves it at 0, so the
        /// round is tried again after 2 s. Any exception ends the loop with code 1 and the
        /// ONLINE_EXCEPTION text.
        /// </summary>
        private ushort IOConnOnLine()
        {
            try
            {
                while (true)
                {
                    this.MonitorStep();
                    if (this.step != 0)
                    {
                        this.CloseConnection();
                        return this.step;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "ONLINE_EXCEPTION");
                return 1;
            }
        }

        /// <summary>
        /// One polling round; each stage needs what the earlier ones left: the version step sets
        /// MaxConn and Version, the verify-code step sizes the arrays from MaxConn, and the table
        /// step compares them and fills MonitorStatus. A false result ends the round early; a full
        /// round updates the form, waits 3 s and resets step to 0.
        /// </summary>
        private bool MonitorStep()
        {
            bool flag;
            byte[] sendCommandPackage = null;
            byte[] recvCommandPackage = null;
            List<byte> responsePureData = new List<byte>();

            flag = Step_Range_Confirm(ref sendCommandPackage, recvCommandPackage);
            if (!flag)
                return false;
            // Series 12288 devices get an extra confirm exchange before the version read.
            if (communication.SeriesId == SERIES_AS300)
            {
                flag = Step_Range_Confirm2(ref sendCommandPackage, recvCommandPackage);

                if (!flag)
                    return false;
            }

            flag = Step_VersionType_Get(ref sendCommandPackage, recvCommandPackage);
            if (!flag)
                return false;

            flag = Step_VerifyCode_Get(ref sendCommandPackage, recvCommandPackage);
            if (!flag)
                return false;

            flag = Step_Table_Monitor(ref sendCommandPackage, recvCommandPackage, responsePureData);
            if (!flag)
                return false;

            Master_Form.UpdateAfterMonitor(MonitorStatus, BlockCount);
            System.Threading.Thread.Sleep(3000);
            step = 0;
            return true;
        }

        /// <summary>
        /// Runs the table checks and ping, sends the built request, and parses the reply into
        /// MonitorStatus.
        /// </summary>
        private bool Step_Table_Monitor(ref byte[] SendCommandPackage, byte[] RecvCommandPackage, List<byte> ResponsePureData)
        {
            bool flag;
            flag = Ping_Step_Table_Monitor(ref SendCommandPackage);

            if (!flag)
                return false;

            flag = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);

            if (!flag)
                return false;
            byte[] recvBuff = null;

            flag = communication.CreateCommgrRecvBuf(ref recvBuff, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!flag)
                return false;
            flag = HandleStep_Table_Monitor(recvBuff, ref ResponsePureData);
            if (!flag)
                return false;

            return true;
        }

        /// <summary>
        /// Requests MaxConn * 2 units, which the handler reads back as MaxConn 4-byte codes, so
        /// MaxConn must already hold the value from the version step.
        /// </summary>
        private bool Step_VerifyCode_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool flag;

            flag = communication.Send4221(1552, 0, MaxConn * 2, ref SendCommandPackage);
            if (!flag)
                return false;

            flag = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);

            if (!flag)
                return false;

            byte[] recvBuff = null;

            flag = communication.CreateCommgrRecvBuf(ref recvBuff, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!flag)
                return false;

            flag = HandleStep_VerifyCode_Get(recvBuff);
            if (!flag)
                return false;

            return true;
        }

        /// <summary>
        /// Reads a 4-unit block whose handler sets MaxConn and Version for the rest of the round.
        /// </summary>
        private bool Step_VersionType_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool flag;

            flag = communication.Send4221(1536, 0, 4, ref SendCommandPackage);
            if (!flag)
                return false;

            flag = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);

            if (!flag)
                return false;

            byte[] recvBuff = null;

            flag = communication.CreateCommgrRecvBuf(ref recvBuff, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!flag)
                return false;

            flag = HandleStep_VersionType_Get(recvBuff);
            if (!flag)
                return false;

            return true;
        }

        /// <summary>
        /// Succeeds once CreateCommgrRecvBuf accepts the reply; the reply itself is not parsed.
        /// </summary>
        private bool Step_Range_Confirm2(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool flag;

            flag = communication.Send4221(65535, 256, 1, ref SendCommandPackage);
            if (!flag)
                return false;

            flag = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);

            if (!flag)
                return false;

            byte[] recvBuff = null;

            flag = communication.CreateCommgrRecvBuf(ref recvBuff, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!flag)
                return false;
            return true;

        }

        /// <summary>
        /// First exchange of every round; Communication builds the request and checks the reply,
        /// setting ErrorMessage and step when it fails.
        /// </summary>
        private bool Step_Range_Confirm(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool flag;

            flag = communication.Send4229(ref SendCommandPackage);
            if (!flag)
                return false;

            flag = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);

            if (!flag)
                return false;

            byte[] recvBuff = null;

            flag = communication.CreateCommgrRecvBuf(ref recvBuff, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!flag)
                return false;

            flag = communication.HandleStep_Range_Confirm(ref recvBuff, ref ErrorMessage, ref step, true);
            if (!flag)
                return false;

            return true;
        }

        /// <summary>
        /// Bit 0x80 of byte 1 marks an error reply: bytes 3 and 4 form a code such as 0x0002 that
        /// is looked up as a resource key, and step becomes 3. Otherwise bytes 13–14 become MaxConn
        /// and bytes 9–10 the version. Each pair is big-endian and is reversed in place so
        /// BitConverter, which reads in host order, gets the value on a little-endian machine; e.g.
        /// 0x00 0x80 reverses to 0x80 0x00 and reads as 128.
        /// </summary>
        private bool HandleStep_VersionType_Get(byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    String tempString = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    String exceptionStr = MultiLanguage.GetString("Exception", "error" + tempString);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + tempString + " " + exceptionStr;
                    step = 3;
                    return false;
                }
                else
                {
                    Array.Reverse(recvBuf, 13, 2);
                    MaxConn = BitConverter.ToInt16(recvBuf, 13);

                    Array.Reverse(recvBuf, 9, 2);
                    Version = BitConverter.ToInt16(recvBuf, 9).ToString();
                    MyLogger.Debug(NodeProtocol.EIP, "Download version = " + Version);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A reply shorter than 15 bytes throws from Array.Reverse and lands here; the
                // round ends without setting step.
                XtraMessageBox.Show(ex.ToString() + "\nCreate MaxConn Error");
                return false;
            }
        }

        /// <summary>
        /// On success, allocates MonitorStatus and VerifyCodeRecord for the current MaxConn, so a
        /// MaxConn change between rounds resizes them.
        /// </summary>
        private bool HandleStep_VerifyCode_Get(byte[] recvBuf)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    String tempString = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    String exceptionStr = MultiLanguage.GetString("Exception", "error" + tempString);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + tempString + " " + exceptionStr;
                    step = 3;
                    return false;
                }
                else
                {
                    MonitorStatus = new ushort[MaxConn * 2];
                    VerifyCodeRecord = new uint[MaxConn];
                    // Each 4-byte code after the 9-byte header is big-endian; reversing it in
                    // place lets BlockCopy give host-order uints, e.g. 00 00 01 02 becomes 258.
                    for (int i = 0; i < MaxConn; i++)
                    {
                        Array.Reverse(recvBuf, 0 + 9 + 4 * i, 4);
                    }
                    Buffer.BlockCopy(recvBuf, 9, VerifyCodeRecord, 0, 4 * MaxConn);

                    String projectPath = ProjectInfo.ProjectPath;
                    String cpuFolder = projectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
                    // Codes come from the .temp copy prepared by IOConn_StartMonitor, not from the
                    // .dmp file.
                    String realFile = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                    String[] slaveTagName = new String[MaxConn];
                    String[] slaveMapAddr = new String[MaxConn];
                    VerifyCodeFromFile = new uint[MaxConn];
                    // Zeroed before ReadFileToGetVerify fills the array through ref.
                    for (int i = 0; i < MaxConn; i++)
                    {
                        VerifyCodeFromFile[i] = 0;
                    }
                    EIPBuilder.EIP.DataExFileProcess DataExFileProcess = DataExFileProcess.GetInstance(TModuleInfo);
                    DataExFileProcess.ReadFileToGetVerify(DataExFileProcess, realFile, ref VerifyCodeFromFile, ref slaveTagName, ref slaveMapAddr, TModuleInfo, Version);

                    return true;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString() + "\nCreate VerifyCodeRecord Error");
                return false;
            }
        }

        /// <summary>
        /// Codes are compared from index 0 up to and including the first zero, and any mismatch
        /// fails with FailureCategory.DIFFERENT. The first zero's index becomes BlockCount, e.g.
        /// codes A, B, 0 that match the file give 2. A ping then checks the link before the request
        /// is built.
        /// </summary>
        private bool Ping_Step_Table_Monitor(ref byte[] SendCommandPackage)
        {
            try
            {

                for (int i = 0; i < MaxConn; i++)
                {
                    if (VerifyCodeRecord[i] != VerifyCodeFromFile[i])
                    {
                        ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "TABLE_INCONSISTENT");
                        step = (ushort)FailureCategory.DIFFERENT;
                        return false;
                    }

                    if (VerifyCodeRecord[i] == 0)
                    {
                        BlockCount = i;
                        break;
                    }
                }

                // A zero at index 0 means no entries in use and fails as inconsistent; with no
                // zero within MaxConn, BlockCount keeps its earlier value, which is 0 in a
                // session's first round.
                if (BlockCount == 0)
                {
                    ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "TABLE_INCONSISTENT");
                    step = (ushort)FailureCategory.DIFFERENT;
                    return false;
                }
                try
                {
                    Ping pingSender = new Ping();
                    string IPaddr = TModuleInfo.PortList[TPortInx].GetIPAddrStr();
                    // Only this first reply's status is tested below. A timeout sends a second
                    // ping whose reply is ignored and lets the step go on; any other non-success
                    // status appends a timestamped line to DataExMonitorLog.txt in the startup
                    // folder and fails with step 1.
                    PingReply reply = pingSender.Send(IPaddr, PING_TIMEOUT);
                    if (reply.Status != IPStatus.Success)
                    {
                        if (reply.Status == IPStatus.TimedOut)
                            pingSender.Send(IPaddr, PING_TIMEOUT);

                        if (reply.Status != IPStatus.TimedOut)
                        {
                            using (StreamWriter SR = new StreamWriter(Application.StartupPath + "\\DataExMonitorLog.txt", true))
                            {
                                SR.WriteLine("PING error " + DateTime.Now.ToString("t"));
                                SR.Close();
                            }
                            ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                            step = 1;
                            return false;
                        }
                    }
                }
                catch (Exception)
                {

                    // Any exception while pinging also counts as a connection failure, code 1.
                    ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                    step = 1;
                    return false;
                }

                // Builds a 4254 request for MaxConn * 2 units with the station number from
                // CommSetInfo; the second argument is 0x00 for AS300-series module IDs and 0x01
                // for others.
                AHPacketFactory SendPacket = new AHPacketFactory();

                if (EIPCommon.IsAS300Series(TModuleInfo.DeltaModuleId))
                {
                    SendPacket.Set4254FuncParams(CommSetInfo.GetStationNo(), 0x00, 0, 23, 0, MaxConn * 2);
                }
                else
                {
                    SendPacket.Set4254FuncParams(CommSetInfo.GetStationNo(), 0x01, 0, 23, 0, MaxConn * 2);
                }
                SendCommandPackage = SendPacket.Pack(null, 0);

                return true;

            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString() + "\nPing_Step_Table_Monitor Error");
                return false;
            }
        }

        /// <summary>
        /// Bytes 7–8 hold a big-endian word count that is doubled to a byte count; e.g. 0x01 0x00
        /// is 256 words, 512 bytes, which equals 4 * MaxConn for MaxConn 128. The data after the
        /// 9-byte header goes into MonitorStatus as raw bytes, without the per-value reversal used
        /// for verify codes.
        /// </summary>
        private bool HandleStep_Table_Monitor(byte[] recvBuf, ref List<byte> ResponsePureData)
        {
            try
            {
                if ((recvBuf[1] & 0x80) == 0x80)
                {
                    String tempString = "0x" + recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    String exceptionStr = MultiLanguage.GetString("Exception", "error" + tempString);
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + tempString + " " + exceptionStr;
                    step = 3;
                    return false;
                }

                int headSize = 9;
                //Modbus Response package byte size of pure data
                int dataSize = (recvBuf[7] * 0x100 + recvBuf[8]) * 0x2;

                // Sizes other than 4 * MaxConn set step to 3, but parsing goes on.
                if (dataSize != MaxConn * 4)
                    step = 3;
                for (int i = 0; i < dataSize; i++)
                {
                    ResponsePureData.Add(recvBuf[headSize + i]);
                }

                byte[] pureDataBuf = new byte[MaxConn * 4];
                pureDataBuf = ResponsePureData.ToArray();

                // Fewer than 4 * MaxConn copied bytes, or a buffer shorter than header plus
                // dataSize, throws, and the exception is shown below.
                Buffer.BlockCopy(pureDataBuf, 0, MonitorStatus, 0, 4 * MaxConn);
                ResponsePureData.Clear();

                return true;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString() + "\nHandle Step_Table_Monitor Error");
                return false;
            }
        }

        /// <summary>
        /// Closes and drops the connector if one is held, so later calls do nothing; an exception
        /// while closing is shown and leaves the field set.
        /// </summary>
        public void CloseConnection()
        {
            if (TCPConnctor != null)
            {
                try
                {
                    TCPConnctor.Close();
                    TCPConnctor = null;
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show(ex.ToString());
                }
            }
        }
    }
}
