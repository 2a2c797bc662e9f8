/*
 * Holds the machine codes for CPU, module, power, main rack and extension rack as strings.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class MachineCode : IMachineCode
    {
        public string CpuCode { get; set; }
        public string ModuleCode { get; set; }
        public string PowerCode { get; set; }
        public string MainRackCode { get; set; }
        public string ExtensionRackCode { get; set; }
    }
}
