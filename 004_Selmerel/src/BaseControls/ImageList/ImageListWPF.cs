/*
 * Resolves string keys to WPF images at a fixed pixel size and caches each result per key.
 * GetImage looks the key up in Images and uses FallBackImage when the key is absent. It wraps the
 * bitmap in a SelmerelDynamicImage, scaling it with a TransformedBitmap when its pixel size
 * differs from ImageSize. The cache is checked before Images on every call, so a key keeps
 * returning the same instance even if Images or FallBackImage change afterwards.
 */
using Selmerel.UserInterface;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Selmerel.BaseControls.ImageList
{
    public class ImageListWPF
    {
        public Dictionary<string, object> Images { get; set; } = new Dictionary<string, object>();
        public List<ImageSource> ImageList { get; set; } = new List<ImageSource>();
        public ImageSource FallBackImage { get; set; }
        public Size ImageSize { get; }

        /// <summary>
        /// Keyed like Images, but it also holds fallback results stored under keys that Images did
        /// not contain at the time.
        /// </summary>
        private readonly ConcurrentDictionary<string, SelmerelDynamicImage> _imageCache = new ConcurrentDictionary<string, SelmerelDynamicImage>();

        public ImageListWPF(Size imageSize)
        {
            this.ImageSize = imageSize;
        }

        public ImageListWPF()
        {
            // Without an explicit size, images are normalised to 16 by 16 pixels.
            this.ImageSize = new Size(16, 16);
        }

        public SelmerelDynamicImage GetImage(string key)
        {
            // A null key, or an unknown key with no fallback, returns null and caches nothing.
            if (key == null || (Images.ContainsKey(key) == false && FallBackImage == null))
            {
                return null;
            }

            if (key != null && _imageCache.TryGetValue(key, out SelmerelDynamicImage cachedImage))
            {
                return cachedImage;
            }

            BitmapSource bitmapSource = null;

            if(Images.ContainsKey(key) == false && FallBackImage != null)
            {
                bitmapSource = (BitmapSource)FallBackImage;
            }
            else
            {
                ImageSource imageSource = (ImageSource)Images[key];

                if (imageSource != null)
                {
                    bitmapSource = (BitmapSource)imageSource;
                }
                else
                {
                    // A key mapped to null returns null without caching, so a later non-null entry
                    // for that key is still picked up.
                    return null;
                }
            }

            SelmerelDynamicImage imageToReturn;

            if (bitmapSource.PixelWidth == ImageSize.Width && bitmapSource.PixelHeight == ImageSize.Height)
            {
                imageToReturn = new SelmerelDynamicImage
                {
                    Source = bitmapSource
                };
            }
            else
            {
                // Each scale factor is the target size divided by the source size for that axis. A
                // 32 by 24 bitmap with ImageSize 16 by 16 gets 0.5 horizontally and about 0.667
                // vertically.
                var scaledBitmapSource = new TransformedBitmap(bitmapSource,
                    new ScaleTransform(ImageSize.Width / bitmapSource.PixelWidth,
                        ImageSize.Height / bitmapSource.PixelHeight));

                imageToReturn = new SelmerelDynamicImage
                {
                    Source = scaledBitmapSource
                };
            }

            if (key != null)
            {
                // If another thread cached the same key in the meantime, TryAdd keeps that first
                // entry, but this call still returns its own instance.
                _imageCache.TryAdd(key, imageToReturn);
            }

            return imageToReturn;
        }
    }
}
