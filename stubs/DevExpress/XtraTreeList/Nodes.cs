// Stand-in for DevExpress.XtraTreeList.Nodes (DevExpress WinForms), written from how the parts call it:
// a node keeps one value for each column of its TreeList, its tag, check state and child nodes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private readonly List<object> values = new List<object>();
        private CheckState checkState;
        private bool expanded;
        private bool selected;
        private bool visible = true;

        internal TreeListNode(TreeList treeList, TreeListNode parent, int id)
        {
            TreeList = treeList;
            ParentNode = parent;
            Id = id;
            Nodes = new TreeListNodes(treeList, this);
        }

        public TreeList TreeList { get; internal set; }
        public TreeListNode ParentNode { get; internal set; }
        public int Id { get; }
        public TreeListNodes Nodes { get; }
        public object Tag { get; set; }

        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        public bool HasChildren => Nodes.Count > 0;

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value)
                    return;
                expanded = value;
                TreeList?.OnNodeExpandedChanged(this);
            }
        }

        /// <summary>A node that is not visible is left out of the tree with its children.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                    return;
                visible = value;
                TreeList?.OnNodeVisibleChanged();
            }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; TreeList?.InvalidateNode(this); }
        }

        public bool Checked
        {
            get { return checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value)
                    return;
                checkState = value;
                TreeList?.InvalidateNode(this);
            }
        }

        public object this[object columnID]
        {
            get { return GetValue(columnID); }
            set { SetValue(columnID, value); }
        }

        /// <summary>The value in a column given by its TreeListColumn, absolute index or field name.</summary>
        public object GetValue(object columnID)
        {
            int index = TreeList == null ? IndexOf(columnID) : TreeList.ColumnIndexOf(columnID);
            return index >= 0 && index < values.Count ? values[index] : null;
        }

        public void SetValue(object columnID, object value)
        {
            int index = TreeList == null ? IndexOf(columnID) : TreeList.ColumnIndexOf(columnID);
            if (index < 0)
                return;
            while (values.Count <= index)
                values.Add(null);
            values[index] = value;
            TreeList?.InvalidateNode(this);
        }

        /// <summary>
        /// The text here is only the value's ToString, or an empty string for null, whereas
        /// DevExpress formats a cell's display text through the column's editor and display format,
        /// so formatted numbers, dates and lookup captions differ in this stub.
        /// </summary>
        public string GetDisplayText(object columnID)
        {
            var value = GetValue(columnID);
            return value == null ? "" : value.ToString();
        }

        internal void SetValues(object nodeData)
        {
            values.Clear();
            var array = nodeData as object[];
            if (array != null)
                values.AddRange(array);
            else if (nodeData != null)
                values.Add(nodeData);
        }

        private static int IndexOf(object columnID)
        {
            if (columnID is int)
                return (int)columnID;
            var column = columnID as TreeListColumn;
            return column == null ? -1 : column.AbsoluteIndex;
        }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> list = new List<TreeListNode>();

        internal TreeListNodes(TreeList treeList, TreeListNode parent)
        {
            TreeList = treeList;
            ParentNode = parent;
        }

        public TreeList TreeList { get; }
        public TreeListNode ParentNode { get; }
        public int Count => list.Count;
        public TreeListNode this[int index] => list[index];
        public TreeListNode FirstNode => list.Count > 0 ? list[0] : null;

        /// <summary>Adds a node holding the given column values.</summary>
        public TreeListNode Add(object nodeData)
        {
            return TreeList.AppendNode(nodeData, ParentNode);
        }

        public void Remove(TreeListNode node)
        {
            TreeList.DeleteNode(node);
        }

        public void Clear()
        {
            if (ParentNode == null)
                TreeList.ClearNodes();
            else
            {
                list.Clear();
                TreeList.OnStructureChanged();
            }
        }

        public int IndexOf(TreeListNode node)
        {
            return list.IndexOf(node);
        }

        internal void AddNode(TreeListNode node)
        {
            list.Add(node);
        }

        internal bool RemoveNode(TreeListNode node)
        {
            return list.Remove(node);
        }

        internal void ClearList()
        {
            list.Clear();
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
