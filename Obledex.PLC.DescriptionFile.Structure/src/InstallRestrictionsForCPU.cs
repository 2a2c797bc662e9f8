/*
 * Holds the right and left slot counts allowed for a CPU.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class InstallRestrictionsForCPU : IInstallRestrictionsForCPU
    {
        public long RSlotCount { get; set; }
        public long LSlotCount { get; set; }
    }
}
