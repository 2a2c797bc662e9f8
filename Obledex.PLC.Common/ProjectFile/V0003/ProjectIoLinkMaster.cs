using System.Collections.Generic;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Saved IO-Link master of a module: the device on each of its ports.
    /// </summary>
    public class ProjectIoLinkMaster
    {
        public List<ProjectIoLinkDevice> IoLinkDevices { get; set; } = new List<ProjectIoLinkDevice>();
    }
}
