/*
 * Exposes read-only event handlers for nodes added to and removed from a network.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Network.DeviceBase;

namespace Obledex.PLC.Network.Structure
{
    public interface INetworkNotify
    {
        MyEventHandler<AddedNodeEventArgs> AddedNodeNotify { get; }
        MyEventHandler<RemovedNodeEventArgs> RemovedNodeNotify { get; }
    }

}
