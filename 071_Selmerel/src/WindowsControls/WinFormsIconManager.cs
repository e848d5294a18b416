using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Static front over the client's IIconManager for WinForms code: the ImageSource images it returns are
    /// encoded to PNG and loaded as System.Drawing images and icons.
    /// </summary>
    public static class WinFormsIconManager
    {
        private static IIconManager IconManagerImp => JaldaLinContext.Client.IconManager;

        public static Image GetImage(string name)
        {
            // Falls back to the missing-icon image when no image is found.
            return ToImage(IconManagerImp.GetImage(name) ?? IconManagerImp.MissingIconImage);
        }

        public static Image ResizeImage(Image image, int width, int height)
        {
            return image == null ? null : new Bitmap(image, width, height);
        }

        public static Icon GetIcon(string name)
        {
            return ToIcon(IconManagerImp.GetImage(name));
        }

        /// <summary>
        /// An icon file holding the image as one PNG frame.
        /// </summary>
        public static Icon ToIcon(object image)
        {
            if (image is Icon icon)
                return icon;
            var bitmap = ToImage(image);
            if (bitmap == null)
                return null;
            using var png = new MemoryStream();
            bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((short)0);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write((byte)(bitmap.Width >= 256 ? 0 : bitmap.Width));
            writer.Write((byte)(bitmap.Height >= 256 ? 0 : bitmap.Height));
            writer.Write((short)0);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write((int)png.Length);
            writer.Write(22);
            writer.Write(png.ToArray());
            stream.Position = 0;
            return new Icon(stream);
        }

        public static Image ToImage(object image)
        {
            switch (image)
            {
                case Image drawingImage:
                    return drawingImage;
                case Icon icon:
                    return icon.ToBitmap();
                case BitmapSource source:
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(source));
                    using (var stream = new MemoryStream())
                    {
                        encoder.Save(stream);
                        stream.Position = 0;
                        // GDI+ reads a bitmap's stream for as long as the bitmap lives: the copy owns its pixels.
                        using var loaded = new Bitmap(stream);
                        return new Bitmap(loaded);
                    }
                default:
                    return null;
            }
        }
    }
}
