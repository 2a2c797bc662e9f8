// Stand-in for a PLC (a device, not rebuilt): an AS series CPU and the modules on its rack.
using System.Collections.Generic;
using System.Linq;

namespace PlcSimulator
{
    /// <summary>
    /// An AS CPU. Its own words are area 0x001F, by direct address; the label parameter (UTF-16)
    /// is at LabelAddress there, and at the start of the CPU parameter area 0x0100. The rack's
    /// modules sit in slots 1, 2 ... in list order.
    /// </summary>
    internal sealed class AsCpu : Cpu
    {
        private const uint CPU_AREA = 0x001F;
        /// <summary>Address of special relay SM230, where the module enable bits start.</summary>
        private const uint SM230 = (3u << 24) | 230;

        private List<byte> tagArea;
        private byte[] moduleEnables;
        private ushort restoreQuantity;

        public string LabelAddress { get; set; }

        public ushort ErrorLogAmount { get; set; }

        public string PowerModuleId { get; set; }

        public string IoConfigChecksum { get; set; }

        public ushort IoConfigQuantity { get; set; }

        public string IoTableCode { get; set; }

        public string ConfigurationWay { get; set; }

        /// <summary>Module enable bits from SM230 on, hex bytes.</summary>
        public string ModuleEnables { get; set; }

        /// <summary>Stored tags, groups and comments, hex bytes.</summary>
        public string Tags { get; set; }

        public List<AsModule> Modules { get; set; } = new List<AsModule>();

        public override void Load()
        {
            Area(CPU_AREA, true);
            base.Load();
            Write(Area(CPU_AREA, false), Hex.Number(LabelAddress), TextWords(Label, false));
            Write(Area(0x0100, true), 0, TextWords(Label, false));
            moduleEnables = Hex.Bytes(ModuleEnables);
            byte[] tags = Hex.Bytes(Tags);
            tagArea = new List<byte> { (byte)(tags.Length >> 24), (byte)(tags.Length >> 16), (byte)(tags.Length >> 8), (byte)tags.Length };
            tagArea.AddRange(tags);
            Modules.ForEach(x => x.Load());
        }

        protected override byte[] Answer(Frame frame)
        {
            switch (frame.Function)
            {
                case 0x4229:
                    Log.Add("4229");
                    return frame.Put((ushort)Hex.Number(ModelCode), (ushort)Hex.Number(Firmware), (ushort)(Running ? 1 : 0), 0, ErrorLogAmount).PutLong(0).Answer();
                case 0x422A:
                    // The firmware version in BCD, after the two request bytes.
                    Log.Add("422A");
                    frame.Word();
                    return frame.PutBytes(frame.Rest()).PutLong(Hex.Number(Firmware) << 12).Answer();
                case 0x4201:
                {
                    Log.Add("4201");
                    uint address = frame.Long();
                    ushort bits = frame.Word();
                    byte[] stored = address == SM230 ? moduleEnables : new byte[0];
                    return frame.Put(bits).PutBytes(Enumerable.Range(0, (bits + 7) / 8).Select(i => i < stored.Length ? stored[i] : (byte)0)).Answer();
                }
                case 0x4203:
                {
                    Log.Add("4203");
                    uint address = frame.Long();
                    frame.Word();
                    ushort byteCount = frame.Word();
                    if (address == SM230)
                    {
                        moduleEnables = frame.Rest().Take(byteCount).ToArray();
                    }
                    return frame.Answer();
                }
                case 0x4211:
                {
                    Log.Add("4211");
                    frame.Word();
                    int begin = (int)frame.Long();
                    int length = frame.Word();
                    return frame.PutBytes(Enumerable.Range(begin, length).Select(i => i < tagArea.Count ? tagArea[i] : (byte)0)).Answer();
                }
                case 0x4212:
                    return ProgramWrite(frame);
                case 0x4252:
                case 0x4258:
                    return ReadTable(frame);
                case 0x4253:
                case 0x4254:
                    return ModuleArea(frame);
                case 0x4257:
                    return WriteTable(frame);
                default:
                    return base.Answer(frame);
            }
        }

        /// <summary>0x4212: tag area writes (type 0x0404), flash write (3) and its progress (2).</summary>
        private byte[] ProgramWrite(Frame frame)
        {
            Log.Add("4212");
            if (!IsAccessCode(frame.Word()))
            {
                return frame.Exception(ACCESS_CODE_INVALID);
            }
            ushort type = frame.Word();
            int begin = (int)frame.Long();
            if (type == 0x0404)
            {
                byte[] data = frame.Rest();
                while (tagArea.Count < begin + data.Length)
                {
                    tagArea.Add(0);
                }
                for (int i = 0; i < data.Length; i++)
                {
                    tagArea[begin + i] = data[i];
                }
            }
            else if (type == 0x0003)
            {
                restoreQuantity = 1;
            }
            return frame.Put(0, type == 0x0002 ? restoreQuantity : (ushort)0).Answer();
        }

        /// <summary>0x4252 (what a scan finds) and 0x4258 (the stored I/O table).</summary>
        private byte[] ReadTable(Frame frame)
        {
            ushort areaCode = frame.Word();
            Log.Add(frame.Function.ToString("X4") + "/" + areaCode.ToString("X4"));
            bool isScan = frame.Function == 0x4252;
            frame.Put(areaCode);
            switch (areaCode)
            {
                case 0x0000:
                    return frame.Put((ushort)Modules.Count).Answer();
                case 0x0001:
                {
                    frame.Word();
                    int slot = frame.Word();
                    int amount = frame.Word();
                    frame.Put((ushort)Hex.Number(PowerModuleId));
                    foreach (AsModule module in Modules.Skip(slot - 1).Take(amount))
                    {
                        frame.PutBytes(module.Record);
                        if (isScan)
                        {
                            frame.Put(module.Status, module.ErrorCode);
                        }
                    }
                    return frame.Answer();
                }
                case 0x0002:
                    return frame.Put((ushort)Hex.Number(IoConfigChecksum), IoConfigQuantity).Answer();
                case 0x0003:
                {
                    AsModule module = Module(frame);
                    return frame.Put((ushort)module.ConfigWords.Length, module.Checksum).Put(module.ConfigWords).Answer();
                }
                case 0x0004:
                case 0x0005:
                {
                    AsModule module = Module(frame);
                    int port = frame.Word();
                    if (port >= module.Ports.Count)
                    {
                        return frame.Exception(0x8583);
                    }
                    return frame.PutBytes(areaCode == 0x0004 ? module.Ports[port].Settings : Hex.Bytes(module.Ports[port].Device)).Answer();
                }
                case 0x0006:
                    return frame.PutLong(Hex.Number(IoTableCode)).Answer();
                case 0x0007:
                    return frame.Put((ushort)Hex.Number(ConfigurationWay)).Answer();
                default:
                    return frame.Exception(ILLEGAL_FUNCTION);
            }
        }

        /// <summary>0x4257: the I/O table and module settings that a download writes.</summary>
        private byte[] WriteTable(Frame frame)
        {
            ushort areaCode = frame.Word();
            Log.Add("4257/" + areaCode.ToString("X4"));
            frame.Put(areaCode);
            switch (areaCode)
            {
                case 0x0000:
                {
                    int amount = frame.Word();
                    while (Modules.Count < amount)
                    {
                        Modules.Add(new AsModule());
                        Modules[Modules.Count - 1].Load();
                    }
                    Modules.RemoveRange(amount, Modules.Count - amount);
                    return frame.Answer();
                }
                case 0x0001:
                {
                    frame.Word();
                    int slot = frame.Word();
                    PowerModuleId = frame.Word().ToString("X4");
                    int amount = frame.Word();
                    byte[] records = frame.Rest();
                    for (int i = 0; i < amount; i++)
                    {
                        Modules[slot - 1 + i].Record = records.Skip(i * AsModule.RECORD_LENGTH).Take(AsModule.RECORD_LENGTH).ToArray();
                    }
                    return frame.Answer();
                }
                case 0x0002:
                    IoConfigChecksum = frame.Word().ToString("X4");
                    IoConfigQuantity = frame.Word();
                    return frame.Answer();
                case 0x0003:
                {
                    AsModule module = Module(frame);
                    int length = frame.Word();
                    module.Checksum = frame.Word();
                    module.ConfigWords = Words(frame.Rest()).Take(length).ToArray();
                    return frame.Answer();
                }
                case 0x0004:
                {
                    AsModule module = Module(frame);
                    int port = frame.Word();
                    if (port >= module.Ports.Count)
                    {
                        return frame.Exception(0x8578);
                    }
                    module.Ports[port].Settings = frame.Rest();
                    return frame.Answer();
                }
                case 0x0006:
                    IoTableCode = frame.Long().ToString("X8");
                    return frame.Answer();
                case 0x0008:
                    return frame.Answer();
                case 0x0100:
                    return frame.Put(1).Answer();
                default:
                    return frame.Exception(ILLEGAL_FUNCTION);
            }
        }

        /// <summary>0x4253 and 0x4254: a module's own areas; writing the IO-Link scan command scans.</summary>
        private byte[] ModuleArea(Frame frame)
        {
            Log.Add(frame.Function.ToString("X4"));
            AsModule module = Module(frame);
            ushort areaCode = frame.Word();
            Dictionary<uint, ushort> area = module.Area(areaCode);
            uint begin = frame.Long();
            ushort count = frame.Word();
            if (frame.Function == 0x4254)
            {
                return frame.Put(areaCode, count).Put(Read(area, begin, count)).Answer();
            }
            Write(area, begin, Words(frame.Rest()).Take(count).ToArray());
            if (begin == AsModule.SCAN_COMMAND_ADDRESS)
            {
                module.Scan(area);
            }
            return frame.Answer();
        }

        private AsModule Module(Frame frame)
        {
            frame.Word();
            return Modules[frame.Word() - 1];
        }
    }
}
