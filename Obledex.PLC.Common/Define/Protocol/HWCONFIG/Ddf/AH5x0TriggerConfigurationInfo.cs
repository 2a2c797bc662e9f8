using System.IO;

namespace Obledex.PLC.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// One mail trigger of an AH5x0 CPU as its DDF parameter keeps it in bytes (numbers low byte
    /// first): name (32 bytes), trigger timer, mode (2 bytes), trigger value, a flag word (bit 0 user
    /// message, bit 1 error log, bits 2 and 3 the two attachments), user message (64 bytes), recipient,
    /// attachment file, and two attachment address (32 bits) and length pairs.
    /// </summary>
    public class AH5x0TriggerConfigurationInfo
    {
        public const int NAME_LENGTH = 32;

        public const int USER_MESSAGE_LENGTH = 64;

        public byte[] Name { get; set; } = new byte[NAME_LENGTH];

        public ushort TriggerTimer { get; set; }

        public byte[] Mode { get; set; } = new byte[2];

        public ushort TriggerValue { get; set; }

        public bool UserMessageEnable { get; set; }

        public bool ErrorLogEnable { get; set; }

        public int Attachment_1 { get; set; }

        public int Attachment_2 { get; set; }

        public byte[] UserMessage { get; set; } = new byte[USER_MESSAGE_LENGTH];

        public ushort SendAddress { get; set; }

        public ushort AttachmentFile { get; set; }

        public uint[] AttachAddress { get; set; } = new uint[2];

        public ushort[] AttachLength { get; set; } = new ushort[2];

        /// <summary>
        /// Reads the trigger from its bytes; EndOfStreamException when they are too few.
        /// </summary>
        public void Unpack(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                Name = ReadExactly(reader, NAME_LENGTH);
                TriggerTimer = reader.ReadUInt16();
                Mode = ReadExactly(reader, 2);
                TriggerValue = reader.ReadUInt16();
                var flags = reader.ReadUInt16();
                UserMessageEnable = (flags & 0x1) != 0;
                ErrorLogEnable = (flags & 0x2) != 0;
                Attachment_1 = (flags >> 2) & 0x1;
                Attachment_2 = (flags >> 3) & 0x1;
                UserMessage = ReadExactly(reader, USER_MESSAGE_LENGTH);
                SendAddress = reader.ReadUInt16();
                AttachmentFile = reader.ReadUInt16();
                for (int i = 0; i < 2; i++)
                {
                    AttachAddress[i] = reader.ReadUInt32();
                    AttachLength[i] = reader.ReadUInt16();
                }
            }
        }

        private static byte[] ReadExactly(BinaryReader reader, int count)
        {
            var bytes = reader.ReadBytes(count);
            if (bytes.Length < count)
            {
                throw new EndOfStreamException();
            }
            return bytes;
        }
    }
}
