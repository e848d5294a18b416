using System.Windows.Media;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Sizing of toolbar images.
    /// </summary>
    internal static class ImageSourceExtensions
    {
        /// <summary>
        /// Scales the image to 20 by 20, the size of the other toolbar button images.
        /// </summary>
        public static ImageSource ResizeImage(this ImageSource image)
        {
            return image.ResizeImage(20, 20);
        }

        public static ImageSource ResizeImage(this ImageSource image, int width, int height)
        {
            return IconManager.ResizeImage(image, width, height);
        }
    }
}
