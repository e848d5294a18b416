/*
 * Success variant of the toast control: it passes its model to SetParameters, keeps the base
 * appearance and then swaps in the success icon and a resource brush behind it.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    class SuccessToastNotificationControlWPF : ToastNotificationControlWPF
    {
        public SuccessToastNotificationControlWPF(ToastNotificationModel model)
        {
            SetParameters(model);
        }

        protected override void SetAppearance()
        {
            base.SetAppearance();

            IconPictureBox.Source = IconManager.GetImage(Localizable.Images.ToastNotificationSuccess);

            // FindResource throws if the key is not found in the resource lookup chain.
            IconPictureBoxContainer.Background = (SolidColorBrush)FindResource("ToastNotificationSuccessImageBackColor");
        }
    }
}
