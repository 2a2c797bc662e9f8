/*
 * Plain data holder pairing a name and description with a purchase list.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.Network.Structure
{
    public class PurchasingItem
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public IPurchaseList PurchaseList { get; set; }
    }
}
