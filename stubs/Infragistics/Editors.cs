// Stand-in for the Infragistics.Windows.Editors types the client styles grid cells with, so the client compiles; not the vendor's code.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    public class XamTextEditor : TextBox
    {
    }

    /// <summary>An editor for numbers; Format is a .NET numeric format string such as "N2".</summary>
    public class XamNumericEditor : XamTextEditor
    {
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(string), typeof(XamNumericEditor));

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }
    }
}

namespace Infragistics.Windows.Editors
{
    /// <summary>The items a combo box cell offers: shown by DisplayMemberPath, stored by ValuePath.</summary>
    public class ComboBoxItemsProvider
    {
        public System.Collections.IEnumerable ItemsSource { get; set; }
        public string DisplayMemberPath { get; set; }
        public string ValuePath { get; set; }
    }
}

namespace Infragistics.Windows.Editors.Events
{
    internal static class NamespaceMarker { }
}
