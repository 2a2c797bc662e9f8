/*
 * Carries the data raised when racks, modules, networks, nodes and stations are added, removed,
 * swapped, redrawn or change port state. It also holds a ConnectionInfo record that ties a
 * connection to a line and a building block. Each type only holds data: whoever raises the event
 * fills it in, and handlers read it. All properties can be set after construction except the two
 * station ids, which the constructor fixes.
 */
using System;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Structure
{
    public sealed class RackPortStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Nullable, so handlers must cope with an event that names no rack.
        /// </summary>
        public Guid? RackId { get; set; }

        public bool IsMainPort { get; set; }

        public LowPortState PortState { get; set; }
    } //RackPortStateChangedEventArgs

    public sealed class AddedModuleEventArgs : EventArgs
    {
        public Guid RackId { get; set; }

        public Guid ModuleId { get; set; }
        
        public bool IsRedundantRack { get; set; }
    } //AddedModuleEventArgs

    public sealed class AddedNetworkEventArgs : EventArgs
    {
        /// <summary>
        /// 網路的唯一辨識碼。
        /// </summary>
        public Guid NetworkId { get; set; }

        /// <summary>
        /// UI上的辨識碼。
        /// </summary>
        public int NetworkUiId { get; set; }

        public Guid DisplayModuleId { get; set; }
    } //AddedNetworkEventArgs

    public sealed class AddedNodeEventArgs : EventArgs
    {
        public Guid NodeId { get; set; }
    } //AddedNodeEventArgs

    public sealed class ConnectionInfo
    {
        public ConnectionInfo()
        {
            // Each instance gets a fresh Guid, so separately created objects get distinct ids
            // unless a caller overwrites Id.
            Id = Guid.NewGuid();
            // new Guid() gives Guid.Empty, so LineId names no line until a caller assigns one.
            LineId = new Guid();
            BuildingBlock = null;
        } //ConnectionInfo

        public Guid Id { get; set; }

        public Guid LineId { get; set; }

        public BuildingBlock BuildingBlock { get; set; }
    } //ConnectionInfo

    public sealed class AddedStationEventArgs : EventArgs
    {
        public AddedStationEventArgs(int stationId)
        {
            StationId = stationId;
        } //AddedStationEventArgs

        /// <summary>
        /// Get-only: the id is fixed at construction and handlers cannot change it.
        /// </summary>
        public int StationId { get; }
    } //AddedStationEventArgs

    public sealed class RemovedNetworkEventArgs : EventArgs
    {
        public Guid NetworkId { get; set; }
    } //RemovedNetworkEventArgs

    public sealed class RemovedStationEventArgs : EventArgs
    {
        public RemovedStationEventArgs(Guid stationId)
        {
            StationId = stationId;
        } //RemovedStationEventArgs

        /// <summary>
        /// Unlike AddedStationEventArgs, which takes an int, this id is a Guid, so the two events
        /// cannot be matched by comparing ids directly.
        /// </summary>
        public Guid StationId { get; }
    } //RemovedStationEventArgs

    public sealed class RedrawGroupEventArgs : EventArgs
    {
        public int? NodeId { get; set; }
    } //RedrawGroupEventArgs

    public sealed class RedrawRackEventArgs : EventArgs
    {
        public Guid? RackId { get; set; }
    } //RedrawRackEventArgs

    public sealed class AddedRackEventArgs : EventArgs
    {
        /// <summary>
        /// 機架的唯一辨識碼。
        /// </summary>
        public Guid RackId { get; set; }

        /// <summary>
        /// 機架的位置索引。
        /// </summary>
        public int? RackIndex { get; set; }
    } //AddedRackEventArgs

    /// <summary>
    /// Holds both the source and the destination so a handler can update both racks from one event;
    /// either index may be null.
    /// </summary>
    public sealed class SwappedRackEventArgs : EventArgs
    {
        /// <summary>
        /// 來源機架的唯一辨識碼。
        /// </summary>
        public Guid SrcRackId { get; set; }

        /// <summary>
        /// 來源機架的位置索引。
        /// </summary>
        public int? SrcRackIndex { get; set; }

        /// <summary>
        /// 目標機架的唯一辨識碼。
        /// </summary>
        public Guid DstRackId { get; set; }

        /// <summary>
        /// 目標機架的位置索引。
        /// </summary>
        public int? DstRackIndex { get; set; }
    } //SwappedRackEventArgs

    public sealed class RemovedRackEventArgs : EventArgs
    {
        public Guid? RackId { get; set; }

        public int IsRedundantRack { get; set; }
    } //RemovedRackEventArgs
}
