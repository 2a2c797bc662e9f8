/*
 * Reads a device's parameter backup over the network and stores it, along with the device's
 * identity, in an INI-style backup file. It also builds the binary device-information table that
 * is sent for a compatibility check. UploadBackup.UploadFromDevice loads the existing file, then
 * UploadStep runs a fixed sequence: identity reads, a support check, entering backup mode,
 * confirming the mode, an optional compatibility check, a size query, a chunked data read, and
 * leaving the mode. Each step writes into the shared parser and into fields (_checkStatus,
 * _hasPassword, _fileSize, _packSize) that later steps read, so the order of steps matters, and
 * the file is rewritten only after the whole sequence succeeds. WriteDeviceParam extends the same
 * table with download fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Obledex.PLC.Common.Utility.IO;
using DevExpress.XtraEditors;
using EIPBuilder.UpDown;
using EIPBuilder.Utility;
using Resource.Resx;
using EIPBuilder.UpDown.UpDownload;
using EIPBuilder.NetworkNode;
using System.IO.Compression;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// Holds the compatibility fields, product code, version and password, which FormatDevInfoTable
    /// serializes in that order. The constructor fills them from the module's backup settings and
    /// the given identity strings.
    /// </summary>
    public class DevcieInfoTable
    {
        /// <summary>
        /// Selection mode: 0 for Commpatiable, ReverseBytes of 1 for ExcatMatch, ReverseBytes of 2
        /// for ForceWrite, and 0 for any other selection.
        /// </summary>
        public UInt16 Compatibility { get; set; }
        /// <summary>
        /// Bit mask of allowed differences; it is nonzero only in Commpatiable mode.
        /// </summary>
        public UInt16 CompatibilityRule { get; set; }
        /// <summary>
        /// ProCodeLen zero bytes, unless a non-blank code string is given; then it holds whatever
        /// StringToByteArray returns for that string.
        /// </summary>
        public byte[] ProductCode { get; set; }
        /// <summary>
        /// VersionLen bytes, one for each dot-separated decimal part of the version string.
        /// </summary>
        public byte[] Version { get; set; }
        /// <summary>
        /// PasswordLen zero bytes until FormatDevInfoTable replaces them for a device that reports
        /// a password.
        /// </summary>
        public byte[] Password { get; set; }

        public DevcieInfoTable(ModuleInfo moduleInfo,string proCode,string version)
        {
            // The selection sets both Compatibility and CompatibilityRule. A value that matches no
            // case leaves both at 0, which is the same as Commpatiable with no rule bits.
            switch (moduleInfo.ParamBackup.CompatibilityCheck.CompatibilitySelect)
            {
                case CompatibilitySelect.Commpatiable:
                    Compatibility = 0x0000;
                    UInt16 rule = 0;
                    // Each allowed difference sets one bit: series is bit 0, version bit 1,
                    // horsepower bit 2, factory bit 3, and the two parameter-copy options are bits
                    // 14 and 15. Example: allowing series and horsepower gives 1 + 4 = 5, or
                    // 0x0005, before ReverseBytes.
                    if (moduleInfo.ParamBackup.CompatibilityCheck.DiffSeriesCopy)
                    {
                        rule++;
                    }
                    if (moduleInfo.ParamBackup.CompatibilityCheck.DiffVersionCopy)
                    {
                        rule += 2;
                    }
                    if (moduleInfo.ParamBackup.CompatibilityCheck.DiffHorsepowerCopy)
                    {
                        rule += 4;
                    }
                    if (moduleInfo.ParamBackup.CompatibilityCheck.AllowFictoryCopy)
                    {
                        rule += 8;
                    }
                    if (moduleInfo.ParamBackup.CompatibilityCheck.AllowProduceParamCopy)
                    {
                        rule += 16384;
                    }
                    if (moduleInfo.ParamBackup.CompatibilityCheck.AllowProductParamCopy)
                    {
                        rule += 32768;
                    }
                    // Stored after ReverseBytes, like the ExcatMatch and ForceWrite values below.
                    // Compatibility needs no such call in this case because 0 is the same in
                    // either byte order.
                    CompatibilityRule = DataHandling.ReverseBytes(rule);
                    break;
                case CompatibilitySelect.ExcatMatch:
                    Compatibility = DataHandling.ReverseBytes((UInt16)0x0001);
                    CompatibilityRule = 0x0000;
                    break;
                case CompatibilitySelect.ForceWrite:
                    Compatibility = DataHandling.ReverseBytes((UInt16)0x0002);
                    CompatibilityRule = 0x0000;
                    break;
            }

            // Start with zeros so that a blank code still yields a ProCodeLen-byte field.
            ProductCode = Enumerable.Repeat((byte)0, ParamBackup.ProCodeLen).ToArray();
            if (!string.IsNullOrWhiteSpace(proCode))
            {
                ProductCode = proCode.StringToByteArray();
            }

            Version = Enumerable.Repeat((byte)0, ParamBackup.VersionLen).ToArray();
            if (!string.IsNullOrWhiteSpace(version))
            {
                // Each part is parsed as a decimal byte. A missing part, a non-number or a value
                // above 255 throws, and that byte stays 0. Example: "1.2.x" gives 1, 2, 0, then
                // zeros for any further positions up to VersionLen. Parts beyond VersionLen are
                // ignored.
                string[] versionString = version.Split('.');
                for (int i = 0; i < ParamBackup.VersionLen; i++)
                {
                    try
                    {
                        Version[i] = Convert.ToByte(versionString[i], 10);
                    }
                    catch (Exception)
                    {
                        Version[i] = 0x00;
                    }
                }

            }

            // The password starts as zeros; FormatDevInfoTable fills it when the device reports a
            // password.
            Password = Enumerable.Repeat((byte)0, ParamBackup.PasswordLen).ToArray();
        }
    }

    /// <summary>
    /// Runs one parameter upload per UploadFromDevice call against the module's first port. The
    /// steps share state through the fields below.
    /// </summary>
    public class UploadBackup
    {
        private ModuleInfo _tModuleInfo;

        /// <summary>
        /// Created anew in each UploadStep from the first port's address. Its qip member parses
        /// every response frame.
        /// </summary>
        private ParamBackupConnection _communication;

        /// <summary>
        /// Holds the backup file's contents. Each step writes its result into the Backup section,
        /// and the file on disk is rewritten only at the end.
        /// </summary>
        private IniFileParser _iniFileParser;

        /// <summary>
        /// Maximum number of bytes per data read, taken from two bytes of the size query, so 0 to
        /// 65535.
        /// </summary>
        private Int32 _packSize;

        /// <summary>
        /// Total number of backup bytes, taken from the size query and also saved as
        /// Backup/FileSize.
        /// </summary>
        private Int32 _fileSize;

        /// <summary>
        /// Set from bit 6 of the support status word. It decides whether the compatibility table
        /// with a password is sent.
        /// </summary>
        private bool _hasPassword;

        /// <summary>
        /// Success flag that response handlers set and the retry loops in UploadStep read. Each
        /// loop clears it first.
        /// </summary>
        private bool _checkStatus;

        /// <summary>
        /// Last error text set by a failing step; it reaches the caller through ReturnMessage.
        /// </summary>
        private string _errorMessage = string.Empty;

        public UploadBackup(ModuleInfo moduleInfo)
        {
            _tModuleInfo = moduleInfo;
        }

        /// <summary>
        /// Returns true and rewrites the backup file only when every step of UploadStep succeeds.
        /// Otherwise it returns false with the last recorded error text.
        /// </summary>
        public bool UploadFromDevice(bool showWarningWindows, out ReturnMessage message)
        {
            message = new ReturnMessage();
            // Without a path there is no file to load or write, so nothing is sent to the device.
            if (string.IsNullOrWhiteSpace(_tModuleInfo.ParamBackup.BackupPath))
            {
                message.ErrorMessage = MultiLanguage.GetString("ParamBackup", "RestorePath");
                return false;
            }

            // The old file is loaded into the parser, and the upload writes its values over it.
            // The file is replaced only when every step succeeded, so a failed upload keeps the
            // earlier backup as it was.
            _iniFileParser = new IniFileParser(_tModuleInfo.ParamBackup.BackupPath);
            _iniFileParser.LoadFile();

            try
            {
                // An exception from a step that has no catch of its own, such as the 470107
                // requests, ends in the catch below.
                bool result = UploadStep();
                if (!result)
                {
                    message.ErrorMessage = _errorMessage;
                    return false;
                }
                else
                {
                    // The old file is deleted before SaveToFile writes the parser's content, which
                    // holds the earlier keys merged with the uploaded values.
                    if (File.Exists(_tModuleInfo.ParamBackup.BackupPath))
                    {
                        File.Delete(_tModuleInfo.ParamBackup.BackupPath);
                    }
                    _iniFileParser.SaveToFile();
                    message.ErrorMessage = "";
                    return true;

                }

            }
            catch (Exception)
            {
                // _errorMessage holds whatever the last step set. It can be empty if the exception
                // came before any step recorded a message.
                message.ErrorMessage = _errorMessage;
                return false;
            }
        }

        private bool UploadStep()
        {

            // A new connection is made for each run, always to PortList[0], so PortList must have
            // at least one entry.
            _communication = new ParamBackupConnection(_tModuleInfo.PortList[0].GetIPAddrStr());

            // The first three reads address the configured station.
            _communication.SetStationId(_tModuleInfo.ParamBackup.StationId.ToString());
            byte[] tSendPack = null;
            byte[] tRecvPack = null;

            // These three reads run once, without retries. Each one writes its value into the
            // Backup section (ProductCode, Version, ID), and any failure ends the upload.
            if (!Send2B0E_GetProductCode(ref tSendPack, ref tRecvPack))
            {
                return false;
            }

            if (!Send2B0E_GetVersion(ref tSendPack, ref tRecvPack))
            {
                return false;
            }

            if (!Send2B0E_GetStationID(ref tSendPack, ref tRecvPack))
            {
                return false;
            }


            // Station 0 is addressed while the 470107 requests carry the real station ID inside
            // their payload. The configured ID is restored before the 470114 requests.
            _checkStatus = false;
            _communication.SetStationId("0");

            // Retry pattern used below: up to RetryTimes attempts, with a one-second pause between
            // them, stopping once _checkStatus is true. A false return aborts the upload at once,
            // so another try happens only when an attempt returns true with _checkStatus still
            // false. The 470107 and support-check methods set _checkStatus whenever they return
            // true, so their loops run once. The mode requests can repeat, because
            // CheckParamBackupStatus returns true with _checkStatus false on a non-success status.
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (_checkStatus)
                {
                    break;
                }
                if (i != 0)
                {
                    Thread.Sleep(1000);
                }
                // Reads the product code again through the 470107 wrapper; GettProductCode
                // overwrites Backup/ProductCode with this answer.
                if (!Send470107_GetProductCode(ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            _checkStatus = false;
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (_checkStatus)
                {
                    break;
                }
                if (i != 0)
                {
                    Thread.Sleep(1000);
                }
                // Reads the version through the wrapper; GetVersion overwrites Backup/Version with
                // this answer.
                if (!Send470107_GetVersion(ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            _communication.SetStationId(_tModuleInfo.ParamBackup.StationId.ToString());
            _checkStatus = false;
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (_checkStatus)
                {
                    break;
                }
                if (i != 0)
                {
                    Thread.Sleep(1000);
                }
                // This check also sets _hasPassword, which decides the compatibility step below.
                if (!Send470114_CheckSupportParamBackup(ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            _checkStatus = false;
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (_checkStatus)
                {
                    break;
                }
                if (i != 0)
                {
                    Thread.Sleep(1000);
                }

                // The outcome of entering the mode is not tested after this loop; the status check
                // that follows decides it.
                if (!Send470115_InOutParamBackupMode(true, ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            _checkStatus = false;
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (_checkStatus)
                {
                    break;
                }
                if (i != 0)
                {
                    Thread.Sleep(1000);
                }
                // Confirms that the device is now in backup mode. If every attempt reports a
                // non-success status, the upload fails below.
                if (!Send470114_CheckSwitchUploadMode(ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            if (!_checkStatus)
            {
                return false;
            }

            _checkStatus = false;
            // The compatibility table is sent only when the device reported the password bit;
            // otherwise the size query follows directly.
            if (_hasPassword)
            {
                if (!Send470118_CheckCompatibility(ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            // Must run before the data read, because it sets _fileSize and _packSize.
            if (!Send47011C_GetPacketSize(ref tSendPack, ref tRecvPack))
            {
                return false;
            }

            // Stores the whole backup as one hex string under Backup/Param.
            if (!Send47011A_GetParamBackupData(ref tSendPack, ref tRecvPack))
            {
                return false;
            }

            // _checkStatus was cleared after the mode check, so the leave-mode request is sent
            // until the device accepts it.
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (_checkStatus)
                {
                    break;
                }
                if (i != 0)
                {
                    Thread.Sleep(1000);
                }
                if (!Send470115_InOutParamBackupMode(false, ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            // A device that never accepts the leave-mode request fails the upload even though the
            // data was read, so the file is then not rewritten.
            if (!_checkStatus)
            {
                return false;
            }

            _checkStatus = false;
            // Final status check after leaving the mode. Only a failed request or an invalid frame
            // aborts here. The value of _checkStatus after this loop is not examined, so the
            // method returns true either way.
            for (int i = 0; i < ParamBackup.RetryTimes; i++)
            {
                if (_checkStatus)
                {
                    break;
                }
                if (i != 0)
                {
                    Thread.Sleep(1000);
                }

                if (!Send470114_CheckSwitchUploadMode(ref tSendPack, ref tRecvPack))
                {
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Reads the backup-mode status. A valid frame returns true, and _checkStatus tells whether
        /// the status value is the success code.
        /// </summary>
        private bool Send470114_CheckSwitchUploadMode(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!_communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckParamBackupMode,
                    ParamBackup.ReadDeviceStatusCheckParamBackupMode, ref sendPack))
                {
                    return false;
                }
                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                // An invalid frame returns false and aborts the caller's loop. A valid frame with
                // a non-success status returns true, so the caller can retry.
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
        /// Writes StartUploadParamBackup (isIn true) or EndUploadParamBackup (isIn false) to the
        /// device-status setting address, then records the reply's status in _checkStatus.
        /// </summary>
        private bool Send470115_InOutParamBackupMode(bool isIn, ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (isIn)
                {
                    if (!_communication.Send470115(ParamBackup.WriteDeviceStatusSettingAddress, ParamBackup.StartUploadParamBackup, ref sendPack))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!_communication.Send470115(ParamBackup.WriteDeviceStatusSettingAddress, ParamBackup.EndUploadParamBackup, ref sendPack))
                    {
                        return false;
                    }
                }

                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                else
                {
                    // Same split as the status check: an invalid frame fails, while a non-success
                    // status returns true with _checkStatus false.
                    if (!CheckParamBackupStatus(recvPack))
                    {
                        return false;
                    }
                    return true;
                }


            }
            catch (Exception)
            {
                return false;
            };
        }

        /// <summary>
        /// Queries the device information block and passes the reply to GetPacketSize.
        /// </summary>
        private bool Send47011C_GetPacketSize(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!_communication.Send47011C(ParamBackup.ReadDeviceInformationStartAddress,
                    ParamBackup.ReadDeviceInformationReadCount, ref sendPack))
                {
                    return false;
                }
                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                else
                {
                    if (!GetPacketSize(recvPack))
                    {
                        return false;
                    }
                    return true;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Parses the first six data bytes of the reply: bytes 0 to 3 as a big-endian total size,
        /// and bytes 4 and 5 as a big-endian packet size.
        /// </summary>
        private bool GetPacketSize(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    // Example: bytes 00 00 01 2C give "0X0000012C", which is 300. Convert.ToInt32
                    // with base 16 reads eight hex digits as a signed value. A leading byte of
                    // 0x80 or more therefore yields a negative size, and the read loop then
                    // fetches nothing.
                    string fileSize = "0X" + _communication.qip.ResponseBlock.Data[0].ToString("X2") +
                                        _communication.qip.ResponseBlock.Data[1].ToString("X2") +
                                        _communication.qip.ResponseBlock.Data[2].ToString("X2") +
                                        _communication.qip.ResponseBlock.Data[3].ToString("X2");
                    _fileSize = Convert.ToInt32(fileSize, 16);
                    // FileSize is written before the packet size is parsed, so it is already in
                    // the parser if a later step fails.
                    _iniFileParser.WriteInteger("Backup", "FileSize", _fileSize);

                    // Example: bytes 00 80 give 128 bytes per read.
                    string packSize = "0X" + _communication.qip.ResponseBlock.Data[4].ToString("X2") +
                                      _communication.qip.ResponseBlock.Data[5].ToString("X2");
                    _packSize = Convert.ToInt32(packSize, 16);

                    return true;

                }
                else
                {
                    // The error code is the function code followed by the exception code in hex;
                    // for example, 0x83 and 0x02 give "0X8302". It is shown in the message and
                    // also appended to "error" to select the localized text.
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                    _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + MultiLanguage.GetString("ParamBackup", "error" + code);
                    return false;
                }
            }
            catch (Exception)
            {
                // Reached, for example, when the reply has fewer than six data bytes.
                _errorMessage = "Get File and Packet Size Error";
                return false;
            }
        }

        /// <summary>
        /// Reads _fileSize bytes from the device in chunks of at most _packSize, starting at
        /// BackupFromDeviceDataStartAddress.
        /// </summary>
        private bool Send47011A_GetParamBackupData(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                int startAddress = ParamBackup.BackupFromDeviceDataStartAddress;
                int readCount = 0;
                int writeCount = _fileSize;
                string tempWriteString = "";
                // Example: _fileSize 300 and _packSize 128 give reads of 128, 128 and 44 bytes at
                // offsets 0, 128 and 256 from the start address. A size of 0 or less skips the
                // loop and stores an empty Param.
                while (writeCount > 0)
                {
                    if (writeCount > _packSize)
                    {
                        readCount = _packSize;
                    }
                    else
                    {
                        readCount = writeCount;
                    }

                    if (!_communication.Send47011A(ParamBackup.ReadFileByteNumber, startAddress, readCount, ref sendPack))
                    {
                        return false;
                    }
                    if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                    {
                        _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                        return false;
                    }
                    // A fresh list for each chunk, which CheckUpload fills with that reply's data
                    // bytes.
                    List<byte> temp = new List<byte>();
                    if (!CheckUpload(recvPack,temp))
                    {
                        return false;
                    }

                    // Each byte becomes two uppercase hex digits, so 300 bytes become 600
                    // characters, and the chunks are joined in the order they were read.
                    foreach (byte b in temp)
                    {
                        tempWriteString = tempWriteString + b.ToString("X2");
                    }
                    
                    startAddress += readCount;
                    writeCount -= readCount;
                }

                // Written once, after all chunks have arrived. A failure midway returns before
                // this point, and UploadFromDevice then does not save the file.
                _iniFileParser.WriteString("Backup", "Param", tempWriteString);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends every data byte of a valid reply to temp, which is filled in place because the
        /// return value reports only success. An invalid frame records the error code and returns
        /// false.
        /// </summary>
        private bool CheckUpload(byte[] recvPack, List<byte> temp)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    foreach (byte t in _communication.qip.ResponseBlock.Data)
                    {
                        temp.Add(t);
                    }
                    return true;

                }
                else
                {
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                    _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + MultiLanguage.GetString("ParamBackup", "error" + code);
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the device information table and sends it with the compatibility request; the
        /// result code in the reply decides success.
        /// </summary>
        private bool Send470118_CheckCompatibility(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                byte[] data = null;
                
                // Fails without sending anything if the password is missing or cannot be
                // converted.
                if (!FormatDevInfoTable(ref data))
                {
                    return false;
                }

                if (!_communication.Send470118(ParamBackup.ChecDeviceCompabilityByteLength,
                    ParamBackup.ChecDeviceCompabilityStartAddress,
                    ParamBackup.ChecDeviceCompabilityReadCount, ref sendPack, data))
                {
                    return false;
                }

                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                else
                {
                    if (!CheckSupportDevInfo(recvPack))
                    {
                        return false;
                    }

                    return true;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the table from the product code and version already in the parser, which are the
        /// values just read from this device, plus the module's compatibility settings. It then
        /// serializes the table into data.
        /// </summary>
        private bool FormatDevInfoTable(ref byte[] data)
        {
            try
            {
                // Blank values fall back to the zero-filled fields of DevcieInfoTable.
                string proCode = _iniFileParser.ReadString("Backup", "ProductCode", "");
                string version = _iniFileParser.ReadString("Backup", "Version", "");
                DevcieInfoTable devInfo = new DevcieInfoTable(_tModuleInfo, proCode,version);

                
                if (_hasPassword)
                {
                    if (string.IsNullOrWhiteSpace(_tModuleInfo.ParamBackup.Password))
                    {
                        _errorMessage = MultiLanguage.GetString("ParamBackup", "NoPassword");
                        return false;
                    }

                    try
                    {
                        // Left-pads with '0' to PasswordLen*2 characters, two for each byte.
                        // Example: with a PasswordLen of 4, "1234" becomes "00001234". PadLeft
                        // never shortens a string, so a longer password keeps its length.
                        string tempPassword = _tModuleInfo.ParamBackup.Password.PadLeft(ParamBackup.PasswordLen * 2, '0');
                        devInfo.Password = tempPassword.StringToByteArray();

                    }
                    catch (Exception)
                    {
                        // Any conversion failure is reported as a password mismatch.
                        _errorMessage = MultiLanguage.GetString("ParamBackup", "PasswordNotMatch");
                        return false;
                    }
                }
                else
                {
                    devInfo.Password = Enumerable.Repeat((byte)0, ParamBackup.PasswordLen).ToArray();
                }

                // BinaryWriter writes each UInt16 little-endian and each byte array as it is, in
                // the order Compatibility, CompatibilityRule, ProductCode, Version, Password. The
                // total length is 4 bytes plus the three array lengths.
                MemoryStream ms = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write(devInfo.Compatibility);
                bw.Write(devInfo.CompatibilityRule);
                bw.Write(devInfo.ProductCode);
                bw.Write(devInfo.Version);
                bw.Write(devInfo.Password);

                data = ms.ToArray();


                return true;



            }
            catch (Exception)
            {
                _errorMessage = "Fail To Format Device Information Table";
                return false;
            }
        }

        /// <summary>
        /// Reads the first two data bytes as the device's result code; only 0x0000 counts as
        /// success.
        /// </summary>
        private bool CheckSupportDevInfo(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    string tempCode = "0X" + _communication.qip.ResponseBlock.Data[0].ToString("X2")
                                      + _communication.qip.ResponseBlock.Data[1].ToString("X2");
                    // The string is "0X" followed by exactly four hex digits, so "0000" can match
                    // only when both bytes are zero.
                    if (tempCode.Contains("0000"))
                    {

                        return true;
                    }
                    else
                    {
                        // A nonzero code selects a localized text keyed by "error" plus the code,
                        // for example "error0X0102". That text is joined to the code with a line
                        // break.
                        string tempErrorMessage = MultiLanguage.GetString("ParamBackup", "error" + tempCode);
                        _errorMessage = MultiLanguage.GetString("IOConn","ERROR_CODE") + Convert.ToString(tempCode) + "\n" + tempErrorMessage;
                        return false;
                    }
                    
                }
                else
                {
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                    _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + MultiLanguage.GetString("ParamBackup", "error" + code);
                    return false;
                }

            }
            catch (Exception)
            {
                _errorMessage = "Fail to check device infomation.";
                return false;
            }
        }

        /// <summary>
        /// Reads the product code with a direct request to the configured station. The same 3 and
        /// 129 values also appear in the 470107 payload.
        /// </summary>
        private bool Send2B0E_GetProductCode(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!_communication.Send2B(3, 129, ref sendPack))
                {
                    return false;
                }

                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                else
                {
                    if (!GettProductCode(recvPack, false))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Extracts the product code from a reply, stores it as Backup/ProductCode and sets
        /// _checkStatus. With callBy4707, the reply's data holds a nested response after a
        /// seven-byte prefix, and that response is unpacked again before the objects are read.
        /// </summary>
        private bool GettProductCode(byte[] recvPack, bool callBy4707)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            int objCount;
            byte[] recvData;

            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    // The object count comes from the outer reply, read before any nested unpack.
                    objCount = Convert.ToInt32(_communication.qip.ResponseBlock.ObjectCount);

                    if (callBy4707)
                    {
                        // Data shorter than seven bytes makes the array size negative, which
                        // throws and ends in the catch.
                        recvData = new byte[_communication.qip.ResponseBlock.Data.Length - 7];
                        Array.Copy(_communication.qip.ResponseBlock.Data, 7, recvData, 0, _communication.qip.ResponseBlock.Data.Length - 7);
                        _communication.qip.Unpack(recvData, false);
                    }
                    else
                    {
                        recvData = _communication.qip.ResponseBlock.Data;
                    }
                    _communication.qip.HandleObjectData(objCount, recvData, ref data);
                    // Only the first entry's value is used. An empty result throws and ends in the
                    // catch.
                    string productCode = data.ToArray()[0].Value;

                    _iniFileParser.WriteString("Backup", "ProductCode", productCode);

                    _checkStatus = true;
                }
                else
                {
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                    _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + MultiLanguage.GetString("ParamBackup", "error" + code);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Every exception here, including parsing failures, is reported with the station
                // ID error text.
                _errorMessage = MultiLanguage.GetString("ParamBackup", "StationIdError");
                return false;
            }
        }

        /// <summary>
        /// Same as the product code read, with 130 in place of 129; the reply is parsed by
        /// GetVersion.
        /// </summary>
        private bool Send2B0E_GetVersion(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!_communication.Send2B(3, 130, ref sendPack))
                {
                    return false;
                }

                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                else
                {
                    if (!GetVersion(recvPack, false))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same parsing as GettProductCode, but the first object's value is stored as
        /// Backup/Version.
        /// </summary>
        private bool GetVersion(byte[] recvPack, bool callBy4707)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            int objCount;
            byte[] recvData;

            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    objCount = Convert.ToInt32(_communication.qip.ResponseBlock.ObjectCount);

                    if (callBy4707)
                    {
                        recvData = new byte[_communication.qip.ResponseBlock.Data.Length - 7];
                        Array.Copy(_communication.qip.ResponseBlock.Data, 7, recvData, 0, _communication.qip.ResponseBlock.Data.Length - 7);
                        _communication.qip.Unpack(recvData, false);
                    }
                    else
                    {
                        recvData = _communication.qip.ResponseBlock.Data;
                    }

                    _communication.qip.HandleObjectData(objCount, recvData, ref data);
                    string version = data.ToArray()[0].Value;

                    _iniFileParser.WriteString("Backup", "Version", version);

                    _checkStatus = true;


                }
                else
                {
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                    _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + MultiLanguage.GetString("ParamBackup", "error" + code);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                _errorMessage = "Get Version Code Fail";
                return false;
            }
        }

        /// <summary>
        /// Same direct request, with 135 as the second value; the reply goes to GetStationID.
        /// </summary>
        private bool Send2B0E_GetStationID(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!_communication.Send2B(3, 135, ref sendPack))
                {
                    return false;
                }
                
                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }
                else
                {
                    if (!GetStationID(recvPack,false))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks only that the reply unpacks. The ID stored as Backup/ID is the configured
        /// StationId, not a value taken from the reply.
        /// </summary>
        private bool GetStationID(byte[] recvPack, bool callBy4707)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    string stationId = _tModuleInfo.ParamBackup.StationId.ToString();
                    
                    _iniFileParser.WriteString("Backup", "ID", stationId);

                    _checkStatus = true;
                }
                else
                {
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                    _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + MultiLanguage.GetString("ParamBackup", "error" + code);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                _errorMessage = "Get GetStation ID Fail";
                return false;
            }
        }

        /// <summary>
        /// Wraps the product code request in a 470107 request. The payload is the configured
        /// station ID followed by 43, 14, 3 and 129; the first two are 0x2B and 0x0E, and the last
        /// two are the values sent by Send2B0E_GetProductCode. There is no try block here, so a
        /// StationId above 255 makes Convert.ToByte throw up to UploadFromDevice.
        /// </summary>
        private bool Send470107_GetProductCode(ref byte[] sendPack, ref byte[] recvPack)
        {

            if (!_communication.Send470107(1000, 0, 0, 5, new byte[]{Convert.ToByte(_tModuleInfo.ParamBackup.StationId),43,14,3,129},
                    ref sendPack))
            {
                return false;
            }
            if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
            {
                _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                return false;
            }
            else
            {
                // Passing true makes GettProductCode skip the seven-byte wrapper prefix.
                if (!GettProductCode(recvPack, true))
                {
                    return false;
                }
                _checkStatus = true;
                return true;
            }
            
        }

        /// <summary>
        /// Same as the product code wrapper, with 130 as the last payload byte; the reply goes to
        /// GetVersion.
        /// </summary>
        private bool Send470107_GetVersion(ref byte[] sendPack, ref byte[] recvPack)
        {

            if (!_communication.Send470107(1000, 0, 0, 5, new byte[]{Convert.ToByte(_tModuleInfo.ParamBackup.StationId),43,14,3,130},
                    ref sendPack))
            {
                return false;
            }
            if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
            {
                _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                return false;
            }
            else
            {
                if (!GetVersion(recvPack, true))
                {
                    return false;
                }

                _checkStatus = true;
                return true;
            }

        }

        /// <summary>
        /// Reads the support status word, lets CheckSupportParamBackup set _hasPassword and test
        /// the support bit, and sets _checkStatus on success.
        /// </summary>
        private bool Send470114_CheckSupportParamBackup(ref byte[] sendPack, ref byte[] recvPack)
        {
            try
            {
                if (!_communication.Send470114(ParamBackup.ReadDeviceStatusStartAddressCheckSupportParamBackup,
                    ParamBackup.ReadDeviceStatusCheckSupportParamBackup, ref sendPack))
                {
                    return false;
                }
                if (!_communication.SendThenRecvPack(sendPack, ref recvPack))
                {
                    _errorMessage = MultiLanguage.GetString("ParamBackup", "CONNECT_FAIL");
                    return false;
                }

                if (!CheckSupportParamBackup(recvPack))
                {
                    return false;
                }
                _checkStatus = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Combines data bytes 0 and 1 big-endian into one value and tests two of its bits.
        /// </summary>
        private bool CheckSupportParamBackup(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    int temp =
                       Convert.ToInt32(("0X" + _communication.qip.ResponseBlock.Data[0].ToString("X2") +
                                        _communication.qip.ResponseBlock.Data[1].ToString("X2")), 16);
                    // The shift binds tighter than &, so this tests bit 6. Example: bytes 00 C0
                    // give 192, where bit 6 is 1 (password) and bit 7 is 1 (supported). Bytes 00
                    // 40 set the password flag but fail the support test.
                    int isSupport = temp >> 6 & 1;
                    if (isSupport == 1)
                    {
                        _hasPassword = true;
                    }
                    else
                    {
                        _hasPassword = false;
                    }

                    // Bit 7 must be 1, or the device is reported as not supporting backup.
                    // _hasPassword has already been set either way.
                    isSupport = temp >> 7 & 1;

                    {
                        if (isSupport == 0)
                        {
                            _errorMessage = MultiLanguage.GetString("ParamBackup", "ThisDevice") + _tModuleInfo.Name + MultiLanguage.GetString("ParamBackup", "DoesnotBackup");
                            return false;
                        }

                        return true;

                    }
                }
                else
                {
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                    _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " + MultiLanguage.GetString("ParamBackup", "error" + code);
                    return false;
                }
            }
            catch (Exception)
            {
                _errorMessage = "Check Support Param Backup fail";
                return false;
            }
        }

        /// <summary>
        /// Compares the reply's OperationResult with ReadDeviceStatusStartAddressCheckSuccess and
        /// stores the outcome in _checkStatus. It returns false only for an invalid frame or an
        /// exception, so callers can retry on a mismatch.
        /// </summary>
        private bool CheckParamBackupStatus(byte[] recvPack)
        {
            try
            {
                if (_communication.qip.Unpack(recvPack, true))
                {
                    ushort operationResult = _communication.qip.ResponseBlock.OperationResult;
                    if (operationResult.Equals(ParamBackup.ReadDeviceStatusStartAddressCheckSuccess))
                    {
                        _checkStatus = true;
                    }
                    else
                    {
                        _checkStatus = false;
                    }
                }
                else
                {
                    string code = "0X" + _communication.qip.ResponseBlock.FuncCode.ToString("X2") +
                                  _communication.qip.ResponseBlock.ExceptCode.ToString("X2");
                    _errorMessage = MultiLanguage.GetString("IOConn", "ERROR_CODE") + code + " " +
                                    MultiLanguage.GetString("ParamBackup", "error" + code); ;
                    return false;
                }
                return true;
            }
            catch (Exception)
            {

                _errorMessage = "Check Support Param Backup fail";
                return false;
            }
        }
    }

    /// <summary>
    /// Extends the device information table with download settings: a fixed timeout, module
    /// location and port values from ParamBackup constants, plus the module's port addresses and
    /// station ID.
    /// </summary>
    public class WriteDeviceParam : DevcieInfoTable
    {
        public UInt16 Timeout { get; set; }
        public UInt16 ModuleLocation { get; set; }
        public byte ASEthernetPort { get; set; }
        public byte PortType { get; set; }
        public UInt32 IPAddr_0 { get; set; }
        public UInt32 IPAddr_1 { get; set; }
        public UInt32 StationId { get; set; }
        public UInt16 DownloadSetting { get; set; }
        public UInt32 UintTotalLen { get; set; }
        public UInt16 OneDataLen { get; set; }

        public WriteDeviceParam(ModuleInfo moduleInfo, string proCode, string version)
            : base(moduleInfo,proCode,version)
        {
            // The 16-bit and 32-bit fields go through ReverseBytes, like the base table's
            // selection values; StationId is stored without it.
            Timeout = DataHandling.ReverseBytes(ParamBackup.DownloadToPLCTimeout);
            ModuleLocation = DataHandling.ReverseBytes(ParamBackup.DownloadToPLCModuleLocation);
            ASEthernetPort = ParamBackup.DownloadToPLCASEthernetPort;
            PortType = ParamBackup.DownloadToPLCPortType;
            // PortList must have at least one entry.
            IPAddr_0 = DataHandling.ReverseBytes(moduleInfo.PortList[0].IPAddr);
            // The second port's address, 0 for a module with one port.
            IPAddr_1 = moduleInfo.PortList.Count > 1 ? DataHandling.ReverseBytes(moduleInfo.PortList[1].IPAddr) : 0;
            StationId = (UInt32)moduleInfo.ParamBackup.StationId;
            // DownloadSetting is still 0 at this point, so this reverses its default value.
            // UintTotalLen and OneDataLen are left at 0 by this constructor.
            DownloadSetting = DataHandling.ReverseBytes(DownloadSetting);
        }
    }
}
