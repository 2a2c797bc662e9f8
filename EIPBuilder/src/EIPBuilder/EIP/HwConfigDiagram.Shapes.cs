/*
 * Builds the diagram shapes of the hardware view: LED and port shapes inside a module group,
 * network groups with a name and a red line, grey dashed placeholder lines, vertical connection
 * lines from a port to a network line, and status icons on connections. Each shape carries its
 * station, module type, slot, side, port and network values in its PropertyBag, so later code can
 * find the model data through Operator.GetModule. A connection line can only be made after its
 * station is in _stationMap, its module group holds a "Port"+index child and its network is in
 * _networkMap. Master stations mirror the layout vertically.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

using EIPBuilder.NetworkNode;
using XSize = System.Drawing.SizeF; 
using XPoint = System.Drawing.PointF; 
using EIPBuilder.Utility;

using DevExpress.XtraEditors;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Diagram;


using Label = Syncfusion.Windows.Forms.Diagram.Label;
using Rectangle = Syncfusion.Windows.Forms.Diagram.Rectangle;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// Hardware configuration diagram UI.
    /// This file defines functions for generating the diagram of hardware structure.
    /// </summary>
    public partial class HwConfigDiagram : XtraForm, NetworkNode.INetwork_Observer
    {
        /// <summary>
        /// Places one LED as a black 16x8 rounded box inside the module group and labels it R, E,
        /// MS or NS. R and E sit at the left edge and MS and NS at the right edge. With gap 3, a
        /// master's R LED lands at (X+3, Y+3) and its E LED at (X+3, Y+14), one LED row lower. A
        /// non-master puts R at Y+H-22 and E at Y+H-11, near the module's bottom. An LEDType
        /// outside these four leaves the LED at (0,0) with an empty label.
        /// </summary>
        private void AddLED_View(LEDType ledType, ref Group module, XPoint moduleLocation, XSize moduleSize, bool isMaster)
        {
            int gap = 3;// 防止LED與module外框太靠近          
            float ledWidth = 16f;
            float ledHeight = 8f;
            RoundRect ledLight = new RoundRect(0, 0, ledWidth, ledHeight, 1, units); // LED外框邊角圓度為1!          
            Label label = new Label();

            float xCoord = 0f, yCoord = 0f;
            if (ledType == LEDType.R_LED)
            {
                xCoord = moduleLocation.X + gap; // 左上角
                yCoord = isMaster ? moduleLocation.Y + gap : moduleLocation.Y + moduleSize.Height - 2 * (ledHeight + gap);
                ledLight.Name = "RLED";
                label.Text = "R";
            }
            else if (ledType == LEDType.E_LED)
            {
                xCoord = moduleLocation.X + gap; // 左上角
                yCoord = isMaster ? moduleLocation.Y + ledHeight + 2 * gap : moduleLocation.Y + moduleSize.Height - (ledHeight + gap);
                ledLight.Name = "ELED";
                label.Text = "E";
            }
            else if (ledType == LEDType.MS_LED)
            {
                xCoord = moduleLocation.X + moduleSize.Width - (ledWidth + gap); // 右上角
                yCoord = isMaster ?  moduleLocation.Y + gap : moduleLocation.Y + moduleSize.Height - 2 * (ledHeight + gap);
                ledLight.Name = "MSLED";
                label.Text = "MS";
                // MS and NS start hidden and are shown only for modules that pass the AH10EN check
                // further down.
                ledLight.Visible = false;
            }
            else if (ledType == LEDType.NS_LED)
            {
                xCoord = moduleLocation.X + moduleSize.Width - (ledWidth + gap); // 右下角
                yCoord = isMaster ? moduleLocation.Y + ledHeight + 2 * gap : moduleLocation.Y + moduleSize.Height - (ledHeight + gap);
                ledLight.Name = "NSLED";
                label.Text = "NS";
                ledLight.Visible = false;
            }

            // X and Y are computed in the same coordinates as moduleLocation, so the LED lines up
            // with the module's outline.
            XPoint position = new XPoint(xCoord, yCoord);
            ledLight.SetPinPointOffset(szPinOffset, units);
            ledLight.SetPinPoint(position, units);
            // All move, resize and rotate handles are locked, so the user cannot drag the LED away
            // from the module. It changes position only when the whole group moves.
            ledLight.EditStyle.AllowChangeHeight = false;
            ledLight.EditStyle.AllowChangeWidth = false;
            ledLight.EditStyle.AllowMoveX = false;
            ledLight.EditStyle.AllowMoveY = false;
            ledLight.EditStyle.AllowRotate = false;
            ledLight.EditStyle.DefaultHandleEditMode = HandleEditMode.ByReferencePoint;
            ledLight.EditStyle.HidePinPoint = true;
            ledLight.EditStyle.HideRotationHandle = true;
            ledLight.FillStyle.Color = Color.Black;

            // The module group must already hold these four PropertyBag entries with exactly these
            // types, because the casts unbox them directly.
            int stationId = (int)module.PropertyBag[STATION_ID];
            ModuleType moduleType = (ModuleType)module.PropertyBag[MODULE_TYPE];
            int slotIdx = (int)module.PropertyBag[SLOT_IDX];
            bool isRightModule = (bool)module.PropertyBag[IS_RIGHT_MODULE];
            ModuleInfo modInfo = Operator.GetModule(stationId, isRightModule, slotIdx, moduleType);

            // Only modules whose DeltaModuleId passes IsAH10EN show the MS and NS indicators. The
            // R and E LEDs are shown for every module.
            if (EIPCommon.IsAH10EN(modInfo.DeltaModuleId))
            {
                if (ledType == LEDType.MS_LED || ledType == LEDType.NS_LED)
                {
                    ledLight.Visible = true;
                }
            }
 
            label.ReadOnly = true;

            label.FontStyle.Family = "Arial";
            label.FontStyle.Size = 6;
            label.FontColorStyle.Color = Color.White;


            ledLight.Labels.Add(label);
            // The LED becomes a child of the module group, so it moves along with the group.
            module.AppendChild(ledLight);
        }

        /// <summary>
        /// Adds a 14x14 red port square to the module group and labels it with the last part of the
        /// port's IP address. The square is named "Port"+portIdx, and AddConnectionLine_View finds
        /// it by that name. The PropertyBag gets the connection's identifying values, so a click on
        /// the port can be traced back to its module and network.
        /// </summary>
        private void AddPort_View(ConnectionInfo connectionInfo, ref Group module, XPoint moduleLocation, XSize moduleSize, int portIdx, bool isMaster)
        {
            ModuleInfo modInfo = Operator.GetModule(connectionInfo.NodeId, connectionInfo.IsRightModule, connectionInfo.SlotIdx, connectionInfo.ModuleType);
            // portIdx must be a valid index into the module's PortList.
            PortInfo portInfo = modInfo.PortList[portIdx];

            // 建立Port，port 的 Name格式 => Port + PortIdx
            float portWidth = 14f, portHeight = 14f;
            Rectangle port = new Rectangle(0, 0, portWidth, portHeight);
            port.PropertyBag.Add(STATION_ID, connectionInfo.NodeId);
            port.PropertyBag.Add(MODULE_TYPE, connectionInfo.ModuleType);
            port.PropertyBag.Add(SLOT_IDX, connectionInfo.SlotIdx);
            port.PropertyBag.Add(IS_RIGHT_MODULE, connectionInfo.IsRightModule);
            port.PropertyBag.Add(PORT_IDX, connectionInfo.PortIdx);
            port.PropertyBag.Add(MODULE_NAME, module.Name);
            port.PropertyBag.Add(NETWORK_ID, connectionInfo.LineId);

            // Set port is already use or not
            if (connectionInfo.LineId != -1)
            {
                port.PropertyBag.Add(PORT_USE, true);
            }
            else
            {
                port.PropertyBag.Add(PORT_USE, false);
            }
            // Adjust port coordinate
            int row = portIdx / 3; // 行
            int seq = portIdx % 3; // 第幾個port
            float xCoord = moduleLocation.X + seq * portWidth;
            float yCoord = isMaster ? moduleLocation.Y + moduleSize.Height - (portHeight * (row + 1)) : portHeight * row;
            XPoint position = new XPoint(xCoord, yCoord);

            port.SetPinPointOffset(szPinOffset, units);
            port.SetPinPoint(position, units);
            port.EditStyle.AllowChangeHeight = false;
            port.EditStyle.AllowChangeWidth = false;
            port.EditStyle.AllowMoveX = false;
            port.EditStyle.AllowMoveY = false;
            port.EditStyle.AllowRotate = false;
            port.EditStyle.DefaultHandleEditMode = HandleEditMode.ByReferencePoint;
            port.EditStyle.HidePinPoint = true;
            port.EditStyle.HideRotationHandle = true;
            port.FillStyle.Color = Color.Red;
            // The name uses the portIdx argument, while PORT_IDX stores connectionInfo.PortIdx.
            // Lookups by name depend on the argument.
            port.Name = "Port" + portIdx;
            
            Label portLabel = new Label();
            // GetLastPartOfIP builds the label text from the port's own PortInfo.
            portLabel.Text = GetLastPartOfIP(portInfo);
            portLabel.ReadOnly = true;

            portLabel.FontStyle.Family = "Arial";
            portLabel.FontStyle.Size = 5;
            portLabel.FontColorStyle.Color = Color.White;


            port.Labels.Add(portLabel);
            
            module.AppendChild(port);
           
        }

        /// <summary>
        /// Creates a network as a group that holds its name text and a thick red horizontal line.
        /// The group is registered in _networkMap under the network Id. Each call places the new
        /// network one NETWORK_GAP below the previous one. It may also push bottomStationY down so
        /// that bottom stations stay clear of all network lines.
        /// </summary>
        private Node AddNetwork_View(LineInfo networkInfo)
        {
            // Network node
            Group network = new Group();
            network.EditStyle.AllowRotate = false;
            network.EditStyle.HidePinPoint = true;
            network.EditStyle.HideRotationHandle = true;
            network.EnableCentralPort = false;
            network.GroupNodePosition = GroupNodePositions.TopLeft;
            network.Name = "Network" + networkInfo.Id;
            // NETWORK_ID is stored on the group, the name node and the line, so a hit on any of
            // them resolves to the same network.
            network.PropertyBag.Add(NETWORK_ID, networkInfo.Id);

            Label networkNameLabel = new Label();
            networkNameLabel.ReadOnly = true;
            network.Labels.Add(networkNameLabel);

            // Network name node
            TextNode networkName = new TextNode(networkInfo.Name);
            // The name sits at the group's origin, so it moves together with the line.
            XPoint pinPoint = new XPoint(0, 0); // 與網路線一起移動
            XSize size = new XSize(120, 15);
           
            networkName.SetPinPointOffset(szPinOffset, units);
            networkName.SetPinPoint(pinPoint, units);
            networkName.SetSize(size, units);
            networkName.EditStyle.AllowChangeHeight = false;
            networkName.EditStyle.AllowChangeWidth = false;
            networkName.EditStyle.HidePinPoint = true;
            networkName.EditStyle.HideRotationHandle = true;
            networkName.EditStyle.AllowMoveX = false;
            networkName.EditStyle.AllowMoveY = false;
            // The central port is turned off, so nothing can be connected to the text itself.
            // Connections reach the network only through the line.
            networkName.EnableCentralPort = false;
            networkName.FontColorStyle.Color = Color.Red;
            networkName.FontStyle.Bold = true;
            networkName.FontStyle.Size = DEFAULT_TOP_STATION_Y;
            networkName.LineStyle.LineWidth = 0;
            networkName.Name = "tnNetwork";
            networkName.ReadOnly = true;
            networkName.PropertyBag.Add(NETWORK_ID, networkInfo.Id);

            network.AppendChild(networkName);

            // 注意! add line after text node in Panel!
            // the front point of the foreground line
            XPoint fg_start = new XPoint(NETWORK_LINE_START_X, DEFAULT_TOP_STATION_Y);
            XPoint fg_end = new XPoint(NETWORK_LINE_START_X + middleLineWidth, DEFAULT_TOP_STATION_Y);

            // The line starts at NETWORK_LINE_START_X and spans middleLineWidth. It uses the same
            // Y at both ends, so it is horizontal inside the group.
            Line network_line = new Line(fg_start, fg_end);
            network_line.SetPinPointOffset(szPinOffset, units);
            network_line.SetPinPoint(fg_start, units);
            network_line.EditStyle.AllowMoveX = false;
            network_line.EditStyle.AllowMoveY = false;
            network_line.EnableCentralPort = false;
            // Both endpoints are locked, so the user cannot stretch or tilt the line.
            network_line.HeadEndPoint.AllowMoveX = false;
            network_line.HeadEndPoint.AllowMoveY = false;
            network_line.LineHitTestPadding = NETWORK_GAP; // 與下一個Line點距離
            network_line.LineStyle.LineColor = Color.Red;
            network_line.LineStyle.LineWidth = 3;
            network_line.Name = "networkLine";
            // A shadow in the line colour, offset 2 downward, makes the line look thicker.
            network_line.ShadowStyle.Color = network_line.LineStyle.LineColor;
            network_line.ShadowStyle.OffsetX = 0;
            network_line.ShadowStyle.OffsetY = 2;
            network_line.TailEndPoint.AllowMoveX = false;
            network_line.TailEndPoint.AllowMoveY = false;
            network_line.PropertyBag.Add(NETWORK_ID, networkInfo.Id);

            Label networkAddrLabel = new Label();
            networkAddrLabel.ReadOnly = true;
            network_line.Labels.Add(networkAddrLabel);

            network.SetPinPointOffset(szPinOffset, units);
            network.AppendChild(network_line);

            // Set position and fix the group node position
            XPoint position = new XPoint(middleNetworkX, middleNetworkY + NETWORK_GAP); // (170, 2xx)
            network.SetPinPointOffset(szPinOffset, units);
            network.SetPinPoint(position, units);

            // In filter mode the network is shown but cannot be selected.
            if (isFilter)
            {
                network.EditStyle.AllowSelect = false;
            }

            AddNodeForDiagram(network);
            _networkMap.Add(networkInfo.Id, network);
            middleNetworkY += NETWORK_GAP; // 每多一條網路線向下移動

            // set the bottom station positon
            float standardBottomStationY = DEFAULT_MIDDLE_NETWORK_Y + Operator.GetLineCount() * NETWORK_GAP;
            if (standardBottomStationY + STATION_AND_NETWORK_GAP > bottomStationY)
            {
                bottomStationY = standardBottomStationY + STATION_AND_NETWORK_GAP;
            }
            
            return network;
        }

        /// <summary>
        /// Draws a grey dashed line for the network slot locationNo. The line's Y is
        /// DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP*locationNo, the same spacing that real networks
        /// use. It is appended straight to diagram1.Model, not through AddNodeForDiagram, and is
        /// also kept in _dashNetwork.
        /// </summary>
        private Node AddDashLine_View(int locationNo)
        {
            XPoint fg_start = new XPoint(NETWORK_LINE_START_X, DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * locationNo);
            XPoint fg_end = new XPoint(NETWORK_LINE_START_X + middleLineWidth, DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * locationNo);

            Line network_line = new Line(fg_start, fg_end);
            // The line cannot be selected, so clicks pass to the shapes on top of it.
            network_line.EditStyle.AllowSelect = false;
            network_line.EnableCentralPort = false;
            network_line.LineHitTestPadding = NETWORK_GAP;
            network_line.LineStyle.DashStyle = DashStyle.Dash;
            network_line.LineStyle.LineColor = Color.DarkGray;
            network_line.LineStyle.LineWidth = 3;
            network_line.ShadowStyle.Color = Color.DarkGray;
            network_line.ShadowStyle.OffsetX = 0;
            network_line.ShadowStyle.OffsetY = 2;
            network_line.Name = "dashLine" + locationNo;
            // DASH_LOCATION keeps the slot number, so the line can be matched to its row later.
            network_line.PropertyBag[DASH_LOCATION] = locationNo;

            Label networkAddrLabel = new Label();
            networkAddrLabel.ReadOnly = true;
            network_line.Labels.Add(networkAddrLabel);

            XPoint position = new XPoint(DEFAULT_TOP_STATION_X, DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * locationNo + DEFAULT_TOP_STATION_Y); // (170, 2xx + 10)
            network_line.SetPinPointOffset(szPinOffset, units);
            network_line.SetPinPoint(position, units);

            diagram1.Model.AppendChild(network_line);
            _dashNetwork.Add(network_line);

            // The Z-order is set after the line is appended, which sends it behind the network
            // lines and stations drawn over it.
            network_line.ZOrder = 0; // set Z-Order to bottom

            return network_line;
        }

        // include 2D device(Port position -> Network) and 3D relationship(Port position(station side) -> Network)
        public Node AddConnectionLine_View(int networkId, int stationId, ModuleType moduleType, int portIdx, bool isRightModule = false, int slotIdx = -1)
        {
            // The station must already be in _stationMap. The cast to Group yields null for any
            // other node type.
            Group station = _stationMap[stationId] as Group;

            // Get master or not
            bool isMaster = (bool)station.PropertyBag[IS_MASTER];


            Group module = null;

            // A CPU module is found by a fixed name, and other modules by their side prefix plus
            // slotIdx. Any other module type leaves module null, and the port lookup below then
            // fails.
            if (moduleType == ModuleType.CPU) // CPU module
            {
                module = station.Nodes.FindNodeByName("cpuModule") as Group;
            }
            else if (moduleType == ModuleType.NORMAL && !isRightModule) // 左側module
            {
                module = station.Nodes.FindNodeByName("leftModule" + slotIdx) as Group;
            }
            else if (moduleType == ModuleType.NORMAL) // 右側module
            {
                if (isRightModule)
                    module = station.Nodes.FindNodeByName("rightModule" + slotIdx) as Group;
            }

            // The network must already be in _networkMap from AddNetwork_View.
            Group network = _networkMap[networkId] as Group;
         

            Node port = module.Nodes.FindNodeByName("Port" + portIdx);

            // Set stored status data
            port.PropertyBag[PORT_USE] = true;
            port.PropertyBag[NETWORK_ID] = networkId;
            
            // Get port pin position
            XPoint transModPindPoint = port.GetPinPoint(units);
            transModPindPoint = module.ConvertToModelCoordinates(transModPindPoint);

            // Get port size
            XSize portSize = port.GetSize(units);

            // Get network Line one
            Node networkLine = network.Nodes.FindNodeByName("networkLine");
            XPoint pindPoint_line1 = networkLine.GetPinPoint(units);
            // The network line's pin point is also converted, so both ends of the connection use
            // the same coordinate space.
            pindPoint_line1 = network.ConvertToModelCoordinates(pindPoint_line1);

            // 調整線連接的方式
            float lineY = isMaster ? transModPindPoint.Y + portSize.Height : transModPindPoint.Y;

            // Start point -> port middle
            XPoint lineStartPoint = new XPoint(transModPindPoint.X + portSize.Width / 2f, lineY);
            // The end keeps the start's X and takes the network line's Y, so the connection is a
            // vertical drop.
            XPoint lineEndPoint = new XPoint(lineStartPoint.X, pindPoint_line1.Y);

            Line connectLine = new Line(lineStartPoint, lineEndPoint);

            // Set line data
            connectLine.PropertyBag.Add(STATION_ID, stationId);
            connectLine.PropertyBag.Add(MODULE_TYPE, moduleType);
            connectLine.PropertyBag.Add(SLOT_IDX, slotIdx);
            connectLine.PropertyBag.Add(IS_RIGHT_MODULE, isRightModule);
            connectLine.PropertyBag.Add(PORT_IDX, portIdx);
            connectLine.PropertyBag.Add(NETWORK_ID, networkId);
            connectLine.PropertyBag.Add(MODULE_NAME, module.Name);
            // The current connectionId is stored and used in the name before it is incremented
            // below, so each line gets its own id.
            connectLine.PropertyBag.Add(CONNECTION_ID, connectionId);

            Label connectionIdLabel = new Label();
            connectionIdLabel.ReadOnly = true;
            connectLine.Labels.Add(connectionIdLabel);

            connectLine.EnableCentralPort = false;
            connectLine.EditStyle.AllowMoveX = false;
            connectLine.EditStyle.AllowMoveY = false;
            connectLine.TailEndPoint.AllowMoveX = false;
            connectLine.TailEndPoint.AllowMoveY = false;
            // The head endpoint is locked only for ECAT projects. Other protocols leave the head
            // end movable.
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                connectLine.HeadEndPoint.AllowMoveX = false;
                connectLine.HeadEndPoint.AllowMoveY = false;
            }
            connectLine.HeadDecorator.DecoratorShape = DecoratorShape.TriangleDown;
            connectLine.HeadDecorator.FillStyle.Color = Color.Red;
            connectLine.HeadDecorator.LineStyle.LineColor = Color.Red;
            connectLine.HeadDecorator.Size = new Size(10, 10);
            connectLine.LineStyle.LineColor = Color.Red;
            connectLine.LineStyle.LineWidth = 3;
            connectLine.Name = "Connection" + connectionId;

            // Update connection ID
            connectionId++;

            if (isFilter)
            {
                connectLine.EditStyle.AllowSelect = false;
            }

            AddNodeForDiagram(connectLine);

            // _connection holds every connection line that this method creates.
            _connection.Add(connectLine);

            return connectLine;
        }

        // Connection的連線狀態, 若斷線或IP衝突, 會在連線中畫出顯示的icon
        public Node AddConnectionStatus_View(Node connection, ConnectionStatus connStatus)
        {
            // The connection must carry the PropertyBag entries written by AddConnectionLine_View,
            // with the same types, because they are unboxed directly.
            int networkId = (int)connection.PropertyBag[NETWORK_ID];
            int stationId = (int)connection.PropertyBag[STATION_ID];
            ModuleType moduleType = (ModuleType)connection.PropertyBag[MODULE_TYPE];
            int slotIdx = (int)connection.PropertyBag[SLOT_IDX];
            int portIdx = (int)connection.PropertyBag[PORT_IDX];
            bool isRightModule = (bool)connection.PropertyBag[IS_RIGHT_MODULE];

            BitmapNode icon = null;

            // Only IPDup and DataEXFailed get an icon, loaded from embedded resources. For any
            // other status the icon stays null, so callers must pass only these two.
            switch (connStatus)
            {
                case ConnectionStatus.IPDup:
                    icon = new BitmapNode(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.Warning.ico"));
                    break;

                case ConnectionStatus.DataEXFailed:
                    icon = new BitmapNode(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.DataExError.ico"));
                    break;
            }

            //  Get center point
            XPoint pinPoint = connection.GetPinPoint(units);
            icon.SetPinPoint(pinPoint, units);

            XSize size = new XSize(16, 16);
            icon.SetSize(size, units);

            icon.EditStyle.AllowSelect = false;
            icon.EditStyle.AllowMoveX = false;
            icon.EditStyle.AllowMoveY = false;

            icon.EnableCentralPort = false;
            icon.LineStyle.LineWidth = 0;
            // The icon name reuses the connection's id, so each connection has its own status icon
            // name. The unbox requires the id to be stored as uint.
            icon.Name = "ConnStatus" + (uint)connection.PropertyBag[CONNECTION_ID];
            icon.PropertyBag.Add(STATION_ID, stationId);
            icon.PropertyBag.Add(MODULE_TYPE, moduleType);
            icon.PropertyBag.Add(SLOT_IDX, slotIdx);
            icon.PropertyBag.Add(IS_RIGHT_MODULE, isRightModule);
            icon.PropertyBag.Add(PORT_IDX, portIdx);
            icon.PropertyBag.Add(NETWORK_ID, networkId);

            AddNodeForDiagram(icon);
            // _connStatus collects the status icons separately from the connection lines.
            _connStatus.Add(icon);

            return icon;
        }
    }
}
