// Stand-in for the Telerik.Windows.Controls XAML namespace mapping the client's views use, so the client compiles; not the vendor's code.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
