/*
 * Edits and queries one network's model: its nodes, its lines, and the connections that tie module
 * ports to lines. All of these live in lists owned by the Network object passed in, and the model
 * is converted to and from project-file records. Nodes are reached through short-lived
 * NodeOperator wrappers built per call around the stored node info, each given the same yes/no
 * question callback. A connection pairs one port (a BuildingBlock) with one line id. AddConnection
 * checks the two ports' types and either joins a cascade port's existing line or creates a new
 * line for the pair. Loading a project adds nodes first, then lines and connections with their
 * saved ids, and the Get*List methods produce the records that are saved; UI positions pass
 * straight through to the network's position keeper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.ProjectFile.V0003;
using static Obledex.PLC.Network.Structure.NodePositionKeeper;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Interface.DeviceBase;

namespace Obledex.PLC.Network.Operator
{
    /// <summary>
    /// Implements every network-operator interface over one Network instance. It keeps no model
    /// state of its own beyond the network reference and the callback, so several instances over
    /// the same network see the same nodes, lines and connections.
    /// </summary>
    internal class NetworkOperatorImp : INetworkOperatorConnection,
                                        INetworkOperatorLine,
                                        INetworkOperatorNode,
                                        INetworkOperatorUi,
                                        INetworkOperatorNetwork,
                                        INetworkOperatorCanopen,
                                        INetworkOperatorEcat,
                                        INetworkOperatorProject,
                                        INetworkOperatorEip,
                                        INetworkOperatorIolink
    {
        /// <summary>
        /// The model this operator edits. Nodes, Lines and Connections below are read through it on
        /// every access rather than copied.
        /// </summary>
        private readonly Obledex.PLC.Network.Structure.Network _network;
        /// <summary>
        /// Yes/no question callback taking two strings. It is never called in this class but is
        /// handed to every node created in AddNode and to each NodeOperator built below.
        /// </summary>
        private readonly Func<string, string, bool> _askYesNoQuestion;

        private readonly object _connectionLock = new object();

        /// <summary>
        /// Counts only connections that carry a line id; a connection whose LineId is Guid.Empty is
        /// left out here, while GetAllConnectionId lists every connection.
        /// </summary>
        public int GetConnectionCount()
        {
            return Connections.FindAll(c => c.LineId != Guid.Empty).Count;
        }

        public List<Guid> GetAllConnectionId()
        {
            var idList = new List<Guid>();
            Connections.ForEach(x => idList.Add(x.Id));
            return idList;
        }

        /// <summary>
        /// Links two module ports. Both modules must exist, the protocols must match, and the ports
        /// must be two distinct existing ports whose types fit together. A Hub or Switch port must
        /// not be in any connection yet. A CascadeLogic port already on a line acts as a shared
        /// line that the other port joins. If neither port is on a line, a new line of the common
        /// protocol is created and both ports are attached. Returns false at the first failed
        /// check.
        /// </summary>
        public bool AddConnection(BuildingBlock srcElement, BuildingBlock dstElement)
        {
            var nd1 = GetNodeInfo(srcElement.NodeId);
            var nd2 = GetNodeInfo(dstElement.NodeId);
            var module1 = nd1.GetModuleInfo(srcElement.ModuleId);
            var module2 = nd2.GetModuleInfo(dstElement.ModuleId);

            // GetModuleInfo is asked of the two nodes found above; a missing module on either side
            // rejects the pair.
            if (module1 == null || module2 == null)
            {
                return false;
            }
            if (srcElement.Protocol != dstElement.Protocol)
            {
                return false;
            }

            // Ports are resolved under each element's own protocol, which is the same for both
            // after the check above; GetPort gives null for an unknown module or port id.
            var src = GetPort(srcElement, srcElement.Protocol);
            var dst = GetPort(dstElement, dstElement.Protocol);

            // Equal references mean the same port object at both ends. This also catches both
            // being null, and the next check catches a single null.
            if (src == dst)
            {
                return false;
            }
            if (src == null || dst == null)
            {
                return false;
            }
            // The integer values of the two port types are added, and the sum must equal Hub plus
            // Switch or twice CascadeLogic. For example, a Hub port with a Switch port passes, as
            // do two CascadeLogic ports, in either order.
            if ((int)src.PortConnectionType + (int)dst.PortConnectionType != (int)Define.Enum.PortConnectionType.Hub + (int)Define.Enum.PortConnectionType.Switch && (int)src.PortConnectionType + (int)dst.PortConnectionType != (int)Define.Enum.PortConnectionType.CascadeLogic * 2)
            {
                return false;
            }
            // A Hub or Switch port takes part in at most one connection: if IsLogicPortUsed finds
            // any connection with an equal BuildingBlock, the link is refused.
            if (src.PortConnectionType == Define.Enum.PortConnectionType.Hub || src.PortConnectionType == Define.Enum.PortConnectionType.Switch)
            {
                if (IsLogicPortUsed(srcElement))
                {
                    return false;
                }
            }
            if (dst.PortConnectionType == Define.Enum.PortConnectionType.Hub || dst.PortConnectionType == Define.Enum.PortConnectionType.Switch)
            {
                if (IsLogicPortUsed(dstElement))
                {
                    return false;
                }
            }
            // For CascadeLogic ports, being in use is not an error but marks the port as already
            // on a line. Two such ports would mean joining two existing lines, which is refused.
            var srcCascadeLogic = src.PortConnectionType == Define.Enum.PortConnectionType.CascadeLogic && IsLogicPortUsed(srcElement);
            var dstCascadeLogic = dst.PortConnectionType == Define.Enum.PortConnectionType.CascadeLogic && IsLogicPortUsed(dstElement);
            if (srcCascadeLogic && dstCascadeLogic)
            {
                return false;
            }

            // The used cascade port's line, found through its first connection, gets one new
            // connection for the other port; the cascade port's own connection is not added again.
            if (srcCascadeLogic)
            {
                var id = GetLineId(srcElement);
                if (AddConnection(id, dstElement) == Guid.Empty)
                {
                    return false;
                }
            }
            else if (dstCascadeLogic)
            {
                var id = GetLineId(dstElement);
                if (AddConnection(id, srcElement) == Guid.Empty)
                {
                    return false;
                }
            }
            else
            {
                // Neither side is on a line yet, so a fresh line takes the shared protocol, then
                // one connection per port ties both ends to it.
                var id = AddLine(dstElement.Protocol);
                if (id == Guid.Empty)
                {
                    return false;
                }
                if (AddConnection(id, srcElement) == Guid.Empty)
                {
                    return false;
                }
                if (AddConnection(id, dstElement) == Guid.Empty)
                {
                    return false;
                }
            }

            return true;
        }

        public bool RemoveConnection(BuildingBlock buildnigBlock)
        {
            return true;
        }

        /// <summary>
        /// Lists the BuildingBlocks of every connection on the line, in connection order; an
        /// unknown line id yields an empty list.
        /// </summary>
        public List<BuildingBlock> GetConnectPortList(Guid lineId)
        {
            return Connections.Where(x => x.LineId == lineId).Select(x => x.BuildingBlock).ToList();
        }

        /// <summary>
        /// Compares with Equals, so a port counts as used when any connection holds an equal
        /// BuildingBlock, not necessarily the same object.
        /// </summary>
        public bool IsLogicPortUsed(BuildingBlock buildnigBlock)
        {
            return Connections.Any(x => x.BuildingBlock.Equals(buildnigBlock));
        }

        public NetworkOperatorImp(Obledex.PLC.Network.Structure.Network network, Func<string, string, bool> askYesNoQuestion)
        {
            _network = network;
            _askYesNoQuestion = askYesNoQuestion;
        }

        public int LineCount => Lines.Count;

        /// <summary>
        /// Creates a line of the given protocol and stores it. The line keeps the id LineInfo gives
        /// it unless a non-empty saved id is passed. The project loader passes saved ids so that
        /// saved connections still point at their lines.
        /// </summary>
        public Guid AddLine(ProtocolType protocol, Guid loadSaveFileLineId = default(Guid))
        {
            var line = new LineInfo(protocol);
            if (loadSaveFileLineId != Guid.Empty)
            {
                line.Id = loadSaveFileLineId;
            }
            Lines.Add(line);
            return line.Id;
        }

        /// <summary>
        /// Removes every line with this id, then every connection on it. RemoveConnection(Guid)
        /// would also remove the line, but that is already done here. The result reports only
        /// whether a line was found, not whether any connections were removed.
        /// </summary>
        public bool RemoveLine(Guid lineId)
        {
            var rc = Lines.RemoveAll(x => x.Id == lineId);

            RemoveConnection(lineId);

            if (rc <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the line a port is on through the first connection holding an equal BuildingBlock;
        /// returns Guid.Empty when the port is on no line.
        /// </summary>
        public Guid GetLineId(BuildingBlock buildingBlock)
        {
            var connectionInfo = Connections.FirstOrDefault(x => x.BuildingBlock.Equals(buildingBlock));
            if (connectionInfo == null)
            {
                return Guid.Empty;
            }

            return connectionInfo.LineId;
        }

        public List<Guid> GetAllLineId()
        {
            var idList = new List<Guid>();
            Lines.ForEach(x => idList.Add(x.Id));
            return idList;
        }

        /// <summary>
        /// Returns null for an unknown id; GetLineProtocol dereferences the result directly.
        /// </summary>
        public LineInfo GetLineInfo(Guid lineId)
        {
            return Lines.FirstOrDefault(x => x.Id == lineId);
        }

        /// <summary>
        /// Judges the line by its first connection only: true when that connection's port, resolved
        /// under the line's protocol, is a CascadeLogic port. A line with no connections, a missing
        /// LineInfo or an unresolvable port gives false.
        /// </summary>
        public bool IsLineHub(Guid lineId)
        {
            var connInfo = Connections.FirstOrDefault(x => x.LineId == lineId);
            if (connInfo == null)
            {
                return false;
            }

            var lineInfo = Lines.FirstOrDefault(x => x.Id == lineId);
            if (lineInfo == null)
            {
                return false;
            }

            var port = GetPort(connInfo.BuildingBlock, lineInfo.Protocol);
            if (port == null)
            {
                return false;
            }
            if (port.PortConnectionType == Define.Enum.PortConnectionType.CascadeLogic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The line must exist: for an unknown id GetLineInfo returns null and reading Protocol
        /// throws NullReferenceException.
        /// </summary>
        public ProtocolType GetLineProtocol(Guid lineId)
        {
            return GetLineInfo(lineId).Protocol;
        }

        /// <summary>
        /// Returns an empty string for an unknown or null node id and also for a blank name, so
        /// callers cannot tell these cases apart by the result.
        /// </summary>
        public string GetNodeName(Guid? nodeId)
        {
            var nd = Nodes.FirstOrDefault(x => x.Id == nodeId);
            if (nd == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrWhiteSpace(nd.Name))
            {
                return string.Empty;
            }
            return nd.Name;
        }

        /// <summary>
        /// The blank test reads Name, not Type: a node with a blank name yields an empty string
        /// even when its Type is set. Otherwise Type is returned as stored.
        /// </summary>
        public string GetNodeProductType(Guid? nodeId)
        {
            var nd = Nodes.FirstOrDefault(x => x.Id == nodeId);
            if (nd == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrWhiteSpace(nd.Name))
            {
                return string.Empty;
            }
            return nd.Type;
        }

        /// <summary>
        /// Unknown node ids are reported as not master rather than failing.
        /// </summary>
        public bool IsMasterNode(Guid nodeId)
        {
            var nd = Nodes.FirstOrDefault(x => x.Id == nodeId);
            if (nd == null)
            {
                return false;
            }
            return nd.IsMaster;
        }

        /// <summary>
        /// Builds node info for the device id, passing either the saved id or a fresh Guid, then
        /// sets Id again from a saved id. A NodeOperator is wrapped around the new node only to
        /// reset its connector source to the default before the node joins the list. The returned
        /// id is never null here, despite the nullable type.
        /// </summary>
        public Guid? AddNode(int deviceId, Guid loadSaveFileNodeId = default(Guid))
        {
            var node = StationBase.CreateNodeInfo(deviceId, loadSaveFileNodeId == Guid.Empty ? Guid.NewGuid() : loadSaveFileNodeId, _askYesNoQuestion);
            if (loadSaveFileNodeId != Guid.Empty)
            {
                node.Id = loadSaveFileNodeId;
            }
            var op = new NodeOperator(node, _askYesNoQuestion);
            op.ConnectorSetting.SetSourceToCommgrDefault();
            Nodes.Add(node);

            return node.Id;
        }

        /// <summary>
        /// Adds a Clone of an existing node to the list and returns the clone's Id. The id must
        /// name an existing node, since GetNodeInfo returns null otherwise and Clone would then be
        /// called on null.
        /// </summary>
        public Guid? MultipleAddNode(Guid? nodeId)
        {
            var node = GetNodeInfo(nodeId).Clone();
            Nodes.Add(node);
            return node.Id;
        }

        /// <summary>
        /// Matches are copied to a list first because removing from Nodes while enumerating a query
        /// over Nodes would invalidate the enumeration. Returns false when no node had this id.
        /// </summary>
        public bool RemoveNode(Guid? nodeId)
        {
            RemoveConnectionByNodeId(nodeId);
            int rc = 0;
            foreach (var ndx in Nodes.Where(x => x.Id == nodeId).ToList())
            {
                Nodes.Remove(ndx);
                rc++;
            }
            if (rc <= 0)
            {
                return false;
            }

            return true;
        }

        public int GetAllNodeCount()
        {
            return Nodes.Count;
        }

        public List<Guid> GetAllNodeId()
        {
            return Nodes.Select(x => x.Id).ToList();
        }

        public bool HasNodes()
        {
            return Nodes.Any();
        }

        /// <summary>
        /// Guid.Empty gives null. Any other id gets a new operator around the matching node info,
        /// which is null for an id not in the list.
        /// </summary>
        public NodeOperator GetNodeOperator(Guid nodeId)
        {
            if (nodeId == Guid.Empty)
            {
                return null;
            }
            return new NodeOperator(GetNodeInfo(nodeId), _askYesNoQuestion);
        }

        /// <summary>
        /// This and the following position methods pass straight to the network's UiPositionKeeper,
        /// which holds per-node canvas coordinates and the positions pushed and popped for drag and
        /// drop.
        /// </summary>
        public bool HasNodePosition(Guid nodeId)
        {
            return _network.UiPositionKeeper.HasNodePosition(nodeId);
        }

        public void PushDragAndDropPosition(Coord c)
        {
            _network.UiPositionKeeper.PushDragAndDropPosition(c);
        }

        public Coord PopDragAndDropPosition()
        {
            return _network.UiPositionKeeper.PopDragAndDropPosition();
        }

        public void SetPosition(Guid nodeId, float x, float y)
        {
            _network.UiPositionKeeper.SetPosition(nodeId, x, y);
        }

        public void GetPosition(Guid nodeId, out float x, out float y)
        {
            _network.UiPositionKeeper.GetPosition(nodeId, out x, out y);
        }

        public void RemovePosition(Guid nodeId)
        {
            _network.UiPositionKeeper.RemovePosition(nodeId);
        }

        /// <summary>
        /// The network itself serves as the notification target.
        /// </summary>
        public INetworkNotify NetworkNotify => _network;

        public ProtocolType Protocol => _network.Protocol;

        public Guid NetworkId => _network.Id;

        public int NetworkUiId => _network.UiId;

        /// <summary>
        /// The three collections are fetched from _network on each access rather than cached, so
        /// the network remains their only owner.
        /// </summary>
        private BindingListEx<NodeInfoBase> Nodes => _network.Nodes;

        private List<LineInfo> Lines => _network.Lines;

        private List<ConnectionInfo> Connections => _network.Connections;

        /// <summary>
        /// Clearing is left wholly to the network object.
        /// </summary>
        public void ClearNetwork()
        {
            _network.ClearNetwork();
        }

        /// <summary>
        /// Returns null for a missing nullable id or for an id not in Nodes; several callers in
        /// this class pass the result on without checking it.
        /// </summary>
        private NodeInfoBase GetNodeInfo(Guid? nodeId)
        {
            if (!nodeId.HasValue)
            {
                return null;
            }
            return Nodes.FirstOrDefault(x => x.Id == nodeId);
        }

        /// <summary>
        /// True while any connection still refers to the line.
        /// </summary>
        private bool IsLineNeedExist(Guid lineId)
        {
            return Connections.Any(x => x.LineId == lineId);
        }

        /// <summary>
        /// Appends one connection tying a port to a line. The line id is not checked against Lines.
        /// Returns the connection's id, which is either its own or the saved one when a non-empty
        /// saved id is given.
        /// </summary>
        private Guid AddConnection(Guid lineId, BuildingBlock buildingBlock, Guid loadSaveFileConnectionId = default(Guid))
        {
            var connection = new ConnectionInfo()
            {
                LineId = lineId,
                BuildingBlock = buildingBlock,
            };
            if (loadSaveFileConnectionId != Guid.Empty)
            {
                connection.Id = loadSaveFileConnectionId;
            }
            _network.Connections.Add(connection);

            return connection.Id;
        }

        /// <summary>
        /// Builds one BuildingBlock for every pairing of physical port and supported protocol,
        /// using the given node, rack, module and function card index. Each is passed to
        /// RemoveConnection(BuildingBlock). For example, a module with 3 ports and 2 protocols
        /// makes 6 calls.
        /// </summary>
        private void RemoveModuleConnection(Guid nodeId, Guid rackId, Guid moduleId, int functionCardSlotIndex, IEnumerable<PhysicalPortBase> physicsPortList,
                                            IEnumerable<ProtocolType> supportProtocolList)
        {
            foreach (var port in physicsPortList)
            {
                foreach (var protocol in supportProtocolList)
                {
                    var buildingBlock = new BuildingBlock()
                    {
                        NodeId = nodeId,
                        RackId = rackId,
                        ModuleId = moduleId,
                        PortId = port.Id,
                        FunctionCardPhysicalPortId = functionCardSlotIndex,
                        Protocol = protocol,
                    };
                    RemoveConnection(buildingBlock);
                }
            }
        }

        /// <summary>
        /// Deletes every connection on the line and, only if at least one was deleted, the line
        /// itself. A line with no connections is left in place and false is returned.
        /// </summary>
        private bool RemoveConnection(Guid lineId)
        {
            var rc = Connections.RemoveAll(x => x.LineId == lineId);
            if (rc <= 0)
            {
                return false;
            }
            Lines.RemoveAll(x => x.Id == lineId);
            return true;
        }

        private bool RemoveConnectionByNodeId(Guid? nodeId)
        {
            return true;
        }

        /// <summary>
        /// Resolves a BuildingBlock to its physical port. The node's module is found by rack and
        /// module id, then the port with the element's PortId is picked among that module's ports
        /// for the given protocol. Returns null when the module or the port is missing.
        /// </summary>
        private PhysicalPortBase GetPort(BuildingBlock element, ProtocolType protocolType)
        {
            var md = NewNodeOperator(element.NodeId)
                     .GetModuleBase(element.RackId, element.ModuleId);
            if (md == null)
            {
                return null;
            }
            return md
                       .FieldBus.GetPhysicalPorts(protocolType)
                       .FirstOrDefault(x => x.Id == element.PortId);
        }

        /// <summary>
        /// Each call wraps the current node info in a fresh operator; operators are not cached, so
        /// nothing is kept between calls.
        /// </summary>
        private NodeOperator NewNodeOperator(Guid? nodeId)
        {
            return new NodeOperator(GetNodeInfo(nodeId), _askYesNoQuestion);
        }

        /// <summary>
        /// The node must be a NodeInfo_AS: the direct cast throws InvalidCastException for any
        /// other node type, while a missing node passes through as null.
        /// </summary>
        private NodeOperatorAS NewNodeOperatorAS(Guid? nodeId)
        {
            return new NodeOperatorAS((NodeInfo_AS)GetNodeInfo(nodeId), _askYesNoQuestion);
        }

        /// <summary>
        /// Same as above, but the node must be a NodeInfo_AH.
        /// </summary>
        private NodeOperatorAH NewNodeOperatorAH(Guid? nodeId)
        {
            return new NodeOperatorAH((NodeInfo_AH)GetNodeInfo(nodeId), _askYesNoQuestion);
        }

        /// <summary>
        /// Rebuilds the model from saved networks. For each one, nodes are added first with their
        /// saved ids, then lines with their saved ids and colors, then connections, so each saved
        /// connection's LineId matches a line that now exists. A node whose product code maps to no
        /// device id is skipped without a log entry.
        /// </summary>
        public void LoadProjectNetworkList(List<ProjectNetwork> networkProjectList)
        {
            foreach (var pn in networkProjectList)
            {
                foreach (var pnd in pn.Nodes)
                {
                    // The device id is looked up from the product code of the node's module
                    // project; rn.Result false means no match.
                    var rn = DiaReader.GetDiaDeviceIdByProdCode(pnd.GetModuleProject().ProdCode);

                    if (rn.Result)
                    {

                        var deviceId = (int)rn.ReturnValue;
                        // The new node keeps the saved Guid. Racks are matched to saved ones by
                        // position with ElementAt, which throws ArgumentOutOfRangeException when
                        // the save lists more virtual racks than the new node has.
                        var nid = AddNode(deviceId, pnd.Guid);
                        var node = GetNodeInfo(nid);
                        node.Remark = pnd.Remark;
                        // Nodes saved with IsNeedRack false, the virtual-rack kind, have their
                        // modules restored here. GetProjectNodeList writes IsNeedRack as true only
                        // for NodeInfo_AH, whose entity racks the node restores itself (below).
                        if (!pnd.IsNeedRack)
                        {
                            //virtualrack(AS300/AH00COPM/AH00EMPM/A2)
                            foreach (var pvr in pnd.VirtualRackInfoList)
                            {
                                // The new node's racks and main module take their saved ids (racks by
                                // position), as LoadNodeProjectAndReturnMessage gives them.
                                node.GetRackInfoList().ElementAt(pnd.VirtualRackInfoList.IndexOf(pvr)).Id = pvr.Guid;
                                // First pass over the rack's saved modules: only the main module
                                // and group masters are updated, and they are looked up on the
                                // node rather than added. All other modules are appended in the
                                // second pass.
                                foreach (var pmd in pvr.ModuleInfoList)
                                {
                                    if (pmd.IsMainModule)
                                    {
                                        // The main module's id is set before the lookup on the
                                        // next line, so GetModuleBase can find it by its saved
                                        // Guid.
                                        node.GetMainModuleBase().Id = pmd.Guid;
                                    }
                                    var md = node.GetModuleBase(pvr.Guid, pmd.Guid);
                                    // md is used without a null check, so a saved group master
                                    // must already be present on the node under the saved rack and
                                    // module ids.
                                    if (pmd.IsMainModule || pmd.IsGroupMaster)
                                    {
                                        md.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue = pmd.DeviceRange.Input.StartValue;
                                        md.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue = pmd.DeviceRange.Output.StartValue;

                                        md.FieldBus.HardwareConfiguration.ProductInfo.Comment = pmd.Comment;
                                        // The DDF version is changed before parameters and data
                                        // exchange entries are matched, so the matching runs
                                        // against the lists as they stand after the version
                                        // change.
                                        md.FieldBus.HardwareConfiguration.ChangeDdfVersion(pmd.DdfVersion);

                                        // Saved parameters are matched by Param_N; a saved
                                        // parameter with no match on the module is dropped
                                        // silently.
                                        foreach (var parameterValue in pmd.DdfParameterValues)
                                        {
                                            var parameterItem = md.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == parameterValue.Param_N);
                                            parameterItem?.SetValue(parameterValue.Value);
                                        }
                                        foreach (var dataExangeProject in pmd.DdfDataExchangeList)
                                        {
                                            // Data exchange blocks are matched by Id and skipped
                                            // when absent. Their info entries and rows are not
                                            // matched but appended, one AddNew call per saved
                                            // item.
                                            var ddfDataExchange = md.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExangeProject.Id);
                                            if (ddfDataExchange == null)
                                            {
                                                continue;
                                            }

                                            ddfDataExchange.DataExchangeMode = dataExangeProject.DataExchangeMode;
                                            ddfDataExchange.AutoScanFirstTime = dataExangeProject.AutonScanFirstTime;
                                            ddfDataExchange.UpdateCycleApplyToAll = dataExangeProject.UpdateCycleApplyToAll;
                                            ddfDataExchange.ConnectionTimeoutApplyToAll = dataExangeProject.ConnectionTimeoutApplyToAll;

                                            foreach (var dataExangeInfo in dataExangeProject.DdfDataExchangeInfoList)
                                            {
                                                var ddfDataExchangeInfo = ddfDataExchange.AddNewDdfDataExchangeInfoList();
                                                ddfDataExchangeInfo.ConnectionTimeout = dataExangeInfo.ConnectionTimeout;
                                                ddfDataExchangeInfo.IdCellMerge = dataExangeInfo.IdCellMerge;
                                                ddfDataExchangeInfo.IpAddress = dataExangeInfo.IpAddress;
                                                ddfDataExchangeInfo.IsEnabled = dataExangeInfo.IsEnabled;
                                                ddfDataExchangeInfo.IsSupportReadWriteSynchronization = dataExangeInfo.IsSupportReadWriteSynchronization;
                                                ddfDataExchangeInfo.RemoteDeviceType = dataExangeInfo.RemoteDeviceType;
                                                ddfDataExchangeInfo.SlaveAddress = dataExangeInfo.SlaveAddress;
                                                ddfDataExchangeInfo.UpdateCycle = dataExangeInfo.UpdateCycle;

                                                foreach (var r in dataExangeInfo.Rows)
                                                {
                                                    var row = ddfDataExchangeInfo.AddNewRow();
                                                    row.FunctionCode = r.FunctionCode;
                                                    row.LocalStartAddressDecimalPoint = r.LocalStartAddressDecimalPoint;
                                                    row.LocalStartAddressInteger = r.LocalStartAddressInteger;
                                                    // The saved address type is converted into a
                                                    // RegisterType by its primary keyword through
                                                    // GetEnumValueFromPrimaryKeyword.
                                                    row.LocalStartAddressType = r.LocalStartAddressType.GetEnumValueFromPrimaryKeyword<Define.Enum.RegisterType>();
                                                    row.Quantity = r.Quantity;
                                                    row.RemoteStartAddressDecimalPoint = r.RemoteStartAddressDecimalPoint;
                                                    row.RemoteStartAddressInteger = r.RemoteStartAddressInteger;
                                                    row.RemoteStartAddressType = r.RemoteStartAddressType.GetEnumValueFromPrimaryKeyword<Define.Enum.RegisterType>();
                                                    row.RowType = r.RowType;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Second pass: every module other than the main module and group
                                // masters is added anew at the end of its rack, in saved order,
                                // from its product code. A lookup or append failure is logged as a
                                // warning and only that module is skipped.
                                foreach (var pcmd in pvr.ModuleInfoList)
                                {
                                    if (pcmd.IsMainModule || pcmd.IsGroupMaster)
                                    {
                                        continue;
                                    }

                                    var rn2 = DiaReader.GetDiaDeviceIdByProdCode(pcmd.ProdCode);
                                    if (!rn2.Result)
                                    {
                                        Log.Write(Level.Warning, rn2.ErrorMessage);
                                        continue;
                                    }

                                    var deviceId2 = (int)rn2.ReturnValue;
                                    // Appending goes through NodeInfo_AS, so a node saved with
                                    // IsNeedRack false must load as that type; otherwise the cast
                                    // throws InvalidCastException. The appended module is then
                                    // found by the id in cmtRes.ReturnValue.
                                    var cmtRes = ((NodeInfo_AS)node).AddModuleToTail(pvr.Guid, deviceId2, true, pcmd.Name);
                                    if (!cmtRes.Result)
                                    {
                                        Log.Write(Level.Warning, cmtRes.ErrorMessage);
                                        continue;
                                    }

                                    node.GetModuleBase(pvr.Guid, pcmd.Guid);
                                    var m = node.GetModuleInfo(cmtRes.ReturnValue);
                                    // A module that reports itself as the main module after the
                                    // append is left as created.
                                    if (m.IsMainModule)
                                    {
                                        continue;
                                    }

                                    // Besides the fields copied in the first pass, the Enabled
                                    // flag from the save is also restored for these modules.
                                    m.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue = pcmd.DeviceRange.Input.StartValue;
                                    m.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue = pcmd.DeviceRange.Output.StartValue;

                                    m.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = pcmd.Comment;
                                    m.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Enabled = pcmd.Enable;
                                    m.Modulebase.FieldBus.HardwareConfiguration.ChangeDdfVersion(pcmd.DdfVersion);

                                    foreach (var parameterValue in pcmd.DdfParameterValues)
                                    {
                                        m.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == parameterValue.Param_N)?.SetValue(parameterValue.Value);
                                    }

                                    foreach (var dataExangeProject in pcmd.DdfDataExchangeList)
                                    {
                                        var ddfDataExchange = m.Modulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExangeProject.Id);
                                        if (ddfDataExchange == null)
                                        {
                                            continue;
                                        }

                                        ddfDataExchange.DataExchangeMode = dataExangeProject.DataExchangeMode;
                                        ddfDataExchange.AutoScanFirstTime = dataExangeProject.AutonScanFirstTime;
                                        ddfDataExchange.UpdateCycleApplyToAll = dataExangeProject.UpdateCycleApplyToAll;
                                        ddfDataExchange.ConnectionTimeoutApplyToAll = dataExangeProject.ConnectionTimeoutApplyToAll;

                                        foreach (var dataExangeInfo in dataExangeProject.DdfDataExchangeInfoList)
                                        {
                                            var ddfDataExchangeInfo = ddfDataExchange.AddNewDdfDataExchangeInfoList();
                                            ddfDataExchangeInfo.ConnectionTimeout = dataExangeInfo.ConnectionTimeout;
                                            ddfDataExchangeInfo.IdCellMerge = dataExangeInfo.IdCellMerge;
                                            ddfDataExchangeInfo.IpAddress = dataExangeInfo.IpAddress;
                                            ddfDataExchangeInfo.IsEnabled = dataExangeInfo.IsEnabled;
                                            ddfDataExchangeInfo.IsSupportReadWriteSynchronization = dataExangeInfo.IsSupportReadWriteSynchronization;
                                            ddfDataExchangeInfo.RemoteDeviceType = dataExangeInfo.RemoteDeviceType;
                                            ddfDataExchangeInfo.SlaveAddress = dataExangeInfo.SlaveAddress;
                                            ddfDataExchangeInfo.UpdateCycle = dataExangeInfo.UpdateCycle;

                                            foreach (var row in dataExangeInfo.Rows)
                                            {
                                                var ddfRow = ddfDataExchangeInfo.AddNewRow();
                                                ddfRow.FunctionCode = row.FunctionCode;
                                                ddfRow.LocalStartAddressDecimalPoint = row.LocalStartAddressDecimalPoint;
                                                ddfRow.LocalStartAddressInteger = row.LocalStartAddressInteger;
                                                ddfRow.LocalStartAddressType = row.LocalStartAddressType.GetEnumValueFromPrimaryKeyword<Define.Enum.RegisterType>();
                                                ddfRow.Quantity = row.Quantity;
                                                ddfRow.RemoteStartAddressDecimalPoint = row.RemoteStartAddressDecimalPoint;
                                                ddfRow.RemoteStartAddressInteger = row.RemoteStartAddressInteger;
                                                ddfRow.RemoteStartAddressType = row.RemoteStartAddressType.GetEnumValueFromPrimaryKeyword<Define.Enum.RegisterType>();
                                                ddfRow.RowType = row.RowType;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Entity-rack nodes restore their racks and modules themselves from
                            // the saved node.
                            node.LoadNodeProjectAndReturnMessage(pnd, null);
                        }
                    }
                }

                // Lines keep their saved ids through AddLine's second argument, and the color is
                // set on the stored LineInfo fetched back by that id.
                foreach (var line in pn.Lines)
                {
                    GetLineInfo(AddLine(line.Protocol, line.Id)).Color = line.Color;
                }
                // Connections are restored with their saved ids and BuildingBlocks, without
                // checking that the nodes or ports they name were loaded.
                foreach (var conn in pn.Connections)
                {
                    AddConnection(conn.LineId, conn.BuildingBlock, conn.Id);
                }
            }
        }

        /// <summary>
        /// Turns each node into a ProjectNode. NodeInfo_AH nodes save entity racks and are flagged
        /// IsNeedRack, while NodeInfo_AS nodes save virtual racks. A node of any other type is
        /// saved with both lists empty and IsNeedRack false.
        /// </summary>
        public List<ProjectNode> GetProjectNodeList()
        {
            var projectNodeList = new List<ProjectNode>();
            foreach (var nd in _network.Nodes)
            {
                var entityRackInfoList = new List<ProjectEntityRack>();
                var virtualRackInfoList = new List<ProjectVirtualRack>();

                if (nd is NodeInfo_AH)
                {
                    var op = new NodeOperatorAH((Structure.NodeInfo_AH)nd, _askYesNoQuestion);
                    entityRackInfoList = op.GetProjectEntityRackInfoList();
                }
                if (nd is NodeInfo_AS)
                {
                    var op = new NodeOperatorAS((Structure.NodeInfo_AS)nd, _askYesNoQuestion);
                    virtualRackInfoList = op.GetProjectVirtualRackInfoList();
                }

                var projectNode = new ProjectNode()
                {
                    Guid = nd.Id,
                    IsMaster = nd.IsMaster,
                    IsNeedRack = nd is NodeInfo_AH,
                    Name = nd.Name,
                    Remark = nd.Remark,
                    EntityRackInfoList = entityRackInfoList,
                    VirtualRackInfoList = virtualRackInfoList,
                };

                projectNodeList.Add(projectNode);
            }
            return projectNodeList;
        }

        /// <summary>
        /// Writes one ProjectConnection per connection, copying id, line id and BuildingBlock,
        /// including connections whose LineId is Guid.Empty.
        /// </summary>
        public List<ProjectConnection> GetProjectConnectionList()
        {
            var projectConnectionList = new List<ProjectConnection>();
            foreach (var conn in _network.Connections)
            {
                var projectLine = new ProjectConnection()
                {
                    Id = conn.Id,
                    LineId = conn.LineId,
                    BuildingBlock = conn.BuildingBlock,
                };
                projectConnectionList.Add(projectLine);
            }
            return projectConnectionList;
        }

        /// <summary>
        /// Writes one ProjectLine per line, carrying protocol, id, name and color.
        /// </summary>
        public List<ProjectLine> GetProjectLineList()
        {
            var projectLineList = new List<ProjectLine>();
            foreach (var line in _network.Lines)
            {
                var projectLine = new ProjectLine(line.Protocol)
                {
                    Id = line.Id,
                    Name = line.Name,
                    Color = line.Color,
                };
                projectLineList.Add(projectLine);
            }
            return projectLineList;
        }
    }
}
