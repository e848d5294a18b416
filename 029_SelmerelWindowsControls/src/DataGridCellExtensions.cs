/*
 * Attached-property and visual-tree helpers for WPF data grids. An attached edit-mode flag on a
 * cell opens or closes the first popup in the cell's visual tree. On opening, it also focuses the
 * tree control inside that popup. FindParent and FindVisualChild walk up and down the visual tree,
 * and that edit-mode handler uses them. Two ToDataTable overloads build a column array, from grid
 * columns or from column descriptions, and pass it to the shared ToDataTable call. A last helper
 * gives a combo column's editing combo box a fixed list of items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.DataContracts.Base;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	public static class DataGridCellExtensions
	{
		/// <summary>
		/// The default is false, so a cell reacts only when the flag is set to true, and again when
		/// it goes back to false.
		/// </summary>
		public static readonly DependencyProperty IsInEditModeProperty =
			DependencyProperty.RegisterAttached(
				"IsInEditMode", typeof(bool), typeof(DataGridCellExtensions),
				new UIPropertyMetadata(false, OnIsInEditModeChanged));

		public static bool GetIsInEditMode(DataGridCell cell)
		{
			return (bool)cell.GetValue(IsInEditModeProperty);
		}

		public static void SetIsInEditMode(this DataGridCell cell, bool value)
		{
			cell.SetValue(IsInEditModeProperty, value);
		}

		/// <summary>
		/// Opening is queued at Render priority, so the cell's template content exists before the
		/// popup is searched for; closing runs at once.
		/// </summary>
		private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is DataGridCell cell && (bool)e.NewValue)
			{
				cell.Dispatcher.BeginInvoke(new Action(() =>
				{
					var popup = FindVisualChild<Popup>(cell);
					if (popup != null)
					{
						popup.IsOpen = true;

						var textBox = FindVisualChild<ObjectTreeWPF>(popup);
						textBox?.Focus();
					}
				}), System.Windows.Threading.DispatcherPriority.Render);
			}
			else if (d is DataGridCell cellWithFalse && !(bool)e.NewValue)
			{
				var popup = FindVisualChild<Popup>(cellWithFalse);
				if (popup != null)
				{
					popup.IsOpen = false;
				}
			}
		}

		/// <summary>
		/// Returns the nearest visual ancestor of type T, never the child itself, or null when the
		/// root is reached or the child is null.
		/// </summary>
		public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
		{
			if (child == null) return null;
			DependencyObject parentObject = VisualTreeHelper.GetParent(child);

			if (parentObject == null) return null;

			T parent = parentObject as T;
			if (parent != null)
			{
				return parent;
			}

			return FindParent<T>(parentObject);
		}
		/// <summary>
		/// Each column's type is the type of the property named by its binding path, looked up on
		/// the runtime type's first generic argument. It is string when there is no such property,
		/// no binding path, or a nested path such as "A.B".
		/// </summary>
		public static DataTable ToDataTable(this IEnumerable<IHasUniqueId> data, ObservableCollection<DataGridColumn> columns)
		{
			var dataColumns = new DataColumn[columns.Count];
			foreach (var column in columns)
			{
				var columnType = typeof(string); 
				
				if (column is DataGridBoundColumn { Binding: System.Windows.Data.Binding exColumnBinding } && !string.IsNullOrEmpty(exColumnBinding.Path.Path))
				{
					var cName = exColumnBinding.Path.Path;
					var propertyInfo = data.GetType().GetGenericArguments()[0].GetProperty(cName);
					if (propertyInfo != null)
					{
						columnType = propertyInfo.PropertyType;
					}
				}
				
				// The header's ToString becomes the column name, and each column keeps its
				// position in the grid's column list.
				dataColumns[columns.IndexOf(column)] = new DataColumn(column.Header.ToString(), columnType);
			}

			return data.ToDataTable(dataColumns);
		}

		public static DataTable ToDataTable(this IEnumerable<IHasUniqueId> data, List<ColumnData> columns)
		{
			var dataColumns = new DataColumn[columns.Count];
			foreach (var column in columns)
			{
				dataColumns[columns.IndexOf(column)] = new DataColumn(column.DataPropertyName, column.ValueType);
			}

			return data.ToDataTable(dataColumns);
		}

		/// <summary>
		/// Depth-first, pre-order search that never tests the parent itself; a child is checked
		/// before its own descendants, and the first match found wins.
		/// </summary>
		public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
		{
			for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				if (child is T result) return result;

				var childOfChild = FindVisualChild<T>(child);
				if (childOfChild != null) return childOfChild;
			}

			return null;
		}
		
		/// <summary>
		/// Replaces any existing editing-element style, so every combo box created while editing
		/// shows exactly the given list.
		/// </summary>
		public static void SetComboColumnItemSource(DataGridComboBoxColumn comboColumn, List<string> itemSourceList)
		{
			var comboFactory = new FrameworkElementFactory(typeof(ComboBox));
			comboFactory.SetValue(ItemsControl.ItemsSourceProperty, itemSourceList);

			comboColumn.EditingElementStyle = new Style(typeof(ComboBox));
			comboColumn.EditingElementStyle.Setters.Add(new Setter(ItemsControl.ItemsSourceProperty, itemSourceList));
		}
	}
}
