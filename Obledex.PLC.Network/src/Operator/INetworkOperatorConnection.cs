/*
 * Declares the connection operations of a network operator: counting and listing connections,
 * joining a source and a destination building block, removing one, and querying ports.
 */
using System;
using System.Collections.Generic;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Operator {
    public interface INetworkOperatorConnection {
        int GetConnectionCount();
        List<Guid> GetAllConnectionId();
        bool AddConnection(BuildingBlock srcElement, BuildingBlock dstElement);
        bool RemoveConnection(BuildingBlock buildnigBlock);
        List<BuildingBlock> GetConnectPortList(Guid lineId);
        bool IsLogicPortUsed(BuildingBlock buildnigBlock);
    }
}
