/*
 * Describes one slot by id, module id and the module types it accepts; TypeList starts null.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class Slot : ISlot
    {
        public ushort Id { get; set; }
        public string ModuleId { get; set; }
        public IEnumerable<DetailModuleType> TypeList { get; set; }
    }
}
