/*
 * Restores a saved parameter backup file (read as an INI file) into either a module or a PLC over
 * a ParamBackupConnection, through a fixed sequence of request/response exchanges.
 * DownloadToDevice and DownloadToPLC set the target flag, then both run DownloadStep. DownloadStep
 * opens the connection, checks the file and calls the Send* helpers in order. Each helper builds a
 * request, sends it and passes the reply to a Check* or Get* parser. The parsers share state
 * through fields: the password flag, the polled status flag, the fragment size and the switch-mode
 * result. A step that returns false ends the sequence, and the reason is left in ErrorMessage.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using EIPBuilder.MessageWindow;
using Delta.IO;
using DevExpress.XtraEditors;
using EIPBuilder.UpDown.UpDownload;
using Resource.Resx;
using EIPBuilder.UpDown;
using EIPBuilder.Callback;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// Holds the state for one restore run. Fields set by one step are read by later steps, so the
    /// Send* helpers only work in the order DownloadStep calls them.
    /// </summary>
    public class DownloadBackup
    {
        /// <summary>
        /// Filled by CheckEndParamBackupStatus after backup mode is left. Its ErrorCount decides
        /// how many error logs DownloadStep reads.
        /// </summary>
        private ParamBackup.SwitchMode _switchMode = new ParamBackup.SwitchMode();
        private ModuleInfo _tModuleInfo;
        private ConnectionInfo _tConnection;
        private ParamBackupConnection _communication;
        private Ini _ini;
        /// <summary>
        /// Payload size of each fragment. On the device path GetPacketSize sets it from the
        /// device's reply. On the PLC path GetParamBackupData forces it to BackupToPLC_MAX_Len.
        /// </summary>
        private UInt16 _packSize;
        /// <summary>
        /// _hasPassword comes from bit 6 of the support reply, and _isToDevice picks the path.
        /// _deviceHasToStop records that the user agreed to stop a running CPU. _isCheckStatus is
        /// the flag the polling loops test and reset between phases.
        /// </summary>
        private bool _hasPassword, _isToDevice, _deviceHasToStop, _isCheckStatus;
        /// <summary>
        /// Collects every error log entry parsed by ShowErrorLog.
        /// </summary>
        private List<ParamBackup.ErrorLog> _errorLogs = new List<ParamBackup.ErrorLog>();
        /// <summary>
        /// Readable error-log entries gathered on the device path. They are shown in the message
        /// window when the download succeeds.
        /// </summary>
        private List<ConnectionMessage> _messages;
        /// <summary>
        /// Text of the last failure. ShowErrorLog also uses it as a work buffer while it builds
        /// each log line.
        /// </summary>
        public string ErrorMessage = string.Empty;

        /// <summary>
        /// Only stores the module and connection; no connection object exists until DownloadStep
        /// runs.
        /// </summary>
        public DownloadBackup(ModuleInfo moduleInfo, ConnectionInfo conn)
        {
            this._tModuleInfo = moduleInfo;
            this._tConnection = conn;
        }

        /// <summary>
        /// Restores the file into the module itself. On success, any error-log entries the device
        /// reported go to the connection message window, which is cleared first so only this run's
        /// entries appear.
        /// </summary>
        public bool DownloadToDevice(bool showWarningWindows, out ReturnMessage message)
        {
            this._isToDevice = true;
            message = new ReturnMessage();
            // A new list is made on each call, so entries from an earlier run are not shown again.
            this._messages = new List<ConnectionMessage>();
            try
            {
                if (!this.DownloadStep())
                {
                    message.ErrorMessage = this.ErrorMessage;
                    return false;
                }
                message.ErrorMessage = "";
                // The window opens only when the device reported error logs; a restore without
                // logs shows nothing.
                if (this._messages.Count > 0)
                {
                    ConnectionMsgWindow.ClearAllMessages();
                    ConnectionMsgWindow.AddMessages(this._messages);
                    ConnectionMsgWindow.Show();
                }
                return true;
            }
            catch(Exception)
            {
                // When an exception escapes DownloadStep, the caller gets whatever ErrorMessage
                // holds at that point.
                message.ErrorMessage = this.ErrorMessage;
                return false;
            }
        }
        /// <summary>
        /// Restores the file through the PLC connection instead of straight to the module. Compared
        /// with the device path, it adds the write-confirm and CPU stop/run steps and does not
        /// collect error logs.
        /// </summary>
        public bool DownloadToPLC(bool showWarningWindows, out ReturnMessage message)
        {
            this._isToDevice = false;
            message = new ReturnMessage();
            try
            {
                if (!this.DownloadStep())
                {
                    message.ErrorMessage = this.ErrorMessage;
                    return false;
                }
                message.ErrorMessage = "";
                return true;
            }
            catch (Exception)
            {
                message.ErrorMessage = this.ErrorMessage;
                return false;
            }
        }
        /// <summary>
        /// Runs the whole exchange. Each helper returns false on failure, and this method then
        /// returns false at once without running later steps.
        /// </summary>
        private bool DownloadStep()
        {
            // The device path uses the IP string of the module's first port. The PLC path uses the
            // connection's port address, which is stored as a uint and turned into a string by
            // IpUintToStr.
            if (this._isToDevice)
                this._communication = new ParamBackupConnection(_tModuleInfo.PortList[0].GetIPAddrStr());
            else
                this._communication = new ParamBackupConnection(EIPBuilder.Utility.DataHandling.IpUintToStr(_tConnection.PortIPAddr));

            // Both file checks run before the INI is opened. A blank or missing RestorePath fails
            // with a localized message before any request is sent.
            if (String.IsNullOrWhiteSpace(this._tModuleInfo.ParamBackup.RestorePath))
            {
                ErrorMessage = MultiLanguage.GetString("ParamBackup", "NoFilePath");
                return false;
            }
            if (!File.Exists(this._tModuleInfo.ParamBackup.RestorePath))
            {
                ErrorMessage = MultiLanguage.GetString("ParamBackup", "FileNotExist");
                return false;
            }
            this._ini = new Ini(this._tModuleInfo.ParamBackup.RestorePath);
            // The station ID stored in the backup's Backup section is applied to the connection
            // only when it is not blank.
            string metaID = this._ini.ReadString("Backup", "ID", "", 500);
            if (!String.IsNullOrWhiteSpace(metaID))
                this._communication.SetStationId(metaID);
            //Download
            byte[] sendPack = null, recvPack = null;
            // The PLC path first asks for write confirmation. CheckRunStop may prompt the user and
            // set _deviceHasToStop. In that case the CPU is stopped before any backup command and
            // switched back after the download.
            if (!this._isToDevice)//if the target is not device
            {
                //Confirm write to device
                if (!this.Send4229_WriteConfirm(ref sendPack, recvPack))
                    return false;

                if (this._deviceHasToStop)
                {
                    if (!this.Send4224_RunStop(ref sendPack, recvPack, true))
                        return false;
                }
            }            
            // This step also sets _hasPassword, which FormatDevInfoTable and FormatParamBackupData
            // read later, so it must come before them.
            if (!this.Send470114_CheckSupportParamBackup(ref sendPack, ref recvPack))
                return false;
            // Retry loop for entering backup mode. Each pass sends the start request, and
            // CheckParamBackupStatus sets _isCheckStatus when the reply carries the success code.
            // A send or protocol error aborts at once; only a non-success status is retried, up to
            // RetryTimes passes. Example: with RetryTimes 3 and success on the second reply, two
            // requests are sent and the third pass breaks.
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (this._isCheckStatus)
                    break;
                if (!this.Send470115_InOutParamBackupMode(true, ref sendPack, ref recvPack))
                    return false;
            }
            // If the flag is still false here, every attempt got a non-success status back.
            if (!this._isCheckStatus)
                return false;
            // Reset so the next polling loop starts unsatisfied; without it the next loop would
            // break on its first pass.
            this._isCheckStatus = false;

            // Polls the device status until it reports the switch into download mode. It uses the
            // same retry count and one-second pacing as the loop above.
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (this._isCheckStatus)
                    break;
                if (!this.Send470114_CheckSwitchDownloadMode(ref sendPack, ref recvPack))
                    return false;
            }
            if (!this._isCheckStatus)
                return false;
            this._isCheckStatus = false;

            // Order matters on the device path. Send47011C and Send47011D set _packSize from the
            // device's reply, and GetParamBackupData then uses that size to split the file for
            // Send470119.
            if (this._isToDevice)
            {
                //Check if the param backup is compatible to device
                if (!this.Send470118_CheckCompatibility(ref sendPack, ref recvPack))
                    return false;
                if (!this.Send47011C_GetFileSize(ref sendPack, ref recvPack))
                    return false;
                if (!this.Send47011D_SetFileSize(ref sendPack, ref recvPack))
                    return false;
                //Download to device
                if (!this.Send470119_DownloadParamBackup(ref sendPack, ref recvPack))
                    return false;

                // Sends the end request to leave backup mode, polling _isCheckStatus in the same
                // way as the entry loop.
                for (int i = 0; i < ParamBackup.RetryTimes; i++)
                {
                    if (this._isCheckStatus)
                        break;
                    if (!this.Send470115_InOutParamBackupMode(false, ref sendPack, ref recvPack))
                        return false;
                }
                this._isCheckStatus = false;

                // Polls the end-of-download status. CheckEndParamBackupStatus also fills
                // _switchMode, including the error count used by the next loop.
                for (int i = 0; i < ParamBackup.RetryTimes; i++)
                {
                    if (this._isCheckStatus)
                        break;
                    if (!this.Send470114_CheckSwitchEndDownloadMode(ref sendPack, ref recvPack))
                        return false;
                }
                this._isCheckStatus = false;

                // Reads one log for each bit set in the reported error mask, using indices 0 to
                // ErrorCount-1. Each log is added to _messages. When ErrorCount is 0, nothing is
                // read.
                for (int i = 0; i < this._switchMode.ErrorCount; i++)
                {
                    if (!this.Send47011B_ReadErrorLog(i, ref sendPack, ref recvPack))
                        return false;
                }
            }
            else
            {
                // The PLC path sends the file as framed chunks, then switches the CPU back only if
                // it was stopped earlier.
                if (!this.Send470117_DownloadParamBackup(ref sendPack, ref recvPack))
                    return false;
                if (this._deviceHasToStop)
                {
                    if (!this.Send4224_RunStop(ref sendPack, recvPack, false))
                        return false;
                }
            }
            return true;//Download param backup file succeed
        }
        /// <summary>
        /// Reads the error log at index errorCount, which is the loop index from DownloadStep and
        /// not a total, and parses it with ShowErrorLog.
        /// </summary>
        private bool Send47011B_ReadErrorLog(int errorCount, ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!this._communication.Send47011B(errorCount, ParamBackup.EndDownloadAccessErrorLogCount, ref sendPack))
                    return false;
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!this.ShowErrorLog(errorCount, recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the backup-mode status and passes the reply to CheckParamBackupStatus, which sets
        /// _isCheckStatus on success.
        /// </summary>
        private bool Send470114_CheckSwitchDownloadMode(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!this._communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckParamBackupMode, ParamBackup.ReadDeviceStatusCheckParamBackupMode, ref sendPack))
                    return false;
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!CheckParamBackupStatus(recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Same status read as the switch check but with the end-download read count. The reply is
        /// parsed by CheckEndParamBackupStatus so the extra error fields are captured.
        /// </summary>
        private bool Send470114_CheckSwitchEndDownloadMode(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!this._communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckParamBackupMode, ParamBackup.EndDownloadReadDeviceStatusCheckParamBackupMode, ref sendPack))
                    return false;
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!CheckEndParamBackupStatus(recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Writes to the same setting address in both cases; isIn chooses whether the start value
        /// or the end value is written.
        /// </summary>
        private bool Send470115_InOutParamBackupMode(bool isIn, ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (isIn)
                {
                    //StartToDownload
                    if (!this._communication.Send470115(ParamBackup.WriteDeviceStatusSettingAddress, ParamBackup.StartDownloadParamBackup, ref sendPack))
                        return false;
                }
                else
                {
                    //End Download
                    if (!this._communication.Send470115(ParamBackup.WriteDeviceStatusSettingAddress, ParamBackup.EndDownloadParamBackup, ref sendPack))
                        return false;
                }
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!CheckParamBackupStatus(recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true for any reply that unpacks, whether the status is success or not. Success
        /// is reported only through _isCheckStatus, so the polling loops can tell a negative status
        /// apart from a failed exchange.
        /// </summary>
        private bool CheckParamBackupStatus(byte[] recvPack)
        {
            try
            {
                if (this._communication.qip.Unpack(recvPack, true))
                {
                    UInt16 res = this._communication.qip.ResponseBlock.OperationResult;
                    // OperationResult is compared with the success constant. Any other value
                    // leaves the flag false, so the loop tries again.
                    if(res.Equals(ParamBackup.ReadDeviceStatusStartAddressCheckSuccess))
                        _isCheckStatus = true;
                    else
                        _isCheckStatus = false;
                    // The one-second pause after every parsed reply paces the polling loops; a
                    // full series of retries waits about RetryTimes seconds.
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    // The failure text joins the function and exception codes as four hex digits.
                    // For example, FuncCode 0x47 and ExceptCode 0x03 give "0x4703", and the
                    // localized text is looked up under the key "error0x4703".
                    string error = "0x" + this._communication.qip.ResponseBlock.FuncCode.ToString("X2") + this._communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + error + " " + MultiLanguage.GetString("ParamBackup", "error" + error);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Check Support Param Backup fail";
                return false;
            }
        }
        /// <summary>
        /// Reads three 16-bit words from the reply data: success status, error bitmask and error
        /// log value. BinaryReader reads them in little-endian order.
        /// </summary>
        private bool CheckEndParamBackupStatus(byte[] recvPack)
        {
            try
            {
                if (this._communication.qip.Unpack(recvPack, true))
                {
                    BinaryReader br = new BinaryReader(new MemoryStream(this._communication.qip.ResponseBlock.Data));
                    this._switchMode.Success = br.ReadUInt16();
                    // Only the number of set bits is kept, and that count does not depend on byte
                    // order. For example, a mask of 0x0005 gives 2, so DownloadStep reads logs 0
                    // and 1.
                    this._switchMode.ErrorCount = GetErrorCount(br.ReadUInt16());
                    this._switchMode.ErrorLog = br.ReadUInt16();

                    if (this._switchMode.Success.Equals(ParamBackup.ReadDeviceStatusStartAddressCheckSuccess))
                        _isCheckStatus = true;
                    else
                        _isCheckStatus = false;
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    string error = "0x" + this._communication.qip.ResponseBlock.FuncCode.ToString("X2") + this._communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + error + " " + MultiLanguage.GetString("ParamBackup", "error" + error);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Check Support Param Backup fail";
                return false;
            }
        }
        /// <summary>
        /// Counts set bits by clearing the lowest one on each pass. For example, 11 (binary 1011)
        /// becomes 1010, then 1000, then 0, giving 3. An input of 0 returns 0.
        /// </summary>
        private UInt16 GetErrorCount(UInt16 number)//return 1 of number
        {
            UInt16 count = 0;
            while (number > 0)
            {
                // number & (number - 1) removes exactly the lowest set bit, so the loop runs once
                // per set bit, not once per bit position.
                number = (UInt16)(number & (number - 1));
                count++;
            }
            return count;
        }
        /// <summary>
        /// DownloadStep passes true before the PLC download and false after it. The reply goes to
        /// CheckIsStop.
        /// </summary>
        private bool Send4224_RunStop(ref byte[] sendPack, byte[] recvPack, bool ToSTop)
        {
            try
            {
                if (!this._communication.Send4224(ref sendPack, ToSTop))
                    return false;
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!CheckIsStop(recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Check Device Run Stop Error";
                return false;
            }
        }
        /// <summary>
        /// Sends the write-confirm request. The reply carries the CPU status byte that CheckRunStop
        /// inspects.
        /// </summary>
        private bool Send4229_WriteConfirm(ref byte[] sendPack, byte[] recvPack)
        {
            try
            {
                if (!this._communication.Send4229(ref sendPack))
                    return false;
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!CheckRunStop(recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Check Device Run Stop Error";
                return false;
            }
        }
        private bool CheckIsStop(byte[] recvPack)
        {
            try
            {
                return true;//connect succeed
            }
            catch (Exception)
            {
                ErrorMessage = "Stop CPU Error";
                return false;
            }
        }
        /// <summary>
        /// Reads the CPU status byte from the raw reply at offset CPUModuleStatus, without
        /// unpacking it. A value of 1 prompts the user: Yes sets _deviceHasToStop, No aborts with
        /// the CPURunning message. Any other value continues without stopping the CPU.
        /// </summary>
        private bool CheckRunStop(byte[] recvPack)
        {
            try
            {
                // A null reply, or one shorter than CPUModuleStatus+1 bytes, throws and ends up in
                // the catch below.
                if (recvPack[ParamBackup.CPUModuleStatus] == 1)
                {
                    if (XtraMessageBox.Show(MultiLanguage.GetString("ParamBackup", "StopCPU"),
                        MultiLanguage.GetString("Common", "WARNING")
                                            , MessageBoxButtons.YesNo
                                            , MessageBoxIcon.Question) == DialogResult.Yes)
                        this._deviceHasToStop = true;
                    else
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "CPURunning");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Check Device Run Stop Error";
                return false;
            }
        }
        /// <summary>
        /// PLC-path download. Splits the file into fragments and wraps each one with its offset,
        /// adding the header to the first. Then sends each fragment and stops at the first reply
        /// that is rejected.
        /// </summary>
        private bool Send470117_DownloadParamBackup(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                List<byte[]> packetList = new List<byte[]>();
                // On this path GetParamBackupData forces _packSize to BackupToPLC_MAX_Len, so
                // FormatParamBackupData writes that value into OneDataLen.
                if (!GetParamBackupData(ref packetList))
                    return false;
                if (!this.FormatParamBackupData(ref packetList))
                    return false;//Check Device Info error

                foreach (var pack in packetList)
                {
                    if (!this._communication.Send470117(pack.Length, ref sendPack, pack))
                        return false;
                    if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                        return false;
                    }
                    if (!CheckDownload(recvPack))
                        return false;//check recvPack error
                }

                return true;//download finish
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Replaces packetList with framed packets. Each fragment gets its byte offset in front,
        /// and only the first also carries the header with the total length and fragment size.
        /// </summary>
        private bool FormatParamBackupData(ref List<byte[]> packetList)
        {
            try
            {
                // ProductCode and Version are read from the backup file, not from the device.
                string productCode = this._ini.ReadString("Backup", "ProductCode", "", 500);
                string version = this._ini.ReadString("Backup", "Version", "", 500);
                WriteDeviceParam data = new WriteDeviceParam(this._tModuleInfo, productCode, version);
                // A password is needed only when CheckSupportParamBackup found the device reports
                // one. Otherwise the field is PasswordLen zero bytes.
                if (this._hasPassword)
                {
                    if (String.IsNullOrWhiteSpace(this._tModuleInfo.ParamBackup.Password))
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "NoPassword");
                        return false;
                    }
                    try
                    {
                        // The password string is left-padded with '0' to PasswordLen*2 characters
                        // before conversion. For example, with PasswordLen 4, "1A2B" becomes
                        // "00001A2B". PadLeft never shortens a longer string. A string
                        // StringToByteArray cannot convert gives the PasswordNotMatch message.
                        data.Password = DataHandling.StringToByteArray(this._tModuleInfo.ParamBackup.Password.PadLeft(ParamBackup.PasswordLen * 2, '0'));
                    }
                    catch (Exception)
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "PasswordNotMatch");
                        return false;
                    }
                }
                else
                    data.Password = Enumerable.Repeat((byte)0, ParamBackup.PasswordLen).ToArray();

                // The total length is the sum of the unframed fragments; for example, 200, 200 and
                // 50 bytes give 450. This total and OneDataLen both pass through ReverseBytes
                // before they are written.
                foreach(var pack in packetList)
                    data.UintTotalLen += (uint)pack.Length;
                data.UintTotalLen = DataHandling.ReverseBytes(data.UintTotalLen);
                data.OneDataLen = DataHandling.ReverseBytes(this._packSize);

                List<byte[]> newPackList = new List<byte[]>();
                // offset_address counts payload bytes only, so the offset fields and header added
                // to packets do not shift later offsets.
                uint offset_address = 0;
                bool isFirstPack = true;
                foreach (var pack in packetList)
                {
                    MemoryStream s = new MemoryStream();
                    BinaryWriter bw = new BinaryWriter(s);
                    // Each framed packet begins with its fragment's offset after ReverseBytes.
                    // With fragments of 200, 200 and 50 bytes, the offsets are 0, 200 and 400.
                    uint reverseAddr = DataHandling.ReverseBytes(offset_address);
                    bw.Write(reverseAddr);
                    // The header fields are written in this exact order. Changing the order, or
                    // the type of any field, changes the byte layout the device receives.
                    if (isFirstPack)
                    {
                        bw.Write(data.Timeout);
                        bw.Write(data.ModuleLocation);
                        bw.Write(data.ASEthernetPort);
                        bw.Write(data.PortType);
                        bw.Write(data.IPAddr_0);
                        bw.Write(data.IPAddr_1);
                        bw.Write(data.ProductCode);
                        bw.Write(data.Version);
                        bw.Write(data.Password);
                        bw.Write(data.Compatibility);
                        bw.Write(data.CompatibilityRule);
                        bw.Write(data.DownloadSetting);
                        bw.Write(data.UintTotalLen);
                        bw.Write(data.OneDataLen);
                    }
                    bw.Write(pack);

                    byte[] newPack = s.ToArray();
                    newPackList.Add(newPack);
                    offset_address += (uint)pack.Length;
                    isFirstPack = false;
                }
                packetList = newPackList;
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Format Dowload Pack Fail";
                return false;
            }
        }
        /// <summary>
        /// Device-path download. The unframed fragments are written to consecutive addresses
        /// starting at BackupFromDeviceDataStartAddress, stopping at the first rejected reply.
        /// </summary>
        private bool Send470119_DownloadParamBackup(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                List<byte[]> packetList = new List<byte[]>();
                if (!GetParamBackupData(ref packetList))
                    return false;

                int byteAddress = ParamBackup.BackupFromDeviceDataStartAddress;
                foreach (var pack in packetList)
                {
                    // The first argument is the fragment length plus ByteCount. The address moves
                    // forward by each fragment's length; for example, fragments of 256 and 100
                    // bytes go to start and start+256.
                    if (!this._communication.Send470119(pack.Length + ParamBackup.ByteCount, byteAddress, pack.Length, ref sendPack, pack))
                        return false;
                    if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                        return false;
                    }
                    if (!CheckDownload(recvPack))
                        return false;//check recvPack error
                    byteAddress += pack.Length;
                }

                return true;//download finish
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the Param string from the INI (up to 1000000 characters), turns it into bytes with
        /// StringToByteArray, and splits the result into _packSize-byte fragments with
        /// FragmentPacket.
        /// </summary>
        private bool GetParamBackupData(ref List<byte[]> packetList)
        {
            try
            {
                byte[] file = EIPBuilder.Utility.DataHandling.StringToByteArray(_ini.ReadString("Backup", "Param", "", 1000000));
                // The PLC path fixes the size here. The device path relies on _packSize already
                // set by GetPacketSize, so on that path this must run after Send47011C and
                // Send47011D.
                if (!this._isToDevice)
                    this._packSize = ParamBackup.BackupToPLC_MAX_Len;
                packetList = EIPBuilder.Utility.DataHandling.FragmentPacket(file, this._packSize);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the device information block and takes the device's fragment size from the reply.
        /// </summary>
        private bool Send47011C_GetFileSize(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!this._communication.Send47011C(ParamBackup.ReadDeviceInformationStartAddress, ParamBackup.ReadDeviceInformationReadCount, ref sendPack))
                    return false;
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!GetPacketSize(recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the file size taken from the INI, then reads the fragment size from this reply as
        /// well. The value from this later reply is the one the download uses.
        /// </summary>
        private bool Send47011D_SetFileSize(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                byte[] fileSize = null;
                if (!GetFileSize(ref fileSize))
                    return false;
                if (!this._communication.Send47011D(ParamBackup.WriteDeviceInformationStartAddress, ParamBackup.WriteDeviceInformationReadCount, ref sendPack, fileSize))
                    return false;
                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!GetPacketSize(recvPack))
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// A reply that unpacks counts as accepted. Otherwise builds the function/exception code
        /// message with a download-exception note added.
        /// </summary>
        private bool CheckDownload(byte[] recvPack)
        {
            try
            {
                if (this._communication.qip.Unpack(recvPack, true))
                    return true;

                string error = "0x" + this._communication.qip.ResponseBlock.FuncCode.ToString("X2") + this._communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + error + " " + MultiLanguage.GetString("ParamBackup", "error" + error) + " " + MultiLanguage.GetString("IOCOnn", "EXCEPTION_DOWNLOAD");
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// The fragment size is bytes 4 and 5 of the reply data, read high byte first. For example,
        /// 0x01 and 0x00 give 256.
        /// </summary>
        private bool GetPacketSize(byte[] recvPack)
        {
            try
            {
                if (this._communication.qip.Unpack(recvPack, true))
                {
                    string sPackSize = "0x" + this._communication.qip.ResponseBlock.Data[4].ToString("X2") + this._communication.qip.ResponseBlock.Data[5].ToString("X2");
                    this._packSize = Convert.ToUInt16(sPackSize, 16);
                    return true;
                }
                string error = "0x" + this._communication.qip.ResponseBlock.FuncCode.ToString("X2") + this._communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + error + " " + MultiLanguage.GetString("ParamBackup", "error" + error);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Sends the compatibility table built by FormatDevInfoTable and needs a zero response code
        /// back.
        /// </summary>
        private bool Send470118_CheckCompatibility(ref byte[] sendPack, ref byte[] recvPack)//update product code and version, compatibility, compatibility rule
        {
            try
            {
                byte[] data = null;
                if (!this.FormatDevInfoTable(ref data))
                    return false;//Check Device Info error

                if (!this._communication.Send470118(ParamBackup.ChecDeviceCompabilityByteLength, ParamBackup.ChecDeviceCompabilityStartAddress, ParamBackup.ChecDeviceCompabilityReadCount, ref sendPack, data))
                    return false;

                if (!this._communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!CheckSupportDevInfo(recvPack))
                    return false;
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// The response code is the first two data bytes as four hex digits, and "0x0000" means
        /// compatible. Other codes are looked up as localized text, and the raw code is shown when
        /// no text exists. When the reply does not unpack, only the exception code is reported.
        /// </summary>
        private bool CheckSupportDevInfo(byte[] recvPack)
        {
            try
            {
                if (this._communication.qip.Unpack(recvPack, true))
                {
                    string responseCode = "0x" + this._communication.qip.ResponseBlock.Data[0].ToString("X2") + this._communication.qip.ResponseBlock.Data[1].ToString("X2");
                    if (responseCode == "0x0000")
                        return true;

                    responseCode = responseCode.ToUpper();
                    string responseMessage = MultiLanguage.GetString("ParamBackup", "error" + responseCode);
                    if (String.IsNullOrWhiteSpace(responseMessage))
                        responseMessage = responseCode.ToUpper();
                    ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + responseMessage;
                    return false;
                }

                string error = "0x" + this._communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + error + " " + MultiLanguage.GetString("ParamBackup", "error" + error);
                return false;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString() + "Device Info Fail");
                return false;
            }
        }
        /// <summary>
        /// Builds the compatibility table in this byte order: Compatibility, CompatibilityRule,
        /// ProductCode, Version, Password. The password rules are the same as in
        /// FormatParamBackupData, but the messages are English text.
        /// </summary>
        private bool FormatDevInfoTable(ref byte[] data)
        {
            try
            {
                string productCode = this._ini.ReadString("Backup", "ProductCode", "", 500);
                string version = this._ini.ReadString("Backup", "Version", "", 500);
                DevcieInfoTable devTable = new DevcieInfoTable(this._tModuleInfo, productCode, version);
                if (this._hasPassword)
                {
                    if (String.IsNullOrWhiteSpace(this._tModuleInfo.ParamBackup.Password))
                    {
                        ErrorMessage = "No Password";
                        return false;
                    }
                    try
                    {
                        devTable.Password = DataHandling.StringToByteArray(this._tModuleInfo.ParamBackup.Password.PadLeft(ParamBackup.PasswordLen * 2, '0'));
                    }
                    catch (Exception)
                    {
                        ErrorMessage = "Password not match";
                        return false;
                    }
                }
                else
                    devTable.Password = Enumerable.Repeat((byte)0, ParamBackup.PasswordLen).ToArray();


                MemoryStream s = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(s);
                bw.Write(devTable.Compatibility);
                bw.Write(devTable.CompatibilityRule);
                bw.Write(devTable.ProductCode);
                bw.Write(devTable.Version);
                bw.Write(devTable.Password);
                data = s.ToArray();
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Fail To Format Device Information Table";
                return false;
            }
        }
        /// <summary>
        /// Reads FileSize as an integer from the INI (0 if absent) and casts it to uint. The value
        /// passes through ReverseBytes and is turned into 4 bytes by BitConverter, in the machine's
        /// byte order.
        /// </summary>
        private bool GetFileSize(ref byte[] data)
        {
            try
            {
                uint size = (UInt32)this._ini.ReadInteger("Backup", "FileSize", 0);
                size = DataHandling.ReverseBytes(size);
                data = BitConverter.GetBytes(size);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Must run before any mode switch. It confirms the device supports parameter backup and
        /// records whether a password is required.
        /// </summary>
        private bool Send470114_CheckSupportParamBackup(ref byte[] SendPack, ref byte[] RecvPack)
        {
            try
            {
                if (!this._communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckSupportParamBackup, ParamBackup.ReadDeviceStatusCheckSupportParamBackup, ref SendPack))
                    return false;
                if (!this._communication.SendThenRecvPack(SendPack, ref RecvPack))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!CheckSupportParamBackup(RecvPack))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// The status word is data bytes 0 and 1, read high byte first. Bit 7 clear means
        /// unsupported and aborts; bit 6 set means a password is required. For example, 0x00 and
        /// 0xC0 give 192 (supported, with password); 0x00 and 0x80 give 128 (supported, no
        /// password).
        /// </summary>
        private bool CheckSupportParamBackup(byte[] recvPack)
        {
            try
            {
                if(this._communication.qip.Unpack(recvPack, true))
                {
                    //check param backup
                    int res = Convert.ToInt32("0x" + this._communication.qip.ResponseBlock.Data[0].ToString("X2") + this._communication.qip.ResponseBlock.Data[1].ToString("X2"), 16);
                    //check has password
                    if (((res >> 6) & 1) == 1)
                        this._hasPassword = true;
                    else
                        this._hasPassword = false;
                     //check support param backup
                    if (((res >> 7) & 1) == 0)
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "ThisDevice") + this._tModuleInfo.Name + MultiLanguage.GetString("ParamBackup", "DoesnotBackup");
                        return false;
                    }
                    return true;
                }

                string error = "0x" + this._communication.qip.ResponseBlock.FuncCode.ToString("X2") + this._communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + error + " " + MultiLanguage.GetString("ParamBackup", "error" + error);
                return false;
            }
            catch (Exception)
            {
                ErrorMessage = "Check Support Param Backup fail";
                return false;
            }            
        }
        /// <summary>
        /// Parses one error log from the reply data. The order is: reserved word, module address,
        /// parameter address, entered value, error code, description bytes, then six one-byte time
        /// fields.
        /// </summary>
        private bool ShowErrorLog(int errorCount, byte[] recvPack)
        {
            try
            {
                if (this._communication.qip.Unpack(recvPack, true))
                {
                    BinaryReader br = new BinaryReader(new MemoryStream(this._communication.qip.ResponseBlock.Data));
                    ParamBackup.ErrorLog errorLog = new ParamBackup.ErrorLog();
                    errorLog.Number = errorCount;
                    errorLog.Reserved = br.ReadUInt16();
                    // BinaryReader reads these multi-byte fields little-endian, and each then
                    // passes through ReverseBytes.
                    errorLog.ModuleAdrress = DataHandling.ReverseBytes(br.ReadUInt16());
                    errorLog.ErrorParamArress = DataHandling.ReverseBytes(br.ReadUInt32());
                    errorLog.EnterValue = DataHandling.ReverseBytes(br.ReadUInt32());
                    errorLog.ErrorCode = DataHandling.ReverseBytes(br.ReadUInt32());
                    // Copies the description bytes into errorLog.ErrorDescription. They are later
                    // decoded with the system default encoding and cut at the first NUL character.
                    br.Read(errorLog.ErrorDescription, 0, (int)ParamBackup.ErrorLogDescriptionLength);
                    errorLog.Year = br.ReadByte();
                    errorLog.Month = br.ReadByte();
                    errorLog.Day = br.ReadByte();
                    errorLog.Hour = br.ReadByte();
                    errorLog.Minute = br.ReadByte();
                    errorLog.Second = br.ReadByte();
                    this._errorLogs.Add(errorLog);
                    // ErrorMessage is cleared and reused to build this log's text. After a
                    // successful read it holds the log description, not an error.
                    ErrorMessage = string.Empty;


                    // Appends the fields in order for indices 0 to 5; an index above 5 adds
                    // nothing.
                    for (int i = 0; i < ParamBackup.ErrorLogBitDescription; i++)
                    {
                        switch (i)
                        {
                            case 0://modeule info
                                ErrorMessage += "  Module Address: " + errorLog.ModuleAdrress;
                                break;
                            case 1://param address
                                ErrorMessage += "  Parameter Address: " + errorLog.ErrorParamArress;
                                break;
                            case 2://enter value
                                // The value and error code are shown in hex; the module and
                                // parameter addresses are shown in decimal.
                                ErrorMessage += "  Value: " + errorLog.EnterValue.ToString("X");
                                break;
                            case 3://error code
                                ErrorMessage += "  Error Code: " + errorLog.ErrorCode.ToString("X");
                                break;
                            case 4://error describe
                                string errorDescribe = System.Text.Encoding.Default.GetString(errorLog.ErrorDescription, 0, (int)ParamBackup.ErrorLogDescriptionLength).Split('\0')[0];
                                ErrorMessage += "  Description: " + errorDescribe;
                                break;
                            case 5://edit time
                                ErrorMessage += "  Time: " + GetErrorTime(errorLog);
                                break;
                        }
                    }
                    
                    // Each log becomes one Information entry in _messages. Hint uses the
                    // zero-based index, so the first log shows "No.0".
                    ConnectionMessage m = new ConnectionMessage();
                    m.Description = ErrorMessage;
                    m.Category = MultiLanguage.GetString("ParamBackup", "ParameterBackup");
                    m.Location = MultiLanguage.GetString("ParamBackup", "BackupToDevice");
                    m.MsgType = ConnectionMessage.MessageType.Information;
                    m.Hint = "No." + errorLog.Number;
                    m.Tag = "";
                    this._messages.Add(m);
                    return true;
                }
                string error = "0x" + this._communication.qip.ResponseBlock.FuncCode.ToString("X2") + this._communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + error + " " + MultiLanguage.GetString("ParamBackup", "error" + error);
                return false;
            }
            catch (Exception)
            {
                ErrorMessage = "Fail To Show Error Log";
                return false;
            }
        }
        /// <summary>
        /// Joins the time fields with '/' and ':' without zero padding, so a minute of 7 appears as
        /// 7 and not 07.
        /// </summary>
        private string GetErrorTime(ParamBackup.ErrorLog errorLog)
        {
            return errorLog.Year + "/" + errorLog.Month + "/" + errorLog.Day + " " + errorLog.Hour + ":" + errorLog.Minute + ":" + errorLog.Second;
        }
    }
}
