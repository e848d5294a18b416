/*
 * Shows a small fixed-size error icon next to a control and puts the error text in its tooltip.
 * The icon stays collapsed until SetToolTipErrorText receives non-empty text, and ClearError hides
 * it again by passing an empty string. Each control creates one ToolTip and replaces its content
 * on every call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.UserInterface.WPF
{
    public class ErrorProviderWPF : SelmerelDynamicImage
    {
        private const int IconWidth = 12;
        private const int IconHeight = 12;
        private readonly System.Windows.Controls.ToolTip _tooltip;

        #region Constructors

        public ErrorProviderWPF()
        {
            InitializeImageProperties();
            Visibility = Visibility.Collapsed;

            _tooltip = new System.Windows.Controls.ToolTip();
        }

        #endregion

        #region Methods

        private void InitializeImageProperties()
        {
            Source = ErrorImage;
            Width = IconWidth;
            Height = IconHeight;
        }

        public void SetToolTipErrorText(string tooltipText)
        {
            // Hide image if the error text is null or an empty string
            if (string.IsNullOrEmpty(tooltipText))
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            Visibility = Visibility.Visible;
            _tooltip.Content = tooltipText;
            ToolTipService.SetToolTip(this, _tooltip);
        }

        public void ClearError()
        {
            SetToolTipErrorText(string.Empty);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Static, so the icon is loaded once and shared by all instances; static initializers run
        /// before the first constructor, so InitializeImageProperties finds this field already set.
        /// </summary>
        private static readonly ImageSource ErrorImage =
            WindowsControls.IconManager.GetImage(Localizable.Images.ErrorInfo);

        #endregion
    }
}
