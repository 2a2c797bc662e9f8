using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// Hardware configuration of an AH series PLC as scanned, uploaded or to be downloaded.
    /// </summary>
    public class AhSeriesInfo
    {
        public AhSystemData AhSystemData { get; set; } = new AhSystemData();

        public string LabelName { get; set; } = string.Empty;

        public byte[] CpuMac { get; set; }

        /// <summary>Slot of the CPU: its parameters and data exchange tables.</summary>
        public AhSeriesSlotInfo CpuSlotInfo { get; set; } = new AhSeriesSlotInfo();

        public List<AhSeriesRackInfo> RackInfoList { get; set; } = new List<AhSeriesRackInfo>();

        /// <summary>Racks as the partner CPU of a redundant system sees them.</summary>
        public List<AhSeriesRackInfo> SlaveRackInfoList { get; set; } = new List<AhSeriesRackInfo>();

        public ushort IOTableChecksum { get; set; }

        public uint IOTableCode { get; set; }

        public ushort IOConfigChecksum { get; set; }

        public ushort IOConfigQuantity { get; set; }

        public ushort IOMStoDChecksum { get; set; }

        public ushort IOMStoDQuantity { get; set; }

        /// <summary>Whether the link reaches the master CPU; only a redundant system can reach the other one.</summary>
        public bool IsConnectedMaster { get; set; } = true;

        public bool IsFiberConnected { get; set; }
    }
}
