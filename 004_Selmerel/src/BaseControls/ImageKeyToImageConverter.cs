/*
 * WPF binding converter that turns a node's image key into an image source by asking the tree
 * passed as the converter parameter. A non-string value, or a parameter that is not a
 * TreeViewBaseWPF, yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Convert image key to the tree's node image source
    /// </summary>
    public class ImageKeyToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string key) || !(parameter is TreeViewBaseWPF tree))
            {
                return null;    
            }

            return tree.GetNodeImage(key)?.Source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
