/*
 * Declares line operations: adding a line for a protocol and id, removing it, finding a building
 * block's line, and reading a line's info, hub state and protocol.
 */
using System;
using System.Collections.Generic;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Operator {
    public interface INetworkOperatorLine {
        int LineCount { get; }
        Guid AddLine(ProtocolType protocol, Guid lineId);
        bool RemoveLine(Guid lineId);
        Guid GetLineId(BuildingBlock buildingBlock);
        List<Guid> GetAllLineId();
        LineInfo GetLineInfo(Guid lineId);
        bool IsLineHub(Guid lineId);
        ProtocolType GetLineProtocol(Guid lineId);
    }
}
