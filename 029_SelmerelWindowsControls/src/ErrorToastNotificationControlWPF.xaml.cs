using System;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Toast variant for errors; its details button opens the full error dialog.
    /// </summary>
    internal class ErrorToastNotificationControlWPF :  ToastNotificationControlWPF
    {

        public ErrorToastNotificationControlWPF(ToastNotificationModel model)
        {
            SetParameters(model);
        }
        protected override void SetAppearance()
        {
            base.SetAppearance();
            IconPictureBox.Source = IconManager.GetImage(Selmerel.Localization.Localizable.Images.ToastNotificationError);
            IconPictureBoxContainer.Background = (SolidColorBrush)FindResource("ToastNotificationErrorImageBackColor");
        }
        /// <summary>
        /// The auto-close timer is paused while the dialog is open, so the toast does not close
        /// behind it.
        /// </summary>
        protected override void ShowDetailsButton_Click(object sender, EventArgs e)
        {
            InvokeToggleTimerEvent(false);
            DisplayMessage();
            InvokeToggleTimerEvent(true);
        }
        /// <summary>
        /// Uses the exception overload only when the model carries an exception, so plain error
        /// messages still open a dialog.
        /// </summary>
        public override void DisplayMessage()
        {

            if (ToastNotificationModel.Exception == null)
                InfoBoxWPF.ShowError(ToastNotificationModel.ToastMessage);
            else
                InfoBoxWPF.ShowError(ToastNotificationModel.Exception, ToastNotificationModel.ToastMessage);
        }
    }
}
