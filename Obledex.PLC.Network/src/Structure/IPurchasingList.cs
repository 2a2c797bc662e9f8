/*
 * Declares one call that returns a list of purchasing items.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Network.Structure
{
    public interface IPurchasingList
    {
        List<PurchasingItem> GetPurchasingList();
    }
}
