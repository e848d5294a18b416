/*
 * Popup base classes: SelmerelPopup sizes the title and content and slides its parent view up or
 * down for the on-screen keyboard. SelmerelProgressPopup builds a three-row grid of activity
 * indicator, progress bar and message, with an optional cancel button. Cancelling, by button or
 * through Cancel(), goes through OnCancel, which cancels the token source when one was given.
 * Message and Progress are write-only and update the controls directly.
 */
using System;
using System.Threading;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class SelmerelPopup : BasePopup
    {
        public SelmerelPopup()
        {
            _title.FontSize = SelmerelSizes.Small;
            _content.Padding = SelmerelSizes.PopupPadding;
        }

        /// <summary>
        /// Animates the parent view's vertical translation to y over 500 with cubic easing-out;
        /// negative values move it up.
        /// </summary>
        void TranslateY(double y)
        {
            (Parent as View).TranslateTo(0, y, 500, Easing.CubicOut);
        }

        protected void OnKeyboardShow()
        {
            // Lifts the parent by the configured amount so the popup stays above the keyboard;
            // OnKeyboardHide returns it to 0.
            TranslateY(-SelmerelSizes.ShowKeyboardTranslation);
        }
        protected void OnKeyboardHide()
        {
            TranslateY(0);
        }
    }

    public class SelmerelProgressPopup : SelmerelPopup, IProgressPopup
    {
        private readonly CancellationTokenSource _cts;

        public SelmerelProgressPopup(CancellationTokenSource cts = null, bool isRunning = true, string cancel = null)
        {
            _cts = cts;

            Title = Localization.Current.general_jaldalin;
            var g = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };


            var indicator = new ActivityIndicator
            {
                Color = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsRunning = isRunning,
                IsVisible = isRunning
            };
            // Each child is added and then placed by Grid.SetRow: indicator in row 0, bar in row
            // 1, message in row 2.
            ViewExtensions.Children_Add(g, indicator, 0, 0);

            // Hidden until Progress is set above zero.
            _progressBar = new ProgressBar
            {
                IsVisible = false,
                ProgressColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center
            };
            ViewExtensions.Children_Add(g, _progressBar, 0, 0);
            Grid.SetRow(_progressBar, 1);

            _message = new SelmerelLabel
            {
                Margin = 4,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center
            };
            ViewExtensions.Children_Add(g, _message, 0, 0);
            Grid.SetRow(_message, 2);

            Content = g;
            // The button appears if either a token source or a caption is given; without a token
            // source it only calls OnCancel, which does nothing here unless a subclass overrides
            // it.
            if (_cts != null || cancel != null)
                AddButton(cancel ?? Localization.Current.general_cancel, CancelHandler);
        }

        private void CancelHandler(object sender, EventArgs e)
        {
            OnCancel();
        }

        public void Cancel()
        {
            OnCancel();
        }

        /// <summary>
        /// Both the button and Cancel() land here, so subclasses can hook one place.
        /// </summary>
        protected virtual void OnCancel()
        {
            _cts?.Cancel();
        }

        private readonly SelmerelLabel _message;

        public string Message
        {
            set => _message.Text = value;
        }

        private readonly ProgressBar _progressBar;

        /// <summary>
        /// A value of 0 hides the bar; 0.5 shows it half filled.
        /// </summary>
        public double Progress
        {
            set
            {
                try
                {
                    _progressBar.IsVisible = value > 0;
                    _progressBar.Progress = value;
                }
                catch (Exception)
                {
                }
            }
        }

    }
}
