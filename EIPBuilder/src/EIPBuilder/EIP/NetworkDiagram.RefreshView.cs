/*
 * Lays out and redraws the network diagram: master stations go in a top row, other stations in a
 * bottom row, network lines sit in a middle band, and vertical connection lines run from module
 * ports to network lines. Repaint_View rebuilds the whole Syncfusion model from the project
 * operator through AddStation_View and the network and connection add methods. Refresh_View only
 * moves nodes already held in _stationMap, _networkMap, _dashNetwork and _connection. Both share
 * running layout cursors that each placement advances, so these are reset before every pass. The
 * smaller Refresh methods rewrite label text on one station, network or port, and the Check
 * methods report errors to the checking message window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Linq;
using System.Resources;
using System.ComponentModel;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPrinting;
using EIPBuilder.MessageWindow;
using EIPBuilder.Callback;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Rectangle = Syncfusion.Windows.Forms.Diagram.Rectangle;
using Label = Syncfusion.Windows.Forms.Diagram.Label;

namespace EIPBuilder.EIP
{
    public partial class NetworkDiagram : XtraForm, NetworkNode.INetwork_Observer
    {
        public bool CheckModuleConnectedSameNetwork(int nodeId, ModuleType moduleType, bool isRight = false, int slotIdx = -1)
        {
            bool pass = true;

            NodeInfo node = Operator.GetNode(nodeId);
            ModuleInfo module = Operator.GetModule(nodeId, isRight, slotIdx, moduleType);
            // Maps each LineId to the number of this module's connections seen on it so far.
            Dictionary<int, int> dictLine = new Dictionary<int, int>();
            List<ConnectionInfo> connList = Operator.GetAllConnectionFromModule(nodeId, moduleType, isRight, slotIdx);
            List<CheckingMessage> msgList = new List<CheckingMessage>();

            foreach (ConnectionInfo conn in connList)
            {
                if (dictLine.ContainsKey(conn.LineId))
                {
                    dictLine[conn.LineId]++;
                    // Comparing with exactly 2 gives one message per repeated line, so a third
                    // connection on the same line adds nothing.
                    if (dictLine[conn.LineId] == 2)
                    {
                        LineInfo line = Operator.GetLine(conn.LineId);
                        // The location shown to the user is the station's CPU module name, a dot,
                        // then the checked module's name.
                        string location = node.CpuModule.Name + "." + module.Name;
                        string category = Resource.Resx.MultiLanguage.GetString("NWForm", "NETWORK_VIEW");
                        string description = 
                            Resource.Resx.MultiLanguage.GetString("NWForm", "MODULE_CONNECTED_SAME_NETWORK");
                        CheckingMessage msg = new CheckingMessage();
                        msg.MsgType = CheckingMessage.MessageType.Error;
                        msg.Location = location;
                        msg.Category = category;
                        msg.Description = description;
                        msgList.Add(msg);
                        pass = false;
                    }
                }
                else
                {
                    dictLine.Add(conn.LineId, 1);
                }
            }
            // The message window is only filled and shown when there is at least one error, so a
            // passing check opens nothing.
            if (msgList.Count > 0)
            {
                CheckingMsgWindow.AddMessages(msgList);
                CheckingMsgWindow.Show();
            }

            return pass;
        }

        /// <summary>
        /// The station check runs even after the connection check has failed, so both sets of
        /// messages are collected in one pass.
        /// </summary>
        public bool CheckNetworkView()
        {
            bool pass = true;

            // check all connection lines
            pass = CheckAllConnections();

            // check all stations
            if (!CheckAllStations()) pass = false;

            return pass;
        }

        #region View

        /// <summary>
        /// Matches Refresh_View's signature so that the call can be marshalled to the UI thread.
        /// </summary>
        public delegate void RefreshViewCallBack(
            bool refreshStation, bool refreshNetwork, bool refreshConnection);

        public void Refresh_View(bool refreshStation, bool refreshNetwork, bool refreshConnection)
        {
            // When called off the UI thread, Refresh_View re-runs itself through Control.Invoke,
            // which blocks the caller until the refresh is done on the form's thread.
            if (this.diagram1.InvokeRequired)
            {
                RefreshViewCallBack d = new RefreshViewCallBack(Refresh_View);
                this.Invoke(d, new object[] { refreshStation, refreshNetwork, refreshConnection });
            }
            else
            {
                // BeginUpdate
                diagram1.Model.BeginUpdate();

                // clear added connect status
                foreach (Node node in _connStatus)
                {
                    // The flag is set before each connection-status node is removed. The list is
                    // emptied afterwards because its nodes are no longer in the diagram.
                    isRemove = true;
                    DelNodeForDiagram(node);
                }
                _connStatus.Clear();

                // station
                if (refreshStation)
                {
                    // topStationX starts one gap left of the default because each master adds
                    // STATION_GAP before it is placed, so the first master lands exactly at
                    // DEFAULT_TOP_STATION_X. Both row heights restart from a floor of 200.
                    topStationX = DEFAULT_TOP_STATION_X - STATION_GAP;
                    topStationY = DEFAULT_TOP_STATION_Y;
                    topStationMaxHeight = 200;
                    // The bottom row starts at x = 140 rather than at the top row's default, so
                    // the first non-master is pinned at 140 + STATION_GAP.
                    bottomStationX = 140;
                    bottomStationY = DEFAULT_BOTTOM_STATION_Y;
                    bottomStationMaxHeight = 200;

                    if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                    {
                        bottomStationY = DEFAULT_BOTTOM_STATION_Y_FOR_ECAT;
                    }

                    // curMaxHeight is where the network band ends. With 3 lines that is
                    // DEFAULT_MIDDLE_NETWORK_Y + 3 * NETWORK_GAP, and the bottom row is pushed
                    // below it by STATION_AND_NETWORK_GAP when the default row would overlap. ECAT
                    // projects keep their own fixed bottom row.
                    float curMaxHeight = DEFAULT_MIDDLE_NETWORK_Y + Operator.GetLineCount() * NETWORK_GAP;
                    if (ProjectInfo.BuilderCode != NodeProtocol.ECAT
                        && curMaxHeight + STATION_AND_NETWORK_GAP > bottomStationY)
                    {
                        bottomStationY = curMaxHeight + STATION_AND_NETWORK_GAP;
                    }

                    // Stations are packed left to right in the operator's node order. Nodes
                    // without a drawn station, for example ones left out by the filter, are
                    // skipped and take no space.
                    foreach (int nodeId in Operator.GetAllNodeId())
                    {
                        NodeInfo node = Operator.GetNode(nodeId);
                        if (_stationMap.ContainsKey(nodeId))
                        {
                            Node station = _stationMap[node.Id];
                            // For stations that are not draggable, the move lock is lifted while
                            // the station is repositioned and restored at the end of the
                            // iteration. Draggable stations keep their flags as they are.
                            if (!node.IsDrag)
                            {
                                station.EditStyle.AllowMoveX = true;
                                station.EditStyle.AllowMoveY = true;
                            }
                            if (node.IsMaster)
                            {
                                // The cursor steps by the gap, the station is pinned there, and
                                // then the cursor steps past the station's width. With the cursor
                                // at 100, a gap of 20 and a width of 60, the station is pinned at
                                // 120 and the cursor ends at 180.
                                topStationX += STATION_GAP;
                                PointF p = new PointF(topStationX, topStationY);
                                station.SetPinPoint(p, units);

                                SizeF size = station.GetSize(units);
                                topStationX += size.Width;
                                if (size.Height > topStationMaxHeight) topStationMaxHeight = size.Height;
                            }
                            else
                            {
                                bottomStationX += STATION_GAP;
                                PointF p = new PointF(bottomStationX, bottomStationY);
                                station.SetPinPoint(p, units);

                                SizeF size = station.GetSize(units);
                                bottomStationX += size.Width;
                                if (size.Height > bottomStationMaxHeight) bottomStationMaxHeight = size.Height;
                            }
                            if (!node.IsDrag)
                            {
                                station.EditStyle.AllowMoveX = false;
                                station.EditStyle.AllowMoveY = false;
                            }
                        }
                    }
                }

                // network
                if (refreshNetwork)
                {
                    // Each drawn network adds NETWORK_GAP before it is placed, so the first one
                    // sits one gap below DEFAULT_MIDDLE_NETWORK_Y. Lines missing from _networkMap
                    // leave no empty slot.
                    middleNetworkX = DEFAULT_MIDDLE_NETWORK_X;
                    middleNetworkY = DEFAULT_MIDDLE_NETWORK_Y;
                    foreach (int lineId in Operator.GetAllLineId())
                    {
                        if (_networkMap.ContainsKey(lineId))
                        {
                            middleNetworkY += NETWORK_GAP;
                            Node network = _networkMap[lineId];
                            PointF p = new PointF(middleNetworkX, middleNetworkY);
                            network.SetPinPoint(p, units);
                        }
                    }

                    // dash line
                    foreach (Node dashLine in _dashNetwork)
                    {
                        // dash line is next to line, ex. line(2), and dash line is 3
                        // just add NETWORK_GAP
                        int location = (int)dashLine.PropertyBag[DASH_LOCATION];
                        // A dash placeholder's Y comes from its stored slot number. Slot 3 gives
                        // DEFAULT_MIDDLE_NETWORK_Y + 3 * NETWORK_GAP + DEFAULT_TOP_STATION_Y, at X
                        // = DEFAULT_TOP_STATION_X.
                        PointF p = new PointF(DEFAULT_TOP_STATION_X, DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * location + DEFAULT_TOP_STATION_Y);
                        dashLine.SetPinPoint(p, units);
                    }

                    // update network line width
                    if (topStationX > bottomStationX)
                    {
                        // Network width is the span of the wider station row measured from
                        // DEFAULT_TOP_STATION_X, with NETWORK_MIN_SIZE as a floor. When stations
                        // are not refreshed, the cursors left over from the last layout are used.
                        if ((topStationX - DEFAULT_TOP_STATION_X) < NETWORK_MIN_SIZE)
                        {
                            middleLineWidth = NETWORK_MIN_SIZE;
                        }
                        else
                        {
                            middleLineWidth = (topStationX - DEFAULT_TOP_STATION_X);
                        }

                        foreach (int lineId in Operator.GetAllLineId())
                        {
                            if (_networkMap.ContainsKey(lineId))
                            {
                                Group network = _networkMap[lineId] as Group;
                                // Only the child named "networkLine" is stretched, so the
                                // network's label keeps its size.
                                Node networkLine = network.Nodes.FindNodeByName("networkLine");
                                SizeF size = networkLine.GetSize(units);
                                size.Width = middleLineWidth;
                                networkLine.SetSize(size, units);
                            }
                        }

                        // dash line
                        foreach (Node dashLine in _dashNetwork)
                        {
                            SizeF size = dashLine.GetSize(units);
                            size.Width = middleLineWidth;
                            dashLine.SetSize(size, units);
                        }
                    }
                    else
                    {
                        // Same width rule as above, measured from the bottom row when it reaches
                        // at least as far as the top row.
                        if ((bottomStationX - DEFAULT_TOP_STATION_X) < NETWORK_MIN_SIZE)
                        {
                            middleLineWidth = NETWORK_MIN_SIZE;
                        }
                        else
                        {
                            middleLineWidth = (bottomStationX - DEFAULT_TOP_STATION_X);
                        }

                        foreach (int lineId in Operator.GetAllLineId())
                        {
                            if (_networkMap.ContainsKey(lineId))
                            {
                                Group network = _networkMap[lineId] as Group;
                                Node networkLine = network.Nodes.FindNodeByName("networkLine");
                                SizeF size = networkLine.GetSize(units);
                                size.Width = middleLineWidth;
                                networkLine.SetSize(size, units);
                            }
                        }

                        // dash line
                        foreach (Node dashLine in _dashNetwork)
                        {
                            SizeF size = dashLine.GetSize(units);
                            size.Width = middleLineWidth;
                            dashLine.SetSize(size, units);
                        }
                    }
                }

                // connection
                if (refreshConnection)
                {
                    // Connections are recomputed last because their endpoints are read from the
                    // station and network positions just set above.
                    foreach (Node line in _connection)
                    {
                        RefreshConnection_View(line);
                    }
                }

                // final process
                ResizeDiagram();

                // Closes the BeginUpdate opened at the start of the UI-thread branch.
                diagram1.Model.EndUpdate();
                isMove = false;
            }
        }

        /// <summary>
        /// Walks the station group's children by name. Each module group's port labels get the last
        /// part of the port IP, and its "tnModule" text gets the module name. The comment node gets
        /// the remark. The station name label is not touched, and an unknown station id returns at
        /// once.
        /// </summary>
        public void RefreshStation_View(int stationId)
        {
            if (!_stationMap.ContainsKey(stationId)) return;
            ProjectInfo.IsOperated = true;
            Group station = _stationMap[stationId] as Group;
            foreach (Node node in station.Nodes)
            {
                if (node.Name.Contains("Module"))
                {
                    Group module = node as Group;
                    ModuleType moduleType = (ModuleType)module.PropertyBag[MODULE_TYPE];
                    int slotIdx = (int)module.PropertyBag[SLOT_IDX];
                    bool isRight = (bool)module.PropertyBag[IS_RIGHT_MODULE];
                    foreach (Node moduleNode in module.Nodes)
                    {
                        if (moduleNode.Name.Contains("Port"))
                        {
                            Rectangle portNode = moduleNode as Rectangle;
                            int portIdx = (int)portNode.PropertyBag[PORT_IDX];
                            // Side, slot and type come from the PropertyBag values stored when the
                            // module group was drawn, and they are used to look the module up
                            // again in the operator.
                            ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                            PortInfo portInfo = moduleInfo.PortList[portIdx];
                            // The label is unlocked only long enough to set its text, then made
                            // read-only again.
                            portNode.Labels[0].ReadOnly = false;
                            portNode.Labels[0].Text = GetLastPartOfIP(portInfo);
                            portNode.Labels[0].ReadOnly = true;
                        }
                        else if (moduleNode.Name.Contains("tnModule"))
                        {
                            TextNode moduleName = moduleNode as TextNode;
                            ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                            moduleName.ReadOnly = false;
                            moduleName.Text = moduleInfo.Name;
                            moduleName.ReadOnly = true;
                        }
                    }
                }
                else if (node.Name.Contains("tnComment"))
                {
                    TextNode commentNode = node as TextNode;
                    commentNode.ReadOnly = false;
                    commentNode.Text = Operator.GetNode(stationId).Remark;
                    // An empty or null remark is shown as "...", the same placeholder
                    // AddStation_View uses.
                    if (String.IsNullOrEmpty(commentNode.Text))
                    {
                        commentNode.Text = "...";
                    }
                    commentNode.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Rewrites the label of one drawn network to the line's current name. Networks that are
        /// not drawn, such as filtered ones, are ignored.
        /// </summary>
        public void RefreshNetwork_View(int networkId)
        {
            if (!_networkMap.ContainsKey(networkId)) return;
            ProjectInfo.IsOperated = true;
            Group network = _networkMap[networkId] as Group;
            string name = Operator.GetLine(networkId).Name;
            TextNode networkLabel = network.Nodes.FindNodeByName("tnNetwork") as TextNode;
            networkLabel.ReadOnly = false;
            networkLabel.Text = name;
            networkLabel.ReadOnly = true;
        }

        /// <summary>
        /// Moves both ends of one connection line. The station end is pinned to the port's
        /// horizontal centre, and the network end drops straight down or up to the network line's
        /// Y, so the connection is always vertical.
        /// </summary>
        private void RefreshConnection_View(Node connection)
        {
            // modify locate
            int stationId = (int)connection.PropertyBag[STATION_ID];
            int networkId = (int)connection.PropertyBag[NETWORK_ID];
            ModuleType moduleType = (ModuleType)connection.PropertyBag[MODULE_TYPE];
            int slotIdx = (int)connection.PropertyBag[SLOT_IDX];
            int portIdx = (int)connection.PropertyBag[PORT_IDX];
            bool isRight = (bool)connection.PropertyBag[IS_RIGHT_MODULE];
            string moduleName = (string)connection.PropertyBag[MODULE_NAME];

            // head
            Group station = _stationMap[stationId] as Group;
            bool isMaster = (bool)station.PropertyBag[IS_MASTER];
            // The module group is found by the name stored on the connection, and the port by the
            // "Port" + index naming used when it was drawn.
            Group module = station.Nodes.FindNodeByName(moduleName) as Group;
            Node port = module.Nodes.FindNodeByName("Port" + portIdx);
            PointF portPos = port.GetPinPoint(units);
            // Port and network-line pin points are relative to their groups, so they are converted
            // to model coordinates before the endpoints are set.
            portPos = module.ConvertToModelCoordinates(portPos);
            SizeF portSize = port.GetSize(units);
            // Masters sit above the networks, so their connection leaves from the port's pin Y
            // plus its height. Others leave from the pin Y. For a master port pinned at (200,150)
            // with size (20,10), the endpoint is (210,160).
            float stationUpperBound = isMaster ? portPos.Y + portSize.Height : portPos.Y;
            PointF headPos = new PointF(portPos.X + portSize.Width / 2, stationUpperBound);
            (connection as Line).TailEndPoint.Location = headPos;

            // tail
            Group network = _networkMap[networkId] as Group;
            Node networkLine = network.Nodes.FindNodeByName("networkLine");
            PointF networkLinePos = networkLine.GetPinPoint(units);
            networkLinePos = network.ConvertToModelCoordinates(networkLinePos);
            // The X just written to TailEndPoint is read back, so both ends share one X.
            PointF tailPos = new PointF((connection as Line).TailEndPoint.Location.X, networkLinePos.Y);
            (connection as Line).HeadEndPoint.Location = tailPos;

            connection.Visible = true;
        }

        /// <summary>
        /// Updates the IP label of one port. A CPU module is matched by type alone, while extension
        /// modules must also match side and slot. It returns silently if the station, module or
        /// port is not drawn.
        /// </summary>
        public void RefreshPortIP_View(int stationId, ModuleType moduleType, int portIdx, bool isRight = false, int slotIdx = -1)
        {
            if (!_stationMap.ContainsKey(stationId)) return;
            Group station = _stationMap[stationId] as Group;
            Group module = null;

            foreach (Node moduleNode in station.Nodes)
            {
                if (moduleNode.Name.Contains("Module"))
                {
                    if (moduleType == (ModuleType)moduleNode.PropertyBag[MODULE_TYPE]
                        && moduleType == ModuleType.CPU)
                    {
                        module = moduleNode as Group;
                        break;
                    }
                    else if (moduleType == (ModuleType)moduleNode.PropertyBag[MODULE_TYPE]
                        && isRight == (bool)moduleNode.PropertyBag[IS_RIGHT_MODULE]
                        && slotIdx == (int)moduleNode.PropertyBag[SLOT_IDX])
                    {
                        module = moduleNode as Group;
                        break;
                    }
                }
            }

            if (module == null)
            {
                return;
            }

            foreach (Node moduleNode in module.Nodes)
            {
                // The port is matched by the PORT_IDX value stored on it, not by its position
                // among the children.
                if (moduleNode.Name.Contains("Port") && portIdx == (int)moduleNode.PropertyBag[PORT_IDX])
                {
                    ModuleInfo mInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                    PortInfo pInfo = mInfo.PortList[portIdx];
                    (moduleNode as Rectangle).Labels[0].ReadOnly = false;
                    (moduleNode as Rectangle).Labels[0].Text = GetLastPartOfIP(pInfo);
                    (moduleNode as Rectangle).Labels[0].ReadOnly = true;
                    return;
                }
            }
        }

        #endregion

        #region Repaint

        /// <summary>
        /// Rebuilds the whole diagram from the project: it clears every map and the model, resets
        /// the cursors, then adds stations, networks, connections, dash placeholders and the
        /// monitor icon.
        /// </summary>
        public void Repaint_View()
        {
            // clear object
            _stationMap.Clear();
            _networkMap.Clear();
            _connection.Clear();
            _dashNetwork.Clear();
            _connStatus.Clear();
            // The selection is emptied together with the model so that nothing stays selected from
            // the old drawing.
            diagram1.Controller.SelectionList.Clear();
            diagram1.Model.Clear();
            diagram1.Model.BeginUpdate();

            // initialize parameter
            topStationX = DEFAULT_TOP_STATION_X - STATION_GAP;
            topStationY = DEFAULT_TOP_STATION_Y;
            topStationMaxHeight = 200;
            middleNetworkX = DEFAULT_MIDDLE_NETWORK_X;
            middleNetworkY = DEFAULT_MIDDLE_NETWORK_Y;
            middleLineWidth = NETWORK_MIN_SIZE;
            bottomStationX = 140;
            bottomStationY = DEFAULT_BOTTOM_STATION_Y;
            bottomStationMaxHeight = 200;
            connectionId = 0;
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                bottomStationY = DEFAULT_BOTTOM_STATION_Y_FOR_ECAT;
            }
            // Operator is fetched again before any use, so the repaint reflects the current
            // project.
            Operator = ProjectInfo.GetOperator();
            float curMaxHeight = DEFAULT_MIDDLE_NETWORK_Y + Operator.GetLineCount() * NETWORK_GAP;
            if (ProjectInfo.BuilderCode != NodeProtocol.ECAT
                && curMaxHeight + STATION_AND_NETWORK_GAP > bottomStationY)
            {
                bottomStationY = curMaxHeight + STATION_AND_NETWORK_GAP;
                ResizeDiagram();
            }
            
            // repaint stations and networks
            foreach (int nodeId in Operator.GetAllNodeId())
            {
                NodeInfo node = Operator.GetNode(nodeId);
                // In the filtered view only stations connected to nwdeForm.TLineId are drawn, and
                // the next loop draws only that line.
                if (!isFilter || Operator.IsExistsNodeConnectLine(nodeId, nwdeForm.TLineId))
                {
                    AddStation_View(node);
                }
            }
            foreach (int lineId in Operator.GetAllLineId())
            {
                if (!isFilter || lineId == nwdeForm.TLineId)
                {
                    LineInfo line = Operator.GetLine(lineId);
                    AddNetwork_View(line);
                    // All stations are added before any line, so connections drawn here can find
                    // their station already on the diagram.
                    List<ConnectionInfo> list = Operator.GetAllConnectionFromLine(line.Id);
                    foreach (ConnectionInfo conn in list)
                    {
                        int stationId = conn.NodeId;
                        ModuleType type = conn.ModuleType;
                        int slotIdx = conn.SlotIdx;
                        int portIdx = conn.PortIdx;
                        bool isRight = conn.IsRightModule;
                        AddConnectionLine_View(line.Id, stationId, type, portIdx, isRight, slotIdx);
                    }
                }
            }
            if (!isFilter)
            {
                // add for drawing
                if (ProjectInfo.BuilderCode == NodeProtocol.EIP && Operator.GetLineCount() < 2)
                {
                    for (int i = Operator.GetLineCount() + 1; i <= 2; i++)
                    {
                        AddDashLine(i);
                    }
                }
                else if (ProjectInfo.BuilderCode == NodeProtocol.EIP
                    && LINE_UPPER_BOUND > Operator.GetLineCount() && Operator.GetLineCount() >= 2)
                {
                    AddDashLine(Operator.GetLineCount() + 1);
                }
            }
            if (isFilter)
            {
                // add monitor
                if (ProjectInfo.IsMonitor && (nwdeForm.TLineId == mainForm.GetNWForm().GetNetworkDiagram().monitorNetworkId))
                {
                    AddMonitorIcon(nwdeForm.TLineId);
                }
            }
            this.diagram1.Model.EndUpdate();
        }

        /// <summary>
        /// Add drawing a station to diagram
        /// </summary>
        public Node AddStation_View(NodeInfo stationInfo)
        {
            // station and comment size
            float portH = 50;

            // The group uses manual placement, so children keep the group-relative positions set
            // below. portH is passed by reference to each AddModule_View call, so later modules
            // see the value left by earlier ones.
            Group station = new Group();
            station.GroupNodePosition = GroupNodePositions.Manual;
            station.Name = "Station" + stationInfo.Id;
            Label label = new Label();
            label.ReadOnly = true;
            station.Labels.Add(label);
            // IS_MASTER is stored here because RefreshConnection_View reads it to choose which
            // port edge a connection leaves from.
            station.PropertyBag.Add(STATION_ID, stationInfo.Id);
            station.PropertyBag.Add(IS_MASTER, stationInfo.IsMaster);

            // station name
            TextNode stationLabel = new TextNode(stationInfo.NodeName);
            // Masters put the name at y = 60 and the comment at y = 80, while other stations use 0
            // and 20. These offsets are relative to the group.
            PointF stationLabelPos = (stationInfo.IsMaster) ?
                new PointF(0, 120 - 60) : new PointF(0, 0);
            SizeF stationLabelSize = new SizeF(45, 20);
            stationLabel.SetPinPointOffset(szPinOffset, units);
            stationLabel.SetPinPoint(stationLabelPos, units);
            stationLabel.SetSize(stationLabelSize, units);
            stationLabel.EditStyle.AllowSelect = false;
            stationLabel.EnableCentralPort = false;
            stationLabel.FontStyle.Size = 6;
            stationLabel.LineStyle.LineWidth = 0;
            // The "tnStation" and "tnComment" name prefixes matter, since RefreshStation_View
            // finds children by name substring.
            stationLabel.Name = "tnStation" + stationInfo.Id;
            stationLabel.ReadOnly = true;
            station.AppendChild(stationLabel);

            // station comment
            string comment = (stationInfo.Remark == "" || stationInfo.Remark == null) ? "..." : stationInfo.Remark;
            TextNode commentNode = new TextNode(comment);
            PointF commentPos = (stationInfo.IsMaster) ? new PointF(0, 80) : new PointF(0, 20);
            SizeF commentSize = new SizeF(45, 55);
            commentNode.SetPinPointOffset(szPinOffset, units);
            commentNode.SetPinPoint(commentPos, units);
            commentNode.SetSize(commentSize, units);
            commentNode.BackgroundStyle.Color = Color.FromArgb(255, 255, 128);
            commentNode.EditStyle.AllowChangeHeight = false;
            commentNode.EditStyle.AllowChangeWidth = false;
            commentNode.EditStyle.AllowMoveX = false;
            commentNode.EditStyle.AllowMoveY = false;
            commentNode.EditStyle.HidePinPoint = true;
            commentNode.EditStyle.HideRotationHandle = true;
            commentNode.EnableCentralPort = false;
            commentNode.Name = "tnComment" + stationInfo.Id;
            commentNode.ReadOnly = true;
            station.AppendChild(commentNode);

            // left extension module
            if (Operator.ExistsExtensionModule(stationInfo.Id, false))
            {
                // leftIdx advances for null and portless slots too, so the drawn slot index always
                // equals the array position. With modules [null, A], A is drawn with slot 1.
                int leftIdx = 0;
                bool isRight = false;
                foreach (ModuleInfo mInfo in stationInfo.LeftModualAry)
                {
                    if (mInfo != null && mInfo.PortNum > 0)
                    {
                        AddModule_View(mInfo, ref station, ref portH, leftIdx, isRight, stationInfo.IsMaster);
                    }
                    leftIdx++;
                }
            }

            // cpu
            AddModule_View(stationInfo.CpuModule, ref station, ref portH, 0, false, stationInfo.IsMaster);

            // right extension module
            if (Operator.ExistsExtensionModule(stationInfo.Id, true))
            {
                // Right-side modules follow the same slot indexing, counted separately from 0.
                int rightIdx = 0;
                bool isRight = true;
                foreach (ModuleInfo mInfo in stationInfo.RightModualAry)
                {
                    if (mInfo != null && mInfo.PortNum > 0)
                    {
                        AddModule_View(mInfo, ref station, ref portH, rightIdx, isRight, stationInfo.IsMaster);
                    }
                    rightIdx++;
                }
            }

            // The station is pinned at cursor + STATION_GAP, the same step Refresh_View uses, so a
            // later refresh reproduces this layout.
            PointF stationPos = (stationInfo.IsMaster) ?
                new PointF(topStationX + STATION_GAP, topStationY) : new PointF(bottomStationX + STATION_GAP, bottomStationY);
            station.SetPinPointOffset(szPinOffset, units);
            station.SetPinPoint(stationPos, units);
            station.EditStyle.AllowChangeHeight = false;
            station.EditStyle.AllowChangeWidth = false;
            station.EditStyle.AllowRotate = false;
            station.EditStyle.HidePinPoint = true;
            station.EditStyle.HideRotationHandle = true;
            station.EnableCentralPort = false;
            // Stations that are not draggable are locked so the user cannot move them.
            // Refresh_View lifts this lock only while it repositions them.
            if (!stationInfo.IsDrag)
            {
                station.EditStyle.AllowMoveX = false;
                station.EditStyle.AllowMoveY = false;
            }

            // The size is read after all children are appended, so the cursor advances by the full
            // group width.
            SizeF size = station.GetSize(units);
            if (stationInfo.IsMaster)
            {
                topStationX += STATION_GAP + size.Width;
                // The document is grown whenever a row's cursor passes its current width.
                if (diagram1.Model.DocumentSize.Width < topStationX) ResizeDiagram();
                if (size.Height > topStationMaxHeight) topStationMaxHeight = size.Height;
            }
            else
            {
                bottomStationX += STATION_GAP + size.Width;
                if (diagram1.Model.DocumentSize.Width < bottomStationX) ResizeDiagram();
                if (size.Height > bottomStationMaxHeight) bottomStationMaxHeight = size.Height;
            }

            // update max width
            if (topStationX > bottomStationX)
            {
                // Same width rule as Refresh_View. It is kept up to date as each station is added
                // so that networks drawn afterwards get the right width.
                if ((topStationX - DEFAULT_TOP_STATION_X) < NETWORK_MIN_SIZE)
                {
                    middleLineWidth = NETWORK_MIN_SIZE;
                }
                else
                {
                    middleLineWidth = (topStationX - DEFAULT_TOP_STATION_X);
                }
            }
            else
            {
                if ((bottomStationX - DEFAULT_TOP_STATION_X) < NETWORK_MIN_SIZE)
                {
                    middleLineWidth = NETWORK_MIN_SIZE;
                }
                else
                {
                    middleLineWidth = (bottomStationX - DEFAULT_TOP_STATION_X);
                }
            }

            // In the filtered view stations cannot be selected.
            if (isFilter)
            {
                station.EditStyle.AllowSelect = false;
            }

            // The station id is used as the map key, and Dictionary.Add throws on a duplicate, so
            // the map must be cleared before a station is added again, as Repaint_View does.
            AddNodeForDiagram(station);

            _stationMap.Add(stationInfo.Id, station);

            return station;
        }

        #endregion
    }
}
