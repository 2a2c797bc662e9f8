/*
 * Handles user input and model notifications on the hardware configuration diagram: keyboard
 * deletion and zoom, guarded shape removal, station dragging and reordering, drawing
 * port-to-network connections, opening data exchange for a port, and blinking module status LEDs
 * for the monitored network. Handlers read the identifiers stored in each shape's PropertyBag
 * (station, network, module type, slot, port and side). They use these to find and change the
 * matching records through Operator, then redraw with Refresh_View or a narrower refresh. Shared
 * fields carry state between handlers: selectStation, selectPort and selectModule hold the current
 * selection, isRemove arms one diagram removal, isMove records a station drag, and isFilter makes
 * the view read-only. InitForm subscribes the model and mouse event handlers, so those handlers
 * stay silent until it has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using System.Drawing;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using System.Windows.Forms;
using EIPBuilder.Rtu;
using DevExpress.XtraEditors;
using Node = Syncfusion.Windows.Forms.Diagram.Node;

namespace EIPBuilder.EIP
{
    public partial class HwConfigDiagram : XtraForm, NetworkNode.INetwork_Observer
    {
        /// <summary>
        /// handle the keyup event of diagram and filter visio software event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void diagram1_KeyUp(object sender, KeyEventArgs e)
        {
            // In filter mode the diagram is read-only (InitForm greys it out and blocks drop), so
            // neither deletion nor zoom is handled.
            if (isFilter)
                return;

            if (e.KeyCode == Keys.Delete)
            {
                // A selected station takes precedence over a selected connection; stations that
                // are not draggable, and the ECAT master, cannot be deleted with the Delete key.
                if (selectStation != null)
                {
                    int stationId = (int)selectStation.PropertyBag[STATION_ID];
                    NodeInfo node = Operator.GetNode(stationId);
                    if (!node.IsDrag)
                        return;
                    if (ProjectInfo.BuilderCode == NodeProtocol.ECAT && node.IsMaster)
                    {
                        return;
                    }
                    
                    DeleteStationDialog();
                }
                else if (diagram1.Controller.SelectionList.Count == 1 &&
                        diagram1.Controller.SelectionList.First.Name.StartsWith("Connection"))
                {
                    //ECAT協議中不允許刪除Connection線
                    if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                    {
                        return;
                    }
                    
                    // Connection shapes carry the full key of their connection record in the
                    // PropertyBag; these values locate both the connection and the module that
                    // owns the port.
                    var connection = diagram1.Controller.SelectionList.First as Line;
                    int networkId = (int)connection.PropertyBag[NETWORK_ID];
                    int stationId = (int)connection.PropertyBag[STATION_ID];
                    ModuleType moduleType = (ModuleType)connection.PropertyBag[MODULE_TYPE];
                    int slotIdx = (int)connection.PropertyBag[SLOT_IDX];
                    int portIdx = (int)connection.PropertyBag[PORT_IDX];
                    bool isRight = (bool)connection.PropertyBag[IS_RIGHT_MODULE];
                    var lineInfo = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                    var moduleInfo = Operator.GetModule(stationId,isRight,slotIdx,moduleType);
                    // ShowDeleteWarning only decides whether the user is told that data exchange
                    // depends on this connection; the box has just an OK button and the deletion
                    // goes ahead either way.
                    if (mainForm.ShowDeleteWarning(lineInfo, moduleInfo))
                    {
                        string message = Resource.Resx.MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");
                        string caption = Resource.Resx.MultiLanguage.GetString("Common","WARNING");
                        XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // Data-exchange entries are removed first, using the records fetched above,
                    // and only then is the connection removed from the model and RTU ownership
                    // rechecked.
                    mainForm.DeleteLineForDataExchange(lineInfo, moduleInfo);
                    Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                    RtuCommon.CheckAllRtuOwner();
                    // A network left with no connections goes to HandleNoConnectionNetwork before
                    // the full redraw.
                    if (Operator.GetLineConnectionCount(networkId) == 0)
                    {
                        HandleNoConnectionNetwork(networkId);
                    }
                    Refresh_View(true, true, true);
                }
            }

            // Zoom is checked independently of Delete; Keys.Add and Keys.Subtract are the numeric
            // keypad plus and minus, so Ctrl with those keys zooms in or out.
            if(e.Control && e.KeyCode == Keys.Add)
            {
                this.diagram1.View.ZoomIn();
            }
            else if(e.Control && e.KeyCode == Keys.Subtract)
            {
                this.diagram1.View.ZoomOut();
            }
        }

        private void diagram1_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks every key-down as handled so the diagram control's default key handling does
            // not act on it; deletion and zoom are done only in diagram1_KeyUp.
            e.Handled = true;
        }

        /// <summary>
        /// validate the deleting action
        /// </summary>
        /// <param name="evtArgs"></param>
        void EventSink_NodeCollectionChanging(CollectionExEventArgs evtArgs)
        {
            // Every removal from the model is cancelled by default, and is let through only when
            // isRemove was armed beforehand and the node name starts with one of the listed shape
            // prefixes; other change types pass untouched.
            if (evtArgs.ChangeType == CollectionExChangeType.Remove)
            {
                evtArgs.Cancel = true;
                Node node = (evtArgs.Element) as Node;
                if (isRemove)
                {
                    if (node.Name.StartsWith("Station")
                    || node.Name.StartsWith("bnModule")
                    || node.Name.StartsWith("Line")
                    || node.Name.StartsWith("dashLine")
                    || node.Name.StartsWith("Connection")
                    || node.Name.StartsWith("ConnStatus")
                    || node.Name.StartsWith("Network")
                    || node.Name.StartsWith("MonitorIcon"))
                    {
                        // Arming is single-use: the first permitted removal clears isRemove, so
                        // code deleting several shapes must set it before each one. Example:
                        // HandleNewConnection sets isRemove just before DelNodeForDiagram removes
                        // the temporary Line shape.
                        evtArgs.Cancel = false;
                        isRemove = false;
                    }
                }
            }
        }

        /// <summary>
        /// handle the moving station event
        /// </summary>
        /// <param name="evtArgs"></param>
        void EventSink_PinPointChanged(PinPointChangedEventArgs evtArgs)
        {
            // Only station shapes react: a moved station sets isMove and hides every connection
            // shape in _connection tagged with the same STATION_ID.
            if (evtArgs.NodeAffected.Name.StartsWith("Station"))
            {
                isMove = true;
                Node station = evtArgs.NodeAffected as Node;
                int stationId = (int)station.PropertyBag[STATION_ID];
                NodeInfo node = Operator.GetNode(stationId);

                //set the lines of visible is false
                foreach (Node connection in _connection)
                {
                    if ((int)connection.PropertyBag[STATION_ID] == stationId)
                    {
                        connection.Visible = false;
                    }
                }
            }
        }


        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            var temp = Infralution.Localization.CultureManager.ApplicationUICulture;
        }

        private void deleteTheStationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Menu route to the same DeleteStationDialog that the Delete key reaches.
            DeleteStationDialog();
        }

        private void fastConnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFastConnectDialog();
        }

        private void EventSink_NodeMouseLeave(NodeMouseEventArgs evtArgs)
        {
            this.diagram1.Controller.ActiveTool.ActionCursor = Cursors.Default;
        }

        private void EventSink_NodeMouseEnter(NodeMouseEventArgs evtArgs)
        {
            // Over any node the active tool shows an arrow; leaving a node restores the default
            // cursor.
            this.diagram1.Controller.ActiveTool.ActionCursor = Cursors.Arrow;
        }

        private void dataExchangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Data exchange is opened per port, so a port must be selected first.
            if (selectPort == null)
            {
                string message = Resource.Resx.MultiLanguage.GetString("NWForm", "NOT_SELECTPORT");
                string caption = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Resets the port's selection highlight to a thin black outline before the form opens.
            selectPort.LineStyle.LineColor = Color.Black;
            selectPort.LineStyle.LineWidth = 1f;
            int stationId = (int)selectPort.PropertyBag[STATION_ID];
            int networkId = (int)selectPort.PropertyBag[NETWORK_ID];
            bool isRight = (bool)selectPort.PropertyBag[IS_RIGHT_MODULE];
            int slotIdx = (int)selectPort.PropertyBag[SLOT_IDX];
            int portIdx = (int)selectPort.PropertyBag[PORT_IDX];
            // The module type is read from selectModule while the other keys come from selectPort,
            // so both must refer to the same module.
            ModuleType moduleType = (ModuleType)selectModule.PropertyBag[MODULE_TYPE];
            var createTime = Operator.GetNode(stationId).CpuModule.CreateTime;
            NodeInfo node = Operator.GetNode(stationId);
            ModuleInfo module = null;
            List<ConnectionInfo> connectionList = Operator.GetAllConnection(stationId, networkId);
            // CPU connections are matched by module type and port only; other modules must also
            // match side and slot.
            if(moduleType == ModuleType.CPU)
            {
                module = Operator.GetCpuModule(stationId);
                connectionList = connectionList.FindAll(delegate(ConnectionInfo c) { return c.ModuleType == moduleType && c.PortIdx == portIdx; });
            }
            else
            {
                module = Operator.GetModule(stationId,isRight,slotIdx,moduleType);
                connectionList = connectionList.FindAll(delegate(ConnectionInfo c) { return c.IsRightModule == isRight && c.ModuleType == moduleType && c.SlotIdx == slotIdx && c.PortIdx == portIdx; });
            }
            // Exactly one connection must match: two or more raise a duplicate warning, none
            // returns without a message, and only a single match opens the data-exchange form.
            if (connectionList.Count > 1)
            {
                string message = Resource.Resx.MultiLanguage.GetString("NWForm", "DUPLICATION_CONNECTION");
                string caption = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (connectionList.Count == 0)
            {
                return;
            }
            var connection = connectionList[0];
            mainForm.CreateNWDEForm(node, module, connection);
        }

        private void flashLEDTimer_Tick(object sender, EventArgs e)
        {

            // Runs on each timer tick over every node id known to Operator.
            var list = Operator.GetAllNodeId();
            foreach (int stationId in list)
            {
                // Only stations that have a shape, are connected to the monitored network and are
                // visible right now are processed; each child named with Module carries its record
                // keys and LED statuses in its PropertyBag.
                if (_stationMap.ContainsKey(stationId) && Operator.IsExistsNodeConnectLine(stationId , monitorNetworkId))
                {
                    Group station = (_stationMap[stationId]) as Group;
                    if (IsVisibleRightNow(station))
                    {
                        foreach (Node node in station.Nodes)
                        {
                            if (node.Name.Contains("Module"))
                            {
                                Group module = node as Group;
                                Node RLed = module.Nodes.FindNodeByName("RLED");
                                Node ELed = module.Nodes.FindNodeByName("ELED");
                                RoundRect MSLed = module.Nodes.FindNodeByName("MSLED") as RoundRect;
                                RoundRect NSLed = module.Nodes.FindNodeByName("NSLED") as RoundRect;
                                int moduleStationId = (int)module.PropertyBag[STATION_ID];
                                ModuleType moduleType = (ModuleType)module.PropertyBag[MODULE_TYPE];
                                int slotIdx = (int)module.PropertyBag[SLOT_IDX];
                                bool isRightModule = (bool)module.PropertyBag[IS_RIGHT_MODULE];
                                ModuleInfo moduleInfo = Operator.GetModule(moduleStationId, isRightModule, slotIdx, moduleType);
                                int missCount = (int)module.PropertyBag[MISS_COUNT];
                                // A MISS_COUNT of 2 or more stops blinking, leaving each LED at
                                // the colour it had last.
                                if (missCount < 2)
                                {
                                    int msStatus = Convert.ToInt32(module.PropertyBag[MSLED_STATUS]);
                                    int nsStatus = Convert.ToInt32(module.PropertyBag[NSLED_STATUS]);
                                    // Each tick toggles an LED between its status colour and
                                    // black, so an operational LED shows Lime, black, Lime on
                                    // successive ticks and a failed one Red, black, Red; any other
                                    // status leaves the colour as it is.
                                    if (msStatus == (int)NetworkStatus.Operational)
                                    {
                                        MSLed.FillStyle.Color = (MSLed.FillStyle.Color == Color.Lime) ? Color.Black : Color.Lime;
                                    }
                                    else if (msStatus == (int)NetworkStatus.Failure)
                                    {
                                        MSLed.FillStyle.Color = (MSLed.FillStyle.Color == Color.Red) ? Color.Black : Color.Red;
                                    }
                                    if (nsStatus == (int)NetworkStatus.Operational)
                                    {
                                        NSLed.FillStyle.Color = (NSLed.FillStyle.Color == Color.Lime) ? Color.Black : Color.Lime;
                                    }
                                    else if (nsStatus == (int)NetworkStatus.Failure)
                                    {
                                        NSLed.FillStyle.Color = (NSLed.FillStyle.Color == Color.Red) ? Color.Black : Color.Red;
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        void NetworkNode.INetwork_Observer.NetworkDataChanged(NwEventArgs e)
        {
            // Observer callback that maps model events to diagram updates; event types without a
            // case are ignored.
            switch (e.EventType)
            {
                // Station add and delete redraw the whole view afterwards, while network and
                // connection changes call only their targeted add or delete method.
                case NwEventArgs.Event.DeletingStation:
                    DelStation(e.NodeId);
                    Refresh_View(true, true, true);
                    break;
                case NwEventArgs.Event.DeletingNetwork:
                    LineInfo delNwLine = e.Object as LineInfo;
                    DelNetwork(delNwLine.Id);
                    break;
                case NwEventArgs.Event.DeletingConnection:
                    ConnectionInfo conn = e.Object as ConnectionInfo;
                    DelConnection(conn.LineId, conn.NodeId, conn.ModuleType, conn.PortIdx, conn.IsRightModule, conn.SlotIdx);
                    break;
                case NwEventArgs.Event.AddStation:
                    AddStation(e.NodeId);
                    Refresh_View(true, true, true);
                    break;
                case NwEventArgs.Event.AddNetwork:
                    LineInfo addNwLine = e.Object as LineInfo;
                    AddNetwork(addNwLine.Id);
                    break;
                case NwEventArgs.Event.AddConnection:
                    ConnectionInfo addConn = e.Object as ConnectionInfo;
                    AddConnection(addConn.LineId, addConn.NodeId, addConn.ModuleType, addConn.PortIdx, addConn.IsRightModule, addConn.SlotIdx);
                    break;
                // Text changes (IP address, module name, remark) redraw only the affected station.
                case NwEventArgs.Event.ModifyIPAddr:
                    RefreshStation_View(e.NodeId);
                    break;
                case NwEventArgs.Event.ModifyModuleName:
                    RefreshStation_View(e.NodeId);
                    break;
                case NwEventArgs.Event.ModifyNetworkName:
                    LineInfo refreshNwLine = e.Object as LineInfo;
                    RefreshNetwork_View(refreshNwLine.Id);
                    break;
                case NwEventArgs.Event.ModifyStationRemark:
                    RefreshStation_View(e.NodeId);
                    break;
                case NwEventArgs.Event.MoveStation:
                    Refresh_View(true, true, true);
                    break;
                case NwEventArgs.Event.ChangeDescFilePath:
                    // A new description file path reloads the EDS parameter form instead of
                    // redrawing the diagram.
                    nwForm.EdsParamForm.LoadForm();
                    break;
            }
        }

        private void InitForm()
        {
            // Hides the form's control box before any other setup.
            this.ControlBox = false;
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                mainForm.EnabledProjectUpDownloader(true);

                // 上機前必須要要有一台Master , 若沒有則先新增
                bool hasMaster = false;
                // Scans all nodes for one flagged as master; the first match stops the scan.
                foreach (Int32 nodeId in Operator.GetAllNodeId())
                {
                    NodeInfo node = Operator.GetNode(nodeId);
                    if (node.IsMaster)
                    {
                        hasMaster = true;
                        break;
                    }
                }
                if (hasMaster == false)
                {
                    // All of the master's fields (name, master flag, base info, CPU module name
                    // and port count) are set before AddNodeEnd is called.
                    int nodeId = Operator.AddNode();
                    NodeInfo node = Operator.GetNode(nodeId);
                    Operator.SetNodeName(nodeId, "Master");          // Fix as Master
                    Operator.SetNodeMaster(nodeId, true);                  // Master = true
                    Operator.SetNodeBaseInfo(nodeId, null);
                    Operator.SetCpuModuleName(nodeId, "AH10EMC");
                    Operator.SetCpuModulePortNum(nodeId, 1);      // Fix as "1"
                    Operator.AddNodeEnd(nodeId);

                    // The new master also gets its own network line, with its CPU port 0 connected
                    // to it; false and -1 fill the side and slot arguments, which CPU matching
                    // elsewhere in this form ignores.
                    int lineId = Operator.AddLine();
                    Operator.AddConnection(lineId, nodeId, ModuleType.CPU, 0, false, -1);

                    // The bottom tab is shown only when nwForm exists.
                    if (nwForm != null)
                    {
                        nwForm.ShowBottomTab_Ecat((ECATBuilder.NodeECAT)node.NodeBase, string.Empty, true, "0");
                    }
                }
            }

            this.diagram1.Controller.Guides.Enable = false;
            this.diagram1.DefaultContextMenuEnabled = false;
            this.diagram1.HScroll = true;
            this.diagram1.VScroll = true;
            this.diagram1.View.CustomHandleRenderer = new CustomHandleRenderer();
            // Filter mode greys the diagram and blocks drag and drop, matching the early return in
            // diagram1_KeyUp.
            if (isFilter)
            {
                this.diagram1.View.BackgroundColor = Color.LightGray;
                this.diagram1.Model.BackgroundStyle.Color = Color.LightGray;
                this.diagram1.AllowDrop = false;
            }
            else
            {
                this.diagram1.View.BackgroundColor = Color.White;
            }
            this.diagram1.View.Grid.Visible = false;
            this.diagram1.Model.LineStyle.LineWidth = 0.0f;
            this.diagram1.EventSink.NodeMouseEnter += new NodeMouseEventHandler(EventSink_NodeMouseEnter);
            this.diagram1.EventSink.NodeMouseLeave += new NodeMouseEventHandler(EventSink_NodeMouseLeave);
            // From here on, every model removal goes through EventSink_NodeCollectionChanging and
            // every pin-point change through EventSink_PinPointChanged.
            this.diagram1.Model.EventSink.NodeCollectionChanging += new CollectionExEventHandler(EventSink_NodeCollectionChanging);
            this.diagram1.Model.EventSink.PinPointChanged += new PinPointChangedEventHandler(EventSink_PinPointChanged);
            // Draws the diagram once all settings and handlers are in place.
            Repaint_View();
        }

        /// <summary>
        /// to handle moving station event and calculate index of java-like data structure (station)
        /// </summary>
        /// <param name="moveStation"></param>
        private void HandleMoveStation(Node moveStation)
        {
            bool left = true;       //判斷moveStation是在左邊還是右邊
            bool flag = false;      
            int pos = -1;           //moveStation在data structure(station)中的位置
            int stationId = (int)moveStation.PropertyBag[STATION_ID];
            NodeInfo nodeInfo = Operator.GetNode(stationId);
            // pos is the index within Operator.GetAllNodeId() and advances for every id, including
            // ids with no shape; only draggable stations in the same master or non-master group as
            // the moved one are compared.
            foreach (int node in Operator.GetAllNodeId())
            {
                pos++;
                if (_stationMap.ContainsKey(node))
                {
                    Node station = _stationMap[node];
                    NodeInfo item = Operator.GetNode(node);
                    if (item.IsDrag && (nodeInfo.IsMaster == item.IsMaster) )
                    {
                        if (moveStation.Name == station.Name)
                        {//找到自己了!  開始專注在右邊的station
                            left = false;
                        }
                        else
                        {
                            if (left)
                            {//往左，一定是左插，除非是左不插 （暫不考慮）
                                // Left of its old place, the moved station goes before the first
                                // station whose X exceeds its own. Example: order A, B, C with C
                                // dropped between A and B: at A the test fails, at B it holds with
                                // pos 1, so C moves to index 1.
                                if (moveStation.PinPoint.X < station.PinPoint.X)
                                {
                                    flag = true;
                                    break;
                                }
                                continue;
                            }
                            else
                            {
                                //往右，當你大於右邊第一個，就右插
                                if ( moveStation.PinPoint.X + moveStation.Size.Width > station.PinPoint.X + station.Size.Width)
                                {
                                    // Right of its old place, right edges are compared: passing a
                                    // station's right edge sets the flag and scanning goes on,
                                    // while falling short of one steps pos back and stops.
                                    // Example: order A, B, C with A's right edge dropped between
                                    // B's and C's: at B the flag is set, at C pos goes from 2 to
                                    // 1, so A moves to index 1. Equal right edges change nothing,
                                    // and a scan that ends without a break leaves pos at the last
                                    // index.
                                    flag = true;
                                }
                                else if (moveStation.PinPoint.X + moveStation.Size.Width < station.PinPoint.X + station.Size.Width)
                                { 
                                    //你要插到左邊
                                    pos--;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Nothing is moved or redrawn unless a position change was found; after MoveNode the
            // diagram of every open NWDEForm is rebuilt, not only this one.
            if (flag)
            {
                ProjectInfo.IsOperated = true;
                Operator.MoveNode(Convert.ToInt32(moveStation.PropertyBag[STATION_ID]), pos);
                foreach (NWDEForm tempForm in mainForm.GetAllNWDEForm())
                {
                    tempForm.GetHwConfigDiagram().Refresh_View(true, true, true);
                }
            }
        }

        /// <summary>
        /// handle the connection of station and network after the connection doing
        /// </summary>
        /// <param name="connection">the new connection</param>
        private void HandleNewConnection(Node connection)
        {
            // Mouse position where the drag ended, in diagram coordinates; it picks the network or
            // placeholder the line was dropped on.
            var point = this.diagram1.Controller.MouseLocation;
            // Only the Line shapes drawn from a port are handled; other new shapes are ignored.
            if (connection.Name.StartsWith("Line"))
            {
                if (selectPort == null)
                    return;
                var station = selectPort.Parent as Node;
                var endPoint = station.ConvertToNodeCoordinates((connection as Line).TailEndPoint.Location);
                int stationId = (int)selectPort.PropertyBag[STATION_ID];
                ModuleType moduleType = (ModuleType)selectPort.PropertyBag[MODULE_TYPE];
                int slotIdx = (int)selectPort.PropertyBag[SLOT_IDX];
                int portIdx = (int)selectPort.PropertyBag[PORT_IDX];
                bool isRight = (bool)selectPort.PropertyBag[IS_RIGHT_MODULE];
                ProjectInfo.IsOperated = true;
                // The drawn line is temporary: isRemove is armed so it can be deleted, and any
                // connection is then recorded only in the model.
                isRemove = true;
                DelNodeForDiagram(connection);
                // The tail end of the drawn line, converted to the station's coordinates, must lie
                // inside the selected port; otherwise the drag is dropped and nothing is added.
                if (!selectPort.ContainsPoint(endPoint))
                {
                    selectPort = null;
                    return;
                }
                foreach (int key in Operator.GetAllLineId())
                {
                    if (_networkMap.ContainsKey(key))
                    {
                        Group network = (_networkMap[key]) as Group;
                        if (network.Name.StartsWith("Network"))
                        {
                            // The mouse point is converted into each network group's own
                            // coordinates before testing its networkLine child.
                            var point2 = network.ConvertToNodeCoordinates(point);
                            if (network.Nodes.FindNodeByName("networkLine").ContainsPoint(point2))
                            {
                                network.Nodes.FindNodeByName("networkLine").ShadowStyle.Visible = false;
                                var connectionList = Operator.GetAllConnectionFromLine(key);
                                // A module may join a given network only once: a CPU is matched by
                                // station and type, other modules also by side and slot. The port
                                // index is not compared, so connecting a second port of the same
                                // module to that network is refused too.
                                if (moduleType == ModuleType.CPU)
                                {
                                    connectionList = connectionList.FindAll(delegate(ConnectionInfo c) { return c.NodeId == stationId && c.ModuleType == moduleType; });
                                }
                                else 
                                {
                                    connectionList = connectionList.FindAll(delegate(ConnectionInfo c) { 
                                        return c.NodeId == stationId && c.ModuleType == moduleType && c.IsRightModule == isRight && c.SlotIdx == slotIdx; });
                                }

                                if (connectionList.Count > 0)
                                {
                                    string message = Resource.Resx.MultiLanguage.GetString("NWForm", "PORT_CONNECT_SAME_NETWORK");
                                    string caption = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                                    DevExpress.XtraEditors.XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                                else
                                {
                                    Operator.AddConnection(key, stationId, moduleType, portIdx, isRight, slotIdx);
                                    ConnectionInfo item = Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                                    ModuleInfo masterInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);

                                    mainForm.AddLineForDataExchange(item, masterInfo);
                                }
                                // Whether the connection was added or refused, hitting a network
                                // ends the drag and clears both selections.
                                selectStation = null;
                                selectPort = null;
                                return;
                            }
                        }
                    }
                }

                // Dash lines are placeholders for a new network and are tested against the mouse
                // point in diagram coordinates, without conversion.
                foreach (Node dashLine in _dashNetwork)
                {
                    if (dashLine.ContainsPoint(point))
                    {
                        dashLine.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        dashLine.ShadowStyle.Visible = false;
                        // The placeholder sits at index line count plus one and is removed before
                        // AddLine; a new one is added afterwards only if the count is below
                        // LINE_UPPER_BOUND and at least 2. Example: with 2 lines, placeholder 3 is
                        // removed, AddLine makes 3 lines, and placeholder 4 is added when 3 is
                        // below LINE_UPPER_BOUND.
                        DelDashline(Operator.GetLineCount() + 1);
                        int lineId = Operator.AddLine();
                        if (LINE_UPPER_BOUND > Operator.GetLineCount() && Operator.GetLineCount() >= 2)
                        {
                            AddDashLine(Operator.GetLineCount() + 1);
                        }
                        // The new network's Y grows by NETWORK_GAP per line; bottomStationY is
                        // only ever raised, keeping the stations below at least
                        // STATION_AND_NETWORK_GAP beneath that network.
                        float temp = DEFAULT_MIDDLE_NETWORK_Y + Operator.GetLineCount() * NETWORK_GAP;
                        if (temp + STATION_AND_NETWORK_GAP > this.bottomStationY)
                        {
                            this.bottomStationY = temp + STATION_AND_NETWORK_GAP;
                        }

                        Operator.AddConnection(lineId, stationId, moduleType, portIdx, isRight, slotIdx);
                        ConnectionInfo item = Operator.GetConnection(stationId, moduleType, portIdx, isRight,slotIdx);
                        ModuleInfo masterInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);

                        mainForm.AddLineForDataExchange(item, masterInfo);
                        selectStation = null;
                        selectPort = null;
                        return;
                    }
                }
                // Dropped on neither a network nor a placeholder: no connection is created and the
                // selection is cleared.
                selectStation = null;
                selectPort = null;
            }
        }
    }
}
