using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 專案樹 (主視窗左側): 專案, 其網路線路與站點
    /// </summary>
    public class ProjTreeForm : XtraForm
    {
        private readonly MainForm mainForm;
        private readonly TreeView treeView_Project = new TreeView { Dock = DockStyle.Fill };

        public ProjTreeForm(MainForm mainForm)
        {
            this.mainForm = mainForm;
            Text = "Project";
            Controls.Add(treeView_Project);
        }

        public TreeView GetProjectTree()
        {
            return treeView_Project;
        }

        /// <summary>
        /// 依目前的網路重建專案樹
        /// </summary>
        public void InitForm()
        {
            BaseOperator op = ProjectInfo.GetOperator();
            treeView_Project.BeginUpdate();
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
    }
}
