/*
 * One process data object with its entries and a list of excluded indexes; DeviceInfo keeps these
 * in RxPdos or TxPdos.
 */
using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// An RxPdo or TxPdo element; Type tells which.
    /// </summary>
    [Serializable]
    public class PdoInfo
    {
        /// <summary>
        /// Type is set here, and both lists start empty, so entries and excludes can be added at
        /// once.
        /// </summary>
        public PdoInfo(PdoType type)
        {
            this.Type = type;
            this.Excludes = new List<uint>();
            this.PdoEntries = new List<PdoEntryInfo>();
        }

        public PdoType Type { get; set; }

        public uint Index { get; set; }

        public String Name { get; set; }

        public uint Sm { get; set; }

        public uint Fixed { get; set; }

        public List<uint> Excludes { get; set; }

        public List<PdoEntryInfo> PdoEntries { get; set; }
    }
}
