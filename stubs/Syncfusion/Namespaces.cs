// Stand-in for Syncfusion WinForms namespaces that the EIP Builder names in using directives but takes no type from.
// Each holds one internal marker so that the directive compiles.
namespace Syncfusion.Windows.Forms.Tools
{
    internal static class NamespaceMarker { }
}

namespace Syncfusion.Drawing
{
    internal static class NamespaceMarker { }
}
