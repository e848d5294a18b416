/*
 * Multi-value converter for data-row error display. It expects values as [DataRowView, column
 * name] and uses the parameter to choose the result: "Color" returns a background resource,
 * "ErrorMessage" returns the text, "Visibility" returns Visible or Collapsed. A row-level error
 * takes precedence over the column's error. Any other input returns UnsetValue, so the binding
 * falls back to its default.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selmerel.WindowsControls
{
	public class ErrorInfoConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType,
			object parameter, CultureInfo culture)
		{
			if (values.Length == 2 && values[0] is DataRowView dataRowView && values[1] is string columnName)
			{
				// For a row without errors only the "Visibility" request continues, and it ends as
				// Collapsed when no error text is found.
				if (dataRowView.Row.HasErrors || parameter?.ToString() == "Visibility")
				{
					string rowError = dataRowView.Row.RowError;
					if (!string.IsNullOrEmpty(rowError))
					{
						string error = GetCleanError(rowError);
						return GetErrorObject(parameter, error);
					}

					string columnRowError = dataRowView.Row.GetColumnError(columnName);
					if (!string.IsNullOrEmpty(columnRowError))
					{
						string columnError = GetCleanError(columnRowError);
						return GetErrorObject(parameter, columnError);
					}

					if (parameter?.ToString() == "Visibility")
					{
						return Visibility.Collapsed;
					}
				}
			}

			return DependencyProperty.UnsetValue;
		}

		private object GetErrorObject(object parameter, string error)
		{
			// FindResource throws if either key is missing from the application resources.
			var misyRoseObj = Application.Current.FindResource("MistyRoseColor");
			var lightYellowObj = Application.Current.FindResource("LightYellowColor");
			// Example: "ERROR: bad value" picks MistyRoseColor, while "WARNING: x" or text without
			// a colon picks LightYellowColor.
			var resultColor = BeginsWith(error, "ERROR") ? misyRoseObj : lightYellowObj;

			if (parameter?.ToString() == "Color")
			{
				return resultColor;
			}
			else if (parameter?.ToString() == "ErrorMessage")
			{
				return error;
			}
			else if (parameter?.ToString() == "Visibility")
			{
				return string.IsNullOrEmpty(error) ? Visibility.Collapsed : Visibility.Visible;
			}

			return DependencyProperty.UnsetValue;
		}

		public object[] ConvertBack(object value, Type[] targetTypes,
			object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private string GetCleanError(string error)
		{
			// Removes every "[] " sequence, then trims the result.
			return error.Replace("[] ", string.Empty).Trim();
		}

		private static bool BeginsWith(string message, string errorOrWarningText)
		{
			if (string.IsNullOrEmpty(message))
			{
				return false;
			}

			// Compares only the text before the first colon; a message starting with ":" gives
			// index 0 and so does not match.
			var index = message.IndexOf(":", StringComparison.Ordinal);
			return index > 0 && message.Substring(0, index) == errorOrWarningText;
		}
	}
}
