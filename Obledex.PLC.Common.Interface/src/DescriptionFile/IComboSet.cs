/*
 * Pairs a set ID with a List of IItem; being a List, its contents can be changed through the
 * getter.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IComboSet
    {
        /// <summary>
        ///     參數集合ID
        /// </summary>
        ushort ComboSetId { get; }

        /// <summary>
        ///     項目集合
        /// </summary>
        List<IItem> Items { get; }
    }
}
