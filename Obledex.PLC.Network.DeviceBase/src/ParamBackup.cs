/*
 * Holds settings for a parameter backup: the file path, the password, whether to download before
 * connecting or stop connecting when a download fails, and a set of compatibility flags. It also
 * holds fixed values for downloading to the PLC: timeouts, retries, field lengths, port and
 * location codes, a maximum length and a start address.
 */
using System;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class ParamBackup
    {
        #region Parameter

        /// <summary>
        /// These are static readonly fields rather than constants, so other assemblies read them at
        /// run time.
        /// </summary>
        public static readonly UInt16 DOWNLOAD_TO_PLC_TIMEOUT = 1000;
        public static readonly UInt16 DOWNLOAD_TO_PLC_MODULE_LOCATION = 0;
        public static readonly Byte DOWNLOAD_TO_PLC_AS_ETHERNET_PORT = 3;
        public static readonly Byte DOWNLOAD_TO_PLC_PORT_TYPE = 1;

        /// <summary>
        /// Fixed mask shown in place of a stored password.
        /// </summary>
        public static readonly String PASSOWRD_SHOW = "********";
        public static readonly String ALLOW_PARAM_BACKUP = "CMC-EIP01";

        /// <summary>
        /// Field lengths for the product code, version and password.
        /// </summary>
        public static readonly Int32 PRODUCT_CODE_LENGTH = 8;
        public static readonly Int32 VERSION_LENGTH = 4;
        public static readonly Int32 PASSWORD_LENGTH = 4;

        public static readonly Int32 BYTE_COUNT = 6;

        /// <summary>
        /// Retry count and per-attempt timeout in milliseconds.
        /// </summary>
        public static readonly Int32 RETRY_TIMES = 4;
        public static readonly Int32 TIMEOUT_MILLISECOND = 1000;
        public static readonly Int32 CPU_MODULE_STATUS = 10;

        /// <summary>
        /// Maximum length and start address for moving backup data; both are fixed numbers.
        /// </summary>
        public static readonly Int32 BACKUP_TO_PLC_MAX_LENGTH = 200;
        public static readonly Int32 BACKUP_FROM_DEVICE_DATA_START_ADDRESS = 0x10000000;

        #endregion

        #region Property

        public String FilePath { get; set; }
        public String Password { get; set; }
        public Boolean DownloadBeforeConn { get; set; }
        public Boolean DownloadFailStopConn { get; set; }
        public Compatibility CompatibilityCheck { get; set; }

        #endregion

        /// <summary>
        /// A new instance allows only partial copies and turns every different-series, version,
        /// horsepower and factory copy option off.
        /// </summary>
        public sealed class Compatibility
        {
            public Compatibility()
            {
                IsPartial = true;
                DiffSeriesCopy = false;
                DiffVersionCopy = false;
                DiffHorsepowerCopy = false;
                AllowFictoryCopy = false;
            }

            public Boolean IsPartial { get; set; }
            public Boolean DiffSeriesCopy { get; set; }
            public Boolean DiffVersionCopy { get; set; }
            public Boolean DiffHorsepowerCopy { get; set; }
            public Boolean AllowFictoryCopy { get; set; }
        }

        /// <summary>
        /// String settings start empty rather than null, and a compatibility object is always
        /// present.
        /// </summary>
        public ParamBackup()
        {
            FilePath = String.Empty;
            Password = String.Empty;
            DownloadBeforeConn = false;
            DownloadFailStopConn = false;
            CompatibilityCheck = new Compatibility();
        }
    }
}
