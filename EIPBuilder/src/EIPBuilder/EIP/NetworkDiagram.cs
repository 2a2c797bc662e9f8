/*
 * Draws the network as a diagram of station groups, module groups, ports and network lines, and
 * turns mouse gestures on it into edits and side-panel views. A left press on a free port starts
 * the line tool, a press on a module button opens a configuration or online-monitor pane in the
 * owning NWForm, and a press on a station selects the whole group for dragging. MouseMove sets
 * isMove while a line or handle drag is running and highlights drop targets. MouseUp then either
 * finishes the move or new connection and redraws, or treats the release as a click, delete or
 * context-menu request. selectStation, selectModule and selectPort are shared between the
 * handlers, and when isFilter is set all three handlers do nothing.
 */
using ECATBuilder;
using EIPBuilder.Utility;
using DevExpress.XtraEditors;
using Resource.Resx;
using rtxPair = Syncfusion.Windows.Forms.Diagram.Rectangle;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EIPBuilder.NetworkNode;
using Infralution.Localization;

namespace EIPBuilder.EIP
{
	public partial class NetworkDiagram : XtraForm, NetworkNode.INetwork_Observer
	{
        // Keys of the node property bags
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

        // Default layout of the diagram
        public const float DEFAULT_MODLE_WIDTH = 1000f;
        public const float DEFAULT_MODEL_HEIGHT = 600f;
        public const float DEFAULT_TOP_STATION_X = 170f;
        public const float DEFAULT_TOP_STATION_Y = 10f;
        public const float DEFAULT_TOP_STATION_HEIGHT = 200f;
        public const float DEFAULT_MIDDLE_NETWORK_X = 40f;
        public const float DEFAULT_MIDDLE_NETWORK_Y = 200f;
        public const float DEFAULT_BOTTOM_STATION_X = 220f;
        public const float DEFAULT_BOTTOM_STATION_Y = 350f;
        public const float DEFAULT_BOTTOM_STATION_Y_FOR_ECAT = 310f;
        public const float DEFAULT_BOTTOM_STATION_HEIGHT = 200f;
        public const float NETWORK_LINE_START_X = 130f;
        public const float STATION_GAP = 80f;
        public const float NETWORK_GAP = 25f;
        public const float NETWORK_MIN_SIZE = 500f;
        public const float STATION_AND_NETWORK_GAP = 100f;
        public const int DEFAULT_LINE_NUMBER = 2;
        public const int LINE_UPPER_BOUND = 16;

        /// <summary>
        /// When set, the next mouse press ends by sending a mouse-up to the controller, and the
        /// flag is then cleared.
        /// </summary>
        private bool isEdit;
        /// <summary>
        /// Set by MouseMove during a left-button drag with the line or handle-move tool. MouseUp
        /// reads and clears it to choose between finishing a move or connection and plain click
        /// handling.
        /// </summary>
        private bool isMove;
        /// <summary>
        /// Set just before a released, undragged Line is passed to DelNodeForDiagram.
        /// </summary>
        private bool isRemove;
        /// <summary>
        /// True only when the form is opened from NWDEForm; every mouse handler then returns at
        /// once, so the diagram can't be edited.
        /// </summary>
        private bool isFilter;
        /// <summary>
        /// Station group found under the last press or release; MouseUp needs it non-null before it
        /// handles a finished station move.
        /// </summary>
        private Node selectStation;
        private Node selectModule;
        /// <summary>
        /// Port that a connection was started from, or a used port that was right-clicked and drawn
        /// 3 px wide; the next press restores its border to black and 1 px.
        /// </summary>
        private Node selectPort;
        private Node renameNode;
        private Node monitorIconNode;
        /// <summary>
        /// Taken from ProjectInfo.GetOperator in the constructor and used for every station, module
        /// and line lookup.
        /// </summary>
        private BaseOperator Operator;
        private MeasureUnits units;
        private uint connectionId;
        public MainForm mainForm;
        private NWForm nwForm;
        private NWDEForm nwdeForm;
        /// <summary>
        /// Aborted in NetworkDiagram_FormClosing if still alive, and IsMonitor is cleared at the
        /// same time.
        /// </summary>
        public System.Threading.Thread monitorThread;
        public bool HWCONFIG_Enable;

        private IContainer components;
        private Syncfusion.Windows.Forms.Diagram.Controls.Diagram diagram1;
        private Model model1;
        private System.Windows.Forms.Timer flashLEDTimer;
        private CultureManager cultureManager1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem deleteTheStationToolStripMenuItem;
        private ToolStripMenuItem dataExchangeToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem fastConnectToolStripMenuItem;
        private ToolStripMenuItem launchHWCONFIGToolStripMenuItem;
        private ToolStripMenuItem setOwnerToolStripMenuItem;

        // X, Y offset of production item in diagram
        public float topStationX = 90;
        public float topStationY = 10;
        public float topStationMaxHeight = 200;
		public float middleNetworkX = 40;
		public float middleNetworkY = 200;
        public float bottomStationX = 140;
		public float bottomStationY = 350;
		public float bottomStationMaxHeight = 200;
		public float middleLineWidth = 500;
		private SizeF szPinOffset = new SizeF(0, 0);
		
		/// <summary>
		/// Station group nodes keyed by an int id.
		/// </summary>
		private Dictionary<int, Node> _stationMap = new Dictionary<int, Node>();
		/// <summary>
		/// Network group nodes keyed by the line ids that Operator.GetAllLineId returns; each group
		/// holds a child named networkLine that MouseMove highlights.
		/// </summary>
		private Dictionary<int, Node> _networkMap = new Dictionary<int, Node>();
		private List<Node> _connection = new List<Node>();
        /// <summary>
        /// Dashed network nodes; during a drag, the one under the pointer is drawn solid with a
        /// shadow.
        /// </summary>
        private List<Node> _dashNetwork = new List<Node>();
        private List<Node> _connStatus = new List<Node>();
        private NodeCollection _visibleNodes = new NodeCollection();
        /// <summary>
        /// Line id used to fetch LineInfo for the online monitor pane; it starts at -1.
        /// </summary>
        private int monitorNetworkId = -1;
        private MonitorInfo monitorInfo = new MonitorInfo();
		
		// Constructor
		public NetworkDiagram()
		{
			InitializeComponent();
		}
		
		// Constructor, from NWForm or NWDEForm
		public NetworkDiagram(Form callingForm) : this()
		{
            // Both kinds of caller hand over their mainForm. Only the NWDEForm branch turns on
            // isFilter, which makes the diagram view-only for mouse input.
            if (callingForm is NWForm)
            {
                nwForm = callingForm as NWForm;
                mainForm = nwForm.mainForm;
                Operator = ProjectInfo.GetOperator();
            }
            else if (callingForm is NWDEForm)
            {
                nwdeForm = callingForm as NWDEForm;
                mainForm = nwdeForm.mainForm;
                Operator = ProjectInfo.GetOperator();
                isFilter = true;
            }

			InitForm();
			// Makes this form an observer of the operator; NetworkDiagram_FormClosing undoes this.
			Operator.Register(this);
		}

		private void NetworkDiagram_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Stopping the monitor thread and clearing ProjectInfo.IsMonitor together keeps
			// monitor mode from staying on after the diagram closes.
			if (monitorThread != null && monitorThread.IsAlive)
			{
				monitorThread.Abort();
				ProjectInfo.IsMonitor = false;
			}

			// Without this, the operator would keep notifying a closed form.
			Operator.UnRegister(this);
		}

		// Redraw when Form size changed
		private void NetworkDiagram_SizeChanged(object sender, EventArgs e)
		{
			ResizeDiagram();
		}

		/// <summary>
		/// Decides what a left press acts on: a free port starts a connection, a module button
		/// opens a pane, a station group is selected for dragging, and a node inside a network
		/// group is selected alone.
		/// </summary>
		private void diagram1_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.isFilter)
				return;
			// Clears the highlight left by a right-click in MouseUp or by the last connection
			// start, before the selection is reset.
			if (selectPort != null)
			{
				selectPort.LineStyle.LineColor = Color.Black;
				selectPort.LineStyle.LineWidth = 1f;
			}
			if (e.Button == MouseButtons.Left)
			{
				selectStation = null;
				selectModule = null;
				selectPort = null;

				// If the controller has selected nothing, the press is left as it is.
				if(diagram1.Controller.SelectionList.Count == 0)
				   return;

				Group group = diagram1.Controller.GetNodeUnderMouse(e.Location) as Group;

				if (group != null && group.Name.StartsWith("Station"))
				{
					selectStation = group;

                    // tempLocation is the point on the station we clicked.
                    PointF tempLocation = group.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);

					foreach (Node item in group.Nodes)
					{
						if (item.Name.Contains("Module") && item.ContainsPoint(tempLocation))
						{
							selectModule = item;

                            // newLocation is the point on the module we clicked.
							PointF newLocation = ((Node)(Group)item).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);

							foreach (Node node in ((Group)item).Nodes)
							{
                                // Only a port whose PORT_USE flag is false can begin a new
                                // connection.
                                if (node.Name.StartsWith("Port") && node.ContainsPoint(newLocation) &&
                                    !(bool)node.PropertyBag[PORT_USE])  // port isn't used
                                {
                                    // Monitor mode can't do this operation
                                    if (ProjectInfo.IsMonitor)
                                    {
                                        // In monitor mode the press is cancelled: the selection is
                                        // cleared, a warning is shown, and a mouse-up is forwarded
                                        // so the controller doesn't stay in a pressed state.
                                        diagram1.Controller.SelectionList.Clear();
                                        string msg = MultiLanguage.GetString("NWForm", "ADD_CONNECTION_DISABLED");
                                        string caption = MultiLanguage.GetString("Common", "WARNING");
                                        XtraMessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        diagram1.Controller.OnMouseUp(e);
                                        return;
                                    }
                                    
                                    // Selecting only the port and activating LineTool before
                                    // forwarding the press makes the line start at this port. The
                                    // release reaches MouseUp as a moved Line and goes to
                                    // HandleNewConnection.
                                    selectPort = node;
                                    diagram1.Controller.SelectionList.Clear();
                                    diagram1.Controller.SelectionList.Add(node);
                                    diagram1.Controller.ActivateTool("LineTool");
                                    diagram1.Controller.OnMouseDown(e);
                                    return;
								}

                                if (node.Name.Contains("bnModule") && node.ContainsPoint(newLocation))
                                {
                                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                                    {
                                        // These casts need the property bag to hold a boxed int,
                                        // ModuleType, bool and int; a missing key or another type
                                        // throws.
                                        int stationId = (int)selectModule.PropertyBag[NetworkDiagram.STATION_ID];
                                        ModuleType type = (ModuleType)selectModule.PropertyBag[NetworkDiagram.MODULE_TYPE];
                                        bool isRightModule = (bool)selectModule.PropertyBag[NetworkDiagram.IS_RIGHT_MODULE];
                                        int idx = (int)selectModule.PropertyBag[NetworkDiagram.SLOT_IDX];

                                        NodeInfo nodeInfo = Operator.GetNode(stationId);
                                        ModuleInfo module = Operator.GetModule(stationId, isRightModule, idx, type);

                                        // Panes exist only on NWForm, so nothing more is done when
                                        // the diagram was opened from another form.
                                        if (nwForm == null)
                                            return;

                                        // Online监测，弹出在线模块监测窗口
                                        if (ProjectInfo.IsMonitor)
                                        {
                                            LineInfo lineInfo = Operator.GetLine(monitorNetworkId);
                                            // A module without a description file still calls the
                                            // online pane, but with all three arguments null.
                                            if (!string.IsNullOrEmpty(module.DescFilePath))
                                                nwForm.ShowBottomTab_EipOnline(nodeInfo, module, lineInfo);
                                            else
                                                nwForm.ShowBottomTab_EipOnline(null, null, null);
                                        }
                                        else
                                        {
                                            //配置时，弹出模块配置窗口
                                            nwForm.ShowBottomTab_StationInfo(nodeInfo, module);
                                        }

                                        // Focus on diagram, otherwise if we press delete key to delete a node, 
                                        // the focus will be on FlowLayoutPanel, hence the deleteNode function will not be triggered.
                                        diagram1.Focus();
                                    }
                                    else if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                                    {
                                        // In ECAT mode the station id is read from the station
                                        // group, not from the module as in EIP mode.
                                        int stationId = (int)selectStation.PropertyBag[NetworkDiagram.STATION_ID];
                                        NodeInfo nodeInfo = Operator.GetNode(stationId);
                                        NodeECAT nodeECAT = (NodeECAT)nodeInfo.NodeBase;
                                       
                                        if (nwForm == null)
                                            return;

                                        nwForm.ShowBottomTab_Ecat(nodeECAT, nodeInfo.CpuModule.DescFilePath, nodeInfo.IsMaster, nodeInfo.CpuModule.CreateTime);

                                        // For a slave, the CPU module must be a ModuleECAT or a
                                        // plain Exception is thrown. The product list is then
                                        // pointed at this node and filtered by device physics and
                                        // vendor id.
                                        if (!nodeInfo.IsMaster)
                                        {
                                            ModuleECAT module = nodeInfo.CpuModule.ModuleBase as ModuleECAT;

                                            if (module == null)
                                            {
                                                throw new Exception();
                                            }

                                            mainForm.GetProdListForm().SetCurrectNodeId(stationId);
                                            mainForm.GetProdListForm().RefreshProductList(module.Device.Physics, module.Vendor.Id);
                                        }

                                        // Focus on diagram, otherwise if we press delete key to delete a node, 
                                        // the focus will be on FlowLayoutPanel, hence the deleteNode function will not be triggered.
                                        diagram1.Focus();
                                    }
                                }
							}
						}
					}

					// This is reached after a module-button click too, since that path doesn't
					// return. The whole station group becomes the selection, so a drag started
					// here moves the station.
					diagram1.Controller.SelectionList.Clear();
					diagram1.Controller.SelectionList.Add(group);
					diagram1.Refresh();
					diagram1.Controller.OnMouseDown(e);
					return;
				}

                else
                {
                    // The press was not on a station. If the controller's first selected item is a
                    // network group, the child under the pointer becomes the only selection.
                    Group network = diagram1.Controller.SelectionList.First as Group;

                    // Click network node
                    if (network != null && ((Node)network).Name.StartsWith("Network"))
                    {
                        PointF tempLocation = ((Node)network).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);

                        foreach (Node node in network.Nodes)
                        {
                            if (node.ContainsPoint(tempLocation))
                            {
                                diagram1.Controller.SelectionList.Clear();
                                diagram1.Controller.SelectionList.Add(node);
                                diagram1.Controller.OnMouseDown(e);
                                return;
                            }
                        }
                    }
                    
                    // Click connection
                    if(diagram1.Controller.SelectionList.First != null
                        && diagram1.Controller.SelectionList.First.Name.StartsWith("Connection"))
                    {
                        return;
                    }
                }
			}

			// Any press that doesn't return earlier forwards a pending mouse-up if isEdit is set.
			if (isEdit)
			{
				diagram1.Controller.OnMouseUp(e);
				isEdit = false;
			}
		}

		/// <summary>
		/// Runs only for left-button drags with LineTool or HandleMoveTool active. It marks the
		/// drag for MouseUp and shadows whatever network the pointer is over.
		/// </summary>
		private void diagram1_MouseMove(object sender, MouseEventArgs e)
		{
            if (this.isFilter)
                return;
			if (e.Button == MouseButtons.Left)
			{
				if (diagram1.Controller.ActiveTool is LineTool || diagram1.Controller.ActiveTool is HandleMoveTool)
				{
					isMove = true;
                    // If any line id has no network node in _networkMap, the handler returns. This
                    // also skips the dashed-network highlighting below.
                    foreach (int netId in Operator.GetAllLineId())
                    {
                        if (!_networkMap.ContainsKey(netId))
                            return;
                        Node node = _networkMap[netId];
                        PointF tempLocation = ((Node)(Group)node).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                        Node networkLine = ((Group)node).Nodes.FindNodeByName("networkLine");
                        // Each shadow is cleared first and set again only if the pointer is over
                        // that line, so the highlight follows the pointer.
                        networkLine.ShadowStyle.Visible = false;
                        if (networkLine.ContainsPoint(tempLocation))
                        {
                            networkLine.ShadowStyle.Visible = true;
                        }
                    }

                    foreach (Node item in _dashNetwork)
                    {
                        item.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        item.ShadowStyle.Visible = false;
                        // Dashed networks are tested against the mouse location without
                        // conversion, unlike networkLine, which is tested in its group's
                        // coordinates.
                        if (item.ContainsPoint(diagram1.Controller.MouseLocation))
                        {
                            item.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                            item.ShadowStyle.Visible = true;
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Checks the release in a fixed order: delete an undragged Line, finish a drag, clear an
		/// unwanted selection, and otherwise treat it as a click on a comment, port, module,
		/// network line or empty space.
		/// </summary>
		private void diagram1_MouseUp(object sender, MouseEventArgs e)
		{
            if (this.isFilter)
                return;
            // Delete Connection
            if (diagram1.Controller.SelectionList.Count == 1 && diagram1.Controller.SelectionList.First.Name.StartsWith("Line") &&
                 !isMove)
            {
                isRemove = true;
                DelNodeForDiagram(diagram1.Controller.SelectionList.First);
            }
			else if (isMove)
			{
				isMove = false;
				Node node = diagram1.Controller.SelectionList.First;
				if (node == null)
					return;
				// A station move is handled only when the press chose a station and the released
				// selection is the station or its module button.
				if (selectStation != null)
				{
					if (node.Name.StartsWith("Station") || node.Name.StartsWith("bnModule"))
					{
						HandleMoveStation(selectStation);
						Refresh_View(true, true, true);
					}
				}
				
				// A Line released after a drag is the connection drawn from selectPort. Like the
				// other drag branches, it redraws with Refresh_View(true, true, true).
				if(node.Name.StartsWith("Line"))
				{
					HandleNewConnection(node);
					Refresh_View(true, true, true);
				}
                if (node.Name.StartsWith("Connection"))
                {
                    HandleMoveConnection(node);
                    Refresh_View(true, true, true);
                }
			}
			
			else if (diagram1.Controller.SelectionList.Count > 1)
			{
				diagram1.Controller.SelectionList.Clear();
			}
            else if (diagram1.Controller.SelectionList.Count == 1 && diagram1.Controller.SelectionList.First.Name.StartsWith("dashLine"))
            {
                diagram1.Controller.SelectionList.Clear();
            }
            else if (diagram1.Controller.SelectionList.Count == 1 && diagram1.Controller.SelectionList.First.Name.StartsWith("Network"))
            {
                diagram1.Controller.SelectionList.Clear();
            }
			
			else
			{
                Group group = diagram1.Controller.GetNodeUnderMouse(e.Location) as Group;
                //Click Station node
                if (group != null && group.Name.StartsWith("Station"))
                {
                    selectStation = group;
                    PointF tempLocation = group.ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);
                    foreach (Node node in group.Nodes)
                    {
                        // A click on a station comment selects only the comment.
                        if (node.Name.StartsWith("tnComment") && node.ContainsPoint(tempLocation))
                        {
                            diagram1.Controller.SelectionList.Clear();
                            diagram1.Controller.SelectionList.Add(node);
                            return;
                        }

                        if (node.Name.Contains("Module") && node.ContainsPoint(tempLocation))
                        {
                            selectModule = node;
                            PointF newLocation = ((Node)(Group)node).ConvertToNodeCoordinates(diagram1.Controller.MouseLocation);

                            foreach (Node item in ((Group)node).Nodes)
                            {
                                // A right-click on a used port draws it 3 px wide and opens the
                                // node context menu with true. The port is remembered so the next
                                // press can restore it.
                                if (item.Name.StartsWith("Port") && item.ContainsPoint(newLocation) &&
                                    (bool)item.PropertyBag[PORT_USE] && e.Button == MouseButtons.Right)
                                {
                                    item.LineStyle.LineWidth = 3;
                                    item.LineStyle.LineColor = Color.Black;
                                    selectPort = item;
                                    diagram1.Controller.SelectionList.Clear();
                                    diagram1.Controller.SelectionList.Add(item);
                                    // show context menu of this node
                                    ShowNodeContextMenu(e, true);
                                    return;
                                }
                            }

                            // Second pass over the module's children: the first child whose name
                            // contains Module and lies under the pointer is selected. The context
                            // menu, with false, opens only for a right-click on a bnModule.
                            foreach (Node item in ((Group)node).Nodes)
                            {
                                if (item.Name.Contains("Module") && item.ContainsPoint(newLocation))
                                {
                                    diagram1.Controller.SelectionList.Clear();
                                    diagram1.Controller.SelectionList.Add(item);
                                    // show context menu of this node
                                    if (e.Button == MouseButtons.Right && item.Name.Contains("bnModule"))
                                    {
                                        ShowNodeContextMenu(e, false);
                                    }
                                    return;
                                }
                            }
                        }

                    }
                }

                //Click networkLine node
                if (diagram1.Controller.SelectionList.Count == 1 &&
                    diagram1.Controller.SelectionList.First.Name.Equals("networkLine"))
                {
                    // In ECAT mode a click on a network line opens no pane; in EIP mode the line's
                    // LineInfo is shown in NWForm when there is one.
                    if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                    {
                        return;
                    }

                    Node node = diagram1.Controller.SelectionList.First;
                    int netId = (int)node.PropertyBag[NetworkDiagram.NETWORK_ID];
                    LineInfo lineInfo = Operator.GetLine(netId);
                    
                    if (nwForm != null)
                        nwForm.ShowBottomTab_LineInfo(lineInfo);
                    return;
                }

                //Right-click Empty space in the diagram
                if (e.Button == MouseButtons.Right)
                {
                    if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
                    {
                        return;
                    }

                    ShowEmptyContextMenu(e);
                }
			}	
		}
	
	}
}
