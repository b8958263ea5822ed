// Stand-in for the Infragistics.Windows.Utilities helper the client walks the element tree with, so the client compiles; not the vendor's code.
using System;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Windows.Utilities
{
    public static class Utilities
    {
        /// <summary>The nearest element at or above start that is of type (or derives from it), walking the visual or else the logical tree.</summary>
        public static DependencyObject GetAncestorFromType(DependencyObject start, Type type, bool walkVisualTree)
        {
            DependencyObject d = start;
            while (d != null && !type.IsInstanceOfType(d))
                d = walkVisualTree && (d is Visual || d is System.Windows.Media.Media3D.Visual3D) ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            return d;
        }
    }
}
