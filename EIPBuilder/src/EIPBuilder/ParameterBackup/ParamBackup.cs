using System;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// Fixed values of the parameter backup exchange with a device: retries and time-outs, the
    /// sizes of the device information table, and the register addresses and command values of
    /// the device's backup area.
    /// </summary>
    public static class ParamBackup
    {
        public const int RetryTimes = 3;
        /// <summary>Time-out of one request, in milliseconds.</summary>
        public const int TimesOut = 3000;
        /// <summary>What the password box shows in place of a stored password.</summary>
        public const string PassowrdShow = "********";

        public const int PasswordLen = 4;
        public const int VersionLen = 4;
        public const int ProCodeLen = 16;
        /// <summary>Bytes of a write request ahead of its data (address and count).</summary>
        public const int ByteCount = 5;
        /// <summary>Largest data block written to a controller at once.</summary>
        public const int BackupToPLC_MAX_Len = 200;
        /// <summary>Index of the run/stop byte in the controller's system data answer.</summary>
        public const int CPUModuleStatus = 9;

        public const int ReadDeviceStatusStartAddressCheckParamBackupMode = 0x0100;
        public const int ReadDeviceStatusCheckParamBackupMode = 3;
        public const int EndDownloadReadDeviceStatusCheckParamBackupMode = 3;
        public const int ReadDeviceStatusStartAddressCheckSupportParamBackup = 0x0110;
        public const int ReadDeviceStatusCheckSupportParamBackup = 1;
        public const int ReadDeviceStatusStartAddressCheckSuccess = 1;

        public const int WriteDeviceStatusSettingAddress = 0x0120;
        public const int StartUploadParamBackup = 1;
        public const int EndUploadParamBackup = 2;
        public const int StartDownloadParamBackup = 3;
        public const int EndDownloadParamBackup = 4;

        public const int ReadDeviceInformationStartAddress = 0x0200;
        public const int ReadDeviceInformationReadCount = 20;
        public const int WriteDeviceInformationStartAddress = 0x0200;
        public const int WriteDeviceInformationReadCount = 20;
        public const int ChecDeviceCompabilityStartAddress = 0x0200;
        public const int ChecDeviceCompabilityReadCount = 16;
        public const int ChecDeviceCompabilityByteLength = 32;

        public const int BackupFromDeviceDataStartAddress = 0x1000;
        public const int ReadFileByteNumber = 4;
        public const int EndDownloadAccessErrorLogCount = 1;

        public const UInt16 DownloadToPLCTimeout = 3000;
        public const UInt16 DownloadToPLCModuleLocation = 0;
        public const byte DownloadToPLCASEthernetPort = 0;
        public const byte DownloadToPLCPortType = 0;

        public const uint ErrorLogDescriptionLength = 32;
        /// <summary>Bits of the error mask, one per error log entry.</summary>
        public const int ErrorLogBitDescription = 16;

        /// <summary>
        /// One entry of a device's error log after a restore.
        /// </summary>
        public class ErrorLog
        {
            public int Number;
            public UInt16 Reserved;
            public UInt16 ModuleAdrress;
            public UInt32 ErrorParamArress;
            public UInt32 EnterValue;
            public UInt32 ErrorCode;
            public byte[] ErrorDescription = new byte[ErrorLogDescriptionLength];
            public byte Year;
            public byte Month;
            public byte Day;
            public byte Hour;
            public byte Minute;
            public byte Second;
        }

        /// <summary>
        /// The device's answer to a backup mode switch: the result, the number of error log
        /// entries and the error mask.
        /// </summary>
        public class SwitchMode
        {
            public UInt16 Success;
            public UInt16 ErrorCount;
            public UInt16 ErrorLog;
        }
    }
}
