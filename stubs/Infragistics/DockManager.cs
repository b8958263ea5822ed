// Stand-in for the Infragistics.Windows.DockManager panes the client uses, so the client compiles; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager.Events;

namespace Infragistics.Windows.DockManager
{
    /// <summary>Hosts the panes and tracks which content pane is active.</summary>
    public class XamDockManager : ContentControl
    {
        private ContentPane activePane;

        public event RoutedPropertyChangedEventHandler<ContentPane> ActivePaneChanged;
        // Panes are not dragged in this stand-in, so the drag events are never raised.
#pragma warning disable 0067
        public event EventHandler<PaneDragStartingEventArgs> PaneDragStarting;
        public event EventHandler<PaneDragEndedEventArgs> PaneDragEnded;
#pragma warning restore 0067

        public ContentPane ActivePane
        {
            get { return activePane; }
            internal set
            {
                if (activePane == value) return;
                ContentPane old = activePane;
                activePane = value;
                ActivePaneChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<ContentPane>(old, value));
            }
        }
    }

    public class DocumentContentHost : ContentControl
    {
    }

    public class SplitPane : ItemsControl
    {
    }

    /// <summary>Shows its content panes as tabs; the selected one becomes the active pane.</summary>
    public class TabGroupPane : TabControl
    {
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ContentPane cp = SelectedItem as ContentPane;
            if (cp != null) cp.Activate();
        }
    }

    /// <summary>A pane with a header and content, shown as a tab of its group.</summary>
    public class ContentPane : TabItem
    {
        public bool AllowClose { get; set; } = true;
        public bool AllowFloatingOnly { get; set; }

        public void Activate()
        {
            IsSelected = true;
            DependencyObject d = this;
            while (d != null && !(d is XamDockManager)) d = LogicalTreeHelper.GetParent(d);
            if (d != null) ((XamDockManager)d).ActivePane = this;
        }
    }
}

namespace Infragistics.Windows.DockManager.Events
{
    public class PaneDragStartingEventArgs : EventArgs
    {
    }

    public class PaneDragEndedEventArgs : EventArgs
    {
        public PaneDragEndedEventArgs(IList<Infragistics.Windows.DockManager.ContentPane> panes) { Panes = panes; }
        public IList<Infragistics.Windows.DockManager.ContentPane> Panes { get; private set; }
    }
}
