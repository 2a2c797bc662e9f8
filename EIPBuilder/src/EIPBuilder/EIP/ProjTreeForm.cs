/*
 * Shows the project as a tree. The project name is the root; one child lists each line name, and
 * each station is a further child named by its CPU module. The form registers with the operator as
 * a network observer when it is built and unregisters when it closes. Every change notice
 * schedules a full rebuild through InitForm.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 專案樹 (主視窗左側): 專案, 其網路線路與站點; 網路資料改變時重建
    /// </summary>
    public class ProjTreeForm : XtraForm, INetwork_Observer
    {
        private readonly TreeView treeView_Project = new TreeView { Dock = DockStyle.Fill };

        public ProjTreeForm(MainForm mainForm)
        {
            Text = "Project";
            Controls.Add(treeView_Project);
            ProjectInfo.GetOperator().Register(this);
            // Unregistering here means later network changes no longer call this form.
            FormClosing += (s, e) => ProjectInfo.GetOperator().UnRegister(this);
        }

        /// <summary>
        /// 依目前的網路重建專案樹
        /// </summary>
        public void InitForm()
        {
            BaseOperator op = ProjectInfo.GetOperator();
            treeView_Project.BeginUpdate();
            // Each rebuild starts from scratch, so the selection is lost and ExpandAll reopens
            // every node.
            treeView_Project.Nodes.Clear();
            TreeNode project = treeView_Project.Nodes.Add(ProjectInfo.ProjectName);
            TreeNode lines = project.Nodes.Add(Resource.Resx.MultiLanguage.GetString("NWForm", "NETWORK_VIEW"));
            foreach (int lineId in op.GetAllLineId())
                lines.Nodes.Add(op.GetLine(lineId).Name);
            foreach (int nodeId in op.GetAllNodeId())
                project.Nodes.Add(op.GetNode(nodeId).CpuModule.Name);
            treeView_Project.ExpandAll();
            treeView_Project.EndUpdate();
        }

        /// <summary>
        /// 刪除的通知在刪除之前送出, 所以回到訊息迴圈後才重建
        /// </summary>
        void INetwork_Observer.NetworkDataChanged(NwEventArgs e)
        {
            // BeginInvoke needs a window handle, so notices that arrive before the handle exists
            // are dropped.
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(InitForm));
        }
    }
}
