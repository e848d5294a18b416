/*
 * One-way converter that turns a bool into a small icon: false gives the collapse image and true
 * gives the expand image.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using static Selmerel.WindowsControls.IconManager;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class BoolToExpandCollapseConverter : IValueConverter
	{
        /// <summary>
        /// Both icons are loaded once, when the converter instance is created.
        /// </summary>
        public readonly ImageSource ExpandImage = GetIcon(Images.ExpandSmall);
		public readonly ImageSource CollapseImage = GetIcon(Images.CollapseSmall);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            // Null or any non-bool value returns null, so no image is shown.
            if (!(value is bool?))
            {
                return null;
            }

            if (! (value is bool) || (bool)value == false)
            {
	            return CollapseImage;
            }

            return ExpandImage;
        }

        /// <summary>
        /// One-way only; a two-way binding that writes back throws here.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
		   object parameter, System.Globalization.CultureInfo culture)
        {
			throw new NotImplementedException();
        }
	}
}
