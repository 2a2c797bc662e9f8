/*
 * Builds the nodes of the project tree. Each new node takes the next number from one counter
 * shared by all instances, and stores the station, network, node, rack, module and slot it stands
 * for. A node links to its parent only through ParentID.
 */
using System;
using System.Threading;

namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// One node of the project tree: its own ID, its parent's ID and the station, network, node, rack,
    /// module and slot it stands for.
    /// </summary>
    public class ProjectTreeCustomNode
    {
        /// <summary>
        /// Last ID handed out. It starts at 0, so the first node built gets ID 1.
        /// </summary>
        private static int _lastId;

        public ProjectTreeCustomNode(int parentId, string text, ProjectTreeNodeType type, Guid stationId,
                                     Guid networkId = default, int networkUiId = -1, Guid nodeId = default,
                                     Guid rackId = default, Guid moduleId = default, int slotIndex = -1,
                                     Guid masterNodeId = default)
        {
            // Interlocked keeps IDs distinct when nodes are built on several threads at once.
            ID = Interlocked.Increment(ref _lastId);
            ParentID = parentId;
            Text = text;
            Type = type;
            StationId = stationId;
            NetworkId = networkId;
            NetworkUiId = networkUiId;
            // If nodeId is left at Guid.Empty, the node takes masterNodeId as its NodeId; if both
            // are given, nodeId wins.
            NodeId = nodeId == default ? masterNodeId : nodeId;
            RackId = rackId;
            ModuleId = moduleId;
            SlotIndex = slotIndex;
        }

        public int ID { get; }

        public int ParentID { get; set; }

        public string Text { get; set; }

        public ProjectTreeNodeType Type { get; set; }

        public Guid StationId { get; set; }

        public Guid NetworkId { get; set; }

        public int NetworkUiId { get; set; }

        public Guid NodeId { get; set; }

        public Guid RackId { get; set; }

        public Guid ModuleId { get; set; }

        public int SlotIndex { get; set; }

        public void SetModuleId(Guid moduleId)
        {
            ModuleId = moduleId;
        }
    }
}
