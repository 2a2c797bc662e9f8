using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// One round of the status monitor: registers, system data and forced coils.
    /// </summary>
    public class AsSeriesModuleStatusInfo
    {
        public AsSystemData AsSystemData { get; set; } = new AsSystemData();

        public uint ForceDevAmount { get; set; }

        public List<AsForceCoil> ForceCoilList { get; set; } = new List<AsForceCoil>();

        public List<AsSeriesRegisterInfo> RegisterInfoList { get; set; } = new List<AsSeriesRegisterInfo>();
    }
}
