/*
 * Static helpers that walk the WPF visual tree, read one pixel of an image under a point, and pick
 * black or white text for a background colour.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selmerel.Core;

namespace Selmerel.BaseControls.UIHelper
{
    public static class UIHelper
    {
        /// <summary>
        /// Depth-first search for the first descendant of type T, optionally with a given Name; a
        /// null or empty name accepts the first T found. The descendants of a T whose name does not
        /// match are not searched. Returns null for a null parent or when nothing matches.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child as T == null)
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    if (child is not FrameworkElement frameworkElement || frameworkElement.Name != childName)
                    {
                        continue;
                    }

                    foundChild = (T)child;
                    break;
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }

        /// <summary>
        /// Returns the nearest ancestor of type T, not counting child itself, or null once the walk
        /// reaches the root.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
            {
                return null;
            }

            if (parentObject is T parentT)
            {
                return parentT;
            }
            else
            {
                return FindVisualParent<T>(parentObject);
            }
        }

        public static bool VisibilityToBoolConversion(Visibility visibility)
        {
            return visibility == Visibility.Visible;
        }


        public static Color GetPixelColor(this Selmerel.UserInterface.SelmerelDynamicImage _image, BitmapSource bitmapSource,
            Point position)
        {
            // Maps a point in the element's layout units to bitmap pixels by ratio. A 200 pixel
            // wide bitmap shown 100 units wide turns X 25 into pixel 50.
            var x = (int)(position.X * bitmapSource.PixelWidth / _image.ActualWidth);
            var y = (int)(position.Y * bitmapSource.PixelHeight / _image.ActualHeight);

            var pixel = new byte[4];
            var rect = new Int32Rect(x, y, 1, 1);

            bitmapSource.CopyPixels(rect, pixel, 4, 0);
            // The bytes are read as blue, green, red and alpha, which matches 32-bit BGRA formats
            // such as Bgra32.
            return Color.FromArgb(pixel[3], pixel[2], pixel[1], pixel[0]);
        }

        public static Color ForegroundForBackground(System.Windows.Media.Color bg)
        {
            // A weighted sum with green weighted heaviest, ranging from 0 to 2550, where any total
            // below 500 counts as a dark background. Pure blue gives 255 and white text, while
            // pure red gives 510 and black text.
            int total = bg.R * 2 + bg.G * 7 + bg.B;
            return total < 500 ? Colors.White : Colors.Black;
        }
    }
}
