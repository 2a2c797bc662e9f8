/*
 * Keeps node positions by Guid and a single coordinate that is pushed and popped around drag and
 * drop.
 */
using System;

namespace Obledex.PLC.Network.Operator
{
    public interface INetworkOperatorUi
    {
        bool HasNodePosition(Guid nodeId);
        void PushDragAndDropPosition(Structure.NodePositionKeeper.Coord c);
        Structure.NodePositionKeeper.Coord PopDragAndDropPosition();

        void SetPosition(Guid nodeId, float x, float y);
        /// <summary>
        /// Returns the coordinates through two out parameters rather than as a Coord.
        /// </summary>
        void GetPosition(Guid nodeId, out float x, out float y);
        void RemovePosition(Guid nodeId);
    }
}
