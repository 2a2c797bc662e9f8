/*
 * Handles user input on the network diagram and keeps the drawing in step with the network model.
 * Double-clicks on a station, module or network group are hit-tested level by level, in each
 * group's local coordinates. Depending on what was hit, the click opens module configuration (an
 * external process or a bottom tab) or starts a rename. Drops from the tree, the Delete key and
 * the menu items change the model through Operator and mainForm, and then call Refresh_View. The
 * handlers share several fields: isFilter blocks editing, selectStation, selectModule and
 * selectPort hold the current picks, and isRemove lets exactly one removal through the collection
 * guard. Model changes made elsewhere come back through NetworkDataChanged, and a timer blinks
 * module LEDs on the monitored network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using System.Diagnostics;
using EIPBuilder.Utility;
using EIPBuilder.Rtu;

namespace EIPBuilder.EIP
{
    public partial class NetworkDiagram : XtraForm, INetwork_Observer
    {
        #region Event Handle.

        /// <summary>
        /// Resolves the top-level Group under the cursor and branches on its name prefix, "Station"
        /// or "Network". Within a station, children are tested in collection order, and the first
        /// hit that reaches a return ends the handler.
        /// </summary>
        private void diagram1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // While isFilter is set, this handler, DragDrop and KeyUp all return at once, so the
            // diagram cannot be edited.
            if (isFilter) { return; }

            if (e.Button == MouseButtons.Left)
            {
                // GetNodeUnderMouse may return a node that is not a Group; the as-cast then gives
                // null and the click is ignored.
                Group a = diagram1.Controller.GetNodeUnderMouse(e.Location) as Group;
                if (a != null)
                {
                    if (a.Name.StartsWith("Station"))
                    {
                        // Children are hit-tested in the station group's own coordinate space, so
                        // the mouse location is converted first; the same conversion is repeated
                        // one level down for the module.
                        PointF mousedownPoint = a.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                        foreach (Node b in a.Nodes)
                        {
                            // 在Module上double Click a Module 底下的控件, 從這裡開始
                            if (b.Name.Contains("Module") && b.ContainsPoint(mousedownPoint))  // 如果是Module 且 被點到
                            {
                                // selectModule is set as soon as a module is hit, before its body
                                // or label is checked, so it keeps this module even if neither
                                // part was clicked.
                                selectModule = b;
                                PointF modulemousedownPoint = ((Group)b).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                                // Within a module, "bnModule" is the body that opens configuration
                                // and "tnModule" is the label that starts a rename.
                                Node bn_Module = ((Group)b).Nodes.FindNodeByName("bnModule");

                                // 如果有點到BN_Module
                                if (bn_Module != null && bn_Module.ContainsPoint(modulemousedownPoint))
                                {
                                    // 清除所有選取的 全選 背景顏色之類的、
                                    this.diagram1.Controller.SelectionList.Clear();
                                    // 再加上 點到的BN_Module
                                    this.diagram1.Controller.SelectionList.Add(bn_Module);

                                    // For protocols other than EIP, a body click only selects the
                                    // body and then reaches the return below.
                                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                                    {
                                        // These unboxing casts need the PropertyBag entries to
                                        // exist with exactly these types; a missing entry throws
                                        // NullReferenceException and a different type throws
                                        // InvalidCastException.
                                        int stationId = (int)selectModule.PropertyBag[STATION_ID]; // 得到 是哪個Station上面的Module
                                        ModuleType moduleType = (ModuleType)selectModule.PropertyBag[MODULE_TYPE]; //Module 的型別
                                        int slotIdx = (int)selectModule.PropertyBag[SLOT_IDX]; //SlotIdx
                                        bool isRightModule = (bool)selectModule.PropertyBag[IS_RIGHT_MODULE];
                                        NodeInfo sNode = Operator.GetNode(stationId); // 從Operator 從 Station上面的Module
                                        NodeEIP nodeEIP = (NodeEIP)sNode.NodeBase;
                                        // A module is looked up by station, side, slot and type,
                                        // the same four-part key used by the other handlers here.
                                        ModuleInfo moduleInfo = Operator.GetModule(stationId, isRightModule, slotIdx, moduleType); // 得到Module 不然怎麼check

                                        // Modules recognised by IsAHRTU are configured by a
                                        // separate executable instead of the bottom tab, and this
                                        // branch always returns.
                                        if (EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId))  // 如果是 AH16AM10N-5B 這台
                                        {
                                            //if Rtu in menu form, or rtu from open file, ask user to set owner
                                            RtuCommon.AskUserToSetOwner(this, sNode, false);
                                            // If the project came from hardware and the user
                                            // leaves the owner unset, continue moves on to the
                                            // station's next child instead of returning, so a
                                            // later child such as a comment label may still match
                                            // the click.
                                            if (ProjectInfo.IsOpenFromHw && sNode.Owner == null)
                                            {
                                                continue;
                                            }
                                            // save EIP_temp.ini
                                            mainForm.SaveNwListToIniForEip();
                                            ConnectionEds cEds = new ConnectionEds();
                                            cEds.SaveRtuPropertiesInfo(moduleInfo.DescFilePath); //放EDS 和 SlotIdx
                                            // open RTU exe
                                            string wDir = null;
                                            // For station 3 the arguments are the language code,
                                            // then "3", then "1", then the project path wrapped in
                                            // single quotes; the quotes keep a path containing
                                            // spaces together.
                                            string arg = ProjectInfo.LangCode + " " + stationId + " " + 1 + " " + "'" + ProjectInfo.ProjectPath + "'";
                                            try
                                            {
                                                // Only one instance of the configurator is started;
                                                // if one is already running, the user is asked to
                                                // close it and nothing is launched.
                                                if (ProjectInfo.IsProcessOpen("Hardware_Configuration_RIO")) {
                                                    XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "CLOSE_RTU"));
                                                } else {
                                                    Process ps = new Process();
                                                    ps.StartInfo.WorkingDirectory = wDir;
                                                    ps.StartInfo.FileName = ProjectInfo.GetEipExePath() + @"\Hardware_Configuration\Hardware_Configuration_RIO.exe";
                                                    ps.StartInfo.Arguments = arg;
                                                    ps.Start();
                                                }
                                            }
                                            catch
                                            { }
                                            // Returns even when launching threw, because the catch
                                            // above swallows the exception, so the HWCONFIG branch
                                            // is never reached for these modules.
                                            return;
                                        }
                                        
                                        if (HWCONFIG_Enable)  // 如果不是 AH16AM10N-5B
                                        {
                                            // 模組的硬體設定與參數: DDF 以模組 ID (十六進位, 不含 0x) 命名, 只有本廠模組有
                                            if (!String.IsNullOrEmpty(moduleInfo.DeltaModuleId))
                                                nwForm.ShowBottomTab_HwConfig(moduleInfo.DeltaModuleId.Substring(2), sNode);
                                            // Focus goes back to the diagram so that the KeyUp
                                            // handlers for Delete and zoom keep receiving keys
                                            // after the tab opens.
                                            mainForm.SetHwProdListForm();
                                            diagram1.Focus();
                                        }
                                    }
                                    // Any hit on the module body ends the handler, whatever the
                                    // protocol, so the label test below only runs when the body
                                    // was missed.
                                    return;
                                }

                                // Double click on module label to change name
                                TextNode tn_Module = ((Group)b).Nodes.FindNodeByName("tnModule") as TextNode;
                                // The label is tested with the same module-local point as the
                                // body.
                                if (tn_Module != null && tn_Module.ContainsPoint(modulemousedownPoint))
                                {
                                    int stationId = (int)b.PropertyBag[STATION_ID];
                                    ModuleType moduleType = (ModuleType)b.PropertyBag[MODULE_TYPE];
                                    NodeInfo nodeInfo = Operator.GetNode(stationId);
                                    this.diagram1.Controller.SelectionList.Clear();
                                    this.diagram1.Controller.SelectionList.Add(tn_Module);

                                    // A CPU module on a station whose IsDrag flag is false cannot
                                    // be renamed; the user gets a warning and the handler stops.
                                    if (!nodeInfo.IsDrag && moduleType == ModuleType.CPU)
                                    {
                                        string message = Resource.Resx.MultiLanguage.GetString("NWForm", "SCANNER_CANNOT_RENAME");
                                        string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                                        XtraMessageBox.Show(message, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    // Under ECAT the label is only selected, not renamed.
                                    if (ProjectInfo.BuilderCode != NodeProtocol.ECAT)
                                    {
                                        RenameNode(tn_Module);
                                    }
                                    return;
                                }
                            }
                            // Double click on station label to change name
                            if (b.Name.StartsWith("tnComment") && b.ContainsPoint(mousedownPoint))  //點到station 底下的Comment 則變成編輯狀態
                            {
                                // As in the other rename branches, the selection is reset to just
                                // this label before RenameNode is called.
                                this.diagram1.Controller.SelectionList.Clear();
                                this.diagram1.Controller.SelectionList.Add(b);
                                RenameNode(b as TextNode);
                                return;
                            }
                        }
                    }
                    else if (a.Name.StartsWith("Network"))
                    {
                        // On a network group only the "tnNetwork" label responds; a double-click
                        // anywhere else on the network does nothing.
                        PointF mousedownPoint = a.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                        TextNode tn_Network = a.Nodes.FindNodeByName("tnNetwork") as TextNode;

                        if (tn_Network != null && tn_Network.ContainsPoint(mousedownPoint))
                        {
                            this.diagram1.Controller.SelectionList.Clear();
                            this.diagram1.Controller.SelectionList.Add(tn_Network);
                            RenameNode(tn_Network);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The dragged TreeNode goes to mainForm.AddStation, which returns a station id; the rest
        /// runs only if _stationMap already holds a diagram node for that id.
        /// </summary>
        private void diagram1_DragDrop(object sender, DragEventArgs e)
        {
            if (isFilter) { return; }

            TreeNode selectNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            int stationID = mainForm.AddStation(selectNode, null);

            if (!(_stationMap.ContainsKey(stationID)))
                return;
            else
            {
                Node station = _stationMap[stationID];
                // Drop coordinates come in screen pixels, so they are converted to client
                // coordinates and then to model coordinates before the station is pinned there.
                System.Drawing.Point p = this.diagram1.PointToClient(new System.Drawing.Point(e.X, e.Y));
                System.Drawing.Point point = ((Controller)this.diagram1.Controller).ConvertToModelCoordinates(p);
                station.SetPinPoint(point, units);
                //store the location of station for moving new station in future.
                HandleMoveStation(station);

                // EtherCAT stations are connected through their CPU module as soon as they are
                // dropped; KeyUp later refuses to delete ECAT connections.
                if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                {
                    Operator.AddConnection(0, (int)station.PropertyBag[STATION_ID], ModuleType.CPU, 0, false, -1);
                }

                // The view is refreshed before the EIP station info tab is shown, so the new
                // station is already drawn.
                Refresh_View(true, true, true); //Refresh out new station
                if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                {
                    int stationId = (int)station.PropertyBag[STATION_ID];
                    NodeInfo nodeInfo = Operator.GetNode(stationId);
                    if (nwForm != null)
                    {
                        this.nwForm.ShowBottomTab_StationInfo(nodeInfo, nodeInfo.CpuModule);
                    }
                }
            }
        }

        /// <summary>
        /// Delete removes the selected station when selectStation is set; otherwise it removes a
        /// single selected connection line. Zoom is handled afterwards whether or not Delete was
        /// pressed.
        /// </summary>
        private void diagram1_KeyUp(object sender, KeyEventArgs e)
        {
            if (isFilter) { return; }

            if (e.KeyCode == Keys.Delete)
            {
                // 刪除工作站
                if (this.selectStation != null)
                {
                    int stationId = (int)selectStation.PropertyBag[STATION_ID];
                    NodeInfo nodeInfo = Operator.GetNode(stationId);

                    // Only stations with IsDrag set can be deleted, and under ECAT the master
                    // station never can be.
                    if (nodeInfo.IsDrag)
                    {
                        //EtherCAT master cannot be delete
                        if (ProjectInfo.BuilderCode == NodeProtocol.ECAT && nodeInfo.IsMaster)
                        {
                            return;
                        }
                        DeleteStationDialog(); 
                    }
                }
                else
                {
                    //Delete connection to disconnect network and station
                    if (diagram1.Controller.SelectionList.Count == 1 && diagram1.Controller.SelectionList.First.Name.StartsWith("Connection"))
                    {
                        // EtherCat 不能刪除connection
                        if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                        {
                            return;
                        }

                        // 刪除連接
                        Line selectConnection = this.diagram1.Controller.SelectionList.First as Line;
                        // <繼承Propertybag[Network],Property[STATION],Property[MODULE_TYPE],Property[SLOT_IDX], Property[PORT_IDX],[PORT_IDX]>
                        int networkId = (int)selectConnection.PropertyBag[NETWORK_ID];
                        int stationId = (int)selectConnection.PropertyBag[STATION_ID];
                        ModuleType moduleType = (ModuleType)selectConnection.PropertyBag[MODULE_TYPE];
                        int slotIdx = (int)selectConnection.PropertyBag[SLOT_IDX];
                        int portIdx = (int)selectConnection.PropertyBag[PORT_IDX];
                        bool isRight = (bool)selectConnection.PropertyBag[IS_RIGHT_MODULE];

                        // The connection and module are read before removal, because both the
                        // warning check and DeleteLineForDataExchange need them.
                        ConnectionInfo cInfo = this.Operator.GetConnection(stationId, moduleType, portIdx, isRight, slotIdx); // 拿Connection
                        ModuleInfo mInfo = this.Operator.GetModule(stationId, isRight, slotIdx, moduleType); // 拿Module

                        // The warning only informs: after OK, the data-exchange lines and the
                        // connection are removed anyway.
                        if (this.mainForm.ShowDeleteWarning(cInfo, mInfo))
                        {
                            string message = Resource.Resx.MultiLanguage.GetString("NWForm", "DATA_EXCHANGE");  //"One or more exchange data are using device(s) in this node. ";
                            string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING"); //"Warning!!";
                            XtraMessageBox.Show(message, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        this.mainForm.DeleteLineForDataExchange(cInfo, mInfo);
                        this.Operator.RemoveConnection(stationId, moduleType, portIdx, isRight, slotIdx);
                        // Owners are re-checked after the connection topology changes.
                        RtuCommon.CheckAllRtuOwner();

						// When the last connection of a network is removed, the network gets its
						// own handling before the view is refreshed.
						if (this.Operator.GetLineConnectionCount(networkId) == 0)
                        {
                            this.HandleNoConnectionNetwork(networkId);
                        }
                        Refresh_View(true, true, true);
                    }
                }
                
            }
            // Zoom is read on KeyUp because KeyDown marks every key as handled.
            if (e.Control && e.KeyCode == Keys.Add)
                this.diagram1.View.ZoomIn(); 
            else if (e.Control && e.KeyCode == Keys.Subtract)
                this.diagram1.View.ZoomOut();
        }

        /// <summary>
        /// Every key press is marked handled here, so the responses to keys happen only in KeyUp.
        /// </summary>
        private void diagram1_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Every removal from the node collection is cancelled by default. A removal goes through
        /// only while isRemove is set and the node's name matches one of the listed prefixes. The
        /// flag is then cleared, so each allowed removal needs isRemove set again. Changes other
        /// than Remove are never touched.
        /// </summary>
        private void EventSink_NodeCollectionChanging(CollectionExEventArgs evtArgs)
        {
            if (evtArgs.ChangeType == CollectionExChangeType.Remove)
            {
                evtArgs.Cancel = true;
                Node n = evtArgs.Element as Node;

                if (this.isRemove)
                {
                    if (n.Name.StartsWith("Station") || n.Name.StartsWith("bnModule")  //禁止刪除Module 所以用Station
                        || n.Name.StartsWith("Line") || n.Name.StartsWith("dashLine")
                        || n.Name.StartsWith("Connection") || n.Name.StartsWith("ConnStatus")
                        || n.Name.StartsWith("Network") || n.Name.StartsWith("MonitorIcon"))
                    {
                        evtArgs.Cancel = false;
                        this.isRemove = false;
                    }
                }
            }
        }

        /// <summary>
        /// While a station is being moved, isMove is set and that station's connection lines are
        /// hidden.
        /// </summary>
        private void EventSink_PinPointChanged(PinPointChangedEventArgs evtArgs)
        {
            // 當移動到station的時候
            if (evtArgs.NodeAffected.Name.StartsWith("Station"))
            {
                isMove = true; //當下正在移動station 為了讓Network不會亂移動
                Node node = evtArgs.NodeAffected as Node; //準備要移動的station
                int stationId = (int)node.PropertyBag[STATION_ID]; //要移動的station id
                NodeInfo nodeInfo = Operator.GetNode(stationId); //nodeinfo of station
                foreach (Node item in _connection)
                {
                    if ((int)item.PropertyBag[STATION_ID] == stationId)
                    {
                        // Setting Visible to false keeps the line nodes in _connection, so they
                        // can be shown again once the view is redrawn.
                        item.Visible = false; //移動時把所有和工作站的連線刪除
                    }
                }
            }
        }

        private void EventSink_NodeMouseLeave(NodeMouseEventArgs evtArgs)
        {
            // The cursor is Default off nodes and Arrow over them; see NodeMouseEnter.
            diagram1.Controller.ActiveTool.ActionCursor = Cursors.Default;
        }

        private void EventSink_NodeMouseEnter(NodeMouseEventArgs evtArgs)
        {
            diagram1.Controller.ActiveTool.ActionCursor = Cursors.Arrow;
        }

        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            System.Globalization.CultureInfo culture = Infralution.Localization.CultureManager.ApplicationUICulture;
        }

        /// <summary>
        /// Deletes the current station through the same dialog that the Delete key uses.
        /// </summary>
        private void deleteTheStationToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DeleteStationDialog();
        }

        private void fastConnectToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenFastConnectDialog();
        }

        #endregion Event Handling.

        /// <summary>
        /// Opens the data-exchange form for the connection on the selected port. The port's
        /// highlight is cleared first, and the form opens only when exactly one matching connection
        /// exists.
        /// </summary>
        private void dataExchangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // check module is selected
            if (selectPort == null)	//check the object is existed in the diagram
            {
                string message = Resource.Resx.MultiLanguage.GetString("NWForm", "NOT_SELECTPORT");
                string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                XtraMessageBox.Show(message, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            selectPort.LineStyle.LineColor = Color.Black;
            selectPort.LineStyle.LineWidth = 1;

            int stationId = (int)selectPort.PropertyBag[STATION_ID];
            int networkId = (int)selectPort.PropertyBag[NETWORK_ID];
            bool isRight = (bool)selectPort.PropertyBag[IS_RIGHT_MODULE];
            int slotIdx = (int)selectPort.PropertyBag[SLOT_IDX];
            int portIdx = (int)selectPort.PropertyBag[PORT_IDX];
            // The module type is read from selectModule, not selectPort, so both fields must be
            // set before this menu is used.
            ModuleType moduleType = (ModuleType)selectModule.PropertyBag[MODULE_TYPE];
            DETimeInfo deTime = Operator.GetNode(stationId).CpuModule.CreateTime;
            NodeInfo nInfo = Operator.GetNode(stationId);
            ModuleInfo mInfo = null;

            // 找到所有的Connection... 如果是Station 是比較特別的...
            List<ConnectionInfo> connList = Operator.GetAllConnection(stationId, networkId);
            // For a CPU, connections are matched by type and port only, so side and slot are
            // ignored. For any other module, side, type, slot and port must all match; for
            // example, a right-side module in slot 2, port 1 matches only connections with exactly
            // those values.
            if (moduleType == ModuleType.CPU)
            {
                mInfo = Operator.GetCpuModule(stationId);
                connList = connList.FindAll(c => c.ModuleType == moduleType && c.PortIdx == portIdx);
            }
            else
            {
                mInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                connList = connList.FindAll(c => c.IsRightModule == isRight && c.ModuleType == moduleType &&
                                            c.SlotIdx == slotIdx && c.PortIdx == portIdx);
            }

            // 找到了 但是有兩個 重複主意 異常
            if (connList.Count > 1) //if connections count is more than 1, output a message.
            {
                string message = Resource.Resx.MultiLanguage.GetString("NWForm", "DUPLICATION_CONNECTION");//this moment data exchange could not support multi-connection condition.";
                string warn = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                XtraMessageBox.Show(message, warn, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else if (connList.Count == 1) // 只有一個
            {
                ConnectionInfo selectConnection = connList[0];
                mainForm.CreateNWDEForm(nInfo, mInfo, selectConnection);
            }
        }

        /// <summary>
        /// On each tick, every station that is drawn, connected to monitorNetworkId and currently
        /// visible has the LEDs of its modules updated. A status of 2 flips the LED between lime
        /// and black, and 3 flips it between red and black. For example, a lime LED with status 2
        /// turns black on this tick and lime again on the next. Other status values leave the
        /// colour as it is.
        /// </summary>
        private void flashLEDTimer_Tick(object sender, EventArgs e)
        {
            foreach (int stationId in Operator.GetAllNodeId())
            {
                //Change station LED
                if (_stationMap.ContainsKey(stationId))
                {
                    if (Operator.IsExistsNodeConnectLine(stationId, monitorNetworkId))
                    {
                        Group station = _stationMap[stationId] as Group;            //Check whether this node is in this network
                        if (!IsVisibleRightNow(station))
                        {
                            continue;
                        }
                        //Change module LED
                        foreach (Node modulenode in station.Nodes)
                        {
                            if (modulenode.Name.Contains("Module"))
                            {
                                Group module = modulenode as Group; //station底下的Modules
                                Node rLED = module.Nodes.FindNodeByName("RLED");
                                Node eLED = module.Nodes.FindNodeByName("ELED");
                                RoundRect msLED = module.Nodes.FindNodeByName("MSLED") as RoundRect;
                                RoundRect nsLED = module.Nodes.FindNodeByName("NSLED") as RoundRect;
                                int sId = (int)module.PropertyBag[STATION_ID];
                                ModuleType moduleType = (ModuleType)module.PropertyBag[MODULE_TYPE];
                                int slotIdx = (int)module.PropertyBag[SLOT_IDX];
                                bool isRight = (bool)module.PropertyBag[IS_RIGHT_MODULE];
                                ModuleInfo moduleInfo = Operator.GetModule(sId, isRight, slotIdx, moduleType);
                                int missCount = (int)module.PropertyBag[MISS_COUNT];
                                // LEDs blink only while the module's MISS_COUNT is 0 or 1; from 2
                                // upward they are left as they are.
                                if (missCount < 2)
                                {
                                    int msLEDstatus = Convert.ToInt32(module.PropertyBag[MSLED_STATUS]);
                                    int nsLEDstatus = Convert.ToInt32(module.PropertyBag[NSLED_STATUS]);
                                    if (msLEDstatus == 2)
                                    {
                                        msLED.FillStyle.Color = (msLED.FillStyle.Color == Color.Lime) ? Color.Black : Color.Lime;
                                    }
                                    else if (msLEDstatus == 3)
                                    {
                                        msLED.FillStyle.Color = (msLED.FillStyle.Color == Color.Red) ? Color.Black : Color.Red;
                                    }
                                    if (nsLEDstatus == 2)
                                    {
                                        nsLED.FillStyle.Color = (nsLED.FillStyle.Color == Color.Lime) ? Color.Black : Color.Lime;
                                    }
                                    else if (nsLEDstatus == 3)
                                    {
                                        nsLED.FillStyle.Color = (nsLED.FillStyle.Color == Color.Red) ? Color.Black : Color.Red;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #region INetwork_Observer 成員
        /// <summary>
        /// Call this method when network data has been changed.
        /// </summary>
        void INetwork_Observer.NetworkDataChanged(NwEventArgs e)
        {
            // Deleting or adding a station triggers a full view refresh. Network and connection
            // events update only their own element, and modify events redraw a single station or
            // network. Event types not listed here are ignored.
            switch (e.EventType)
            {
                case NwEventArgs.Event.DeletingStation:
                    this.DelStation(e.NodeId);
                    Refresh_View(true, true, true);
                    break;
                case NwEventArgs.Event.DeletingNetwork:
                    // For network and connection events, e.Object must be a LineInfo or
                    // ConnectionInfo; otherwise the as-cast gives null and the property access
                    // throws.
                    LineInfo lInfo = e.Object as LineInfo;
                    this.DelNetwork(lInfo.Id);
                    break;
                case NwEventArgs.Event.DeletingConnection:
                    ConnectionInfo cInfo = e.Object as ConnectionInfo;
                    this.DelConnection(cInfo.LineId, cInfo.NodeId, cInfo.ModuleType, cInfo.PortIdx, cInfo.IsRightModule, cInfo.SlotIdx);
                    break;
                case NwEventArgs.Event.AddStation:
                    this.AddStation(e.NodeId);
                    Refresh_View(true, true, true);
                    break;
                case NwEventArgs.Event.AddNetwork:
                    LineInfo lInfo1 = e.Object as LineInfo;
                    this.AddNetwork(lInfo1.Id);
                    break;
                case NwEventArgs.Event.AddConnection:
                    ConnectionInfo cInfo1 = e.Object as ConnectionInfo;
                    this.AddConnection(cInfo1.LineId, cInfo1.NodeId, cInfo1.ModuleType, cInfo1.PortIdx, cInfo1.IsRightModule, cInfo1.SlotIdx);
                    break;
                case NwEventArgs.Event.ModifyIPAddr:
                    this.RefreshStation_View(e.NodeId);
                    break;
                case NwEventArgs.Event.ModifyModuleName:
                    this.RefreshStation_View(e.NodeId);
                    break;
                case NwEventArgs.Event.ModifyNetworkName:
                    LineInfo lInfo2 = e.Object as LineInfo;
                    this.RefreshNetwork_View(lInfo2.Id);
                    break;
                case NwEventArgs.Event.ModifyStationRemark:
                    this.RefreshStation_View(e.NodeId);
                    break;
                case NwEventArgs.Event.MoveStation:
                    Refresh_View(true, true, true);
                    break;
                case NwEventArgs.Event.ChangeDescFilePath:
                    mainForm.GetNWForm().EdsParamForm.LoadForm();
                    break;
            }
        }
        #endregion observer

        /// <summary>
        /// Menu version of the double-click launch, for modules recognised by IsAHRTU. Here the
        /// owner is asked for only when the project came from hardware, an unset owner stops the
        /// launch, and there is no check for a running instance. Any other module does nothing.
        /// </summary>
        private void launchHWCONFIGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The station id comes from selectStation while the module fields come from
            // selectModule, so both must be set when the menu opens.
            int stationId = (int)selectStation.PropertyBag[STATION_ID];
            ModuleType moduleType = (ModuleType)selectModule.PropertyBag[MODULE_TYPE];
            int slotIdx = (int)selectModule.PropertyBag[SLOT_IDX];
            bool isRightModule = (bool)selectModule.PropertyBag[IS_RIGHT_MODULE];
            NodeInfo sNode = Operator.GetNode(stationId);
            NodeEIP nodeEIP = (NodeEIP)sNode.NodeBase;
            ModuleInfo moduleInfo = Operator.GetModule(stationId, isRightModule, slotIdx, moduleType);

            if (EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId))
            {
                //if Rtu in menu form, or rtu from open file, ask user to set owner
                if (ProjectInfo.IsOpenFromHw)
                {
                    RtuCommon.AskUserToSetOwner(this, sNode, false);
                    if (sNode.Owner == null)
                    {
                        return;
                    }
                }
                // save EIP_temp.ini
                mainForm.SaveNwListToIniForEip();

                // open RTU exe
                string wDir = null;
                string arg = ProjectInfo.LangCode + " " + stationId + " " + 1 + " " + "'" + ProjectInfo.ProjectPath + "'";
                try
                {

                    Process ps = new Process();
                    ps.StartInfo.WorkingDirectory = wDir;
                    ps.StartInfo.FileName = ProjectInfo.GetEipExePath() + @"\Hardware_Configuration\Hardware_Configuration_RIO.exe";
                    ps.StartInfo.Arguments = arg;
                    ps.Start();
                }
                catch
                { }
            }
        }

        private void setOwnerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int stationId = (int)selectStation.PropertyBag[STATION_ID];
            NodeInfo sNode = Operator.GetNode(stationId);
            // Passes true as the last argument, while both launch paths pass false.
            RtuCommon.AskUserToSetOwner(this, sNode, true);
        }
    }
}
