/*
 * Locates a network element by node, rack, module, slot, port and protocol, and compares blocks by
 * all seven values.
 */
using System;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Where a network element sits: node, rack, module (slot), port and protocol.
    /// </summary>
    public class BuildingBlock
    {
        public Guid? NodeId { get; set; }
        public Guid RackId { get; set; }
        public Guid ModuleId { get; set; }
        public int? SlotIndex { get; set; }
        public int PortId { get; set; }
        public int? FunctionCardPhysicalPortId { get; set; }
        public ProtocolType Protocol { get; set; }

        /// <summary>
        /// Whether nothing is set.
        /// </summary>
        public bool AllDefault()
        {
            // A new instance has null nullables, empty Guids, zero ports and protocol value 0, so
            // setting PortId = 1 makes this false.
            return Equals(new BuildingBlock());
        }

        public override bool Equals(object obj)
        {
            return obj is BuildingBlock other && NodeId == other.NodeId && RackId == other.RackId && ModuleId == other.ModuleId &&
                   SlotIndex == other.SlotIndex && PortId == other.PortId &&
                   FunctionCardPhysicalPortId == other.FunctionCardPhysicalPortId && Protocol == other.Protocol;
        }

        public override int GetHashCode()
        {
            // Uses only three of the compared values, which keeps equal blocks hashing equal; a
            // null NodeId hashes like Guid.Empty.
            return (NodeId ?? Guid.Empty).GetHashCode() ^ ModuleId.GetHashCode() ^ PortId;
        }
    }
}
