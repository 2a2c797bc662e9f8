using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// One rack of an AH system.
    /// </summary>
    public class AhSeriesRackInfo
    {
        public AhSeriesRackInfo(int bid)
        {
            BID = (byte)bid;
        }

        /// <summary>Rack number in requests, from 1.</summary>
        public byte BID { get; set; }

        public ushort RackNo { get; set; }

        /// <summary>Rack model, which gives its slot count.</summary>
        public ushort RackId { get; set; }

        public bool IsLink { get; set; }

        /// <summary>One power supply, or two on a redundant rack.</summary>
        public List<AhSeriesPowerInfo> PowerInfoList { get; set; } = new List<AhSeriesPowerInfo>();

        public List<AhSeriesSlotInfo> SlotInfoList { get; set; } = new List<AhSeriesSlotInfo>();

        public AhLowPortStatus P2LowPortStatus { get; set; } = new AhLowPortStatus();

        public AhLowPortStatus P4LowPortStatus { get; set; } = new AhLowPortStatus();
    }
}
