/*
 * Builds and refreshes the diagram view of a project's stations, modules, ports, network lines and
 * connection lines from the data held by `Operator`. `Repaint_View` rebuilds everything. It clears
 * the lookup maps and the model, resets the layout cursors, places each station with
 * `AddStation_View` (which draws its modules with `AddModule_View`, and those draw their ports and
 * LEDs), then draws networks with their connection lines, then any EIP dash lines and the monitor
 * icon. The layout cursors (`topStationX`, `bottomStationX`, `middleLineWidth` and the row
 * heights) are shared state that each placed station advances, so stations must be added in
 * sequence after a reset. The `Refresh*_View` methods later find already-drawn nodes through
 * `_stationMap` and `_networkMap`, child names such as "tnNetwork", "networkLine", "Port" + index
 * and the module names, and `PropertyBag` keys. Renaming any of these breaks those lookups.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Label = Syncfusion.Windows.Forms.Diagram.Label;
using Rectangle = Syncfusion.Windows.Forms.Diagram.Rectangle;


using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    public partial class HwConfigDiagram
    {
        /// <summary>
        /// 更新線路的顯示。如果不是目前選取的線路，可以略過不做。
        /// </summary>
        /// <param name="networkId"></param>
        public void RefreshNetwork_View(int networkId)
        {
            // Ids with no drawn group are ignored, so callers may pass any line id, including one
            // that the filtered view did not draw.
            if (!_networkMap.ContainsKey(networkId))
            {
                return;
            }

            // `ProjectInfo.IsOperated` is set whenever a drawn network's title is refreshed, even
            // if the name has not changed.
            ProjectInfo.IsOperated = true;
            Group network = _networkMap[networkId] as Group;
            String networkname = Operator.GetLine(networkId).Name;

            TextNode tnNetwork = (TextNode)network.Nodes.FindNodeByName("tnNetwork");

            // The title node stays read-only for the user; it is opened only for this assignment
            // and closed again at once.
            tnNetwork.ReadOnly = false;
            tnNetwork.Text = networkname;
            tnNetwork.ReadOnly = true;
        }

        /// <summary>
        /// 更新連線關係圖的顯示。
        /// </summary>
        /// <param name="connection"></param>
        private void RefreshConnection_View(Node connection)
        {
            // The connection node must carry every one of these `PropertyBag` entries with the
            // exact types cast here, or the casts throw. The module itself is found by
            // `MODULE_NAME` and the port by `PORT_IDX`.
            int stationId = (int)connection.PropertyBag[STATION_ID];
            int networkId = (int)connection.PropertyBag[NETWORK_ID];
            ModuleType moduleType = (ModuleType)connection.PropertyBag[MODULE_TYPE];
            int slotIdx = (int)connection.PropertyBag[SLOT_IDX];
            int portIdx = (int)connection.PropertyBag[PORT_IDX];
            bool isRight = (bool)connection.PropertyBag[IS_RIGHT_MODULE];
            string moduleName = (string)connection.PropertyBag[MODULE_NAME];

            //開始設定連線的表現
            Group station = _stationMap[stationId] as Group;
            bool isMaster = (bool)station.PropertyBag[IS_MASTER];
            Group module = station.Nodes.FindNodeByName(moduleName) as Group;
            Node port = module.Nodes.FindNodeByName("Port" + portIdx);
            // The port's pin point is local to its module group, so it is converted to model
            // coordinates; the network line's point below is converted from its own group the same
            // way, so both ends share one space.
            PointF pinPoint = port.GetPinPoint(units);
            pinPoint = module.ConvertToModelCoordinates(pinPoint);
            SizeF portSize = port.GetSize(units);

            // Master stations sit in the top row, above the network lines, so the line starts at
            // the port's Y shifted down by the port height; others start at the port's own Y. E.g.
            // pin (100, 40), size 10×8: master tail (105, 48), other tail (105, 40).
            float portY = isMaster ? (pinPoint.Y + portSize.Height) : pinPoint.Y;
            //設定尾端連線在連接埠的(中心)位置。
            PointF tailPoint = new PointF(pinPoint.X + portSize.Width / 2, portY);
            (connection as Line).TailEndPoint.Location = tailPoint;

            //計算線端位置
            Group networkGP = _networkMap[networkId] as Group;
            Node networkLine = networkGP.Nodes.FindNodeByName("networkLine");

            PointF pinPoint2 = networkLine.GetPinPoint(units);
            pinPoint2 = networkGP.ConvertToModelCoordinates(pinPoint2);
            // The head reuses the tail's X, so every connection line is vertical and meets the
            // network line at its Y.
            PointF headPoint = new PointF((connection as Line).TailEndPoint.Location.X, pinPoint2.Y);

            (connection as Line).HeadEndPoint.Location = headPoint;

            // The line is shown only once both endpoints have been placed.
            connection.Visible = true;
        }


        /// <summary>
        /// 更新指定 Module 上 Port 的 IP 位置。
        /// </summary>
        public void RefreshPortIP_View(int stationId, ModuleType moduleType, int portIdx,bool isRight = false, int slotIdx = -1)
        {
            // A station that is not drawn, e.g. one hidden by the filter, is silently skipped.
            if (!_stationMap.ContainsKey(stationId))
            {
                return;
            }

            Group station = _stationMap[stationId] as Group;
            Group module = null;

            // Only children whose name contains "Module" are checked, which matches the
            // "cpuModule", "leftModuleN" and "rightModuleN" names from `AddModule_View`. A CPU
            // matches on type alone, whatever `isRight` and `slotIdx` are. An extension module
            // must match type, side and slot, so the default `slotIdx` of -1 matches none of them,
            // since their slots count from 0.
            foreach (Node node in station.Nodes)
            {
                if (node.Name.Contains("Module"))
                {
                    if (moduleType == (ModuleType)node.PropertyBag[MODULE_TYPE] &&
                        moduleType == ModuleType.CPU)
                    {
                        module = node as Group;
                        break;
                    }
                    else if (moduleType == (ModuleType)node.PropertyBag[MODULE_TYPE] &&
                             isRight == (bool)node.PropertyBag[IS_RIGHT_MODULE] &&
                             slotIdx == (int)node.PropertyBag[SLOT_IDX])
                    {
                        module = node as Group;
                        break;
                    }
                }
            }

            //沒找到MODULE
            if (module == null)
            {
                return;
            }
            
            // Only the first child whose name contains "Port" and whose `PORT_IDX` equals
            // `portIdx` is updated; the method then returns.
            foreach (Node port in module.Nodes)
            {
                if (port.Name.Contains("Port") &&
                    portIdx == (int)port.PropertyBag[PORT_IDX])
                {
                    // The module data is fetched with the `slotIdx` as passed, so a CPU call with
                    // the default -1 sends -1 to `GetModule`.
                    ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                    PortInfo portInfo = moduleInfo.PortList[portIdx];

                    Rectangle rtPort = port as Rectangle;
                    rtPort.Labels[0].ReadOnly = false;
                    
                    // Label 0 of the port rectangle carries the text produced by
                    // `GetLastPartOfIP`.
                    rtPort.Labels[0].Text = GetLastPartOfIP(portInfo);

                    rtPort.Labels[0].ReadOnly = true;
                    return;
                }
            }
        }

        /// <summary>
        /// 建構畫面
        /// </summary>
        public void Repaint_View()
        {
            // Clear
            _stationMap.Clear();
            // All maps are emptied together with the model, so no id from an earlier drawing
            // remains when the Add methods below register stations and networks again.
            _networkMap.Clear();
            _connection.Clear();
            _dashNetwork.Clear();
            _connStatus.Clear();

            Controller controller = diagram1.Controller as Controller;
            // The selection is cleared before the model, so it does not keep nodes that are about
            // to be removed.
            controller.SelectionList.Clear();

            // Everything added from here on is batched between `BeginUpdate` and the `EndUpdate`
            // at the end of this method.
            diagram1.Model.Clear();
            diagram1.Model.BeginUpdate();

            // Layout cursors restart: the top row at x 90 and the bottom row at x 140;
            // `AddStation_View` advances them for each station placed.
            topStationX = 90;
            topStationY = DEFAULT_TOP_STATION_Y;
            topStationMaxHeight = 200;
            middleNetworkX = DEFAULT_MIDDLE_NETWORK_X;
            middleNetworkY = DEFAULT_MIDDLE_NETWORK_Y;
            middleLineWidth = NETWORK_MIN_SIZE;
            bottomStationX = 140;
            bottomStationY = DEFAULT_BOTTOM_STATION_Y;
            bottomStationMaxHeight = 200;

            // The connection counter restarts at 0 on every repaint.
            this.connectionId = 0;

            // ECAT projects start the bottom row at a different default Y.
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                bottomStationY = DEFAULT_BOTTOM_STATION_Y_FOR_ECAT;
            }

            // `Operator` is read again before any Add method, since `AddStation_View` and
            // `AddModule_View` query it.
            Operator = ProjectInfo.GetOperator();

            // The network lines stack downward by `NETWORK_GAP` each. For example, with three
            // lines the stack ends at `middleNetworkY` + 3 × `NETWORK_GAP`. If that plus
            // `STATION_AND_NETWORK_GAP` passes `bottomStationY`, the bottom row is pushed down to
            // that point and the diagram is resized.
            float lineY = middleNetworkY + Operator.GetLineCount() * NETWORK_GAP;

            if((lineY + STATION_AND_NETWORK_GAP) >bottomStationY)
            {
                bottomStationY = lineY + STATION_AND_NETWORK_GAP;
                this.ResizeDiagram();
            }

            // Stations come first. `middleLineWidth`, which `AddStation_View` derives from the row
            // widths, reaches its final value only after this loop. With `isFilter` set, only
            // stations connected to `nwdeForm.TLineId` are drawn.
            foreach (int stationId in Operator.GetAllNodeId())
            {
                // 如果 isFilter 為 false，或著有 station 連到連線
                NodeInfo station = Operator.GetNode(stationId);

                if (!isFilter ||
                    Operator.IsExistsNodeConnectLine(stationId, nwdeForm.TLineId))
                {
                    AddStation_View(station);
                }
            }


            // Each network is drawn before its own connection lines, and only after all stations
            // are placed. With `isFilter` set, only the line `nwdeForm.TLineId` is drawn.
            foreach (int networkId in Operator.GetAllLineId())
            {
                if (!isFilter || networkId == nwdeForm.TLineId)
                {
                    LineInfo network = Operator.GetLine(networkId);
                    AddNetwork_View(network);

                    // 沒 filter 或著是被選到的線
                    List<ConnectionInfo> connections = Operator.GetAllConnectionFromLine(network.Id);

                    foreach (ConnectionInfo info in connections)
                    {
                        int orgStationId = info.NodeId;
                        ModuleType moduleType = info.ModuleType;
                        int slotIdx = info.SlotIdx;
                        int sourcePortIdx = info.PortIdx;
                        bool isRightModule = info.IsRightModule;

                        AddConnectionLine_View(network.Id, orgStationId, moduleType, sourcePortIdx, isRightModule, slotIdx);
                    }
                }
            }

            if (!this.isFilter)
            {
                if(ProjectInfo.BuilderCode == NodeProtocol.EIP && Operator.GetLineCount() < 2)
                {
                    for(int i = Operator.GetLineCount()+1; i <=2;i++)
                    {
                        AddDashLine(i);
                    }
                    
                }
                else if(ProjectInfo.BuilderCode == NodeProtocol.EIP && LINE_UPPER_BOUND > Operator.GetLineCount() && Operator.GetLineCount() >= 2)
                {
                    AddDashLine(Operator.GetLineCount() + 1);
                }
            }

            // The monitor icon is added only in the filtered view, while monitoring, and only when
            // the filtered line is the one whose id `monitorNetworkId` holds in the main form's
            // diagram.
            if (isFilter &&
                ProjectInfo.IsMonitor &&
                nwdeForm.TLineId == mainForm.GetNWForm().GetHwConfigDiagram().monitorNetworkId)
            {
                AddMonitorIcon(nwdeForm.TLineId);
            }

            diagram1.Model.EndUpdate();
        }

        /// <summary>
        /// 以指定的參數新增一個節點
        /// 記憶體位置的配置，完全按照 bottom-up
        /// (當 module 確定配置好後，station 也會跟著一並配置，依此類推到 network)
        /// </summary>
        public Node AddStation_View(NodeInfo stationInfo)
        {
            // `module_X` starts at 50 and is advanced by `AddModule_View` by each icon's width, so
            // modules line up left to right: left extension modules, then the CPU, then right
            // extension modules.
            float module_X = 50;

            Group station = new Group();                        // Station
            station.GroupNodePosition = GroupNodePositions.None;
            station.Name = "Station" + stationInfo.Id;

            // An empty read-only label is attached to every station group.
            Label dynLabel = new Label();
            dynLabel.ReadOnly = true;
            station.Labels.Add(dynLabel);

            // `AddModule_View` reads `STATION_ID` back from this bag, so it must be added before
            // any module; `RefreshConnection_View` reads `IS_MASTER`.
            station.PropertyBag.Add(STATION_ID, stationInfo.Id);
            station.PropertyBag.Add(IS_MASTER, stationInfo.IsMaster);

            /*  畫 Station 的名稱  */
            TextNode tnStation = new TextNode(stationInfo.NodeName);
            // For master stations the module names sit on top (y 0) and the icons start at y 15,
            // so the station name and remark go lower, at 60 and 80; other stations put them at 0
            // and 20.
            PointF pinTnStation = stationInfo.IsMaster ?
                new PointF(0, 60) :
                new PointF(0, 0);
            SizeF szTnStation = new SizeF(45, 20);

            tnStation.SetPinPointOffset(this.szPinOffset, this.units);
            tnStation.SetPinPoint(pinTnStation, this.units);
            tnStation.SetSize(szTnStation, this.units);
            tnStation.EditStyle.AllowSelect = false;
            tnStation.EnableCentralPort = false;
            tnStation.FontStyle.Size = 6f;
            tnStation.LineStyle.LineWidth = 0f;

            tnStation.Name = "tnStation" + stationInfo.Id;
            tnStation.ReadOnly = true;
            station.AppendChild(tnStation);

            /*  畫 Station 的備註 */              
            String remark = (stationInfo.Remark == "" || stationInfo.Remark == null) ? "..." : stationInfo.Remark;
            TextNode tnComment = new TextNode(remark);

            PointF pinTnComment = stationInfo.IsMaster ?
                new PointF(0, 80) :
                new PointF(0, 20);
            SizeF szTnComment = new SizeF(45, 55);

            tnComment.SetPinPointOffset(this.szPinOffset, this.units);
            tnComment.SetPinPoint(pinTnComment, this.units);
            tnComment.SetSize(szTnComment, this.units);
            tnComment.BackgroundStyle.Color = Color.FromArgb(255, 255, 128);
            tnComment.EditStyle.AllowChangeHeight = false;
            tnComment.EditStyle.AllowChangeWidth = false;
            tnComment.EditStyle.AllowMoveX = false;
            tnComment.EditStyle.AllowMoveY = false;
            tnComment.EditStyle.HidePinPoint = true;
            tnComment.EditStyle.HideRotationHandle = true;
            tnComment.EnableCentralPort = false;

            tnComment.Name = "tnComment" + stationInfo.Id;
            tnComment.ReadOnly = true;
            station.AppendChild(tnComment);

            /*  畫 Station 的 Module 們  */
            if (Operator.ExistsExtensionModule(stationInfo.Id, false))
            {
                // `slotIdx` is incremented for every array entry, including null or port-less
                // modules that are not drawn, so each drawn module keeps its array index as its
                // slot.
                int slotIdx = 0;
                bool isRight = false;

                foreach (ModuleInfo moduleInfo in stationInfo.LeftModualAry)
                {
                    if (moduleInfo != null && moduleInfo.PortNum > 0)
                    {
                        AddModule_View(moduleInfo, ref station, ref module_X, slotIdx, isRight, stationInfo.IsMaster);
                    }
                    slotIdx++;
                }
            }
            // The CPU module is always drawn, between the two sides, with slot 0 on the left side.
            AddModule_View(stationInfo.CpuModule, ref station, ref module_X, 0, false, stationInfo.IsMaster);
            if (Operator.ExistsExtensionModule(stationInfo.Id, true))
            {
                int slotIdx = 0;
                bool isRight = true;

                foreach (ModuleInfo moduleInfo in stationInfo.RightModualAry)
                {
                    if (moduleInfo != null && moduleInfo.PortNum > 0)
                    {
                        AddModule_View(moduleInfo, ref station, ref module_X, slotIdx, isRight, stationInfo.IsMaster);
                    }
                    slotIdx++;
                }
            }

            // Set Position
            PointF pinPoint = stationInfo.IsMaster ? new PointF(topStationX + STATION_GAP, topStationY) : new PointF(bottomStationX + STATION_GAP, bottomStationY);
            // Master stations go into the top row and the others into the bottom row, each one
            // `STATION_GAP` past that row's cursor.
            station.SetPinPointOffset(this.szPinOffset, this.units);
            station.SetPinPoint(pinPoint, this.units);

            station.EditStyle.AllowChangeHeight = false;
            station.EditStyle.AllowChangeWidth = false;
            station.EditStyle.AllowRotate = false;
            station.EditStyle.HidePinPoint = true;
            station.EditStyle.HideRotationHandle = true;
            station.EnableCentralPort = false;

            // Stations not marked `IsDrag` cannot be moved in either direction.
            if (!stationInfo.IsDrag)
            {
                station.EditStyle.AllowMoveX = false;
                station.EditStyle.AllowMoveY = false;
            }

            // The size is read after all children are appended. The row cursor advances by the gap
            // plus this width, the diagram is resized once the cursor passes the document width,
            // and the row's tallest height is tracked.
            SizeF size = station.GetSize(this.units);
            if (stationInfo.IsMaster)
            {
                topStationX += STATION_GAP + size.Width;
                if (this.diagram1.Model.DocumentSize.Width < topStationX)
                    this.ResizeDiagram();
                if (size.Height > topStationMaxHeight)
                    topStationMaxHeight = size.Height;
            }
            else
            {
                bottomStationX += STATION_GAP + size.Width;
                if (this.diagram1.Model.DocumentSize.Width < bottomStationX)
                    ResizeDiagram();
                if (size.Height > bottomStationMaxHeight)
                    bottomStationMaxHeight = size.Height;
            }

            // The middle line spans from `DEFAULT_TOP_STATION_X` to the farther row end, but never
            // less than `NETWORK_MIN_SIZE`. For example, with row ends 900 and 700 and
            // `DEFAULT_TOP_STATION_X` 90, the width is 810 if that is at least the minimum.
            float offsetX = (topStationX > bottomStationX) ? topStationX : bottomStationX;

            if (offsetX - DEFAULT_TOP_STATION_X < NETWORK_MIN_SIZE)
            {
                middleLineWidth = NETWORK_MIN_SIZE;
            }
            else
            {
                middleLineWidth = offsetX - DEFAULT_TOP_STATION_X;
            }

            // In the filtered view, stations cannot be selected.
            if (isFilter)
            {
                station.EditStyle.AllowSelect = false;
            }

            // The group is added to the diagram and then registered in `_stationMap` under its id,
            // where the Refresh methods look it up.
            AddNodeForDiagram(station);
            _stationMap.Add(stationInfo.Id, station);

            return station;
        }

        /// <summary>
        /// 新增一個 module。
        /// </summary>
        /// <param name="moduleInfo"></param>
        private void AddModule_View(ModuleInfo moduleInfo, ref Group station, ref float module_X, int slotIdx, bool isRight, bool isMaster)
        {
            // The station id comes from the station's `PropertyBag`, so the caller must have
            // stored `STATION_ID` there first.
            int stationId = (int)station.PropertyBag[STATION_ID];
            Group module = new Group();

            // These names are what `RefreshPortIP_View` matches by the "Module" substring, and
            // what `RefreshConnection_View` finds through `MODULE_NAME`.
            if (moduleInfo.Type == ModuleType.CPU)
            {
                module.Name = "cpuModule";
            }
            else if (!isRight)
            {
                module.Name = "leftModule" + slotIdx;
            }
            else 
            {
                module.Name = "rightModule" + slotIdx;
            }

            module.GroupNodePosition = GroupNodePositions.None;
            // Each module carries its identity (station, type, slot, side) for lookups. It starts
            // with `MISS_COUNT` at 0 and every LED status at -1.
            module.PropertyBag.Add(STATION_ID, stationId);
            module.PropertyBag.Add(MODULE_TYPE, moduleInfo.Type);
            module.PropertyBag.Add(SLOT_IDX, slotIdx);
            module.PropertyBag.Add(IS_RIGHT_MODULE, isRight);
            module.PropertyBag.Add(MISS_COUNT, 0);
            module.PropertyBag.Add(RLED_STATUS, -1);
            module.PropertyBag.Add(ELED_STATUS, -1);
            module.PropertyBag.Add(MSLED_STATUS, -1);
            module.PropertyBag.Add(NSLED_STATUS, -1);

            // Add Bitmap
            string imgPath = GetImagePath(moduleInfo);

            BitmapNode iconBitMap = new BitmapNode(imgPath);

            PointF ptIconBitMap = isMaster ? new PointF(0, 15) : new PointF(0, 0);
            SizeF szIconBitMap = iconBitMap.GetSize(this.units);

            // The icon shrinks by 10% per step, keeping its aspect ratio, until first its height
            // and then its width are no more than `STATION_AND_NETWORK_GAP`. For example, with a
            // gap of 100, a 60×120 icon becomes 54×108 and then 48.6×97.2.
            while(szIconBitMap.Height > STATION_AND_NETWORK_GAP)
            {
                szIconBitMap.Height = szIconBitMap.Height * 0.9f;
                szIconBitMap.Width = szIconBitMap.Width * 0.9f;
            }

            while(szIconBitMap.Width > STATION_AND_NETWORK_GAP)
            {
                szIconBitMap.Height = szIconBitMap.Height * 0.9f;
                szIconBitMap.Width = szIconBitMap.Width * 0.9f;
            }

            iconBitMap.SetPinPointOffset(this.szPinOffset, this.units);
            iconBitMap.SetPinPoint(ptIconBitMap, this.units);
            iconBitMap.SetSize(szIconBitMap, this.units);
            iconBitMap.EditStyle.AllowChangeHeight = false;
            iconBitMap.EditStyle.AllowChangeWidth = false;
            iconBitMap.EditStyle.AllowMoveX = false;
            iconBitMap.EditStyle.AllowMoveY = false;
            iconBitMap.EditStyle.AllowRotate = false;
            iconBitMap.EditStyle.HidePinPoint = true;
            iconBitMap.EditStyle.HideRotationHandle = true;
            iconBitMap.EnableCentralPort = false;

            iconBitMap.Name = "bnModule";
            module.AppendChild(iconBitMap);

            // Add Ports
            for (int portIdx = 0; portIdx < moduleInfo.PortNum; portIdx++)
            {
                // One port is drawn per `PortNum`, each with the connection data from `Operator`
                // and placed relative to the icon's point and size.
                ConnectionInfo connInfo = Operator.GetConnection(stationId, moduleInfo.Type, portIdx, isRight, slotIdx);
                AddPort_View(connInfo, ref module, ptIconBitMap, szIconBitMap, portIdx, isMaster);
            }

            // Add LEDs
            AddLED_View(LEDType.R_LED, ref module, ptIconBitMap, szIconBitMap, isMaster);
            AddLED_View(LEDType.E_LED, ref module, ptIconBitMap, szIconBitMap, isMaster);
            AddLED_View(LEDType.MS_LED, ref module, ptIconBitMap, szIconBitMap, isMaster);
            AddLED_View(LEDType.NS_LED, ref module, ptIconBitMap, szIconBitMap, isMaster);

            TextNode tnModule = new TextNode(moduleInfo.Name);
            tnModule.Name = "tnModule";

            // On master stations the module name sits at the top with the icon below it; on other
            // stations it sits under the icon at icon height + 50. Both are rotated by -60
            // degrees.
            PointF ptTnModule = isMaster ? new PointF(0, 0) : new PointF(0, szIconBitMap.Height + 50);
            SizeF szTnModule = new SizeF(50, 25);

            tnModule.SetPinPointOffset(this.szPinOffset, this.units);
            tnModule.SetPinPoint(ptTnModule, this.units);
            tnModule.SetSize(szTnModule, this.units);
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
            tnModule.LineStyle.LineWidth = 0f;

            tnModule.ReadOnly = true;

            // ECAT non-master modules get an unrotated name at icon height + 15 with a larger
            // font. Rotation and vertical movement are allowed only around these changes and
            // locked again afterwards.
            if(ProjectInfo.BuilderCode == NodeProtocol.ECAT && !isMaster)
            {
                tnModule.EditStyle.AllowRotate = true;
                tnModule.RotationAngle = 0;
                tnModule.EditStyle.AllowRotate = false;
                tnModule.EditStyle.AllowMoveY = true;
                ptTnModule = new PointF(0, szIconBitMap.Height + 15);
                tnModule.SetPinPoint(ptTnModule, this.units);
                tnModule.EditStyle.AllowMoveY = false;
                tnModule.FontStyle.Size = 10f;

            }

            module.AppendChild(tnModule);

            // 這裡是為了修正 Module 的位置
            PointF ptModule = new PointF(module_X, 0);

            module.SetPinPointOffset(this.szPinOffset, this.units);
            // The module is pinned at (`module_X`, 0) inside its station group.
            module.SetPinPoint(ptModule, this.units);
            module.EditStyle.AllowChangeHeight = false;
            module.EditStyle.AllowChangeWidth = false;
            module.EditStyle.AllowMoveX = false;
            module.EditStyle.AllowMoveY = false;
            module.EditStyle.AllowRotate = false;
            module.EditStyle.HidePinPoint = true;
            module.EditStyle.HideRotationHandle = true;
            module.EnableCentralPort = false;

            Label moduleLabel = new Label();
            moduleLabel.ReadOnly = true;
            module.Labels.Add(moduleLabel);

            station.AppendChild(module);

            // The cursor moves by the icon width only, so modules touch with no gap. For example,
            // starting at 50 with a 40-wide icon, the next module starts at 90.
            module_X = module_X + szIconBitMap.Width;
        }
    }
}
