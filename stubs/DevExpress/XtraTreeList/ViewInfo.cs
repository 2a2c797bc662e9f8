// Stand-in for DevExpress.XtraTreeList.ViewInfo (DevExpress WinForms), written from how the parts call it:
// the header layout that custom-draw handlers read and change, and the cell a tool tip belongs to.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>
    /// Each lookup in ColumnsInfoCollection builds a new ColumnInfo from the tree list's header
    /// bounds, with the caption inset three pixels on each side, so changes made to one ColumnInfo
    /// are not kept. HeaderObjectPainter draws a raised border and that caption, cell drawing is
    /// handed back to the tree list, and two tool-tip infos are equal when their node and column
    /// match.
    /// </summary>
    public class ColumnInfo : HeaderObjectInfoArgs
    {
        public ColumnInfo(TreeListColumn column, Rectangle bounds)
        {
            Column = column;
            Bounds = bounds;
            Caption = column?.Caption ?? "";
            CaptionRect = Rectangle.Inflate(bounds, -3, 0);
        }

        public TreeListColumn Column { get; }
    }

    public class ColumnsInfoCollection
    {
        private readonly TreeList treeList;

        internal ColumnsInfoCollection(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public ColumnInfo this[TreeListColumn column] => new ColumnInfo(column, treeList.GetHeaderBounds(column));
    }

    public class TreeListViewInfo
    {
        internal TreeListViewInfo(TreeList treeList)
        {
            ColumnsInfo = new ColumnsInfoCollection(treeList);
        }

        public ColumnsInfoCollection ColumnsInfo { get; }
    }

    public class TreeListCellToolTipInfo
    {
        public TreeListCellToolTipInfo(TreeListNode node, TreeListColumn column, object obj)
        {
            Node = node;
            Column = column;
        }

        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }

        public override bool Equals(object obj)
        {
            var other = obj as TreeListCellToolTipInfo;
            return other != null && other.Node == Node && other.Column == Column;
        }

        public override int GetHashCode()
        {
            return (Node?.GetHashCode() ?? 0) ^ (Column?.GetHashCode() ?? 0);
        }
    }

    /// <summary>Paints a column header: the standard header background and its caption.</summary>
    public class HeaderObjectPainter
    {
        private readonly Graphics graphics;

        internal HeaderObjectPainter(Graphics graphics)
        {
            this.graphics = graphics;
        }

        public void DrawObject(ObjectInfoArgs info)
        {
            var header = info as HeaderObjectInfoArgs;
            ControlPaint.DrawBorder3D(graphics, info.Bounds, Border3DStyle.RaisedInner);
            if (header != null)
                TextRenderer.DrawText(graphics, header.Caption, Control.DefaultFont, header.CaptionRect, SystemColors.ControlText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>The default drawing of the TreeList parts that custom-draw handlers call back.</summary>
    public class TreeListPainter
    {
        internal TreeListPainter(TreeList treeList)
        {
            DefaultPaintHelper = new TreeListPaintHelper(treeList);
        }

        public TreeListPaintHelper DefaultPaintHelper { get; }
    }

    public class TreeListPaintHelper
    {
        private readonly TreeList treeList;

        internal TreeListPaintHelper(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public void DrawNodeCell(CustomDrawNodeCellEventArgs e)
        {
            treeList.DrawCellContent(e);
        }
    }
}
