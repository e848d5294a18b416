/*
 * A multi-value converter that expects exactly two bound values, an ImageListWPF and a string key.
 * It returns the image stored under that key when that image is an ImageSource.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Selmerel.BaseControls.ImageList;

namespace Selmerel.TransferControls;

class IndexToImageConverter : IMultiValueConverter
{
    public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values == null || values.Length != 2)
            return null;

        if (values[0] is ImageListWPF imageList)
        {
            var index = values[1] as string;
            if (index != null && imageList.Images.TryGetValue(index, out var image))
            {
                if (image is ImageSource iconImage)
                    return iconImage;
            }
        }

        // Any other value count, wrong type, null or missing key, or a non-ImageSource entry
        // returns null.
        return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
