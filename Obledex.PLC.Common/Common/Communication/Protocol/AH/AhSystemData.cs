using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// System data of an AH CPU (answer to 0x4229), big-endian: model code, firmware version,
    /// run state, error state, redundant mode, description-file version (2 bytes each), then the
    /// number of forced devices (4 bytes).
    /// </summary>
    public class AhSystemData
    {
        public const int DATA_LENGTH = 16;

        private string lastError = string.Empty;

        public ushort CPUModuleNo { get; set; }

        public ushort CPUModuleVer { get; set; }

        public ModuleStatus CPUModuleStatus { get; set; }

        /// <summary>0 normal, 1 error, 2 alarm, 3 other.</summary>
        public ushort ErrorInfo { get; set; }

        /// <summary>1 in a redundant system.</summary>
        public ushort RedundantMode { get; set; }

        public ushort DDFVer { get; set; }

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
            RedundantMode = Word(data, 8);
            DDFVer = Word(data, 10);
            ForceDevAmount = ((uint)Word(data, 12) << 16) | Word(data, 14);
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
