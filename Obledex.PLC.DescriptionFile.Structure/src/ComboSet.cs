/*
 * Groups combo items under a set id; the constructor creates an empty, mutable Items list so items
 * can be added at once.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class ComboSet : IComboSet
    {
        internal ComboSet()
        {
            this.Items = new List<IItem>();
        }
        public ushort ComboSetId { get; set; }
        public List<IItem> Items { get; set; }
    }
}
