/*
 * Ties a parameter ID to its combination sets; each IComboSet in turn holds an ID and its item
 * list.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IBitComboPar
    {
        /// <summary>
        ///     參數ID
        /// </summary>
        ushort ParamId { get; }

        /// <summary>
        ///     取得組合集合列表
        /// </summary>
        IEnumerable<IComboSet> ComboSets { get; }
    }
}
