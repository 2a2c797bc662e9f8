/*
 * Refreshes the monitoring look of the network diagram from live status data. UpdateLED walks
 * every module group in _visibleNodes, matches it to a connection line in _connection on
 * monitorNetworkId, and looks up that module's job in monitorInfo.updateList. It recolours the
 * four lamp shapes from the job's LED bytes and saves the last lamp codes and a miss counter in
 * the group's PropertyBag. Repeated misses blank the lamps and dash the line. UpdateDataExStatus
 * sets one connection line solid or dashed and adds or removes a data-exchange failure marker kept
 * in _connStatus. AddNodeForDiagram and DelNodeForDiagram move diagram edits onto the thread that
 * owns diagram1.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Diagram;

using Syncfusion.Drawing;
using EIPBuilder.NetworkNode;
using System.Security.Cryptography;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Delta;
using MergeCellTreeList;
using System.Reflection;
using System.Security.Permissions;

namespace EIPBuilder.EIP
{
    public partial class NetworkDiagram : DevExpress.XtraEditors.XtraForm, NetworkNode.INetwork_Observer
    {
        #region INetwork_Observer 成員

        /// <summary>
        /// Callable from any thread. Off the UI thread it calls itself through the synchronous
        /// Invoke and returns, so the body below only runs on the thread that owns diagram1. The
        /// result is read from the group's PropertyBag, which persists between calls: the previous
        /// lamp codes and the miss counter carry over from one poll to the next.
        /// </summary>
        public void UpdateLED()
        {
            UpdateLEDCallBack updateLEDCallBack;
            if (this.diagram1.InvokeRequired)
            {
                updateLEDCallBack = new UpdateLEDCallBack(UpdateLED);
                this.Invoke(updateLEDCallBack);
                return;
            }
            // Only direct children of each visible group are checked. A child counts as a module
            // when its Name contains "Module".
            foreach (Group tmpGroup in this._visibleNodes)
            {
                foreach (Node item in tmpGroup.Nodes)
                {
                    if (! item.Name.Contains("Module"))
                    {
                        continue;
                    }

                    #region RGB LED & EtherNet LED

                    // The module child is cast to Group and its lamps are found by the names RLED,
                    // ELED, MSLED and NSLED. The code uses these results without a null check, so
                    // every module group is expected to hold all four shapes.
                    var group = item as Group;
                    var rledNode = group.Nodes.FindNodeByName("RLED") as RoundRect;
                    var eledNode = group.Nodes.FindNodeByName("ELED") as RoundRect;
                    var msledNode = group.Nodes.FindNodeByName("MSLED") as RoundRect;
                    var nsledNode = group.Nodes.FindNodeByName("NSLED") as RoundRect;

                    // These four PropertyBag entries identify the module. The direct casts need
                    // each key to be present with exactly these types.
                    var stationId = (int)group.PropertyBag[STATION_ID];
                    var moduleType = (ModuleType)group.PropertyBag[MODULE_TYPE];
                    var slotIdx = (int)group.PropertyBag[SLOT_IDX];
                    var isRight = (bool)group.PropertyBag[IS_RIGHT_MODULE];

                    // The module object is only used later, in the offline branch, where its
                    // DeltaModuleId picks which lamps stay visible.
                    var module = this.Operator.GetModule(stationId, isRight, slotIdx, moduleType);

                    // isCpu is true when a line exists for this module on monitorNetworkId, for
                    // any module type. A CPU matches on station and type only. Other modules also
                    // match on side and slot.
                    bool isCpu = false;
                    if (moduleType == ModuleType.CPU)
                    {
                        isCpu = this._connection.Exists(c =>
                            (int)c.PropertyBag[STATION_ID] == stationId &&
                            (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                            (ModuleType)c.PropertyBag[MODULE_TYPE] == ModuleType.CPU);
                    }
                    else
                    {
                        isCpu = this._connection.Exists(
                            c => (int)c.PropertyBag[STATION_ID] == stationId &&
                            (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                            (ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType &&
                            (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight &&
                            (int)c.PropertyBag[SLOT_IDX] == slotIdx);
                    }
                    // A module with no matching line on the monitored network is skipped entirely,
                    // so its lamps keep whatever they showed before.
                    if (isCpu)
                    {
                        bool hasQIP = false;
                        JobInfo qipJob = null;
                        if (moduleType == ModuleType.CPU)
                        {
                            // Uses the same split as the line lookup: CPU jobs match on station
                            // and type, other jobs also on IsRight and SlotIdx. Find below reuses
                            // the same predicate, so qipJob is non-null exactly when hasQIP is
                            // true.
                            hasQIP = monitorInfo.updateList.Exists(j => j.NodeID == stationId && j.ModuleType == moduleType);
                        }
                        else
                        {
                            hasQIP = monitorInfo.updateList.Exists(j => j.NodeID == stationId && j.ModuleType == moduleType
                                  && j.IsRight == isRight && j.SlotIdx == slotIdx);
                        }
                        

                        if (hasQIP)
                        {
                            if (moduleType == ModuleType.CPU)
                            {
                                qipJob = monitorInfo.updateList.Find(j => j.NodeID == stationId && j.ModuleType == moduleType);
                            }
                            else
                            {
                                qipJob = monitorInfo.updateList.Find(j => j.NodeID == stationId && j.ModuleType == moduleType
                                  && j.IsRight == isRight && j.SlotIdx == slotIdx);
                            }
                             
                        }

                        // Lamps are read only from a job in QIPSuccess. Any other status leaves
                        // the colours to the miss and failure logic further down.
                        if (qipJob != null && qipJob.Status == JobStatusType.QIPSuccess)
                        {
                            // Update EIP_RGBLED
                            var rled = (short)(qipJob.QIPSWLED & 0x01);
                            var eled = (short)((qipJob.QIPSWLED >> 1) & 0x01);

                            rledNode.FillStyle.Color = rled == 1 ? Color.Lime : Color.Black;
                            eledNode.FillStyle.Color = eled == 0 ? Color.Black : Color.Red;

                            // Update EIP_EtherNet_LED
                            var eipNsMsLed = BitConverter.GetBytes(qipJob.EIPNSMSLED);
                            var lastMsCount = Convert.ToInt32(group.PropertyBag[MSLED_STATUS]); //前一次ms led燈狀態
                            // Code meanings: 0 is hidden and black, 1 is solid lime, 4 is solid
                            // red, and 5 or any unknown code is black but visible. Codes 2 and 3
                            // flip the lamp's current colour against black, but only when the
                            // previous code was different. For example, a previous 1 (lime)
                            // followed by 2 turns the lamp black. A second 2 in a row leaves it
                            // black.
                            switch (eipNsMsLed[0])
                            {
                                case 0:
                                    msledNode.FillStyle.Color = Color.Black;
                                    msledNode.Visible = false;
                                    break;
                                case 1:
                                    msledNode.FillStyle.Color = Color.Lime;
                                    msledNode.Visible = true;
                                    break;
                                case 2:
                                    if (lastMsCount != 2)
                                        msledNode.FillStyle.Color = msledNode.FillStyle.Color == Color.Lime ? Color.Black : Color.Lime;
                                    msledNode.Visible = true;
                                    break;
                                case 3:
                                    if (lastMsCount != 3)
                                        msledNode.FillStyle.Color = msledNode.FillStyle.Color == Color.Red ? Color.Black : Color.Red;
                                    msledNode.Visible = true;
                                    break;
                                case 4:
                                    msledNode.FillStyle.Color = Color.Red;
                                    msledNode.Visible = true;
                                    break;
                                case 5:
                                    msledNode.FillStyle.Color = Color.Black;
                                    msledNode.Visible = true;
                                    break;
                                default:
                                    msledNode.FillStyle.Color = Color.Black;
                                    msledNode.Visible = true;
                                    break;
                            }

                            // Same scheme as the MS lamp, applied to byte 1 and the saved NS code.
                            var lastNsCount = Convert.ToInt32(group.PropertyBag[NSLED_STATUS]); //前一次ns led燈狀態
                            switch (eipNsMsLed[1])
                            {
                                case 0:
                                    nsledNode.FillStyle.Color = Color.Black;
                                    nsledNode.Visible = false;
                                    break;
                                case 1:
                                    nsledNode.FillStyle.Color = Color.Lime;
                                    nsledNode.Visible = true;
                                    break;
                                case 2:
                                    if (lastNsCount != 2)
                                        nsledNode.FillStyle.Color = nsledNode.FillStyle.Color == Color.Lime ? Color.Black : Color.Lime;
                                    nsledNode.Visible = true;
                                    break;
                                case 3:
                                    if (lastNsCount != 3)
                                        nsledNode.FillStyle.Color = nsledNode.FillStyle.Color == Color.Red ? Color.Black : Color.Red;
                                    nsledNode.Visible = true;
                                    break;
                                case 4:
                                    nsledNode.FillStyle.Color = Color.Red;
                                    nsledNode.Visible = true;
                                    break;
                                case 5:
                                    nsledNode.FillStyle.Color = Color.Black;
                                    nsledNode.Visible = true;
                                    break;
                                default:
                                    nsledNode.FillStyle.Color = Color.Black;
                                    nsledNode.Visible = true;
                                    break;
                            }

                            // record
                            group.PropertyBag[RLED_STATUS] = rled;
                            group.PropertyBag[ELED_STATUS] = eled;
                            group.PropertyBag[MSLED_STATUS] = eipNsMsLed[0];
                            group.PropertyBag[NSLED_STATUS] = eipNsMsLed[1];
                            group.PropertyBag[MISS_COUNT] = 0;

                            // A successful read draws the module's connection line solid. It is
                            // found with the same predicates used to set isCpu, and the cast
                            // assumes it is a Line.
                            if (moduleType == ModuleType.CPU)
                            {
                                if (isCpu)
                                {
                                    var monitorSetting = this._connection.Find(
                                        c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                        (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                        (ModuleType)c.PropertyBag[MODULE_TYPE] == ModuleType.CPU) as Line;
                                    monitorSetting.LineStyle.DashStyle = DashStyle.Solid;
                                }
                            }
                            else
                            {
                                if (isCpu)
                                {
                                    var monitorSetting = this._connection.Find(
                                        c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                        (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                        (ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType &&
                                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight &&
                                        (int)c.PropertyBag[SLOT_IDX] == slotIdx) as Line;
                                    monitorSetting.LineStyle.DashStyle = DashStyle.Solid;
                                }
                            }
                        }

                        // Read after the possible reset above, so it is 0 after a success.
                        var missCount = (int)group.PropertyBag[MISS_COUNT];
                        // A miss is counted when no job exists, or when the job is in a status
                        // other than QIPFailed or QIPSuccess. The count is stored only while below
                        // 2, so the saved value stays at 0 or 1. For example, saved 1 plus a miss
                        // gives a local 2: the offline look applies on this pass, the bag keeps 1,
                        // and each further miss repeats this until a success resets it.
                        if ((!hasQIP) ||
                             (qipJob != null &&
                              qipJob.Status != JobStatusType.QIPFailed &&
                              qipJob.Status != JobStatusType.QIPSuccess)
                           )
                        {
                            missCount += 1;

                            //因為5.07版有會超過2的時候，所以當大於2時不進行加總
                            if (missCount < 2)
                                group.PropertyBag[MISS_COUNT] = missCount;
                        }
                       
                        //加入判斷當是新的AH10EN的時候發生QIPFailed設定失敗，目前還圖型LED還沒有設定，後面的LED未設定到預設狀態
                        if (missCount >= 2 || (qipJob != null && qipJob.Status == JobStatusType.QIPFailed))
                        {
                            rledNode.FillStyle.Color = Color.Black;
                            eledNode.FillStyle.Color = Color.Black;
                            msledNode.FillStyle.Color = Color.Black;
                            nsledNode.FillStyle.Color = Color.Black;

                            //在 EIP設定 AH10EN 節點狀態燈 和 網路狀態燈 在離線/斷線時 皆要顯示
                            if (EIPCommon.IsAH10EN(module.DeltaModuleId))
                            {
                                rledNode.Visible = true;
                                eledNode.Visible = true;
                                msledNode.Visible = true;
                                nsledNode.Visible = true;
                            }
                            //在 EIP設定 AHRTU 節點狀態燈 在離線/斷線時 不要顯示，但 網路狀態燈 仍要顯示
                            else if (EIPCommon.IsAHRTU(module.DeltaModuleId))
                            {
                                rledNode.Visible = false;
                                eledNode.Visible = false;
                                msledNode.Visible = true;
                                nsledNode.Visible = true;
                            }
                            else
                            {
                                rledNode.Visible = true;
                                eledNode.Visible = true;
                                msledNode.Visible = false;
                                nsledNode.Visible = false;
                            }
                            

                            // Only the miss path dashes the line. A QIPFailed job by itself blanks
                            // the lamps but leaves the line style as it was.
                            if (missCount >= 2)
                            {
                                if (moduleType == ModuleType.CPU)
                                {
                                    if (isCpu)
                                    {
                                        var monitorSetting = this._connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                            (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                            (ModuleType)c.PropertyBag[MODULE_TYPE] == ModuleType.CPU) as Line;
                                        monitorSetting.LineStyle.DashStyle = DashStyle.Dash;
                                    }
                                }
                                else
                                {
                                    if (isCpu)
                                    {
                                        var monitorSetting = this._connection.Find(c => (int)c.PropertyBag[STATION_ID] == stationId &&
                                              (int)c.PropertyBag[NETWORK_ID] == monitorNetworkId &&
                                              (ModuleType)c.PropertyBag[MODULE_TYPE] == moduleType &&
                                              (bool)c.PropertyBag[IS_RIGHT_MODULE] == isRight &&
                                              (int)c.PropertyBag[SLOT_IDX] == slotIdx) as Line;
                                        monitorSetting.LineStyle.DashStyle = DashStyle.Dash;
                                    }
                                }
                            }
                        }
                    }
                	#endregion
                    
                }
            }
        }

        #region Update Data Exchange Failed status

        /// <summary>
        /// Matches a connection on all six keys: station, line, module type, side, slot and port.
        /// It returns at once when no line matches. isConnected sets the line's dash style. success
        /// then drives the failure marker: an existing marker is removed on success, and a missing
        /// one is added on failure. An existing marker with a failure, or no marker with a success,
        /// is left unchanged. There is no InvokeRequired check in this method itself.
        /// </summary>
        public void UpdateDataExStatus(ConnectionInfo ci, bool success, bool isConnected)
        {
            bool found = false;
            found = this._connection.Exists(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                        (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                        (ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                        (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                        (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
            if (!found)
            {
                return;
            }

            // The Exists check above guarantees this Find returns a match, which is cast to Line.
            var monitorSetting = this._connection.Find(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                        (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                        (ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                        (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                        (int)c.PropertyBag[PORT_IDX] == ci.PortIdx) as Line;
            if (!isConnected)
            {
                monitorSetting.LineStyle.DashStyle = DashStyle.Dash;
            }
            else
            {
                monitorSetting.LineStyle.DashStyle = DashStyle.Solid;
            }

            // Looks for a failure marker already added for this same connection, using the same
            // six keys.
            found = this._connStatus.Exists(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                        (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                        (ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                        (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                        (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
            if (found)
            {
                var oldStatus = this._connStatus.Find(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                        (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                        (ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                        (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                        (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
                if (success)
                {
                    // The marker is taken off the diagram before it leaves _connStatus.
                    // DelNodeForDiagram moves onto the UI thread if needed.
                    DelNodeForDiagram(oldStatus);
                    this._connStatus.Remove(oldStatus);
                }
            }
            else
            {
                // Same six-key match as at the top of the method. The result is passed as the
                // connection whose failure marker is added.
                found = this._connection.Exists(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                    (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                    (ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                    (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                    (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                    (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
                if (found)
                {
                    var connectSetting = this._connection.Find(c => (int)c.PropertyBag[STATION_ID] == ci.NodeId &&
                        (int)c.PropertyBag[NETWORK_ID] == ci.LineId &&
                        (ModuleType)c.PropertyBag[MODULE_TYPE] == ci.ModuleType &&
                        (bool)c.PropertyBag[IS_RIGHT_MODULE] == ci.IsRightModule &&
                        (int)c.PropertyBag[SLOT_IDX] == ci.SlotIdx &&
                        (int)c.PropertyBag[PORT_IDX] == ci.PortIdx);
                    if (!success)
                    {
                        // Adds a DataEXFailed marker for the connection. A later call with success
                        // finds it in _connStatus and removes it.
                        AddConnectionStatus_View(connectSetting, ConnectionStatus.DataEXFailed);
                    }
                }
            }
        }

        #endregion

        #endregion
        /// <summary>
        /// Appends a node to diagram1's model on the owning thread. From another thread it calls
        /// itself through the synchronous Invoke, so the append is done before the caller
        /// continues.
        /// </summary>
        public void AddNodeForDiagram(Node node)
        {
            if (diagram1.InvokeRequired)
            {
                AddNodeCallBack addCallBack = new AddNodeCallBack(AddNodeForDiagram);
                this.Invoke(addCallBack, new object[] { node });
            }
            else
            {
                this.diagram1.Model.AppendChild(node);
            }
        }
        /// <summary>
        /// Removes a node on the owning thread, marshalling through Invoke like AddNodeForDiagram.
        /// It first empties the controller's selection list, then sets the isRemove field to true
        /// (this method never sets it back), then removes the node from the model.
        /// </summary>
        public void DelNodeForDiagram(Node node)
        {
            if (diagram1.InvokeRequired)
            {
                DelNodeCallBack delCallBack = new DelNodeCallBack(DelNodeForDiagram);
                this.Invoke(delCallBack, new object[] { node });
            }
            else
            {
                this.diagram1.Controller.SelectionList.Clear();
                isRemove = true;
                this.diagram1.Model.Nodes.Remove(node);
            }
        }
        /// <summary>
        /// Shows FastConnectForm modally, so the caller waits until the dialog is closed.
        /// </summary>
        private void OpenFastConnectDialog()
        {
            FastConnectForm fastConnectForm = new FastConnectForm();
            fastConnectForm.ShowDialog();
        }

        /// <summary>
        /// Returns diagram1 rendered as an image through the Syncfusion diagram export call.
        /// </summary>
        public Image CaptureDiagram()
        {
            return this.diagram1.ExportDiagramAsImage(true);
        }
    }
}
