/*
 * Draws a hardware configuration diagram of stations and networks on a Syncfusion diagram control
 * and turns mouse gestures on it into edits made through an operator object taken from
 * ProjectInfo. The constructor works out whether the form serves an NWForm or an NWDEForm, picks
 * up the main form and operator, builds the form, and registers it as an observer; closing the
 * form stops any monitor thread and unregisters it. MouseDown records the pressed station, module
 * and port and can start the line tool from an idle port. MouseMove raises isMove and highlights
 * the line under the cursor. MouseUp uses isMove and the selection to dispatch to the
 * station-move, new-connection or connection-move handlers and then redraws. Double click renames
 * text nodes or opens module settings, drag-drop adds a station through the main form, and
 * isFilter turns off every one of these editing handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using Resource;
using Resource.Resx;

using Delta.General;

using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

using DevExpress.XtraEditors;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;

namespace EIPBuilder.EIP
{
    public partial class HwConfigDiagram : XtraForm, INetwork_Observer
    {
        #region variable
        /// <summary>
        /// Working layout coordinates for the station rows, the network band and the line width.
        /// They are public and mutable, and they are separate from the DEFAULT_ constants below,
        /// which hold their own values.
        /// </summary>
        public float topStationX = 90.0f;
        public float topStationY = 10.0f;
        public float topStationMaxHeight = 200.0f;
        public float middleNetworkX = 40.0f;
        public float middleNetworkY = 200.0f;
        public float bottomStationX = 140.0f;
        public float bottomStationY = 350.0f;
        public float bottomStationMaxHeight = 200.0f;
        public float middleLineWidth = 500.0f;
        private SizeF szPinOffset = new SizeF(0.0f, 0.0f);

        /// <summary>
        /// Read only at the end of diagram1_MouseDown: when set, the controller is sent a mouse-up
        /// and the flag is cleared.
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// Raised by diagram1_MouseMove while the left button drags with the LineTool or
        /// HandleMoveTool active. diagram1_MouseUp reads it to tell a finished drag from a plain
        /// click and clears it before dispatching.
        /// </summary>
        private bool isMove = false;
        /// <summary>
        /// Set by diagram1_MouseUp just before a clicked line is passed to DelNodeForDiagram.
        /// </summary>
        private bool isRemove = false;

        // used to show HwConfig form as satations selecting form.
        private bool isFilter = false;

        /// <summary>
        /// Keys into each diagram node's PropertyBag. The handlers unbox these values with direct
        /// casts (int for ids and slots, bool for flags, ModuleType for types), so a missing key or
        /// a value of another type throws at the cast.
        /// </summary>
        public const string STATION_ID = "stationID";
        public const string IS_MASTER = "isMaster";
        public const string NETWORK_ID = "networkID";
        public const string PORT_IDX = "portIdx";
        public const string MODULE_TYPE = "moduleType";
        public const string IS_RIGHT_MODULE = "isRightModule";
        public const string SLOT_IDX = "slotIdx";
        public const string MODULE_NAME = "moduleName";
        public const string PORT_USE = "portUse";
        public const string DASH_LOCATION = "dashLocation";
        public const string CONNECTION_ID = "connectionID";
        public const string MISS_COUNT = "missCount";
        public const string RLED_STATUS = "rledStatus";
        public const string ELED_STATUS = "eledStatus";
        public const string MSLED_STATUS = "msledStatus";
        public const string NSLED_STATUS = "nsledStatus";

        /// <summary>
        /// Fixed layout defaults for model size, row positions, gaps and line count, kept apart
        /// from the mutable layout fields above.
        /// </summary>
        public const float DEFAULT_MODLE_WIDTH = 1000;
        public const float DEFAULT_MODEL_HEIGHT = 600;
        public const float DEFAULT_TOP_STATION_X = 170;
        public const float DEFAULT_TOP_STATION_Y = 10;
        public const float DEFAULT_TOP_STATION_HEIGHT = 200;
        public const float DEFAULT_MIDDLE_NETWORK_X = 40;
        public const float DEFAULT_MIDDLE_NETWORK_Y = 200;
        public const float DEFAULT_BOTTOM_STATION_X = 220;
        public const float DEFAULT_BOTTOM_STATION_Y = 350;
        public const float DEFAULT_BOTTOM_STATION_Y_FOR_ECAT = 280; 
        public const float DEFAULT_BOTTOM_STATION_HEIGHT = 200;
        public const float NETWORK_LINE_START_X = 130;
        public const float STATION_GAP = 80;
        public const float NETWORK_GAP = 25;
        public const float NETWORK_MIN_SIZE = 500;
        public const float STATION_AND_NETWORK_GAP = 100;
        public const int DEFAULT_LINE_NUMBER = 2;
        public const int LINE_UPPER_BOUND = 16;

        /// <summary>
        /// Maps a station id to its station group node. diagram1_DragDrop looks up the newly added
        /// station here and does nothing if the id is absent.
        /// </summary>
        private Dictionary<int, Node> _stationMap = new Dictionary<int, Node>();
        /// <summary>
        /// Maps a network line id to its network group. diagram1_MouseMove reads it for every id
        /// the operator reports.
        /// </summary>
        private Dictionary<int, Node> _networkMap = new Dictionary<int, Node>();

        private List<Node> _connection = new List<Node>();
        /// <summary>
        /// Dashed connection nodes scanned on each drag move for hover highlighting, using diagram
        /// coordinates directly.
        /// </summary>
        private List<Node> _dashNetwork = new List<Node>();
        private List<Node> _connStatus = new List<Node>();
        private NodeCollection _visibleNodes = new NodeCollection();

        // for node which was selected.
        private Node selectStation = null;
        private Node selectModule = null;
        /// <summary>
        /// Port chosen by the last press or right click. MouseDown first resets its border to
        /// black, width 1, which undoes the width-3 highlight set on a right click in MouseUp.
        /// </summary>
        private Node selectPort = null;
        private Node renameNode = null;
        private Node monitorIconNode = null;

        /// <summary>
        /// Operator comes from ProjectInfo.GetOperator in the constructor and receives this form as
        /// an observer. It is only assigned when the calling form is an NWForm or NWDEForm, and
        /// Register is called on it unconditionally.
        /// </summary>
        private NetworkNode.BaseOperator Operator = null;

        /// <summary>
        /// Unit passed to SetPinPoint when a dropped station is positioned.
        /// </summary>
        private MeasureUnits units;

        // used to register auto-increment ID.
        private uint connectionId = 0;

        private MainForm mainForm = null;
        private NWForm nwForm = null;
        private NWDEForm nwdeForm = null;

        /// <summary>
        /// Public monitor worker. FormClosing aborts it if it is still alive and clears
        /// ProjectInfo.IsMonitor.
        /// </summary>
        public System.Threading.Thread monitorThread;
        /// <summary>
        /// Network being monitored; -1 until set. MouseDown uses it to fetch the LineInfo shown in
        /// the online tab.
        /// </summary>
        private int monitorNetworkId = -1;
        private NetworkNode.MonitorInfo monitorInfo = new MonitorInfo();

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Diagram.Controls.Diagram diagram1;
        private Syncfusion.Windows.Forms.Diagram.Model model1;
        private System.Windows.Forms.Timer flashLEDTimer;
        private Infralution.Localization.CultureManager cultureManager1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteTheStationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dataExchangeToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem fastConnectToolStripMenuItem;
        #endregion

        #region factory method
        /// <summary>
        /// Builds the designer controls only; mainForm, nwForm, nwdeForm and Operator stay null
        /// here.
        /// </summary>
        public HwConfigDiagram()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chooses the host by runtime type. With an NWForm the diagram is fully editable; with an
        /// NWDEForm it sets isFilter, which makes every mouse and drag handler return at once.
        /// </summary>
        public HwConfigDiagram(Form callingForm) : this()
        {
            if (callingForm is NWForm)
            {
                nwForm = callingForm as NWForm;
                mainForm = nwForm.mainForm;
                Operator = Utility.ProjectInfo.GetOperator();
            }
            else if (callingForm is NWDEForm)
            {
                nwdeForm = callingForm as NWDEForm;
                mainForm = nwdeForm.mainForm;
                Operator = ProjectInfo.GetOperator();
                this.isFilter = true;       // indicate load station from database.
            }

            // Registration comes after InitForm, so any notification from the operator reaches an
            // already initialised form.
            InitForm();
            Operator.Register(this);

        }
        #endregion

        #region move override method
        private void HwConfigDiagram_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (monitorThread != null && monitorThread.IsAlive)
            {
                // Thread.Abort raises ThreadAbortException inside the worker; IsMonitor is cleared
                // here because the worker is not left to do it.
                monitorThread.Abort();
                ProjectInfo.IsMonitor = false;
            }
            // Matches the Register call in the constructor and runs whether or not a monitor
            // thread existed.
            Operator.UnRegister(this);
        }

        /// <summary>
        /// Every resize re-lays out the diagram through ResizeDiagram.
        /// </summary>
        private void HwConfigDiagram_SizeChanged(object sender, EventArgs e)
        {
            ResizeDiagram();
        }
        #endregion

        #region mouse override method
        /// <summary>
        /// Decides what a press selects before the diagram controller sees it. A station press
        /// selects the whole station group, so a drag moves the station. An idle port press hands
        /// control to the LineTool. A press on a network group selects its child under the cursor.
        /// Each path that is taken forwards the press to the controller and returns.
        /// </summary>
        private void diagram1_MouseDown(object sender, MouseEventArgs e)
        {
            if (isFilter) return;

            // The highlight is reset before the button is checked, so a right press also clears
            // the previous port's highlight.
            if (selectPort != null)
            {
                selectPort.LineStyle.LineColor = Color.Black;
                selectPort.LineStyle.LineWidth = 1;
            }

            // A left press clears all three selection fields, so later handlers see only what this
            // press hits.
            if (e.Button == MouseButtons.Left)
            {
                selectStation = null;
                selectModule = null;
                selectPort = null;

                // An empty controller selection means the press hit blank canvas; returning leaves
                // the selection fields null.
                if (diagram1.Controller.SelectionList.Count == 0)
                {
                    return;
                }

                // Station groups are told apart from network groups only by the name prefix
                // "Station" or "Network".
                Group targetStation = diagram1.Controller.GetNodeUnderMouse(e.Location) as Group;
                if (targetStation != null && targetStation.Name.StartsWith("Station"))
                {
                    selectStation = targetStation;
                    // Hit tests are nested: pt is in station coordinates and is tested against
                    // module nodes, and relPt is in module coordinates and is tested against ports
                    // and buttons inside that module.
                    PointF pt = targetStation.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                    foreach (Node node in targetStation.Nodes)
                    {
                        // if we press a idle port,then store this port information.
                        if (node.Name.Contains("Module") && node.ContainsPoint(pt))
                        {
                            selectModule = node;
                            PointF relPt = node.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                            foreach (Node innerNode in (node as Group).Nodes)
                            {
                                // A port counts as idle when its PORT_USE flag is false; only idle
                                // ports can start a new connection line.
                                if (innerNode.Name.StartsWith("Port") && innerNode.ContainsPoint(relPt)
                                    && !(bool)innerNode.PropertyBag[PORT_USE])
                                {
                                    // While monitoring, no connection may be drawn. The selection
                                    // is cleared, a warning is shown, and a mouse-up is sent so
                                    // the controller does not keep the press open.
                                    if (ProjectInfo.IsMonitor)      // can't add line when monitor
                                    {
                                        diagram1.Controller.SelectionList.Clear();
                                        string msg = MultiLanguage.GetString("NWForm", "ADD_CONNECTION_DISABLED");
                                        string caption = MultiLanguage.GetString("Common", "WARNING");
                                        XtraMessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        this.diagram1.Controller.OnMouseUp(e);
                                        return;
                                    }
                                    else
                                    {
                                        // The port is made the only selection and the LineTool
                                        // receives the press, so the line starts from this port.
                                        // When the drag ends, diagram1_MouseUp sees a node named
                                        // "Line" and calls HandleNewConnection.
                                        selectPort = innerNode;
                                        diagram1.Controller.SelectionList.Clear();
                                        diagram1.Controller.SelectionList.Add(innerNode);
                                        diagram1.Controller.ActivateTool("LineTool");
                                        diagram1.Controller.OnMouseDown(e);
                                        return;
                                    }
                                }
                                else if (innerNode.Name.Contains("bnModule")
                                    && innerNode.ContainsPoint(relPt))
                                {
                                    // For EIP, station id, module type, side and slot are read
                                    // from the module node's bag to look up NodeInfo and
                                    // ModuleInfo from the operator.
                                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                                    {
                                        int stationId = (int)selectModule.PropertyBag[STATION_ID];
                                        ModuleType type = (ModuleType)selectModule.PropertyBag[MODULE_TYPE];
                                        bool isRight = (bool)selectModule.PropertyBag[IS_RIGHT_MODULE];
                                        int slotIdx = (int)selectModule.PropertyBag[SLOT_IDX];

                                        NodeInfo nodeInfo = this.Operator.GetNode(stationId);
                                        ModuleInfo moduleInfo = this.Operator.GetModule(stationId, isRight, slotIdx, type);

                                        if (this.nwForm != null)
                                        {
                                            // In monitor mode the online tab gets the monitored
                                            // line's info, but only when the module has a
                                            // description file path; otherwise it is shown with
                                            // nulls.
                                            if (ProjectInfo.IsMonitor)
                                            {
                                                LineInfo lineInfo = this.Operator.GetLine(this.monitorNetworkId);
                                                if (!string.IsNullOrEmpty(moduleInfo.DescFilePath))
                                                {
                                                    this.nwForm.ShowBottomTab_EipOnline(nodeInfo, moduleInfo, lineInfo);
                                                }
                                                else
                                                {
                                                    this.nwForm.ShowBottomTab_EipOnline(null, null, null);
                                                }
                                            }
                                            else
                                            {
                                                this.nwForm.ShowBottomTab_StationInfo(nodeInfo, moduleInfo);
                                            }
                                            this.diagram1.Focus();
                                        }
                                        else
                                        {
                                            // Without an NWForm the handler returns here, before
                                            // the station is selected and before the press is
                                            // forwarded.
                                            return;
                                        }
                                    }
                                    else if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                                    {
                                        // For ECAT the station id comes from the station group,
                                        // not the module, and NodeBase is cast straight to
                                        // NodeECAT for the bottom tab.
                                        int stationId = (int)selectStation.PropertyBag[STATION_ID];
                                        NodeInfo nodeInfo = this.Operator.GetNode(stationId);
                                        ECATBuilder.NodeECAT ecNode = (ECATBuilder.NodeECAT)nodeInfo.NodeBase;

                                        if (this.nwForm != null)
                                        {
                                            this.nwForm.ShowBottomTab_Ecat(ecNode, nodeInfo.CpuModule.DescFilePath, nodeInfo.IsMaster, nodeInfo.CpuModule.CreateTime);
                                            this.diagram1.Focus();
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                        }
                    }
                    // Here indicated that only selected one station.
                    diagram1.Controller.SelectionList.Clear();
                    // Selecting the station group itself, rather than the module hit, makes a
                    // following drag move the whole station.
                    diagram1.Controller.SelectionList.Add(targetStation);
                    diagram1.Refresh();
                    this.diagram1.Controller.OnMouseDown(e);
                    return;
                }
                else
                {
                    // If no station is under the mouse, the first selected item is tested as a
                    // network group, and the child under the cursor replaces it in the selection.
                    Group targetNetwork = diagram1.Controller.SelectionList.First as Group;
                    if (targetNetwork != null && targetNetwork.Name.StartsWith("Network"))
                    {
                        PointF ptNetwork = targetNetwork.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                        foreach (Node node in targetNetwork.Nodes)
                        {
                            if (node.ContainsPoint(ptNetwork))
                            {
                                diagram1.Controller.SelectionList.Clear();
                                diagram1.Controller.SelectionList.Add(node);
                                this.diagram1.Controller.OnMouseDown(e);
                                return;
                            }
                        }
                    }

                    // A selected connection returns early, so the isEdit step below is skipped for
                    // it.
                    if ((Node)diagram1.Controller.SelectionList.First != null
                        && ((Node)diagram1.Controller.SelectionList.First).Name.StartsWith("Connection"))
                    {
                        return;
                    }
                }
            }

            // Runs only when the press fell through every branch above without returning.
            if (isEdit)
            {
                diagram1.Controller.OnMouseUp(e);
                isEdit = false;
            }
        }

        /// <summary>
        /// Gives hover feedback during left-button drags with the line or move tool, and raises
        /// isMove for diagram1_MouseUp.
        /// </summary>
        private void diagram1_MouseMove(object sender, MouseEventArgs e)
        {
            if (isFilter) return;
            
            if (e.Button == MouseButtons.Left)
            {
                if ((diagram1.Controller.ActiveTool is LineTool) ||
                    (diagram1.Controller.ActiveTool is HandleMoveTool))
                {
                    isMove = true;

                    //for lines of networks
                    foreach (int lineId in this.Operator.GetAllLineId())
                    {
                        // A line id with no network node ends the whole handler, so dash lines are
                        // not updated on that move either.
                        if (!_networkMap.ContainsKey(lineId)) return;

                        Node networkNode = _networkMap[lineId];
                        // Each network's "networkLine" child is hit-tested in that group's
                        // coordinates, and its shadow is shown only under the cursor.
                        PointF ptRelation = (networkNode as Group).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                        Node lineTarget = (networkNode as Group).Nodes.FindNodeByName("networkLine");
                        lineTarget.ShadowStyle.Visible = false;
                        if (lineTarget.ContainsPoint(ptRelation))
                        {
                            lineTarget.ShadowStyle.Visible = true;
                        }
                    }

                    //for dash lines of nodes
                    foreach (Node dashTarget in _dashNetwork)
                    {
                        // Dashed connections switch to solid with a shadow while hovered and
                        // return to dashed otherwise.
                        dashTarget.LineStyle.DashStyle = DashStyle.Dash;
                        dashTarget.ShadowStyle.Visible = false;
                        if (dashTarget.ContainsPoint(diagram1.Controller.MouseLocation))
                        {
                            dashTarget.LineStyle.DashStyle = DashStyle.Solid;
                            dashTarget.ShadowStyle.Visible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes gestures in priority order: clicking a line deletes it, a finished drag goes
        /// to its handler and redraws, multi-selections and dash or network selections are cleared,
        /// then station, module, port, network-line and empty-area clicks are resolved in turn.
        /// </summary>
        private void diagram1_MouseUp(object sender, MouseEventArgs e)
        {
            if (isFilter) return;

            // A single selected "Line" node with no drag is a click on a line and deletes it; the
            // same node after a drag counts as a new connection instead.
            if (diagram1.Controller.SelectionList.Count == 1
                && diagram1.Controller.SelectionList.First.Name.StartsWith("Line") && !isMove)
            {
                isRemove = true;
                DelNodeForDiagram(diagram1.Controller.SelectionList.First);
                return;
            }
            else if (isMove)
            {
                isMove = false;
                // When the selection is empty, First is null and there is nothing to handle.
                Node selectTarget = this.diagram1.Controller.SelectionList.First;
                if (selectTarget == null) return;
                // selectStation was set by MouseDown. Dropping either the station group or its
                // module button counts as moving that station.
                if (selectStation != null 
                    && (selectTarget.Name.StartsWith("Station") || selectTarget.Name.StartsWith("bnModule")))
                {
                    HandleMoveStation(selectStation);
                    Refresh_View(true, true, true); //refresh the all nodes
                    return;
                }
                else if (selectTarget.Name.StartsWith("Line"))
                {
                    HandleNewConnection(selectTarget);
                    Refresh_View(true, true, true); //refresh the all nodes
                    return;
                }
                else if (selectTarget.Name.StartsWith("Connection")) //for dash line
                {
                    // Dragging a dashed connection node re-targets it through
                    // HandleMoveConnection.
                    HandleMoveConnection(selectTarget);
                    Refresh_View(true, true, true); //refresh the all nodes
                    return;
                }
                // Drags that end on any other node are ignored without a redraw.
                return;
            }
            
            // contact with some special node
            if (diagram1.Controller.SelectionList.Count > 1)
            {
                this.diagram1.Controller.SelectionList.Clear();
                return;
            }
            else if (diagram1.Controller.SelectionList.Count == 1
                && diagram1.Controller.SelectionList.First.Name.StartsWith("dashLine"))
            {
                this.diagram1.Controller.SelectionList.Clear();
                return;
            }
            else if (diagram1.Controller.SelectionList.Count == 1
                && diagram1.Controller.SelectionList.First.Name.StartsWith("Network"))
            {
                this.diagram1.Controller.SelectionList.Clear();
                return;
            }

            // The hit test is repeated here on the release point, so right-button releases, which
            // MouseDown does not resolve, still find their station and module.
            Group targetStation = diagram1.Controller.GetNodeUnderMouse(e.Location) as Group;
            if (targetStation != null && targetStation.Name.StartsWith("Station"))
            {
                selectStation = targetStation;
                PointF ptRelation = targetStation.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                foreach (Node node in targetStation.Nodes)
                {
                    if (node.Name.StartsWith("tnComment") && node.ContainsPoint(ptRelation))
                    {
                        diagram1.Controller.SelectionList.Clear();
                        diagram1.Controller.SelectionList.Add(node);
                        return;
                    }
                    else if (node.Name.Contains("Module") && node.ContainsPoint(ptRelation))
                    {
                        selectModule = node;
                        PointF modulePtRelation = (node as Group).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                        foreach (Node innerNode in (node as Group).Nodes)
                        {
                            // Only a port already in use, right-clicked, gets the width-3
                            // highlight and the port context menu.
                            if (innerNode.Name.StartsWith("Port")
                                && innerNode.ContainsPoint(modulePtRelation) && (bool)innerNode.PropertyBag[PORT_USE]
                                && e.Button == MouseButtons.Right)
                            {
                                innerNode.LineStyle.LineWidth = 3;
                                innerNode.LineStyle.LineColor = Color.Black;
                                selectPort = innerNode;
                                diagram1.Controller.SelectionList.Clear();
                                diagram1.Controller.SelectionList.Add(innerNode);
                                ShowNodeContextMenu(e, true);
                                return;
                            }
                        }
                        // A second pass selects a module's own node, and a right click on its
                        // "bnModule" button opens the module context menu.
                        foreach (Node innerNode in (node as Group).Nodes)
                        {
                            if (innerNode.Name.Contains("Module") && innerNode.ContainsPoint(modulePtRelation))
                            {
                                diagram1.Controller.SelectionList.Clear();
                                diagram1.Controller.SelectionList.Add(innerNode);
                                if (e.Button == MouseButtons.Right
                                    && innerNode.Name.Contains("bnModule"))
                                {
                                    ShowNodeContextMenu(e, false);
                                }
                                return;
                            }
                        }
                    }
                }
            }

            // A click on a network line shows its LineInfo in the bottom tab for EIP; ECAT returns
            // without doing anything.
            if (diagram1.Controller.SelectionList.Count == 1
                && diagram1.Controller.SelectionList.First.Name.Equals("networkLine"))
            {
                if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                {
                    return;
                }

                Node node = diagram1.Controller.SelectionList.First;
                int lineId = (int)node.PropertyBag[NETWORK_ID];
                LineInfo lineInfo = this.Operator.GetLine(lineId);

                if (this.nwForm != null)
                {
                    this.nwForm.ShowBottomTab_LineInfo(lineInfo);
                }
                return;
            }

            // A right click on blank canvas opens the empty-area menu, except under ECAT.
            if (e.Button == MouseButtons.Right)
            {
                if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                {
                    return;
                }
                ShowEmptyContextMenu(e);
            }
        }

        /// <summary>
        /// Double click opens settings or starts a rename, depending on which child of the station
        /// or network group is hit.
        /// </summary>
        private void diagram1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (isFilter) return;

            if (e.Button == MouseButtons.Left)
            {
                Group targetStation = diagram1.Controller.GetNodeUnderMouse(e.Location) as Group;
                if (targetStation != null && targetStation.Name.StartsWith("Station"))
                {
                    //Get the relative position.
                    PointF ptRelation = targetStation.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);

                    foreach (Node node in targetStation.Nodes)
                    {
                        if (node.Name.Contains("Module") && node.ContainsPoint(ptRelation))
                        {
                            PointF innerPtRelation = (node as Group).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                            // The module's "bnModule" button opens the hardware product list
                            // through the main form, but only for EIP with an NWForm host.
                            Node innerNode = (node as Group).Nodes.FindNodeByName("bnModule");
                            if (innerNode != null && innerNode.ContainsPoint(innerPtRelation))
                            {
                                diagram1.Controller.SelectionList.Clear();
                                diagram1.Controller.SelectionList.Add(innerNode);

                                // bring up module setting UIs when double click on Conf button.
                                if (ProjectInfo.BuilderCode == NodeProtocol.EIP && this.nwForm != null)
                                {
                                    this.diagram1.Focus();
                                    this.mainForm.SetHwProdListForm();
                                }
                                return;
                            }
                            else
                            {
                                // A double click on the module title renames it, except a CPU
                                // module whose station has IsDrag false, which only gets a
                                // warning.
                                TextNode tnModule = (node as Group).Nodes.FindNodeByName("tnModule") as TextNode;
                                if (tnModule != null && tnModule.ContainsPoint(innerPtRelation))
                                {
                                    int stationId = (int)node.PropertyBag[STATION_ID];
                                    ModuleType type = (ModuleType)node.PropertyBag[MODULE_TYPE];
                                    NodeInfo nodeInfo = this.Operator.GetNode(stationId);

                                    this.diagram1.Controller.SelectionList.Clear();
                                    this.diagram1.Controller.SelectionList.Add(tnModule);
                                    if (!nodeInfo.IsDrag && type == ModuleType.CPU)
                                    {
                                        string msg = MultiLanguage.GetString("NWForm", "SCANNER_CANNOT_RENAME");
                                        string caption = MultiLanguage.GetString("Common", "WARNING");
                                        XtraMessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return;
                                    }
                                    RenameNode(tnModule);
                                    return;
                                }
                            }
                        }
                        else if (node.Name.StartsWith("tnComment") && node.ContainsPoint(ptRelation))
                        {
                            diagram1.Controller.SelectionList.Clear();
                            diagram1.Controller.SelectionList.Add(node);
                            RenameNode(node as TextNode);
                            return;
                        }
                    }
                }
                ////rename the network name by double click.
                else if (targetStation != null && targetStation.Name.StartsWith("Network"))
                {
                    PointF ptRelation = targetStation.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                    TextNode tnNetwork = targetStation.Nodes.FindNodeByName("tnNetwork") as TextNode;
                    if (tnNetwork != null && tnNetwork.ContainsPoint(ptRelation))
                    {
                        diagram1.Controller.SelectionList.Clear();
                        diagram1.Controller.SelectionList.Add(tnNetwork);
                        RenameNode(tnNetwork);
                        return;
                    }
                }
            }
        }

        private void diagram1_DragDrop(object sender, DragEventArgs e)
        {
            if (isFilter) return;

            // The drag payload must be a TreeNode; AddStation receives it and returns the new
            // station id.
            TreeNode eventSource = e.Data.GetData(typeof(TreeNode)) as TreeNode;

            // query station info database and return the new station id.
            int stationId = this.mainForm.AddStation(eventSource, null);

            // The new station must already have a node in _stationMap; if it does not, the drop is
            // dropped silently.
            if (!_stationMap.ContainsKey(stationId)) return;

            Node node = _stationMap[stationId];
            // DragEventArgs gives screen coordinates, so they are converted to diagram client
            // coordinates before the station is pinned.
            Point pt = diagram1.PointToClient(new Point(e.X, e.Y));
            node.SetPinPoint(pt, this.units);

            // Layout is resolved before any connection is added and before the redraw.
            this.HandleMoveStation(node);       // process arragenment issues
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                // Under ECAT every dropped station is connected at once through AddConnection,
                // with 0 as the first argument and the station's CPU as the module type.
                this.Operator.AddConnection(0, (int)node.PropertyBag[STATION_ID], ModuleType.CPU, 0, false);
            }
            this.Refresh_View(true, true, true);    // redraw diagram

            // Under EIP, after the redraw, the new station's info and CPU module are shown in the
            // NWForm bottom tab.
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                int stId = (int)node.PropertyBag[STATION_ID];
                NodeInfo nodeInfo = this.Operator.GetNode(stId);

                if (this.nwForm != null)
                {
                    this.nwForm.ShowBottomTab_StationInfo(nodeInfo, nodeInfo.CpuModule);
                }
            }
        }
        #endregion
    }
}
