/*
 * Defines event data for a removed node and a holder for handlers that report networks being added
 * or removed.
 */
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility.Extension;
using System;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Network.Structure
{
    public sealed class RemovedNodeEventArgs : EventArgs
    {
        public Guid? NodeId { get; set; }
    }

    /// <summary>
    /// Both handler properties have no initializer and start null, so callers must assign them
    /// before invoking.
    /// </summary>
    public class IStationNotify
    {
        public MyEventHandler<AddedNetworkEventArgs> AddedNetworkNotify { get; set; }

        public MyEventHandler<RemovedNetworkEventArgs> RemovedNetworkNotify { get; set; }

    }
}
