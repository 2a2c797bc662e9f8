/*
 * States where a module may be installed: rack support, allowed position and support group.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IInstallRestrictions
    {
        /// <summary>
        ///     可安裝Rack
        /// </summary>
        bool SupportRack { get; }

        /// <summary>
        ///     可安裝位置
        /// </summary>
        ModulePosition Position { get; }

        /// <summary>
        ///     支援群組
        /// </summary>
        ModuleSupportGroup SupportGroup { get; }

        /// <summary>
        /// A separate flag for RTU mode support, independent of the rack and position settings.
        /// </summary>
        bool SupportRTUMode { get; }
    }
}
