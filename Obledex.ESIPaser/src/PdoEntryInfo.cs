/*
 * One entry of a PdoInfo's PdoEntries: the object Index and Subindex it maps, and its BitLen.
 */
using System;

namespace Obledex.ESIPaser
{
    [Serializable]
    public class PdoEntryInfo
    {
        public uint Index { get; set; }

        public uint Subindex { get; set; }

        public uint BitLen { get; set; }

        public String Name { get; set; }

        public String Comment { get; set; }

        public String Datatype { get; set; }
    }
}
