/*
 * One purchase section; the constructor sets IsEdit to false and gives Cable and Board each its
 * own empty PurchaseType.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class Purchase : IPurchase
    {
        public Purchase()
        {
            this.IsEdit = false;
            this.Cable = new PurchaseType();
            this.Board = new PurchaseType();
        }
        public bool IsEdit { get; set; }

        public IPurchaseType Cable { get; set; }

        public IPurchaseType Board { get; set; }
    }
}
