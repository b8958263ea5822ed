// Stand-in for Infragistics.Windows namespaces the client imports but takes no type from, so its using lines resolve; not the vendor's code.
namespace Infragistics.Controls { internal static class NamespaceMarker { } }
namespace Infragistics.Documents.Excel { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Controls { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Controls.Events { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.DataPresenter.ExcelExporter { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Menus { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Ribbon.Events { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Ribbon.Internal { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Selection { internal static class NamespaceMarker { } }
