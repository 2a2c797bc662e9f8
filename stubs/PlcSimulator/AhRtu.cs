// Stand-in for a device on the PLC's line (not rebuilt): an AH series remote I/O adapter (RTU).
namespace PlcSimulator
{
    /// <summary>
    /// An AH RTU at its slave id. Its settings are word areas (0x0B01 Ethernet basic, 0x0B02
    /// advanced, ...) that the EIP builder reads (0x4221) and writes (0x4222, under the access code
    /// of 0x4228) as a CPU's; its system data (0x4229) is its module id (ModelCode) as a long word.
    /// </summary>
    internal sealed class AhRtu : Cpu
    {
        protected override byte[] Answer(Frame frame)
        {
            if (frame.Function != 0x4229)
            {
                return base.Answer(frame);
            }
            Log.Add("4229");
            return frame.PutLong(Hex.Number(ModelCode)).Answer();
        }
    }
}
