/*
 * Pairs a summed count with the read-only list of purchased items; the count is its own property,
 * not computed here.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IPurchaseType
    {
        /// <summary>
        ///     加總個數
        /// </summary>
        uint Count { get; }

        /// <summary>
        ///     外購清單
        /// </summary>
        IReadOnlyList<IPurchaseItem> PurchaseItemList { get; }
    }
}
