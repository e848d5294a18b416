/*
 * WPF converter that turns a string resource key into the image IconManager returns for it. Null
 * and non-string values give null, so no image is shown. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Converters
{
    /// <summary>
    /// Converts a resource key string to an actual image using IconManager.
    /// </summary>
    public class ResourceKeyToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string resourceKey)
            {
                return IconManager.GetImage(resourceKey);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
