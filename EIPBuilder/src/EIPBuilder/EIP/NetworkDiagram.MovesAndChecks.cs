/*
 * Turns mouse gestures on the Syncfusion diagram into changes of the project model held by
 * Operator, and checks that model for wiring errors. InitForm configures the diagram. For an
 * EtherCAT project with no master node, it first creates a master wired to a new line through its
 * CPU module. The drag handlers read station, module, side, slot, port and network ids from each
 * diagram node's PropertyBag. They compare the mouse location with the network groups in
 * _networkMap and the dashed placeholders in _dashNetwork, then add, move or remove connections
 * through Operator and keep the main form's data exchange lines in step. CheckAllConnections marks
 * duplicated port addresses, CheckAllStations runs CheckModuleConnectedSameNetwork on every
 * module, and each returns false when something fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using EIPBuilder.Callback;
using EIPBuilder.MessageWindow;
using EIPBuilder.Rtu;
using Resource.Resx;
using ECATBuilder;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// Network Diagram
    /// </summary>
    public partial class NetworkDiagram : XtraForm, NetworkNode.INetwork_Observer
    {
        #region Function

        /// <summary>
        /// Configures the diagram view and, for EtherCAT projects, creates a master node only when
        /// no node in Operator reports IsMaster. A project that already has a master gets nothing
        /// added. Event handlers are attached after the model changes, and the view is repainted
        /// last.
        /// </summary>
        private void InitForm()
        {
            diagram1.AutoScrolling = ScrollBars.Both;
            ControlBox = false;

            #region EtherCAT
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                mainForm.EnabledProjectUpDownloader(true);

                // The scan stops at the first node flagged as master, since one is enough to skip
                // the creation below.
                bool hasMaster = false;
                foreach (int id in Operator.GetAllNodeId())
                {
                    NodeInfo n = Operator.GetNode(id);
                    if (n.IsMaster)
                    {
                        hasMaster = true;
                        break;
                    }
                }
                // Auto add a EtherCAT Master.
                if (!hasMaster)
                {
                    // AddNode returns the new id, and every setter below addresses the node
                    // through it. AddNodeEnd is called only after the name, master flag, base
                    // info, CPU module name, port count and image path are set.
                    int newNodeId = Operator.AddNode();
                    NodeInfo newNode = Operator.GetNode(newNodeId);
                    Operator.SetNodeName(newNodeId, "Master");
                    Operator.SetNodeMaster(newNodeId, true);
                    Operator.SetNodeBaseInfo(newNodeId, null);

                    // The CPU module is named after the master read from the hardware
                    // configuration and given one port. Its image path is the project path joined
                    // to a fixed relative path with backslashes.
                    string masterName = EcatUtility.GetEcatMasterNameFromHwconfig();
                    Operator.SetCpuModuleName(newNodeId, masterName);
                    Operator.SetCpuModulePortNum(newNodeId, 1);
                    Operator.SetCpuModuleDescFilePath(newNodeId, ProjectInfo.EcatProjectPath + "\\ENIBuilder\\EtherCATImage\\10EMC.png");
                    Operator.AddNodeEnd(newNodeId);

                    // The master's CPU module is wired to a fresh line at port 0, left side
                    // (isRight false), with slot index -1. This is the same side and slot
                    // CheckAllStations uses for CPU modules.
                    int newNetworkId = Operator.AddLine();
                    Operator.AddConnection(newNetworkId, newNodeId, ModuleType.CPU, 0, false, -1);

                    // The bottom tab opens only when a network form is attached. newNode.NodeBase
                    // must be a NodeECAT here or the cast throws.
                    if (nwForm != null)
                        nwForm.ShowBottomTab_Ecat((NodeECAT)newNode.NodeBase, "", true, "0"); 
                }
            }            
            #endregion

            diagram1.Controller.Guides.Enable = false;
            diagram1.DefaultContextMenuEnabled = false;
            diagram1.HScroll = true;
            diagram1.VScroll = true;
            diagram1.View.CustomHandleRenderer = new CustomHandleRenderer();
            // In filter mode the view and model backgrounds turn light gray and drops are refused,
            // so nothing can be dragged onto the diagram; otherwise the view is white.
            if (isFilter)
            {
                diagram1.View.BackgroundColor = Color.LightGray;
                diagram1.Model.BackgroundStyle.Color = Color.LightGray;
                diagram1.AllowDrop = false;
            }
            else
            {
                diagram1.View.BackgroundColor = Color.White;
            }
            
            diagram1.View.Grid.Visible = false;
            diagram1.Model.LineStyle.LineWidth = 0f;
            // Hover events come from the view's EventSink, while collection and pin point changes
            // come from the model's EventSink.
            diagram1.EventSink.NodeMouseEnter += new NodeMouseEventHandler(EventSink_NodeMouseEnter);
            diagram1.EventSink.NodeMouseLeave += new NodeMouseEventHandler(EventSink_NodeMouseLeave);
            diagram1.Model.EventSink.NodeCollectionChanging += new CollectionExEventHandler(EventSink_NodeCollectionChanging);
            diagram1.Model.EventSink.PinPointChanged += new PinPointChangedEventHandler(EventSink_PinPointChanged);
            Repaint_View();
        }

        /// <summary>
        /// Handle move station's event.
        /// </summary>
        /// <param name="moveStation">move</param>
        private void HandleMoveStation(Syncfusion.Windows.Forms.Diagram.Node moveStation)
        {
            // Finds where a dragged station now belongs in Operator's node order. shiftPos counts
            // every id visited, so it is an index in GetAllNodeId order. Only draggable stations
            // present in _stationMap with the same IsMaster flag as the moved one are compared.
            // isSort stays true until the moved station itself is reached: stations before it are
            // compared by pin X, stations after it by pin X plus width.
            bool isSort = true;
            bool isShiftLeft = false;
            int shiftPos = -1;
            int moveNodeID = Convert.ToInt32(moveStation.PropertyBag[STATION_ID]);
            NodeInfo n = Operator.GetNode(moveNodeID);

            foreach (int nodeId in Operator.GetAllNodeId())
            {
                ++shiftPos;
                // Ids missing from _stationMap still advance shiftPos, keeping it aligned with
                // Operator's ordering.
                if (_stationMap.ContainsKey(nodeId))
                {
                    Syncfusion.Windows.Forms.Diagram.Node station = _stationMap[nodeId];
                    NodeInfo tmpNode = Operator.GetNode(nodeId);
                    // Requiring the same IsMaster flag keeps the master and the other stations
                    // from being compared with each other.
                    if (tmpNode.IsDrag && n.IsMaster == tmpNode.IsMaster) // Not include EC Master          
                    {
                        if (moveStation.Name == station.Name)
                        {
                            isSort = false;
                        }
                        else
                        {
                            if (isSort)
                            {
                                // Moved left: the first earlier station whose pin X exceeds the
                                // moved one's gives up its index. Example: order A, B, C with C
                                // dragged so its pin X is above A's but below B's. A fails the
                                // test, B passes, shiftPos is 1, so MoveNode(C, 1).
                                if (moveStation.PinPoint.X < station.PinPoint.X)
                                {
                                    isShiftLeft = true;
                                    break;
                                }
                            }
                            else
                            {
                                // Moved right: each later station the moved one now extends past
                                // sets the flag, and the scan continues. The first station it ends
                                // before stops the scan, and shiftPos steps back to sit just
                                // before it. Example: order A, B, C with A dragged past B's end
                                // but short of C's gives shiftPos 2 - 1 = 1, so MoveNode(A, 1).
                                // Equal ends change nothing.
                                if (moveStation.PinPoint.X + moveStation.Size.Width > station.PinPoint.X + station.Size.Width)
                                {
                                    isShiftLeft = true;
                                }
                                else if (moveStation.PinPoint.X + moveStation.Size.Width < station.PinPoint.X + station.Size.Width)
                                {
                                    --shiftPos;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // If no station was overtaken, nothing moves. If the scan passed stations and reached
            // the end without a break, shiftPos is the last index and the station goes last. After
            // a move, the project is marked changed and the diagram of every NWDE form is
            // refreshed.
            if (isShiftLeft)
            {
                ProjectInfo.IsOperated = true;
                Operator.MoveNode(Convert.ToInt32(moveStation.PropertyBag[STATION_ID]), shiftPos);
                foreach (NWDEForm item in mainForm.GetAllNWDEForm())
                {
                    item.GetNetworkDiagram().Refresh_View(true, true, true);
                }
            }
        }

        /// <summary>
        /// Handle New Connection.
        /// </summary>
        /// <param name="connection">New connection.</param>
        private void HandleNewConnection(Syncfusion.Windows.Forms.Diagram.Node connection)
        {
            // Turns a line drawn from a port into a connection, handling only nodes named with the
            // Line prefix. selectPort must have been set when the drag began; without it the
            // method returns and the drawn line is left alone. Otherwise the drawn line is deleted
            // first. The drop point then decides: on an existing network line the port joins it,
            // on a dashed placeholder a new line is created for it, and anywhere else nothing is
            // added.
            PointF posMouse = diagram1.Controller.MouseLocation;
            if (connection.Name.StartsWith("Line"))
            {
                if (selectPort == null)
                    return;

                // Get station add connection.
                Syncfusion.Windows.Forms.Diagram.Node stationNode = selectPort.Parent as Syncfusion.Windows.Forms.Diagram.Node;
                // The line's tail end, converted into the station's coordinates, must fall inside
                // the selected port. Otherwise the gesture ends after the drawn line is removed
                // and selectPort is cleared.
                PointF portPos = stationNode.ConvertToNodeCoordinates((connection as Line).TailEndPoint.Location);
                int stationId = Convert.ToInt32(selectPort.PropertyBag[STATION_ID]);
                ModuleType moduleType = (ModuleType)selectPort.PropertyBag[MODULE_TYPE];
                int slotIdx = Convert.ToInt32(selectPort.PropertyBag[SLOT_IDX]);
                int portIdx = Convert.ToInt32(selectPort.PropertyBag[PORT_IDX]);
                bool isRight = Convert.ToBoolean(selectPort.PropertyBag[IS_RIGHT_MODULE]);
                ProjectInfo.IsOperated = true;
                // isRemove is raised before every DelNodeForDiagram call in this file.
                isRemove = true;
                DelNodeForDiagram(connection);
                if (!selectPort.ContainsPoint(portPos))
                {
                    selectPort = null;
                    return;
                }

                foreach (int lineID in Operator.GetAllLineId())
                {
                    // The line (connection) should not be connected with same module(of same station) twice.(Exclude CPU Module)
                    if (_networkMap.ContainsKey(lineID))
                    {
                        Syncfusion.Windows.Forms.Diagram.Group connectionHLine = _networkMap[lineID] as Syncfusion.Windows.Forms.Diagram.Group;
                        if (connectionHLine.Name.StartsWith("Network"))
                        {
                            // Add connection.
                            PointF pos = connectionHLine.ConvertToNodeCoordinates(posMouse);
                            // The mouse location is converted into the group's coordinates before
                            // its networkLine child is hit-tested.
                            Syncfusion.Windows.Forms.Diagram.Node hLine = connectionHLine.Nodes.FindNodeByName("networkLine");
                            if (hLine.ContainsPoint(pos))
                            {
                                hLine.ShadowStyle.Visible = false;
                                List<ConnectionInfo> connections = Operator.GetAllConnectionFromLine(lineID);
                                if (moduleType == ModuleType.CPU)
                                {
                                    connections = connections.FindAll(c => c.NodeId == stationId && c.ModuleType == moduleType);
                                }
                                else
                                {
                                    connections = connections.FindAll(c => c.NodeId == stationId && c.ModuleType == moduleType
                                        && c.IsRightModule == isRight && c.SlotIdx == slotIdx);
                                }
                                // A duplicate only shows a warning and adds nothing; the
                                // selections are still cleared below.
                                if (connections.Count > 0)
                                {
                                    string msg = MultiLanguage.GetString("NWForm", "PORT_CONNECT_SAME_NETWORK");
                                    string title = MultiLanguage.GetString("Common", "WARNING");
                                    XtraMessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                                else
                                {
                                    // The new connection is read back from Operator by its
                                    // station, module, port, side and slot key, then passed with
                                    // its module to the main form for data exchange.
                                    Operator.AddConnection(lineID, stationId, moduleType, portIdx, isRight, slotIdx);
                                    ConnectionInfo newAddConn = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    ModuleInfo module = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                                    mainForm.AddLineForDataExchange(newAddConn, module);
                                }

                                selectStation = null;
                                selectPort = null;

                                return;
                            }
                        }
                    }
                }

                // Add connection and add a new network.
                foreach (Syncfusion.Windows.Forms.Diagram.Node network in _dashNetwork)
                {
                    // No existing network was hit, so a dashed placeholder under the mouse creates
                    // a new line; its dash style and shadow are reset first.
                    if (network.ContainsPoint(posMouse))
                    {
                        network.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        network.ShadowStyle.Visible = false;
                        
                        int newNetworkID = Operator.AddLine();
                        // y is DEFAULT_MIDDLE_NETWORK_Y plus one NETWORK_GAP per line, counted
                        // after AddLine so the new line is included. bottomStationY only grows,
                        // keeping STATION_AND_NETWORK_GAP below y. Example: base 100, gap 50,
                        // margin 30 and 2 lines give y = 200, so bottomStationY becomes at least
                        // 230.
                        float y = DEFAULT_MIDDLE_NETWORK_Y + Operator.GetLineCount() * NETWORK_GAP;
                        if (y + STATION_AND_NETWORK_GAP > this.bottomStationY)
                        {
                            this.bottomStationY = y + STATION_AND_NETWORK_GAP;
                        }

                        Operator.AddConnection(newNetworkID, stationId, moduleType, portIdx, isRight, slotIdx);
                        ConnectionInfo newAddConn = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        ModuleInfo module = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                        mainForm.AddLineForDataExchange(newAddConn, module);

                        selectStation = null;
                        selectPort = null;

                        return;
                    }
                }
                // Dropped on neither a network nor a placeholder: no connection is made and only
                // the selections are cleared.
                selectStation = null;
                selectPort = null;
            }
        }

        /// <summary>
        /// Handle move a connection's event.
        /// </summary>
        /// <param name="connection">connection</param>
        private void HandleMoveConnection(Syncfusion.Windows.Forms.Diagram.Node connection)
        {
            // Re-targets a dragged connection, handling only nodes named with the Connection
            // prefix. The station must be in _stationMap and the old network in _networkMap, or
            // the lookups fail. Back on its own line, the connection is only redrawn. On another
            // line it moves unless that line already holds the module. On a dashed placeholder it
            // moves to a new line, and anywhere else it is deleted. Each removal can warn about
            // data exchange, then rechecks RTU owners, and an emptied old line goes to
            // HandleNoConnectionNetwork.
            PointF posMouse = diagram1.Controller.MouseLocation;
            if (connection.Name.StartsWith("Connection"))
            {                
                int oldNetworkID = Convert.ToInt32(connection.PropertyBag[NETWORK_ID]);
                int stationId = Convert.ToInt32(connection.PropertyBag[STATION_ID]);
                ModuleType moduleType = (ModuleType)connection.PropertyBag[MODULE_TYPE];
                int slotIdx = Convert.ToInt32(connection.PropertyBag[SLOT_IDX]);
                int portIdx = Convert.ToInt32(connection.PropertyBag[PORT_IDX]);
                bool isRight = Convert.ToBoolean(connection.PropertyBag[IS_RIGHT_MODULE]);
                string moduleName = Convert.ToString(connection.PropertyBag[MODULE_NAME]);
                Syncfusion.Windows.Forms.Diagram.Group stationNode = _stationMap[stationId] as Syncfusion.Windows.Forms.Diagram.Group;
                Syncfusion.Windows.Forms.Diagram.Node portNode = stationNode.Nodes.FindNodeByName(moduleName);

                Syncfusion.Windows.Forms.Diagram.Group oldConnectionHLine = _networkMap[oldNetworkID] as Syncfusion.Windows.Forms.Diagram.Group;
                if (oldConnectionHLine.Name.StartsWith("Network"))
                {
                    // Move connection.
                    PointF pos = oldConnectionHLine.ConvertToNodeCoordinates(posMouse);
                    Syncfusion.Windows.Forms.Diagram.Node hLine = oldConnectionHLine.Nodes.FindNodeByName("networkLine");
                    // Still on its own line, the model is unchanged and the connection is only
                    // redrawn, batched between BeginUpdate and EndUpdate.
                    if (hLine.ContainsPoint(pos))
                    {
                        hLine.ShadowStyle.Visible = false;
                        // Repaint if not move.
                        diagram1.Model.BeginUpdate();
                        RefreshConnection_View(connection);
                        diagram1.Model.EndUpdate();
                        return;
                    }
                }

                foreach (int lineID in Operator.GetAllLineId())
                {
                    // The line (connection) should not be connected with same module(of same station) twice.(Exclude CPU Module)                    
                    if (_networkMap.ContainsKey(lineID))
                    {
                        Syncfusion.Windows.Forms.Diagram.Group connectionHLine = _networkMap[lineID] as Syncfusion.Windows.Forms.Diagram.Group;
                        if (connectionHLine.Name.StartsWith("Network"))
                        {
                            // Move connection.
                            PointF pos = connectionHLine.ConvertToNodeCoordinates(posMouse);
                            Syncfusion.Windows.Forms.Diagram.Node hLine = connectionHLine.Nodes.FindNodeByName("networkLine");
                            if (hLine.ContainsPoint(pos))
                            {
                                hLine.ShadowStyle.Visible = false;
                                // Same duplicate rule as for new connections. A hit on the old
                                // line already returned above, so a hit here is on a different
                                // line.
                                List<ConnectionInfo> connections = Operator.GetAllConnectionFromLine(lineID);
                                if (moduleType == ModuleType.CPU)
                                {
                                    connections = connections.FindAll(c => c.NodeId == stationId && c.ModuleType == moduleType);
                                }
                                else
                                {
                                    connections = connections.FindAll(c => c.NodeId == stationId && c.ModuleType == moduleType
                                        && c.IsRightModule == isRight && c.SlotIdx == slotIdx);
                                }
                                // When blocked, the connection stays on its old line, is redrawn
                                // below, and the old line keeps its connection.
                                if (connections.Count > 0)
                                {
                                    string msg = MultiLanguage.GetString("NWForm", "PORT_CONNECT_SAME_NETWORK");
                                    string title = MultiLanguage.GetString("Common", "WARNING");
                                    XtraMessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                                else
                                {
                                    ConnectionInfo oldConn = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    ModuleInfo module = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                                    // ShowDeleteWarning only decides whether the DATA_EXCHANGE
                                    // message appears. The OK-only box can't cancel, so the
                                    // removal below always follows.
                                    if (mainForm.ShowDeleteWarning(oldConn, module))
                                    {
                                        string msg = MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");
                                        string title = MultiLanguage.GetString("Common", "WARNING");
                                        XtraMessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    }
                                    // The steps run in order. The data exchange line is deleted
                                    // using the connection fetched before removal, and RTU owners
                                    // are rechecked once it is gone. The connection is then
                                    // re-added under the same key and read back for a new data
                                    // exchange line.
                                    mainForm.DeleteLineForDataExchange(oldConn, module);                                    
                                    Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    RtuCommon.CheckAllRtuOwner();

                                    int targetNetworkId = Convert.ToInt32(connectionHLine.PropertyBag[NETWORK_ID]);
                                    Operator.AddConnection(targetNetworkId, stationId, moduleType, portIdx, isRight, slotIdx);

                                    ConnectionInfo newAddConn = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    mainForm.AddLineForDataExchange(newAddConn, module);
                                }
                                // Repaint after move.
                                diagram1.Model.BeginUpdate();
                                RefreshConnection_View(connection);
                                diagram1.Model.EndUpdate();

                                // The old line's count is checked only after the move, so a line
                                // emptied by this drag is handed on.
                                if (Operator.GetLineConnectionCount(oldNetworkID) == 0)
                                {
                                    HandleNoConnectionNetwork(oldNetworkID);
                                }
                                return;
                            }
                        }
                    }
                }

                // Add line and move
                foreach (Syncfusion.Windows.Forms.Diagram.Node network in _dashNetwork)
                {
                    // AddLine runs before the old connection is removed, so the new line exists
                    // when the connection is re-added to it.
                    if (network.ContainsPoint(posMouse))
                    {
                        network.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        network.ShadowStyle.Visible = false;
                        
                        int newNetworkId = Operator.AddLine();

                        ConnectionInfo oldConn = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        ModuleInfo module = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                        if (mainForm.ShowDeleteWarning(oldConn, module))
                        {
                            string msg = MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");
                            string title = MultiLanguage.GetString("Common", "WARNING");
                            XtraMessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        mainForm.DeleteLineForDataExchange(oldConn, module);
                        Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        RtuCommon.CheckAllRtuOwner();                        
                        
                        Operator.AddConnection(newNetworkId, stationId, moduleType, portIdx, isRight, slotIdx);
                        oldConn = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        mainForm.AddLineForDataExchange(oldConn, module);

                        // Set old network.
                        // Handle the line (no connection).
                        if (Operator.GetLineConnectionCount(oldNetworkID) == 0)
                        {
                            HandleNoConnectionNetwork(oldNetworkID);
                        }

                        // If _connection holds a diagram node matching the moved connection on all
                        // six keys, that node replaces the dragged one and becomes the only
                        // selection. Otherwise the selection is left as is.
                        if (_connection.Exists(c => (int)c.PropertyBag[STATION_ID] == stationId
                            && (int)c.PropertyBag[NETWORK_ID] == newNetworkId && (ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType
                            && (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight && (int)c.PropertyBag[SLOT_IDX] == slotIdx
                            && (int)c.PropertyBag[PORT_IDX] == portIdx))
                        {
                            connection = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId
                                && (int)c.PropertyBag[NETWORK_ID] == newNetworkId && (ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType
                                && (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight && (int)c.PropertyBag[SLOT_IDX] == slotIdx
                                && (int)c.PropertyBag[PORT_IDX] == portIdx);
                            diagram1.Controller.SelectionList.Clear();
                            diagram1.Controller.SelectionList.Add(connection);
                        }
                        return;
                    }
                }

                // Not any network -> Delete connection.
                // Delete the connection from diagram.                
                ConnectionInfo oldConn1 = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                // Dropped away from every network and placeholder: the connection is removed with
                // the same warning, RTU owner recheck and empty-line handling as a move, but
                // nothing is re-added.
                ModuleInfo module1 = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                if (mainForm.ShowDeleteWarning(oldConn1, module1))
                {
                    string msg = MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");
                    string title = MultiLanguage.GetString("Common", "WARNING");
                    XtraMessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                mainForm.DeleteLineForDataExchange(oldConn1, module1);
                Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);                
                RtuCommon.CheckAllRtuOwner();

                // Handle the line (no connection).
                if (Operator.GetLineConnectionCount(oldNetworkID) == 0)
                {
                    HandleNoConnectionNetwork(oldNetworkID);
                }
            }
        }

        /// <summary>
        /// Removes a line that has lost its last connection. With an NWDE form attached, only the
        /// id equal to its TLineId is removed and other ids are kept. With none attached, any id
        /// passed in is removed. The project is marked changed only when a removal happens.
        /// </summary>
        private void HandleNoConnectionNetwork(int networkId)
        {
            // Don't remove line when NWD is opened in ECAT editor.
            if (nwdeForm != null && nwdeForm.TLineId != networkId)
                return;

            ProjectInfo.IsOperated = true;
            Operator.RemoveLine(networkId);
        }

        /// <summary>
        /// Marks duplicated port addresses within each line and returns false if any exist.
        /// Addresses are compared per line, so the same address on two different lines passes here.
        /// Old markers in _connStatus are deleted first so a re-check leaves no stale marks, and
        /// all diagram edits are batched between BeginUpdate and EndUpdate.
        /// </summary>
        private bool CheckAllConnections()
        {
            bool isNoError = true;
            diagram1.Model.BeginUpdate();
            // Clear check status.
            foreach (Syncfusion.Windows.Forms.Diagram.Node item in _connStatus)
            {
                isRemove = true;
                DelNodeForDiagram(item);
            }
            _connStatus.Clear();

            List<ConnectionInfo> dulpConnections = new List<ConnectionInfo>();
            foreach (int lineId in Operator.GetAllLineId())
            {
                Dictionary<uint, int> checkMap = new Dictionary<uint, int>();
                List<ConnectionInfo> tempConnections = Operator.GetAllConnectionFromLine(lineId);
                List<CheckingMessage> ckMessages = new List<CheckingMessage>();
                foreach (ConnectionInfo item in tempConnections)
                {
                    // checkMap counts connections per address on this line. A message is added
                    // only when a count reaches exactly 2. So three connections sharing one
                    // address give one error message, yet all three are marked below.
                    if (checkMap.ContainsKey(item.PortIPAddr))
                    {
                        ++checkMap[item.PortIPAddr];
                        if (checkMap[item.PortIPAddr] == 2)
                        {
                            // Add a new checking message.
                            LineInfo line = Operator.GetLine(item.LineId);
                            string location = line.Name;
                            string category = MultiLanguage.GetString("NWForm", "NETWORK_VIEW");
                            // The description joins the localized text with the address converted
                            // to its string form by IpUintToStr.
                            string description = MultiLanguage.GetString("NWForm", "DUPLICATION_IP") + ": " + DataHandling.IpUintToStr(item.PortIPAddr);
                            CheckingMessage msg = new CheckingMessage();
                            msg.MsgType = CheckingMessage.MessageType.Error;
                            msg.Location = location;
                            msg.Category = category;
                            msg.Description = description;
                            ckMessages.Add(msg);
                            isNoError = false;
                        }
                    }
                    else
                    {
                        checkMap.Add(item.PortIPAddr, 1);
                    }
                }
                // Messages are added and the window shown once for each line that has duplicates.
                if (ckMessages.Count > 0)
                {
                    CheckingMsgWindow.AddMessages(ckMessages);
                    CheckingMsgWindow.Show();
                }

                // Add dup IP connection.
                foreach (ConnectionInfo item in tempConnections)
                {
                    // Every address is a key here, since the first loop added each one. Counts
                    // above 1 select all connections sharing the address, including the first one
                    // seen.
                    if (checkMap[item.PortIPAddr] > 1)
                    {
                        dulpConnections.Add(item);
                    }
                }
            }


            // Refresh view.
            foreach (ConnectionInfo conn in dulpConnections)
            {
                // A duplicate with no diagram node in _connection matching station, line, module
                // type, side, slot and port is skipped. Otherwise its node gets an IPDup status
                // marker.
                if (!_connection.Exists(c => (int)c.PropertyBag[STATION_ID] == conn.NodeId
                    && (int)c.PropertyBag[NETWORK_ID] == conn.LineId && (ModuleType)c.PropertyBag[MODULE_TYPE] == conn.ModuleType
                    && (bool)c.PropertyBag[IS_RIGHT_MODULE] == conn.IsRightModule && (int)c.PropertyBag[SLOT_IDX] == conn.SlotIdx
                    && (int)c.PropertyBag[PORT_IDX] == conn.PortIdx))
                    continue;

                Syncfusion.Windows.Forms.Diagram.Node newCon = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == conn.NodeId
                    && (int)c.PropertyBag[NETWORK_ID] == conn.LineId && (ModuleType)c.PropertyBag[MODULE_TYPE] == conn.ModuleType
                    && (bool)c.PropertyBag[IS_RIGHT_MODULE] == conn.IsRightModule && (int)c.PropertyBag[SLOT_IDX] == conn.SlotIdx
                    && (int)c.PropertyBag[PORT_IDX] == conn.PortIdx);
                AddConnectionStatus_View(newCon, ConnectionStatus.IPDup);
            }
            diagram1.Model.EndUpdate();
            return isNoError;
        }

        /// <summary>
        /// Runs CheckModuleConnectedSameNetwork for each node's CPU module, passed as left side
        /// with slot -1. It also runs for every left and right slot whose type is not
        /// ModuleType.Null. A failure doesn't stop the loops, so every module is checked, and the
        /// result is false if any check failed. Both module arrays must hold at least 96 entries,
        /// since slots 0 to 95 are read on each side.
        /// </summary>
        private bool CheckAllStations()
        {
            bool isNoError = true;
            foreach (int nodeId in Operator.GetAllNodeId())
            {
                NodeInfo node = Operator.GetNode(nodeId);

                if (!CheckModuleConnectedSameNetwork(nodeId, ModuleType.CPU, false, -1))
                    isNoError = false;

                for (int leftSlotIdx = 0; leftSlotIdx < 96; leftSlotIdx++)
                {
                    if (node.LeftModualAry[leftSlotIdx].Type != ModuleType.Null)
                    {
                        if (!CheckModuleConnectedSameNetwork(nodeId, node.LeftModualAry[leftSlotIdx].Type,
                            false, leftSlotIdx))
                            isNoError = false;
                    }
                }

                for (int rightSlotIdx = 0; rightSlotIdx < 96; rightSlotIdx++)
                {
                    if (node.RightModualAry[rightSlotIdx].Type != ModuleType.Null)
                    {
                        if (!CheckModuleConnectedSameNetwork(nodeId, node.RightModualAry[rightSlotIdx].Type,
                            true, rightSlotIdx))
                            isNoError = false;
                    }
                }
            }

            return isNoError;
        }        

        #endregion
    }
}
