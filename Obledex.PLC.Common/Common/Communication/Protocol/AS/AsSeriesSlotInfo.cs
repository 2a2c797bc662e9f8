using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// One slot of a rack and the module in it.
    /// </summary>
    public class AsSeriesSlotInfo
    {
        public byte SID { get; set; }

        public AsSlotConfigData AsSlotConfigData { get; set; } = new AsSlotConfigData();

        /// <summary>Configuration words of the module.</summary>
        public ushort ConfigDataLength { get; set; }

        public ushort ConfigDataChecksum { get; set; }

        public List<ushort> ConfigData { get; set; } = new List<ushort>();

        public bool IsSupportFunctionCard { get; set; }

        public ushort FunctionCard1Type { get; set; }

        public ushort FunctionCard2Type { get; set; }

        /// <summary>RTU working mode of the CPU.</summary>
        public ushort FcopmMode { get; set; }

        /// <summary>CPU slot only: the parameter blocks.</summary>
        public List<ParameterInfo> ParameterInfoList { get; set; } = new List<ParameterInfo>();

        public List<AsDataExchange> DataExchangeList { get; set; } = new List<AsDataExchange>();
    }
}
