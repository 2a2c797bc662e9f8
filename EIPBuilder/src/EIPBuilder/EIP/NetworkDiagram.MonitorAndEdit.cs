/*
 * Resolves icon images for modules, runs a live monitoring mode on one network line, renames
 * module, comment and network labels, and copies, cuts, pastes and deletes stations. MonitorStart
 * checks the selection and driver, tints the diagram gray, stores the monitored line id in
 * ProjectInfo and in monitorNetworkId, adds monitor icons, then starts the LED timer and a thread
 * running MonitorProcess; MonitorStop undoes these steps and resets every module's LEDs.
 * RenameNode stores the edited label in renameNode before opening an InputBox, because
 * CheckRename, the box's validator, reads it to decide which rules apply. The edit commands share
 * copiedProduct and selectStation through GetEditableStation.
 */
using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Net;
using System.Collections.Generic;
using System.Windows.Forms;

using NLog;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Delta;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using Resource.Resx;
using DevExpress.XtraEditors;

namespace EIPBuilder.EIP
{
  public partial class NetworkDiagram : DevExpress.XtraEditors.XtraForm, NetworkNode.INetwork_Observer
  {
    public string GetImagePath(ModuleInfo moduleInfo)
    {
      string descFileName = moduleInfo.DescFilePath;
      // The default survives when a description file exists but the builder code is neither EIP
      // nor ECAT.
      string imgPath = ProjectInfo.GetProdNetIconPath() + "unknown.png";

      if (!string.IsNullOrEmpty(descFileName))
      {
        if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
        {
          string fileName = Path.GetFileNameWithoutExtension(descFileName);
          imgPath = ProjectInfo.GetProdNetIconPath() + fileName + ".png";
          if(!File.Exists(imgPath))
            imgPath = ProjectInfo.GetProdNetIconPath() + "unknown.png";
          return imgPath;
        }
        else if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
        {
          string fileName = Path.GetFileNameWithoutExtension(descFileName);
          imgPath = ProjectInfo.EcatProjectPath + "\\ENIBuilder\\EtherCATImage\\" + fileName + ".png";
          if (!File.Exists(imgPath))
            imgPath = ProjectInfo.EcatProjectPath + "\\ENIBuilder\\EtherCATImage\\unknown.png";
          return imgPath;
        }

      }
      else
      {
        if (EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId))
          imgPath = ProjectInfo.GetProdNetIconPath() + "AHSeries.png";
      }
      return imgPath;
    }

    #region Misc

    /// <summary>
    /// A node is hidden only when its rectangle lies wholly left of or above the origin, or starts
    /// beyond the client width or height measured from the origin, so a partly visible node counts
    /// as visible. Example: origin X 100, width 500, Left 650 gives 550 &gt; 500, so hidden.
    /// </summary>
    private bool IsVisibleRightNow(Node node)
    {
      if (node == null)
        return false;

      if (node.BoundingRectangle.Right < diagram1.Origin.X ||
          node.BoundingRectangle.Bottom < diagram1.Origin.Y ||
          node.BoundingRectangle.Left - diagram1.Origin.X > diagram1.ClientRectangle.Width ||
          node.BoundingRectangle.Top - diagram1.Origin.Y > diagram1.ClientRectangle.Height)
      {
        return false;
      }
      return true;
    }

    private string GetLastPartOfIP(PortInfo portInfo)
    {
      string ip = portInfo.GetIPAddrStr();
      byte[] address = IPAddress.Parse(ip).GetAddressBytes();
      return address[address.Length - 1].ToString();
    }
    #endregion

    #region Monitor operation

    public bool MonitorStart()
    {
      if (diagram1.Controller.SelectionList.Count < 1)
      {
        //no network line is selected.
        string msg = MultiLanguage.GetString("NWForm", "UNSELECTED_NETWORK");
        string warning = MultiLanguage.GetString("Common", "WARNING");
        XtraMessageBox.Show(msg, warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }
      Node node = diagram1.Controller.SelectionList.First;
      // The selection may be the line itself or its "tnNetwork" label; either one must carry
      // NETWORK_ID, which is read from it below.
      if (!node.Name.Equals("networkLine") && !node.Name.Equals("tnNetwork"))
      {
        string msg = MultiLanguage.GetString("NWForm", "UNSELECTED_NETWORK");
        string warning = MultiLanguage.GetString("Common", "WARNING");
        XtraMessageBox.Show(msg, warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }
      // A driver id of -1 means no communication driver has been chosen.
      if (CommSetInfo.GetDriverId() == -1)
      {
        string msg = MultiLanguage.GetString("NWForm", "UNSELECTED_DRIVER");
        string warning = MultiLanguage.GetString("Common", "WARNING");
        XtraMessageBox.Show(msg, warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }

      int driverId = CommSetInfo.GetDriverId();
      CommSetInfo.DriverType driverType;
      CommSetInfo.GetDriverType(driverId, out driverType);
      // Only USB and COM drivers require the master node to be wired to the selected line; other
      // driver types skip this check.
      if (driverType == CommSetInfo.DriverType.USB_PORT || driverType == CommSetInfo.DriverType.COM_PORT)
      {
        //Check master node connect to current selected network
        NodeInfo masterNode = Operator.GetMasterNode();
        if (masterNode == null || !Operator.IsExistsNodeConnectLine(masterNode.Id, (int)node.PropertyBag[NETWORK_ID]))
        {
          // With no master node the message simply starts with ": ".
          string msg = (masterNode != null ? masterNode.CpuModule.Name : "") +
                       ": " +
                       MultiLanguage.GetString("NWForm", "NOT_CONNECT") +
                       " " +
                       Operator.GetLine((int)node.PropertyBag[NETWORK_ID]).Name;
          string warning = MultiLanguage.GetString("Common", "WARNING");
          XtraMessageBox.Show(msg, warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return false;
        }
      }

      // The gray background marks monitor mode; MonitorStop restores white.
      diagram1.View.BackgroundColor = Color.LightGray;
      diagram1.Model.BackgroundStyle.Color = Color.LightGray;

      // The field copy is what MonitorProcess reads on each pass; the ProjectInfo copy exposes the
      // monitored line to the rest of the program.
      ProjectInfo.MonitorNetworkId = (int)node.PropertyBag[NETWORK_ID];
      monitorNetworkId = (int)node.PropertyBag[NETWORK_ID];
      AddMonitorIcon(monitorNetworkId);

      //---Add Monitor Icon to other NetworkFormed---
      foreach (NWDEForm nwdeForm in mainForm.GetAllNWDEForm())
      {
        // Only the first open form whose TLineId matches gets the icon, because of the break.
        if (nwdeForm.TLineId == monitorNetworkId)
        {
          nwdeForm.GetNetworkDiagram().AddMonitorIcon(monitorNetworkId);
          break;
        }
      }

      flashLEDTimer.Start();
      // The thread loops forever in MonitorProcess; it ends only through the Abort in MonitorStop.
      monitorThread = new Thread(new ThreadStart(this.MonitorProcess));
      monitorThread.Start();

      foreach (Line line in _connection)
      {
        // Connection heads are locked while monitoring so links cannot be dragged to new ports;
        // MonitorStop unlocks them.
        line.HeadEndPoint.AllowMoveX = false;
        line.HeadEndPoint.AllowMoveY = false;
      }

      // Selection moves to the "networkLine" node of the same group, so a selected label ends up
      // as a selected line. The parent must be a Group.
      Group groupNetwork = node.Parent as Group;
      Node networkLine = groupNetwork.Nodes.FindNodeByName("networkLine");
      diagram1.Controller.SelectionList.Clear();
      diagram1.Controller.SelectionList.Add(networkLine);
      if (nwForm != null)
        nwForm.ClearTabPages();

      return true;
    }

    /// <summary>
    /// Can run when monitoring never started, since a null monitorThread is skipped.
    /// </summary>
    public void MonitorStop()
    {
      diagram1.View.BackgroundColor = Color.White;
      diagram1.Model.BackgroundStyle.Color = Color.White;

      flashLEDTimer.Stop();
      if (monitorThread != null)
        monitorThread.Abort();

      //-------Reset LED status
      foreach (Group group in _stationMap.Values)
      {
        foreach (Node item in group.Nodes)
        {
          // Only children whose name contains "Module" are handled, and each is assumed to be a
          // Group holding all four LED shapes.
          if (item.Name.Contains("Module"))
          {
            Group moduleGroup = item as Group;
            RoundRect rled = moduleGroup.Nodes.FindNodeByName("RLED") as RoundRect;
            RoundRect eled = moduleGroup.Nodes.FindNodeByName("ELED") as RoundRect;
            RoundRect msled = moduleGroup.Nodes.FindNodeByName("MSLED") as RoundRect;
            RoundRect nsled = moduleGroup.Nodes.FindNodeByName("NSLED") as RoundRect;

            // All LEDs return to black, the idle colour.
            rled.FillStyle.Color = Color.Black;
            eled.FillStyle.Color = Color.Black;
            msled.FillStyle.Color = Color.Black;
            nsled.FillStyle.Color = Color.Black;

            int id = (int)moduleGroup.PropertyBag[STATION_ID];
            ModuleType type = (ModuleType)moduleGroup.PropertyBag[MODULE_TYPE];
            int idx = (int)moduleGroup.PropertyBag[SLOT_IDX];
            bool isRight = (bool)moduleGroup.PropertyBag[IS_RIGHT_MODULE];
            ModuleInfo moduleInfo = Operator.GetModule(id, isRight, idx, type);

            //if the module supports display the EN LED of controller
            if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId)) 
            {
              rled.Visible = true;
              eled.Visible = true;
              msled.Visible = true;
              nsled.Visible = true;
            }
            //if the module is remote IO, only display the MS and NS LED
            else if (EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId))
            {
              rled.Visible = false;
              eled.Visible = false;
              msled.Visible = true;
              nsled.Visible = true;
            }
            else
            {
              rled.Visible = true;
              eled.Visible = true;
              msled.Visible = false;
              nsled.Visible = false;
            }

            // Stored LED states go back to -1 and the miss count to 0, so the next session does
            // not inherit values from this one.
            moduleGroup.PropertyBag[RLED_STATUS] = -1;
            moduleGroup.PropertyBag[ELED_STATUS] = -1;
            moduleGroup.PropertyBag[MSLED_STATUS] = -1;
            moduleGroup.PropertyBag[NSLED_STATUS] = -1;

            moduleGroup.PropertyBag[MISS_COUNT] = 0;
          }
        }
      }

      DelMonitorIcon();
      //---Delete Monitor Icon to other NetworkFormed---
      foreach (NWDEForm nwdeForm in mainForm.GetAllNWDEForm())
      {
        if (nwdeForm.TLineId == monitorNetworkId)
        {
          nwdeForm.GetNetworkDiagram().DelMonitorIcon();
          break;
        }
      }

      // Lines go back to solid and their heads become movable again.
      foreach (Line line in _connection)
      {
        line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        line.HeadEndPoint.AllowMoveX = true;
        line.HeadEndPoint.AllowMoveY = true;
      }

      // -1 marks that no line is being monitored.
      ProjectInfo.MonitorNetworkId = -1;
      monitorNetworkId = -1;
      if (nwForm != null)
        nwForm.ClearTabPages();
    }

    /// <summary>
    /// Unlike MonitorStop, leaves the thread, timer and background alone; it only restores solid
    /// lines and removes the connection-status nodes, inside BeginUpdate/EndUpdate.
    /// </summary>
    public void MonitorStopForFilter()
    {
      diagram1.Model.BeginUpdate();
      foreach (Line line in _connection)
        line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
      foreach (Node line in _connStatus)
      {
        // isRemove is set before each DelNodeForDiagram call.
        isRemove = true;
        DelNodeForDiagram(line);
      }
      // The list is cleared after the loop, since changing it inside the foreach would throw.
      _connStatus.Clear();
      diagram1.Model.EndUpdate();
    }

    /// <summary>
    /// Runs on the monitor thread and never returns. Each pass rebuilds the job list from the
    /// monitored line's connections whose station has a diagram node that is on screen now, so
    /// scrolling changes which stations are polled; then it runs the jobs, updates the LEDs and
    /// waits 3000 ms.
    /// </summary>
    public void MonitorProcess()
    {
      while (true)
      {
        monitorInfo.jobList.Clear();
        _visibleNodes.Clear();

        List<ConnectionInfo> connList = Operator.GetAllConnectionFromLine(monitorNetworkId);
        foreach (ConnectionInfo connInfo in connList)
        {
          // Connections whose station has no diagram node are skipped.
          if (_stationMap.ContainsKey(connInfo.NodeId))
          {
            Node stationNode = _stationMap[connInfo.NodeId];
            if (IsVisibleRightNow(stationNode))
            {
              JobInfo jobInfo = new JobInfo();
              jobInfo.NodeID = connInfo.NodeId;
              jobInfo.ModuleType = connInfo.ModuleType;
              jobInfo.IsRight = connInfo.IsRightModule;
              jobInfo.SlotIdx = connInfo.SlotIdx;
              jobInfo.IP = DataHandling.IpUintToStr(connInfo.PortIPAddr);
              monitorInfo.jobList.Add(jobInfo);
              _visibleNodes.Add(stationNode);
              Console.WriteLine("Monitor station" + jobInfo.NodeID + " ip: " + jobInfo.IP);
            }
          }
        }
        // The job list is processed before UpdateLED runs, in the same pass.
        monitorInfo.threadRun();
        UpdateLED();
        Thread.Sleep(3000);
      }
    }

    #endregion

    #region Rename operation


    /// <summary>
    /// Dispatches on the label name prefix: "tnModule" renames a module, "tnComment" sets a station
    /// remark, "tnNetwork" renames a line.
    /// </summary>
    private void RenameNode(TextNode node)
    {
      if (node == null)
        return;
      
      renameNode = node;
      renameNode = node;

      if (node.Name.StartsWith("tnModule"))
      {
        Node moduleNode = node.Parent as Node;
        int stationId = (int)moduleNode.PropertyBag[STATION_ID];
        ModuleType moduleType = (ModuleType)moduleNode.PropertyBag[MODULE_TYPE];
        int slotIdx = (int)moduleNode.PropertyBag[SLOT_IDX];
        bool isRight = (bool)moduleNode.PropertyBag[IS_RIGHT_MODULE];

        // The old name is copied before the dialog so it can be passed to
        // DevNameChangedForDataExchange afterwards.
        string oldDgBdCpuName = new string(node.Text.ToCharArray());
        string dgBdCpuName = node.Text;
        string warning = MultiLanguage.GetString("NWForm", "RENAME");
        string note = MultiLanguage.GetString("NWForm", "INSERT_NEW_NAME");
        // The entered text comes back through the ref argument; DialogResult is read once
        // construction returns.
        InputBox input = new InputBox(warning, note, ref dgBdCpuName, CheckRename);

        if (input.DialogResult == DialogResult.OK)
        {
          ModuleInfo module = null;
          // CPU modules skip the default-name prompt; under EIP, CheckRename rejects that format
          // for them.
          if (moduleType == ModuleType.CPU)
          {
            module = Operator.GetCpuModule(stationId);
          }
          else //ModuleType.NORMAL
          {
            module = Operator.GetModule(stationId, isRight, slotIdx, moduleType);

            //check module name will confict with format
            if (!dgBdCpuName.Equals(module.Name))
            {
              // A non-CPU name in the default format triggers a prompt: Yes replaces it with the
              // canonical name for its side, rack and slot, e.g. right side, rack 1, slot 3 gives
              // "Right_1_3"; No abandons the rename.
              if (((EIPOperator)Operator).IsDefaultModuleNameFormat(dgBdCpuName))
              {
                string msg = MultiLanguage.GetString("NWForm", "USE_DEFAULT_MODULE_NAME");
                string caption = MultiLanguage.GetString("Common", "CONFIRM");
                DialogResult result = XtraMessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (result == DialogResult.Yes)
                {
                  if (isRight)
                    dgBdCpuName = "Right_" + module.Rack.ToString() + "_" + module.Slot.ToString();
                  else
                    dgBdCpuName = "Left_" + module.Rack.ToString() + "_" + module.Slot.ToString();
                }
                else
                {
                  return;
                }
              }
            }
          }
          // After the name is stored, data exchange is told once per connection of the module, or
          // once with a null connection when it has none.
          Operator.SetModuleName(stationId, module, dgBdCpuName);

          //----Modify net #n add device #i field and module               
          List<ConnectionInfo> connInfoList = Operator.GetAllConnectionFromModule(stationId, moduleType, isRight, slotIdx);
          if (connInfoList.Count == 0) //if current station don't connect
          {
            mainForm.DevNameChangedForDataExchange(oldDgBdCpuName, dgBdCpuName, null);
          }
          else
          {
            foreach (ConnectionInfo connInfo in connInfoList)
              mainForm.DevNameChangedForDataExchange(oldDgBdCpuName, dgBdCpuName, connInfo);
          }
        }
      }
      else if (node.Name.StartsWith("tnComment"))
      {
        string comment = node.Text;
        string warning = MultiLanguage.GetString("NWForm", "COMMENT");
        string note = MultiLanguage.GetString("NWForm", "COMMENT_CONTENT");
        // CheckRename limits comments to 30 characters.
        InputBox input = new InputBox(warning, note, ref comment, CheckRename);

        if (input.DialogResult == DialogResult.OK)
        {
          Node stationNode = node.Parent as Node;
          int stationId = (int)stationNode.PropertyBag[STATION_ID];
          Operator.SetNodeRemark(stationId, comment);
        }
      }
      else if (node.Name.StartsWith("tnNetwork"))
      {
        Node networkNode = node.Parent as Node;
        int networkId = (int)networkNode.PropertyBag[NETWORK_ID];
        LineInfo lineInfo = Operator.GetLine(networkId);

        string newName = node.Text;
        string warning = MultiLanguage.GetString("NWForm", "RENAME");
        string caption = MultiLanguage.GetString("NWForm", "INSERT_NEW_NAME");
        InputBox input = new InputBox(warning, caption, ref newName, CheckRename);

        if (input.DialogResult == DialogResult.OK)
        {
          //check network name will confict with format
          if (!newName.Equals(lineInfo.Name))
          {
            // Yes replaces a default-format name with the canonical one for this line, e.g. id 2
            // gives "Network_2"; No abandons the rename.
            if (((EIPOperator)Operator).IsDefaultNetworkNameFormat(newName))
            {
              string msg = MultiLanguage.GetString("NWForm", "USE_DEFAULT_NETWORK_NAME");
              string caption2 = MultiLanguage.GetString("Common", "CONFIRM");
              DialogResult result = XtraMessageBox.Show(msg, caption2, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
              if (result == DialogResult.Yes)
                newName = "Network_" + lineInfo.Id.ToString();
              else
                return;
            }
          }

          // Document content is renamed before the line's stored name changes.
          mainForm.RenameDocumentContent(networkId, newName);
          Operator.SetLineName(networkId, newName);
        }
      }
      renameNode = null;
    }

    /// <summary>
    /// Returns an empty string to accept the name, or else a localized error message. With no
    /// pending renameNode, anything is accepted.
    /// </summary>
    public string CheckRename(string newName)
    {
      if (renameNode == null)
        return "";

      if (renameNode.Name.StartsWith("tnModule"))
      {
        Node moduleNode = renameNode.Parent as Node;
        int stationId = (int)moduleNode.PropertyBag[STATION_ID];
        ModuleType moduleType = (ModuleType)moduleNode.PropertyBag[MODULE_TYPE];
        int slotIdx = (int)moduleNode.PropertyBag[SLOT_IDX];
        bool isRight = (bool)moduleNode.PropertyBag[IS_RIGHT_MODULE];
        if (moduleType == ModuleType.CPU)
        {
          ModuleInfo module = Operator.GetCpuModule(stationId);
          // An unchanged name is accepted without checks. The remaining rules apply only in EIP
          // mode.
          if (newName.Equals(module.Name)) //用戶改回原本名稱,不用檢查
            return "";
          if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
          {
            // Length is counted in bytes of the system default encoding, so under a double-byte
            // code page each such character counts twice.
            if (System.Text.Encoding.Default.GetBytes(newName).Length > LINE_UPPER_BOUND)
              return MultiLanguage.GetString("NWForm", "MAX_LENGTH");
            if (Operator.IsExistsCpuName(newName))
              return MultiLanguage.GetString("NWForm", "SAME_CPU_NAME");
            if (Operator.IsExistsModuleNameWithSameNode(stationId, newName))
              return MultiLanguage.GetString("NWForm", "SAME_MODULE_NAME");
            //check module name will confict with format
            if (((EIPOperator)Operator).IsDefaultModuleNameFormat(newName))
              return MultiLanguage.GetString("NWForm", "IS_DEFAULT_MODULE_NAME");
          }
        }
        else if (moduleType == ModuleType.NORMAL)
        {
          ModuleInfo module = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
          if (newName.Equals(module.Name)) //用戶改回原本名稱,不用檢查
            return "";

          if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
          {
            if (System.Text.Encoding.Default.GetBytes(newName).Length > LINE_UPPER_BOUND)
              return MultiLanguage.GetString("NWForm", "MAX_LENGTH");
            // For a normal module a clash with a CPU name uses the IS_CPU_NAME message rather than
            // SAME_CPU_NAME, and no default-format check is made here.
            if (Operator.IsExistsCpuName(newName))
              return MultiLanguage.GetString("NWForm", "IS_CPU_NAME");
            if (Operator.IsExistsModuleNameWithSameNode(stationId, newName))
              return MultiLanguage.GetString("NWForm", "SAME_MODULE_NAME");
          }
        }
      }
      else if (renameNode.Name.StartsWith("tnComment"))
      {
        // Comments are limited to 30 characters, not bytes.
        if (newName.Length > 30)
          return MultiLanguage.GetString("NWForm", "MAX_LENGTH");
      }
      else if (renameNode.Name.StartsWith("tnNetwork"))
      {
        Node networkNode = renameNode.Parent as Node;
        int networkId = (int)networkNode.PropertyBag[NETWORK_ID];
        LineInfo lineInfo = Operator.GetLine(networkId);

        // The length check comes before the unchanged-name shortcut, so even an unchanged name
        // over 30 characters is rejected.
        if (newName.Length > 30)
          return MultiLanguage.GetString("NWForm", "MAX_LENGTH");
        if (newName.Equals(lineInfo.Name))
          return "";
        if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
        {
          // Duplicate line names are rejected only in EIP mode.
          if (Operator.IsExistsLineName(newName))
            return MultiLanguage.GetString("NWForm", "SAME_NETWORK_NAME");
        }
      }

      return "";
    }

    #endregion

    #region Get Function
    public Dictionary<int, Node> GetStationMap()
    {
      // Returns the form's own dictionary, not a copy, so callers see and can change its contents.
      return _stationMap;
    }

    public List<Node> GetConnectionList()
    {
      // Returns the form's own list, not a copy.
      return _connection;
    }

    public bool SelectStation(int nodeId)
    {
      // Returns false for an id with no diagram node; otherwise the station replaces the whole
      // selection.
      if (!_stationMap.ContainsKey(nodeId))
        return false;

      Node stationNode = _stationMap[nodeId];
      //Reset selection icon
      diagram1.Controller.SelectionList.Clear();
      diagram1.Controller.SelectionList.Add(stationNode);
      return true;
    }

    public bool SelectNetworkLine(int networkId)
    {
      // Selects the "networkLine" child of the line's group, not the group itself.
      if (!_networkMap.ContainsKey(networkId))
        return false;

      Group group = _networkMap[networkId] as Group;
      Node networkLine = group.Nodes.FindNodeByName("networkLine");
      //Reset selection icon
      diagram1.Controller.SelectionList.Clear();
      diagram1.Controller.SelectionList.Add(networkLine);
      return true;
    }
    #endregion

    #region Edit operation

    /// <summary>
    /// The product of the copied station, in the form the product list hands to a drop: the EDS path
    /// (EIP), or the station name with the ESI ini path (ECAT).
    /// </summary>
    private TreeNode copiedProduct;

    /// <summary>
    /// The station that was clicked, or else the station selected by SelectStation. Like the Delete
    /// key, the edit commands take only stations that may be dragged, and never the EtherCAT master.
    /// </summary>
    private Node GetEditableStation()
    {
      Node station = selectStation;
      // The fallback applies only when exactly one node is selected and its name starts with
      // "Station".
      if (station == null && diagram1.Controller.SelectionList.Count == 1
          && diagram1.Controller.SelectionList.First.Name.StartsWith("Station"))
        station = diagram1.Controller.SelectionList.First;
      if (station == null)
        return null;

      NodeInfo nodeInfo = Operator.GetNode((int)station.PropertyBag[STATION_ID]);
      // Stations that cannot be dragged, and the EtherCAT master, are refused.
      if (!nodeInfo.IsDrag || (ProjectInfo.BuilderCode == NodeProtocol.ECAT && nodeInfo.IsMaster))
        return null;
      return station;
    }

    public void CopyStation()
    {
      Node station = GetEditableStation();
      if (station == null)
        return;

      NodeInfo nodeInfo = Operator.GetNode((int)station.PropertyBag[STATION_ID]);
      // Only the node name and the description file path are stored; under ECAT the path goes into
      // a dictionary under the ESI ini key, otherwise the Tag is the path string itself.
      copiedProduct = new TreeNode(nodeInfo.NodeName);
      if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
        copiedProduct.Tag = new Dictionary<string, string> { { ProdListForm.TAGMAP_ESI_INI_FILE_PATH, nodeInfo.CpuModule.DescFilePath } };
      else
        copiedProduct.Tag = nodeInfo.CpuModule.DescFilePath;
    }

    public void CutStation()
    {
      // Copy runs first, while the station still exists; the copy is kept even if the delete
      // dialog is declined.
      CopyStation();
      DeleteStation();
    }

    public void DeleteStation()
    {
      // selectStation is set here, replacing any earlier value, so DeleteStationDialog is reached
      // only with an editable station in it.
      selectStation = GetEditableStation();
      if (selectStation != null)
        DeleteStationDialog();
    }

    /// <summary>
    /// Adds a station of the copied product, as a drop from the product list does, and selects it.
    /// </summary>
    public void PasteStation()
    {
      if (copiedProduct == null)
        return;

      // If the new station id has no diagram node, the paste stops without selecting anything.
      int stationId = mainForm.AddStation(copiedProduct, null);
      if (!_stationMap.ContainsKey(stationId))
        return;

      if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
        Operator.AddConnection(0, stationId, ModuleType.CPU, 0, false, -1);
      Refresh_View(true, true, true);
      // selectStation is set as well as the diagram selection, so GetEditableStation returns the
      // pasted station.
      selectStation = _stationMap[stationId];
      SelectStation(stationId);
    }

    #endregion
  }
}
