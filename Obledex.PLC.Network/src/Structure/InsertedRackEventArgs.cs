using System;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// The <see cref="EventArgs"/> of the InsertedRack event: a rack moved from one index to another.
    /// </summary>
    public sealed class InsertedRackEventArgs : EventArgs
    {
        public Guid SrcRackId { get; set; }

        public int? SrcRackOrgainalIndex { get; set; }

        public int? SrcRackChangedIndex { get; set; }

        public Guid DstRackId { get; set; }
    }
}
