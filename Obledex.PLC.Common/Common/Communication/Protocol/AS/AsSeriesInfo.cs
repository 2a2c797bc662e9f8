using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// Hardware configuration of an AS series PLC as scanned, uploaded or to be downloaded.
    /// </summary>
    public class AsSeriesInfo
    {
        public AsSystemData AsSystemData { get; set; } = new AsSystemData();

        public string LabelName { get; set; } = string.Empty;

        /// <summary>Whether the CPU's label is read and compared with the project's.</summary>
        public bool IsNeedToCompareLabelName { get; set; } = true;

        public byte[] CpuMac { get; set; }

        /// <summary>Slot of the CPU: its parameters, data exchange tables and function cards.</summary>
        public AsSeriesSlotInfo CpuSlotInfo { get; set; } = new AsSeriesSlotInfo();

        /// <summary>Modules on the CPU rack.</summary>
        public byte MpuModuleAmount { get; set; }

        /// <summary>Modules on each remote rack, from BID 2 on.</summary>
        public byte[] RemoteModuleAmount { get; set; } = new byte[0];

        public List<AsSeriesRackInfo> RackInfoList { get; set; } = new List<AsSeriesRackInfo>();

        /// <summary>How the remote I/O is configured.</summary>
        public ushort ConfigurationWay { get; set; }

        public ushort IOConfigChecksum { get; set; }

        public ushort IOConfigQuantity { get; set; }

        public uint IOTableCode { get; set; }

        public AsSeriesModuleEnable ModuleEnable { get; set; } = new AsSeriesModuleEnable();

        public TagRawData TagRawData { get; set; } = new TagRawData();
    }
}
