/*
 * Polls the connection table of one module port and hands status words to a DataExchForm. It works
 * like the scanner monitor, but the version, verify-code and table reads all go through
 * communication.Send4254, and the range confirm uses Send4255. IOConn_StartMonitor prepares a
 * .temp copy of the port's .dmp file, then IOConnOnLine repeats MonitorStep with pauses between
 * rounds. Each round runs range confirm, version and MaxConn read, verify-code comparison, ping
 * and table read, in that order, sharing MaxConn, Version, the code arrays, MonitorStatus and
 * ErrorMessage through fields. A table reply of the wrong size fails the round, and a nonzero step
 * code ends polling and is returned.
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


namespace EIPBuilder.UpDown.UpDownload
{
    /// <summary>
    /// One monitoring session for a single port; fields carry state from stage to stage and round
    /// to round, so the steps must run in MonitorStep's order on the same instance.
    /// </summary>
    class Monitor_IOConn_Module
    {
        #region Private Membe Variables

        /// <summary>
        /// Device version as decimal text, passed to ReadFileToGetVerify with the .temp path.
        /// </summary>
        string Version;

        /// <summary>
        /// Timeout in milliseconds for each ping before the table read.
        /// </summary>
        private static int PING_TIMEOUT = 1500;

        private const ushort SERIES_AS300 = 12288;

        private bool checkTable = false;

        EIPBuilder.NetworkNode.ModuleInfo TModuleInfo;
        int TPortInx;
        EIPBuilder.NetworkNode.NodeInfo TNodeInfo;
        /// <summary>
        /// Shared result code: 0 keeps polling, anything else stops IOConnOnLine and is returned;
        /// handlers here set 3 for error or wrongly sized replies, 1 for ping failures and
        /// FailureCategory.DIFFERENT for mismatched codes.
        /// </summary>
        ushort step = 0;

        /// <summary>
        /// Byte count of the last table reply, taken from its header.
        /// </summary>
        private int ResponseDataByteSize = 0;

        TcpClientConnctor TCPConnctor;

        DataExchForm Master_Form;
        Communication communication;

        /// <summary>
        /// Entry count, 128 until each version reply replaces it; it sizes arrays and read lengths.
        /// </summary>
        short MaxConn = 128;


        /// <summary>
        /// Index of the first zero verify code, sent to UpdateAfterMonitor; reset to 0 only when a
        /// session starts.
        /// </summary>
        int BlockCount = 0;

        /// <summary>
        /// Device verify codes in host byte order, one per entry.
        /// </summary>
        uint[] VerifyCodeRecord;

        /// <summary>
        /// Verify codes from the .temp file, compared with VerifyCodeRecord.
        /// </summary>
        uint[] VerifyCodeFromFile;

        /// <summary>
        /// Working copy of the .dmp file, created on start when missing.
        /// </summary>
        String tempFilePath = "";
        String noTagFilePath = "";

        /// <summary>
        /// Last table status words, MaxConn * 2 entries, reallocated in the verify-code step.
        /// </summary>
        ushort[] MonitorStatus;

        /// <summary>
        /// Port address from the module's port list, used to build Communication.
        /// </summary>
        uint ScannerIPAddress;
        public COMMGRLib CommgrConnector = new COMMGRLib();

        #endregion

        /// <summary>
        /// Localized text of the last failure, set by steps and by Communication via ref.
        /// </summary>
        string ErrorMessage = "";

        /// <summary>
        /// portInx must index moduleInfo.PortList; Master_Form is null when mainForm is not a
        /// DataExchForm.
        /// </summary>
        public Monitor_IOConn_Module(EIPBuilder.NetworkNode.ModuleInfo moduleInfo, int portInx, EIPBuilder.NetworkNode.NodeInfo nodeInfo, System.Windows.Forms.Form mainForm)
        {
            this.TModuleInfo = moduleInfo;
            this.TPortInx = portInx;
            this.TNodeInfo = nodeInfo;
            this.Master_Form = mainForm as DataExchForm;
            ScannerIPAddress = moduleInfo.PortList[portInx].IPAddr;

            communication = new Communication(this.TModuleInfo, ScannerIPAddress);
        }

        /// <summary>
        /// Returns 7 when both the .temp and the .dmp file are missing, else the code that stopped
        /// polling. Paths combine the project path, the CPU module's CreateTime folder and the
        /// module's CreateTime with the port index.
        /// </summary>
        public ushort IOConn_StartMonitor()
        {
            BlockCount = 0;

            String projectPath = ProjectInfo.ProjectPath;
            String cpuFolder = projectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
            String realFile = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".dmp";
            tempFilePath = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
            noTagFilePath = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".NoTag";
            // A .temp file that already exists is kept; only a missing one is recreated from the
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
            // Every return from IOConnOnLine is nonzero, so this always shows the error on the
            // form and pauses 2 s.
            ushort num = IOConnOnLine();
            if (num != 0)
            {
                Master_Form.ShowOnlineException(ErrorMessage, num);
                System.Threading.Thread.Sleep(2000);
            }
            return num;
        }

        /// <summary>
        /// Loops MonitorStep until step turns nonzero, then closes the connector and returns it.
        /// Failures that leave step at 0, such as a failed receive, retry the round after 2 s. An
        /// exception ends with code 1 and the ONLINE_EXCEPTION text.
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
        /// Stages depend on each other: version sets MaxConn and Version, the verify step sizes
        /// arrays from MaxConn, and the table step compares codes and fills MonitorStatus. Any
        /// false ends the round early; a full round updates the form, waits 3 s and clears step.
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
        /// Checks the tables and the link, sends the request built there, and parses the reply.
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
        /// Asks for MaxConn * 2 units, which the handler reads as MaxConn 4-byte codes, so the
        /// version step must have run first.
        /// </summary>
        private bool Step_VerifyCode_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool flag;

            flag = communication.Send4254(1552, 0, MaxConn * 2, ref SendCommandPackage);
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
        /// Reads the 4-unit block that supplies MaxConn and Version for this round.
        /// </summary>
        private bool Step_VersionType_Get(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool flag;

            flag = communication.Send4254(1536, 0, 4, ref SendCommandPackage);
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
        /// Opening exchange of each round; Communication builds the Send4255 request and checks the
        /// reply with its last argument set to false.
        /// </summary>
        private bool Step_Range_Confirm(ref byte[] SendCommandPackage, byte[] RecvCommandPackage)
        {
            bool flag;

            flag = communication.Send4255(ref SendCommandPackage);
            if (!flag)
                return false;

            flag = communication.RecvCommandPacket(SendCommandPackage, ref RecvCommandPackage, ref ErrorMessage);

            if (!flag)
                return false;

            byte[] recvBuff = null;

            flag = communication.CreateCommgrRecvBuf(ref recvBuff, RecvCommandPackage, ref ErrorMessage, ref step);
            if (!flag)
                return false;

            flag = communication.HandleStep_Range_Confirm(ref recvBuff, ref ErrorMessage, ref step, false);
            if (!flag)
                return false;

            return true;
        }

        /// <summary>
        /// An error reply has bit 0x80 set in byte 1; bytes 3–4 then form a hex code used as a
        /// resource key and step becomes 3. Otherwise bytes 13–14 (MaxConn) and 9–10 (version) are
        /// big-endian pairs reversed in place for BitConverter's host order; e.g. 0x00 0x80 reads
        /// as 128.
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
                // A reply shorter than 15 bytes ends up here with step left at 0.
                XtraMessageBox.Show(ex.ToString() + "\nCreate MaxConn Error");
                return false;
            }
        }

        /// <summary>
        /// Allocates MonitorStatus and VerifyCodeRecord for the current MaxConn on success, then
        /// loads the file codes for comparison.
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
                    // Reverses each big-endian 4-byte code after the 9-byte header so BlockCopy
                    // gives host-order values; 00 00 00 05 becomes 5.
                    for (int i = 0; i < MaxConn; i++)
                    {
                        Array.Reverse(recvBuf, 0 + 9 + 4 * i, 4);
                    }
                    Buffer.BlockCopy(recvBuf, 9, VerifyCodeRecord, 0, 4 * MaxConn);

                    String projectPath = ProjectInfo.ProjectPath;
                    String cpuFolder = projectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
                    // Reads the .temp copy, not the .dmp file.
                    String realFile = cpuFolder + "\\" + TModuleInfo.CreateTime + "_P" + TPortInx + ".temp";
                    String[] slaveTagName = new String[MaxConn];
                    String[] slaveMapAddr = new String[MaxConn];
                    VerifyCodeFromFile = new uint[MaxConn];
                    // Zeroed before ReadFileToGetVerify fills it through ref.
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
        /// Compares codes up to and including the first zero, failing with
        /// FailureCategory.DIFFERENT on any mismatch; the zero's index becomes BlockCount, e.g. A,
        /// B, C, 0 gives 3. A ping then checks the link before the request is built.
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

                // A zero at index 0 means no entries in use; with no zero within MaxConn,
                // BlockCount keeps its previous value, 0 in a session's first round.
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
                    // Only this reply's status is tested: a timeout sends one more ping, whose
                    // reply is not read, and lets the step continue; other failures log to
                    // DataExMonitorLog.txt in the startup folder and set step 1.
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

                    // Exceptions from pinging also count as a connection failure, code 1.
                    ErrorMessage = MultiLanguage.GetString("IOConnMonitor", "CONNECT_FAIL");
                    step = 1;
                    return false;
                }

                bool flag;
                // The table request is built by Communication for MaxConn * 2 units, matching the
                // size HandleStep_Table_Monitor expects back.
                flag = communication.Send4254(23, 0, MaxConn * 2, ref SendCommandPackage);
                if (!flag)
                    return false;

                return true;

            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString() + "\nPing_Step_Table_Monitor Error");
                return false;
            }
        }

        /// <summary>
        /// Bytes 7–8 give a big-endian word count, doubled to bytes; e.g. 0x01 0x00 gives 512
        /// bytes, matching 4 * MaxConn for 128 entries. The data after the 9-byte header is copied
        /// into MonitorStatus as raw bytes.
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
                ResponseDataByteSize = (recvBuf[7] * 0x100 + recvBuf[8]) * 0x2;

                // Any other size fails the round with step 3 before MonitorStatus is touched.
                if (ResponseDataByteSize != MaxConn * 4)
                {
                    step = 3;
                    return false;
                }
                for (int i = 0; i < ResponseDataByteSize; i++)
                {
                    ResponsePureData.Add(recvBuf[headSize + i]);
                }

                byte[] pureDataBuf = new byte[MaxConn * 4];
                pureDataBuf = ResponsePureData.ToArray();

                // Throws if recvBuf is shorter than the header plus the stated data, and the
                // exception is shown below.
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
        /// Closes and clears the connector when one is held, so repeat calls do nothing; an
        /// exception while closing is shown and leaves the field set.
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
