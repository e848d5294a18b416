/*
 * Provides the building blocks of a slide-in side panel: Sidebar shows itself above a dimming
 * overlay in a parent grid and hides again when the overlay is tapped, while the other types are
 * styled buttons, labels and stack layouts for its content. SidebarManualsView lists bundled PDF
 * manuals, each button copying its file into the cache directory and opening it through the native
 * service.
 */
using System;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    /// <summary>
    /// Base for side panels; the constructor is protected, so only subclasses are created. It
    /// starts hidden with a dark background and fills the parent horizontally.
    /// </summary>
    public class Sidebar : ContentView
    {
        private readonly Grid _parent;
        private BoxView _hideBox;

        public Action<bool> ShowHideSidebarAction;

        protected Sidebar(Grid parent)
        {
            _parent = parent;
            BackgroundColor = Color.FromUint(0xFF333333);
            HorizontalOptions = LayoutOptions.Fill;
            IsVisible = false;
        }

        public void Show()
        {
            // The overlay is created on the first Show only, placed in cell 0,0 of the parent, and
            // reused afterwards.
            if (_hideBox == null)
            {
                _hideBox = new BoxView()
                {
                    Opacity = 0.7,
                    Color = Colors.Black
                };
                var tap = new TapGestureRecognizer();
                tap.Tapped += HideBoxTappedHandler;
                _hideBox.GestureRecognizers.Add(tap);
                _parent.Children_Add(_hideBox, 0, 0);
            }

            // The overlay is raised first and the panel second, so the panel sits above the
            // overlay and the overlay above the rest of the parent.
            _parent.RaiseChild(_hideBox);
            _parent.RaiseChild(this);

            _hideBox.IsVisible = true;
            IsVisible = true;

            // The subclass hook runs after both views are visible and before ShowHideSidebarAction
            // is told false.
            OnShown();

            ShowHideSidebarAction?.Invoke(false);
        }

        /// <summary>
        /// Safe to call before any Show, since a missing overlay is skipped; ShowHideSidebarAction
        /// then receives true.
        /// </summary>
        public void Hide()
        {
            if (_hideBox != null)
            {
                _hideBox.IsVisible = false;
            }
            IsVisible = false;
            ShowHideSidebarAction?.Invoke(true);
        }

        protected virtual void OnShown()
        {
        }

        private void HideBoxTappedHandler(object sender, EventArgs e)
        {
            Hide();
        }
    }

    public class SidebarButton : SelmerelButton
    {
        public SidebarButton() : base(false)
        {
            FontSize = SelmerelSizes.Small;
            VerticalOptions = LayoutOptions.Center;
        }
    }

    public class SidebarDescriptionLabel : SelmerelLabel
    {
        public SidebarDescriptionLabel()
        {
            TextColor = Colors.Black;
            LineBreakMode = LineBreakMode.WordWrap;
            VerticalTextAlignment = TextAlignment.Center;
            HorizontalTextAlignment = TextAlignment.Start;
        }
    }

    public class SidebarManualsView : SidebarVerticalStackLayout
    {
        public SidebarManualsView()
        {
            AddItem("PixelTube AX1", "AX1.pdf");
            AddItem("LightDrop AX3", "AX3.pdf");
            AddItem("TriplePAR AX5", "AX5.pdf");
            AddItem("SpotLite AX7", "AX7.pdf");
            AddItem("SpotMax AX10", "AX10.pdf");
            AddItem("Titan Tube FP1", "TITAN.pdf");
            AddItem(Localization.Current.sidebar_manual_for_dmx, "DMX.pdf");
        }

        /// <summary>
        /// Each lambda captures its own file name, so each button opens its own PDF.
        /// </summary>
        private void AddItem(string text, string file)
        {
            var button = new SidebarButton
            {
                Text = text,
            };
            button.Clicked += (a, b) =>
            {
                OpenPdfFile(file);
            };

            Children.Add(button);
        }

        private void OpenPdfFile(string file)
        {
            // The bundled resource is written into the app cache directory as a file before the
            // native viewer is given its path, along with the app name.
            var filePath = ResourceHelper.GetResourceAsFile(file, FileSystem.CacheDirectory, true);
            SelmerelContainer.Current.Resolve<INativeService>().OpenPdfFile(filePath, AppInfo.AppName);
        }
    }


    /// <summary>
    /// Protected constructor: a base for vertical sidebar lists that use the standard spacing both
    /// as padding above and below and between children.
    /// </summary>
    public class SidebarVerticalStackLayout : StackLayout
    {
        protected SidebarVerticalStackLayout()
        {
            Orientation = StackOrientation.Vertical;
            Padding = new Thickness(0, SelmerelSizes.Spacing);
            Spacing = SelmerelSizes.Spacing;
            HorizontalOptions = LayoutOptions.Fill;
        }
    }
}
