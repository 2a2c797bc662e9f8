using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One parameter entry. Value fields are strings because they may hold expressions.
    /// </summary>
    public interface IParameterInfo
    {
        /// <summary>
        ///     ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     類型，可透過運算式來表示，例：4/8
        /// </summary>
        string Type { get; }

        /// <summary>
        ///     大小，可透過運算式來表示，例：4/8
        /// </summary>
        string Size { get; }

        /// <summary>
        ///     欄位數，可透過運算式來表示，例：4/8
        /// </summary>
        string Field { get; }

        /// <summary>
        ///     最大值
        /// </summary>
        string Max { get; }

        /// <summary>
        ///     最小值
        /// </summary>
        string Min { get; }

        /// <summary>
        ///     預設值
        /// </summary>
        string Default { get; }

        /// <summary>
        ///     輔助說明
        /// </summary>
        string HlpLink { get; }

        /// <summary>
        ///     位址
        /// </summary>
        string Address { get; }

        /// <summary>
        ///     單位名稱
        /// </summary>
        string UnitName { get; }

        /// <summary>
        ///     參數屬性
        /// </summary>
        string ParamAttr { get; }

        /// <summary>
        ///     指令屬性
        /// </summary>
        string CmdAttr { get; }

        /// <summary>
        ///     欄位屬性
        /// </summary>
        string FieldAttr { get; }

        /// <summary>
        ///     組合參數
        /// </summary>
        List<IComboPar> ComboParList { get; }

        /// <summary>
        ///     檢查參數
        /// </summary>
        ICheckPar CheckPar { get; }

        /// <summary>
        ///     位元參數
        /// </summary>
        List<IBitPar> BitParList { get; }

        /// <summary>
        ///     位元組合參數
        /// </summary>
        IBitComboPar BitComboPar { get; }

        /// <summary>
        ///     最大值
        /// </summary>
        string RangeMax { get; }
    }
}
