using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved node: an AH node keeps entity racks (IsNeedRack), the others keep virtual racks.
    /// </summary>
    public class ProjectNode
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }

        public bool IsMaster { get; set; }

        public bool IsNeedRack { get; set; }

        public string Remark { get; set; }

        public RoughProductSeries HostDevice { get; set; }

        public List<ProjectEntityRack> EntityRackInfoList { get; set; } = new List<ProjectEntityRack>();

        public List<ProjectVirtualRack> VirtualRackInfoList { get; set; } = new List<ProjectVirtualRack>();

        /// <summary>
        /// The node's main module (the one its device id comes from), or null when none was saved.
        /// </summary>
        public ProjectModule GetModuleProject()
        {
            var modules = IsNeedRack
                ? EntityRackInfoList.SelectMany(r => r.SlotInfoList).Select(s => s.ModuleInfo).Where(m => m != null)
                : VirtualRackInfoList.SelectMany(r => r.ModuleInfoList);
            return modules.FirstOrDefault(m => m.IsMainModule);
        }
    }
}
