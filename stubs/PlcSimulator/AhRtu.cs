// Stand-in for a device on the PLC's line (not rebuilt): an AH series remote I/O adapter (RTU).
using System.Collections.Generic;
using System.Linq;

namespace PlcSimulator
{
    /// <summary>
    /// An AH RTU at its slave id. Its settings are word areas (0x0B01 Ethernet basic, 0x0B02
    /// advanced, ...) that the EIP builder reads (0x4221) and writes (0x4222, under the access code
    /// of 0x4228) as a CPU's; its system data (0x4229) is, as a CPU's, its module id (ModelCode), a firmware
    /// word 0 and a word 1 while Running. Its I/O table is the frames that 0x4257 writes (area 0: checksum,
    /// frame count, table code; area 1: frame index and its bytes; area 0x0100: the check, done) and
    /// 0x4258 reads back (area 0: checksum, code, frame count; area 1: the frame of an index).
    /// </summary>
    internal sealed class AhRtu : Cpu
    {
        private readonly List<byte[]> ioTable = new List<byte[]>();
        private ushort ioTableChecksum;
        private uint ioTableCode;

        protected override byte[] Answer(Frame frame)
        {
            switch (frame.Function)
            {
                case 0x4229:
                    Log.Add("4229");
                    return frame.Put((ushort)Hex.Number(ModelCode), 0, (ushort)(Running ? 1 : 0)).Answer();
                case 0x4257:
                {
                    ushort areaCode = frame.Word();
                    Log.Add("4257/" + areaCode.ToString("X4"));
                    frame.Put(areaCode);
                    if (areaCode == 0x0000)
                    {
                        ioTableChecksum = frame.Word();
                        ioTable.Clear();
                        ioTable.AddRange(Enumerable.Repeat(new byte[0], frame.Word()));
                        ioTableCode = frame.Long();
                    }
                    else if (areaCode == 0x0001)
                    {
                        ushort index = frame.Word();
                        frame.Long();
                        ioTable[index] = frame.Rest();
                    }
                    return (areaCode == 0x0100 ? frame.Put(1) : frame).Answer();
                }
                case 0x4258:
                {
                    ushort areaCode = frame.Word();
                    Log.Add("4258/" + areaCode.ToString("X4"));
                    frame.Put(areaCode);
                    if (areaCode == 0x0000)
                    {
                        return frame.Put(ioTableChecksum).PutLong(ioTableCode).Put((ushort)ioTable.Count).Answer();
                    }
                    ushort index = frame.Word();
                    return frame.Put(index, 0, 0).PutBytes(ioTable[index]).Answer();
                }
                default:
                    return base.Answer(frame);
            }
        }
    }
}
