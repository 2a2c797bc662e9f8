/*
 * Drives the live status view of the hardware diagram. UpdateLED walks the visible station groups
 * and repaints each connected module's four LED shapes and its connection line from the monitor
 * job list. UpdateDataExStatus sets a connection line solid or dashed and adds or removes a
 * data-exchange failure marker. State that must persist between passes lives in each module
 * group's PropertyBag (the last LED codes and a miss counter) and in the _connection and
 * _connStatus lists, matched on station, network, module type, side, slot and port. Methods
 * touching diagram1 from another thread re-run themselves on the UI thread through Invoke, and
 * small helpers add or remove nodes, capture the diagram and select a station.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace EIPBuilder.EIP
{
    public partial class HwConfigDiagram : DevExpress.XtraEditors.XtraForm, EIPBuilder.NetworkNode.INetwork_Observer
    {
        /// <summary>
        /// Repaints every module LED from the latest monitor results and is meant to be called
        /// repeatedly. Blinking is produced by flipping a colour once per call, so the on-screen
        /// blink rate is the calling rate. A module with no connection line on monitorNetworkId is
        /// skipped entirely.
        /// </summary>
        public void UpdateLED()
        {
            // When called from a worker thread, the same method is queued onto the UI thread with
            // Invoke and this call waits for it, so the shape edits below only ever run on the
            // thread that owns diagram1.
            if (diagram1.InvokeRequired)
            {
                UpdateLEDCallBack cb = new UpdateLEDCallBack(UpdateLED);
                Invoke(cb);
            }
            else
            {
                foreach (Syncfusion.Windows.Forms.Diagram.Group g in _visibleNodes)
                {
                    foreach (Syncfusion.Windows.Forms.Diagram.Node n in g.Nodes)
                    {
                        // Only child nodes whose name contains "Module" are treated as module
                        // groups; the cast and the four named LED lookups below depend on that
                        // naming.
                        if (n.Name.Contains("Module"))
                        {
                            Syncfusion.Windows.Forms.Diagram.Group group = n as Syncfusion.Windows.Forms.Diagram.Group;
                            // Each LED is found by its fixed name inside the module group; a name
                            // that is absent or not a RoundRect yields null from the as-cast.
                            Syncfusion.Windows.Forms.Diagram.RoundRect rLED = group.Nodes.FindNodeByName("RLED") as Syncfusion.Windows.Forms.Diagram.RoundRect;
                            Syncfusion.Windows.Forms.Diagram.RoundRect eLED = group.Nodes.FindNodeByName("ELED") as Syncfusion.Windows.Forms.Diagram.RoundRect;
                            Syncfusion.Windows.Forms.Diagram.RoundRect msLED = group.Nodes.FindNodeByName("MSLED") as Syncfusion.Windows.Forms.Diagram.RoundRect;
                            Syncfusion.Windows.Forms.Diagram.RoundRect nsLED = group.Nodes.FindNodeByName("NSLED") as Syncfusion.Windows.Forms.Diagram.RoundRect;
                            // The module's identity is stored boxed in the group's PropertyBag, so
                            // each unboxing cast must match the stored type exactly or it throws.
                            int stationId = (int)group.PropertyBag[STATION_ID];
                            EIPBuilder.NetworkNode.ModuleType moduleType = (EIPBuilder.NetworkNode.ModuleType)group.PropertyBag[MODULE_TYPE];
                            int slotIdx = (int)group.PropertyBag[SLOT_IDX];
                            bool isRight = (bool)group.PropertyBag[IS_RIGHT_MODULE];
                            // The module record is used only at the end of the loop, to decide
                            // whether the MS and NS LEDs stay visible while blacked out.
                            EIPBuilder.NetworkNode.ModuleInfo module = Operator.GetModule(stationId, isRight, slotIdx, moduleType);
                            bool isConnected = false;
                            // A CPU is matched to its connection line by station, network and type
                            // alone, since side and slot are not part of its key; other modules
                            // must also match side and slot.
                            if (moduleType == EIPBuilder.NetworkNode.ModuleType.CPU)
                            {
                                isConnected = _connection.Exists(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                                (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == EIPBuilder.NetworkNode.ModuleType.CPU);
                            }
                            else
                            {
                                isConnected = _connection.Exists(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                                (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType &&
                                                (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight &&
                                                (int)c.PropertyBag[SLOT_IDX] == slotIdx);
                            }
                            // With no line for this module on the monitored network, none of its
                            // LEDs, its miss counter or its line style is changed in this pass.
                            if (isConnected)
                            {
                                bool isUpdate = false;
                                EIPBuilder.NetworkNode.JobInfo ji = null;
                                if (moduleType == EIPBuilder.NetworkNode.ModuleType.CPU)
                                {
                                    // The same key rule as for the line is used to look for this
                                    // module's job; when no job is found, isUpdate stays false and
                                    // ji stays null, which counts as a miss further down.
                                    isUpdate = monitorInfo.updateList.Exists(j => j.NodeID == stationId && j.ModuleType == moduleType);
                                }
                                else
                                {
                                    isUpdate = monitorInfo.updateList.Exists(j => j.NodeID == stationId && j.ModuleType == moduleType && j.IsRight == isRight && j.SlotIdx == slotIdx);
                                }
                                if (isUpdate)
                                {
                                    if (moduleType == EIPBuilder.NetworkNode.ModuleType.CPU)
                                    {
                                        ji = monitorInfo.updateList.Find(j => j.NodeID == stationId && j.ModuleType == moduleType);
                                    }
                                    else
                                    {
                                        ji = monitorInfo.updateList.Find(j => j.NodeID == stationId && j.ModuleType == moduleType && j.IsRight == isRight && j.SlotIdx == slotIdx);
                                    }
                                }
                                if (ji != null)
                                {
                                    // Only a QIPSuccess job repaints the LEDs from data. A
                                    // QIPFailed job blacks them out below, and any other status is
                                    // counted as a miss.
                                    if (ji.Status == NetworkNode.JobStatusType.QIPSuccess)
                                    {
                                        // QIPSWLED is read as bit flags: bit 0 drives RLED and bit
                                        // 1 drives ELED. For example, 3 (binary 11) gives a lime
                                        // RLED and a red ELED, while 2 (binary 10) gives a black
                                        // RLED and a red ELED.
                                        short rledStatus = (short)(ji.QIPSWLED & 0x1);
                                        short eledStatus = (short)((ji.QIPSWLED >> 1) & 0x1);
                                        rLED.FillStyle.Color = (rledStatus == 1) ? Color.Lime : Color.Black;
                                        eLED.FillStyle.Color = (eledStatus == 0) ? Color.Black : Color.Red;

                                        // BitConverter.GetBytes follows the machine's byte order,
                                        // so on a little-endian machine bt[0] is the low byte (the
                                        // MS LED code) and bt[1] the next byte (the NS LED code).
                                        byte[] bt = BitConverter.GetBytes(ji.EIPNSMSLED);
                                        // This is the MS code saved on the previous pass, read
                                        // before it is overwritten below; the blink cases need the
                                        // old value to know whether to start or to toggle.
                                        int msledstatus = Convert.ToInt32(group.PropertyBag[MSLED_STATUS]);
                                        switch (bt[0])
                                        {
                                            case 0:  //Off
                                                msLED.FillStyle.Color = Color.Black;
                                                // Code 0 hides the shape, while code 5 and unknown
                                                // codes keep it visible but black.
                                                msLED.Visible = false;
                                                break;
                                            case 1:  //Green
                                                msLED.FillStyle.Color = Color.Lime;
                                                msLED.Visible = true;
                                                break;
                                            case 2:  //Green Blink
                                                // The colour starts lime when the stored code from
                                                // the previous pass differs from 2, and flips
                                                // between lime and black on every later pass. The
                                                // comparison is against last tick's value, not the
                                                // current one.
                                                if (msledstatus != 2)
                                                {
                                                    msLED.FillStyle.Color = Color.Lime;
                                                }
                                                else
                                                {
                                                    msLED.FillStyle.Color = (msLED.FillStyle.Color == Color.Lime) ? Color.Black : Color.Lime;
                                                }
                                                msLED.Visible = true;
                                                break;
                                            case 3:  //Red Blink
                                                if (msledstatus != 3)
                                                {
                                                    msLED.FillStyle.Color = Color.Red;
                                                }
                                                else
                                                {
                                                    msLED.FillStyle.Color = (msLED.FillStyle.Color == Color.Red) ? Color.Black : Color.Red;
                                                }
                                                msLED.Visible = true;
                                                break;
                                            case 4:  //Red
                                                msLED.FillStyle.Color = Color.Red;
                                                msLED.Visible = true;
                                                break;
                                            case 5:  //Off
                                                msLED.FillStyle.Color = Color.Black;
                                                msLED.Visible = true;
                                                break;
                                            default: //Off
                                                msLED.FillStyle.Color = Color.Black;
                                                msLED.Visible = true;
                                                break;
                                        }
                                        // The NS LED follows the same code table and the same
                                        // start-or-toggle blink rule as the MS LED, using bt[1]
                                        // and the previously stored NSLED_STATUS.
                                        int nsledstatus = Convert.ToInt32(group.PropertyBag[NSLED_STATUS]);
                                        switch (bt[1])
                                        {
                                            case 0:  //Off
                                                nsLED.FillStyle.Color = Color.Black;
                                                nsLED.Visible = false;
                                                break;
                                            case 1:  //Green
                                                nsLED.FillStyle.Color = Color.Lime;
                                                nsLED.Visible = true;
                                                break;
                                            case 2:  //Green Blink
                                                if (nsledstatus != 2)
                                                {
                                                    nsLED.FillStyle.Color = Color.Lime;
                                                }
                                                else
                                                {
                                                    nsLED.FillStyle.Color = (nsLED.FillStyle.Color == Color.Lime) ? Color.Black : Color.Lime;
                                                }
                                                nsLED.Visible = true;
                                                break;
                                            case 3:  //Red Blink
                                                if (nsledstatus != 3)
                                                {
                                                    nsLED.FillStyle.Color = Color.Red;
                                                }
                                                else
                                                {
                                                    nsLED.FillStyle.Color = (nsLED.FillStyle.Color == Color.Red) ? Color.Black : Color.Red;
                                                }
                                                nsLED.Visible = true;
                                                break;
                                            case 4:  //Red
                                                nsLED.FillStyle.Color = Color.Red;
                                                nsLED.Visible = true;
                                                break;
                                            case 5:  //Off
                                                nsLED.FillStyle.Color = Color.Black;
                                                nsLED.Visible = true;
                                                break;
                                            default: //Off
                                                nsLED.FillStyle.Color = Color.Black;
                                                nsLED.Visible = true;
                                                break;
                                        }
                                        // Storing the codes only after both switches is what lets
                                        // the next pass compare its codes against this pass. For
                                        // example, code 2 arriving twice in a row gives lime and
                                        // then black.
                                        group.PropertyBag[RLED_STATUS] = rledStatus;
                                        group.PropertyBag[ELED_STATUS] = eledStatus;
                                        group.PropertyBag[MSLED_STATUS] = bt[0];
                                        group.PropertyBag[NSLED_STATUS] = bt[1];
                                        // A successful read clears the miss counter, so the line
                                        // goes solid again and LEDs recover at once after any
                                        // earlier run of misses.
                                        group.PropertyBag[MISS_COUNT] = 0;

                                        // A successful read redraws this module's connection line
                                        // solid, found with the same key rule that was used to
                                        // detect it.
                                        if (moduleType == EIPBuilder.NetworkNode.ModuleType.CPU)
                                        {
                                            if (isConnected)
                                            {
                                                Syncfusion.Windows.Forms.Diagram.Line line = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                                                (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == EIPBuilder.NetworkNode.ModuleType.CPU) as Syncfusion.Windows.Forms.Diagram.Line;
                                                line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                                            }
                                        }
                                        else
                                        {
                                            if (isConnected)
                                            {
                                                Syncfusion.Windows.Forms.Diagram.Line line = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                                                (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType &&
                                                                (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight &&
                                                                (int)c.PropertyBag[SLOT_IDX] == slotIdx) as Syncfusion.Windows.Forms.Diagram.Line;
                                                line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                                            }
                                        }
                                    }
                                }
                                // After a success this reads the 0 just written. Otherwise it
                                // holds the count from earlier passes.
                                int missCount = (int)group.PropertyBag[MISS_COUNT];
                                // A pass counts as a miss when no job is queued for the module or
                                // its job is neither QIPSuccess nor QIPFailed; a failed job does
                                // not add a miss.
                                if (!isUpdate || (ji != null && ji.Status != EIPBuilder.NetworkNode.JobStatusType.QIPFailed && ji.Status != EIPBuilder.NetworkNode.JobStatusType.QIPSuccess))
                                {
                                    ++missCount;
                                    // The stored counter never goes above 1, while the local value
                                    // can reach 2. For example, stored 0 plus a miss stores 1; the
                                    // next miss computes 2 without storing it, and every later
                                    // miss again computes 2 from the stored 1, until a success
                                    // resets it.
                                    if (missCount < 2)
                                    {
                                        group.PropertyBag[MISS_COUNT] = missCount;
                                    }
                                }
                                // A second consecutive miss, or an explicit QIPFailed job, turns
                                // all four LEDs black and overrides any colours set earlier in
                                // this pass.
                                if (missCount >= 2 || (ji != null && ji.Status == EIPBuilder.NetworkNode.JobStatusType.QIPFailed))
                                {
                                    rLED.FillStyle.Color = Color.Black;
                                    eLED.FillStyle.Color = Color.Black;
                                    msLED.FillStyle.Color = Color.Black;
                                    nsLED.FillStyle.Color = Color.Black;
                                    // When blacked out, the MS and NS shapes stay visible on a
                                    // module for which EIPCommon.IsAH10EN returns true and are
                                    // hidden on any other module.
                                    if (EIPCommon.IsAH10EN(module.DeltaModuleId))
                                    {
                                        msLED.Visible = true;
                                        nsLED.Visible = true;
                                    }
                                    else
                                    {
                                        msLED.Visible = false;
                                        nsLED.Visible = false;
                                    }

                                    // Only the miss path dashes the line. A QIPFailed job blacks
                                    // out the LEDs but leaves the line style unchanged in this
                                    // pass.
                                    if (missCount >= 2)
                                    {
                                        if (moduleType == EIPBuilder.NetworkNode.ModuleType.CPU)
                                        {
                                            if (isConnected)
                                            {
                                                Syncfusion.Windows.Forms.Diagram.Line line = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                                                (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == EIPBuilder.NetworkNode.ModuleType.CPU) as Syncfusion.Windows.Forms.Diagram.Line;
                                                line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                            }
                                        }
                                        else
                                        {
                                            if (isConnected)
                                            {
                                                Syncfusion.Windows.Forms.Diagram.Line line = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                                                (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType &&
                                                                (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight &&
                                                                (int)c.PropertyBag[SLOT_IDX] == slotIdx) as Syncfusion.Windows.Forms.Diagram.Line;
                                                line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reflects one data-exchange result on the diagram. The matching connection line is drawn
        /// solid or dashed from isConnected, and a DataEXFailed marker is added on failure or
        /// removed on success. The match uses all six keys, so port index takes part here, unlike
        /// in UpdateLED.
        /// </summary>
        public void UpdateDataExStatus(EIPBuilder.NetworkNode.ConnectionInfo ci, bool success, bool isConnected)
        {
            bool hasConn = _connection.Exists(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                                                (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                                                (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                                                (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                                                (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
            // An unknown connection is ignored, so every lookup below can assume a matching line
            // exists in _connection.
            if (!hasConn) return;
            Syncfusion.Windows.Forms.Diagram.Line line = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                                                (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                                                (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                                                (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                                                (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                                                (int)c.PropertyBag[PORT_IDX] == ci.PortIdx) as Syncfusion.Windows.Forms.Diagram.Line;
            // Line style depends only on isConnected, not on success, so a connection can be drawn
            // solid while its data exchange is still reported as failed.
            if (!isConnected)
            {
                line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            }
            else
            {
                line.LineStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            }

            // _connStatus holds the failure markers already on the diagram, keyed the same way as
            // the lines, so at most one marker per connection is added through this path.
            hasConn = _connStatus.Exists(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                                                    (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                                                    (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                                                    (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                                                    (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                                                    (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
            if (hasConn)
            {
                Syncfusion.Windows.Forms.Diagram.Node node = _connStatus.Find(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                                                    (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                                                    (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                                                    (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                                                    (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                                                    (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
                // On success the marker is removed from the diagram first and then from the list.
                // A further failure for a connection that already has a marker changes nothing,
                // which avoids duplicate markers.
                if (success)
                {
                    DelNodeForDiagram(node);
                    _connStatus.Remove(node);
                    return;
                }
            }
            else
            {
                // With no marker yet, the connection entry is fetched again with the same six keys
                // and, on failure, passed to AddConnectionStatus_View with DataEXFailed to create
                // the marker.
                bool dataExFailed = _connection.Exists(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                                                        (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                                                        (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                                                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                                                        (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                                                        (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
                if (dataExFailed)
                {
                    Syncfusion.Windows.Forms.Diagram.Node node = _connection.Find(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                                                        (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                                                        (EIPBuilder.NetworkNode.ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                                                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                                                        (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                                                        (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
                    if (!success)
                    {
                        AddConnectionStatus_View(node, EIPBuilder.NetworkNode.ConnectionStatus.DataEXFailed);
                    }
                }
            }
        }

        //CallBacks
        public void AddNodeForDiagram(Syncfusion.Windows.Forms.Diagram.Node node)
        {
            // Adds a node to the diagram model, re-running on the UI thread with Invoke when
            // called from another thread, just like UpdateLED.
            if (diagram1.InvokeRequired)
            {
                AddNodeCallBack cb = new AddNodeCallBack(AddNodeForDiagram);
                Invoke(cb, node);
            }
            else
            {
                diagram1.Model.AppendChild(node);
            }
        }
        /// <summary>
        /// Removes a node from the diagram model on the UI thread. The selection is cleared first
        /// so the node being removed is not left in the controller's selection list.
        /// </summary>
        public void DelNodeForDiagram(Syncfusion.Windows.Forms.Diagram.Node node)
        {
            if (diagram1.InvokeRequired)
            {
                DelNodeCallBack cb = new DelNodeCallBack(DelNodeForDiagram);
                Invoke(cb, node);
            }
            else
            {
                diagram1.Controller.SelectionList.Clear();
                // The isRemove flag is raised just before the model removal and is not reset in
                // this method.
                isRemove = true;
                diagram1.Model.Nodes.Remove(node);
            }
        }

        private void OpenFastConnectDialog()
        {
            // The fast-connect form is shown modally, so this call blocks until the user closes
            // it.
            FastConnectForm fcForm = new FastConnectForm();
            fcForm.ShowDialog();
        }
        public Image CaptureDiagram()
        {
            // Returns an image of the whole diagram produced by the diagram control's export.
            return diagram1.ExportDiagramAsImage(true);
        }
        /// <summary>
        /// Selects the station with the given id on the diagram and shows its details in the bottom
        /// tab of nwForm. An id not in _stationMap does nothing at all, leaving both the selection
        /// and the tab unchanged.
        /// </summary>
        public void LocationNode(int nodeId)
        {
            if (!_stationMap.ContainsKey(nodeId)) return;
            Syncfusion.Windows.Forms.Diagram.Node node = _stationMap[nodeId];

            // The selection change is wrapped in BeginUpdate and EndUpdate so that clearing and
            // re-adding are applied as one model update.
            diagram1.Model.BeginUpdate();
            diagram1.Controller.SelectionList.Clear();
            diagram1.Controller.SelectionList.Add(node);
            diagram1.Model.EndUpdate();

            // selectStation records the chosen station node for use outside this method.
            selectStation = node;

            // The station record and its CPU module are dereferenced without null checks, so
            // nodeId must also be known to Operator whenever it is in _stationMap.
            EIPBuilder.NetworkNode.NodeInfo station = Operator.GetNode(nodeId);
            EIPBuilder.NetworkNode.ModuleInfo cpuModule = station.CpuModule;

            // In monitor mode the online tab is shown for the monitored network. When the CPU
            // module has no description file path, the tab is given nulls in place of the station,
            // module and line. Outside monitor mode the offline station info tab is shown instead.
            if (EIPBuilder.Utility.ProjectInfo.IsMonitor)
            {
                EIPBuilder.NetworkNode.LineInfo lineInfo = Operator.GetLine(monitorNetworkId);
                if (!String.IsNullOrEmpty(cpuModule.DescFilePath))
                {
                    nwForm.ShowBottomTab_EipOnline(station, cpuModule, lineInfo);
                }
                else
                {
                    nwForm.ShowBottomTab_EipOnline(null, null, null);
                }
            }
            else
            {
                nwForm.ShowBottomTab_StationInfo(station, cpuModule);
            }
        }

        /// <summary>
        /// Standard form disposal. The designer's components container is released only on an
        /// explicit Dispose, and the base form always disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
