/*
 * Holds one data exchange table of the CPU as plain settable properties: its id, name, protocol,
 * connection count, area code, mode flags, checksum and item list.
 */
using System.Collections.Generic;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// A data exchange table of the CPU.
    /// </summary>
    public class AhDataExchange
    {
        public byte Id { get; set; }

        /// <summary>
        /// Starts as an empty string, and the item list as an empty list, so a new table has no
        /// nulls there.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        public ProtocolType ProtocolType { get; set; }

        public ushort Connections { get; set; }

        public ushort AreaCode { get; set; }

        public List<AhDataExchangeItem> DataExchangeItemList { get; set; } = new List<AhDataExchangeItem>();

        public byte OpMode { get; set; }

        /// <summary>Modbus TCP tables only.</summary>
        public byte Reserved { get; set; }

        /// <summary>Serial Modbus tables only.</summary>
        public byte AutoScanEnable { get; set; }

        public ushort Checksum { get; set; }

        public bool IsDownload { get; set; }
    }
}
