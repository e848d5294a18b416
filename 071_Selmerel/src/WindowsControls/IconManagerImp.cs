using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selmerel.Core;

namespace Selmerel.Resources
{
    /// <summary>
    /// The WPF IIconManager the clients set on JaldaLinContext.Client: images and cursors are read by name
    /// from the resource sets of the Selmerel.Resources namespace (as the designer's resource manager reads
    /// them) and handed out as ImageSource. A name that is not found gives null.
    /// </summary>
    public class IconManagerImp : IIconManager
    {
        private readonly ResourceManager _ResMgr;
        private ImageSource _MissingIconImage;

        public IconManagerImp()
            : this(new MultiResourceManager("Selmerel.Resources.FlatUIResources", "Selmerel.Resources.UIResources",
                typeof(MultiResourceManager).Assembly))
        {
        }

        public IconManagerImp(ResourceManager resMgr)
        {
            _ResMgr = resMgr;
        }

        public string STR_IconMissing16
        {
            get { return "IconMissing16"; }
        }

        public object MissingIconImage
        {
            get { return _MissingIconImage ??= ToImageSource(_ResMgr.GetObject(STR_IconMissing16)); }
        }

        public object GetImage(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return ToImageSource(_ResMgr.GetObject(name));
        }

        public object GetImage(string name, ImageMode mode)
        {
            return GetImage(GetImage(name), mode);
        }

        public object GetImage(object image, ImageMode mode)
        {
            var source = ToImageSource(image) as BitmapSource;
            if (source == null || mode != ImageMode.Disabled)
                return source ?? ToImageSource(image);
            return new FormatConvertedBitmap(source, PixelFormats.Gray8, null, 0);
        }

        public object GetProductIcon()
        {
            var path = Environment.ProcessPath;
            if (path == null)
                return null;
            using var icon = System.Drawing.Icon.ExtractAssociatedIcon(path);
            return ToImageSource(icon);
        }

        public object ResizeImage(object image, int width, int height)
        {
            var source = ToImageSource(image) as BitmapSource;
            if (source == null)
                return ToImageSource(image);
            return new TransformedBitmap(source,
                new ScaleTransform((double)width / source.PixelWidth, (double)height / source.PixelHeight));
        }

        public object MakeIcon(object img, int size = 16, bool keepAspRatio = true)
        {
            var source = ToImageSource(img) as BitmapSource;
            if (source == null)
                return ToImageSource(img);
            if (!keepAspRatio)
                return ResizeImage(source, size, size);
            var scale = (double)size / Math.Max(source.PixelWidth, source.PixelHeight);
            return ResizeImage(source, Math.Max(1, (int)(source.PixelWidth * scale)),
                Math.Max(1, (int)(source.PixelHeight * scale)));
        }

        /// <summary>
        /// A cursor resource is the bytes of a .cur/.ani file; an icon or bitmap resource cannot make one.
        /// </summary>
        public Cursor GetCursor(string cursorName)
        {
            var data = _ResMgr.GetObject(cursorName);
            if (data is byte[] bytes)
                return new Cursor(new MemoryStream(bytes));
            if (data is Stream stream)
                return new Cursor(stream);
            return null;
        }

        private static ImageSource ToImageSource(object image)
        {
            switch (image)
            {
                case ImageSource source:
                    return source;
                case System.Drawing.Icon icon:
                    return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                case System.Drawing.Image bitmap:
                    using (var stream = new MemoryStream())
                    {
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        stream.Position = 0;
                        return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    }
                case byte[] bytes:
                    return BitmapFrame.Create(new MemoryStream(bytes), BitmapCreateOptions.None,
                        BitmapCacheOption.OnLoad);
                default:
                    return null;
            }
        }
    }
}
