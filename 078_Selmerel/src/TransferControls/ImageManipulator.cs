using System;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Corner of the base image that an overlay is drawn into.
    /// </summary>
    public enum ImagePosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// Builds composite icons: the base image with a small overlay (shortcut arrow, warning sign)
    /// in one corner.
    /// </summary>
    public class ImageManipulator
    {
        private readonly ImageSource _image;

        public ImageManipulator(ImageSource image)
        {
            _image = image;
        }

        /// <summary>
        /// Returns a new frozen image: the base image with the overlay in the given corner, the
        /// overlay at most half the base's width and height. A missing base or overlay gives the
        /// base image back unchanged.
        /// </summary>
        public ImageSource SuperImposeImage(ImageSource overlay, ImagePosition position)
        {
            if (_image == null || overlay == null)
                return _image;

            double width = _image.Width, height = _image.Height;
            double overlayWidth = Math.Min(overlay.Width, width / 2), overlayHeight = Math.Min(overlay.Height, height / 2);
            double x = position is ImagePosition.TopRight or ImagePosition.BottomRight ? width - overlayWidth : 0;
            double y = position is ImagePosition.BottomLeft or ImagePosition.BottomRight ? height - overlayHeight : 0;

            var group = new DrawingGroup();
            group.Children.Add(new ImageDrawing(_image, new Rect(0, 0, width, height)));
            group.Children.Add(new ImageDrawing(overlay, new Rect(x, y, overlayWidth, overlayHeight)));

            var result = new DrawingImage(group);
            result.Freeze();
            return result;
        }
    }
}
