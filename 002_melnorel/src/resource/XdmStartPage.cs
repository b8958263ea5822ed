/*
 * A content control with a Header string dependency property that styles and bindings can target.
 * Header defaults to an empty string.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace melnorel.resource
{
    public class XdmStartPage : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(String), typeof(XdmStartPage), new FrameworkPropertyMetadata(string.Empty, null, null));

        public String Header
        {
            get
            {
                return (String)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        static XdmStartPage()
        {
            // Overriding DefaultStyleKey makes WPF look up a theme style keyed to XdmStartPage
            // rather than ContentControl's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XdmStartPage), new FrameworkPropertyMetadata(typeof(XdmStartPage)));
        }
        
        public XdmStartPage()
        {
        }
    }
}
