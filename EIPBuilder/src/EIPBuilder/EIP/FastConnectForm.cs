/*
 * Dialog that attaches several stations to one network line at once. The combo box lists a new
 * network entry at index 0, followed by the names of existing lines, and choosing an entry
 * rebuilds the station list. A station already connected to the chosen existing line is drawn
 * gray, with a disabled check box, and cannot be checked. Two check boxes select all or invert the
 * selection among the editable stations. On confirm, each checked station gets one connection from
 * its first free port, either to the chosen line or to a single line created for the batch.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Resource.Resx;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.EIP
{
    public partial class FastConnectForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Project model obtained once in the constructor; every read, and every added line or
        /// connection, goes through it.
        /// </summary>
        private BaseOperator Operator;

        public FastConnectForm()
        {
            InitializeComponent();
            Operator = Utility.ProjectInfo.GetOperator();
            // InitForm must run after Operator is set, because filling the combo and the list both
            // query it. Setting SelectedIndex there may already raise
            // netCombo_SelectedIndexChanged and rebuild the list before InitForm's own
            // RefreshStationList call.
            InitForm();
        }

        private void stationList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            try
            {
                // Every node gets a FastConnectTagData tag in RefreshStationList, so the cast
                // holds for listed nodes. Any exception while drawing is shown in a message box
                // rather than escaping the paint event.
                FastConnectTagData ta = (FastConnectTagData)((DevExpress.XtraTreeList.CustomDrawNodeEventArgs)e).Node.Tag;
                // Read-only stations, which are already on the chosen line, are drawn in gray
                // text.
                if (ta.isReadOnly)
                {
                    ((DevExpress.XtraTreeList.CustomDrawEventArgs)e).Appearance.ForeColor = System.Drawing.Color.Gray;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        private void stationList_CustomDrawNodeCheckBox(object sender, DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventArgs e)
        {
            try
            {
                FastConnectTagData ta = (FastConnectTagData)((DevExpress.XtraTreeList.CustomDrawNodeEventArgs)e).Node.Tag;
                // Drawing the box as disabled is only visual; BeforeCheckNode is what blocks the
                // click.
                if (ta.isReadOnly)
                {
                    ((DevExpress.XtraTreeList.CustomDrawEventArgs)e).ObjectArgs.State = DevExpress.Utils.Drawing.ObjectState.Disabled;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        private void stationList_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e)
        {
            try
            {
                FastConnectTagData ta = (FastConnectTagData)((DevExpress.XtraTreeList.NodeEventArgs)e).Node.Tag;
                if (ta.isReadOnly)
                {
                    // Cancels the check before it happens, so the user can never check a read-only
                    // station.
                    e.CanCheck = false;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        private void netCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilding recreates every node, so checks made before switching networks are lost
            // and the read-only flags are recomputed for the new choice.
            RefreshStationList();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            foreach (TreeListNode node in stationList.Nodes)
            {
                FastConnectTagData ta = (FastConnectTagData)node.Tag;
                if (!ta.isReadOnly)
                {
                    // Copies the select-all state to each editable station; read-only stations are
                    // left as they are.
                    node.Checked = checkBox1.Checked;
                }
            }
        }

        private void checkBox2_Click(object sender, EventArgs e)
        {
            foreach (TreeListNode node in stationList.Nodes)
            {
                FastConnectTagData ta = (FastConnectTagData)node.Tag;
                if (!ta.isReadOnly)
                {
                    // Flips each editable station's check, so the checked and unchecked stations
                    // trade places.
                    node.Checked = !node.Checked;
                }
            }
            // Resetting the box leaves it unchecked after every click, so it acts as an action
            // button rather than holding a state; setting Checked in code does not raise Click
            // again.
            checkBox2.Checked = false;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void sureBtn_Click(object sender, EventArgs e)
        {
            // isAddNetwork makes the new line be created once, on the first free port found, so
            // every station in one confirm shares that line. No line is created if no checked
            // station has a free port.
            bool isAddNetwork = false;
            int lineId = -1;
            foreach (TreeListNode nodeItem in stationList.Nodes)
            {
                bool isAdded = false;
                if (nodeItem.Checked)
                {
                    FastConnectTagData ta = (FastConnectTagData)nodeItem.Tag;
                    NodeInfo node = Operator.GetNode(ta.nodeId);
                    // For an existing network, the line is looked up by the combo text for each
                    // checked station, and lineId then holds that line's Id.
                    if (netCombo.SelectedIndex != 0)
                    {
                        LineInfo line = Operator.GetLineByName(netCombo.Text);
                        lineId = line.Id;
                    }
                    // 和CPU连线
                    foreach (PortInfo portItem in node.CpuModule.PortList)
                    {
                        ConnectionInfo connectItem = Operator.GetConnection(portItem);
                        // A port is free when its connection record has LineId -1. A port without a
                        // record cannot take a line, since AddConnection wires the record.
                        if (connectItem != null && connectItem.LineId == -1)
                        {
                            // Index 0 is the new network entry; the id returned by AddLine stays
                            // in lineId for every later station.
                            if (netCombo.SelectedIndex == 0 && !isAddNetwork)
                            {
                                lineId = Operator.AddLine(); 
                                isAddNetwork = true;
                            }
                            // CPU ports are connected with the right-module flag false and slot
                            // -1, while the module ports below pass the flag and slot stored in
                            // their own connection record.
                            Operator.AddConnection(lineId, connectItem.NodeId,
                                                        connectItem.ModuleType,
                                                        connectItem.PortIdx,
                                                        false,
                                                        -1);
                            isAdded = true;
                            // One connection per station: the first free port wins and the search
                            // stops.
                            break;
                        }
                    }
                    // 和右方模块连线
                    if (!isAdded)
                    {
                        // Ports are tried in this order: CPU, then right-side modules, then
                        // left-side modules. Modules whose Type is MT_NO are skipped.
                        foreach (ModuleInfo moduleItem in node.RightModualAry)
                        {
                            if (moduleItem.Type != ModuleType.MT_NO)
                            {
                                foreach (PortInfo portItem in moduleItem.PortList)
                                {
                                    ConnectionInfo connectItem = Operator.GetConnection(portItem);
                                    if (connectItem != null && connectItem.LineId == -1)
                                    {
                                        if (netCombo.SelectedIndex == 0 && !isAddNetwork)
                                        {
                                            lineId = Operator.AddLine();
                                            isAddNetwork = true;
                                        }
                                        Operator.AddConnection(lineId, connectItem.NodeId,
                                                                    connectItem.ModuleType,
                                                                    connectItem.PortIdx,
                                                                    connectItem.IsRightModule,
                                                                    connectItem.SlotIdx);
                                        isAdded = true;
                                        break;
                                    }
                                }
                                // Leaves the module loop once a port was connected, since the
                                // break above only exits the port loop.
                                if (isAdded)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // 和左方模块连线
                    if (!isAdded)
                    {
                        foreach (ModuleInfo moduleItem in node.LeftModualAry)
                        {
                            if (moduleItem.Type != ModuleType.MT_NO)
                            {
                                foreach (PortInfo portItem in moduleItem.PortList)
                                {
                                    ConnectionInfo connectItem = Operator.GetConnection(portItem);
                                    if (connectItem != null && connectItem.LineId == -1)
                                    {
                                        if (netCombo.SelectedIndex == 0 && !isAddNetwork)
                                        {
                                            lineId = Operator.AddLine();
                                            isAddNetwork = true;
                                        }
                                        Operator.AddConnection(lineId, connectItem.NodeId,
                                                                    connectItem.ModuleType,
                                                                    connectItem.PortIdx,
                                                                    connectItem.IsRightModule,
                                                                    connectItem.SlotIdx);
                                        isAdded = true;
                                        break;
                                    }
                                }
                                if (isAdded)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // The dialog closes whether or not any station was connected; stations with no free
            // port are passed over silently.
            this.Close();
        }

        private void InitForm()
        {
            // The localized new network text is item 0, and sureBtn_Click and RefreshStationList
            // treat index 0 as a request for a new line. Existing line names follow in
            // GetAllLineId order.
            string newNetTxt = MultiLanguage.GetString(this.Name, "NEW_NETWORK");
            netCombo.Properties.Items.Add(newNetTxt);
            foreach (int id in Operator.GetAllLineId())
            {
                LineInfo line = Operator.GetLine(id);
                netCombo.Properties.Items.Add(line.Name);
            }
            netCombo.SelectedIndex = 0;
            stationList.OptionsView.ShowCheckBoxes = true;
            RefreshStationList();
        }

        private void RefreshStationList()
        {
            // BeginUnboundLoad and EndUnboundLoad batch the node additions so the tree updates
            // once.
            this.stationList.BeginUnboundLoad();
            this.stationList.Nodes.Clear();
            foreach (int id in Operator.GetAllNodeId())
            {
                NodeInfo node = Operator.GetNode(id);
                LineInfo line = null;
                FastConnectTagData ta = new FastConnectTagData();
                ta.nodeId = id;
                ta.isReadOnly = false;
                string info = null;
                // With the new network entry selected, line stays null and every station is
                // editable, since a line not yet created has no connections.
                if (netCombo.SelectedIndex != 0)
                {
                    line = Operator.GetLineByName(netCombo.Text);
                }
                if (line != null)
                {
                    // Only a station already connected to the chosen line is marked CONNECTED and
                    // made read-only; a station connected only to other lines stays selectable.
                    if (Operator.IsExistsNodeConnectLine(id, line.Id))
                    {
                        info = MultiLanguage.GetString(this.Name, "CONNECTED");
                        ta.isReadOnly = true;
                    }
                }
                // Values fill the Station Name and Comment columns in that order; the comment is
                // null unless the station is connected.
                TreeListNode newNode = this.stationList.Nodes.Add(new object[] { node.CpuModule.Name, info });
                newNode.Tag = ta;
            }
            this.stationList.EndUnboundLoad();
            this.stationList.ExpandAll();
        }
    }
}
