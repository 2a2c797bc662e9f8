/*
 * Exposes a network's notifier, protocol, Guid and integer UI id, plus one call that clears the
 * network.
 */
using Obledex.PLC.Network.Structure;
using Obledex.PLC.ProjectFile.V0003;
using System;

namespace Obledex.PLC.Network.Operator
{
    public interface INetworkOperatorNetwork
    {
        INetworkNotify NetworkNotify { get; }
        ProtocolType Protocol { get; }
        Guid NetworkId { get; }
        int NetworkUiId { get; }
        void ClearNetwork();
    }
}
