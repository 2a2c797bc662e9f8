using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Define.Protocol.HWCONFIG
{
    /// <summary>
    /// Tables of what PLC codes stand for.
    /// </summary>
    public static partial class MappingTable
    {
        /// <summary>
        /// PLC simulators. A simulator reports 0xF0 in the high byte of its machine code and, in
        /// the low byte, the family (the high byte) of the CPU codes that it simulates.
        /// </summary>
        public static class Simulators
        {
            public static bool IsSimulator(ushort machineCode)
            {
                return (machineCode >> 8) == 0xF0;
            }

            /// <summary>The simulator of a CPU's family.</summary>
            public static Simulator GetCorrespondingSimulator(ushort cpuCode)
            {
                return (Simulator)(0xF000 | (cpuCode >> 8));
            }
        }
    }
}
