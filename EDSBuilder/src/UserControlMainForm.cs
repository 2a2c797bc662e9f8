using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace EDS_Builder
{
    /// <summary>
    /// The main view of the EDS Builder: the file and edit bar, the section tree on the left and
    /// the key and value tree on the right. MainForm handles all of their events.
    /// </summary>
    public partial class UserControlMainForm : UserControl
    {
        public UserControlMainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text a left node shows: a section name for a root node, a key name for a child.
        /// </summary>
        public string GetLeftTreeNodeText(TreeListNode node)
        {
            return node.GetDisplayText(this.treeListColumn);
        }

        /// <summary>
        /// Focuses the section node of this name; nothing changes when there is none.
        /// </summary>
        public void FocuseLeftTreeNode(string sectionName)
        {
            TreeListNode node = this.treeList_Left.Nodes.FirstOrDefault(x => GetLeftTreeNodeText(x) == sectionName);
            if (node != null)
                this.treeList_Left.FocusedNode = node;
        }

        public void ClearAllTreeList()
        {
            this.treeList_Left.Nodes.Clear();
            this.treeList_Right.Nodes.Clear();
        }
    }
}
