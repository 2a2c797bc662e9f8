using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <summary>
    /// Holds a count and a list of purchase items. Count starts at 0 and is set on its own; nothing
    /// keeps it equal to the list length.
    /// </summary>
    internal sealed class PurchaseType : IPurchaseType
    {
        public PurchaseType()
        {
            this.Count = 0;
            this.PurchaseItemList = new List<IPurchaseItem>();
        }
        public uint Count { get; set; }

        public IReadOnlyList<IPurchaseItem> PurchaseItemList { get; set; }
    }
}
