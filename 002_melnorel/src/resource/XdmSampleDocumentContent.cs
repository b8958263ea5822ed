using System.Windows;
using System.Windows.Controls;

namespace melnorel.resource
{
    /// <summary>
    /// Represents the xdm document display.
    /// </summary>
    public class XdmSampleDocumentContent : ContentControl
    {
        /// <summary>
        /// Initializes a new XdmSampleDocumentContent.
        /// </summary>
        public XdmSampleDocumentContent()
        {
        }

        // Static constructor
        static XdmSampleDocumentContent()
        {
            // Without this override the control keeps the ContentControl style, so a theme style
            // keyed on this type is never applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XdmSampleDocumentContent), new FrameworkPropertyMetadata(typeof(XdmSampleDocumentContent)));
        }
    }
}
