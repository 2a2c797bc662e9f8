// Stand-in for DevExpress.XtraTreeList.Columns (DevExpress WinForms), written from how the parts call it:
// the columns of a TreeList, each shown as one grid column while Visible.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn
    {
        private string caption = "";
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;

        public TreeList TreeList { get; internal set; }
        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public object Tag { get; set; }
        public int MinWidth { get; set; } = 20;
        public RepositoryItem ColumnEdit { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public DevExpress.XtraGrid.ColumnSortMode SortMode { get; set; }

        public int AbsoluteIndex => TreeList == null ? -1 : TreeList.Columns.IndexOf(this);

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; TreeList?.OnColumnsChanged(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; TreeList?.OnColumnsChanged(); }
        }

        /// <summary>A visible column has a VisibleIndex of 0 or more; a hidden one has -1.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                    return;
                visible = value;
                if (visible && visibleIndex < 0)
                    visibleIndex = TreeList == null ? 0 : TreeList.Columns.Where(c => c.Visible && c != this).Select(c => c.VisibleIndex + 1).DefaultIfEmpty(0).Max();
                else if (!visible)
                    visibleIndex = -1;
                TreeList?.OnColumnsChanged();
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                // Only this column's index changes, so two visible columns can share an index or
                // leave a gap. DevExpress shifts the other visible columns so that the indexes
                // stay consecutive.
                visibleIndex = value < 0 ? -1 : value;
                visible = visibleIndex >= 0;
                TreeList?.OnColumnsChanged();
            }
        }

        public override string ToString()
        {
            return Caption;
        }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        private readonly TreeList treeList;

        internal TreeListColumnCollection(TreeList treeList)
        {
            this.treeList = treeList;
        }

        /// <summary>The column whose FieldName, else Caption, else Name is the given text.</summary>
        public TreeListColumn this[string fieldName]
        {
            get
            {
                return this.FirstOrDefault(c => c.FieldName == fieldName)
                    ?? this.FirstOrDefault(c => string.IsNullOrEmpty(c.FieldName) && c.Caption == fieldName)
                    ?? this.FirstOrDefault(c => c.Name == fieldName);
            }
        }

        public TreeListColumn Add()
        {
            var column = new TreeListColumn();
            Add(column);
            return column;
        }

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (var column in columns)
                Add(column);
        }

        /// <summary>The column with this FieldName; a column added with no FieldName answers to its Caption.</summary>
        public TreeListColumn ColumnByFieldName(string fieldName)
        {
            return this.FirstOrDefault(c => c.FieldName == fieldName)
                ?? this.FirstOrDefault(c => string.IsNullOrEmpty(c.FieldName) && c.Caption == fieldName);
        }

        protected override void InsertItem(int index, TreeListColumn item)
        {
            item.TreeList = treeList;
            base.InsertItem(index, item);
            treeList.OnColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].TreeList = null;
            base.RemoveItem(index);
            treeList.OnColumnsChanged();
        }

        protected override void ClearItems()
        {
            foreach (var column in this)
                column.TreeList = null;
            base.ClearItems();
            treeList.OnColumnsChanged();
        }
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Only DisplayText is defined here. DevExpress's ColumnSortMode also has Default, Value and
    /// Custom.
    /// </summary>
    public enum ColumnSortMode { DisplayText }
}
