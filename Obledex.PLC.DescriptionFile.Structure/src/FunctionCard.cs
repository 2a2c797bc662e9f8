/*
 * Describes a function card by its number, module id and the slots it occupies.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class FunctionCard : IFunctionCard
    {
        public ushort CardNo { get; set; }
        public string ModuleID { get; set; }
        public ushort OccupySlotCount { get; set; }
    }
}
