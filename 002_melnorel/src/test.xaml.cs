/*
 * Empty user control whose code-behind only loads its XAML through InitializeComponent. It holds
 * no state and adds no behaviour of its own beyond that markup.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Controls;
using System.Windows.Media.Effects;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for test.xaml
    /// </summary>
    public partial class test : UserControl
    {
        public test()
        {
            InitializeComponent();
        }
    }
}
