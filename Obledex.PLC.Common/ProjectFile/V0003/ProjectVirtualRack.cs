using System;
using System.Collections.Generic;
using System.Drawing;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved module chain of a node without a rack (AS), in its order.
    /// </summary>
    public class ProjectVirtualRack
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }

        public Point? Position { get; set; }

        public uint DeviveRangeStartAddressTypeX { get; set; }

        public uint DeviveRangeStartAddressTypeY { get; set; }

        public uint DeviveRangeStartAddressTypeD { get; set; }

        public List<ProjectModule> ModuleInfoList { get; set; } = new List<ProjectModule>();
    }
}
