/*
 * Handles leaving monitor mode, the polling loop that feeds the module LEDs, in-place renaming of
 * diagram text, and selection helpers for the hardware configuration diagram. MonitorProcess runs
 * an endless loop. Each pass builds a job list from the monitored network's connections whose
 * station node is visible, runs those jobs, refreshes the LEDs and sleeps. MonitorStop ends that
 * loop and resets colors, LED state, line styles and the monitored network id. RenameNode stores
 * the edited text node in renameNode so that CheckRename, given to the InputBox as its validator,
 * knows which naming rules to apply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;

using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System.Threading;
using DevExpress.XtraEditors.Controls;

namespace EIPBuilder.EIP
{
    public partial class HwConfigDiagram : DevExpress.XtraEditors.XtraForm, EIPBuilder.NetworkNode.INetwork_Observer
    {
        public void MonitorStop()
        {
            diagram1.View.BackgroundColor = Color.White;
            diagram1.Model.BackgroundStyle.Color = Color.White;
            // The flash timer is stopped here, before the loop below paints every LED black.
            flashLEDTimer.Stop();

            // monitorThread is null until monitoring has started. MonitorProcess has no exit of
            // its own, so aborting the thread is what ends its loop.
            if (monitorThread != null)
            {
                monitorThread.Abort();
            }

            // Only child nodes whose name contains "Module" are handled as module groups. Each
            // such group must hold the four LED nodes RLED, ELED, MSLED and NSLED, because they
            // are used without null checks.
            foreach (Group Node in _stationMap.Values)
            {
                foreach (Node node in Node.Nodes)
                {
                    if (node.Name.Contains("Module"))
                    {
                        Group module = node as Group;

                        RoundRect rLED = module.Nodes.FindNodeByName("RLED") as RoundRect;
                        RoundRect eLED = module.Nodes.FindNodeByName("ELED") as RoundRect;
                        RoundRect mLED = module.Nodes.FindNodeByName("MSLED") as RoundRect;
                        RoundRect nLED = module.Nodes.FindNodeByName("NSLED") as RoundRect;

                        rLED.FillStyle.Color = Color.Black;
                        eLED.FillStyle.Color = Color.Black;
                        mLED.FillStyle.Color = Color.Black;
                        nLED.FillStyle.Color = Color.Black;

                        // The module's identity is read back from its property bag to fetch its
                        // ModuleInfo. The MS and NS LEDs stay visible only for modules that
                        // IsAH10EN accepts.
                        int stationId = (int)module.PropertyBag[STATION_ID];
                        ModuleType moduleType = (ModuleType)module.PropertyBag[MODULE_TYPE];
                        int slotIdx = (int)module.PropertyBag[SLOT_IDX];
                        bool isRight = (bool)module.PropertyBag[IS_RIGHT_MODULE];
                        ModuleInfo moduleInfo = Operator.GetModule(stationId, isRight, slotIdx, moduleType);

                        if (EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
                        {
                            mLED.Visible = true;
                            nLED.Visible = true;
                        }
                        else
                        {
                            mLED.Visible = false;
                            nLED.Visible = false;
                        }

                        // The LED statuses are set back to -1 and MISS_COUNT to 0, so the next
                        // monitoring session starts from these values rather than from the last
                        // polled state.
                        module.PropertyBag[RLED_STATUS] = -1;
                        module.PropertyBag[ELED_STATUS] = -1;
                        module.PropertyBag[MSLED_STATUS] = -1;
                        module.PropertyBag[NSLED_STATUS] = -1;
                        module.PropertyBag[MISS_COUNT] = 0;
                    }
                }
            }
            DelMonitorIcon();

            // The monitor icon is also removed from the one NWDE form showing the monitored
            // network, and the search stops at the first match. This must run before
            // monitorNetworkId is reset below, because the match uses the old id.
            foreach (NWDEForm NWDEform in mainForm.GetAllNWDEForm())
            {
                if (NWDEform.TLineId == monitorNetworkId)
                {
                    NWDEform.GetHwConfigDiagram().DelMonitorIcon();
                    break;
                }
            }
            // Connection lines return from the monitoring dash style to solid, and their head end
            // points can move again on both axes.
            foreach (Line line in _connection)
            {
                line.LineStyle.DashStyle = DashStyle.Solid;
                line.HeadEndPoint.AllowMoveX = true;
                line.HeadEndPoint.AllowMoveY = true;
            }
            // -1 in both the project-wide and the local id means that no network is being
            // monitored.
            ProjectInfo.MonitorNetworkId = -1;
            monitorNetworkId = -1;

            // nwForm may be null; when present, only its tab pages are cleared.
            if (nwForm != null)
            {
                nwForm.ClearTabPages();
            }

        }

        /// <summary>
        /// Does a lighter reset used when filtering: lines go back to solid and every status node
        /// in _connStatus is deleted. BeginUpdate and EndUpdate wrap all of these diagram changes.
        /// </summary>
        public void MonitorStopForFilter()
        {
            diagram1.Model.BeginUpdate();
            foreach (Line line in _connection)
            {
                line.LineStyle.DashStyle = DashStyle.Solid;
            }
            foreach (Node titleNode in _connStatus)
            {
                isRemove = true;
                DelNodeForDiagram(titleNode);
            }
            // The list is emptied only after the loop, because removing entries while a foreach is
            // iterating over the list would throw.
            _connStatus.Clear();

            diagram1.Model.EndUpdate();
        }

        /// <summary>
        /// Runs on the monitor thread and never returns; MonitorStop aborts it. Only stations whose
        /// diagram node is visible at the start of a pass are polled.
        /// </summary>
        public void MonitorProcess()
        {
            while (true)
            {
                // Both lists are rebuilt from scratch on every pass, so a station that scrolls out
                // of view drops out of the next poll.
                monitorInfo.jobList.Clear();
                _visibleNodes.Clear();

                foreach (ConnectionInfo connectionInfo in Operator.GetAllConnectionFromLine(monitorNetworkId))
                {
                    // Connections whose NodeId has no station node in this diagram are skipped.
                    if (_stationMap.ContainsKey(connectionInfo.NodeId))
                    {
                        Node deviceNode = _stationMap[connectionInfo.NodeId];
                        if (IsVisibleRightNow(deviceNode))
                        {
                            JobInfo job = new JobInfo();
                            job.NodeID = connectionInfo.NodeId;
                            job.ModuleType = connectionInfo.ModuleType;
                            job.IsRight = connectionInfo.IsRightModule;
                            job.SlotIdx = connectionInfo.SlotIdx;
                            // The port address is stored as a uint and converted to dotted text
                            // for the job.
                            job.IP = DataHandling.IpUintToStr(connectionInfo.PortIPAddr);
                            monitorInfo.jobList.Add(job);
                            _visibleNodes.Add(deviceNode);
                            Console.WriteLine("Monitor station" + job.NodeID + " ip: " + job.IP);
                        }
                    }
                }
                // threadRun runs the jobs just collected, then UpdateLED runs in the same pass.
                // The 3000 ms sleep keeps passes at least three seconds apart.
                monitorInfo.threadRun();
                UpdateLED();
                System.Threading.Thread.Sleep(3000);//3sec
            }
        }

        /// <summary>
        /// Dispatches on the text node's name prefix: tnModule, tnComment or tnNetwork; any other
        /// node is left unchanged. It does nothing for a null node or when the builder code is
        /// ECAT.
        /// </summary>
        private void RenameNode(TextNode node)
        {
            if (node == null) return;
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT) return;
            // renameNode must be set before the InputBox is built, because CheckRename reads it to
            // choose its rules.
            renameNode = node;
            renameNode = node;
            if (node.Name.StartsWith("tnModule"))
            {
                Node station_node = node.Parent as Node;
                int nodeId = (int)station_node.PropertyBag[STATION_ID];
                ModuleType moduleType = (ModuleType)station_node.PropertyBag[MODULE_TYPE];
                int slotIdx = (int)station_node.PropertyBag[SLOT_IDX];
                bool isRight = (bool)station_node.PropertyBag[IS_RIGHT_MODULE];
                // A separate copy of the text before editing, later passed as the old name to the
                // data exchange rename notification.
                string oldModuleName = new string(node.Text.ToCharArray());
                string newValue = node.Text;
                string Rename = Resource.Resx.MultiLanguage.GetString("NWForm", "RENAME");
                string InsertNewName = Resource.Resx.MultiLanguage.GetString("NWForm", "INSERT_NEW_NAME");

                // The edited text comes back through the ref newValue, and CheckRename validates
                // each entry.
                InputBox InputBoxform = new InputBox(
                    Rename, InsertNewName, ref newValue, CheckRename
                );
                if (InputBoxform.DialogResult == DialogResult.OK)
                {
                    ModuleInfo newModule = null;
                    // A CPU module's new name is not checked against the default name format; only
                    // non-CPU modules are.
                    if (moduleType == ModuleType.CPU)
                    {
                        newModule = Operator.GetCpuModule(nodeId);
                    }
                    else
                    {
                        newModule = Operator.GetModule(nodeId, isRight, slotIdx, moduleType);
                        if (!newValue.Equals(newModule.Name))
                        {
                            // When a typed name matches the default module name format, the user
                            // must confirm. Yes replaces it with the canonical form: a right
                            // module in rack 1 slot 3 becomes "Right_1_3". No leaves without
                            // saving anything.
                            if (((EIPOperator)Operator).IsDefaultModuleNameFormat(newValue))
                            {
                                string UseDefaultModuleName = Resource.Resx.MultiLanguage.GetString("NWForm", "USE_DEFAULT_MODULE_NAME");
                                string Confirm = Resource.Resx.MultiLanguage.GetString("Common", "CONFIRM");
                                DialogResult dRes = DevExpress.XtraEditors.XtraMessageBox.Show(
                                    UseDefaultModuleName,
                                    Confirm,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk);
                                if (dRes == DialogResult.Yes)
                                {
                                    if (isRight)
                                    {
                                        newValue = "Right_" + newModule.Rack.ToString() + "_" + newModule.Slot.ToString();
                                    }
                                    else
                                    {
                                        newValue = "Left_" + newModule.Rack.ToString() + "_" + newModule.Slot.ToString();
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }

                    // After the name is saved, each connection of this module gets a data exchange
                    // rename notification. With no connections, one notification is sent with a
                    // null connection.
                    Operator.SetModuleName(nodeId, newModule, newValue);
                    List<ConnectionInfo> connInfoList = Operator.GetAllConnectionFromModule(nodeId, moduleType, isRight, slotIdx);
                    if (connInfoList.Count == 0)
                    {
                        mainForm.DevNameChangedForDataExchange(oldModuleName, newValue, null);
                    }
                    else
                    {
                        foreach (ConnectionInfo connInfo in connInfoList)
                        {
                            mainForm.DevNameChangedForDataExchange(oldModuleName, newValue, connInfo);
                        }
                    }
                }
            }
            else if (node.Name.StartsWith("tnComment"))
            {
                string newValue = node.Text;
                string comment = Resource.Resx.MultiLanguage.GetString("NWForm", "COMMENT");
                string commentContent = Resource.Resx.MultiLanguage.GetString("NWForm", "COMMENT_CONTENT");
                InputBox InputBoxform = new InputBox(comment, commentContent, ref newValue, CheckRename);
                if (InputBoxform.DialogResult == DialogResult.OK)
                {
                    // The comment is saved as the remark of the station that owns the text node.
                    Node station_node = node.Parent as Node;
                    int nodeId = (int)station_node.PropertyBag[STATION_ID];
                    Operator.SetNodeRemark(nodeId, newValue);

                }

            }
            else if (node.Name.StartsWith("tnNetwork"))
            {
                Node network_node = node.Parent as Node;
                int netWorkId = (int)network_node.PropertyBag[NETWORK_ID];
                LineInfo lineInfo = Operator.GetLine(netWorkId);
                string newValue = node.Text;
                string Rename = Resource.Resx.MultiLanguage.GetString("NWForm", "RENAME");
                string networkName = Resource.Resx.MultiLanguage.GetString("NWForm", "INSERT_NEW_NAME");

                InputBox InputBoxform = new InputBox(Rename, networkName, ref newValue, CheckRename);
                if (InputBoxform.DialogResult == DialogResult.OK)
                {
                    if (!newValue.Equals(lineInfo.Name))
                    {
                        if (((EIPOperator)Operator).IsDefaultNetworkNameFormat(newValue))
                        {
                            string UseDefaultNetworkName = Resource.Resx.MultiLanguage.GetString("NWForm", "USE_DEFAULT_NETWORK_NAME");
                            string Confirm = Resource.Resx.MultiLanguage.GetString("Common", "CONFIRM");
                            DialogResult dRes = DevExpress.XtraEditors.XtraMessageBox.Show(
                                UseDefaultNetworkName,
                                Confirm,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Asterisk);
                            // Confirming replaces the typed name with the canonical one, for
                            // example "Network_5" for a line whose Id is 5.
                            if (dRes == DialogResult.Yes)
                            {
                                newValue = "Network_" + lineInfo.Id.ToString();
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    // The document content is renamed before the new line name is stored.
                    mainForm.RenameDocumentContent(netWorkId, newValue);
                    Operator.SetLineName(netWorkId, newValue);
                }
            }
            renameNode = null;
        }

        /// <summary>
        /// Returns an empty string to accept newName, otherwise a localized error message. Checks
        /// run in order and the first failure wins. An unchanged name is accepted before any
        /// duplicate check, so a name never collides with itself. Extra rules apply only under the
        /// EIP builder code. Module types other than CPU and NORMAL are always accepted.
        /// </summary>
        public String CheckRename(string newName)
        {
            if (renameNode == null) return "";

            if (renameNode.Name.StartsWith("tnModule"))
            {
                Node station_node = renameNode.Parent as Node;
                int nodeId = (int)station_node.PropertyBag[STATION_ID];
                ModuleType moduleType = (ModuleType)station_node.PropertyBag[MODULE_TYPE];
                int slotIdx = (int)station_node.PropertyBag[SLOT_IDX];
                bool isRight = (bool)station_node.PropertyBag[IS_RIGHT_MODULE];

                if (moduleType == ModuleType.CPU)
                {
                    ModuleInfo moduleInfo = Operator.GetCpuModule(nodeId);
                    if (newName.Equals(moduleInfo.Name))
                    {
                        return ""; //name has not changed
                    }
                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                    {
                        // The length is counted in Encoding.Default bytes against
                        // LINE_UPPER_BOUND, so a multibyte character counts more than once.
                        if (Encoding.Default.GetBytes(newName).Length > LINE_UPPER_BOUND)
                        {
                            return Resource.Resx.MultiLanguage.GetString("NWForm", "MAX_LENGTH");
                        }
                        else if (Operator.IsExistsCpuName(newName))
                        {
                            return Resource.Resx.MultiLanguage.GetString("NWForm", "SAME_CPU_NAME");
                        }
                        else if (Operator.IsExistsModuleNameWithSameNode(nodeId, newName))
                        {
                            return Resource.Resx.MultiLanguage.GetString("NWForm", "SAME_MODULE_NAME");
                        }
                        else if (((EIPOperator)Operator).IsDefaultModuleNameFormat(newName))
                        {
                            // A CPU may not take a default module name. A normal module may,
                            // because RenameNode asks the user about that case.
                            return Resource.Resx.MultiLanguage.GetString("NWForm", "IS_DEFAULT_MODULE_NAME");
                        }
                    }
                }
                else if (moduleType == ModuleType.NORMAL)
                {
                    ModuleInfo moduleInfo = Operator.GetModule(nodeId, isRight, slotIdx, moduleType);
                    if (newName.Equals(moduleInfo.Name))
                    {
                        return ""; //name has not changed
                    }
                    if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                    {
                        if (Encoding.Default.GetBytes(newName).Length > LINE_UPPER_BOUND)
                        {
                            return Resource.Resx.MultiLanguage.GetString("NWForm", "MAX_LENGTH");
                        }
                        else if (Operator.IsExistsCpuName(newName))
                        {
                            return Resource.Resx.MultiLanguage.GetString("NWForm", "IS_CPU_NAME");
                        }
                        else if (Operator.IsExistsModuleNameWithSameNode(nodeId, newName))
                        {
                            return Resource.Resx.MultiLanguage.GetString("NWForm", "SAME_MODULE_NAME");
                        }
                    }
                }
            }
            else if (renameNode.Name.StartsWith("tnComment"))
            {
                // Comment and network names are limited to 30 UTF-16 characters, not bytes.
                if (newName.Length > 30)
                {
                    return Resource.Resx.MultiLanguage.GetString("NWForm", "MAX_LENGTH");
                }
            }
            else if (renameNode.Name.StartsWith("tnNetwork"))
            {
                Node station_node = renameNode.Parent as Node;
                int networkID = (int)station_node.PropertyBag[NETWORK_ID];
                LineInfo lineInfo = Operator.GetLine(networkID);
                // For networks, the length check comes before the unchanged-name check, so an
                // existing name longer than 30 characters is rejected too.
                if (newName.Length > 30)
                {
                    return Resource.Resx.MultiLanguage.GetString("NWForm", "MAX_LENGTH");
                }

                if (newName.Equals(lineInfo.Name))
                {
                    return ""; //name has not changed
                }
                if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                {
                    if (Operator.IsExistsLineName(newName))
                    {
                        return Resource.Resx.MultiLanguage.GetString("NWForm", "SAME_NETWORK_NAME");
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made by callers affect this diagram.
        /// </summary>
        public Dictionary<int, Node> GetStationMap()
        {
            return _stationMap;
        }

        public List<Node> GetConnectionList()
        {
            return _connection;
        }

        /// <summary>
        /// Returns false and leaves the selection untouched when the id is unknown. Otherwise the
        /// selection is replaced by that station node alone.
        /// </summary>
        public bool SelectStation(int nodeId)
        {
            if (!_stationMap.ContainsKey(nodeId)) return false;

            Node node = _stationMap[nodeId];
            diagram1.Controller.SelectionList.Clear();
            diagram1.Controller.SelectionList.Add(node);

            return true;
        }

        /// <summary>
        /// Selects the child named "networkLine" inside the network's panel group rather than the
        /// group itself.
        /// </summary>
        public bool SelectNetworkLine(int networkId)
        {
            if (!_networkMap.ContainsKey(networkId)) return false;

            Group networkPanel = _networkMap[networkId] as Group;
            Node networkLine = networkPanel.Nodes.FindNodeByName("networkLine");
            diagram1.Controller.SelectionList.Clear();
            diagram1.Controller.SelectionList.Add(networkLine);

            return true;
        }
    }
}
