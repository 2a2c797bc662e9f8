// Stand-in for a PLC (a device, not rebuilt): a module on the AS rack.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PlcSimulator
{
    /// <summary>
    /// A module in a slot of the AS rack. Record is its 20-byte I/O table entry: module id (2
    /// bytes), version (4), X and Y start and length (1 each), D-in start (2) and length (1),
    /// D-out start (2) and length (1), two buffer starts (2 each). An IO-Link master has Ports.
    /// </summary>
    internal sealed class AsModule
    {
        public const int RECORD_LENGTH = 20;
        /// <summary>IO-Link master: scan command word (area 4); the scan status word follows it.</summary>
        public const uint SCAN_COMMAND_ADDRESS = 0x0650;
        private const uint IO_LINK_AREA = 0x0004;

        private readonly Dictionary<uint, Dictionary<uint, ushort>> areas = new Dictionary<uint, Dictionary<uint, ushort>>();

        [JsonProperty("Record")]
        public string RecordText { get; set; }

        public ushort Status { get; set; }

        public ushort ErrorCode { get; set; }

        [JsonProperty("Config")]
        public string ConfigText { get; set; }

        [JsonProperty("ConfigChecksum")]
        public string ChecksumText { get; set; }

        public List<IoLinkPort> Ports { get; set; } = new List<IoLinkPort>();

        [JsonIgnore]
        public byte[] Record { get; set; }

        [JsonIgnore]
        public ushort[] ConfigWords { get; set; }

        [JsonIgnore]
        public ushort Checksum { get; set; }

        public void Load()
        {
            Record = Hex.Bytes(RecordText);
            if (Record.Length != RECORD_LENGTH)
            {
                Record = new byte[RECORD_LENGTH];
            }
            ConfigWords = Hex.Words(ConfigText);
            Checksum = (ushort)Hex.Number(ChecksumText);
            Ports.ForEach(x => x.Settings = Hex.Bytes(x.Setting));
        }

        public Dictionary<uint, ushort> Area(uint areaCode)
        {
            if (!areas.TryGetValue(areaCode, out Dictionary<uint, ushort> area))
            {
                area = areas[areaCode] = new Dictionary<uint, ushort>();
            }
            return area;
        }

        /// <summary>
        /// Runs the scan that the command word asks for: high byte 1 scans the ports of the low
        /// byte's bits. Each port's result goes into the status word, 2 bits a port: 1 a device,
        /// 2 none.
        /// </summary>
        public void Scan(Dictionary<uint, ushort> area)
        {
            ushort command = area[SCAN_COMMAND_ADDRESS];
            int status = 0;
            for (int port = 0; port < Ports.Count && (command >> 8) == 1; port++)
            {
                if ((command & (1 << port)) != 0)
                {
                    status |= (string.IsNullOrEmpty(Ports[port].Device) ? 2 : 1) << (port * 2);
                }
            }
            Area(IO_LINK_AREA)[SCAN_COMMAND_ADDRESS + 1] = (ushort)status;
        }
    }

    /// <summary>
    /// A port of an IO-Link master. Device is what a scan finds (empty: nothing): vendor id (2
    /// bytes), device id (3), revision, cycle time, input and output lengths (1 each). Setting is
    /// the port's stored settings (12 bytes).
    /// </summary>
    internal sealed class IoLinkPort
    {
        public string Device { get; set; }

        public string Setting { get; set; }

        [JsonIgnore]
        public byte[] Settings { get; set; }
    }
}
