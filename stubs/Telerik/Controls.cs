// Stand-in for the Telerik.Windows.Controls input, tab, menu and theme types the client uses, so the client compiles; not the vendor's code.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }

    /// <summary>A theme; its look comes from the resources of the subclass.</summary>
    public class Theme
    {
    }

    /// <summary>Gives the controls their texts; a subclass overrides GetStringOverride per key.</summary>
    public class LocalizationManager
    {
        public static LocalizationManager Manager { get; set; } = new LocalizationManager();
        public static CultureInfo DefaultCulture { get; set; }
        public CultureInfo Culture { get; set; }

        public virtual string GetStringOverride(string key)
        {
            return key;
        }
    }

    public class RadRangeBaseValueChangedEventArgs : RoutedEventArgs
    {
        public RadRangeBaseValueChangedEventArgs(double? oldValue, double? newValue) { OldValue = oldValue; NewValue = newValue; }
        public double? OldValue { get; private set; }
        public double? NewValue { get; private set; }
    }

    /// <summary>A text box holding a number: Value follows the typed text and the text follows Value.</summary>
    public class RadNumericUpDown : TextBox
    {
        /// <summary>
        /// Unlike Telerik's RadNumericUpDown, this stub has no up and down buttons and no arrow-key
        /// stepping. Value changes only through typed text or the property itself.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(RadNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool typing;

        public event EventHandler<RadRangeBaseValueChangedEventArgs> ValueChanged;

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum { get; set; } = double.MinValue;
        public double Maximum { get; set; } = double.MaxValue;
        public int NumberDecimalDigits { get; set; } = 2;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double v;
            typing = true;
            if (string.IsNullOrWhiteSpace(Text)) Value = null;
            else if (double.TryParse(Text, NumberStyles.Any, CultureInfo.CurrentCulture, out v)) Value = Math.Max(Minimum, Math.Min(Maximum, v));
            typing = false;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            ShowValue();
        }

        private void ShowValue()
        {
            Text = Value.HasValue ? Value.Value.ToString("N" + NumberDecimalDigits, CultureInfo.CurrentCulture) : "";
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadNumericUpDown n = (RadNumericUpDown)d;
            if (!n.typing) n.ShowValue();
            n.ValueChanged?.Invoke(n, new RadRangeBaseValueChangedEventArgs((double?)e.OldValue, (double?)e.NewValue));
        }
    }

    public class RadTabControl : TabControl
    {
    }

    public class RadTabItem : TabItem
    {
    }

    public class RadMenuItem : MenuItem
    {
    }

    /// <summary>A context menu that reports clicks on its items and remembers the element it was opened on.</summary>
    public class RadContextMenu : ContextMenu
    {
        private DependencyObject clicked;

        public RadContextMenu()
        {
            AddHandler(MenuItem.ClickEvent, new RoutedEventHandler((s, e) => ItemClick?.Invoke(this, new RadRoutedEventArgs(e.RoutedEvent, e.OriginalSource))));
        }

        public event EventHandler<RadRoutedEventArgs> ItemClick;

        public static RadContextMenu GetContextMenu(FrameworkElement element)
        {
            return element.ContextMenu as RadContextMenu;
        }

        public static void SetContextMenu(FrameworkElement element, RadContextMenu menu)
        {
            // This stub puts the menu in the element's ordinary ContextMenu property, which
            // replaces any standard context menu there. Telerik keeps it in its own attached
            // RadContextMenu.ContextMenu property.
            element.ContextMenu = menu;
        }

        /// <summary>The nearest T at or above the element the menu was opened on, or null.</summary>
        public T GetClickedElement<T>() where T : DependencyObject
        {
            DependencyObject d = clicked;
            while (d != null && !(d is T)) d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            return d as T;
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            UIElement target = PlacementTarget;
            HitTestResult hit = target == null ? null : VisualTreeHelper.HitTest(target, Mouse.GetPosition(target));
            clicked = hit == null ? null : hit.VisualHit;
            base.OnOpened(e);
        }
    }
}
