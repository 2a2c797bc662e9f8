// Stand-in for the DevExpress.XtraTreeList event arguments, options and appearances (DevExpress
// WinForms), written from how the parts call them.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Only None is defined in this stub. DevExpress's DrawFocusRectStyle also has styles such as
    /// RowFocus and CellFocus.
    /// </summary>
    public enum DrawFocusRectStyle { None }

    /// <summary>
    /// Only ShowAlways is defined in this stub. DevExpress's ShowButtonModeEnum also has Default,
    /// ShowForFocusedRow, ShowForFocusedCell and ShowOnlyInEditor.
    /// </summary>
    public enum ShowButtonModeEnum { ShowAlways }

    public enum HitInfoType { None, Empty, Cell, Column, Button, StateImage, NodeCheckBox, RowIndicator }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool EnableFiltering { get; set; }
        public bool PopulateServiceColumns { get; set; }
    }

    public class TreeListOptionsClipboard
    {
        public DefaultBoolean AllowCopy { get; set; }
        public DefaultBoolean CopyNodeHierarchy { get; set; }
    }

    public class TreeListOptionsCustomization
    {
        public bool AllowBandMoving { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class TreeListOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    public class TreeListOptionsPrint
    {
        public bool PrintAllNodes { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class TreeListOptionsView
    {
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public bool ShowCheckBoxes { get; set; }
        public bool ShowIndentAsRowStyle { get; set; }
        public bool ShowIndicator { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
    }

    public class TreeListAppearanceCollection
    {
        public AppearanceObject Caption { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class CheckNodeEventArgs : NodeEventArgs
    {
        public CheckNodeEventArgs(TreeListNode node, System.Windows.Forms.CheckState state) : base(node)
        {
            State = state;
        }

        public System.Windows.Forms.CheckState State { get; set; }
        public bool CanCheck { get; set; } = true;
    }

    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode node) : base(node)
        {
        }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class CellValueChangedEventArgs : NodeEventArgs
    {
        public CellValueChangedEventArgs(TreeListColumn column, TreeListNode node, object value) : base(node)
        {
            Column = column;
            Value = value;
        }

        public TreeListColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class GetCustomNodeCellEditEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellEditEventArgs(TreeListColumn column, TreeListNode node, RepositoryItem item) : base(node)
        {
            Column = column;
            RepositoryItem = item;
        }

        public TreeListColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);

    public class GetCustomNodeCellStyleEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListColumn column, TreeListNode node, AppearanceObject appearance) : base(node)
        {
            Column = column;
            Appearance = appearance;
        }

        public TreeListColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance, ObjectInfoArgs objectArgs)
        {
            Graphics = graphics;
            Bounds = bounds;
            Appearance = appearance;
            ObjectArgs = objectArgs;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public ObjectInfoArgs ObjectArgs { get; }
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeEventArgs : CustomDrawEventArgs
    {
        public CustomDrawNodeEventArgs(TreeListNode node, Graphics graphics, Rectangle bounds, AppearanceObject appearance, ObjectInfoArgs objectArgs)
            : base(graphics, bounds, appearance, objectArgs)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public class CustomDrawNodeCellEventArgs : CustomDrawNodeEventArgs
    {
        public CustomDrawNodeCellEventArgs(TreeListNode node, TreeListColumn column, Graphics graphics, Rectangle bounds, AppearanceObject appearance, string cellText, bool focused)
            : base(node, graphics, bounds, appearance, new ObjectInfoArgs { Bounds = bounds })
        {
            Column = column;
            CellText = cellText;
            Focused = focused;
        }

        public TreeListColumn Column { get; }
        public string CellText { get; set; }
        public object CellValue => Node.GetValue(Column);
        public bool Focused { get; }
    }

    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class CustomDrawNodeCheckBoxEventArgs : CustomDrawNodeEventArgs
    {
        public CustomDrawNodeCheckBoxEventArgs(TreeListNode node, Graphics graphics, Rectangle bounds)
            : base(node, graphics, bounds, new AppearanceObject(), new ObjectInfoArgs { Bounds = bounds })
        {
        }
    }

    public delegate void CustomDrawNodeCheckBoxEventHandler(object sender, CustomDrawNodeCheckBoxEventArgs e);

    public class CustomDrawNodeIndicatorEventArgs : CustomDrawNodeEventArgs
    {
        public CustomDrawNodeIndicatorEventArgs(TreeListNode node, Graphics graphics, Rectangle bounds)
            : base(node, graphics, bounds, new AppearanceObject(), new IndicatorObjectInfoArgs { Bounds = bounds })
        {
        }

        public int ImageIndex { get; set; } = -1;
    }

    public delegate void CustomDrawNodeIndicatorEventHandler(object sender, CustomDrawNodeIndicatorEventArgs e);

    public class CustomDrawColumnHeaderEventArgs : CustomDrawEventArgs
    {
        public CustomDrawColumnHeaderEventArgs(TreeListColumn column, Graphics graphics, ColumnInfo info, HeaderObjectPainter painter)
            : base(graphics, info.Bounds, new AppearanceObject(), info)
        {
            Column = column;
            Painter = painter;
        }

        public TreeListColumn Column { get; }
        public HeaderObjectPainter Painter { get; }
    }

    public delegate void CustomDrawColumnHeaderEventHandler(object sender, CustomDrawColumnHeaderEventArgs e);

    public class TreeListHitInfo
    {
        public HitInfoType HitInfoType { get; internal set; } = HitInfoType.None;
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
    }

    /// <summary>Walks the nodes of a collection and all their children.</summary>
    public class TreeListNodesIterator
    {
        public void DoLocalOperation(Action<TreeListNode> operation, TreeListNodes nodes)
        {
            foreach (var node in new System.Collections.Generic.List<TreeListNode>(nodes))
            {
                operation(node);
                DoLocalOperation(operation, node.Nodes);
            }
        }
    }
}
