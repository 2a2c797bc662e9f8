/*
 * Loads a list of project networks and returns the network's nodes, connections and lines as
 * project-file records.
 */
using Obledex.PLC.ProjectFile.V0003;
using System.Collections.Generic;

namespace Obledex.PLC.Network.Operator
{
    public interface INetworkOperatorProject
    {
        void LoadProjectNetworkList(List<ProjectNetwork> networkProjectList);
        List<ProjectNode> GetProjectNodeList();
        List<ProjectConnection> GetProjectConnectionList();
        List<ProjectLine> GetProjectLineList();
    }
}
