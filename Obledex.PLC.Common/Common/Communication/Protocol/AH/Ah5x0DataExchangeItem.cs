/*
 * Holds one connection of an AH5x0 data exchange table as plain properties, with no behavior. Each
 * ushort counts as one word, and each uint and the 4-byte RemoteIp as two. The fields then fill 64
 * words in four 16-word groups: general settings, the read block, the write block and a reserved
 * tail.
 */
namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// One connection of an AH5x0 data exchange table (64 words).
    /// </summary>
    public class Ah5x0DataExchangeItem
    {
        public ushort Flag { get; set; }

        public ushort StationAddress { get; set; }

        /// <summary>
        /// Four bytes, which take two words.
        /// </summary>
        public byte[] RemoteIp { get; set; } = new byte[4];

        public ushort RefreshCycle { get; set; }

        public ushort Timeout { get; set; }

        public ushort Enable { get; set; }

        public ushort Device { get; set; }

        public ushort MaxDataSize { get; set; }

        /// <summary>
        /// These seven words pad the general settings to 16 words.
        /// </summary>
        public ushort[] Reserved1 { get; set; } = new ushort[7];

        /// <summary>
        /// The read block starts at word 16.
        /// </summary>
        public ushort InAddress { get; set; }

        public ushort ReadQuantity { get; set; }

        public uint ReadAddress { get; set; }

        public ushort ReadDataType { get; set; }

        public ushort[] Reserved2 { get; set; } = new ushort[3];

        public ushort ReadFunctionCode { get; set; }

        public ushort ReadQuantity1 { get; set; }

        public uint ReadAddress1 { get; set; }

        public ushort Reserved3 { get; set; }

        public ushort ReadQuantity2 { get; set; }

        public uint ReadAddress2 { get; set; }

        /// <summary>
        /// The write block starts at word 32 and mirrors the read block field for field.
        /// </summary>
        public ushort OutAddress { get; set; }

        public ushort WriteQuantity { get; set; }

        public uint WriteAddress { get; set; }

        public ushort WriteDataType { get; set; }

        public ushort[] Reserved4 { get; set; } = new ushort[3];

        public ushort WriteFunctionCode { get; set; }

        public ushort WriteQuantity1 { get; set; }

        public uint WriteAddress1 { get; set; }

        public ushort Reserved5 { get; set; }

        public ushort WriteQuantity2 { get; set; }

        public uint WriteAddress2 { get; set; }

        /// <summary>
        /// The last 16 words take the item to 64.
        /// </summary>
        public ushort[] Reserved6 { get; set; } = new ushort[16];
    }
}
