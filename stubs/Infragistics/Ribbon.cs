// Stand-in for the Infragistics.Windows.Ribbon controls the client uses, so the client compiles; not the vendor's code.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>The ribbon: a tab control over its tabs, with an application menu.</summary>
    public class XamRibbon : TabControl
    {
        public static readonly DependencyProperty ApplicationMenuProperty = DependencyProperty.Register("ApplicationMenu", typeof(ApplicationMenu), typeof(XamRibbon));

        public ItemCollection Tabs { get { return Items; } }

        public RibbonTabItem SelectedTab
        {
            get { return SelectedItem as RibbonTabItem; }
            set { SelectedItem = value; }
        }

        public ApplicationMenu ApplicationMenu
        {
            get { return (ApplicationMenu)GetValue(ApplicationMenuProperty); }
            set { SetValue(ApplicationMenuProperty, value); }
        }
    }

    /// <summary>The application menu: a list of tools.</summary>
    public class ApplicationMenu : ItemsControl
    {
    }

    /// <summary>A tool that drops down a list of items.</summary>
    public class MenuTool : MenuItem
    {
    }

    /// <summary>A tool showing a gallery of items.</summary>
    public class GalleryTool : ItemsControl
    {
    }

    /// <summary>A titled group of gallery items.</summary>
    public class GalleryItemGroup : ItemsControl
    {
    }

    /// <summary>A ribbon tab: a tab item whose content is its groups.</summary>
    [ContentProperty("RibbonGroups")]
    public class RibbonTabItem : TabItem
    {
        public RibbonTabItem()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            RibbonGroups.CollectionChanged += (s, e) =>
            {
                panel.Children.Clear();
                foreach (RibbonGroup g in RibbonGroups) panel.Children.Add(g);
            };
            Content = panel;
        }

        public ObservableCollection<RibbonGroup> RibbonGroups { get; } = new ObservableCollection<RibbonGroup>();
    }

    /// <summary>A group of tools with a caption.</summary>
    public class RibbonGroup : ItemsControl
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(RibbonGroup));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
    }

    /// <summary>A button with a caption and an image.</summary>
    public class ButtonTool : Button
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(ButtonTool),
            new PropertyMetadata(null, (d, e) => ((ButtonTool)d).Content = e.NewValue));
        public static readonly DependencyProperty LargeImageProperty = DependencyProperty.Register("LargeImage", typeof(ImageSource), typeof(ButtonTool));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public ImageSource LargeImage
        {
            get { return (ImageSource)GetValue(LargeImageProperty); }
            set { SetValue(LargeImageProperty, value); }
        }
    }
}
