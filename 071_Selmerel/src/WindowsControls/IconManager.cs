/*
 * Static WPF facade over the client's icon manager: each call forwards to
 * JaldaLinContext.Client.IconManager and casts the result to ImageSource or Cursor. Both GetImage
 * overloads fall back to the missing-icon image when the lookup gives null. GetIcon,
 * GetProductIcon, ResizeImage and MakeIcon return whatever the manager gives, null included.
 */
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public static class IconManager
    {
        public static ImageSource MissingIconImage
        {
            get { return (ImageSource)IconManagerImp.MissingIconImage; }
        }

        public static string STR_IconMissing16
        {
            get { return IconManagerImp.STR_IconMissing16; }
        }

        private static IIconManager IconManagerImp => JaldaLinContext.Client.IconManager;

        public static ImageSource GetIcon(string iconId)
        {
            return (ImageSource)IconManagerImp.GetImage(iconId);
        }

        public static ImageSource GetProductIcon()
        {
            return (ImageSource)IconManagerImp.GetProductIcon();
        }

        public static ImageSource ResizeImage(ImageSource image, int width, int height)
        {
            return (ImageSource)IconManagerImp.ResizeImage(image, width, height);
        }

        public static ImageSource GetImage(string name, ImageMode mode)
        {
            // A null result stays null through the cast, so the ?? fallback applies; a non-null
            // result that is not an ImageSource throws instead.
            return (ImageSource)IconManagerImp.GetImage(name, mode) ?? MissingIconImage;
        }

        public static ImageSource MakeIcon(ImageSource img, int size = 16, bool keepAspRatio = true)
        {
            return (ImageSource)IconManagerImp.MakeIcon(img, size, keepAspRatio);
        }

        public static Cursor GetCursor(string cursorName)
        {
            // Requires the client's icon manager to be the concrete
            // Selmerel.Resources.IconManagerImp; any other implementation throws
            // InvalidCastException here.
            return ((Selmerel.Resources.IconManagerImp)IconManagerImp).GetCursor(cursorName);
        }

        public static ImageSource GetImage(string imageId)
        {
            return (ImageSource)IconManagerImp.GetImage(imageId) ?? MissingIconImage;
        }
    }
}
