using System.Collections.Generic;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// A data exchange table of an AH5x0 CPU: a 64-word header, then 64 words per connection.
    /// </summary>
    public class Ah5x0DataExchange
    {
        public byte Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public ProtocolType ProtocolType { get; set; }

        public ushort Connections { get; set; }

        public ushort AreaCode { get; set; }

        public ushort Reserved { get; set; }

        public ushort OpMode { get; set; }

        /// <summary>Connections in use.</summary>
        public ushort Count { get; set; }

        public ushort[] Reserved1 { get; set; } = new ushort[61];

        public List<Ah5x0DataExchangeItem> DataExchangeItemList { get; set; } = new List<Ah5x0DataExchangeItem>();

        public bool IsDownload { get; set; }
    }
}
