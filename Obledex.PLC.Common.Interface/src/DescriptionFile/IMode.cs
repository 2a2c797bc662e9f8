using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One operating mode of a module: its ports, protocols, menus, ranges and exchange items.
    /// </summary>
    public interface IMode
    {
        /// <summary>
        ///     模式選項
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     模式
        /// </summary>
        ModuleMode ModuleMode { get; }

        /// <summary>
        ///     群組屬性
        /// </summary>
        string GroupAttribute { get; }

        /// <summary>
        ///     取得物理連接埠列表
        /// </summary>
        IReadOnlyList<IPhysicalPort> PhysicalPortList { get; }

        /// <summary>
        ///     取得配置資訊列表
        /// </summary>
        IReadOnlyList<ProtocolType> ProtocolTypeList { get; }

        /// <summary>
        ///     取得資料交換菜單列表
        /// </summary>
        IReadOnlyList<IDataExchangeMenu> DataExchangeMenuList { get; }

        /// <summary>
        ///     取得參數菜單列表
        /// </summary>
        IReadOnlyList<IParamMenu> ParamMenuList { get; }

        /// <summary>
        ///     取得裝置範圍
        /// </summary>
        IDeviceRange DeviceRange { get; }

        /// <summary>
        ///     取得常規輸入列表
        /// </summary>
        IReadOnlyList<INormalExchangeItem> NormalExchangeIuputList { get; }

        /// <summary>
        ///     取得常規輸出列表
        /// </summary>
        IReadOnlyList<INormalExchangeItem> NormalExchangeOutputList { get; }

        /// <summary>
        ///     取得裝置狀態
        /// </summary>
        IEnumerable<IDeviceStatus> DeviceStatusList { get; }
        /// <summary>
        /// Group attributes as a list, alongside the single GroupAttribute.
        /// </summary>
        IReadOnlyList<string> GroupAttributeList { get; }
    }
}
