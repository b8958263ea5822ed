// Stand-in for Telerik.Windows namespaces the client imports but takes no type from, so its using lines resolve; not the vendor's code.
namespace Telerik.Windows.Controls.GridView { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Data { internal static class NamespaceMarker { } }
