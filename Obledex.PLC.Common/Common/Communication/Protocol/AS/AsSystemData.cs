using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// System data of an AS CPU (answer to 0x4229), big-endian: model code, firmware version, run
    /// state, error state, error log records (2 bytes each), then the number of forced devices
    /// (4 bytes).
    /// </summary>
    public class AsSystemData
    {
        public const int DATA_LENGTH = 14;

        private string lastError = string.Empty;

        public ushort CPUModuleNo { get; set; }

        public ushort CPUModuleVer { get; set; }

        /// <summary>Full firmware version in BCD, which some CPUs report apart.</summary>
        public uint CPUModuleVerBcd { get; set; }

        public ModuleStatus CPUModuleStatus { get; set; }

        /// <summary>0 normal, 1 error, 2 alarm.</summary>
        public ushort ErrorInfo { get; set; }

        public ushort ErrorLogAmount { get; set; }

        public uint ForceDevAmount { get; set; }

        public bool Unpack(byte[] data)
        {
            if (data == null || data.Length < DATA_LENGTH)
            {
                lastError = Language.DataLengthError;
                return false;
            }
            CPUModuleNo = Word(data, 0);
            CPUModuleVer = Word(data, 2);
            CPUModuleStatus = Word(data, 4).ChangeToEnum<ModuleStatus>();
            ErrorInfo = Word(data, 6);
            ErrorLogAmount = Word(data, 8);
            ForceDevAmount = ((uint)Word(data, 10) << 16) | Word(data, 12);
            return true;
        }

        public string GetLastError()
        {
            return lastError;
        }

        private static ushort Word(byte[] data, int offset)
        {
            return (ushort)((data[offset] << 8) | data[offset + 1]);
        }
    }
}
