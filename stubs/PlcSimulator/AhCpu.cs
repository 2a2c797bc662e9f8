// Stand-in for a PLC (a device, not rebuilt): an AH series CPU and the modules on its rack.
using System.Collections.Generic;
using System.Linq;

namespace PlcSimulator
{
    /// <summary>
    /// An AH CPU on one rack (BID 1). Its parameters are word areas; the label is stored in area
    /// 0x0100 after a word that gives its byte length, as UTF-16 or, when LabelAnsi is set, one
    /// byte a character. Slots lists every I/O slot of the rack, empty ones too. Ecat is its
    /// EtherCAT master (scan area and program transfers).
    /// </summary>
    internal sealed class AhCpu : Cpu
    {
        private const uint LABEL_AREA = 0x0100;

        public bool LabelAnsi { get; set; }

        public ushort RedundantMode { get; set; }

        public string DdfVersion { get; set; }

        /// <summary>Main and sub version of the co-processor (hex words).</summary>
        public string CoProcessor { get; set; }

        public ushort RackNo { get; set; } = 1;

        public string RackId { get; set; }

        public string PowerId { get; set; }

        public string IoTableChecksum { get; set; }

        public string IoTableCode { get; set; }

        public string IoConfigChecksum { get; set; }

        public ushort IoConfigQuantity { get; set; }

        public string MsToDChecksum { get; set; }

        public ushort MsToDQuantity { get; set; }

        public List<AhSlot> Slots { get; set; } = new List<AhSlot>();

        public EcatMaster Ecat { get; set; } = new EcatMaster();

        public override void Load()
        {
            base.Load();
            ushort[] label = TextWords(Label, LabelAnsi);
            Write(Area(LABEL_AREA, true), 0, new[] { (ushort)(label.Length * 2) }.Concat(label).ToArray());
            Slots.ForEach(x => x.Load());
        }

        protected override byte[] Answer(Frame frame)
        {
            switch (frame.Function)
            {
                case 0x4211:
                    Log.Add("4211");
                    return Ecat.Read(frame);
                case 0x4212:
                    Log.Add("4212");
                    return IsAccessCode(frame.Word()) ? Ecat.Write(frame) : frame.Exception(ACCESS_CODE_INVALID);
                case 0x4253:
                    Log.Add("4253");
                    return Ecat.WriteScan(frame);
                case 0x4229:
                    Log.Add("4229");
                    return frame.Put((ushort)Hex.Number(ModelCode), (ushort)Hex.Number(Firmware), (ushort)(Running ? 1 : 0), 0, RedundantMode, (ushort)Hex.Number(DdfVersion)).PutLong(0).Answer();
                case 0x4252:
                {
                    ushort request = frame.Word();
                    Log.Add("4252/" + request.ToString("X4"));
                    frame.Put(request, request, 1);
                    return request == 0 ? frame.Answer() : RackTable(frame).Answer();
                }
                case 0x4254:
                {
                    Log.Add("4254");
                    ushort bid = frame.Word();
                    ushort sid = frame.Word();
                    ushort request = frame.Word();
                    uint begin = frame.Long();
                    ushort count = frame.Word();
                    ushort[] words = bid == 1 && sid == 0 && request == 0x0001 ? Hex.Words(CoProcessor) : request == EcatMaster.SCAN_AREA ? Ecat.ReadScan(begin, count) : request == CONNECTION_STATUS ? ConnectionStatus(count) : new ushort[0];
                    return frame.Put(request, count).Put(Enumerable.Range(0, count).Select(i => i < words.Length ? words[i] : (ushort)0).ToArray()).Answer();
                }
                case 0x4255:
                    Log.Add("4255");
                    return RackTable(frame.Put(1, 1, 0)).Answer();
                case 0x4257:
                    return WriteTable(frame);
                case 0x4258:
                    return ReadTable(frame);
                default:
                    return base.Answer(frame);
            }
        }

        /// <summary>Rack number, rack id, power, then per slot BID, SID, module, version, state, error.</summary>
        private Frame RackTable(Frame frame)
        {
            frame.Put(RackNo, (ushort)Hex.Number(RackId), (ushort)Hex.Number(PowerId));
            foreach (AhSlot slot in Slots)
            {
                frame.PutBytes(new byte[] { 1, slot.Record[1], slot.Record[2], slot.Record[3], slot.Record[4], slot.Record[5] });
                frame.Put(slot.Status, slot.ErrorCode);
            }
            return frame;
        }

        /// <summary>0x4258: the stored I/O table, M-to-D table and module configurations.</summary>
        private byte[] ReadTable(Frame frame)
        {
            ushort areaCode = frame.Word();
            Log.Add("4258/" + areaCode.ToString("X4"));
            frame.Put(areaCode);
            switch (areaCode)
            {
                case 0x0000:
                    return frame.Put((ushort)Hex.Number(IoTableChecksum)).PutLong(Hex.Number(IoTableCode)).Put(1).Answer();
                case 0x0001:
                    frame.Word();
                    frame.Put(RackNo, (ushort)Hex.Number(RackId), (ushort)Hex.Number(PowerId));
                    Slots.ForEach(x => frame.PutBytes(x.Record));
                    return frame.Answer();
                case 0x0002:
                    return frame.Put((ushort)Hex.Number(IoConfigChecksum), IoConfigQuantity).Answer();
                case 0x0003:
                {
                    AhSlot slot = Slot(frame);
                    return frame.Put((ushort)slot.ConfigWords.Length, slot.Checksum).Put(slot.ConfigWords).Answer();
                }
                case 0x0004:
                    return frame.Put((ushort)Hex.Number(MsToDChecksum), MsToDQuantity).Answer();
                case 0x0005:
                {
                    AhSlot slot = Slots.Where(x => x.Pairs.Length > 0).ElementAt(frame.Word());
                    return frame.Put(1, slot.Record[1], (ushort)(slot.Pairs.Length / 8)).PutBytes(slot.Pairs).Answer();
                }
                default:
                    return frame.Exception(ILLEGAL_FUNCTION);
            }
        }

        /// <summary>0x4257: the I/O table, module configurations and M-to-D table that a download writes.</summary>
        private byte[] WriteTable(Frame frame)
        {
            ushort areaCode = frame.Word();
            Log.Add("4257/" + areaCode.ToString("X4"));
            frame.Put(areaCode);
            switch (areaCode)
            {
                case 0x0000:
                    IoTableChecksum = frame.Word().ToString("X4");
                    frame.Word();
                    IoTableCode = frame.Long().ToString("X8");
                    return frame.Answer();
                case 0x0001:
                {
                    RackNo = frame.Word();
                    RackId = frame.Word().ToString("X4");
                    PowerId = frame.Word().ToString("X4");
                    byte[] records = frame.Rest();
                    for (int i = 0; i * AhSlot.RECORD_LENGTH < records.Length; i++)
                    {
                        if (i == Slots.Count)
                        {
                            Slots.Add(new AhSlot());
                            Slots[i].Load();
                        }
                        Slots[i].Record = records.Skip(i * AhSlot.RECORD_LENGTH).Take(AhSlot.RECORD_LENGTH).ToArray();
                    }
                    return frame.Answer();
                }
                case 0x0002:
                    IoConfigChecksum = frame.Word().ToString("X4");
                    IoConfigQuantity = frame.Word();
                    return frame.Answer();
                case 0x0003:
                {
                    AhSlot slot = Slot(frame);
                    int length = frame.Word();
                    slot.Checksum = frame.Word();
                    slot.ConfigWords = Words(frame.Rest()).Take(length).ToArray();
                    return frame.Answer();
                }
                case 0x0004:
                    MsToDChecksum = frame.Word().ToString("X4");
                    MsToDQuantity = frame.Word();
                    Slots.ForEach(x => x.Pairs = new byte[0]);
                    return frame.Answer();
                case 0x0005:
                {
                    AhSlot slot = Slot(frame);
                    int amount = frame.Word();
                    slot.Pairs = frame.Rest().Take(amount * 8).ToArray();
                    return frame.Answer();
                }
                case 0x0100:
                    return frame.Put(1).Answer();
                default:
                    return frame.Exception(ILLEGAL_FUNCTION);
            }
        }

        private AhSlot Slot(Frame frame)
        {
            frame.Word();
            return Slots[frame.Word() - 1];
        }
    }
}
