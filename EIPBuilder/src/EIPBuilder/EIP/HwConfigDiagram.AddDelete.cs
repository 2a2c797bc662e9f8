/*
 * Keeps the diagram view of stations, networks, dash lines, connection lines and the monitor icon
 * in step with the model reached through Operator, and also covers the delete-station dialog,
 * context menus, icon paths, visibility tests and the start of monitoring. The view nodes are
 * tracked in _stationMap, _networkMap, _connection and _dashNetwork, and each removal sets
 * isRemove to true just before DelNodeForDiagram. When nwdeForm is set, the diagram shows a single
 * network (TLineId), and adds or deletes aimed at any other network return at once. Most calls
 * that change the layout also set ProjectInfo.IsOperated and refresh which MainForm functions are
 * enabled.
 */
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Resource.Resx;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace EIPBuilder.EIP
{
    public partial class HwConfigDiagram : DevExpress.XtraEditors.XtraForm, INetwork_Observer
    {
        //<summary>
        //如果載入頁面後需要顯示檔監控狀態在用此方法
        //即在View層加上MonitorIcon
        //</summary>
        public Node AddMonitorIcon_View(int networkId)
        {
            // With no network node mapped for this id, null is returned, so AddMonitorIcon reports
            // false and monitorIconNode ends up null.
            if (!_networkMap.ContainsKey(networkId))
            {
                return null;
            }
            Node node = _networkMap[networkId];

            // Add MonitorIcon (ViewUI)
            BitmapNode monitorIconNode = new BitmapNode(
                System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "EIPBuilder.Resources.Icons.Online.ico"));
            // The icon sits 10 units left of and 5 units below the network node's pin point; for
            // example, a pin at (200, 100) puts the icon at (190, 105), sized 16 by 16.
            PointF nodePf = ((IUnitIndependent)node).GetPinPoint(units);
            nodePf.X = nodePf.X - 10f;
            nodePf.Y = nodePf.Y + 5f;
            ((IUnitIndependent)monitorIconNode).SetPinPoint(nodePf, units);
            SizeF size = new SizeF(16f, 16f);
            ((IUnitIndependent)monitorIconNode).SetSize(size, units);
            // The icon cannot be selected or moved, has no central port and draws no outline.
            monitorIconNode.EditStyle.AllowSelect = false;
            monitorIconNode.EditStyle.AllowMoveX = false;
            monitorIconNode.EditStyle.AllowMoveY = false;
            monitorIconNode.EnableCentralPort = false;
            monitorIconNode.LineStyle.LineWidth = 0.0f;
            monitorIconNode.Name = "MonitorIcon";
            AddNodeForDiagram(monitorIconNode);

            return monitorIconNode;
        }

        /// <summary>
        /// Add Station (View and Model)
        /// </summary>
        public Node AddStation(int stationId)
        {
            // In the single-network view, stations are only added by AddConnection for the shown
            // network, so a direct add returns null here.
            if (nwdeForm != null)
                return null;
            // The station view is built from the model's NodeInfo, so the node must already exist
            // in Operator.
            NodeInfo node = Operator.GetNode(stationId);

            return AddStation_View(node);
        }
        /// <summary>
        /// Delete Station (View and Model)
        /// </summary>
        public bool DelStation(int stationId)
        {            
            // An unknown station id returns false and nothing changes.
            if (!_stationMap.ContainsKey(stationId))
            {
                return false;
            }
            ProjectInfo.IsOperated = true;
            Node node = _stationMap[stationId];
            // The width is read before the node is removed so that topStationX can be shrunk by it
            // further down.
            float tmpWidth = node.Size.Width;          //拖譖Station寬度
            isRemove = true;
            DelNodeForDiagram(node);
            _stationMap.Remove(stationId);

            if (nwForm != null)
            {
                nwForm.ClearTabPages();
            }

            // Every connection line of the station is taken off the diagram first, and the list is
            // pruned with RemoveAll only after the loop, because the foreach cannot remove items
            // from the list it is walking.
            foreach (Node n in _connection)
            {
                if ((int)n.PropertyBag[STATION_ID] == stationId)
                {
                    isRemove = true;
                    DelNodeForDiagram(n);
                }
            }
            _connection.RemoveAll(s => (int)s.PropertyBag[STATION_ID] == stationId);

            // Any network left with no connections at all goes to HandleNoConnectionNetwork.
            foreach (int lineId in Operator.GetAllLineId())
            {
                if (Operator.GetLineConnectionCount(lineId) == 0)
                    HandleNoConnectionNetwork(lineId);
            }
            
            // The middle line becomes the larger of topStationX and bottomStationX minus
            // DEFAULT_TOP_STATION_X, and never less than NETWORK_MIN_SIZE.
            topStationX -= tmpWidth;
            float tmpSizeX = topStationX > bottomStationX ? topStationX : bottomStationX;
            if (tmpSizeX - DEFAULT_TOP_STATION_X < NETWORK_MIN_SIZE)
                middleLineWidth = NETWORK_MIN_SIZE;
            else
                middleLineWidth = tmpSizeX - DEFAULT_TOP_STATION_X;
            // Upload and download stay enabled only while more than one node remains in the model.
            if (Operator.GetNodeCount() > 1)
                mainForm.EnabledProjectUpDownloader(true);
            else
                mainForm.EnabledProjectUpDownloader(false);
            return true;
        }
        /// <summary>
        /// Delete Station For Data Exchange Filter
        /// </summary>
        private bool DelStationForFilter(int stationId)
        {
            // Removes the station and its connection lines exactly as DelStation does, but does
            // not mark the project changed, clear tab pages, handle empty networks or adjust
            // widths.
            if (!_stationMap.ContainsKey(stationId))
            {
                return false;
            }
            Node node = _stationMap[stationId];
            isRemove = true;
            DelNodeForDiagram(node);
            _stationMap.Remove(stationId);


            foreach (Node n in _connection)
            {
                if ((int)n.PropertyBag[STATION_ID] == stationId)
                {
                    isRemove = true;
                    DelNodeForDiagram(n);
                }
            }
            _connection.RemoveAll(s => (int)s.PropertyBag[STATION_ID] == stationId);

            return true;
        }

        /// <summary>
        /// Add a Network (View and Model)
        /// </summary>
        public Node AddNetwork(int networkId)
        {
            // In the single-network view, only the shown network may be added.
            if (nwdeForm != null && nwdeForm.TLineId != networkId)
                return null;

            ProjectInfo.IsOperated = true;
            // The model gets its name first, for example id 3 becomes "Network_3", and the view is
            // then built from that LineInfo.
            Operator.SetLineName(networkId, "Network_" + networkId);
            LineInfo info = Operator.GetLine(networkId);

            return AddNetwork_View(info);
        }
        
        /// <summary>
        /// Delete Network (View and Model)
        /// </summary>
        private bool DelNetwork(int networkId)
        {
            // Only the view node is removed here; an unmapped id returns false.
            if (!_networkMap.ContainsKey(networkId))
            {
                return false;
            }
            
            ProjectInfo.IsOperated = true;
            Node node = _networkMap[networkId];
            isRemove = true;
            DelNodeForDiagram(node);
            _networkMap.Remove(networkId);

            return true;
        }

        private Node AddDashLine(int locationNo)
        {
            return AddDashLine_View(locationNo);
        }

        /// <summary>
        /// Del a Dash line for gap (View and Model)
        /// </summary>
        private bool DelDashline(int locationNo)
        {
            // Takes the first dash line whose name contains "dashLine" followed by the number, and
            // returns false when there is none.
            Node dashLine = _dashNetwork.Find(s => s.Name.Contains("dashLine" + locationNo));
            if (dashLine == null)
                return false;
            isRemove = true;
            _dashNetwork.Remove(dashLine);
            DelNodeForDiagram(dashLine);
            return true;
        }


        /// <summary>
        /// Add a Connection (View and Model)
        /// </summary>
        public Node AddConnection(int networkId, int stationId, ModuleType moduleType, int portIdx,
            bool isRightModule = false, int slotIdx = -1)
        {
            // In the single-network view, other networks are ignored; for the shown network, the
            // station view is added and refreshed first so that the new line has a station to
            // attach to.
            if (nwdeForm != null && nwdeForm.TLineId != networkId)
                return null;
            if (nwdeForm != null && nwdeForm.TLineId == networkId)
            {
                NodeInfo node = Operator.GetNode(stationId);
                AddStation_View(node);
                Refresh_View(true, true, true);
            }
            ProjectInfo.IsOperated = true;
            // Online functions are enabled once the model holds at least one connection.
            if (Operator.GetConnectionCount() > 0)
                mainForm.EnabledOnlineFunction(true);
            else
                mainForm.EnabledOnlineFunction(false);
            return AddConnectionLine_View(networkId, stationId, moduleType, portIdx, isRightModule, slotIdx);
        }

        /// <summary>
        /// Del a Connection (View and Model)
        /// </summary>
        public bool DelConnection(int networkId, int stationId, ModuleType moduleType, int portIdx,
            bool isRightModule = false, int slotIdx = -1)
        {
            if (nwdeForm != null && nwdeForm.TLineId != networkId)
                return false;
            // A line matches only when all six properties agree: station, network, module type,
            // side, slot and port.
            bool isExist = _connection.Exists(c => (int)c.PropertyBag[STATION_ID] == stationId && (int)c.PropertyBag[NETWORK_ID] == networkId && (ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType && (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRightModule && (int)c.PropertyBag[SLOT_IDX] == slotIdx && (int)c.PropertyBag[PORT_IDX] == portIdx);
            if (!isExist)
                return false;
            Node connection = _connection.Find(c =>
                ((int)c.PropertyBag[STATION_ID] == stationId && (int)c.PropertyBag[NETWORK_ID] == networkId && (ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType && (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRightModule && (int)c.PropertyBag[SLOT_IDX] == slotIdx && (int)c.PropertyBag[PORT_IDX] == portIdx));
            
            ProjectInfo.IsOperated = true;

            Group station = _stationMap[stationId] as Group;
            Group module = null;

            // The module group is found by name: "cpuModule" for the CPU, otherwise "leftModule"
            // or "rightModule" plus the slot, for example slot 2 on the right gives
            // "rightModule2".
            if (moduleType == ModuleType.CPU)
                module = station.Nodes.FindNodeByName("cpuModule") as Group;
            else if (moduleType == ModuleType.NORMAL && !isRightModule)
                module = station.Nodes.FindNodeByName("leftModule" + slotIdx) as Group;
            else if (moduleType == ModuleType.NORMAL && isRightModule)
                module = station.Nodes.FindNodeByName("rightModule" + slotIdx) as Group;
            // The port is named "Port" plus portIdx; it is marked unused and its NETWORK_ID is
            // reset to -1.
            Node port = module.Nodes.FindNodeByName("Port" + portIdx);
            port.PropertyBag[PORT_USE] = false;
            port.PropertyBag[NETWORK_ID] = -1;
            isRemove = true;
            DelNodeForDiagram(connection);
            _connection.Remove(connection);

            // In the single-network view, when the model counts one connect line between the
            // station and this network, the station is also removed from this view and the view is
            // refreshed.
            if (nwdeForm != null && Operator.GetNodeConnectLineCount(stationId, networkId) == 1)
            {
                DelStation(stationId);
                Refresh_View(true, true, true);
            }

            // Online functions stay enabled only while the model counts more than one connection.
            if (Operator.GetConnectionCount() > 1)
                mainForm.EnabledOnlineFunction(true);
            else
                mainForm.EnabledOnlineFunction(false);
            return true;
        }

        /// <summary>
        /// Model呼叫此方法做MonitorIcon的Add動作
        /// </summary>
        /// <param name="networkId"></param>
        public bool AddMonitorIcon(int networkId)
        {
            // The node is kept in monitorIconNode so that DelMonitorIcon can remove it later.
            monitorIconNode = AddMonitorIcon_View(networkId);
            return monitorIconNode == null ? false : true;
        }

        /// <summary>
        /// Model呼叫DelMonitorIcon時會做的動作
        /// </summary>
        public bool DelMonitorIcon()
        {
            // The removal happens between BeginUpdate and EndUpdate; when there is no icon, false
            // is returned.
            if (monitorIconNode != null)
            {
                diagram1.Model.BeginUpdate();
                isRemove = true;
                DelNodeForDiagram(monitorIconNode);
                monitorIconNode = null;
                diagram1.Model.EndUpdate();
                return true;
            }
            
            return false;
        }

        public void DeleteStationDialog()
        {
            // While monitoring is running, deletion is refused with a warning.
            if (ProjectInfo.IsMonitor)
            {
                string content = MultiLanguage.GetString("NWForm", "DELETE_STATION_DISABLED");
                string text = MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(content, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string message = MultiLanguage.GetString("NWForm", "DELETE_STATION_MESSAGE");
            string confirm = MultiLanguage.GetString("Common", "CONFIRM");
            DialogResult dr =
                DevExpress.XtraEditors.XtraMessageBox.Show(message, confirm,
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            
            if (dr == DialogResult.Yes)
            {
                // The station id is read before selectStation is cleared, and the station is made
                // the only selected node.
                int stationId = (int)selectStation.PropertyBag[STATION_ID];
                diagram1.Controller.SelectionList.Clear();
                diagram1.Controller.SelectionList.Add(selectStation);
                selectStation = null;
                ModuleInfo module = null;
                
                // delete CPU module's lines 
                module = Operator.GetCpuModule(stationId);
                // Each connection from the CPU module goes to DeleteLineForDataExchange together
                // with the module it belongs to.
                List<ConnectionInfo> connectionsFromCpu = Operator.GetAllConnectionFromModule(stationId, ModuleType.CPU, false, -1);
                foreach (ConnectionInfo con in connectionsFromCpu)
                {
                    mainForm.DeleteLineForDataExchange(con, module);
                }

                // delete left normal modules' lines 
                for (int slotIdx = 0; slotIdx < 96; slotIdx++)
                {
                    // Slots 0 to 95 on the left side are checked; slots with no module return null
                    // and are skipped.
                    module = Operator.GetModule(stationId, false, slotIdx, ModuleType.NORMAL);
                    if (module != null)
                    {
                        List<ConnectionInfo> connectionsFromLeftModule = Operator.GetAllConnectionFromModule(stationId, module.Type, false, slotIdx);
                        foreach (ConnectionInfo con in connectionsFromLeftModule)
                        {
                            mainForm.DeleteLineForDataExchange(con, module);
                        }
                    }
                }

                // delete right normal modules' lines 
                for (int slotIdx = 0; slotIdx < 96; slotIdx++)
                {
                    // The same scan of slots 0 to 95 is repeated for the right side.
                    module = Operator.GetModule(stationId, true, slotIdx, ModuleType.NORMAL);
                    if (module != null)
                    {
                        List<ConnectionInfo> connectionsFromRightModule = Operator.GetAllConnectionFromModule(stationId, module.Type, true, slotIdx);
                        foreach (ConnectionInfo con in connectionsFromRightModule)
                        {
                            mainForm.DeleteLineForDataExchange(con, module);
                        }
                    }
                }

                // Under EtherCAT, the station is also dropped from TagForIsp; the model node is
                // removed last, after all of its data-exchange lines.
                if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                    ECATBuilder.TagForIsp.RemoveNode((uint)stationId);
                Operator.RemoveNode(stationId);
            }
        }

        /// <summary>
        /// Resize diagram's model document size
        /// </summary>
        private void ResizeDiagram()
        {
            // When called from another thread, the call is passed to the UI thread with Invoke and
            // this call then returns.
            if (diagram1.InvokeRequired)
            {
                ResizeDiagramCallBack crossThreadCall = new ResizeDiagramCallBack(ResizeDiagram);
                this.Invoke((Delegate)crossThreadCall);
                return;
            }

            // Width is the larger of topStationX and bottomStationX plus STATION_GAP, raised to at
            // least the control width and to at least 750; for example, 700 on a 600-wide control
            // becomes 750.
            float maxModelWidth =
                topStationX > bottomStationX ? topStationX + STATION_GAP : bottomStationX + STATION_GAP;
            // Height is the bottom row's Y plus its tallest station, raised to at least the
            // control height.
            float maxModelHeight = bottomStationY + bottomStationMaxHeight;

            if (maxModelWidth < this.diagram1.Size.Width)
                maxModelWidth = this.diagram1.Size.Width;
            if (maxModelWidth < 750f)
                maxModelWidth = 750f;

            if (maxModelHeight < this.diagram1.Size.Height)
                maxModelHeight = this.diagram1.Size.Height;

            diagram1.Model.DocumentSize = new PageSize(maxModelWidth, maxModelHeight);
        }

        /// <summary>
        /// 讓右鍵可以顯示出contexMenu
        /// </summary>
        /// <param name="e"></param>
        /// <param name="isFromPort"></param>
        private void ShowNodeContextMenu(MouseEventArgs e, bool isFromPort)
        {
            // The delete item is enabled only for stations whose NodeInfo has IsDrag set.
            int stationId = (int)selectStation.PropertyBag[STATION_ID];
            NodeInfo nodeInfo = Operator.GetNode(stationId);
            if (selectStation != null) 
            {
                deleteTheStationToolStripMenuItem.Enabled = nodeInfo.IsDrag;
                dataExchangeToolStripMenuItem.Visible = false;
                dataExchangeToolStripMenuItem.Enabled = false;
                // The data exchange item appears only when the menu is opened from a port, the
                // station is not a dragged one, the module is AH500, AS300 or AH10EN, and some
                // other station is connected to the same network.
                if (selectPort != null)
                {
                    int portStationId = (int)selectPort.PropertyBag[STATION_ID];
                    int networkId = (int)selectPort.PropertyBag[NETWORK_ID];
                    bool isRightModule = (bool)selectPort.PropertyBag[IS_RIGHT_MODULE];
                    int slotIdx = (int)selectPort.PropertyBag[SLOT_IDX];
                    int portIdx = (int)selectPort.PropertyBag[PORT_IDX];
                    ModuleType moduleType = (ModuleType)selectPort.PropertyBag[MODULE_TYPE];
                    ModuleInfo module = Operator.GetModule(stationId, isRightModule, slotIdx, moduleType);

                    if (isFromPort && !nodeInfo.IsDrag)
                    {
                        if (!string.IsNullOrEmpty(module.DeltaModuleId))
                        {
                            if (EIPCommon.IsAH500Series(module.DeltaModuleId) ||
                                EIPCommon.IsAS300Series(module.DeltaModuleId) ||
                                EIPCommon.IsAH10EN(module.DeltaModuleId))
                            {
                                List<ConnectionInfo> connections = Operator.GetAllConnectionFromLine(networkId);
                                foreach(ConnectionInfo connection in connections)
                                {
                                    if (connection.NodeId != portStationId)
                                    {
                                        dataExchangeToolStripMenuItem.Visible = true;
                                        dataExchangeToolStripMenuItem.Enabled = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Under EIP the menu is always shown, under EtherCAT only for a station that is not
            // the master, and under any other protocol not at all.
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                contextMenuStrip1.Show(diagram1, new Point(e.X, e.Y));// show ContextMenu
            else if (ProjectInfo.BuilderCode == NodeProtocol.ECAT && !nodeInfo.IsMaster)   //EtherCAT，不是Master時才秀contextMenuStrip1
            {
                contextMenuStrip1.Show(diagram1, new Point(e.X, e.Y));// show ContextMenu
            }
            diagram1.Refresh();
        }

        private void ShowEmptyContextMenu(MouseEventArgs e)
        {
            // Menu for a right-click that does not land on a station.
            contextMenuStrip2.Show(diagram1, new Point(e.X, e.Y));
        }

        /// <summary>
        /// 取得Model的Icon圖片路徑
        /// </summary>
        /// <param name="moduleInfo"></param>
        public string GetImagePath(ModuleInfo moduleInfo)
        {
            // The fallback is unknown.png in the product network icon folder.
            string modulePath = moduleInfo.DescFilePath;
            string iconPath = ProjectInfo.GetProdNetIconPath() + "unknown.png";

            if (!string.IsNullOrEmpty(modulePath))
            { 
                if (ProjectInfo.BuilderCode == NodeProtocol.EIP)                //如果通訊協定是EIP
                { 
                    // Under EIP the icon is named after the description file without its
                    // extension, for example "X.eds" gives "X.png", and unknown.png is used when
                    // that file is missing.
                    string iconName = Path.GetFileNameWithoutExtension(modulePath);     //取得檔案名稱
                    iconPath = ProjectInfo.GetProdNetIconPath() + iconName + ".png";    //取得檔案路徑
                    if (!File.Exists(iconPath))                                         //檔案路徑不存在
                    {
                        iconPath = ProjectInfo.GetProdNetIconPath() + "unknown.png";    //就是未知導入unknow檔案
                    }
                    return iconPath;     //回傳icon路徑
                }
                else if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)//EtherCAT     //如果通訊協定是EtherCAT
                {
                    // Under EtherCAT the icon comes from ENIBuilder\EtherCATImage under the
                    // executable path, with unknown.png from the same folder as the fallback.
                    string iconName = Path.GetFileNameWithoutExtension(modulePath);     //取得檔案名稱
                    iconPath = ProjectInfo.GetEipExePath() + "\\ENIBuilder\\EtherCATImage\\" + iconName + ".png";//取得檔案路徑
                    if (!File.Exists(iconPath))                                             //檔案路徑不存在
                    {
                        iconPath = ProjectInfo.GetEipExePath() + "\\ENIBuilder\\EtherCATImage\\unknown.png";//然後導入unknow檔案
                    }
                    return iconPath;//回傳icon路徑
                }
            }
            else if (EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId))
            {
                // A module with no description file but an AH500 id gets AHSeries.png; whether
                // that file exists is not checked.
                iconPath = ProjectInfo.GetProdNetIconPath() + "AHSeries.png";
            }

            return iconPath;
        }

        /// <summary>
        /// 判是畫面上是否有看到Node；只判斷水平和垂直的計算，不考慮ScrollBar有沒有被推移的因素
        /// </summary>
        /// <param name="node"></param>
        private bool IsVisibleRightNow(Node node)
        {
            // The node's bounds are compared with the client area shifted by the diagram Origin; a
            // node lying wholly to the left, above, right or below counts as not visible.
            if (node == null)
                return false;
            if (node.BoundingRectangle.Right < diagram1.Origin.X)
                return false;
            if (node.BoundingRectangle.Bottom < diagram1.Origin.Y)
                return false;
            if (node.BoundingRectangle.Left - diagram1.Origin.X > this.diagram1.ClientRectangle.Width)
                return false;
            if (node.BoundingRectangle.Top - diagram1.Origin.Y > this.diagram1.ClientRectangle.Height)
                return false;
            return true;
        }

        /// <summary>
        /// 取得marquee port's IP Address Last Part(有可能IP Address是0.0，但是現階段Builder預設0)
        /// </summary>
        /// <param name="portInfo"></param>
        private string GetLastPartOfIP(PortInfo portInfo)
        {
            string ipStr = portInfo.GetIPAddrStr();
            byte[] bytes = IPAddress.Parse(ipStr).GetAddressBytes();
            return bytes[bytes.Length - 1].ToString();
        }

        public bool MonitorStart()
        {
            // Monitoring needs a selected node named "networkLine" or "tnNetwork" and a chosen
            // driver (an id other than -1); each failed check shows a warning and returns false.
            if (diagram1.Controller.SelectionList.Count < 1)
            {
                string content = MultiLanguage.GetString("NWForm", "UNSELECTED_NETWORK");
                string text = MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(content, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            Node selectionNode = diagram1.Controller.SelectionList.First;
            if (!selectionNode.Name.Equals("networkLine") && !selectionNode.Name.Equals("tnNetwork"))
            {
                string content = MultiLanguage.GetString("NWForm", "UNSELECTED_NETWORK");
                string text = MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(content, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (CommSetInfo.GetDriverId() == -1)
            {
                string content = MultiLanguage.GetString("NWForm", "UNSELECTED_DRIVER");
                string text = MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(content, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            int driverId = CommSetInfo.GetDriverId();
            CommSetInfo.DriverType protocol;
            CommSetInfo.GetDriverType(driverId, out protocol);
            // Over USB or COM, the master node must also be connected to the selected network.
            if(protocol == CommSetInfo.DriverType.USB_PORT || protocol == CommSetInfo.DriverType.COM_PORT)
            {
                NodeInfo masterNode = Operator.GetMasterNode();
                if (masterNode == null || 
                    !Operator.IsExistsNodeConnectLine(masterNode.Id, (int)selectionNode.PropertyBag[NETWORK_ID]))
                {
                    // The warning reads as the master CPU module name (empty when there is no
                    // master), a colon, the text and the network name.
                    string content = (masterNode != null ? masterNode.CpuModule.Name : string.Empty) + ": " +
                        MultiLanguage.GetString("NWForm", "NOT_CONNECT") + " " +
                        Operator.GetLine((int)selectionNode.PropertyBag[NETWORK_ID]).Name;
                    string text = MultiLanguage.GetString("Common", "WARNING");
                    DevExpress.XtraEditors.XtraMessageBox.Show(content, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // A gray background marks the monitor state; the network id is stored both in
            // ProjectInfo and in monitorNetworkId.
            diagram1.View.BackgroundColor = Color.LightGray;
            diagram1.Model.BackgroundStyle.Color = Color.LightGray;
            ProjectInfo.MonitorNetworkId = (int)selectionNode.PropertyBag[NETWORK_ID];
            // 在監控前加上monitorIconNode
            monitorNetworkId = (int)selectionNode.PropertyBag[NETWORK_ID];
            AddMonitorIcon(monitorNetworkId);
            // The icon is also added to the first NWDEForm that shows the same network.
            foreach (NWDEForm nwdeForm in mainForm.GetAllNWDEForm())
            {
                if (nwdeForm.TLineId == monitorNetworkId)
                {
                    nwdeForm.GetHwConfigDiagram().AddMonitorIcon(monitorNetworkId);
                    break;
                }
            }
            // The LED timer and MonitorProcess, which runs on its own thread, both start only
            // after the icons are in place.
            flashLEDTimer.Start();
            // monitorThread 切換Model.InOnline 讓畫面發生改變
            monitorThread = new Thread(MonitorProcess);
            monitorThread.Start();

            // set Connections's endPoint style
            foreach (Line con in _connection)
            {
                // The line ends are locked so that connections cannot be dragged while monitoring.
                con.HeadEndPoint.AllowMoveX = false;
                con.HeadEndPoint.AllowMoveY = false;
            }
            // The network line in the selected node's parent group becomes the only selection, so
            // picking "tnNetwork" still leaves the line selected.
            Group networkGroup = selectionNode.Parent as Group;
            Node networkNode = networkGroup.Nodes.FindNodeByName("networkLine");
            diagram1.Controller.SelectionList.Clear();
            diagram1.Controller.SelectionList.Add(networkNode);
            if (nwForm != null)
            {
                nwForm.ClearTabPages();
            }
            return true;
        }
    }
}
