using System;
using System.Collections.Generic;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// Positions of a network's nodes in the network view, and a stack of drag-and-drop positions.
    /// </summary>
    public sealed class NodePositionKeeper
    {
        private readonly Dictionary<Guid, Coord> _positions = new Dictionary<Guid, Coord>();

        private readonly Stack<Coord> _dragAndDropPositions = new Stack<Coord>();

        public sealed class Coord
        {
            public Coord(float x, float y)
            {
                X = x;
                Y = y;
            }

            public float X { get; set; }

            public float Y { get; set; }
        }

        public bool HasNodePosition(Guid nodeId)
        {
            return _positions.ContainsKey(nodeId);
        }

        public void SetPosition(Guid nodeId, float x, float y)
        {
            _positions[nodeId] = new Coord(x, y);
        }

        /// <summary>
        /// A node without a position gets 0, 0.
        /// </summary>
        public void GetPosition(Guid nodeId, out float x, out float y)
        {
            _positions.TryGetValue(nodeId, out var c);
            x = c?.X ?? 0;
            y = c?.Y ?? 0;
        }

        public void RemovePosition(Guid nodeId)
        {
            _positions.Remove(nodeId);
        }

        public void PushDragAndDropPosition(Coord c)
        {
            _dragAndDropPositions.Push(c);
        }

        /// <summary>
        /// Null when nothing was pushed.
        /// </summary>
        public Coord PopDragAndDropPosition()
        {
            return _dragAndDropPositions.Count > 0 ? _dragAndDropPositions.Pop() : null;
        }
    }
}
