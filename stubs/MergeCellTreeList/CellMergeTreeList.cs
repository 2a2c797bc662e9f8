// Stand-in for the MergeCellTreeList control library, written from how the EIP Builder calls it: CellMergeTreeList is a
// DevExpress TreeList (here the DevExpress stand-in's) and the EIP Builder calls on it only members of TreeList.
namespace MergeCellTreeList
{
    public class CellMergeTreeList : DevExpress.XtraTreeList.TreeList
    {
    }
}

// The EIP Builder names this namespace of the library in a using directive but takes no type from it.
namespace MergeCellTreeView
{
    internal static class NamespaceMarker { }
}
