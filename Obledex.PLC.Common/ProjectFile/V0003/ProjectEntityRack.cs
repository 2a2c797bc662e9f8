using System;
using System.Collections.Generic;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved AH rack and the modules in its slots.
    /// </summary>
    public class ProjectEntityRack
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }

        public List<ProjectSlot> SlotInfoList { get; set; } = new List<ProjectSlot>();
    }
}
