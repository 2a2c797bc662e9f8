using System;
using Obledex.PLC.Network.DeviceBase;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// The <see cref="EventArgs"/> of the RedundantMode event: the node's redundancy was switched.
    /// </summary>
    public sealed class RedundantModeEventArgs : EventArgs
    {
        public Guid NodeId { get; set; }

        public Guid MasterRackId { get; set; }

        public Guid RedundantRackId { get; set; }

        public AhRedundantPacket RedundantPacket { get; set; }
    }
}
