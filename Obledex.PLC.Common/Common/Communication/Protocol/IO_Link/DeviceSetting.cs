using System.IO;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// Settings of one IO-Link master port as the master stores them: port index, port mode,
    /// validation mode, cycle time (1 byte each), vendor id (2 bytes), device id (4 bytes),
    /// process data input and output lengths (1 byte each).
    /// </summary>
    public class DeviceSetting
    {
        public const int DATA_LENGTH = 12;

        public byte PortIndex { get; set; }

        public byte PortMode { get; set; }

        public byte ValidationMode { get; set; }

        public byte CycleTime { get; set; }

        public ushort VendorId { get; set; }

        public uint DeviceId { get; set; }

        public byte ProcessDataInputLength { get; set; }

        public byte ProcessDataOutputLength { get; set; }

        public MyResult<byte[]> Packet()
        {
            return MyResult<byte[]>.OK(new byte[]
            {
                PortIndex, PortMode, ValidationMode, CycleTime,
                (byte)(VendorId >> 8), (byte)VendorId,
                (byte)(DeviceId >> 24), (byte)(DeviceId >> 16), (byte)(DeviceId >> 8), (byte)DeviceId,
                ProcessDataInputLength, ProcessDataOutputLength,
            });
        }

        public static DeviceSetting Unpack(byte[] data)
        {
            if (data == null || data.Length < DATA_LENGTH)
            {
                throw new InvalidDataException(Language.DataLengthError);
            }
            return new DeviceSetting
            {
                PortIndex = data[0],
                PortMode = data[1],
                ValidationMode = data[2],
                CycleTime = data[3],
                VendorId = (ushort)((data[4] << 8) | data[5]),
                DeviceId = (uint)((data[6] << 24) | (data[7] << 16) | (data[8] << 8) | data[9]),
                ProcessDataInputLength = data[10],
                ProcessDataOutputLength = data[11],
            };
        }
    }
}
