using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// One slot of a rack and the module in it.
    /// </summary>
    public class AhSeriesSlotInfo
    {
        /// <summary>Slot number in requests.</summary>
        public byte SID { get; set; }

        public string ModuleName { get; set; } = string.Empty;

        /// <summary>What a scan finds in the slot.</summary>
        public AhSlotBasicInformation AhSlotBasicInformation { get; set; } = new AhSlotBasicInformation();

        /// <summary>The slot's entry of the I/O table.</summary>
        public AhSlotConfigData AhSlotConfigData { get; set; } = new AhSlotConfigData();

        /// <summary>Configuration words of the module.</summary>
        public ushort ConfigDataLength { get; set; }

        public ushort ConfigDataChecksum { get; set; }

        public List<ushort> ConfigData { get; set; } = new List<ushort>();

        public ushort MsToDAmount { get; set; }

        public List<AhMsToDData> AhMsToDDataList { get; set; } = new List<AhMsToDData>();

        /// <summary>CPU slot only: the parameter areas.</summary>
        public List<ParameterInfo> ParameterInfoList { get; set; } = new List<ParameterInfo>();

        /// <summary>CPU slot only: the data exchange tables.</summary>
        public List<AhDataExchange> DataExchangeList { get; set; } = new List<AhDataExchange>();

        /// <summary>CPU slot of an AH5x0 CPU only: its data exchange tables.</summary>
        public List<Ah5x0DataExchange> Ah5x0DataExchangeList { get; set; } = new List<Ah5x0DataExchange>();
    }
}
