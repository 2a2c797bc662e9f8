// Stand-in for a PLC (a device, not rebuilt): a slot of the AH rack.
using Newtonsoft.Json;

namespace PlcSimulator
{
    /// <summary>
    /// A slot of the AH rack. Record is its 22-byte I/O table entry: BID, SID (1 byte each),
    /// module id, version, input device type (2 each), input start (4), input words, output device
    /// type (2 each), output start (4), output words (2). Module id 0 is an empty slot. MsToD holds
    /// the module's M-to-D pairs (MS number and D number, 4 bytes each).
    /// </summary>
    internal sealed class AhSlot
    {
        public const int RECORD_LENGTH = 22;

        [JsonProperty("Record")]
        public string RecordText { get; set; }

        public ushort Status { get; set; }

        public ushort ErrorCode { get; set; }

        [JsonProperty("Config")]
        public string ConfigText { get; set; }

        [JsonProperty("ConfigChecksum")]
        public string ChecksumText { get; set; }

        [JsonProperty("MsToD")]
        public string PairsText { get; set; }

        [JsonIgnore]
        public byte[] Record { get; set; }

        [JsonIgnore]
        public ushort[] ConfigWords { get; set; }

        [JsonIgnore]
        public ushort Checksum { get; set; }

        [JsonIgnore]
        public byte[] Pairs { get; set; }

        public void Load()
        {
            Record = Hex.Bytes(RecordText);
            if (Record.Length != RECORD_LENGTH)
            {
                Record = new byte[RECORD_LENGTH];
            }
            ConfigWords = Hex.Words(ConfigText);
            Checksum = (ushort)Hex.Number(ChecksumText);
            Pairs = Hex.Bytes(PairsText);
        }
    }
}
