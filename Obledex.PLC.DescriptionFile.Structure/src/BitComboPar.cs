/*
 * Ties a parameter id to its combo sets; ComboSets starts as an empty list, so it can be
 * enumerated before any set is assigned.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class BitComboPar : IBitComboPar
    {
        internal BitComboPar()
        {
            this.ComboSets = new List<IComboSet>();
        }
        public ushort ParamId { get; set; }
        public IEnumerable<IComboSet> ComboSets { get; set; }
    }
}
