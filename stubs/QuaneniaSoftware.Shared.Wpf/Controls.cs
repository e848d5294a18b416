// Stand-in for QuaneniaSoftware shared WPF controls (popup button, navigation bar, text block, image), written from the calls this product makes; not the vendor's code.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows
{
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs() { }
        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
        public bool Cancel { get; set; }
    }
}

namespace QuaneniaSoftware.Windows.Controls
{
    public enum Side { Left, Top, Right, Bottom }

    public static class IconHelpers { }

    public enum PopupButtonDisplayMode { Merged, Split, WithCurrentContent, WithoutCurrentContent, WithIconAndCurrentContent }

    public class PopupButton : Button
    {
        public static readonly DependencyProperty IsTransparencyModeEnabledProperty =
            DependencyProperty.Register(nameof(IsTransparencyModeEnabled), typeof(bool), typeof(PopupButton), new PropertyMetadata(false));
        public bool IsTransparencyModeEnabled { get => (bool)GetValue(IsTransparencyModeEnabledProperty); set => SetValue(IsTransparencyModeEnabledProperty, value); }
        public PopupButtonDisplayMode DisplayMode { get; set; }
        public bool StaysOpen { get; set; } = true;
        public object PopupContent { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public event EventHandler<CancelRoutedEventArgs> PopupOpening;

        protected override void OnClick()
        {
            if (PopupContent != null)
            {
                var e = new CancelRoutedEventArgs();
                PopupOpening?.Invoke(this, e);
                if (!e.Cancel && PopupContent is ContextMenu menu) { menu.PlacementTarget = this; menu.StaysOpen = StaysOpen; menu.IsOpen = true; }
            }
            base.OnClick();
        }
    }

    public class AdvancedTextBlock : TextBlock { }

    public class DynamicImage : Image { }
}

namespace QuaneniaSoftware.Windows.Controls.Navigation
{
    public class NavigationPane : TabItem
    {
        public string Title { get; set; }
        public System.Windows.Media.ImageSource ImageSourceLarge { get; set; }
        public System.Windows.Media.ImageSource ImageSourceSmall { get; set; }
    }

    public class NavigationBar : TabControl
    {
        public string Title { get; set; }
        public NavigationPane SelectedPane => SelectedItem as NavigationPane;
    }
}

namespace QuaneniaSoftware.Windows.Controls.Navigation.Primitives
{
    public class NavigationBarPanel : StackPanel { }
}
