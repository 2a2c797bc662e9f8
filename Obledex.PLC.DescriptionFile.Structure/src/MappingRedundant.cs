/*
 * Maps a redundant entry id to a module id.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class MappingRedundant : IMappingRedundant
    {
        public ushort Id { get; set; }
        public string ModuleId { get; set; }
    }
}
