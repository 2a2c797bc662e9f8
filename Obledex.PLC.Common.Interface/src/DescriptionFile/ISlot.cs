using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// A slot that accepts the module types in TypeList.
    /// </summary>
    public interface ISlot
    {
        /// <summary>
        ///     ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     模組碼。
        ///     softwareModuleID="0x10010043"
        ///     softwareModuleIDType="Code"
        /// </summary>
        string ModuleId { get; }

        /// <summary>
        ///     取得模組類型清單
        ///     softwareModuleRange="Master DIDO AIAO CNT PLS"
        /// </summary>
        IEnumerable<DetailModuleType> TypeList { get; }
    }
}
