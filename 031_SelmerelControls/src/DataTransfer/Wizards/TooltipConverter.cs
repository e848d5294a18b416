/*
 * Shows the first validation error's content as a tooltip and returns null when there are no
 * errors.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class TooltipConverter:IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		if (value != null)
		{
			// Any value that is not a non-empty ReadOnlyObservableCollection<ValidationError>
			// falls through to null.
			if ((value as ReadOnlyObservableCollection<ValidationError>) is { Count: > 0 } errors)
			{
				return errors[0].ErrorContent;
			}
		}

		return null;
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
}
