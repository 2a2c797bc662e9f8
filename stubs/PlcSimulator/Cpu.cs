// Stand-in for a PLC (a device, not rebuilt): what the AS and AH CPUs answer alike.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace PlcSimulator
{
    /// <summary>
    /// A CPU that answers the Modbus frames sent to its address: 0x67 (model code), 0x2B (device
    /// identification) and the 0x42xx requests. Its word memory is a set of areas, each a map from
    /// word address to word; a write must carry the access code that 0x4228 handed out.
    /// </summary>
    internal abstract partial class Cpu
    {
        public const ushort ILLEGAL_FUNCTION = 0x8001;
        public const ushort ILLEGAL_ADDRESS = 0x8002;
        public const ushort ACCESS_CODE_INVALID = 0x7203;

        protected readonly Dictionary<uint, Dictionary<uint, ushort>> memory = new Dictionary<uint, Dictionary<uint, ushort>>();
        private ushort accessCode;
        private ushort lastAccessCode = 0x1000;

        public byte SlaveId { get; set; }

        /// <summary>Machine code (hex) that the CPU reports for its model.</summary>
        public string ModelCode { get; set; }

        public string ProductName { get; set; }

        /// <summary>Firmware version (hex), such as "1070".</summary>
        public string Firmware { get; set; }

        public bool Running { get; set; }

        public string Label { get; set; } = string.Empty;

        /// <summary>Word areas by area code (hex): "start address: words" lines in hex.</summary>
        public Dictionary<string, string[]> Areas { get; set; } = new Dictionary<string, string[]>();

        /// <summary>Requests that this CPU answered, as "4221", "4222/0003" and so on.</summary>
        [JsonIgnore]
        public List<string> Log { get; } = new List<string>();

        public virtual void Load()
        {
            foreach (var area in Areas)
            {
                Dictionary<uint, ushort> words = Area(Hex.Number(area.Key), true);
                foreach (string line in area.Value)
                {
                    string[] parts = line.Split(':');
                    Write(words, Hex.Number(parts[0]), Hex.Words(parts[1]));
                }
            }
        }

        public byte[] Answer(byte[] request)
        {
            lock (this)
            {
                switch (request[1])
                {
                    case 0x67:
                        Log.Add("67");
                        ushort model = (ushort)Hex.Number(ModelCode);
                        return new byte[] { request[0], 0x67, (byte)(model >> 8), (byte)model };
                    case 0x2B:
                        Log.Add("2B");
                        byte[] name = Encoding.ASCII.GetBytes(ProductName ?? string.Empty);
                        return new byte[] { request[0], 0x2B, 0x0E, 0x02, 0x02, 0x00, 0x00, 0x01, 0x05, (byte)name.Length }.Concat(name).ToArray();
                    case 0x47:
                        return Status(request);
                    case 0x42:
                        Frame frame = new Frame(request);
                        try
                        {
                            return Answer(frame);
                        }
                        catch (IndexOutOfRangeException)
                        {
                            return frame.Exception(ILLEGAL_ADDRESS);
                        }
                    default:
                        return new byte[] { request[0], (byte)(request[1] | 0x80), 0x01 };
                }
            }
        }

        protected virtual byte[] Answer(Frame frame)
        {
            Log.Add(frame.Function.ToString("X4"));
            switch (frame.Function)
            {
                case 0x4221:
                {
                    ushort areaCode = frame.Word();
                    Dictionary<uint, ushort> area = Area(areaCode, false);
                    uint begin = frame.Long();
                    ushort count = frame.Word();
                    // The answer repeats the area code before the word count, as the EIP builder's data exchange reads it.
                    return area == null ? frame.Exception(ILLEGAL_ADDRESS) : frame.Put(areaCode, count).Put(Read(area, begin, count)).Answer();
                }
                case 0x4222:
                {
                    if (frame.Word() != accessCode)
                    {
                        return frame.Exception(ACCESS_CODE_INVALID);
                    }
                    ushort areaCode = frame.Word();
                    uint begin = frame.Long();
                    ushort count = frame.Word();
                    if (areaCode == 0x0003)
                    {
                        Log[Log.Count - 1] = "4222/0003";
                        return frame.Answer();
                    }
                    Dictionary<uint, ushort> area = Area(areaCode, false);
                    if (area == null)
                    {
                        return frame.Exception(ILLEGAL_ADDRESS);
                    }
                    Write(area, begin, Words(frame.Rest()).Take(count).ToArray());
                    // A data exchange block (area 0x0601, a 0x1000-word page each) leaves its verify code (words 1-2) in area 0x0610, two words a block.
                    if (areaCode == 0x0601 && begin % 0x1000 == 0)
                    {
                        Write(Area(0x0610, true), begin / 0x1000 * 2, Read(area, begin + 1, 2));
                    }
                    return frame.Answer();
                }
                case 0x4224:
                    Running = frame.Word() == 1;
                    return frame.Put(0).Answer();
                case 0x4228:
                    if (frame.Word() == 0x0000)
                    {
                        accessCode = ++lastAccessCode;
                        return frame.Put(accessCode).Answer();
                    }
                    frame.Word();
                    accessCode = 0;
                    return frame.Put(0x0001).Answer();
                case 0x4242:
                    return frame.Answer();
                default:
                    return frame.Exception(ILLEGAL_FUNCTION);
            }
        }

        /// <summary>Whether a write carries the access code handed out last.</summary>
        protected bool IsAccessCode(ushort code)
        {
            return code == accessCode;
        }

        protected Dictionary<uint, ushort> Area(uint areaCode, bool create)
        {
            if (!memory.TryGetValue(areaCode, out Dictionary<uint, ushort> area) && create)
            {
                area = memory[areaCode] = new Dictionary<uint, ushort>();
            }
            return area;
        }

        protected static ushort[] Read(Dictionary<uint, ushort> area, uint begin, int count)
        {
            return Enumerable.Range(0, count).Select(i => area.TryGetValue(begin + (uint)i, out ushort word) ? word : (ushort)0).ToArray();
        }

        protected static void Write(Dictionary<uint, ushort> area, uint begin, ushort[] words)
        {
            for (int i = 0; i < words.Length; i++)
            {
                area[begin + (uint)i] = words[i];
            }
        }

        protected static ushort[] Words(byte[] bytes)
        {
            return Enumerable.Range(0, bytes.Length / 2).Select(i => (ushort)((bytes[i * 2] << 8) | bytes[i * 2 + 1])).ToArray();
        }

        /// <summary>Text as words whose big-endian bytes are the text in UTF-16LE or single bytes.</summary>
        protected static ushort[] TextWords(string text, bool isAnsi)
        {
            byte[] bytes = isAnsi ? Encoding.ASCII.GetBytes(text) : Encoding.Unicode.GetBytes(text);
            return Words(bytes.Concat(new byte[bytes.Length % 2]).ToArray());
        }
    }
}
