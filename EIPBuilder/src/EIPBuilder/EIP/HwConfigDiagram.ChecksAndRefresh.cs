/*
 * Handles dragging a connection node between network lines, checks the hardware network
 * configuration, and lays out the diagram again. HandleMoveConnection uses the drop point to
 * choose one outcome for the dragged connection: it snaps back to its own line, moves to another
 * line, moves to a new line made from a dashed placeholder, or is removed. In each case it updates
 * the Operator model and the data-exchange lines, and HandleNoConnectionNetwork then drops a line
 * left with no connections. CheckNetworkView runs the duplicate-IP check and the same-network
 * check, posts errors to the checking message window and marks duplicate connections with status
 * nodes. Refresh_View and RefreshStation_View rebuild positions, widths and labels from Operator
 * data.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;
using EIPBuilder.Rtu;
using EIPBuilder.Utility;
using Resource.Resx;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace EIPBuilder.EIP
{
    public partial class HwConfigDiagram : XtraForm, NetworkNode.INetwork_Observer
    {
        /// <summary>
        /// Applies the end of a connection drag; the connection's PropertyBag entries are the keys
        /// for every Operator lookup and change made here.
        /// </summary>
        private void HandleMoveConnection(Node connection)
        {
            // The drop point is read once, so every hit test below uses the same point.
            PointF locationForDrag = this.diagram1.Controller.MouseLocation;
            // Only nodes whose name starts with "Connection" are handled; any other dragged node
            // is ignored.
            if (connection.Name.StartsWith("Connection"))
            {
                int networkId = (int)connection.PropertyBag[NETWORK_ID];
                int stationId = (int)connection.PropertyBag[STATION_ID];
                NetworkNode.ModuleType moduleType = (NetworkNode.ModuleType)connection.PropertyBag[MODULE_TYPE];
                int slotIdx = (int)connection.PropertyBag[SLOT_IDX];
                int portIdx = (int)connection.PropertyBag[PORT_IDX];
                bool isRight = (bool)connection.PropertyBag[IS_RIGHT_MODULE];
                string moduleName = (string)connection.PropertyBag[MODULE_NAME];

                Group stationGroup = _stationMap[stationId] as Group;
                Node moduleNode = stationGroup.Nodes.FindNodeByName(moduleName);
                Group networkGroup = _networkMap[networkId] as Group;
                // The connection's own line is tested first, so dropping back onto it only redraws
                // the connection and leaves the model unchanged.
                if (networkGroup.Name.StartsWith("Network"))
                {
                    // ContainsPoint on the child line is tested in the group's node coordinates,
                    // so the diagram point is converted first.
                    PointF locationForNetwork = networkGroup.ConvertToNodeCoordinates(locationForDrag);
                    Node networkLineNode = networkGroup.Nodes.FindNodeByName("networkLine");
                    if (networkLineNode.ContainsPoint(locationForNetwork))
                    {
                        networkLineNode.ShadowStyle.Visible = false;
                        //先連回原本的Network
                        this.diagram1.Model.BeginUpdate();
                        this.RefreshConnection_View(connection);
                        this.diagram1.Model.EndUpdate();
                        return;
                    }
                }

                // Lines are scanned in Operator order and the first line under the drop point
                // wins; line ids with no group in _networkMap are skipped.
                foreach (var item in Operator.GetAllLineId())
                {
                    if (_networkMap.ContainsKey(item))
                    {
                        networkGroup = _networkMap[item] as Group;
                        if (networkGroup.Name.StartsWith("Network"))
                        {
                            PointF location = networkGroup.ConvertToNodeCoordinates(locationForDrag);
                            Node networkLine = networkGroup.Nodes.FindNodeByName("networkLine");
                            if (networkLine.ContainsPoint(location))
                            {
                                networkLine.ShadowStyle.Visible = false;
                                List<NetworkNode.ConnectionInfo> allConnection = Operator.GetAllConnectionFromLine(item);
                                // A CPU is matched on station and type only, because the CPU check
                                // in this file passes no side and slot -1; other modules must also
                                // match side and slot.
                                if (moduleType == ModuleType.CPU)
                                {
                                    allConnection = allConnection.FindAll(c => c.NodeId == stationId && c.ModuleType == moduleType);
                                }
                                else
                                {
                                    allConnection = allConnection.FindAll(c => c.NodeId == stationId && c.ModuleType == moduleType
                                        && c.IsRightModule == isRight && c.SlotIdx == slotIdx);
                                }

                                // If the same module already has a port on the target line, the
                                // move is refused with a warning. For example, dragging port 1 of
                                // right slot 3 onto a line that already holds port 0 of right slot
                                // 3 of the same station ends here.
                                if (allConnection.Count > 0)
                                {
                                    string warnMessage = MultiLanguage.GetString("NWForm", "PORT_CONNECT_SAME_NETWORK");
                                    string warnCaption = MultiLanguage.GetString("Common", "WARNING");
                                    XtraMessageBox.Show(warnMessage, warnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                                else
                                {
                                    // The warning only informs the user and the move always goes
                                    // ahead. Data-exchange lines are deleted with the old
                                    // connection info before RemoveConnection, and the connection
                                    // is fetched again after AddConnection, so
                                    // AddLineForDataExchange gets the info for the new line.
                                    NetworkNode.ConnectionInfo connectionInfo = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    NetworkNode.ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                                    if (this.mainForm.ShowDeleteWarning(connectionInfo, moduleInfo))
                                    {
                                        string warnMessage = MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");
                                        string warnCaption = MultiLanguage.GetString("Common", "WARNING");
                                        XtraMessageBox.Show(warnMessage, warnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }

                                    this.mainForm.DeleteLineForDataExchange(connectionInfo, moduleInfo);
                                    Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    // RTU ownership is checked again right after removal, before
                                    // the connection is added to its new line.
                                    RtuCommon.CheckAllRtuOwner();

                                    // The target line id comes from the group's own PropertyBag,
                                    // not from the loop variable.
                                    int newNetworkId = (int)networkGroup.PropertyBag[NETWORK_ID];
                                    Operator.AddConnection(newNetworkId, stationId, moduleType, portIdx, isRight, slotIdx);

                                    connectionInfo = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    this.mainForm.AddLineForDataExchange(connectionInfo, moduleInfo);
                                }
                                // The redraw runs in both branches; after a refused move it puts
                                // the connection back on its original line.
                                this.diagram1.Model.BeginUpdate();
                                this.RefreshConnection_View(connection);
                                this.diagram1.Model.EndUpdate();

                                // After a move the old line may have no connections left, and then
                                // it is removed.
                                if (Operator.GetLineConnectionCount(networkId) == 0)
                                {
                                    HandleNoConnectionNetwork(networkId);
                                }
                                return;
                            }
                        }
                    }
                }

                // Dashed placeholders are hit-tested with the raw diagram point, with no
                // coordinate conversion.
                foreach (var item in this._dashNetwork)
                {
                    if (item.ContainsPoint(locationForDrag))
                    {
                        item.LineStyle.DashStyle = DashStyle.Dash;
                        item.ShadowStyle.Visible = false;

                        // The placeholder occupies slot count+1, which the new line is about to
                        // take, so it is deleted before AddLine. For example, with 2 lines the
                        // dash at 3 is removed, the line count becomes 3, and a dash is added at 4
                        // only if LINE_UPPER_BOUND is greater than 3.
                        DelDashline(Operator.GetLineCount() + 1);
                        int newNetworkId = Operator.AddLine();
                        // A new placeholder is added only when the count after AddLine is at least
                        // 2 and below LINE_UPPER_BOUND.
                        if (LINE_UPPER_BOUND > Operator.GetLineCount() && Operator.GetLineCount() >= 2)
                        {
                            AddDashLine(Operator.GetLineCount() + 1);
                        }

                        NetworkNode.ConnectionInfo connectionInfo = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        NetworkNode.ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                        if (this.mainForm.ShowDeleteWarning(connectionInfo, moduleInfo))
                        {
                            string warnMessage = MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");
                            string warnCaption = MultiLanguage.GetString("Common", "WARNING");
                            XtraMessageBox.Show(warnMessage, warnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        this.mainForm.DeleteLineForDataExchange(connectionInfo, moduleInfo);
                        Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        RtuCommon.CheckAllRtuOwner();

                        // The connection is recreated on the new line with the same station, type,
                        // port, side and slot keys.
                        Operator.AddConnection(newNetworkId, stationId, moduleType, portIdx, isRight, slotIdx);

                        connectionInfo = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        this.mainForm.AddLineForDataExchange(connectionInfo, moduleInfo);

                        if (Operator.GetLineConnectionCount(networkId) == 0)
                        {
                            HandleNoConnectionNetwork(networkId);
                        }

                        // The node for the recreated connection is looked up in _connection under
                        // the new line id; if there is none, the method returns without changing
                        // the selection.
                        if (!_connection.Exists(c => (int)c.PropertyBag[STATION_ID] == stationId && (int)c.PropertyBag[NETWORK_ID] == newNetworkId && (NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType
                            && (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight && (int)c.PropertyBag[SLOT_IDX] == slotIdx && (int)c.PropertyBag[PORT_IDX] == portIdx))
                        {
                            return;
                        }

                        connection = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId && (int)c.PropertyBag[NETWORK_ID] == newNetworkId && (NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType
                            && (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight && (int)c.PropertyBag[SLOT_IDX] == slotIdx && (int)c.PropertyBag[PORT_IDX] == portIdx);
                        // The selection is cleared first, so the recreated connection node is the
                        // only selected item.
                        this.diagram1.Controller.SelectionList.Clear();
                        this.diagram1.Controller.SelectionList.Add(connection);
                        return;
                    }
                }

                {
                    // Reached when the drop point hits no line and no placeholder: the connection
                    // is removed, along with its data-exchange lines.
                    NetworkNode.ConnectionInfo connectionInfo = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                    NetworkNode.ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                    if (this.mainForm.ShowDeleteWarning(connectionInfo, moduleInfo))
                    {
                        string warnMessage = MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");
                        string warnCaption = MultiLanguage.GetString("Common", "WARNING");
                        XtraMessageBox.Show(warnMessage, warnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    this.mainForm.DeleteLineForDataExchange(connectionInfo, moduleInfo);
                    Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                }

                // Runs only on the removal path, since every other path returned above.
                RtuCommon.CheckAllRtuOwner();

                if (Operator.GetLineConnectionCount(networkId) == 0)
                {
                    HandleNoConnectionNetwork(networkId);
                }
            }
        }

        //在沒有io裝置情形下，刪掉網路
        private void HandleNoConnectionNetwork(int networkId)
        {
            // While nwdeForm is open for a different line, nothing is removed.
            if (this.nwdeForm != null)
            {
                if (this.nwdeForm.TLineId != networkId)
                {
                    return;
                }
            }

            // Placeholder bookkeeping around the removal. With 3 lines, the dash at 4 is deleted,
            // the line is removed leaving 2, and a dash is added at 3. With 1 line, no dash is
            // deleted and a dash is added at 1 after the removal.
            int networkCount = Operator.GetLineCount();
            if (networkCount >= 2)
            {
                DelDashline(networkCount + 1);
            }

            ProjectInfo.IsOperated = true;
            Operator.RemoveLine(networkId);

            AddDashLine(Operator.GetLineCount() + 1);
        }

        /// <summary>
        /// Flags port IP addresses used more than once on the same line. It returns false if any
        /// are found, reports them in the checking window and marks each affected connection node
        /// with an IPDup status.
        /// </summary>
        private bool CheckAllConnections()
        {
            bool noError = true;
            // All status-node removals and additions happen inside one BeginUpdate/EndUpdate pair.
            this.diagram1.Model.BeginUpdate();

            // Old status markers are removed first, so markers from an earlier check do not
            // linger; isRemove is set before each DelNodeForDiagram call.
            foreach (var item in _connStatus)
            {
                this.isRemove = true;
                this.DelNodeForDiagram(item);
            }
            _connStatus.Clear();

            List<NetworkNode.ConnectionInfo> dupConnection = new List<NetworkNode.ConnectionInfo>();

            foreach (int lineId in Operator.GetAllLineId())
            {
                // Counts are kept per line, so the same IP on two different lines is not flagged.
                Dictionary<uint, int> connectionCount = new Dictionary<uint, int>();

                List<NetworkNode.ConnectionInfo> allConnection = Operator.GetAllConnectionFromLine(lineId);
                List<MessageWindow.CheckingMessage> checkingMsgList = new List<MessageWindow.CheckingMessage>();

                foreach (ConnectionInfo connInfo in allConnection)
                {
                    if (connectionCount.ContainsKey(connInfo.PortIPAddr))
                    {
                        // A message is built only when a count reaches exactly 2. For example,
                        // three connections with one IP on one line produce a single message, and
                        // all three are still collected below.
                        if (++connectionCount[connInfo.PortIPAddr] == 2)
                        {
                            LineInfo line = Operator.GetLine(connInfo.LineId);

                            string location = line.Name;
                            string category = MultiLanguage.GetString("NWForm", "NETWORK_VIEW");
                            // The duplicated address is shown in text form through IpUintToStr.
                            string description = MultiLanguage.GetString("NWForm", "DUPLICATION_IP") + ": " + DataHandling.IpUintToStr(connInfo.PortIPAddr);
                            MessageWindow.CheckingMessage chkMsg = new MessageWindow.CheckingMessage()
                            {
                                MsgType = MessageWindow.CheckingMessage.MessageType.Error,
                                Location = location,
                                Category = category,
                                Description = description
                            };
                            checkingMsgList.Add(chkMsg);
                            noError = false;
                        }
                    }
                    else
                    {
                        connectionCount.Add(connInfo.PortIPAddr, 1);
                    }
                }

                // The window is filled and shown once for each line that has duplicates.
                if (checkingMsgList.Count > 0)
                {
                    Callback.CheckingMsgWindow.AddMessages(checkingMsgList);
                    Callback.CheckingMsgWindow.Show();
                }

                // The second pass can index the dictionary directly, because the first pass added
                // every IP on this line.
                foreach (ConnectionInfo connInfo in allConnection)
                {
                    if (connectionCount[connInfo.PortIPAddr] > 1)
                    {
                        dupConnection.Add(connInfo);
                    }
                }
            }

            // Each duplicate is matched to its diagram node on all six keys; a duplicate with no
            // node gets no marker.
            foreach (ConnectionInfo connInfo in dupConnection)
            {
                if (this._connection.Exists(c => (int)c.PropertyBag[STATION_ID] == connInfo.NodeId &&
                    (int)c.PropertyBag[NETWORK_ID] == connInfo.LineId &&
                    (NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == connInfo.ModuleType &&
                    (bool)c.PropertyBag[IS_RIGHT_MODULE] == connInfo.IsRightModule &&
                    (int)c.PropertyBag[SLOT_IDX] == connInfo.SlotIdx &&
                    (int)c.PropertyBag[PORT_IDX] == connInfo.PortIdx))
                {
                    Node conn = this._connection.Find(c => (int)c.PropertyBag[STATION_ID] == connInfo.NodeId &&
                    (int)c.PropertyBag[NETWORK_ID] == connInfo.LineId &&
                    (NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == connInfo.ModuleType &&
                    (bool)c.PropertyBag[IS_RIGHT_MODULE] == connInfo.IsRightModule &&
                    (int)c.PropertyBag[SLOT_IDX] == connInfo.SlotIdx &&
                    (int)c.PropertyBag[PORT_IDX] == connInfo.PortIdx);
                    this.AddConnectionStatus_View(conn, ConnectionStatus.IPDup);
                }
            }

            this.diagram1.Model.EndUpdate();
            return noError;
        }

        /// <summary>
        /// Runs the same-network check for every station's CPU and every occupied left and right
        /// slot. It keeps going after a failure so that all errors are reported, and returns false
        /// if any check fails.
        /// </summary>
        private bool CheckAllStations()
        {
            bool noError = true;
            foreach (int item in Operator.GetAllNodeId())
            {
                NetworkNode.NodeInfo node = Operator.GetNode(item);
                //check master module
                if (!CheckModuleConnectedSameNetwork(item, ModuleType.CPU))
                {
                    noError = false;
                }
                //check left moudle
                for (int i = 0; i < 96; i++)
                {
                    if (node.LeftModualAry[i].Type == ModuleType.None)
                    {
                        continue;
                    }

                    if (!CheckModuleConnectedSameNetwork(item, node.LeftModualAry[i].Type, false, i))
                    {
                        noError = false;
                    }
                }
                //check right module
                for (int i = 0; i < 96; i++)
                {
                    if (node.RightModualAry[i].Type == ModuleType.None)
                    {
                        continue;
                    }

                    if (!CheckModuleConnectedSameNetwork(item, node.RightModualAry[i].Type, true, i))
                    {
                        noError = false;
                    }
                }
            }
            return noError;
        }

        /// <summary>
        /// Reports an error when one module has two or more connections on the same line.
        /// Connections are counted per LineId, and the result is false if any line reaches 2.
        /// </summary>
        public bool CheckModuleConnectedSameNetwork(int nodeId, ModuleType moduleType, bool isRight = false, int slotIdx = -1)
        {
            bool noError = true;
            NetworkNode.NodeInfo node = Operator.GetNode(nodeId);
            NetworkNode.ModuleInfo module = Operator.GetModule(nodeId, isRight, slotIdx, moduleType);

            Dictionary<int, int> connectionCount = new Dictionary<int, int>();

            List<ConnectionInfo> allConnection = Operator.GetAllConnectionFromModule(nodeId, moduleType, isRight, slotIdx);
            List<MessageWindow.CheckingMessage> checkingMsgList = new List<MessageWindow.CheckingMessage>();
            foreach (ConnectionInfo connInfo in allConnection)
            {
                if (connectionCount.ContainsKey(connInfo.LineId))
                {
                    if (++connectionCount[connInfo.LineId] == 2)
                    {
                        LineInfo line = Operator.GetLine(connInfo.LineId);

                        // The location is shown as the station's CPU name, a dot, then the module
                        // name.
                        string location = node.CpuModule.Name + "." + module.Name;
                        string category = MultiLanguage.GetString("NWForm", "NETWORK_VIEW");
                        string description = MultiLanguage.GetString("NWForm", "MODULE_CONNECTED_SAME_NETWORK");
                        MessageWindow.CheckingMessage chkMsg = new MessageWindow.CheckingMessage()
                        {
                            MsgType = MessageWindow.CheckingMessage.MessageType.Error,
                            Location = location,
                            Category = category,
                            Description = description
                        };
                        checkingMsgList.Add(chkMsg);
                        noError = false;
                    }
                }
                else
                {
                    connectionCount.Add(connInfo.LineId, 1);
                }
            }

            // Messages are shown once for each module that has at least one error.
            if (checkingMsgList.Count > 0)
            {
                Callback.CheckingMsgWindow.AddMessages(checkingMsgList);
                Callback.CheckingMsgWindow.Show();
            }


            return noError;
        }

        /// <summary>
        /// Runs the connection check and then the station check, and returns true only if both
        /// pass.
        /// </summary>
        public bool CheckNetworkView()
        {
            bool noError = true;

            // CheckAllStations is called outside any short-circuit, so its messages appear even
            // when the connection check has already failed.
            noError = CheckAllConnections();
            if (!CheckAllStations())
            {
                noError = false;
            }

            return noError;
        }
        
        /// <summary>
        /// Each flag selects a part to rebuild: stations, then network lines and placeholders, then
        /// connections. Status markers are cleared every time, and the diagram is resized at the
        /// end.
        /// </summary>
        public void Refresh_View(bool refreshStation, bool refreshNetwork, bool refreshConnection)
        {
            // A call from another thread is marshalled to the UI thread through Invoke with the
            // same arguments, and the off-thread call returns without doing anything itself.
            if (this.diagram1.InvokeRequired)
            {
                RefreshViewCallBack control = new RefreshViewCallBack(Refresh_View);
                this.Invoke(control, new object[] { refreshStation, refreshNetwork, refreshConnection });
                return;
            }

            this.diagram1.Model.BeginUpdate();
            // Every refresh removes the IPDup markers, so they show only until the next refresh
            // after CheckAllConnections.
            foreach (var item in this._connStatus)
            {
                this.isRemove = true;
                this.DelNodeForDiagram(item);
            }
            this._connStatus.Clear();

            // The layout cursors restart from fixed values: the top row starts at x 90, the bottom
            // row at x 140, and each row has a minimum height of 200.
            if (refreshStation)
            {
                topStationX = 90f;
                topStationY = DEFAULT_TOP_STATION_Y;
                topStationMaxHeight = 200;
                bottomStationX = 140f;
                bottomStationY = DEFAULT_BOTTOM_STATION_Y;
                bottomStationMaxHeight = 200;

                // ECAT projects use their own default y for the bottom row.
                if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                {
                    bottomStationY = DEFAULT_BOTTOM_STATION_Y_FOR_ECAT;
                }

                // The bottom row is pushed below the network area. For example, with 3 lines the
                // area ends at DEFAULT_MIDDLE_NETWORK_Y + 3 * NETWORK_GAP, and the bottom row
                // moves down whenever that end plus STATION_AND_NETWORK_GAP is below the current
                // y.
                var height = DEFAULT_MIDDLE_NETWORK_Y + Operator.GetLineCount() * NETWORK_GAP;
                if (height + STATION_AND_NETWORK_GAP > bottomStationY)
                {
                    this.bottomStationY = height + STATION_AND_NETWORK_GAP;
                }

                foreach (int item in Operator.GetAllNodeId())
                {
                    NetworkNode.NodeInfo nodeInfo = Operator.GetNode(item);
                    if (this._stationMap.ContainsKey(item))
                    {
                        Node stationNode = this._stationMap[nodeInfo.Id];
                        // Stations not marked IsDrag are unlocked so SetPinPoint can move them,
                        // then locked again below.
                        if (!nodeInfo.IsDrag)
                        {
                            stationNode.EditStyle.AllowMoveX = true;
                            stationNode.EditStyle.AllowMoveY = true;
                        }

                        // Master stations go in the top row and all others in the bottom row; each
                        // row grows left to right in Operator node order.
                        if (nodeInfo.IsMaster)
                        {
                            // The cursor moves by the gap, the station is pinned there, and the
                            // cursor then moves past the station's width. For example, from 90 the
                            // pin is at 90 + STATION_GAP and the cursor ends at 90 + STATION_GAP +
                            // width.
                            this.topStationX += STATION_GAP;
                            PointF stationPinPoint = new PointF(this.topStationX, this.topStationY);
                            ((IUnitIndependent)stationNode).SetPinPoint(stationPinPoint, this.units);
                            SizeF nodeSize = ((IUnitIndependent)stationNode).GetSize(this.units);
                            this.topStationX += nodeSize.Width;
                            // Each row keeps the tallest station height it has seen, never going
                            // below its starting 200.
                            if (nodeSize.Height > this.topStationMaxHeight)
                            {
                                this.topStationMaxHeight = nodeSize.Height;
                            }
                        }
                        else
                        {
                            this.bottomStationX += STATION_GAP;
                            PointF stationPinPoint = new PointF(this.bottomStationX, this.bottomStationY);
                            ((IUnitIndependent)stationNode).SetPinPoint(stationPinPoint, this.units);
                            SizeF nodeSize = ((IUnitIndependent)stationNode).GetSize(this.units);
                            this.bottomStationX += nodeSize.Width;
                            if (nodeSize.Height > this.bottomStationMaxHeight)
                            {
                                this.bottomStationMaxHeight = nodeSize.Height;
                            }
                        }

                        // Movement is locked again for stations not marked IsDrag.
                        if (!nodeInfo.IsDrag)
                        {
                            stationNode.EditStyle.AllowMoveX = false;
                            stationNode.EditStyle.AllowMoveY = false;
                        }
                    }
                }
            }

            if (refreshNetwork)
            {
                middleNetworkX = DEFAULT_MIDDLE_NETWORK_X;
                middleNetworkY = DEFAULT_MIDDLE_NETWORK_Y;

                foreach (int item in Operator.GetAllLineId())
                {
                    if (_networkMap.ContainsKey(item))
                    {
                        // Lines are stacked one NETWORK_GAP apart, starting one gap below
                        // DEFAULT_MIDDLE_NETWORK_Y; only lines present in _networkMap take a slot.
                        middleNetworkY += NETWORK_GAP;
                        Node networkNode = _networkMap[item];
                        PointF networkPinPoint = new PointF(this.middleNetworkX, this.middleNetworkY);
                        ((IUnitIndependent)networkNode).SetPinPoint(networkPinPoint, this.units);
                    }
                }

                foreach (Node dashNode in this._dashNetwork)
                {
                    // DASH_LOCATION holds the placeholder's slot number, the same count+1 index
                    // used by AddDashLine and DelDashline.
                    int index = (int)dashNode.PropertyBag[DASH_LOCATION];

                    // A placeholder's y is DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * index +
                    // DEFAULT_TOP_STATION_Y, and its x is DEFAULT_TOP_STATION_X.
                    PointF pinPoint = new PointF(DEFAULT_TOP_STATION_X, DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * index + DEFAULT_TOP_STATION_Y);
                    ((IUnitIndependent)dashNode).SetPinPoint(pinPoint, this.units);
                }
            }

            if (refreshNetwork)
            {
                // The width follows the wider station row, using the cursor values from the latest
                // station layout, even when this call did not lay out stations.
                float maxStationX = this.topStationX > this.bottomStationX ? this.topStationX : this.bottomStationX;
                // The width is the span from DEFAULT_TOP_STATION_X to the wider row's end, but
                // never less than NETWORK_MIN_SIZE. For example, a row ending just past
                // DEFAULT_TOP_STATION_X still gets NETWORK_MIN_SIZE.
                if (maxStationX - DEFAULT_TOP_STATION_X < NETWORK_MIN_SIZE)
                {
                    this.middleLineWidth = NETWORK_MIN_SIZE;
                }
                else
                {
                    this.middleLineWidth = maxStationX - DEFAULT_TOP_STATION_X;
                }

                foreach (int item in Operator.GetAllLineId())
                {
                    if (_networkMap.ContainsKey(item))
                    {
                        Group networkGroup = _networkMap[item] as Group;
                        Node networkLine = networkGroup.Nodes.FindNodeByName("networkLine");
                        SizeF networkSize = ((IUnitIndependent)networkLine).GetSize(this.units);
                        // Only the width changes; each line keeps its own height.
                        networkSize.Width = middleLineWidth;
                        ((IUnitIndependent)networkLine).SetSize(networkSize, this.units);
                    }
                }

                foreach (Node dashNode in this._dashNetwork)
                {
                    SizeF networkSize = ((IUnitIndependent)dashNode).GetSize(this.units);
                    networkSize.Width = middleLineWidth;
                    ((IUnitIndependent)dashNode).SetSize(networkSize, this.units);
                }
            }

            if (refreshConnection)
            {
                // Connections are redrawn after stations and lines have moved, so they follow the
                // new positions.
                foreach (Node connection in _connection)
                {
                    this.RefreshConnection_View(connection);
                }
            }

            // The diagram is resized while the update is still open, before EndUpdate.
            this.ResizeDiagram();
            this.diagram1.Model.EndUpdate();
            // isMove is reset after every refresh.
            this.isMove = false;
        }

        /// <summary>
        /// Updates one station's port labels, module names and comment from the Operator model; a
        /// station id missing from _stationMap is ignored.
        /// </summary>
        public void RefreshStation_View(int stationId)
        {
            if (!this._stationMap.ContainsKey(stationId))
            {
                return;
            }

            ProjectInfo.IsOperated = true;

            Group stationGroup = _stationMap[stationId] as Group;

            foreach (Node moduleNode in stationGroup.Nodes)
            {
                // Children are matched by substring of their names: "Module" for module groups and
                // "tnComment" for the remark text.
                if (moduleNode.Name.Contains("Module"))
                {
                    Group moduleGroup = moduleNode as Group;
                    NetworkNode.ModuleType type = (NetworkNode.ModuleType)moduleGroup.PropertyBag[MODULE_TYPE];
                    int slotIdx = (int)moduleGroup.PropertyBag[SLOT_IDX];
                    bool isRight = (bool)moduleGroup.PropertyBag[IS_RIGHT_MODULE];
                    foreach (Node portNode in moduleGroup.Nodes)
                    {
                        if (portNode.Name.Contains("Port"))
                        {
                            Syncfusion.Windows.Forms.Diagram.Rectangle rectangle = portNode as Syncfusion.Windows.Forms.Diagram.Rectangle;
                            int portIdx = (int)rectangle.PropertyBag[PORT_IDX];
                            NetworkNode.ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, type);
                            // portIdx from the rectangle's PropertyBag indexes the module's
                            // PortList directly.
                            NetworkNode.PortInfo portInfo = moduleInfo.PortList[portIdx];

                            //update station port view
                            rectangle.Labels[0].ReadOnly = false;
                            // Labels are read-only, so ReadOnly is lifted just for the update and
                            // then set again; the text comes from GetLastPartOfIP for the port.
                            rectangle.Labels[0].Text = this.GetLastPartOfIP(portInfo);
                            rectangle.Labels[0].ReadOnly = true;
                        }
                        else if (portNode.Name.Contains("tnModule"))
                        {
                            // The module name text node is set with the same ReadOnly unlock and
                            // relock as the port labels.
                            TextNode textNode = portNode as TextNode;
                            NetworkNode.ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, type);
                            textNode.ReadOnly = false;
                            textNode.Text = moduleInfo.Name;
                            textNode.ReadOnly = true;
                        }
                    }
                }
                else if (moduleNode.Name.Contains("tnComment"))
                {
                    TextNode commentNode = moduleNode as TextNode;
                    commentNode.ReadOnly = false;
                    commentNode.Text = Operator.GetNode(stationId).Remark;
                    // A null or empty remark is shown as "...".
                    if (string.IsNullOrEmpty(commentNode.Text))
                    {
                        commentNode.Text = "...";
                    }
                    commentNode.ReadOnly = true;
                }
            }
        }
    }
}
