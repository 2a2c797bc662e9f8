// Stand-in for DevExpress WinForms namespaces that the parts name in using directives but take no type
// from. Each holds one internal marker so that the directive compiles.
namespace DevExpress.Data
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.Office.Utils
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraPrinting
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraPdfViewer
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraTreeList.Menu
{
    internal static class NamespaceMarker { }
}
