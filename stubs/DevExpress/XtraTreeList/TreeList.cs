// Stand-in for DevExpress.XtraTreeList.TreeList (DevExpress WinForms), written from how the parts call it.
// A tree of nodes with one cell for each visible column, shown in a virtual-mode DataGridView: the first
// column indents each node by its level and shows the expand button and check box. The shown columns share
// the grid's width in proportion to their widths, as TreeList.OptionsView.AutoWidth (true unless set) has
// them; the parts never set it. Cells are edited in
// place by the editor that the column's or the CustomNodeCellEdit handler's repository item makes. It
// keeps the focused node and column, check states, and raises the events that the callers handle.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public class TreeList : Control, ISupportInitialize, ISearchControlClient
    {
        private const int Indent = 16;
        private const int CheckSize = 13;

        private readonly Grid grid = new Grid();
        private readonly List<TreeListNode> visibleNodes = new List<TreeListNode>();
        private readonly List<TreeListColumn> shownColumns = new List<TreeListColumn>();
        private readonly RepositoryItemTextEdit defaultEdit = new RepositoryItemTextEdit();
        private int nextId;
        private int updateLock;
        private bool rowsDirty = true;
        private bool columnsDirty = true;
        private bool rebuildPosted;
        private bool syncingFocus;
        private bool fitting;
        private string findText = "";
        private TreeListNode focusedNode;
        private TreeListColumn focusedColumn;
        private TreeListNode editNode;
        private TreeListColumn editColumn;
        private ToolTipController toolTipController;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes(this, null);
            Painter = new TreeListPainter(this);
            ViewInfo = new TreeListViewInfo(this);

            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToOrderColumns = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.RowHeadersWidth = 20;
            grid.BackgroundColor = SystemColors.Window;
            grid.BorderStyle = BorderStyle.None;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.RowTemplate.Height = 20;
            grid.CellValueNeeded += (s, e) => e.Value = CellText(e.RowIndex, e.ColumnIndex);
            grid.CellPainting += Grid_CellPainting;
            grid.CurrentCellChanged += (s, e) => SyncFocusFromGrid();
            grid.MouseDown += Grid_MouseDown;
            grid.MouseUp += (s, e) => Raise(() => OnMouseUp(e));
            grid.MouseMove += Grid_MouseMove;
            grid.MouseClick += (s, e) => Raise(() => OnMouseClick(e));
            grid.MouseDoubleClick += (s, e) => Raise(() => OnMouseDoubleClick(e));
            grid.Click += (s, e) => Raise(() => OnClick(e));
            grid.DoubleClick += Grid_DoubleClick;
            grid.KeyDown += Grid_KeyDown;
            grid.KeyUp += (s, e) => OnKeyUp(e);
            grid.KeyPress += (s, e) => OnKeyPress(e);
            grid.Scroll += (s, e) => CloseEditor(true);
            grid.ColumnWidthChanged += (s, e) =>
            {
                if (!columnsDirty && !fitting && e.Column.Index < shownColumns.Count)
                    shownColumns[e.Column.Index].Width = e.Column.Width;
            };
            grid.SizeChanged += (s, e) => FitColumns();
            foreach (var bar in grid.Controls.OfType<VScrollBar>())
                bar.VisibleChanged += (s, e) => FitColumns();
            Controls.Add(grid);
            Size = new Size(200, 150);
        }

        #region properties

        public TreeListColumnCollection Columns { get; }
        public TreeListNodes Nodes { get; }
        public TreeListPainter Painter { get; }
        public TreeListViewInfo ViewInfo { get; }
        public TreeListNodesIterator NodesIterator { get; } = new TreeListNodesIterator();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public PersistentRepository ExternalRepository { get; set; }
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public TreeListAppearanceCollection AppearancePrint { get; } = new TreeListAppearanceCollection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsClipboard OptionsClipboard { get; } = new TreeListOptionsClipboard();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsPrint OptionsPrint { get; } = new TreeListOptionsPrint();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public Rectangle CustomizationFormBounds { get; set; }

        /// <summary>The editor open in a cell, or null.</summary>
        public BaseEdit ActiveEditor { get; private set; }

        public bool HasFocus => ContainsFocus;

        public int IndicatorWidth
        {
            get { return grid.RowHeadersWidth; }
            set { grid.RowHeadersWidth = Math.Max(4, value); }
        }

        public ToolTipController ToolTipController
        {
            get { return toolTipController; }
            set { toolTipController = value; }
        }

        public int AllNodesCount => GetNodeList().Count;

        public TreeListNode FocusedNode
        {
            get { return focusedNode; }
            set
            {
                if (value != null && value.TreeList != this)
                    return;
                for (var parent = value?.ParentNode; parent != null; parent = parent.ParentNode)
                    parent.Expanded = true;
                SetFocus(value, focusedColumn);
                ShowFocusInGrid();
            }
        }

        public TreeListColumn FocusedColumn
        {
            get { return focusedColumn; }
            set
            {
                SetFocus(focusedNode, value);
                ShowFocusInGrid();
            }
        }

        #endregion

        #region events

        public event NodeEventHandler AfterCheckNode;
        public event CheckNodeEventHandler BeforeCheckNode;
        public event NodeEventHandler AfterCollapse;
        public event NodeEventHandler AfterExpand;
        public event NodeEventHandler AfterFocusNode;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CustomDrawColumnHeaderEventHandler CustomDrawColumnHeader;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event CustomDrawNodeCheckBoxEventHandler CustomDrawNodeCheckBox;
        public event CustomDrawNodeIndicatorEventHandler CustomDrawNodeIndicator;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;

        #endregion

        #region nodes

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            var node = new TreeListNode(this, parentNode, nextId++);
            node.SetValues(nodeData);
            (parentNode == null ? Nodes : parentNode.Nodes).AddNode(node);
            OnStructureChanged();
            // The first node of an empty tree takes the focus (FocusedNodeChanged only: AfterFocusNode
            // follows a focus that the user or the code moves).
            if (focusedNode == null && parentNode == null && Nodes.Count == 1)
                SetFocus(node, focusedColumn ?? Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault(), false);
            return node;
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            var node = AppendNode(nodeData, parentNode);
            node.Tag = tag;
            return node;
        }

        public void DeleteNode(TreeListNode node)
        {
            if (node == null || node.TreeList != this)
                return;
            var siblings = node.ParentNode == null ? Nodes : node.ParentNode.Nodes;
            int index = siblings.IndexOf(node);
            siblings.RemoveNode(node);
            node.TreeList = null;
            // The focus moves from a deleted node to its next sibling, else the one before, else its parent.
            if (focusedNode != null && (focusedNode == node || IsDescendant(focusedNode, node)))
                SetFocus(index < siblings.Count ? siblings[index] : index > 0 ? siblings[index - 1] : node.ParentNode, focusedColumn);
            OnStructureChanged();
        }

        public void ClearNodes()
        {
            CloseEditor(false);
            Nodes.ClearList();
            nextId = 0;
            SetFocus(null, focusedColumn);
            OnStructureChanged();
        }

        public TreeListNode FindNodeByID(int id)
        {
            return GetNodeList().FirstOrDefault(n => n.Id == id);
        }

        /// <summary>All nodes, parents before their children.</summary>
        public List<TreeListNode> GetNodeList()
        {
            var list = new List<TreeListNode>();
            NodesIterator.DoLocalOperation(list.Add, Nodes);
            return list;
        }

        public List<TreeListNode> GetAllCheckedNodes()
        {
            return GetNodeList().Where(n => n.Checked).ToList();
        }

        public int GetVisibleIndexByNode(TreeListNode node)
        {
            EnsureRows();
            return visibleNodes.IndexOf(node);
        }

        public void CheckAll()
        {
            foreach (var node in GetNodeList())
                node.Checked = true;
        }

        public void UncheckAll()
        {
            foreach (var node in GetNodeList())
                node.Checked = false;
        }

        public void ExpandAll()
        {
            BeginUpdate();
            foreach (var node in GetNodeList())
                node.Expanded = true;
            EndUpdate();
        }

        private static bool IsDescendant(TreeListNode node, TreeListNode ancestor)
        {
            for (var parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                if (parent == ancestor)
                    return true;
            return false;
        }

        #endregion

        #region update locks

        public void BeginUpdate() { updateLock++; }
        public void EndUpdate() { EndLock(); }
        public void BeginUnboundLoad() { updateLock++; }
        public void EndUnboundLoad() { EndLock(); }
        public void BeginDelete() { updateLock++; }
        public void BeginInit() { updateLock++; }
        public void EndInit() { EndLock(); }

        private void EndLock()
        {
            if (updateLock > 0)
                updateLock--;
            if (updateLock == 0)
                Rebuild();
        }

        #endregion

        #region editing

        public void ShowEditor()
        {
            if (focusedNode == null || focusedColumn == null || !CanEdit(focusedColumn))
                return;
            var item = GetColumnEdit(focusedNode, focusedColumn);
            if (item is RepositoryItemPictureEdit)
                return;
            var cancel = new CancelEventArgs();
            ShowingEditor?.Invoke(this, cancel);
            if (cancel.Cancel)
                return;
            CloseEditor(true);
            int row = visibleNodes.IndexOf(focusedNode);
            int col = shownColumns.IndexOf(focusedColumn);
            if (row < 0 || col < 0)
                return;
            var bounds = grid.GetCellDisplayRectangle(col, row, false);
            if (col == 0)
            {
                int offset = ContentOffset(focusedNode);
                bounds = new Rectangle(bounds.X + offset, bounds.Y, Math.Max(20, bounds.Width - offset), bounds.Height);
            }
            var editor = item.CreateEditor();
            editNode = focusedNode;
            editColumn = focusedColumn;
            editor.LoadValue(focusedNode.GetValue(focusedColumn));
            editor.Bounds = bounds;
            editor.KeyDown += Editor_KeyDown;
            editor.Leave += (s, e) => BeginInvoke(new Action(() => { if (ActiveEditor == s) CloseEditor(true); }));
            ActiveEditor = editor;
            grid.Controls.Add(editor);
            editor.Focus();
            ShownEditor?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Writes the open editor's value to its cell.</summary>
        public void PostEditor()
        {
            if (ActiveEditor == null || editNode == null || editColumn == null)
                return;
            var value = ActiveEditor.EditValue;
            if (Equals(editNode.GetValue(editColumn), value))
                return;
            editNode.SetValue(editColumn, value);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(editColumn, editNode, value));
        }

        public void EndCurrentEdit()
        {
            CloseEditor(true);
        }

        public void CancelCurrentEdit()
        {
            CloseEditor(false);
        }

        public void CloseEditor()
        {
            CloseEditor(true);
        }

        private void CloseEditor(bool post)
        {
            var editor = ActiveEditor;
            if (editor == null)
                return;
            if (post)
                PostEditor();
            ActiveEditor = null;
            editNode = null;
            editColumn = null;
            grid.Controls.Remove(editor);
            editor.Dispose();
            if (ContainsFocus || grid.Focused)
                grid.Focus();
            grid.Invalidate();
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                CloseEditor(true);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                CloseEditor(false);
                e.Handled = true;
            }
        }

        private bool CanEdit(TreeListColumn column)
        {
            return OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly;
        }

        private RepositoryItem GetColumnEdit(TreeListNode node, TreeListColumn column)
        {
            var e = new GetCustomNodeCellEditEventArgs(column, node, column.ColumnEdit);
            CustomNodeCellEdit?.Invoke(this, e);
            return e.RepositoryItem ?? defaultEdit;
        }

        /// <summary>A click on a check box cell turns its value over, as the in-place check editor does.</summary>
        private void ToggleCheckCell(TreeListNode node, TreeListColumn column, RepositoryItemCheckEdit item)
        {
            var cancel = new CancelEventArgs();
            ShowingEditor?.Invoke(this, cancel);
            if (cancel.Cancel)
                return;
            var state = item.GetCheckState(node.GetValue(column));
            var value = state == CheckState.Checked ? item.ValueUnchecked : item.ValueChecked;
            node.SetValue(column, value);
            using (var editor = item.CreateEditor())
            {
                editor.LoadValue(value);
                item.RaiseCheckedChanged(editor);
            }
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(column, node, value));
        }

        #endregion

        #region find filter

        /// <summary>Shows only the nodes whose cells contain the text, with their parents.</summary>
        public void ApplyFindFilter(string text)
        {
            findText = text ?? "";
            OnStructureChanged();
        }

        private bool MatchesFind(TreeListNode node)
        {
            if (findText.Length == 0)
                return true;
            // The find text is matched against the plain ToString text from GetDisplayText in this
            // stub, not against the editor-formatted text that DevExpress searches, so a formatted
            // value can match in one and not the other.
            return shownColumns.Any(c => node.GetDisplayText(c).IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                || node.Nodes.Any(MatchesFind);
        }

        #endregion

        #region layout of rows and columns

        internal void OnStructureChanged()
        {
            rowsDirty = true;
            PostRebuild();
        }

        internal void OnColumnsChanged()
        {
            columnsDirty = true;
            rowsDirty = true;
            PostRebuild();
        }

        internal void OnNodeVisibleChanged()
        {
            OnStructureChanged();
        }

        internal void OnNodeExpandedChanged(TreeListNode node)
        {
            if (node.Expanded)
                AfterExpand?.Invoke(this, new NodeEventArgs(node));
            else
                AfterCollapse?.Invoke(this, new NodeEventArgs(node));
            OnStructureChanged();
        }

        internal void InvalidateNode(TreeListNode node)
        {
            if (rowsDirty)
                return;
            int row = visibleNodes.IndexOf(node);
            if (row >= 0 && row < grid.RowCount)
                grid.InvalidateRow(row);
        }

        public void InvalidateColumnHeader(TreeListColumn column)
        {
            int col = shownColumns.IndexOf(column);
            if (col >= 0)
                grid.InvalidateCell(col, -1);
        }

        internal int ColumnIndexOf(object columnID)
        {
            if (columnID is int)
                return (int)columnID;
            var column = columnID as TreeListColumn;
            if (column != null)
                return Columns.IndexOf(column);
            var name = columnID as string;
            return name == null ? -1 : Columns.IndexOf(Columns[name]);
        }

        internal Rectangle GetHeaderBounds(TreeListColumn column)
        {
            EnsureRows();
            int col = shownColumns.IndexOf(column);
            return col < 0 ? Rectangle.Empty : grid.GetCellDisplayRectangle(col, -1, false);
        }

        private void PostRebuild()
        {
            if (updateLock > 0 || rebuildPosted)
                return;
            if (!IsHandleCreated)
                return;
            rebuildPosted = true;
            BeginInvoke(new Action(() =>
            {
                rebuildPosted = false;
                if (updateLock == 0)
                    Rebuild();
            }));
        }

        private void EnsureRows()
        {
            if (rowsDirty || columnsDirty)
                Rebuild();
        }

        private void Rebuild()
        {
            CloseEditor(true);
            if (columnsDirty)
            {
                columnsDirty = false;
                shownColumns.Clear();
                shownColumns.AddRange(Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex));
                grid.RowCount = 0;
                grid.Columns.Clear();
                foreach (var column in shownColumns)
                {
                    var gridColumn = new DataGridViewTextBoxColumn
                    {
                        HeaderText = column.Caption,
                        Width = Math.Max(column.MinWidth, column.Width),
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                    };
                    if (column.AppearanceHeader.TextOptions.HAlignment == HorzAlignment.Center)
                        gridColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    grid.Columns.Add(gridColumn);
                }
            }
            rowsDirty = false;
            visibleNodes.Clear();
            AddVisible(Nodes);
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            syncingFocus = true;
            try
            {
                grid.RowCount = visibleNodes.Count;
            }
            finally
            {
                syncingFocus = false;
            }
            // A focused node hidden under a collapsed parent passes the focus to that parent.
            if (focusedNode != null && !visibleNodes.Contains(focusedNode))
            {
                var shown = focusedNode.TreeList == this ? focusedNode.ParentNode : null;
                while (shown != null && !visibleNodes.Contains(shown))
                    shown = shown.ParentNode;
                SetFocus(shown, focusedColumn);
            }
            FitColumns();
            ShowFocusInGrid();
            grid.Invalidate();
        }

        /// <summary>Gives the shown columns the grid's width beside the indicator and the vertical scroll bar, in proportion to their widths.</summary>
        private void FitColumns()
        {
            var bar = grid.Controls.OfType<VScrollBar>().FirstOrDefault(b => b.Visible);
            int room = grid.ClientSize.Width - (grid.RowHeadersVisible ? grid.RowHeadersWidth : 0) - (bar == null ? 0 : bar.Width);
            int total = shownColumns.Sum(c => c.Width);
            if (columnsDirty || total <= 0 || grid.Columns.Count != shownColumns.Count)
                return;
            fitting = true;
            for (int i = 0, sum = 0, left = 0; i < shownColumns.Count; i++)
            {
                sum += shownColumns[i].Width;
                grid.Columns[i].Width = Math.Max(shownColumns[i].MinWidth, room * sum / total - left);
                left = room * sum / total;
            }
            fitting = false;
        }

        private void AddVisible(TreeListNodes nodes)
        {
            foreach (var node in nodes)
            {
                if (!node.Visible || !MatchesFind(node))
                    continue;
                visibleNodes.Add(node);
                if (node.Expanded || findText.Length > 0)
                    AddVisible(node.Nodes);
            }
        }

        public void BestFitColumns()
        {
            EnsureRows();
            fitting = true;
            grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            fitting = false;
            for (int i = 0; i < shownColumns.Count; i++)
            {
                int extra = i == 0 ? visibleNodes.Select(ContentOffset).DefaultIfEmpty(0).Max() : 0;
                shownColumns[i].Width = grid.Columns[i].Width + extra + 4;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (updateLock == 0)
                Rebuild();
        }

        #endregion

        #region focus

        private void SetFocus(TreeListNode node, TreeListColumn column, bool afterFocus = true)
        {
            var oldNode = focusedNode;
            focusedColumn = column;
            if (oldNode == node)
                return;
            CloseEditor(true);
            focusedNode = node;
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(node));
            if (node != null && afterFocus)
                AfterFocusNode?.Invoke(this, new NodeEventArgs(node));
        }

        private void ShowFocusInGrid()
        {
            if (rowsDirty || columnsDirty || syncingFocus)
                return;
            int row = focusedNode == null ? -1 : visibleNodes.IndexOf(focusedNode);
            int col = focusedColumn == null ? 0 : Math.Max(0, shownColumns.IndexOf(focusedColumn));
            syncingFocus = true;
            try
            {
                if (row < 0 || col >= grid.ColumnCount)
                    grid.ClearSelection();
                else if (grid.CurrentCell == null || grid.CurrentCell.RowIndex != row || grid.CurrentCell.ColumnIndex != col)
                    grid.CurrentCell = grid.Rows[row].Cells[col];
            }
            catch (InvalidOperationException)
            {
            }
            finally
            {
                syncingFocus = false;
            }
        }

        /// <summary>The user moved the grid's current cell; a move the grid makes by itself is undone.</summary>
        private void SyncFocusFromGrid()
        {
            if (syncingFocus || rowsDirty)
                return;
            if (!grid.Focused)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action(ShowFocusInGrid));
                return;
            }
            var cell = grid.CurrentCell;
            if (cell == null || cell.RowIndex >= visibleNodes.Count || cell.ColumnIndex >= shownColumns.Count)
                return;
            SetFocus(visibleNodes[cell.RowIndex], shownColumns[cell.ColumnIndex]);
        }

        #endregion

        #region hit test and mouse

        public TreeListHitInfo CalcHitInfo(Point point)
        {
            EnsureRows();
            var info = new TreeListHitInfo();
            var hit = grid.HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
            {
                info.HitInfoType = HitInfoType.Column;
                info.Column = hit.ColumnIndex >= 0 && hit.ColumnIndex < shownColumns.Count ? shownColumns[hit.ColumnIndex] : null;
            }
            else if (hit.Type == DataGridViewHitTestType.RowHeader)
            {
                info.HitInfoType = HitInfoType.RowIndicator;
                info.Node = hit.RowIndex < visibleNodes.Count ? visibleNodes[hit.RowIndex] : null;
            }
            else if (hit.Type == DataGridViewHitTestType.Cell && hit.RowIndex < visibleNodes.Count && hit.ColumnIndex < shownColumns.Count)
            {
                var node = visibleNodes[hit.RowIndex];
                info.Node = node;
                info.Column = shownColumns[hit.ColumnIndex];
                info.HitInfoType = HitInfoType.Cell;
                if (hit.ColumnIndex == 0)
                {
                    var bounds = grid.GetCellDisplayRectangle(0, hit.RowIndex, false);
                    int x = point.X - bounds.X - LevelOffset(node);
                    if (x < 0)
                        info.HitInfoType = HitInfoType.Empty;
                    else if (ShowsButton(node) && x < Indent)
                        info.HitInfoType = HitInfoType.Button;
                    else if (OptionsView.ShowCheckBoxes && x >= ButtonWidth(node) && x < ButtonWidth(node) + CheckSize + 4)
                        info.HitInfoType = HitInfoType.NodeCheckBox;
                }
            }
            else
                info.HitInfoType = HitInfoType.Empty;
            return info;
        }

        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            var focusedBefore = focusedNode;
            var columnBefore = focusedColumn;
            var hit = CalcHitInfo(e.Location);
            // The list takes the input focus before its node events run (HasFocus in their handlers).
            grid.Focus();
            if (hit.Node != null)
            {
                SetFocus(hit.Node, hit.Column ?? focusedColumn);
                ShowFocusInGrid();
            }
            if (!Raise(() => OnMouseDown(e)) || e.Button != MouseButtons.Left || hit.Node == null)
                return;
            if (hit.HitInfoType == HitInfoType.Button)
                hit.Node.Expanded = !hit.Node.Expanded;
            else if (hit.HitInfoType == HitInfoType.NodeCheckBox)
                ToggleNodeCheck(hit.Node);
            else if (hit.HitInfoType == HitInfoType.Cell && CanEdit(hit.Column))
            {
                var item = GetColumnEdit(hit.Node, hit.Column) as RepositoryItemCheckEdit;
                // A check box cell turns over only on its box; a click on its caption only focuses the row.
                if (item != null)
                {
                    if (OnCheckBox(e.Location, hit.Node, hit.Column, item))
                        ToggleCheckCell(hit.Node, hit.Column, item);
                }
                else if (focusedBefore == hit.Node && columnBefore == hit.Column)
                    BeginInvoke(new Action(ShowEditor));
            }
        }

        /// <summary>Whether the point lies on the check box of the node's cell, where DrawCellContent draws the box.</summary>
        private bool OnCheckBox(Point point, TreeListNode node, TreeListColumn column, RepositoryItemCheckEdit item)
        {
            int col = shownColumns.IndexOf(column);
            var cell = grid.GetCellDisplayRectangle(col, visibleNodes.IndexOf(node), false);
            int offset = col == 0 ? ContentOffset(node) : 0;
            int x = CheckBoxLeft(new Rectangle(cell.X + offset, cell.Y, Math.Max(0, cell.Width - offset), cell.Height), item);
            return point.X >= x && point.X < x + CheckSize;
        }

        private static int CheckBoxLeft(Rectangle bounds, RepositoryItemCheckEdit item)
        {
            return item.GlyphAlignment == HorzAlignment.Near ? bounds.X + 2 : bounds.X + (bounds.Width - CheckSize) / 2;
        }

        private void Grid_DoubleClick(object sender, EventArgs e)
        {
            if (!Raise(() => OnDoubleClick(e)))
                return;
            var hit = CalcHitInfo(grid.PointToClient(MousePosition));
            if (hit.HitInfoType == HitInfoType.Cell && hit.Node != null && hit.Column != null && !CanEdit(hit.Column) && hit.Node.HasChildren)
                hit.Node.Expanded = !hit.Node.Expanded;
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
            if (e.Handled || focusedNode == null)
                return;
            if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter)
            {
                ShowEditor();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Space && OptionsView.ShowCheckBoxes)
            {
                ToggleNodeCheck(focusedNode);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Right && focusedNode.HasChildren && !focusedNode.Expanded)
            {
                focusedNode.Expanded = true;
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Left && focusedNode.Expanded)
            {
                focusedNode.Expanded = false;
                e.Handled = true;
            }
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            Raise(() => OnMouseMove(e));
            toolTipController?.OnControlMouseMove(this, e.Location);
        }

        /// <summary>Raises a mouse event; a handler that throws HideException stops the default handling.</summary>
        private static bool Raise(Action raise)
        {
            try
            {
                raise();
                return true;
            }
            catch (HideException)
            {
                return false;
            }
        }

        private void ToggleNodeCheck(TreeListNode node)
        {
            var state = node.Checked ? CheckState.Unchecked : CheckState.Checked;
            var e = new CheckNodeEventArgs(node, state);
            BeforeCheckNode?.Invoke(this, e);
            if (!e.CanCheck)
                return;
            node.CheckState = e.State;
            AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
        }

        #endregion

        #region drawing

        private object CellText(int row, int col)
        {
            if (rowsDirty || row >= visibleNodes.Count || col >= shownColumns.Count)
                return null;
            return visibleNodes[row].GetDisplayText(shownColumns[col]);
        }

        private bool ShowsButton(TreeListNode node)
        {
            return node.HasChildren && (OptionsView.ShowRoot || node.Level > 0);
        }

        private int LevelOffset(TreeListNode node)
        {
            return (OptionsView.ShowRoot ? node.Level : Math.Max(0, node.Level - 1)) * Indent;
        }

        private int ButtonWidth(TreeListNode node)
        {
            return OptionsView.ShowRoot || node.Level > 0 ? Indent : 0;
        }

        private int ContentOffset(TreeListNode node)
        {
            return LevelOffset(node) + ButtonWidth(node) + (OptionsView.ShowCheckBoxes ? CheckSize + 4 : 0);
        }

        private AppearanceObject CellAppearance(TreeListNode node, TreeListColumn column, int row, bool focused)
        {
            var appearance = new AppearanceObject();
            var rowAppearance = focused ? Appearance.FocusedRow : row % 2 == 0 ? Appearance.EvenRow : Appearance.OddRow;
            appearance.BackColor = focused ? (Appearance.FocusedRow.Options.UseBackColor ? Appearance.FocusedRow.BackColor : SystemColors.Highlight)
                : rowAppearance.Options.UseBackColor ? rowAppearance.BackColor : SystemColors.Window;
            appearance.ForeColor = focused && !Appearance.FocusedRow.Options.UseForeColor ? SystemColors.HighlightText
                : rowAppearance.Options.UseForeColor ? rowAppearance.ForeColor : SystemColors.WindowText;
            appearance.Font = rowAppearance.Options.UseFont ? rowAppearance.Font : Font;
            if (column.AppearanceCell.Options.UseTextOptions)
                appearance.TextOptions.HAlignment = column.AppearanceCell.TextOptions.HAlignment;
            var e = new GetCustomNodeCellStyleEventArgs(column, node, appearance);
            NodeCellStyle?.Invoke(this, e);
            return appearance;
        }

        private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (rowsDirty)
                return;
            if (e.RowIndex < 0 && e.ColumnIndex >= 0 && e.ColumnIndex < shownColumns.Count)
                PaintHeader(e);
            else if (e.RowIndex >= 0 && e.RowIndex < visibleNodes.Count && e.ColumnIndex < 0)
                PaintIndicator(e);
            else if (e.RowIndex >= 0 && e.RowIndex < visibleNodes.Count && e.ColumnIndex < shownColumns.Count)
                PaintCell(e);
        }

        private void PaintHeader(DataGridViewCellPaintingEventArgs e)
        {
            if (CustomDrawColumnHeader == null)
                return;
            var column = shownColumns[e.ColumnIndex];
            e.PaintBackground(e.ClipBounds, false);
            var args = new CustomDrawColumnHeaderEventArgs(column, e.Graphics, new ColumnInfo(column, e.CellBounds), new HeaderObjectPainter(e.Graphics));
            CustomDrawColumnHeader(this, args);
            if (!args.Handled)
                args.Painter.DrawObject(args.ObjectArgs);
            e.Handled = true;
        }

        private void PaintIndicator(DataGridViewCellPaintingEventArgs e)
        {
            if (CustomDrawNodeIndicator == null)
                return;
            var args = new CustomDrawNodeIndicatorEventArgs(visibleNodes[e.RowIndex], e.Graphics, e.CellBounds);
            CustomDrawNodeIndicator(this, args);
            e.PaintBackground(e.ClipBounds, false);
            var info = (IndicatorObjectInfoArgs)args.ObjectArgs;
            if (!string.IsNullOrEmpty(info.DisplayText))
            {
                var flags = TextFormatFlags.VerticalCenter | (info.HeaderPosition == HeaderPositionKind.Left ? TextFormatFlags.Left : TextFormatFlags.HorizontalCenter);
                TextRenderer.DrawText(e.Graphics, info.DisplayText, grid.Font, Rectangle.Inflate(e.CellBounds, -2, 0), SystemColors.ControlText, flags);
            }
            e.Handled = true;
        }

        private void PaintCell(DataGridViewCellPaintingEventArgs e)
        {
            var node = visibleNodes[e.RowIndex];
            var column = shownColumns[e.ColumnIndex];
            bool focused = node == focusedNode || node.Selected;
            var bounds = e.CellBounds;
            var appearance = CellAppearance(node, column, e.RowIndex, focused);
            using (var back = new SolidBrush(appearance.BackColor))
                e.Graphics.FillRectangle(back, bounds);
            if (e.ColumnIndex == 0)
            {
                PaintTreePart(e.Graphics, node, bounds, appearance);
                int offset = ContentOffset(node);
                bounds = new Rectangle(bounds.X + offset, bounds.Y, Math.Max(0, bounds.Width - offset), bounds.Height);
            }
            var args = new CustomDrawNodeCellEventArgs(node, column, e.Graphics, bounds, appearance, node.GetDisplayText(column),
                node == focusedNode && column == focusedColumn);
            var filled = appearance.BackColor;
            CustomDrawNodeCell?.Invoke(this, args);
            if (!args.Handled)
            {
                if (appearance.BackColor != filled)
                    using (var back = new SolidBrush(appearance.BackColor))
                        e.Graphics.FillRectangle(back, bounds);
                DrawCellContent(args);
            }
            using (var pen = new Pen(grid.GridColor))
            {
                e.Graphics.DrawLine(pen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                e.Graphics.DrawLine(pen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
            }
            e.Handled = true;
        }

        private void PaintTreePart(Graphics g, TreeListNode node, Rectangle bounds, AppearanceObject appearance)
        {
            int x = bounds.X + LevelOffset(node);
            int middle = bounds.Y + bounds.Height / 2;
            if (ShowsButton(node))
            {
                var box = new Rectangle(x + 3, middle - 5, 9, 9);
                g.FillRectangle(SystemBrushes.Window, box);
                g.DrawRectangle(SystemPens.ControlDark, box);
                g.DrawLine(SystemPens.ControlText, box.X + 2, middle, box.Right - 2, middle);
                if (!node.Expanded)
                    g.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
            }
            x += ButtonWidth(node);
            if (OptionsView.ShowCheckBoxes)
            {
                var box = new Rectangle(x + 1, middle - CheckSize / 2, CheckSize, CheckSize);
                var args = new CustomDrawNodeCheckBoxEventArgs(node, g, box);
                CustomDrawNodeCheckBox?.Invoke(this, args);
                if (!args.Handled)
                {
                    var state = ButtonState.Flat | (node.CheckState == CheckState.Unchecked ? ButtonState.Normal : ButtonState.Checked);
                    if (args.ObjectArgs.State == ObjectState.Disabled)
                        state |= ButtonState.Inactive;
                    ControlPaint.DrawCheckBox(g, box, state);
                }
            }
        }

        /// <summary>The default drawing of a cell's content over its background: its check box, image or text.</summary>
        internal void DrawCellContent(CustomDrawNodeCellEventArgs e)
        {
            var item = GetColumnEdit(e.Node, e.Column);
            var bounds = e.Bounds;
            var checkItem = item as RepositoryItemCheckEdit;
            if (checkItem != null)
            {
                var state = checkItem.GetCheckState(e.Node.GetValue(e.Column));
                int x = CheckBoxLeft(bounds, checkItem);
                ControlPaint.DrawCheckBox(e.Graphics, x, bounds.Y + (bounds.Height - CheckSize) / 2, CheckSize, CheckSize,
                    ButtonState.Flat | (state == CheckState.Unchecked ? ButtonState.Normal : ButtonState.Checked));
                // The caption stands beside the check box.
                if (!string.IsNullOrEmpty(checkItem.Caption))
                    TextRenderer.DrawText(e.Graphics, checkItem.Caption, e.Appearance.Font, new Rectangle(x + CheckSize + 4, bounds.Y, Math.Max(0, bounds.Right - x - CheckSize - 4), bounds.Height),
                        e.Appearance.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                return;
            }
            var image = e.Node.GetValue(e.Column) as Image;
            if (image == null && e.Node.GetValue(e.Column) is byte[])
                image = ImageFromBytes((byte[])e.Node.GetValue(e.Column));
            if (image != null)
            {
                float scale = Math.Min(1f, Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height));
                var size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                e.Graphics.DrawImage(image, new Rectangle(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height));
                return;
            }
            var text = e.CellText ?? "";
            var buttonItem = item as RepositoryItemButtonEdit;
            if (buttonItem != null && !(item is RepositoryItemComboBox) && buttonItem.TextEditStyle == DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor)
                text = string.Join(" ", buttonItem.ShownButtons.Where(b => b.Visible).Select(b => b.DisplayText));
            var align = e.Appearance.TextOptions.HAlignment == HorzAlignment.Center ? TextFormatFlags.HorizontalCenter
                : e.Appearance.TextOptions.HAlignment == HorzAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
            TextRenderer.DrawText(e.Graphics, text, e.Appearance.Font, Rectangle.Inflate(bounds, -2, 0), e.Appearance.ForeColor,
                align | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        private static Image ImageFromBytes(byte[] bytes)
        {
            try
            {
                using (var stream = new System.IO.MemoryStream(bytes))
                    return new Bitmap(Image.FromStream(stream));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        #endregion

        /// <summary>The DataGridView that shows the rows; double buffered so custom drawing does not flicker.</summary>
        private class Grid : DataGridView
        {
            public Grid()
            {
                DoubleBuffered = true;
            }
        }
    }
}
