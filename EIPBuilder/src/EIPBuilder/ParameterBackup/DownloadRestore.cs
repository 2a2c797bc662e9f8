/*
 * Restores a saved parameter backup from an INI file, either to a network device or through a PLC,
 * by running a fixed sequence of request and reply exchanges over a ParamBackupConnection.
 * DownloadToDevice and DownloadToPLC set the direction flag and call DownloadStep. DownloadStep
 * opens the connection, loads the file named by the module's RestorePath and calls the private
 * Send helpers in a set order. Each helper builds a packet, sends it and passes the reply to a
 * Check or Get parser. The parser stores what later steps need in shared fields: the password
 * flag, the fragment size, the error count and the status flag that the retry loops poll. Every
 * step returns false on failure and leaves a localized text in ErrorMessage, so the first failing
 * step ends the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO;
using EIPBuilder.Utility;
using EIPBuilder.UpDown;
using EIPBuilder.UpDown.UpDownload;
using EIPBuilder.NetworkNode;
using Delta.Communication;
using Obledex.PLC.Common.Utility.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;
using Resource.Resx;
using EIPBuilder.MessageWindow;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// Holds the state of one restore run. DownloadStep and the public methods set most fields
    /// again on each call, and nothing synchronizes them, so one instance should run only one
    /// download at a time.
    /// </summary>
    public class DownloadRestore
    {
        /// <summary>
        /// Filled by CheckEndParamBackupStatus with the end-of-download status word, the number of
        /// logged errors and the raw error-log word. Its ErrorCount sets how many entries the
        /// 47011B loop reads.
        /// </summary>
        ParamBackup.SwitchMode _switchMode;
        ModuleInfo _tModuleInfo;
        ConnectionInfo _tConnection;
        /// <summary>
        /// Created anew in every DownloadStep. It points at the module's first port in device mode
        /// and at the connection's port address in PLC mode. Its qip parser holds the last unpacked
        /// reply, which the Check methods read.
        /// </summary>
        ParamBackupConnection _communication;
        /// <summary>
        /// The backup file loaded from RestorePath. It supplies ProductCode, Version, FileSize and
        /// the Param data, and it is saved back after a successful download.
        /// </summary>
        IniFileParser _ini;
        /// <summary>
        /// Fragment size for the Param data. In device mode GetPacketSize sets it from the replies
        /// to 47011C and then 47011D. In PLC mode GetParamBackupData sets it to
        /// BackupToPLC_MAX_Len. It must be set before GetParamBackupData splits the data.
        /// </summary>
        UInt16 _packSize;
        /// <summary>
        /// Set from bit 6 of the support-status word by CheckSupportParamBackup. When it is true,
        /// the ParamBackup password is packed into the device info table or the PLC header. When it
        /// is false, zero bytes are sent in its place.
        /// </summary>
        bool _hasPassword;
        /// <summary>
        /// True for DownloadToDevice and false for DownloadToPLC. It selects the target address,
        /// the step sequence and the fragment size.
        /// </summary>
        bool _isToDevice;
        /// <summary>
        /// Set by CheckRunStop when the CPU reports running and the user agrees to stop it.
        /// DownloadStep then stops the CPU before the download and offers to start it again
        /// afterwards.
        /// </summary>
        bool _deviceHasToStop;
        /// <summary>
        /// Result of the last status check. The retry loops in DownloadStep clear it, call a step
        /// and stop repeating once a Check method sets it true.
        /// </summary>
        bool _isCheckStatus;
        /// <summary>
        /// Each error-log entry that ShowErrorLog reads is appended here. Nothing in this class
        /// clears the list between runs.
        /// </summary>
        List<ParamBackup.ErrorLog> _errorLogs;
        /// <summary>
        /// Holds one information message per error-log entry. DownloadToDevice shows these in the
        /// connection message window when the download succeeds. Only DownloadToDevice creates this
        /// list.
        /// </summary>
        List<ConnectionMessage> _messages;

        /// <summary>
        /// Text of the last failure, which the public methods copy into ReturnMessage. ShowErrorLog
        /// also writes each log line here, so after a device download that read logs, this holds
        /// the last log line rather than a failure.
        /// </summary>
        public string ErrorMessage = string.Empty;

        /// <summary>
        /// Only stores the module and the connection. Nothing is sent until one of the download
        /// methods runs.
        /// </summary>
        public DownloadRestore(ModuleInfo moduleInfo, ConnectionInfo conn)
        {
            _tModuleInfo = moduleInfo;
            _tConnection = conn;
            _switchMode = new ParamBackup.SwitchMode();
            _errorLogs = new List<ParamBackup.ErrorLog>();
        }

        #region / Public Function /

        /// <summary>
        /// Runs the device sequence. On success it saves the INI file back and, if any error-log
        /// entries were read, replaces the message window contents with them and shows the window.
        /// Any exception, including one from saving, returns false with whatever ErrorMessage the
        /// last step left.
        /// </summary>
        public bool DownloadToDevice(bool showWarningWindows, out ReturnMessage message)
        {
            _isToDevice = true;
            message = new ReturnMessage();
            // Recreated on each call so that the window shows only entries from this run.
            _messages = new List<ConnectionMessage>();
            try
            {
                if (!DownloadStep())
                {
                    message.ErrorMessage = this.ErrorMessage;
                    return false;
                }
                message.ErrorMessage = "";
                // _ini is set here because DownloadStep returns true only after loading the file.
                _ini.SaveToFile(null);
                if (_messages.Count > 0)
                {
                    // Clearing first keeps entries from an earlier run out of the window.
                    Callback.ConnectionMsgWindow.ClearAllMessages();
                    Callback.ConnectionMsgWindow.AddMessages(_messages);
                    Callback.ConnectionMsgWindow.Show();
                }
                return true;
            }
            catch (Exception)
            {
                message.ErrorMessage = this.ErrorMessage;
                return false;
            }
        }

        /// <summary>
        /// Same flow, but through the PLC connection address. It shows no message window because
        /// the PLC path reads no error logs.
        /// </summary>
        public bool DownloadToPLC(bool showWarningWindows, out ReturnMessage message)
        {
            _isToDevice = false;
            message = new ReturnMessage();
            try
            {
                if (!DownloadStep())
                {
                    message.ErrorMessage = this.ErrorMessage;
                    return false;
                }
                message.ErrorMessage = "";
                _ini.SaveToFile(null);
                return true;
            }
            catch (Exception)
            {
                message.ErrorMessage = this.ErrorMessage;
                return false;
            }
        }

        /// <summary>
        /// Drives the whole restore. The common start picks the address, checks RestorePath, loads
        /// the INI file and sets the station id. PLC mode then checks the CPU state (4229) and may
        /// stop the CPU (4224). Both modes check backup support (470114). Device mode then enters
        /// backup mode, waits for the switch, checks compatibility, reads and writes the size,
        /// sends the data, leaves backup mode, polls the end status and reads each error log. PLC
        /// mode instead sends framed data with 470117 and may restart the CPU.
        /// </summary>
        private bool DownloadStep()
        {
            _deviceHasToStop = false;
            if (_isToDevice)
            {
                // Device mode talks to the module's first port directly. PLC mode goes to the
                // connection's port address, converted from its uint form.
                _communication = new ParamBackupConnection(_tModuleInfo.PortList[0].GetIPAddrStr());
            }
            else
            {
                _communication = new ParamBackupConnection(DataHandling.IpUintToStr(_tConnection.PortIPAddr));
            }

            // Both checks run before the file is opened, so a blank path gives NoFilePath and a
            // path to an absent file gives FileNotExist.
            if (string.IsNullOrWhiteSpace(_tModuleInfo.ParamBackup.RestorePath))
            {
                this.ErrorMessage = MultiLanguage.GetString("ParamBackup", "NoFilePath");
                return false;
            }
            if (!File.Exists(_tModuleInfo.ParamBackup.RestorePath))
            {
                this.ErrorMessage = MultiLanguage.GetString("ParamBackup", "FileNotExist");
                return false;
            }
            _ini = new IniFileParser(_tModuleInfo.ParamBackup.RestorePath);
            _ini.LoadFile(null);
            string tStationId = _tModuleInfo.ParamBackup.StationId.ToString();
            if (!string.IsNullOrWhiteSpace(tStationId))
            {
                _communication.SetStationId(tStationId);
            }

            // These two buffers are shared by every step. Steps that take them by ref leave the
            // last packet and reply in them.
            byte[] SendPack = null;
            byte[] RecvPack = null;

            #region / Down To Device Step /

            // Only the PLC path checks the CPU state. CheckRunStop sets _deviceHasToStop if the
            // user agrees to stop a running CPU, and it ends the run if the user refuses.
            if (!_isToDevice)
            {
                //<2-1>4229
                if (!Send4229_WriteConfirm(ref SendPack, RecvPack))
                {
                    return false;
                }

                //<2-2>4224
                if (_deviceHasToStop)
                {
                    if (!Send4224_RunStop(ref SendPack, RecvPack, true))
                    {
                        return false;
                    }
                }
            }

            #endregion
            //<1>
            //<1-1>470114
            if (!Send470114_CheckSupportParamBackup(ref SendPack, ref RecvPack))
            {
                // The run stops here when the device lacks backup support. Passing this check also
                // sets _hasPassword, which the device info table and the PLC header both use
                // later.
                return false;
            }

            //<2>
            //<2-1>470115
            _isCheckStatus = false;
            // The enter-backup-mode request is repeated up to RetryTimes until
            // CheckParamBackupStatus reports success. The flag is tested before each try, so with
            // RetryTimes 3 and success on the second try, exactly two requests are sent. If the
            // flag is still unset after all tries, the run ends.
            if (_isToDevice)
            {
                for (int i = 0; i < ParamBackup.RetryTimes; i++)
                {
                    if (_isCheckStatus)
                    {
                        break;
                    }
                    // The first try runs at once, and each later try waits one second.
                    if (i != 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    if (!Send470115_InOutParamBackupMode(true, ref SendPack, ref RecvPack))
                    {
                        return false;
                    }
                }
                if (!_isCheckStatus)
                {
                    return false;
                }
            }

            _isCheckStatus = false;
            // Polls the backup-mode status with the same retry pattern until the device confirms
            // it has switched into download mode.
            if (_isToDevice)
            {
                for (int i = 0; i < ParamBackup.RetryTimes; i++)
                {
                    if (_isCheckStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    if (!Send470114_CheckSwitchDownloadMode(ref SendPack, ref RecvPack))
                    {
                        return false;
                    }
                }
                if (!_isCheckStatus)
                {
                    return false;
                }
            }
            //<3>
            _isCheckStatus = false;
            // Order matters here. The compatibility check uses _hasPassword. 47011C and 47011D
            // must come before 470119 because their replies set _packSize, which
            // GetParamBackupData needs to split the data.
            if (_isToDevice)
            {
                //<3-0>470118||47011C||47011D
                if (!Send470118_CheckCompatibility(ref SendPack, ref RecvPack))
                {
                    return false;
                }
                // Reads device information and takes the fragment size from data bytes 4 and 5 of
                // the reply.
                if (!Send47011C_GetFileSize(ref SendPack, ref RecvPack))
                {
                    return false;
                }
                // Writes the FileSize from the INI file. Its reply also goes through GetPacketSize
                // and overwrites _packSize.
                if (!Send47011D_SetFileSize(ref SendPack, ref RecvPack))
                {
                    return false;
                }
                //<3-1>470119
                if (!Send470119_DownloadParamBackup(ref SendPack, ref RecvPack))
                {
                    return false;
                }

                //<3-2>470115
                #region / <3-2>470115 /

                for (int i = 0; i < ParamBackup.RetryTimes; i++)
                {
                    if (_isCheckStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    // Requests leaving backup mode, retried in the same way as the enter request.
                    if (!Send470115_InOutParamBackupMode(false, ref SendPack, ref RecvPack))
                    {
                        return false;
                    }
                }
                // Cleared again so the end-status poll starts from false.
                // CheckEndParamBackupStatus, called by that poll, also fills
                // _switchMode.ErrorCount.
                _isCheckStatus = false;
                for (int i = 0; i < ParamBackup.RetryTimes; i++)
                {
                    if (_isCheckStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    if (!Send470114_CheckSwitchEndDownloadMode(ref SendPack, ref RecvPack))
                    {
                        return false;
                    }
                }
                // Performs one 47011B read per error counted in the end status. With ErrorCount 0
                // nothing is read and _messages stays empty.
                _isCheckStatus = false;
                //<3-3>47011B 
                for (int errorId = 0; errorId < _switchMode.ErrorCount; errorId++)
                {
                    if (!Send47011B_ReadErrorLog(errorId, ref SendPack, ref RecvPack))
                    {
                        return false;
                    }
                }
                #endregion
            }
            else
            {
                //<2>470117
                if (!Send470117_DownloadParamBackup(ref SendPack, ref RecvPack))
                {
                    return false;
                }

                // After a successful transfer, a CPU stopped earlier in this run can be started
                // again. Answering No still counts as success and leaves the CPU stopped.
                if (_deviceHasToStop)
                {
                    DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("ParamBackup", "RunCPU"), MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                    {
                        return true;
                    }

                    //<3>4224
                    if (!Send4224_RunStop(ref SendPack, RecvPack, false))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region / private function /

        /// <summary>
        /// Asks for one log entry at index errorId. ShowErrorLog then parses it and queues it for
        /// the message window.
        /// </summary>
        private bool Send47011B_ReadErrorLog(int errorId, ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!(_communication.Send47011B(errorId, 1, ref sendPack)))
                {
                    return false;
                }
                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!ShowErrorLog(errorId, recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the backup-mode status word, and CheckParamBackupStatus sets _isCheckStatus from
        /// it. A false return means a send, unpack or parse failure, which ends the caller's loop.
        /// A valid reply that is not yet successful returns true, so the loop keeps retrying.
        /// </summary>
        private bool Send470114_CheckSwitchDownloadMode(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!(_communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckParamBackupMode, ParamBackup.ReadDeviceStatusCheckParamBackupMode, ref sendPack)))
                {
                    return false;
                }

                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckParamBackupStatus(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the end-of-download status block using
        /// EndDownloadReadDeviceStatusCheckParamBackupMode. It sets _isCheckStatus true after any
        /// reply that CheckEndParamBackupStatus accepts, which replaces the value that method set,
        /// so the poll ends on the first readable reply.
        /// </summary>
        private bool Send470114_CheckSwitchEndDownloadMode(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!(_communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckParamBackupMode, ParamBackup.EndDownloadReadDeviceStatusCheckParamBackupMode, ref sendPack)))
                {
                    return false;
                }

                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckEndParamBackupStatus(recvPack))
                {
                    return false;
                }
                _isCheckStatus = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// isIn picks StartDownloadParamBackup or EndDownloadParamBackup, and both are written to
        /// WriteDeviceStatusSettingAddress. CheckParamBackupStatus then judges the reply.
        /// </summary>
        private bool Send470115_InOutParamBackupMode(bool isIn, ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (isIn)
                {
                    if (!(_communication.Send470115(ParamBackup.WriteDeviceStatusSettingAddress, ParamBackup.StartDownloadParamBackup, ref sendPack)))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!(_communication.Send470115(ParamBackup.WriteDeviceStatusSettingAddress, ParamBackup.EndDownloadParamBackup, ref sendPack)))
                    {
                        return false;
                    }
                }

                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckParamBackupStatus(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// If the reply unpacks, _isCheckStatus becomes whether OperationResult equals
        /// ReadDeviceStatusStartAddressCheckSuccess, and the method returns true either way so a
        /// device that is not ready keeps the retry loop going. A failed unpack builds a code from
        /// the function and exception codes and stops the run. For example, FuncCode 0x12 and
        /// ExceptCode 0x34 give "0X1234", whose text is looked up under key "error0X1234".
        /// </summary>
        private bool CheckParamBackupStatus(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    UInt16 result = _communication.qip.ResponseBlock.OperationResult;
                    if (result.Equals(ParamBackup.ReadDeviceStatusStartAddressCheckSuccess))
                    {
                        _isCheckStatus = true;
                    }
                    else
                    {
                        _isCheckStatus = false;
                    }
                }
                else
                {
                    string errorCode = "0X"
                                                    + _communication.qip.ResponseBlock.FuncCode.ToString("X2")
                                                    + _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " "
                                              + MultiLanguage.GetString("ParamBackup", "error" + errorCode);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                this.ErrorMessage = "Check Support Param Backup fail";
                return false;
            }
        }

        /// <summary>
        /// Reads three UInt16 values from the reply data in BinaryReader's little-endian order: the
        /// success word, a bit mask that GetErrorCount turns into a count, and the error-log word.
        /// Only the success word decides _isCheckStatus. Unpack failures are reported as in
        /// CheckParamBackupStatus.
        /// </summary>
        private bool CheckEndParamBackupStatus(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    MemoryStream memStream = new MemoryStream(_communication.qip.ResponseBlock.Data);
                    BinaryReader br = new BinaryReader(memStream);
                    _switchMode.Success = br.ReadUInt16();
                    _switchMode.ErrorCount =GetErrorCount (br.ReadUInt16());
                    _switchMode.ErrorLog=br.ReadUInt16();
                    if (_switchMode.Success.Equals(ParamBackup.ReadDeviceStatusStartAddressCheckSuccess))
                    {
                        _isCheckStatus = true;
                    }
                    else
                    {
                        _isCheckStatus = false;
                    }
                }
                else
                {
                    string errorCode = "0X"
                                                    + _communication.qip.ResponseBlock.FuncCode.ToString("X2")
                                                    + _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " "
                                              + MultiLanguage.GetString("ParamBackup", "error" + errorCode);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                this.ErrorMessage = "Check Support Param Backup fail";
                return false;
            }
        }

        /// <summary>
        /// Counts the set bits, because each pass clears the lowest one. For 0x000B (binary 1011):
        /// 1011&amp;1010 gives 1010, 1010&amp;1001 gives 1000, and 1000&amp;0111 gives 0, so the
        /// count is 3. An input of zero gives 0.
        /// </summary>
        private UInt16 GetErrorCount(UInt16 number)
        {
            UInt16 count = 0;
            while (number > 0)
            {
                number &= (UInt16)(number - 1);
                count++;
            }
            return count;
        }

        /// <summary>
        /// ToSTop true asks Send4224 for the stop request, and false asks for the run request. The
        /// reply is passed to CheckIsStop.
        /// </summary>
        private bool Send4224_RunStop(ref byte[] sendPack, byte[] recvPack, bool ToSTop)
        {
            try
            {
                if (!(_communication.Send4224(ref sendPack, ToSTop)))
                {
                    return false;
                }
                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckIsStop(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                this.ErrorMessage = "Check Device Run Stop Error";
                return false;
            }
        }

        /// <summary>
        /// Sends the 4229 request and passes the raw reply to CheckRunStop, which may ask the user
        /// to stop the CPU.
        /// </summary>
        private bool Send4229_WriteConfirm(ref byte[] sendPack, byte[] recvPack)
        {
            try
            {
                if (!(_communication.Send4229(ref sendPack)))
                {
                    return false;
                }
                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckRunStop(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                this.ErrorMessage = "Check Device Run Stop Error";

                return false;
            }
        }

        /// <summary>
        /// Returns true for every reply, and recvPack is not read.
        /// </summary>
        private bool CheckIsStop(byte[] recvPack)
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Stop CPU Error";
                return false;
            }
        }

        /// <summary>
        /// Reads the raw reply byte at index CPUModuleStatus, with no unpacking. A value of 1 asks
        /// the StopCPU question: Yes sets _deviceHasToStop and continues, while No ends the run
        /// with CPURunning. Any other value continues without stopping. A reply shorter than the
        /// index throws, and the error is reported as a run/stop error.
        /// </summary>
        private bool CheckRunStop(byte[] recvPack)
        {
            try
            {
                if (recvPack[ParamBackup.CPUModuleStatus] == 1)
                {
                    DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("ParamBackup", "StopCPU"), MultiLanguage.GetString("Common", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        _deviceHasToStop = true;
                    }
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
                this.ErrorMessage = "Check Device Run Stop Error";
                return false;
            }
        }

        /// <summary>
        /// PLC path: splits the Param data into fragments of BackupToPLC_MAX_Len and adds offsets
        /// and the header to them. It then sends each fragment in order, stopping at the first
        /// send, receive or CheckDownload failure.
        /// </summary>
        private bool Send470117_DownloadParamBackup(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                List<byte[]> packetList = new List<byte[]>();
                if (!GetParamBackupData(ref packetList))
                {
                    return false;
                }
                if (!FormatParamBackupData(ref packetList))
                {
                    return false;
                }
                foreach (byte[] partPack in packetList)
                {
                    if (!(_communication.Send470117(partPack.Length, ref sendPack, partPack)))
                    {
                        return false;
                    }
                    if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                        return false;
                    }
                    if (!CheckDownload(recvPack))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns raw fragments into 470117 payloads. Each payload starts with its byte offset in
        /// the data, passed through ReverseBytes. Only the first payload also carries the
        /// WriteDeviceParam header, which includes the total length and the fragment size. For
        /// fragments of 1000, 1000 and 500 bytes, the offsets are 0, 1000 and 2000, and
        /// UintTotalLen sums to 2500 before reversal.
        /// </summary>
        private bool FormatParamBackupData(ref List<byte[]> packetList)
        {
            try
            {
                string ProductIdTemp = _ini.ReadString("Backup", "ProductCode", "");
                string VersionTemp = _ini.ReadString("Backup", "Version", "");
                WriteDeviceParam tWriteDeviceParam = new WriteDeviceParam(_tModuleInfo, ProductIdTemp, VersionTemp);
                // A password is required when the device reports one. It is left-padded with '0'
                // to PasswordLen*2 characters before StringToByteArray, and any conversion
                // exception is reported as PasswordNotMatch. Without a password, PasswordLen zero
                // bytes fill the field so the header keeps its length.
                if (_hasPassword)
                {
                    if (string.IsNullOrWhiteSpace(_tModuleInfo.ParamBackup.Password))
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "NoPassword");
                        return false;
                    }
                    try
                    {
                        string sPassword = _tModuleInfo.ParamBackup.Password.PadLeft(ParamBackup.PasswordLen * 2, '0');
                        tWriteDeviceParam.Password = DataHandling.StringToByteArray(sPassword);
                    }
                    catch (Exception)
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "PasswordNotMatch");
                        return false;
                    }

                }
                else
                {
                    tWriteDeviceParam.Password = Enumerable.Repeat((byte)0, ParamBackup.PasswordLen).ToArray();
                }
                // The total is summed before framing, so it counts only Param data and excludes
                // the offsets and header added below.
                foreach (byte[] partPack in packetList)
                {
                    tWriteDeviceParam.UintTotalLen += (UInt32)partPack.Length;

                }
                // Both length fields pass through ReverseBytes before writing, as each offset
                // does, since BinaryWriter writes values low byte first.
                tWriteDeviceParam.UintTotalLen = DataHandling.ReverseBytes(tWriteDeviceParam.UintTotalLen);
                tWriteDeviceParam.OneDataLen = DataHandling.ReverseBytes(_packSize);
                List<byte[]> wholePackList = new List<byte[]>();
                UInt32 count = 0;
                bool isHead = true;
                foreach (byte[] partPack in packetList)
                {
                    MemoryStream writeStream = new MemoryStream();
                    BinaryWriter bw = new BinaryWriter(writeStream);
                    UInt32 tDataStart = DataHandling.ReverseBytes(count);
                    bw.Write(tDataStart);
                    // The field order below sets the header layout the receiver parses. Reordering
                    // these writes changes the packet.
                    if (isHead)
                    {
                        bw.Write(tWriteDeviceParam.Timeout);
                        bw.Write(tWriteDeviceParam.ModuleLocation);
                        bw.Write(tWriteDeviceParam.ASEthernetPort);
                        bw.Write(tWriteDeviceParam.PortType);
                        bw.Write(tWriteDeviceParam.IPAddr_0);
                        bw.Write(tWriteDeviceParam.StationId);
                        bw.Write(tWriteDeviceParam.ProductCode);
                        bw.Write(tWriteDeviceParam.Version);
                        bw.Write(tWriteDeviceParam.Password);
                        bw.Write(tWriteDeviceParam.Compatibility);
                        bw.Write(tWriteDeviceParam.CompatibilityRule);
                        bw.Write(tWriteDeviceParam.DownloadSetting);
                        bw.Write(tWriteDeviceParam.UintTotalLen);
                        bw.Write(tWriteDeviceParam.OneDataLen);
                    }
                    bw.Write(partPack);
                    byte[] wholePack = writeStream.ToArray();
                    wholePackList.Add(wholePack);
                    // count grows by the raw fragment length only, so the offsets index the Param
                    // data and not the framed payload.
                    count += (UInt32)partPack.Length;
                    isHead = false;
                }
                // Replaces the caller's list through ref so that Send470117 sends the framed
                // payloads.
                packetList = wholePackList;
                return true;
            }
            catch (Exception)
            {
                this.ErrorMessage = "Format Dowload Pack Fail";
                return false;
            }

        }

        /// <summary>
        /// Device path: sends raw fragments, with no header, to consecutive addresses starting at
        /// BackupFromDeviceDataStartAddress. With fragments of 200, 200 and 50 bytes and start S,
        /// the writes go to S, S+200 and S+400. The first argument is each fragment's length plus
        /// ByteCount.
        /// </summary>
        private bool Send470119_DownloadParamBackup(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                List<byte[]> packetList = new List<byte[]>();
                if (!GetParamBackupData(ref packetList))
                {
                    return false;
                }
                int start = ParamBackup.BackupFromDeviceDataStartAddress;
                foreach (byte[] partPack in packetList)
                {
                    if (!(_communication.Send470119(
                        (partPack.Length + ParamBackup.ByteCount),
                        start,
                        partPack.Length,
                        ref sendPack,
                        partPack)))
                    {
                        return false;
                    }
                    if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                        return false;
                    }

                    if (!CheckDownload(recvPack))
                    {
                        return false;
                    }
                    start += partPack.Length;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the Param value as a string, passing 1000000 as the last ReadString argument. It
        /// converts the string with StringToByteArray and splits it with FragmentPacket using
        /// _packSize. In PLC mode _packSize is set just before the split; in device mode it must
        /// already come from GetPacketSize.
        /// </summary>
        private bool GetParamBackupData(ref List<byte[]> packetList)
        {
            try
            {
                byte[] paramBackupdata = DataHandling.StringToByteArray(_ini.ReadString("Backup", "Param", "", 1000000));
                if (!_isToDevice)
                {
                    _packSize = ParamBackup.BackupToPLC_MAX_Len;
                }
                packetList = DataHandling.FragmentPacket(paramBackupdata, _packSize);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads ReadDeviceInformationReadCount units from ReadDeviceInformationStartAddress. Only
        /// the fragment size is taken from the reply.
        /// </summary>
        private bool Send47011C_GetFileSize(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!(_communication.Send47011C(
                    ParamBackup.ReadDeviceInformationStartAddress,
                    ParamBackup.ReadDeviceInformationReadCount,
                   ref sendPack)))
                {
                    return false;
                }
                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!GetPacketSize(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the four FileSize bytes from GetFileSize to WriteDeviceInformationStartAddress,
        /// then takes the fragment size from the reply again.
        /// </summary>
        private bool Send47011D_SetFileSize(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                byte[] data = null;
                if (!GetFileSize(ref data))
                {
                    return false;
                }
                if (!(_communication.Send47011D(
                    ParamBackup.WriteDeviceInformationStartAddress,
                    ParamBackup.WriteDeviceInformationReadCount,
                   ref sendPack,
                   data)))
                {
                    return false;
                }
                if (!(_communication.SendThenRecvPack(sendPack, ref recvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                if (!GetPacketSize(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A reply is accepted when it unpacks. Otherwise the error text gets the function and
        /// exception code, its looked-up text and the EXCEPTION_DOWNLOAD suffix.
        /// </summary>
        private bool CheckDownload(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    return true;
                }
                else
                {
                    string errorCode = "0X"
                                       + _communication.qip.ResponseBlock.FuncCode.ToString("X2")
                                       + _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " "
                                              + MultiLanguage.GetString("ParamBackup", "error" + errorCode) + " " + MultiLanguage.GetString("IOCOnn", "EXCEPTION_DOWNLOAD");
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Combines reply bytes 4 and 5 with the high byte first. For example, 0x01 and 0x00 give
        /// "0X0100", which Convert.ToUInt16 with base 16 reads as 256, since it accepts the 0X
        /// prefix. A reply with fewer than six data bytes throws, and the method returns false with
        /// ErrorMessage unchanged.
        /// </summary>
        private bool GetPacketSize(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    string strPacketSize = "0X"
                        + _communication.qip.ResponseBlock.Data[4].ToString("X2") + _communication.qip.ResponseBlock.Data[5].ToString("X2");
                    _packSize = Convert.ToUInt16(strPacketSize, 16);
                    return true;
                }
                else
                {
                    string errorCode = "0X"
                                       + _communication.qip.ResponseBlock.FuncCode.ToString("X2")
                                       + _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " "
                                              + MultiLanguage.GetString("ParamBackup", "error" + errorCode);
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the device info table built by FormatDevInfoTable with the ChecDeviceCompability
        /// constants. A non-zero status in the reply ends the run before any data is sent.
        /// </summary>
        private bool Send470118_CheckCompatibility(ref byte[] SendPack, ref byte[] RecvPack)
        {
            try
            {
                byte[] DevInfo = null;
                if (!FormatDevInfoTable(ref DevInfo))
                {
                    return false;
                }
                if (!(_communication.Send470118(
                    ParamBackup.ChecDeviceCompabilityByteLength,
                    ParamBackup.ChecDeviceCompabilityStartAddress,
                    ParamBackup.ChecDeviceCompabilityReadCount,
                    ref SendPack,
                    DevInfo)))
                {
                    return false;
                }
                if (!(_communication.SendThenRecvPack(SendPack, ref RecvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckSupportDevInfo(RecvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The status is "0X" plus the first two data bytes as four hex digits, so it contains
        /// "0000" only when both bytes are zero. Otherwise the text for key "error" plus status is
        /// used, falling back to the status itself; bytes 0x12 and 0x34, for example, give
        /// "0X1234". A failed unpack reports only the exception code. An exception shows its text
        /// in a message box instead of setting ErrorMessage.
        /// </summary>
        private bool CheckSupportDevInfo(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    string status = "0X"
                                            + _communication.qip.ResponseBlock.Data[0].ToString("X2")
                                            + _communication.qip.ResponseBlock.Data[1].ToString("X2");
                    if (status.Contains("0000"))
                    {
                        return true;
                    }
                    else
                    {
                        status = status.ToUpper();
                        string ErrorMeg = MultiLanguage.GetString("ParamBackup", "error" + status);
                        if (string.IsNullOrWhiteSpace(ErrorMeg))
                        {
                            ErrorMeg = status.ToUpper();
                        }
                        this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + status.ToString() + "\n" + ErrorMeg;
                        return false;
                    }
                }
                else
                {
                    string errorCode = "0X"
                                    + _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " "
                                              + MultiLanguage.GetString("ParamBackup", "error" + errorCode);
                    return false;
                }
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString() + "Device Info Fail");
                return false;
            }
        }

        /// <summary>
        /// Builds the compatibility payload from the INI ProductCode and Version. BinaryWriter
        /// writes the compatibility, rule, product code, version and password in that order.
        /// Password handling matches FormatParamBackupData, so a device that needs a password fails
        /// here first with NoPassword or PasswordNotMatch.
        /// </summary>
        private bool FormatDevInfoTable(ref byte[] data)
        {
            try
            {
                string tempProductId = _ini.ReadString("Backup", "ProductCode", "");
                string tempVersionId = _ini.ReadString("Backup", "Version", "");
                DevcieInfoTable tDevcieInfoTable = new DevcieInfoTable(_tModuleInfo, tempProductId, tempVersionId);
                if (_hasPassword)
                {
                    if (string.IsNullOrWhiteSpace(_tModuleInfo.ParamBackup.Password))
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "NoPassword");
                        return false;
                    }
                    try
                    {
                        string sPassword = _tModuleInfo.ParamBackup.Password.PadLeft(ParamBackup.PasswordLen * 2, '0');
                        tDevcieInfoTable.Password = DataHandling.StringToByteArray(sPassword);
                    }
                    catch (Exception)
                    {
                        ErrorMessage = MultiLanguage.GetString("ParamBackup", "PasswordNotMatch");
                        return false;
                    }

                }
                else
                {
                    tDevcieInfoTable.Password = Enumerable.Repeat((byte)0, ParamBackup.PasswordLen).ToArray();
                }
                MemoryStream memStream = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(memStream);
                bw.Write(tDevcieInfoTable.Compatibility);
                bw.Write(tDevcieInfoTable.CompatibilityRule);
                bw.Write(tDevcieInfoTable.ProductCode);
                bw.Write(tDevcieInfoTable.Version);
                bw.Write(tDevcieInfoTable.Password);
                data = memStream.ToArray();
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Fail To Format Device Information Table";
                return false;
            }
        }

        /// <summary>
        /// FileSize defaults to 0 when absent. The value passes through ReverseBytes and then
        /// BitConverter.GetBytes, which gives the four bytes that 47011D sends.
        /// </summary>
        private bool GetFileSize(ref byte[] data)
        {
            try
            {
                UInt32 fileSize = (UInt32)(_ini.ReadInteger("Backup", "FileSize", 0));
                fileSize = DataHandling.ReverseBytes(fileSize);
                data = BitConverter.GetBytes(fileSize);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// First exchange common to both paths. An exception here is shown in a message box with
        /// its text, and ErrorMessage is left as it was.
        /// </summary>
        private bool Send470114_CheckSupportParamBackup(ref byte[] SendPack, ref byte[] RecvPack)
        {
            try
            {
                if (!(_communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckSupportParamBackup, ParamBackup.ReadDeviceStatusCheckSupportParamBackup, ref SendPack)))
                {
                    return false;
                }

                if (!(_communication.SendThenRecvPack(SendPack, ref RecvPack)))
                {
                    ErrorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckSupportParamBackup(RecvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads the first two data bytes as one number, first byte high. Bit 6 sets _hasPassword,
        /// and a clear bit 7 means no backup support, with the module name in the error. For
        /// example, bytes 0x00 and 0xC0 give 192: both bits are set, so a password is needed and
        /// backup is supported. Bytes 0x00 and 0x40 fail with the DoesnotBackup text.
        /// </summary>
        private bool CheckSupportParamBackup(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    //<1>
                    string status = "0X"
                                            + _communication.qip.ResponseBlock.Data[0].ToString("X2")
                                            + _communication.qip.ResponseBlock.Data[1].ToString("X2");
                    int number = Convert.ToInt32(status, 16);
                    //<2>
                    if (((number >> 6) & 1) == 1)
                    {
                        _hasPassword = true;
                    }
                    else
                    {
                        _hasPassword = false;
                    }

                    //<3>
                    if (((number >> 7) & 1) == 0)
                    {
                        this.ErrorMessage = MultiLanguage.GetString("ParamBackup", "ThisDevice") + _tModuleInfo.Name + MultiLanguage.GetString("ParamBackup", "DoesnotBackup");
                        return false;
                    }
                    return true;
                }
                else
                {
                    string errorCode = "0X"
                                                    + _communication.qip.ResponseBlock.FuncCode.ToString("X2")
                                                    + _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " "
                                              + MultiLanguage.GetString("ParamBackup", "error" + errorCode);
                    return false;
                }
            }
            catch (Exception)
            {
                this.ErrorMessage = "Check Support Param Backup fail";
                return false;
            }
        }

        /// <summary>
        /// Parses one log entry from the reply data. It reads a UInt16 as is, then the module
        /// address (UInt16) and the parameter address, value and error code (UInt32 each) through
        /// ReverseBytes, then a fixed-length description and six time bytes. The entry is kept in
        /// _errorLogs and becomes an information message in _messages, with its number as the hint.
        /// </summary>
        private bool ShowErrorLog(int errorId, byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    MemoryStream mStream = new MemoryStream(_communication.qip.ResponseBlock.Data);
                    BinaryReader br = new BinaryReader(mStream);
                    ParamBackup.ErrorLog tErrorLog = new ParamBackup.ErrorLog();
                    tErrorLog.Number = errorId;
                    var bytes = mStream.ToArray();
                    tErrorLog.Reserved = br.ReadUInt16();
                    tErrorLog.ModuleAdrress = DataHandling.ReverseBytes(br.ReadUInt16());
                    tErrorLog.ErrorParamArress = DataHandling.ReverseBytes(br.ReadUInt32());
                    tErrorLog.EnterValue = DataHandling.ReverseBytes(br.ReadUInt32());
                    tErrorLog.ErrorCode = DataHandling.ReverseBytes(br.ReadUInt32());
                    // br.Read fills the existing ErrorDescription array from offset 0, so that
                    // array must hold at least ErrorLogDescriptionLength bytes or the read throws.
                    br.Read(tErrorLog.ErrorDescription, 0, (int)ParamBackup.ErrorLogDescriptionLength);
                    tErrorLog.Year = br.ReadByte();
                    tErrorLog.Month = br.ReadByte();
                    tErrorLog.Day = br.ReadByte();
                    tErrorLog.Hour = br.ReadByte();
                    tErrorLog.Minute = br.ReadByte();
                    tErrorLog.Second = br.ReadByte();
                    _errorLogs.Add(tErrorLog);
                    // ErrorMessage is reused as the buffer for the log text. The loop appends
                    // parts for indexes 0 to 5 up to ErrorLogBitDescription, and indexes above 5
                    // add nothing.
                    ErrorMessage = string.Empty;
                    for (int i = 0; i < ParamBackup.ErrorLogBitDescription; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ErrorMessage += "  Module Address: " + tErrorLog.ModuleAdrress.ToString();
                                break;
                            case 1:
                                ErrorMessage += "  Parameter Address: " + tErrorLog.ErrorParamArress.ToString();
                                break;
                            case 2:
                                ErrorMessage += "  Value: " + tErrorLog.EnterValue.ToString("X");
                                break;
                            case 3:
                                ErrorMessage += "  Error Code: " + tErrorLog.ErrorCode.ToString("X");
                                break;
                            case 4:
                                // Decoded with the system default code page and cut at the first
                                // NUL, so trailing padding does not show.
                                string descriptionStr = Encoding.Default.GetString(tErrorLog.ErrorDescription, 0, (int)ParamBackup.ErrorLogDescriptionLength).Split('\0')[0];
                                ErrorMessage += "  Description: " + descriptionStr;
                                break;
                            case 5:
                                ErrorMessage += "  Time: " + GetErrorTime(tErrorLog);
                                break;
                            default:
                                break;
                        }
                    }
                    ConnectionMessage tempMsg = new ConnectionMessage();
                    tempMsg.Description = this.ErrorMessage;
                    tempMsg.Category = MultiLanguage.GetString("ParamBackup", "ParameterBackup");
                    tempMsg.Location = MultiLanguage.GetString("ParamBackup", "BackupToDevice");
                    tempMsg.MsgType = ConnectionMessage.MessageType.Information;
                    tempMsg.Hint = "No." + tErrorLog.Number;
                    tempMsg.Tag = "";
                    this._messages.Add(tempMsg);
                    return true;
                }
                else
                {
                    string errorCode = "0X"
                                    + _communication.qip.ResponseBlock.FuncCode.ToString("X2")
                                    + _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    this.ErrorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + errorCode + " "
                                              + MultiLanguage.GetString("ParamBackup", "error" + errorCode);
                    return false;
                }
            }
            catch (Exception)
            {
                this.ErrorMessage = "Fail To Show Error Log";
                return false;
            }
        }

        /// <summary>
        /// Joins the six time bytes as Year/Month/Day Hour:Minute:Second with no zero padding, so
        /// minute 7 prints as 7. Year is printed as the raw byte.
        /// </summary>
        private string GetErrorTime(ParamBackup.ErrorLog errorLog)
        {
            return errorLog.Year.ToString() + "/" + errorLog.Month.ToString() + "/" + errorLog.Day.ToString() + " " + errorLog.Hour.ToString() + ":" + errorLog.Minute.ToString() + ":" + errorLog.Second.ToString();

        }

        #endregion
    }
}
