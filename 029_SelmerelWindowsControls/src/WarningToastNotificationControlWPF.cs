/*
 * Warning-style toast: it applies the model on construction and sets the warning icon and its
 * background brush on top of the base appearance, including after theme changes.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.WindowsControls
{
    class WarningToastNotificationControlWPF : ToastNotificationControlWPF
    {
        public WarningToastNotificationControlWPF(ToastNotificationModel model)
        {
            SetParameters(model);
        }

        protected override void SetAppearance()
        {
            base.SetAppearance();
            IconPictureBox.Source = IconManager.GetImage(Localizable.Images.ToastNotificationWarning);
            IconPictureBoxContainer.Background = (SolidColorBrush)FindResource("ToastNotificationWarningImageBackColor");
        }
    }
}
