/*
 * Draws and removes the network view's diagram elements: stations, networks, the dashed
 * placeholder lines, the red connection lines from module ports down to network lines, the
 * connection status icons and the online monitor icon. Public Add/Del methods first check whether
 * a network detail form (nwdeForm) is open, then update project flags and menu state, then call
 * the *_View helpers or DelNodeForDiagram. Connection lines carry their station, module, slot,
 * port and network identity in their PropertyBag. Later lookups and deletions match on those keys
 * rather than on node names. The shared maps _stationMap, _networkMap, _connection and
 * _dashNetwork must stay in step with what is on the diagram, so each removal deletes the node and
 * then drops its entry.
 */
namespace EIPBuilder.EIP
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraTreeList;
    using EIPBuilder;
    using EIPBuilder.NetworkNode;
    using EIPBuilder.Utility;
    using Infralution.Localization;
    using Resource.Resx;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;

    public partial class NetworkDiagram : XtraForm, NetworkNode.INetwork_Observer
    {
        public Syncfusion.Windows.Forms.Diagram.Node AddConnectionLine_View(int networkId, int stationId, ModuleType moduleType, int portIdx, bool isRightModule = false, int slotIdx = -1)
        {
            // Returns null without touching anything when either the station or the network has
            // not been drawn yet.
            if (!_stationMap.ContainsKey(stationId) || !_networkMap.ContainsKey(networkId))
            {
                return null;
            }

            var fstation = _stationMap[stationId] as Syncfusion.Windows.Forms.Diagram.Group;
            Syncfusion.Windows.Forms.Diagram.Group fmodule = null;
            var fnetwork = _networkMap[networkId] as Syncfusion.Windows.Forms.Diagram.Group;
            // The master flag decides later whether the line leaves from the bottom edge or the
            // top edge of the port.
            var isMaster = (bool)fstation.PropertyBag[IS_MASTER];

            // The module group is found by name: "cpuModule", or "leftModule"/"rightModule"
            // followed by the slot index. A module type other than CPU or NORMAL leaves fmodule
            // null and the method returns null.
            if (moduleType == ModuleType.CPU)
            {
                fmodule = fstation.Nodes.FindNodeByName("cpuModule") as Syncfusion.Windows.Forms.Diagram.Group;
            }
            else if (moduleType == ModuleType.NORMAL && isRightModule == false)
            {
                fmodule = fstation.Nodes.FindNodeByName("leftModule" + slotIdx) as Syncfusion.Windows.Forms.Diagram.Group;
            }
            else if (moduleType == ModuleType.NORMAL && isRightModule == true)
            {
                fmodule = fstation.Nodes.FindNodeByName("rightModule" + slotIdx) as Syncfusion.Windows.Forms.Diagram.Group;
            }

            if (fmodule == null)
            {
                return null;
            }

            Syncfusion.Windows.Forms.Diagram.Node fport = fmodule.Nodes.FindNodeByName("Port" + portIdx);
            if (fport == null)
            {
                return null;
            }

            // Marks the port as used and records its network. DelConnection resets these two keys
            // to false and -1.
            fport.PropertyBag[PORT_USE] = true;
            fport.PropertyBag[NETWORK_ID] = networkId;

            Syncfusion.Windows.Forms.Diagram.Node fsp = fport;
            // The port's pin point is local to its module group, so it is converted to model
            // coordinates before being compared with the network line's point.
            PointF fsfp = fsp.GetPinPoint(units);
            fsfp = fmodule.ConvertToModelCoordinates(fsfp);
            SizeF fspSize = fsp.GetSize(units);

            Syncfusion.Windows.Forms.Diagram.Node fnp = fnetwork.Nodes.FindNodeByName("networkLine");
            PointF ftfp = fnp.GetPinPoint(units);
            ftfp = fnetwork.ConvertToModelCoordinates(ftfp);

            // Example: port pin at (100, 50) with size 20x10. For a master station the line starts
            // at (100 + 10, 50 + 10) = (110, 60), otherwise at (110, 50). It then runs straight
            // vertically to (110, network line Y).
            var lineStartY = isMaster ? fsfp.Y + fspSize.Height : fsfp.Y;
            PointF fslfp = new PointF(fsfp.X + (fspSize.Width / 2), lineStartY);
            PointF flfp = new PointF(fslfp.X, ftfp.Y);

            Syncfusion.Windows.Forms.Diagram.Line fl = new Syncfusion.Windows.Forms.Diagram.Line(fslfp, flfp);
            // These keys are what DelConnection, DelStation and AddConnectionStatus_View read
            // back. Every line must carry all of them, or the casts in those lookups fail.
            fl.PropertyBag.Add(STATION_ID, stationId);
            fl.PropertyBag.Add(MODULE_TYPE, moduleType);
            fl.PropertyBag.Add(SLOT_IDX, slotIdx);
            fl.PropertyBag.Add(IS_RIGHT_MODULE, isRightModule);
            fl.PropertyBag.Add(PORT_IDX, portIdx);
            fl.PropertyBag.Add(NETWORK_ID, networkId);
            fl.PropertyBag.Add(MODULE_NAME, fmodule.Name);
            fl.PropertyBag.Add(CONNECTION_ID, connectionId);

            Syncfusion.Windows.Forms.Diagram.Label flb = new Syncfusion.Windows.Forms.Diagram.Label();
            flb.ReadOnly = true;
            fl.Labels.Add(flb);

            // The line is fixed in place. Its tail end can never be dragged, and its head end is
            // locked only for ECAT projects.
            fl.EnableCentralPort = false;
            fl.EditStyle.AllowMoveX = false;
            fl.EditStyle.AllowMoveY = false;
            fl.TailEndPoint.AllowMoveX = false;
            fl.TailEndPoint.AllowMoveY = false;

            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                fl.HeadEndPoint.AllowMoveX = false;
                fl.HeadEndPoint.AllowMoveY = false;
            }
            
            fl.HeadDecorator.DecoratorShape = Syncfusion.Windows.Forms.Diagram.DecoratorShape.Ellipse;
            fl.HeadDecorator.FillStyle.Color = Color.Red;
            fl.HeadDecorator.LineStyle.LineColor = Color.Red;
            fl.HeadDecorator.Size = new Size(10, 10);

            fl.LineStyle.LineColor = Color.Red;
            fl.LineStyle.LineWidth = 3f;
            // The name uses the current counter value before the increment, so each line gets a
            // distinct "Connection<n>" name. CONNECTION_ID stores the same n so the status icon
            // can be paired with it.
            fl.Name = "Connection" + connectionId;
            connectionId++;

            // In filter mode the line is drawn but cannot be selected.
            if (isFilter)
            {
                fl.EditStyle.AllowSelect = false;
            }

            AddNodeForDiagram(fl);
            _connection.Add(fl);

            return fl;
        }

        public Syncfusion.Windows.Forms.Diagram.Node AddConnectionStatus_View(Syncfusion.Windows.Forms.Diagram.Node connection, ConnectionStatus connStatus)
        {
            // Reads the identity keys that AddConnectionLine_View stored on the line, so the icon
            // can be matched to the same connection later.
            var networkId = (int)connection.PropertyBag[NETWORK_ID];
            var stationId = (int)connection.PropertyBag[STATION_ID];
            var moduleType = (ModuleType)connection.PropertyBag[MODULE_TYPE];
            var slotIdx = (int)connection.PropertyBag[SLOT_IDX];
            var portIdx = (int)connection.PropertyBag[PORT_IDX];
            var isRightModule = (bool)connection.PropertyBag[IS_RIGHT_MODULE];

            Syncfusion.Windows.Forms.Diagram.BitmapNode fbn = null;
            // IPDup shows the warning icon and DataEXFailed shows the data exchange error icon.
            // Both are loaded from embedded resources.
            switch (connStatus)
            {
                case ConnectionStatus.IPDup:
                    fbn = new Syncfusion.Windows.Forms.Diagram.BitmapNode(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Warning.ico"));
                    break;
                case ConnectionStatus.DataEXFailed:
                    fbn = new Syncfusion.Windows.Forms.Diagram.BitmapNode(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.DataExError.ico"));
                    break;
            }
            // The 16x16 icon is placed at the connection line's pin point, fixed and unselectable,
            // with no border.
            PointF fp = connection.GetPinPoint(units);
            fbn.SetPinPoint(fp, units);
            SizeF fsize = new SizeF(16, 16);
            fbn.SetSize(fsize, units);
            fbn.EditStyle.AllowSelect = false;
            fbn.EditStyle.AllowMoveX = false;
            fbn.EditStyle.AllowMoveY = false;
            fbn.EnableCentralPort = false;
            fbn.LineStyle.LineWidth = 0;
            // Named "ConnStatus" plus the line's CONNECTION_ID, matching the "Connection" plus id
            // name of its line.
            fbn.Name = "ConnStatus" + connection.PropertyBag[CONNECTION_ID];

            fbn.PropertyBag.Add(STATION_ID, stationId);
            fbn.PropertyBag.Add(MODULE_TYPE, moduleType);
            fbn.PropertyBag.Add(SLOT_IDX, slotIdx);
            fbn.PropertyBag.Add(IS_RIGHT_MODULE, isRightModule);
            fbn.PropertyBag.Add(PORT_IDX, portIdx);
            fbn.PropertyBag.Add(NETWORK_ID, networkId);

            AddNodeForDiagram(fbn);
            _connStatus.Add(fbn);

            return fbn;
        }

        public Syncfusion.Windows.Forms.Diagram.Node AddMonitorIcon_View(int networkId)
        {
            if (!_networkMap.ContainsKey(networkId))
            {
                return null;
            }

            // The icon sits left of the network's pin point by DEFAULT_TOP_STATION_Y and 5 units
            // below it.
            Syncfusion.Windows.Forms.Diagram.Node pnetwork = _networkMap[networkId];

            Syncfusion.Windows.Forms.Diagram.BitmapNode fbn = new Syncfusion.Windows.Forms.Diagram.BitmapNode(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Online.ico"));
            PointF pfp = pnetwork.GetPinPoint(units);
            pfp.X = pfp.X - DEFAULT_TOP_STATION_Y;
            pfp.Y = pfp.Y + 5;

            fbn.SetPinPoint(pfp, units);
            SizeF pfsize = new SizeF(16, 16);
            fbn.SetSize(pfsize, units);
            fbn.EditStyle.AllowSelect = false;
            fbn.EditStyle.AllowMoveX = false;
            fbn.EditStyle.AllowMoveY = false;
            fbn.EnableCentralPort = false;
            fbn.LineStyle.LineWidth = 0;
            // Only one monitor icon is expected at a time. AddMonitorIcon keeps it in
            // monitorIconNode rather than in a list.
            fbn.Name = "MonitorIcon";

            AddNodeForDiagram(fbn);

            return fbn;
        }

        public Syncfusion.Windows.Forms.Diagram.Node AddStation(int stationId)
        {
            // Stations are not added here while a network detail form is open. In that mode
            // AddConnection draws a station only when it connects to that form's network.
            if (nwdeForm != null)
            {
                return null;
            }

            NodeInfo station = Operator.GetNode(stationId);
            Syncfusion.Windows.Forms.Diagram.Node fst = AddStation_View(station);

            return fst;
        }

        public bool DelStation(int stationId)
        {
            if (!_stationMap.ContainsKey(stationId))
            {
                return false;
            }

            // Marks the project as modified before the station group and its map entry are
            // removed.
            ProjectInfo.IsOperated = true;
            Syncfusion.Windows.Forms.Diagram.Node fst = _stationMap[stationId];
            float width = fst.Size.Width;
            isRemove = true;
            DelNodeForDiagram(fst);
            _stationMap.Remove(stationId);

            // Clears the tab pages of the open nwForm, if any.
            if (nwForm != null)
            {
                nwForm.ClearTabPages();
            }

            // Connection lines are deleted from the diagram inside the loop, and the list is
            // pruned afterwards with RemoveAll. Removing from _connection while enumerating it
            // would throw.
            foreach (Syncfusion.Windows.Forms.Diagram.Node fconn in _connection)
            {
                if ((int)fconn.PropertyBag[STATION_ID] == stationId)
                {
                    isRemove = true;
                    DelNodeForDiagram(fconn);
                }
            }
            
            _connection.RemoveAll(s => (int)s.PropertyBag[STATION_ID] == stationId);

            // Any network left with zero connections according to Operator is handed to
            // HandleNoConnectionNetwork.
            List<int> netIds = Operator.GetAllLineId();
            foreach (int nid in netIds)
            {
                if (Operator.GetLineConnectionCount(nid) == 0)
                {
                    HandleNoConnectionNetwork(nid);
                }
            }

            // The top row's right edge moves left by the removed station's width. The middle
            // network line width is then recomputed from whichever row reaches further right.
            topStationX = topStationX - width;

            // Example: topStationX 900 and bottomStationX 700 give temp 900, so the width is 900 -
            // DEFAULT_TOP_STATION_X. If that is below NETWORK_MIN_SIZE, the minimum is used
            // instead.
            float temp = topStationX > bottomStationX ? topStationX : bottomStationX;
            if (temp - DEFAULT_TOP_STATION_X < NETWORK_MIN_SIZE)
            {
                middleLineWidth = NETWORK_MIN_SIZE;
            }
            else
            {
                middleLineWidth = temp - DEFAULT_TOP_STATION_X;
            }

            // Project upload/download is enabled only while Operator still holds more than one
            // node.
            if (Operator.GetNodeCount() > 1)
            {
                mainForm.EnabledProjectUpDownloader(true);
            }
            else
            {
                mainForm.EnabledProjectUpDownloader(false);
            }

            return true;
        }

        /// <summary>
        /// Same diagram and list removal as DelStation, but without touching the layout widths,
        /// project flags, tab pages or menu state.
        /// </summary>
        private bool DelStationForFilter(int stationId)
        {
            if (!_stationMap.ContainsKey(stationId))
            {
                return false;
            }
         
            Syncfusion.Windows.Forms.Diagram.Node fst = _stationMap[stationId];
            isRemove = true;
            DelNodeForDiagram(fst);
            _stationMap.Remove(stationId);

            foreach (Syncfusion.Windows.Forms.Diagram.Node fconn in _connection)
            {
                if ((int)fconn.PropertyBag[STATION_ID] == stationId)
                {
                    isRemove = true;
                    DelNodeForDiagram(fconn);
                }
            }

            _connection.RemoveAll(s => (int)s.PropertyBag[STATION_ID] == stationId);

            return true;
        }

        public Syncfusion.Windows.Forms.Diagram.Node AddNetwork(int networkId)
        {
            // While a detail form is open, only that form's own network may be added.
            if (nwdeForm != null &&
                nwdeForm.TLineId != networkId)
            {
                return null;
            }

            // The dashed placeholder line moves one slot down. The one at position "line count" is
            // removed, and a new one is added at count + 1 when the count is at least 2 and below
            // LINE_UPPER_BOUND. Example: with 3 lines, dashLine3 is deleted and dashLine4 is added
            // if LINE_UPPER_BOUND > 3.
            DelDashline(Operator.GetLineCount());

            if (LINE_UPPER_BOUND > Operator.GetLineCount() &&
                Operator.GetLineCount() >= 2)
            {
                AddDashLine(Operator.GetLineCount() + 1);
            }

            ProjectInfo.IsOperated = true;
            // Every added network is renamed "Network_" plus its id before it is drawn.
            Operator.SetLineName(networkId, "Network_" + networkId);
            LineInfo line = Operator.GetLine(networkId);
            Syncfusion.Windows.Forms.Diagram.Node fnt = AddNetwork_View(line);

            return fnt;
        }

        private bool DelNetwork(int networkId)
        {
            if (!_networkMap.ContainsKey(networkId))
            {
                return false;
            }

            // Reverses the dash line shift of AddNetwork. The placeholder at count + 1 is removed
            // when there are at least 2 lines, and one is then always added back at position
            // count.
            if (Operator.GetLineCount() >= 2)
            {
                DelDashline(Operator.GetLineCount() + 1);
            }

            AddDashLine(Operator.GetLineCount());

            ProjectInfo.IsOperated = true;
            Syncfusion.Windows.Forms.Diagram.Node fnt = _networkMap[networkId];
            isRemove = true;
            DelNodeForDiagram(fnt);
            _networkMap.Remove(networkId);

            return true;
        }

        private Syncfusion.Windows.Forms.Diagram.Node AddDashLine(int locationNo)
        {
            return AddDashLine_View(locationNo);
        }

        private bool DelDashline(int locationNo)
        {
            // The dash line is matched by its name containing "dashLine" plus the position number.
            // It is removed from both _dashNetwork and the diagram.
            Syncfusion.Windows.Forms.Diagram.Node dashLine = _dashNetwork.Find(s => s.Name.Contains("dashLine" + locationNo));
            if (dashLine == null)
            {
                return false;
            }

            isRemove = true;
            _dashNetwork.Remove(dashLine);
            DelNodeForDiagram(dashLine);

            return true;
        }

        public Syncfusion.Windows.Forms.Diagram.Node AddConnection(int networkId, int stationId, ModuleType moduleType, int portIdx, bool isRightModule = false, int slotIdx = -1)
        {
            if (nwdeForm != null &&
                nwdeForm.TLineId != networkId)
            {
                return null;
            }

            // When the open detail form shows this network, the station is drawn first if missing,
            // then the view is refreshed, so the connection line has a station to start from.
            if (nwdeForm != null &&
                nwdeForm.TLineId == networkId)
            {
                NodeInfo pn = Operator.GetNode(stationId);
                if (!_stationMap.ContainsKey(pn.Id))
                {
                    AddStation_View(pn);
                }

                Refresh_View(true, true, true);
            }

            ProjectInfo.IsOperated = true;

            // Online functions are enabled as soon as Operator reports at least one connection.
            if (Operator.GetConnectionCount() > 0)
            {
                mainForm.EnabledOnlineFunction(true);
            }
            else
            {
                mainForm.EnabledOnlineFunction(false);
            }

            // Ownership is settled in the data model before the line is drawn. It does not depend
            // on the line being created.
            SetOwnerFromConn(stationId, moduleType, isRightModule, slotIdx);

            return AddConnectionLine_View(networkId, stationId, moduleType, portIdx, isRightModule, slotIdx);
        }

        /// <summary>
        /// An RTU station without an owner takes as owner the first port of another, non-RTU station
        /// that the module's connections now share a network with; a non-RTU module in turn becomes the
        /// owner of such RTUs on its networks.
        /// </summary>
        private void SetOwnerFromConn(int stationId, ModuleType moduleType, bool isRightModule, int slotIdx)
        {
            NodeInfo node = Operator.GetNode(stationId);
            foreach (ConnectionInfo conn in Operator.GetAllConnectionFromModule(stationId, moduleType, isRightModule, slotIdx))
            {
                foreach (ConnectionInfo other in Operator.GetAllConnectionFromLine(conn.LineId))
                {
                    NodeInfo otherNode = Operator.GetNode(other.NodeId);
                    // Pairs are skipped when they come from the same station or when both sides
                    // are of the same kind. Only an RTU with a non-RTU peer on the same network is
                    // handled.
                    if (other.NodeId == stationId || IsRtuStation(node) == IsRtuStation(otherNode))
                        continue;
                    // Whichever side is the RTU gets the owner, and the owner is always taken from
                    // the non-RTU side's connection.
                    NodeInfo rtu = IsRtuStation(node) ? node : otherNode;
                    ConnectionInfo ownerConn = IsRtuStation(node) ? other : conn;
                    // An existing owner is never replaced, so the first matching connection in
                    // Operator's list order wins.
                    if (rtu.Owner == null)
                    {
                        rtu.Owner = new Rtu.ConnRtuPort
                        {
                            NodeId = ownerConn.NodeId,
                            ModuleType = ownerConn.ModuleType,
                            IsRightModule = ownerConn.IsRightModule,
                            SlotIndex = ownerConn.SlotIdx,
                            PortIndex = ownerConn.PortIdx
                        };
                    }
                }
            }
        }

        private static bool IsRtuStation(NodeInfo node)
        {
            // A station counts as RTU purely by its CPU module's DeltaModuleId.
            return EIPCommon.IsAHRTU(node.CpuModule.DeltaModuleId);
        }

        public bool DelConnection(int networkId, int stationId, ModuleType moduleType, int portIdx, bool isRightModule = false, int slotIdx = -1)
        {
            if (nwdeForm != null &&
                nwdeForm.TLineId != networkId)
            {
                return false;
            }

            // The same six-key predicate is used twice: first to test for the line, then to fetch
            // it. A connection is identified by all of station, network, module type, side, slot
            // and port together.
            bool existConn = _connection.Exists(s => (int)s.PropertyBag[STATION_ID] == stationId &&
                                                     (int)s.PropertyBag[NETWORK_ID] == networkId &&
                                                     (ModuleType)s.PropertyBag[MODULE_TYPE] == moduleType &&
                                                     (bool)s.PropertyBag[IS_RIGHT_MODULE] == isRightModule &&
                                                     (int)s.PropertyBag[SLOT_IDX] == slotIdx &&
                                                     (int)s.PropertyBag[PORT_IDX] == portIdx);
            if (!existConn)
            {
                return false;
            }

            Syncfusion.Windows.Forms.Diagram.Node fconn = _connection.Find(s => (int)s.PropertyBag[STATION_ID] == stationId &&
                                                                     (int)s.PropertyBag[NETWORK_ID] == networkId &&
                                                                     (ModuleType)s.PropertyBag[MODULE_TYPE] == moduleType &&
                                                                     (bool)s.PropertyBag[IS_RIGHT_MODULE] == isRightModule &&
                                                                     (int)s.PropertyBag[SLOT_IDX] == slotIdx &&
                                                                     (int)s.PropertyBag[PORT_IDX] == portIdx);

            ProjectInfo.IsOperated = true;

            // The module group is resolved by the same naming scheme as AddConnectionLine_View, so
            // the port's used flag can be cleared.
            var fstation = _stationMap[stationId] as Syncfusion.Windows.Forms.Diagram.Group;
            Syncfusion.Windows.Forms.Diagram.Group fmodule = null;

            if (moduleType == ModuleType.CPU)
            {
                fmodule = fstation.Nodes.FindNodeByName("cpuModule") as Syncfusion.Windows.Forms.Diagram.Group;
            }
            else if (moduleType == ModuleType.NORMAL && isRightModule == false)
            {
                fmodule = fstation.Nodes.FindNodeByName("leftModule" + slotIdx) as Syncfusion.Windows.Forms.Diagram.Group;
            }
            else if (moduleType == ModuleType.NORMAL && isRightModule == true)
            {
                fmodule = fstation.Nodes.FindNodeByName("rightModule" + slotIdx) as Syncfusion.Windows.Forms.Diagram.Group;
            }

            Syncfusion.Windows.Forms.Diagram.Node fp = fmodule.Nodes.FindNodeByName("Port" + portIdx);
            fp.PropertyBag[PORT_USE] = false;
            fp.PropertyBag[NETWORK_ID] = -1;

            isRemove = true;
            DelNodeForDiagram(fconn);

            _connection.Remove(fconn);

            // In detail form mode, the station is removed from the view when Operator reports a
            // count of exactly 1 for its connections to this network. The view is then refreshed.
            if (nwdeForm != null &&
                Operator.GetNodeConnectLineCount(stationId, networkId) == 1)
            {
                DelStation(stationId);
                Refresh_View(true, true, true);
            }

            // Here online functions stay enabled only while Operator reports more than one
            // connection.
            if (Operator.GetConnectionCount() > 1)
            {
                mainForm.EnabledOnlineFunction(true);
            }
            else
            {
                mainForm.EnabledOnlineFunction(false);
            }

            return true;
        }

        public bool AddMonitorIcon(int networkId)
        {
            // The returned node is kept in monitorIconNode so DelMonitorIcon can remove it later.
            // A missing network leaves the field null and returns false.
            monitorIconNode = AddMonitorIcon_View(networkId);
            if (monitorIconNode != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DelMonitorIcon()
        {
            if (monitorIconNode != null)
            {
                // The removal is wrapped in BeginUpdate/EndUpdate so the model applies it as one
                // batched change.
                this.diagram1.Model.BeginUpdate();

                isRemove = true;
                DelNodeForDiagram(this.monitorIconNode);
                this.monitorIconNode = null;

                this.diagram1.Model.EndUpdate();

                return true;
            }
            else
            {
                return false;
            }
        }

        public void DeleteStationDialog()
        {
            string msg;
            var title = string.Format("{0}", MultiLanguage.GetString("Common", "WARNING"));
            // Deleting is refused with a warning while the project is in monitor mode.
            if (ProjectInfo.IsMonitor)
            {
                msg = string.Format("{0}", MultiLanguage.GetString("NWForm", "DELETE_STATION_DISABLED"));
                XtraMessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var message = string.Format("{0}", MultiLanguage.GetString("NWForm", "DELETE_STATION_MESSAGE"));
            var select = string.Format("{0}", MultiLanguage.GetString("Common", "CONFIRM"));
            var r = XtraMessageBox.Show(message, select, MessageBoxButtons.YesNo, MessageBoxIcon.Information);

            if (r == DialogResult.Yes)
            {
                // The selected station is put into the diagram's selection list and selectStation
                // is cleared before the data model is changed.
                var stationId = (int)selectStation.PropertyBag[STATION_ID];
                diagram1.Controller.SelectionList.Clear();
                diagram1.Controller.SelectionList.Add(selectStation);
                selectStation = null;

                // Data exchange lines are removed for every connection of the CPU module, then for
                // left and right normal modules in slots 0 to 95 that exist.
                var compareModule = Operator.GetCpuModule(stationId);
                foreach (ConnectionInfo conn in Operator.GetAllConnectionFromModule(stationId, ModuleType.CPU, false, -1))
                {
                    mainForm.DeleteLineForDataExchange(conn, compareModule);
                }

                for (int i = 0; i < 96; i++)
                {
                    compareModule = Operator.GetModule(stationId, false, i, ModuleType.NORMAL);
                    if (compareModule != null)
                    {
                        foreach (ConnectionInfo conn in Operator.GetAllConnectionFromModule(stationId, compareModule.Type, false, i))
                        {
                            mainForm.DeleteLineForDataExchange(conn, compareModule);
                        }
                    }
                }

                for (int i = 0; i < 96; i++)
                {
                    compareModule = Operator.GetModule(stationId, true, i, ModuleType.NORMAL);
                    if (compareModule != null)
                    {
                        foreach (ConnectionInfo conn in Operator.GetAllConnectionFromModule(stationId, compareModule.Type, true, i))
                        {
                            mainForm.DeleteLineForDataExchange(conn, compareModule);
                        }
                    }
                }

                // ECAT projects also drop the station from ECATBuilder.TagForIsp.
                if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                {
                    ECATBuilder.TagForIsp.RemoveNode((uint)stationId);
                }

                // The diagram is not edited directly here. The station is removed from the data
                // model through Operator.RemoveNode.
                Operator.RemoveNode(stationId);
            }
        }

        private void ResizeDiagram()
        {
            // When called off the UI thread, the same method is re-run on the form's thread
            // through Invoke.
            if(this.diagram1.InvokeRequired)
            {
                var d = new ResizeDiagramCallBack(ResizeDiagram);
                this.Invoke(d);
            }
            else
            {
                // The document is as wide as the further-reaching station row plus STATION_GAP,
                // but never narrower than the control or 750. It is as tall as the bottom row's Y
                // plus its tallest station, but never shorter than the control. Example: a
                // computed width of 700 in a 640-wide control becomes 750.
                float width = topStationX > bottomStationX ? topStationX + STATION_GAP : bottomStationX + STATION_GAP;
                float height = bottomStationY + bottomStationMaxHeight;

                if(width < this.diagram1.Size.Width)
                {
                    width = this.diagram1.Size.Width;
                }

                if (width < 750f)
                {
                    width = 750f;
                }

                if (height < this.diagram1.Size.Height)
                {
                    height = this.diagram1.Size.Height;
                }

                this.diagram1.Model.DocumentSize = new Syncfusion.Windows.Forms.Diagram.PageSize(width, height);
            }
        }

        private void ShowNodeContextMenu(MouseEventArgs e, bool isFromPort)
        {
            int stationId;
            int portStationId;
            int networkId;
            bool isRightModule;
            int slotIdx;
            int portIdx;
            ModuleType moduleType;
            ModuleInfo module;
            ConnectionInfo conn;

            // The station id always comes from selectStation, and the port branch also looks up
            // the module with it.
            stationId = (int)this.selectStation.PropertyBag[STATION_ID];
            NodeInfo compareNode = Operator.GetNode(stationId);

            if (this.selectStation != null)
            {
                // Deleting is offered only for stations whose IsDrag flag is set. Data exchange
                // starts hidden and disabled on every opening.
                deleteTheStationToolStripMenuItem.Enabled = compareNode.IsDrag ? true : false;
                dataExchangeToolStripMenuItem.Visible = false;
                dataExchangeToolStripMenuItem.Enabled = false;
            }

            if (this.selectModule != null)
            {
                isRightModule = (bool)selectModule.PropertyBag[IS_RIGHT_MODULE];
                slotIdx = (int)selectModule.PropertyBag[SLOT_IDX];
                moduleType = (ModuleType)selectModule.PropertyBag[MODULE_TYPE];
                module = Operator.GetModule(stationId, isRightModule, slotIdx, moduleType);
            }

            if (this.selectPort != null)
            {
                portStationId = (int)selectPort.PropertyBag[STATION_ID];
                networkId = (int)selectPort.PropertyBag[NETWORK_ID];
                isRightModule = (bool)selectPort.PropertyBag[IS_RIGHT_MODULE];
                slotIdx = (int)selectPort.PropertyBag[SLOT_IDX];
                portIdx = (int)selectPort.PropertyBag[PORT_IDX];
                moduleType = (ModuleType)selectPort.PropertyBag[MODULE_TYPE];
                module = Operator.GetModule(stationId, isRightModule, slotIdx, moduleType);
                conn = Operator.GetConnection(portStationId, moduleType, portIdx, isRightModule, slotIdx);

                // Data exchange appears only when the menu comes from a port on a non-drag station
                // whose module is in the AH500, AS300 or AH10EN series, and whose connection has a
                // line (LineId not -1).
                if (isFromPort && !compareNode.IsDrag && !String.IsNullOrEmpty(module.DeltaModuleId))
                {
                    if (EIPCommon.IsAH500Series(module.DeltaModuleId) || EIPCommon.IsAS300Series(module.DeltaModuleId) || EIPCommon.IsAH10EN(module.DeltaModuleId))
                    {
                        if (conn.LineId != -1)
                        {
                            dataExchangeToolStripMenuItem.Visible = true;
                            dataExchangeToolStripMenuItem.Enabled = true;
                        }
                    }
                }
            }

            // EIP projects always show the node menu. ECAT projects show it only for non-master
            // stations.
            if(ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                contextMenuStrip1.Show(this.diagram1, new Point(e.X, e.Y));
            }
            else if(ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                if(!compareNode.IsMaster)
                {
                    contextMenuStrip1.Show(this.diagram1, new Point(e.X, e.Y));
                }
            }

            this.diagram1.Refresh();
        }

        private void ShowEmptyContextMenu(MouseEventArgs e)
        {
            // Right-clicking an empty area shows contextMenuStrip2 at the mouse position within
            // diagram1.
            contextMenuStrip2.Show(this.diagram1, new Point(e.X, e.Y));
        }
    }
}
