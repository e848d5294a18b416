/*
 * Shows a toolbox entry's title, description and optional read-more and video links in a popup.
 * The constructor wraps the control in a Popup. ReInitialize fills the content, or hides the popup
 * when the description is blank, and Show opens it at the given coordinates. A 200 ms
 * DispatcherTimer hides it after the pointer leaves unless the pointer returns first. Clicking a
 * link opens it in an IDE browser document and hides the tooltip. _isVisible records whether Show
 * or Hide ran last, so StartHideTimer arms the timer only while shown.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI
{
    public partial class ToolboxTooltipWPF : BaseUserControlWPF
    {
        /// <summary>
        /// The null-forgiving initializer only quiets nullable warnings; the constructor assigns
        /// the real popup.
        /// </summary>
        private Popup _popup = null!;
        private readonly DispatcherTimer _hideTimer;
        private bool _isVisible;

        public ToolboxTooltipWPF()
        {
            InitializeComponent();
            imageBoxVideo.Source = IconManager.GetImage(Localizable.Images.tutorial);
            imageBoxReadmore.Source = IconManager.GetImage(Localizable.Images.readmore);

            // StaysOpen keeps the popup from closing on outside clicks, so only Hide closes it;
            // Absolute placement makes the offsets screen-relative.
            _popup = new Popup
            {
                Child = this,
                AllowsTransparency = true,
                Placement = PlacementMode.Absolute,
                StaysOpen = true,
                IsOpen = false,
            };

            // The timer fires once per start, because the Hide it calls also stops the timer.
            _hideTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            _hideTimer.Tick += (s, e) => Hide();

            this.tooltipDescriptionText.GotFocus += LabelDescription_GotFocus;
        }

        public void ReInitialize(string title, string description, string readMoreLink, string videoLink)
        {
            // A blank description hides the popup and leaves the previous title and links in
            // place.
            if (string.IsNullOrWhiteSpace(description))
            {
                Hide();
                return;
            }

            // The trailing colon is trimmed again in the click handlers, so a title "Map" yields
            // document text ending in "Map".
            tooltipTitle.Text = title + ":";
            tooltipDescriptionText.Text = description;

            // Links are filled even when blank; AddHyperlinkInfo then sets a null target, and the
            // visibility lines below hide them.
            AddHyperlinkInfo(hyperLinkReadmore, Localizable.Strings.ReadMore1, readMoreLink);
            AddHyperlinkInfo(hyperLinkVideo, Localizable.Strings.VideoTutorial1, videoLink);

            bool hasReadMore = !string.IsNullOrWhiteSpace(readMoreLink);
            tooltipReadMore.Visibility = imageBoxReadmore.Visibility = hasReadMore ? Visibility.Visible : Visibility.Collapsed;

            bool hasVideo = !string.IsNullOrWhiteSpace(videoLink);
            tooltipVideoLink.Visibility = imageBoxVideo.Visibility = hasVideo ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Show(System.Windows.Point position)
        {
            // Stopping the timer keeps a hide armed before this call from closing the freshly
            // shown popup.
            _hideTimer.Stop();
            _isVisible = true;

            // Position popup at the specified logical coordinates
            _popup.HorizontalOffset = position.X;
            _popup.VerticalOffset = position.Y;

            _popup.IsOpen = true;
        }

        public void Hide()
        {
            _hideTimer.Stop();
            _isVisible = false;
            _popup.IsOpen = false;
        }

        public void StartHideTimer()
        {
            // Stop then Start restarts the full 200 ms countdown instead of letting a running
            // countdown continue.
            if (_isVisible)
            {
                _hideTimer.Stop();
                _hideTimer.Start();
            }
        }

        public void StopHideTimer()
        {
            _hideTimer.Stop();
        }


        private void HyperLink_ReadMoreClicked(object sender, RequestNavigateEventArgs e)
        {
            // A null or empty URI leaves the event unhandled and the tooltip open.
            if (!string.IsNullOrEmpty(e.Uri?.ToString()))
            {
                e.Handled = true;

                var documentWindow = (DocumentWindowBrowserBaseWPF)IdeManager.Instance.CreateDocument(nameof(DocumentWindowBrowserBaseWPF), true);
                documentWindow.HomeUri = e.Uri;
                documentWindow.Text = Localizable.Strings.ReadMore + this.tooltipTitle.Text.TrimEnd(':');

                Hide();
            }
        }

        private void HyperLink_VideoTutorialsClicked(object sender, RequestNavigateEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Uri?.ToString()))
            {
                var documentWindow = (DocumentWindowBrowserBaseWPF)IdeManager.Instance.CreateDocument(nameof(DocumentWindowBrowserBaseWPF), true);
                documentWindow.HomeUri = e.Uri;
                documentWindow.Text = Localizable.Strings.VideoTutorial + tooltipTitle.Text.TrimEnd(':');
                Hide();

                e.Handled = true;
            }
        }


        private void LabelDescription_GotFocus(object sender, EventArgs e)
        {
            this.tooltipTitle.Focus();
        }

        /// <summary>
        /// Moving the pointer over the popup cancels a pending hide, so the links stay clickable.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            StopHideTimer();
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            StartHideTimer();
        }

        private void AddHyperlinkInfo(Hyperlink hyperlink, string text, string url)
        {
            hyperlink.Inlines.Clear();
            // A non-blank string that is not an absolute URI makes new Uri throw
            // UriFormatException.
            hyperlink.NavigateUri = string.IsNullOrWhiteSpace(url) ? null : new Uri(url);
            // A null text becomes an empty run, so the link still gets an inline.
            hyperlink.Inlines.Add(text ?? "");
        }
    }
}
