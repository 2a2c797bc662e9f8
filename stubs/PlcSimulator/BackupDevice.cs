// Stand-in for a device on the PLC's line (not rebuilt): it keeps its parameters in a backup area that
// the EIP builder's parameter backup reads and restores, and the controller passes requests on to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace PlcSimulator
{
    /// <summary>
    /// A device at its slave id that answers 0x2B (identification objects 0x81 product code, 0x82
    /// version, 0x87 station id) and the maker's 0x47 0x01 requests on its backup area: 0x14/0x15
    /// status words (0x0100 mode result, error mask, error log; 0x0110 support flags; 0x0120 mode:
    /// 1 start and 2 end upload, 3 start and 4 end download), 0x18 the compatibility table (mode,
    /// rule, product code, version, password) whose first word answers 0 (fits), COMPATIBILITY_FAILED
    /// or PASSWORD_WRONG, 0x1C/0x1D the file and packet size, 0x1A/0x19 the parameter bytes from
    /// 0x1000. A download's bytes become its parameters at the end of the download. Unit 0 with
    /// 0x47 0x01 0x07 is the controller passing a request on to the device it names.
    /// </summary>
    internal sealed class BackupDevice
    {
        public const ushort COMPATIBILITY_FAILED = 0x0001;
        public const ushort PASSWORD_WRONG = 0x0002;
        private const uint DATA_START = 0x1000;

        private ushort mode;
        private ushort modeResult;
        private bool allowed;
        private byte[] incoming = new byte[0];

        public byte SlaveId { get; set; }

        /// <summary>Product code in hex digits (16 bytes).</summary>
        public string ProductCode { get; set; }

        /// <summary>Version as four dotted numbers, such as "1.2.0.0".</summary>
        public string Version { get; set; }

        /// <summary>Password in hex digits (4 bytes); empty for none.</summary>
        public string Password { get; set; } = string.Empty;

        /// <summary>The parameters in hex digits, as a backup reads them.</summary>
        public string Parameters { get; set; } = string.Empty;

        public ushort PacketSize { get; set; } = 64;

        [JsonIgnore]
        public List<string> Log { get; } = new List<string>();

        /// <summary>The answer of the device that the frame's unit id names, or of the passing on; null when none.</summary>
        public static byte[] Answer(List<BackupDevice> devices, byte[] frame)
        {
            if (frame[0] == 0 && frame.Length > 13 && frame[1] == 0x47 && frame[3] == 0x07)
            {
                byte[] inner = frame.Skip(13).Take(frame[12]).ToArray();
                byte[] answer = Answer(devices, inner);
                return answer == null ? null : Maker(frame, answer.Skip(1).ToArray());
            }
            BackupDevice device = devices.FirstOrDefault(d => d.SlaveId == frame[0]);
            if (device == null)
            {
                return null;
            }
            lock (device)
            {
                return device.Answer(frame);
            }
        }

        private byte[] Answer(byte[] frame)
        {
            if (frame[1] == 0x2B)
            {
                Log.Add("2B/" + frame[4].ToString("X2"));
                string value = frame[4] == 0x81 ? ProductCode : frame[4] == 0x82 ? Version : frame[4] == 0x87 ? SlaveId.ToString() : null;
                if (value == null)
                {
                    return new byte[] { frame[0], 0xAB, 0x02 };
                }
                byte[] text = Encoding.ASCII.GetBytes(value);
                return new byte[] { frame[0], 0x2B, 0x0E, frame[3], 0x83, 0x00, 0x00, 0x01, frame[4], (byte)text.Length }.Concat(text).ToArray();
            }
            if (frame[1] != 0x47 || frame.Length < 6)
            {
                return new byte[] { frame[0], (byte)(frame[1] | 0x80), 0x01 };
            }
            Log.Add("4701" + frame[3].ToString("X2"));
            byte[] bytes = Hex(Parameters);
            switch (frame[3])
            {
                case 0x14:
                {
                    ushort start = Word(frame, 6);
                    ushort[] words = start == 0x0110 ? new[] { (ushort)(0x0080 | (Password.Length > 0 ? 0x0040 : 0)) } : new ushort[] { modeResult, 0, 0 };
                    return Maker(frame, Words(words.Concat(new ushort[Math.Max(0, Word(frame, 8) - words.Length)]).Take(Word(frame, 8))));
                }
                case 0x15:
                    mode = Word(frame, 8);
                    modeResult = 1;
                    if (mode == 1 || mode == 3)
                    {
                        allowed = Password.Length == 0;
                        incoming = new byte[0];
                    }
                    else if (mode == 4 && allowed)
                    {
                        Parameters = string.Concat(incoming.Select(b => b.ToString("X2")));
                    }
                    return Maker(frame, Words(new ushort[] { 1 }));
                case 0x18:
                {
                    ushort result = Check(frame.Skip(12).ToArray());
                    allowed = result == 0;
                    return Maker(frame, Words(new[] { result }.Concat(new ushort[Word(frame, 10) - 1])));
                }
                case 0x1C:
                    return Maker(frame, Sizes(mode == 3 ? (uint)incoming.Length : (uint)bytes.Length, Word(frame, 8)));
                case 0x1D:
                {
                    uint size = (uint)((frame[10] << 24) | (frame[11] << 16) | (frame[12] << 8) | frame[13]);
                    incoming = new byte[size];
                    return Maker(frame, Sizes(size, Word(frame, 8)));
                }
                case 0x1A:
                case 0x19:
                {
                    uint start = ((uint)Word(frame, 8) << 16) | Word(frame, 10);
                    int count = Word(frame, 12);
                    byte[] area = frame[3] == 0x1A ? bytes : incoming;
                    if (!allowed || mode != (frame[3] == 0x1A ? 1 : 3) || start < DATA_START || start - DATA_START + count > area.Length)
                    {
                        return new byte[] { frame[0], 0xC7, 0x04 };
                    }
                    if (frame[3] == 0x1A)
                    {
                        return Maker(frame, area.Skip((int)(start - DATA_START)).Take(count).ToArray());
                    }
                    Array.Copy(frame, 14, area, start - DATA_START, count);
                    return Maker(frame, Words(new ushort[] { 1 }));
                }
                default:
                    return new byte[] { frame[0], 0xC7, 0x01 };
            }
        }

        /// <summary>The compatibility table against this device: password first, then the mode (0 compatible with the rule's allowed differences, 1 exact, 2 force).</summary>
        private ushort Check(byte[] table)
        {
            if (Password.Length > 0 && !table.Skip(24).Take(4).SequenceEqual(Hex(Password.PadLeft(8, '0'))))
            {
                return PASSWORD_WRONG;
            }
            ushort compatibility = Word(table, 0);
            ushort rule = Word(table, 2);
            bool sameProduct = table.Skip(4).Take(16).SequenceEqual(Hex(ProductCode));
            bool sameVersion = table.Skip(20).Take(4).SequenceEqual(Version.Split('.').Select(byte.Parse));
            if (compatibility == 2 || (sameProduct || (compatibility == 0 && (rule & 1) != 0)) && (sameVersion || (compatibility == 0 && (rule & 2) != 0)))
            {
                return 0;
            }
            return COMPATIBILITY_FAILED;
        }

        /// <summary>The information area: file size (2 words), packet size, then zeros to the words asked for.</summary>
        private byte[] Sizes(uint fileSize, int words)
        {
            ushort[] info = new ushort[Math.Max(3, words)];
            info[0] = (ushort)(fileSize >> 16);
            info[1] = (ushort)fileSize;
            info[2] = PacketSize;
            return Words(info);
        }

        private static byte[] Maker(byte[] request, byte[] data)
        {
            return new byte[] { request[0], 0x47, 0x01, request[3], (byte)(data.Length >> 8), (byte)data.Length }.Concat(data).ToArray();
        }

        private static ushort Word(byte[] bytes, int offset)
        {
            return (ushort)((bytes[offset] << 8) | bytes[offset + 1]);
        }

        private static byte[] Words(IEnumerable<ushort> words)
        {
            return words.SelectMany(w => new[] { (byte)(w >> 8), (byte)w }).ToArray();
        }

        private static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
