/*
 * Holds one connection's fields as plain settable properties, with its byte arrays created at
 * fixed lengths that the word count in the summary relies on.
 */
namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// One connection of a data exchange table: 24 words, 26 with the remote IP.
    /// </summary>
    public class AsDataExchangeItem
    {
        public ushort Enabled { get; set; }

        public ushort StationId { get; set; }

        /// <summary>Modbus TCP tables only.</summary>
        public byte[] RemoteIp { get; set; } = new byte[4];

        public byte[] RemoteDeviceType { get; set; } = new byte[8];

        public byte[] RemoteDeviceFirmwareVersion { get; set; } = new byte[4];

        public ushort Reserved1 { get; set; }

        public byte Reserved2 { get; set; }

        public byte AddressType { get; set; }

        /// <summary>
        /// The four uint addresses take 2 words each; with 4 words of device type, 2 of firmware
        /// version, one shared by Reserved2 and AddressType and one for each ushort, the total is
        /// 24.
        /// </summary>
        public uint OutAddress { get; set; }

        public uint WriteAddress { get; set; }

        public uint InAddress { get; set; }

        public uint ReadAddress { get; set; }

        public ushort WriteQuantity { get; set; }

        public ushort ReadQuantity { get; set; }

        public ushort WriteFunctionCode { get; set; }

        public ushort ReadFunctionCode { get; set; }

        public ushort RequestPacketInterval { get; set; }

        public ushort Timeout { get; set; }
    }
}
