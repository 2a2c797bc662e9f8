// Stand-in for the MergeCellTreeList control library, written from how 017 calls it: CellMergeTreeList is a
// DevExpress TreeList (here the DevExpress stand-in's) and 017 calls on it only members of TreeList.
namespace MergeCellTreeList
{
    public class CellMergeTreeList : DevExpress.XtraTreeList.TreeList
    {
    }
}

// 017 names this namespace of the library in a using directive but takes no type from it.
namespace MergeCellTreeView
{
    internal static class NamespaceMarker { }
}
