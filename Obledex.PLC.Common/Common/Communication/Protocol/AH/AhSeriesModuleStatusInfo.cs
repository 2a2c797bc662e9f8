using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// One round of the status monitor: registers, system data and forced coils.
    /// </summary>
    public class AhSeriesModuleStatusInfo
    {
        public AhSystemData AhSystemData { get; set; } = new AhSystemData();

        public uint ForceDevAmount { get; set; }

        public List<AhForceCoil> ForceCoilList { get; set; } = new List<AhForceCoil>();

        public List<AhSeriesRegisterInfo> RegisterInfoList { get; set; } = new List<AhSeriesRegisterInfo>();
    }
}
