/*
 * Builds the diagram shapes for the network view: station modules with their ports and status
 * LEDs, red network lines, and gray dashed lines. AddModule_View creates one Group per module and
 * writes the module's identity and LED status keys into its PropertyBag. It then adds the scaled
 * bitmap, calls AddPort_View for each port, and calls AddLED_View four times for EIP projects.
 * Finally it advances the caller's module_X so the next module sits flush to the right.
 * AddNetwork_View and AddDashLine_View put their lines straight into the diagram and update the
 * shared layout fields and the collections _networkMap and _dashNetwork.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Syncfusion.Windows.Forms;
using EIPBuilder;
using Label = Syncfusion.Windows.Forms.Diagram.Label;
using Rectangle = Syncfusion.Windows.Forms.Diagram.Rectangle;

namespace EIPBuilder.EIP
{
    public partial class NetworkDiagram : XtraForm, INetwork_Observer
    {
        #region 宣告Module內容
        /// <summary>
        /// 針對某個Station新增Module
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="station"></param>
        /// <param name="module_X"></param>
        /// <param name="slotIdx"></param>
        private void AddModule_View(ModuleInfo moduleInfo, ref Group station, ref float module_X, int slotIdx , bool isRight,bool isMaster)
        {
            // The station group must already carry STATION_ID as a boxed int, or this unboxing
            // cast fails before anything is built.
            int stationId = (int)station.PropertyBag[STATION_ID];
            //建立Module群組
            Group module = new Group();
            // A CPU module is always named "cpuModule". Any other module gets a side prefix plus
            // its slot, for example right slot 2 becomes "rightModule2". AddPort_View copies this
            // name onto every port as MODULE_NAME.
            if (moduleInfo.Type == ModuleType.CPU)
            {
                module.Name = "cpuModule";
            }
            else 
            {
                if (!isRight)
                {
                    module.Name = "leftModule" + slotIdx;
                }
                else 
                {
                    module.Name = "rightModule" + slotIdx;
                }
            }
            module.GroupNodePosition =GroupNodePositions.OuterBoundaries;
            // AddLED_View reads back STATION_ID, MODULE_TYPE, SLOT_IDX and IS_RIGHT_MODULE to look
            // up the ModuleInfo, so these keys must be added before the LED calls below.
            module.PropertyBag.Add(STATION_ID, stationId);
            module.PropertyBag.Add(MODULE_TYPE, moduleInfo.Type);
            module.PropertyBag.Add(SLOT_IDX, slotIdx);
            module.PropertyBag.Add(IS_RIGHT_MODULE, isRight);
            module.PropertyBag.Add(MISS_COUNT, 0);
            #region E/R/MS/NSLED狀態
            // All four LED states start as UNKNOW and are stored as ints, not enum values.
            module.PropertyBag.Add(RLED_STATUS, (int)NetworkNode.LedStatus.UNKNOW);
            module.PropertyBag.Add(ELED_STATUS, (int)NetworkNode.LedStatus.UNKNOW);
            module.PropertyBag.Add(MSLED_STATUS, (int)NetworkNode.LedStatus.UNKNOW);
            module.PropertyBag.Add(NSLED_STATUS, (int)NetworkNode.LedStatus.UNKNOW);
            #endregion
            
            //module本體
            string imgSrc = GetImagePath(moduleInfo);
            BitmapNode bnModule = new BitmapNode(imgSrc);
            // A master module's bitmap is pushed down by 15% of STATION_AND_NETWORK_GAP. Ports and
            // LEDs are placed relative to bnLocation, so they move with it.
            PointF bnLocation = isMaster ? new PointF(0, STATION_AND_NETWORK_GAP * 0.15f) : new PointF(0, 0);
            SizeF bnSize = bnModule.GetSize(units);
            // Each pass shrinks both sides by 10%, keeping the aspect ratio, until the height fits
            // the gap. For example, height 100 with gap 80 goes 100, 90, 81, 72.9, which is three
            // passes.
            while (bnSize.Height > STATION_AND_NETWORK_GAP)
            {
                bnSize.Height *= 0.9f;
                bnSize.Width *= 0.9f;
            }
            // The width loop runs second but scales the height too, so a height that already fits
            // stays within the gap.
            while (bnSize.Width > STATION_AND_NETWORK_GAP)
            {
                bnSize.Height *= 0.9f;
                bnSize.Width *= 0.9f;
            }
            bnModule.SetPinPointOffset(szPinOffset, units);
            bnModule.SetPinPoint(bnLocation, units);
            bnModule.SetSize(bnSize, units);
            // Every shape in this file is locked the same way, so the user cannot move, resize or
            // rotate it, and its pin point and rotation handle stay hidden.
            bnModule.EditStyle.AllowChangeHeight = false;
            bnModule.EditStyle.AllowChangeWidth = false;
            bnModule.EditStyle.AllowMoveX = false;
            bnModule.EditStyle.AllowMoveY = false;
            bnModule.EditStyle.AllowRotate = false;
            bnModule.EditStyle.HidePinPoint = true;
            bnModule.EditStyle.HideRotationHandle = true;
            bnModule.EnableCentralPort = false;
            bnModule.Name = "bnModule";
            module.AppendChild(bnModule);

            //index
           
            int allPortNum = moduleInfo.PortNum;
            // bnSize is the final scaled size at this point. The ports are laid out inside it, and
            // each port index is matched to its connection through Operator.GetConnection.
            for (int portIdx = 0; portIdx < allPortNum; portIdx++)
            {
                ConnectionInfo connection = Operator.GetConnection(stationId, moduleInfo.Type, portIdx, isRight, slotIdx);
                AddPort_View(connection, ref module, bnLocation, bnSize, portIdx, isMaster);
            }

            // LEDs are drawn only when the builder code is EIP. Modules under any other protocol
            // get ports but no LEDs.
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                //RN/SRM的LED
                AddLED_View(LEDType.R_LED, ref module, bnLocation, bnSize, isMaster);
                AddLED_View(LEDType.E_LED, ref module, bnLocation, bnSize, isMaster);
                AddLED_View(LEDType.MS_LED, ref module, bnLocation, bnSize, isMaster);
                AddLED_View(LEDType.NS_LED, ref module, bnLocation, bnSize, isMaster);
            }

            //modual name
            TextNode tnModule = new TextNode(moduleInfo.Name);
            tnModule.Name = "tnModule";
            // For a master, the name sits at the group origin. Otherwise it sits below the scaled
            // bitmap, half a STATION_AND_NETWORK_GAP lower.
            PointF tnLocation = isMaster ? new PointF(0, 0) : new PointF(0, bnSize.Height + STATION_AND_NETWORK_GAP * 0.5f);
            // The name box is a fixed 50 wide and NETWORK_GAP high, and it is tilted by the -60
            // degree rotation set below.
            SizeF tnSize = new SizeF(50, NETWORK_GAP);
            tnModule.SetPinPointOffset(szPinOffset, units);
            tnModule.SetPinPoint(tnLocation, units);
            tnModule.SetSize(tnSize, units);
            tnModule.RotationAngle = isMaster ? -60 : -60;
            tnModule.EditStyle.AllowChangeHeight = false;
            tnModule.EditStyle.AllowChangeWidth = false;
            tnModule.EditStyle.AllowMoveX = false;
            tnModule.EditStyle.AllowMoveY = false;
            tnModule.EditStyle.AllowRotate = false;
            tnModule.EditStyle.HidePinPoint = true;
            tnModule.EditStyle.HideRotationHandle = true;
            tnModule.EnableCentralPort = false;
            tnModule.FontStyle.Family = "Arial";
            tnModule.FontStyle.Size = 7f;
            tnModule.LineStyle.LineWidth = 0;
            tnModule.ReadOnly = true;
            //ECAT的Slave，因為Station名字會太長所以要換行
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT && !isMaster)
            { 
                // For ECAT slaves the text is laid flat and moved closer under the bitmap.
                // AllowRotate and AllowMoveY are switched on only around these changes and then
                // switched off again, so the node is still locked afterwards.
                tnModule.EditStyle.AllowRotate = true;
                tnModule.RotationAngle = 0;
                tnModule.EditStyle.AllowRotate = false;
                tnModule.EditStyle.AllowMoveY = true;
                // The flat text starts 0.15 of STATION_AND_NETWORK_GAP below the bitmap, closer
                // than the 0.5 used for rotated names.
                tnLocation = new PointF(0, bnSize.Height + STATION_AND_NETWORK_GAP * 0.15f);
                tnModule.SetPinPoint(tnLocation, units);
                tnModule.EditStyle.AllowMoveY = false;
                tnModule.FontStyle.Size = DEFAULT_TOP_STATION_Y;
            }
            module.AppendChild(tnModule);

            //將module名位置設為塞門位置
            PointF modulePinPoint = new PointF(module_X, 0);

            module.SetPinPointOffset(szPinOffset, units);
            module.SetPinPoint(modulePinPoint, units);
            module.EditStyle.AllowChangeHeight = false;
            module.EditStyle.AllowChangeWidth = false;
            module.EditStyle.AllowMoveX = false;
            module.EditStyle.AllowMoveY = false;
            module.EditStyle.AllowRotate = false;
            module.EditStyle.HidePinPoint = true;
            module.EditStyle.HideRotationHandle = true;
            module.EnableCentralPort = false;

            Label Lbl_rack = new Label();
            Lbl_rack.ReadOnly = true;
            module.Labels.Add(Lbl_rack);
            station.AppendChild(module);  //把enip module裡的東西塞進去enip station。
            // Only the scaled bitmap width is added. For example, with module_X at 0 and bitmap
            // widths of 60 and 45, the second module starts at 60 and module_X ends at 105.
            module_X = module_X + bnSize.Width; //把enip module size加上enip Module間距，再加到module_X，為了貼合下一個enip module。
        }
        /// <summary>
        /// These values only choose an LED's position, name and title in AddLED_View.
        /// </summary>
        private enum LEDType
        {
            R_LED = 0,
            E_LED = 1,
            MS_LED = 2,
            NS_LED = 3
        }
        /// <summary>
        /// 在Module上增加LED
        /// </summary>
        /// <param name="ledType"></param>
        /// <param name="module"></param>
        /// <param name="moduleLocation"></param>
        /// <param name="moduleSize"></param>
        /// <param name="isMaster"></param>
        private void AddLED_View(LEDType ledType, ref Group module,PointF moduleLocation,SizeF moduleSize,bool isMaster)
        {
            // Each LED is 16 by 8 and is inset 3 units from the module's edges.
            int offset = 3;

            float ledWidth = 16;
            float ledHeight = 8;

            RoundRect led = new RoundRect(0, 0, ledWidth, ledHeight, 1f, units);
            Label title = new Label();

            float ledPinX = 0;
            float ledPinY = 0;
            // R and E sit in the left column at X plus 3. MS and NS sit in the right column at X
            // plus width minus 19. On a master they take the top two rows, at Y plus 3 and Y plus
            // 14. Otherwise they take the bottom two rows, at height minus 22 and height minus 11.
            // For an 80-high slave module that gives Y values of 58 and 69, leaving a 3-unit
            // margin below.
            if (ledType == LEDType.R_LED)
            {
                ledPinX = moduleLocation.X + offset;
                ledPinY = isMaster ? moduleLocation.Y + offset : moduleLocation.Y + moduleSize.Height - 2 * (ledHeight + offset);
                led.Name = "RLED";
                title.Text = "R";
            }
            else if (ledType == LEDType.E_LED)
            {
                ledPinX = moduleLocation.X + offset;
                ledPinY = isMaster ? moduleLocation.Y + ledHeight + (2 * offset) : moduleLocation.Y + moduleSize.Height - (ledHeight + offset);
                led.Name = "ELED";
                title.Text = "E";
            }
            else if(ledType == LEDType.MS_LED)
            {
                ledPinX = moduleLocation.X + moduleSize.Width - (ledWidth + offset);
                ledPinY = isMaster ? moduleLocation.Y + offset : moduleLocation.Y + moduleSize.Height - 2 * (ledHeight + offset);
                led.Name = "MSLED";
                title.Text = "MS";
                // MS and NS start hidden and are shown only by the module checks below.
                led.Visible = false;
            }
            else if (ledType == LEDType.NS_LED)
            {
                ledPinX = moduleLocation.X + moduleSize.Width - (ledWidth + offset);
                ledPinY = isMaster ? moduleLocation.Y + ledHeight + (2 * offset) : moduleLocation.Y + moduleSize.Height - (ledHeight + offset);
                led.Name = "NSLED";
                title.Text = "NS";
                led.Visible = false;
            }
            PointF ledLocation = new PointF(ledPinX, ledPinY);

            led.SetPinPointOffset(szPinOffset, units);
            led.SetPinPoint(ledLocation, units);
            led.EditStyle.AllowChangeHeight = false;
            led.EditStyle.AllowChangeWidth = false;
            led.EditStyle.AllowMoveX = false;
            led.EditStyle.AllowMoveY = false;
            led.EditStyle.AllowRotate = false;
            led.EditStyle.DefaultHandleEditMode = HandleEditMode.Disable;
            led.EditStyle.HidePinPoint = true;
            led.EditStyle.HideRotationHandle = true;
            led.FillStyle.Color = Color.Black;

            //LED依照使用的模組決定可不可以顯示。
            int stationId = (int)module.PropertyBag[STATION_ID];
            ModuleType moduleType = (ModuleType)module.PropertyBag[MODULE_TYPE];
            int slotIdx = (int)module.PropertyBag[SLOT_IDX];
            bool isRight = (bool)module.PropertyBag[IS_RIGHT_MODULE];
            ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
            // For an IsAH10EN module, all four LEDs show. For an IsAHRTU module, only MS and NS
            // show. For any other module, only R and E show, keeping the defaults set above.
            if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
            {
                if (ledType == LEDType.MS_LED || ledType == LEDType.NS_LED)
                {
                    led.Visible = true;
                }
            }
            else if (EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId))
            {
                if (ledType == LEDType.MS_LED || ledType == LEDType.NS_LED)
                {
                    led.Visible = true;
                }
                else
                { 
                    led.Visible = false;
                }
            }
            title.ReadOnly = true;
            title.FontStyle.Family = "Arial";
            title.FontStyle.Size = 6f;
            // The white title text is drawn on the black LED fill.
            title.FontColorStyle.Color = Color.White;
            led.Labels.Add(title);   //把字放進LED
            module.AppendChild(led);
        }

        /// <summary>
        /// 在指定module上新增一個Port
        /// </summary>
        /// <param name="networkInfo">網路資訊</param>
        /// <param name="module">module指標</param>
        /// <param name="moduleLocation">module位置</param>
        /// <param name="moduleSize">module大小</param>
        /// <param name="portIdx">port Idx</param>
        private void AddPort_View(ConnectionInfo connectionInfo, ref Group module, PointF moduleLocation, SizeF moduleSize, int portIdx, bool isMaster)
        {
            // EIP Node
            ModuleInfo moduleInfo = Operator.GetModule(connectionInfo.NodeId, connectionInfo.IsRightModule, connectionInfo.SlotIdx, connectionInfo.ModuleType);
            // portIdx indexes PortList directly, so the module's PortList must have at least as
            // many entries as the port count used by the caller.
            PortInfo portInfo = moduleInfo.PortList[portIdx];
            //連接埠大小
            float portWidth = 14;
            float portHeight = 14;
            Rectangle rectPort = new Rectangle(0, 0, portWidth, portHeight);
            // The port carries the connection's full identity. NETWORK_ID holds LineId, and a
            // LineId of -1 means no line, which PORT_USE records as false.
            rectPort.PropertyBag.Add(STATION_ID, connectionInfo.NodeId);
            rectPort.PropertyBag.Add(MODULE_TYPE, connectionInfo.ModuleType);
            rectPort.PropertyBag.Add(SLOT_IDX, connectionInfo.SlotIdx);
            rectPort.PropertyBag.Add(IS_RIGHT_MODULE, connectionInfo.IsRightModule);
            rectPort.PropertyBag.Add(PORT_IDX, connectionInfo.PortIdx);
            rectPort.PropertyBag.Add(MODULE_NAME, module.Name);
            rectPort.PropertyBag.Add(NETWORK_ID, connectionInfo.LineId);
            if (connectionInfo.LineId != -1)
            {
                rectPort.PropertyBag.Add(PORT_USE, true);
            }
            else
            {
                rectPort.PropertyBag.Add(PORT_USE, false);
            }
            //指定連接埠位置
            int stackNum = portIdx / 3;//3是為了有一個圖示
            int locationNum = portIdx % 3;
            float portX = moduleLocation.X + (locationNum * portWidth);
            float portY = isMaster ? moduleLocation.Y + moduleSize.Height - portHeight * (stackNum + 1) : portHeight * stackNum;

            PointF portLocation = new PointF(portX, portY);
            rectPort.SetPinPointOffset(szPinOffset, units);
            rectPort.SetPinPoint(portLocation, units);
            rectPort.EditStyle.AllowChangeHeight = false;
            rectPort.EditStyle.AllowChangeWidth = false;
            rectPort.EditStyle.AllowMoveX = false;
            rectPort.EditStyle.AllowMoveY = false;
            rectPort.EditStyle.AllowRotate = false;
            rectPort.EditStyle.DefaultHandleEditMode = HandleEditMode.Disable;
            rectPort.EditStyle.HidePinPoint = true;
            rectPort.EditStyle.HideRotationHandle = true;
            rectPort.FillStyle.Color = Color.Red;
            // The name "Port" plus the index is unique only within one module, so the PropertyBag
            // keys are what identify the port across the diagram.
            rectPort.Name = "Port" + portIdx;
            Label portLabel = new Label();
            // The white label shows GetLastPartOfIP for the port, drawn on the red fill.
            portLabel.Text = GetLastPartOfIP(portInfo);
            portLabel.ReadOnly = true;
            portLabel.FontStyle.Family = "Arial";
            portLabel.FontStyle.Size = 5f;
            portLabel.FontColorStyle.Color = Color.White;
            rectPort.Labels.Add(portLabel);
            module.AppendChild(rectPort);
        }
        #endregion 宣告Module內容

        #region 宣告Network內容
        /// <summary>
        /// 在Diagram-Data的部分，加入Network
        /// </summary>
        /// <param name="networkInfo">網路資訊</param>
        /// <returns>新建立的Network</returns>
        private Node AddNetwork_View(LineInfo networkInfo)
        {
            // The network is a group made of a bold red name, a thick red line and empty read-only
            // labels.
            Group networkGroup = new Group();
            networkGroup.EditStyle.AllowRotate = false;
            networkGroup.EditStyle.HidePinPoint = true;
            networkGroup.EditStyle.HideRotationHandle = true;
            networkGroup.EnableCentralPort = false;
            networkGroup.GroupNodePosition = GroupNodePositions.OuterBoundaries;
            networkGroup.Name = "Network" + networkInfo.Id;
            // NETWORK_ID is written on the group, the text node and the line, so any of these
            // shapes maps back to the same network.
            networkGroup.PropertyBag.Add(NETWORK_ID, networkInfo.Id);

            //新增LabelNode
            Label Lbl_Net = new Label();
            Lbl_Net.ReadOnly = true;
            networkGroup.Labels.Add(Lbl_Net);

            TextNode tnNetwork = new TextNode(networkInfo.Name);
            PointF tnLocation = new PointF(0, 0);
            SizeF tnSize = new SizeF(120, 15);
            tnNetwork.SetPinPointOffset(szPinOffset, units);
            tnNetwork.SetPinPoint(tnLocation, units);
            tnNetwork.SetSize(tnSize, units);
            tnNetwork.EditStyle.AllowChangeHeight = false;
            tnNetwork.EditStyle.AllowChangeWidth = false;
            tnNetwork.EditStyle.HidePinPoint = true;
            tnNetwork.EditStyle.HideRotationHandle = true;
            tnNetwork.EditStyle.AllowMoveX = false;
            tnNetwork.EditStyle.AllowMoveY = false;
            tnNetwork.EnableCentralPort = false;
            tnNetwork.FontColorStyle.Color = Color.Red;
            tnNetwork.FontStyle.Bold = true;
            tnNetwork.FontStyle.Size = DEFAULT_TOP_STATION_Y;
            tnNetwork.LineStyle.LineWidth = 0;
            tnNetwork.Name = "tnNetwork";
            tnNetwork.ReadOnly = true;
            tnNetwork.PropertyBag.Add(NETWORK_ID, networkInfo.Id);
            networkGroup.AppendChild(tnNetwork);

            //新增LineNode
            //因為繪圖端的座標系統與畫布x方向反向因此需要重新設定畫線座標
            PointF lineHeadLocation = new PointF(NETWORK_LINE_START_X , DEFAULT_TOP_STATION_Y);
            PointF lineTailLocation = new PointF(NETWORK_LINE_START_X + middleLineWidth, DEFAULT_TOP_STATION_Y);
            Line nodeNetwork = new Line(lineHeadLocation, lineTailLocation);

            nodeNetwork.SetPinPointOffset(szPinOffset, units);
            nodeNetwork.SetPinPoint(lineHeadLocation, units);
            nodeNetwork.EditStyle.AllowMoveX = false;
            nodeNetwork.EditStyle.AllowMoveY = false;
            nodeNetwork.EnableCentralPort = false;
            //由於線的外框就是整個線的大小，而範圍過小時就無法點擊了，因此，設定線的選取範圍。
            nodeNetwork.HeadEndPoint.AllowMoveX = false;
            nodeNetwork.HeadEndPoint.AllowMoveY = false;
            nodeNetwork.LineHitTestPadding = 25f;
            nodeNetwork.LineStyle.LineColor = Color.Red;
            nodeNetwork.LineStyle.LineWidth = 3f;
            nodeNetwork.Name = "networkLine";
            nodeNetwork.ShadowStyle.Color = nodeNetwork.LineStyle.LineColor;   //加上阴影
            nodeNetwork.ShadowStyle.OffsetX = 0f;
            nodeNetwork.ShadowStyle.OffsetY = 2f;
            nodeNetwork.TailEndPoint.AllowMoveX = false;
            nodeNetwork.TailEndPoint.AllowMoveY = false;
            nodeNetwork.PropertyBag.Add(NETWORK_ID, networkInfo.Id);

            //新增LabelNode
            Label Lbl_Net2 = new Label();
            Lbl_Net2.ReadOnly = true;
            nodeNetwork.Labels.Add(Lbl_Net2);
            networkGroup.SetPinPointOffset(szPinOffset, units);
            networkGroup.AppendChild(nodeNetwork);

            // The group is placed one NETWORK_GAP below the current middleNetworkY, and then
            // middleNetworkY is advanced by that gap. Starting from Y0, successive networks land
            // at Y0 plus G, Y0 plus 2G, and so on.
            PointF networkGroupLocation = new PointF(middleNetworkX, middleNetworkY + NETWORK_GAP);
            networkGroup.SetPinPointOffset(szPinOffset, units);
            networkGroup.SetPinPoint(networkGroupLocation, units);
            // While isFilter is set, the network group cannot be selected.
            if(isFilter)networkGroup.EditStyle.AllowSelect = false;
            AddNodeForDiagram(networkGroup);
            //記錄下Network的Group
            _networkMap.Add(networkInfo.Id, networkGroup);

            middleNetworkY += NETWORK_GAP;
            // bottomStationY only ever grows. It is based on the total line count, not this
            // network's position. For example, with DEFAULT_MIDDLE_NETWORK_Y at 100, 3 lines, a
            // gap of 30 and a station gap of 50, it is raised to 240 if it was lower.
            float temp = DEFAULT_MIDDLE_NETWORK_Y + Operator.GetLineCount() * NETWORK_GAP;
            if (temp + STATION_AND_NETWORK_GAP > bottomStationY)
            {
                bottomStationY = temp + STATION_AND_NETWORK_GAP;
            }

            return networkGroup;
        }

        /// <summary>
        /// 在服務端新增一條虛線來暫存被斷線的線
        /// </summary>
        /// <param name="locationNo">虛線所在位置的ID</param>
        private Node AddDashLine_View(int locationNo)
        {
            // The dashed line's row is fixed by locationNo rather than by middleNetworkY. For
            // example, locationNo 2 with a gap of 30 puts it 60 below DEFAULT_MIDDLE_NETWORK_Y.
            PointF lineHeadLocation = new PointF(NETWORK_LINE_START_X , DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * locationNo);
            PointF lineTailLocation = new PointF(NETWORK_LINE_START_X + middleLineWidth , DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * locationNo);
            Line nodeNetwork = new Line(lineHeadLocation, lineTailLocation);

            // The dash line cannot be selected, and it is drawn as a dark gray dashed line with a
            // gray shadow.
            nodeNetwork.EditStyle.AllowSelect = false;
            nodeNetwork.EnableCentralPort = false;
            nodeNetwork.LineHitTestPadding = 25f;
            nodeNetwork.LineStyle.DashStyle = DashStyle.Dash;
            nodeNetwork.LineStyle.LineColor = Color.DarkGray;
            nodeNetwork.LineStyle.LineWidth = 3f;
            nodeNetwork.ShadowStyle.Color = Color.DarkGray;
            nodeNetwork.ShadowStyle.OffsetX = 0f;
            nodeNetwork.ShadowStyle.OffsetY = 2f;
            nodeNetwork.Name = "dashLine" + locationNo;
            // DASH_LOCATION keeps the row number on the shape so the line can be matched to its
            // slot later.
            nodeNetwork.PropertyBag[DASH_LOCATION] = locationNo;

            //新增LabelNode
            Label Lbl_Net2 = new Label();
            Lbl_Net2.ReadOnly = true;
            nodeNetwork.Labels.Add(Lbl_Net2);

            // The pin point's Y adds DEFAULT_TOP_STATION_Y to the row position, and its X is
            // DEFAULT_TOP_STATION_X.
            PointF lineLocation = new PointF(DEFAULT_TOP_STATION_X, DEFAULT_MIDDLE_NETWORK_Y + NETWORK_GAP * locationNo + DEFAULT_TOP_STATION_Y);
            nodeNetwork.SetPinPointOffset(szPinOffset, units);
            nodeNetwork.SetPinPoint(lineLocation, units);
            // Unlike networks, dash lines are appended directly to the model and are not put in
            // _networkMap. They are tracked in _dashNetwork instead.
            diagram1.Model.AppendChild(nodeNetwork);

            _dashNetwork.Add(nodeNetwork);
            nodeNetwork.ZOrder = 0;//有的用handle操作結點，需使用Z_Oder讓根結點放在最下層
            return nodeNetwork;
        }



        #endregion
    }
}
