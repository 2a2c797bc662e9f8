/*
 * Decodes one fixed-size binary scan record into the typed fields of a single EtherCAT slave.
 * Parse reads the fields one after another, in declaration order, from the front of the array. The
 * diagnose form gets a list of these from the network scan. It then overwrites SlaveId with its
 * own numbering and keeps each object so the topology check can read ProductCode and RevisionNo.
 */
using System.IO;

namespace ECATBuilder.Communication
{
    /// <summary>
    /// EtherCAT other information for scanning.
    /// </summary>
    public class ScanInfo
    {
        /// <summary>
        /// The scan info length in byte.
        /// </summary>
        public static int SCAN_NODE_INFO_LENGTH = 48;

        /// <summary>
        /// The slave id.
        /// </summary>
        public uint SlaveId { get; set; }
        /// <summary>
        /// Only Parse sets the fields from here down. SlaveId is the only property with a public
        /// setter, so callers can renumber it after parsing.
        /// </summary>
        public uint PortSlave_A { get; private set; }
        public uint PortSlave_B { get; private set; }
        public uint PortSlave_C { get; private set; }
        public uint PortSlave_D { get; private set; }
        public ushort AutoIncAddress { get; private set; }
        public ushort SupportDC { get; private set; }
        public uint VendorId { get; private set; }
        public uint ProductCode { get; private set; }
        public uint RevisionNo { get; private set; }
        public uint SerialNo { get; private set; }
        public ushort StationAddr { get; private set; }
        public ushort AliasAddr { get; private set; }
        public ushort ALStatus { get; private set; }
        public ushort ALStatusCode { get; private set; }

        /// <summary>
        /// Parse the data to ScanInfo object.
        /// </summary>
        /// <param name="data">The data to be parse.</param>
        /// <returns>If success, it will return true, or false.</returns>
        public bool Parse(byte[] data)
        {
            // The 48 bytes are five 4-byte values (20), two 2-byte values (4), four 4-byte values
            // (16) and four 2-byte values (8). Any other length returns false and leaves every
            // property as it was.
            if (data.Length != SCAN_NODE_INFO_LENGTH)
            {
                return false;
            }

            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream);

            // BinaryReader reads little-endian, and the order of these reads is the record layout,
            // so reordering them shifts every later field.
            SlaveId = reader.ReadUInt32();
            PortSlave_A = reader.ReadUInt32();
            PortSlave_B = reader.ReadUInt32();
            PortSlave_C = reader.ReadUInt32();
            PortSlave_D = reader.ReadUInt32();
            AutoIncAddress = reader.ReadUInt16();
            SupportDC = reader.ReadUInt16();
            VendorId = reader.ReadUInt32();
            ProductCode = reader.ReadUInt32();
            RevisionNo = reader.ReadUInt32();
            SerialNo = reader.ReadUInt32();
            StationAddr = reader.ReadUInt16();
            AliasAddr = reader.ReadUInt16();
            ALStatus = reader.ReadUInt16();
            ALStatusCode = reader.ReadUInt16();

            reader.Close();
            stream.Close();

            return true;
        }
    }
}
