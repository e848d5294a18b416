/*
 * Shows a row-level error in a DataGridRow's header. Setting the attached RowErrorMessage triggers
 * UpdateErrorIconVisibility on the row. That method swaps which header children are visible and
 * sets tooltips from the message. A null, empty or whitespace message counts as no error.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
	public static class DataGridRowExtensions
	{
		public static readonly DependencyProperty RowErrorMessageProperty =
			DependencyProperty.RegisterAttached("RowErrorMessage", typeof(string), typeof(DataGridRowExtensions),
				new PropertyMetadata(null, OnRowErrorMessageChanged));

		public static void SetRowErrorMessage(this UIElement element, string value)
		{
			element.SetValue(RowErrorMessageProperty, value);
		}

		public static string GetRowErrorMessage(UIElement element)
		{
			// A null element reads as an empty string, which the callers treat as no error.
			if (element == null) return string.Empty;
			return (string)element.GetValue(RowErrorMessageProperty);
		}

		private static void OnRowErrorMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not DataGridRow row) return;

			UpdateErrorIconVisibility(row);
		}

		public static void UpdateErrorIconVisibility(DataGridRow row)
		{
			var errorMessage = GetRowErrorMessage(row);

			var header = row.Header as Grid;

			// A header that is not a Grid is left alone, and the row tooltip is also left
			// unchanged.
			if (header == null) return;

			foreach (var child in header.Children)
			{
				UpdateVisibility(child, errorMessage);
			}

			row.ToolTip = string.IsNullOrWhiteSpace(errorMessage) ? null : errorMessage;
		}

		/// <summary>
		/// A Border acts as the error indicator and is shown only when there is a message. Any
		/// other UIElement is shown only when there is none. Images are never touched, so an Image
		/// stays visible in both states.
		/// </summary>
		private static void UpdateVisibility(object child, string errorMessage)
		{
			if (child is Border border)
			{
				border.Visibility = string.IsNullOrWhiteSpace(errorMessage) ? Visibility.Collapsed : Visibility.Visible;
				border.ToolTip = string.IsNullOrWhiteSpace(errorMessage) ? null : errorMessage;
			}
			else if (child is UIElement uIElement and not Image)
			{
				uIElement.Visibility = string.IsNullOrWhiteSpace(errorMessage) ? Visibility.Visible : Visibility.Collapsed;
			}
		}
	}
}
