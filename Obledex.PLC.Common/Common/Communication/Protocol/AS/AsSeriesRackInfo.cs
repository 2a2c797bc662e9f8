using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// One rack of an AS system: the CPU rack (BID 1) or a remote rack.
    /// </summary>
    public class AsSeriesRackInfo
    {
        public AsSeriesRackInfo(int bid, int moduleAmount)
        {
            BID = (byte)bid;
            ModuleAmount = moduleAmount;
        }

        public byte BID { get; set; }

        public int ModuleAmount { get; set; }

        public ushort PowerModuleId { get; set; }

        public List<AsSeriesSlotInfo> SlotInfoList { get; set; } = new List<AsSeriesSlotInfo>();
    }
}
