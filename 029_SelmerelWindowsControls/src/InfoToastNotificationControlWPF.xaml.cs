using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    internal class InfoToastNotificationControlWPF : ToastNotificationControlWPF
    {
        public InfoToastNotificationControlWPF(ToastNotificationModel model)
        {
            SetParameters(model);
        }

        protected override void SetAppearance()
        {
            base.SetAppearance();
            IconPictureBox.Source = IconManager.GetImage(Selmerel.Localization.Localizable.Images.ToastNotificationInfo);
            IconPictureBoxContainer.Background = (SolidColorBrush)FindResource("ToastNotificationInfoImageBackColor");
        }
    }
}
