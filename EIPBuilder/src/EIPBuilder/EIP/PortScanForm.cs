/*
 * Presents a dialog where the user picks one communication port from the project's network nodes,
 * and hands the choice back to the caller. InitForm builds a tree with one parent per eligible CPU
 * and one leaf per port, and each leaf carries a PortScanData tag. The tree's check handler lets
 * only one leaf be checked at a time. On Next, the tag of the checked leaf is copied into
 * returnList and the dialog closes with DialogResult.OK, which the caller reads after the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Text;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using Infralution.Localization;
using System.Globalization;
using DevExpress.XtraTreeList.Columns;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// Tag stored on every leaf of the port tree, so a checked leaf can be turned back into the
    /// node, module and port it stands for.
    /// </summary>
    public struct PortScanData
    {

        /// <summary>
        /// Module that owns the port: either the CPU itself or one of its left or right expansion
        /// modules.
        /// </summary>
        public ModuleInfo moduleInfo;
        public int nodeId;
        /// <summary>
        /// Zero-based port number within moduleInfo, from 0 to PortNum - 1.
        /// </summary>
        public int portIdx;

    }
    public partial class PortScanForm : DevExpress.XtraEditors.XtraForm
    {
        readonly BaseOperator Operator;

        /// <summary>
        /// Filled by nextBtn_Click. Because of the single-check rule in the tree, it holds at most
        /// one entry after OK, and it is cleared before each fill.
        /// </summary>
        public List<PortScanData> returnList = new List<PortScanData>();

        public PortScanForm()
        {
            // Must run first, because InitForm fills treeList1, which is created here.
            InitializeComponent();
            // Operator has to be set before InitForm, which reads every node through it.
            Operator = ProjectInfo.GetOperator();
            InitForm();
        }

        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
            CultureInfo ci = CultureManager.ApplicationUICulture;
        }

        private void treeList1_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e)
        {
            // Parent (CPU) rows group ports and have no PortScanData tag, so they can never be
            // checked.
            if (e.Node.HasChildren)
            {
                e.CanCheck = false;
            }
            else
            {
                // Clears every check before this leaf's new state is applied, which keeps at most
                // one port selected.
                treeList1.UncheckAll();
            }
        }
        
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void nextBtn_Click(object sender, EventArgs e)
        {
            List<TreeListNode> selectNodes = treeList1.GetAllCheckedNodes();
            // With no checked port, a warning is shown and the dialog stays open without setting a
            // DialogResult.
            if(selectNodes.Count == 0)
            {
                String Mg = Resource.Resx.MultiLanguage.GetString("PortScanForm", "NO_CHECK_PORT");
                String title = Resource.Resx.MultiLanguage.GetString("Common", "WARNING");
                DevExpress.XtraEditors.XtraMessageBox.Show(Mg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                returnList.Clear();

                foreach (TreeListNode node in selectNodes)
                {
                    // The cast holds because only leaves can be checked, and InitForm tags every
                    // leaf with a PortScanData.
                    PortScanData tmp = (PortScanData)node.Tag;
                    returnList.Add(tmp);
                }
            }


            DialogResult = DialogResult.OK;
            this.Close();
        }


        private void InitForm()
        {
            // Batches the node additions, so the tree is not refreshed once per node.
            treeList1.BeginUnboundLoad();
            treeList1.Nodes.Clear();

            List<int> nodeIds = Operator.GetAllNodeId();
            foreach (int Id in nodeIds)
            {
                NodeInfo nodeInfo = Operator.GetNode(Id);
                TreeListNode parentNode = null;
                // Ports are listed only when the project was opened from hardware, and only for
                // nodes whose IsDrag is false and whose CPU is AH500 or AS300 series; otherwise
                // the tree stays empty.
                if (ProjectInfo.IsOpenFromHw)
                {
                    if (nodeInfo.IsDrag == false)
                    {
                        if (EIPCommon.IsAH500Series(nodeInfo.CpuModule.DeltaModuleId) || EIPCommon.IsAS300Series(nodeInfo.CpuModule.DeltaModuleId))
                        {
                            // One parent row per CPU, showing the CPU name in the single Name
                            // column.
                            parentNode = treeList1.AppendNode(new object[] { nodeInfo.CpuModule.Name }, null);
                            for (int i = 0; i < nodeInfo.CpuModule.PortNum; i++)
                            {
                                // CPU ports are named by index alone. For example, PortNum 2 gives
                                // "Port0" and "Port1", tagged with portIdx 0 and 1.
                                string nodeName = "Port" + i;
                                TreeListNode childNode = parentNode.Nodes.Add(new object[] { nodeName });
                                PortScanData d;
                                d.moduleInfo = nodeInfo.CpuModule;
                                d.nodeId = Id;
                                d.portIdx = i;
                                childNode.Tag = d;
                            }

                            foreach (ModuleInfo item in nodeInfo.RightModualAry)
                            {
                                // Empty slots, modules without ports and modules of type NotUse
                                // add no rows.
                                if (item != null && item.PortNum > 0 && item.Type != ModuleType.NotUse)
                                {
                                    for (int i = 0; i < item.PortNum; i++)
                                    {
                                        // Module ports are prefixed with the module name, so a
                                        // module "X" with PortNum 1 adds "X: Port0" under the same
                                        // CPU row, after the CPU's own ports.
                                        string nodeName = item.Name + ": Port" + i;
                                        TreeListNode childNode = parentNode.Nodes.Add(new object[] { nodeName });
                                        PortScanData d;
                                        d.moduleInfo = item;
                                        d.nodeId = Id;
                                        d.portIdx = i;
                                        childNode.Tag = d;
                                    }
                                }
                            }

                            // Left-side modules are listed after the right-side ones, using the
                            // same filtering and naming.
                            foreach (ModuleInfo item in nodeInfo.LeftModualAry)
                            {
                                if (item != null && item.PortNum > 0 && item.Type != ModuleType.NotUse)
                                {
                                    for (int i = 0; i < item.PortNum; i++)
                                    {
                                        string nodeName = item.Name + ": Port" + i;
                                        TreeListNode childNode = parentNode.Nodes.Add(new object[] { nodeName });
                                        PortScanData d;
                                        d.moduleInfo = item;
                                        d.nodeId = Id;
                                        d.portIdx = i;
                                        childNode.Tag = d;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            treeList1.EndUnboundLoad();
            // Expanded so every selectable port is visible without opening each CPU row.
            treeList1.ExpandAll();
        }
    }
}
