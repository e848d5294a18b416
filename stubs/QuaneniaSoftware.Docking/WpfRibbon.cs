// Stand-in for QuaneniaSoftware ribbon controls (WPF buttons, menus, combo boxes), written from the calls this product makes; not the vendor's code.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/ribbon", "QuaneniaSoftware.Windows.Controls.Ribbon.Controls")]
[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/ribbon", "QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives")]

namespace QuaneniaSoftware.Windows.Controls.Ribbon
{
    internal static class RibbonNamespace { }
}

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls
{
    public enum VariantSize { Collapsed, Small, Medium, Large }

    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
        public ExecuteRoutedEventArgs() { }
        public ExecuteRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }

    // A ribbon button: a label and small image; Click is raised with ExecuteRoutedEventArgs.
    public class Button : QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives.ButtonBase
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(Button));
        public static readonly DependencyProperty ImageSourceSmallProperty = DependencyProperty.Register(nameof(ImageSourceSmall), typeof(ImageSource), typeof(Button));
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public ImageSource ImageSourceSmall { get => (ImageSource)GetValue(ImageSourceSmallProperty); set => SetValue(ImageSourceSmallProperty, value); }
        public string InputGestureText { get; set; }
        public bool IsChecked { get; set; }
        public bool StaysOpenOnClick { get; set; }
        public new event EventHandler<ExecuteRoutedEventArgs> Click;
        protected override void OnClick()
        {
            base.OnClick();
            Click?.Invoke(this, new ExecuteRoutedEventArgs(ButtonBase.ClickEvent, this));
        }
    }

    // Clicking raises Click, then PopupOpening (cancellable), then shows PopupContent below the button.
    public class PopupButton : Button
    {
        private Popup _popup;
        public object PopupContent { get; set; }
        public PopupButtonDisplayMode DisplayMode { get; set; }
        public bool StaysOpen { get; set; } = true;
        public CornerRadius CornerRadius { get; set; }
        public event EventHandler<CancelRoutedEventArgs> PopupOpening;
        protected override void OnClick()
        {
            base.OnClick();
            if (PopupContent == null) return;
            var e = new CancelRoutedEventArgs();
            PopupOpening?.Invoke(this, e);
            if (e.Cancel) return;
            if (PopupContent is System.Windows.Controls.ContextMenu menu) { menu.PlacementTarget = this; menu.StaysOpen = StaysOpen; menu.IsOpen = true; }
            else if (PopupContent is UIElement element)
            {
                _popup ??= new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom };
                _popup.StaysOpen = StaysOpen;
                if (_popup.Child != element) _popup.Child = element;
                _popup.IsOpen = true;
            }
        }
    }

    public class SplitButton : PopupButton { }

    public class Menu : System.Windows.Controls.ItemsControl
    {
        public static readonly DependencyProperty IsMenuItemInputGestureTextVisibleProperty =
            DependencyProperty.Register("IsMenuItemInputGestureTextVisible", typeof(bool), typeof(Menu), new PropertyMetadata(false));
        public VariantSize ItemVariantSize { get; set; }
    }

    public class ContextMenu : System.Windows.Controls.ContextMenu { }
    public class MenuItem : System.Windows.Controls.MenuItem { }
    public class Separator : System.Windows.Controls.Separator { }
    public class ComboBox : System.Windows.Controls.ComboBox { }
    public class TextBox : System.Windows.Controls.TextBox { }
    public class CheckBox : System.Windows.Controls.CheckBox { }
    public class RadioButton : System.Windows.Controls.RadioButton { }
}

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives
{
    public class ButtonBase : System.Windows.Controls.Primitives.ButtonBase
    {
        public static readonly DependencyProperty IsTransparencyModeEnabledProperty =
            DependencyProperty.Register("IsTransparencyModeEnabled", typeof(bool), typeof(ButtonBase), new PropertyMetadata(false));
    }

    public class TabStrip : System.Windows.Controls.TabControl { }
}

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls.BackstageTab
{
    internal static class BackstageTabNamespace { }
}

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Primitives
{
    internal static class RibbonPrimitivesNamespace { }
}

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Documents
{
    internal static class RibbonDocumentsNamespace { }
}
