/*
 * A fixed 18 by 18 image that shows an info icon, swaps to a highlighted icon while the mouse is
 * over it, and picks dark or light variants from the current theme. Mouse and theme subscriptions
 * are attached on Loaded and removed on Unloaded, so the icon reacts only while it is in the
 * visual tree. HideIcon and ShowIcon toggle the image, the tooltip and a flag that the mouse
 * handlers check, so hovering over a hidden icon does not bring it back. The icon images are
 * static, so every instance shares whichever variants SetImageSource chose last.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.Localization;
using System;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.InfoIconWPF
{
    public class InfoIconWPF : SelmerelDynamicImage
    {
        private const int IconWidth = 18;
        private const int IconHeight = 18;
        private readonly ToolTip _tooltip;

        /// <summary>
        /// Static and rewritten by SetImageSource, so a theme switch seen by any instance changes
        /// the images used by all of them.
        /// </summary>
        private static ImageSource DefaultImage = IconManager.GetImage(Localizable.Images.InfoIcon);
        private static ImageSource HighlightedImage = IconManager.GetImage(Localizable.Images.InfoIconHighlighted);

        public InfoIconWPF()
        {
            InitializeImageProperties();
            SetImageSource();


            // Attaching on Loaded and detaching on Unloaded keeps the static ThemeManager event
            // from holding on to an icon that has left the visual tree.
            Loaded += (_, __) => SubscribeToEvents();
            Unloaded += (_, __) => UnsubscribeEvents();
           
            _tooltip = new ToolTip();


        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            SetImageSource();
        }

        private void SetImageSource()
        {
            // Ends by resetting Source to the default image, so a theme change while the mouse is
            // over the icon drops the highlight until the next MouseEnter.
            if (ThemeManager.IsDarkTheme("Custom"))
            {
                DefaultImage = IconManager.GetImage(Localizable.Images.InfoIconDark);
                HighlightedImage = IconManager.GetImage(Localizable.Images.InfoIconHighlightedDark);
            }
            else
            {
                DefaultImage = IconManager.GetImage(Localizable.Images.InfoIcon);
                HighlightedImage = IconManager.GetImage(Localizable.Images.InfoIconHighlighted);
            }

            // Set the source of the Image control in InfoIconWPF
            this.Source = DefaultImage;
        }

        private void InitializeImageProperties()
        {
            RenderSize = new System.Windows.Size(IconWidth, IconHeight);
            Width = IconWidth;
            Height = IconHeight;
        }
        
        private void SubscribeToEvents()
        {
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;

        }

        private void UnsubscribeEvents()
        {
            MouseEnter -= OnMouseEnter;
            MouseLeave -= OnMouseLeave;
            ThemeManager.CurrentThemeChanged -= ThemeManager_CurrentThemeChanged;
        }

        private bool _isDisabled;
        /// <summary>
        /// Wraps the text in a TextBlock capped at maxWidth, so a long tooltip wraps instead of
        /// stretching along one line. The other overload shows the string unchanged.
        /// </summary>
        public void SetToolTipText(string tooltipText, int maxWidth)
        {
            var textBlock = new TextBlock { Text = tooltipText, TextWrapping = System.Windows.TextWrapping.Wrap, MaxWidth = maxWidth };

            _tooltip.Content = textBlock;
            ToolTipService.SetToolTip(this, _tooltip);
        }

        public void SetToolTipText(string tooltipText)
        {
            _tooltip.Content = tooltipText;
            ToolTipService.SetToolTip(this, _tooltip);
        }
        
        /// <summary>
        /// Sets _isDisabled so that OnMouseEnter and OnMouseLeave leave Source null instead of
        /// restoring an image.
        /// </summary>
        public void HideIcon()
        {
            Source = null;
            _tooltip.IsEnabled = false;
            _isDisabled = true;
        }

        public void ShowIcon()
        {
            Source = DefaultImage;
            _tooltip.IsEnabled = true;
            _isDisabled = false;
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (_isDisabled)
                return;

            Source = HighlightedImage;
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (_isDisabled)
                return;

            Source = DefaultImage;
        }
    }
}
