using System.IO;

namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// The identity of a device that an IO-Link master found on a port: vendor id (2 bytes),
    /// device id (3 bytes), IO-Link revision, minimum cycle time, process data input and output
    /// lengths (1 byte each).
    /// </summary>
    public class ScanInformation
    {
        public const int DATA_LENGTH = 9;

        /// <summary>Port (from 0) where the device was found; not part of the data.</summary>
        public byte PortIndex { get; set; }

        public ushort VendorId { get; set; }

        public uint DeviceId { get; set; }

        public byte IoLinkRevision { get; set; }

        public static ScanInformation Unpack(byte[] data)
        {
            if (data == null || data.Length < DATA_LENGTH)
            {
                throw new InvalidDataException(Language.DataLengthError);
            }
            return new ScanInformation
            {
                VendorId = (ushort)((data[0] << 8) | data[1]),
                DeviceId = (uint)((data[2] << 16) | (data[3] << 8) | data[4]),
                IoLinkRevision = data[5],
            };
        }
    }
}
