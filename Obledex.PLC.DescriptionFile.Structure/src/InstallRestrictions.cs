/*
 * Holds where a module may be installed: rack support, position, support group and RTU mode
 * support.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class InstallRestrictions : IInstallRestrictions
    {
        public bool SupportRack { get; set; }
        public ModulePosition Position { get; set; }
        public ModuleSupportGroup SupportGroup { get; set; }
        public bool SupportRTUMode { get; set; }
    }
}
