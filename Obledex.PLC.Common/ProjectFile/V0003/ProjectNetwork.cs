using System.Collections.Generic;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved network of a station: its nodes, lines and connections.
    /// </summary>
    public class ProjectNetwork
    {
        public List<ProjectNode> Nodes { get; set; } = new List<ProjectNode>();

        public List<ProjectLine> Lines { get; set; } = new List<ProjectLine>();

        public List<ProjectConnection> Connections { get; set; } = new List<ProjectConnection>();
    }
}
