/*
 * Displays one toast: message and date labels plus close and show-details buttons, styled from
 * theme resources. Subclasses pass a ToastNotificationModel to SetParameters, which stores it and
 * fills both labels on the UI thread. Close raises CloseToastNotificationControl so the host can
 * remove the toast. Show details raises OnToggleTimer with false, displays the full message, then
 * raises it with true. SetAppearance is virtual and runs again on each theme change, so overrides
 * layer their icon and colours on top.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public partial class ToastNotificationControlWPF : BaseUserControlWPF
    {
        public delegate void OnCloseToastNotification();

        public delegate void ToggleTimer(bool enabled);

        /// <summary>
        /// One limit serves two rules: messages shorter than 70 characters may get a wider label,
        /// and messages of 70 or more are cut to their first 70 characters.
        /// </summary>
        private const int MinLengthLimit = 70;
        private const double MaxMessageWidthLimit = 95;
        private const string Ellipse = "...";

        public ToastNotificationModel ToastNotificationModel { get; set; } = new ToastNotificationModel();

        public ToastNotificationControlWPF()
        {
            // InitializeComponent must run first, since SetAppearance and AssignEvents use the
            // named elements it creates. A subclass's SetAppearance override runs here, before
            // that subclass's constructor body.
            InitializeComponent();
            SetAppearance();
            AssignEvents();

            QuaneniaSoftware.Windows.Themes.ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            SetAppearance();
        }


        public event OnCloseToastNotification? CloseToastNotificationControl;
        public event ToggleTimer? OnToggleTimer;

        protected virtual void SetAppearance()
        {
            MessageLabel.Foreground = (SolidColorBrush)FindResource("ToastNotificationLabelColor");
            DateTimeLabel.Foreground = (SolidColorBrush)FindResource("ToastNotificationLabelColor");
            CloseButtonImage.Source = IconManager.GetImage(Localizable.Images.Remove);
            ShowDetailsButtonImage.Source = IconManager.GetImage(Localizable.Images.showdetail);
        }

        protected void AssignEvents()
        {
            CloseButton.Click += CloseButtonOnClick;
            ShowDetailsButton.Click += ShowDetailsButton_Click;
        }

        public int GetToastId() => ToastNotificationModel.ToastId;

        /// <summary>
        /// Changes the id on the stored model object itself, so other holders of that model see it
        /// too.
        /// </summary>
        public void DecrementToastId() => ToastNotificationModel.ToastId -= 1;

        protected virtual void CloseButtonOnClick(object sender, EventArgs e)
        {
            try
            {
                // The close event is raised before both click handlers are detached, so later
                // clicks on either button do nothing.
                CloseToastNotificationControl?.Invoke();
                CloseButton.Click -= CloseButtonOnClick;
                ShowDetailsButton.Click -= ShowDetailsButton_Click;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        protected virtual void ShowDetailsButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The host's timer is paused while the full message is shown and resumed after
                // DisplayMessage returns.
                InvokeToggleTimerEvent(false);
                DisplayMessage();
                InvokeToggleTimerEvent(true);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        protected void InvokeToggleTimerEvent(bool toggleTimer)
        {
            OnToggleTimer?.Invoke(toggleTimer);
        }

        protected void SetParameters(ToastNotificationModel model)
        {
            try
            {
                // Controls may only be touched on their dispatcher thread; from other threads the
                // update is marshalled.
                if (Dispatcher.CheckAccess())
                {
                    SetParametersValues(model);
                }
                else
                {
                    this.InvokeOnUiThreadIfRequired(() => SetParametersValues(model));
                }
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private void SetParametersValues(ToastNotificationModel model)
        {
            // The model is stored first because SetDateTimeLabel reads the stored model, not the
            // argument.
            SetToastNotificationModelProperties(model);
            SetMessageWithLimit(model.ToastMessage);
            SetDateTimeLabel();
        }

        private void SetToastNotificationModelProperties(ToastNotificationModel model)
        {
            ToastNotificationModel = model;
        }


        #region Information

        private void SetMessageWithLimit(string message)
        {
            // A 40-character message on a non-error toast keeps its text and widens the label by
            // 95; 120 characters become the first 70 plus "..."; an error toast with 40 characters
            // changes neither.
            if (IsToastMessageLengthAndTypeValid(message))
            {
                IncreaseMessageLabelWidth();
            }
            else if (IsToastMessageLengthExceedMaxLengthLimit(message))
            {
                message = SetMessage(message);
            }
            SetMessageLabel(message);
        }
        private bool IsToastMessageLengthAndTypeValid(string message)
        {
            var isTypeOfToastNotificationError = this is ErrorToastNotificationControlWPF;
            return message.Length < MinLengthLimit && !isTypeOfToastNotificationError;
        }
        private void IncreaseMessageLabelWidth()
        {
            MessageLabel.Width += MaxMessageWidthLimit;
        }

        private bool IsToastMessageLengthExceedMaxLengthLimit(string message)
        {
            return message.Length >= MinLengthLimit;
        }

        /// <summary>
        /// A message of exactly 70 characters is kept whole but still gets the ellipsis, giving 73
        /// characters.
        /// </summary>
        private static string SetMessage(string message)
        {
            var messageBuilder = new StringBuilder(message.Substring(0, MinLengthLimit));
            messageBuilder.Append(Ellipse);
            return messageBuilder.ToString();
        }
        private void SetMessageLabel(string message)
        {
            MessageLabel.Content = message;
        }

        public virtual void DisplayMessage()
        {
            InfoBoxWPF.ShowMessage(ToastNotificationModel.ToastMessage);
        }

        #endregion

        private void SetDateTimeLabel()
        {
            // Twelve-hour clock with an AM/PM designator; separators and designator follow the
            // current culture.
            DateTimeLabel.Content =
                ToastNotificationModel.DateAndTime.ToString("MM/dd/yyyy hh:mm tt");
        }

    }
}
