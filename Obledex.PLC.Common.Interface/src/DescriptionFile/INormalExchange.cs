/*
 * Holds the input and output lists of normal data exchange items. Each list is read-only to
 * readers, but both can be replaced through their setters.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface INormalExchange
    {
        /// <summary>
        ///     資料交換輸入集合
        /// </summary>
        IReadOnlyList<INormalExchangeItem> InputList { get; set; }

        /// <summary>
        ///     資料交換輸出集合
        /// </summary>
        IReadOnlyList<INormalExchangeItem> OutputList { get; set; }
    }
}
