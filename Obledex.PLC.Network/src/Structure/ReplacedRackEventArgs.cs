using System;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// The <see cref="EventArgs"/> of the ReplacedRack event: the rack SrcRackId now stands as DstRackId.
    /// </summary>
    public sealed class ReplacedRackEventArgs : EventArgs
    {
        public Guid SrcRackId { get; set; }

        public Guid DstRackId { get; set; }
    }
}
