/*
 * Holds the relay, transistor and necessary-items purchase sections, each created as its own
 * Purchase so none starts null or shared.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class PurchaseList : IPurchaseList
    {
        public PurchaseList()
        {
            this.Relay = new Purchase();
            this.Transistor = new Purchase();
            this.NecessaryItems = new Purchase();
        }
        public IPurchase Relay { get; set; }
        public IPurchase Transistor { get; set; }
        public IPurchase NecessaryItems { get; set; }
    }
}
