/*
 * Describes one module entry: module and device types, version info, a mapping support flag, name,
 * label and type names, a settable comment, and an Enabled nullable bool that allows an unset
 * state.
 */
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase.Module;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IProductInfo
    {
        DetailModuleType DetailModuleType { get; }
        DeviceType DeviceType { get; }
        ModuleVersionInfo ModuleVersionInfo { get; }
        bool SupportModuleParamMapping { get; }

        string Comment { get; set; }
        bool? Enabled { get; set; }
        string GetModuleLabelName();
        string GetModuleTypeName();
        string Name { get; }        
    }
}
