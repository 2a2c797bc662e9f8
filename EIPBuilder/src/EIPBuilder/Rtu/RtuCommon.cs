using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.Rtu
{
    /// <summary>
    /// The owner of an AH RTU station: the controller port (ConnRtuPort) that exchanges data with
    /// it, which must sit on a network line that the station is on.
    /// </summary>
    public static class RtuCommon
    {
        /// <summary>
        /// The IP and port index of the owner port of the RTU station; false when it has none.
        /// </summary>
        public static bool GetCpuPortConnToRtu(int nodeId, out string ipAddr, out int port)
        {
            ipAddr = "";
            port = 0;
            NodeInfo node = ProjectInfo.GetOperator().GetNode(nodeId);
            ModuleInfo module = node == null || node.Owner == null ? null : node.Owner.GetModule();
            if (module == null || node.Owner.PortIndex >= module.PortList.Count)
            {
                return false;
            }
            ipAddr = module.PortList[node.Owner.PortIndex].GetIPAddrStr();
            port = node.Owner.PortIndex;
            return true;
        }

        /// <summary>
        /// Clears the owner of every RTU station that no longer shares a line with its owner port.
        /// </summary>
        public static void CheckAllRtuOwner()
        {
            BaseOperator op = ProjectInfo.GetOperator();
            foreach (int id in op.GetAllNodeId())
            {
                NodeInfo node = op.GetNode(id);
                if (node != null && node.Owner != null && !GetOwnerCandidates(op, node).Any(x => IsSamePort(x, node.Owner)))
                {
                    node.Owner = null;
                }
            }
        }

        /// <summary>
        /// Sets the owner of an RTU station. Without askAlways, a station that has an owner keeps
        /// it and a single candidate is taken without asking; otherwise the user picks one of the
        /// controller ports on the station's lines.
        /// </summary>
        public static void AskUserToSetOwner(IWin32Window window, NodeInfo rtuNode, bool askAlways)
        {
            if (!askAlways && rtuNode.Owner != null)
            {
                return;
            }
            List<ConnRtuPort> candidates = GetOwnerCandidates(ProjectInfo.GetOperator(), rtuNode);
            if (candidates.Count == 0)
            {
                return;
            }
            if (!askAlways && candidates.Count == 1)
            {
                rtuNode.Owner = candidates[0];
                ProjectInfo.IsOperated = true;
                return;
            }
            using (XtraForm form = new XtraForm())
            {
                ComboBoxEdit combo = new ComboBoxEdit { Location = new Point(12, 12), Width = 260 };
                combo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                combo.Properties.Items.AddRange(candidates.Select(x => x.GetOwnerName()).ToArray());
                int current = rtuNode.Owner == null ? 0 : candidates.FindIndex(x => IsSamePort(x, rtuNode.Owner));
                combo.SelectedIndex = Math.Max(current, 0);
                SimpleButton ok = new SimpleButton { Text = Resource.Resx.MultiLanguage.GetString("Common", "CONFIRM"), DialogResult = DialogResult.OK, Location = new Point(116, 44) };
                SimpleButton cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 44) };
                form.Text = rtuNode.NodeName;
                form.ClientSize = new Size(284, 78);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.Controls.AddRange(new Control[] { combo, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(window) == DialogResult.OK && combo.SelectedIndex >= 0)
                {
                    rtuNode.Owner = candidates[combo.SelectedIndex];
                    ProjectInfo.IsOperated = true;
                }
            }
        }

        /// <summary>
        /// The data exchange area of the owner module in the hardware configuration
        /// (parameters 53 to 56 of its rack and slot: input start and scope, output start and
        /// scope, each the hexadecimal first item), as decimal text. False when the project was
        /// not opened from the hardware configuration.
        /// </summary>
        public static bool GetStartAddrFromHw(ModuleInfo module, ref string inStartAddr, ref string inScope, ref string outStartAddr, ref string outScope)
        {
            if (!ProjectInfo.IsOpenFromHw || module == null)
            {
                return false;
            }
            string hwPath = ProjectInfo.IspProjectPath + "\\~" + ProjectInfo.IspProjectName + ".hw";
            if (!System.IO.File.Exists(hwPath))
            {
                hwPath = ProjectInfo.IspProjectPath + "\\" + ProjectInfo.IspProjectName + ".hw";
            }
            Delta.IO.Ini ini = new Delta.IO.Ini(hwPath);
            string section = module.Rack.ToString() + module.Slot.ToString();
            try
            {
                inStartAddr = Convert.ToUInt32(ini.ReadIni(section, "Param53", 500).Split(',')[0], 16).ToString();
                inScope = Convert.ToUInt32(ini.ReadIni(section, "Param54", 500).Split(',')[0], 16).ToString();
                outStartAddr = Convert.ToUInt32(ini.ReadIni(section, "Param55", 500).Split(',')[0], 16).ToString();
                outScope = Convert.ToUInt32(ini.ReadIni(section, "Param56", 500).Split(',')[0], 16).ToString();
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// The controller ports (CPU and module ports of other stations) on the lines that the
        /// RTU station is connected to.
        /// </summary>
        private static List<ConnRtuPort> GetOwnerCandidates(BaseOperator op, NodeInfo rtuNode)
        {
            List<ConnRtuPort> candidates = new List<ConnRtuPort>();
            foreach (ConnectionInfo rtuConn in op.GetAllConnectionFromNode(rtuNode.Id))
            {
                foreach (ConnectionInfo conn in op.GetAllConnectionFromLine(rtuConn.LineId))
                {
                    if (conn.NodeId == rtuNode.Id)
                    {
                        continue;
                    }
                    ConnRtuPort port = new ConnRtuPort
                    {
                        NodeId = conn.NodeId,
                        IsRightModule = conn.IsRightModule,
                        SlotIndex = conn.SlotIdx,
                        ModuleType = conn.ModuleType,
                        PortIndex = conn.PortIdx
                    };
                    if (port.GetModule() != null && !candidates.Any(x => IsSamePort(x, port)))
                    {
                        candidates.Add(port);
                    }
                }
            }
            return candidates;
        }

        private static bool IsSamePort(ConnRtuPort a, ConnRtuPort b)
        {
            return a.NodeId == b.NodeId && a.IsRightModule == b.IsRightModule && a.SlotIndex == b.SlotIndex
                && a.ModuleType == b.ModuleType && a.PortIndex == b.PortIndex;
        }
    }
}
