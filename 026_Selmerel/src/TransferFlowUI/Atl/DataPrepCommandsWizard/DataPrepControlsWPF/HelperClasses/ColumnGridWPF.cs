/*
 * Wraps a DataGrid whose one combo-box column offers the available column names, and whose items
 * are plain strings. Setting ColumnMeta rebuilds that column and keeps the list as its
 * ItemsSource, and the getter reads it back. Set ColumnMeta before PreviousSelectedColumns,
 * because that setter checks the previous names against ColumnMeta. If any previous name is gone
 * from ColumnMeta, the setter runs ValidateAllRows at once. Each selection change clears the
 * new-item placeholder error.
 */
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Binding = System.Windows.Data.Binding;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses
{
	/// <summary>
	/// Provides method and properties related to column columns
	/// </summary>
	public class ColumnGridWPF
	{
		private IEnumerable<string> _PreviousSelectedColumns;
		public DataGrid LayoutGrid { get; set; }
		private bool _ModifiedByRefresh { get;  set; }
		private readonly string _FieldName = Localizable.Strings.ColumnNames;

		/// <summary>
		/// Constructor for WPF ColumnGridWPF
		/// </summary>
		public ColumnGridWPF(DataGrid dataGrid, bool modifiedByRefresh)
		{
			LayoutGrid = dataGrid;
			_ModifiedByRefresh = modifiedByRefresh;
			LayoutGrid.SelectionChanged += LayoutGrid_SelectionChanged;
		}

		/// <summary>
		/// Clears the new item placeholder error when user changes grid selection
		/// </summary>
		private void LayoutGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			DataGridValidationHelpers.ClearNewItemPlaceHolderError(LayoutGrid);
		}

		/// <summary>
		/// Sets column metadata
		/// </summary>
		public IEnumerable<string> ColumnMeta
		{
			set => AddMetaInColumnFields(value);

			// Returns an empty sequence when there are no columns, the first column is not a combo
			// box, or its ItemsSource is not a string sequence. It is empty after ColumnMeta was
			// set to null.
			get => LayoutGrid.Columns.Count == 0 
				? Enumerable.Empty<string>() 
				: (LayoutGrid.Columns[0] as DataGridComboBoxColumn)?.ItemsSource as IEnumerable<string> ?? Enumerable.Empty<string>();
		}

		public IEnumerable<string> PreviousSelectedColumns
		{
			get => _PreviousSelectedColumns;

			set
			{
				// Filtering runs first, so the check below sees names without the default
				// placeholder.
				_PreviousSelectedColumns = RemoveDefaultColumnName(value);
				CheckPreviousSelectedColumnsExistInCurrentMeta();
			}
		}

		/// <summary>
		/// Gets the current values of the grid
		/// </summary>
		public IEnumerable<string> CurrentValues
		{
			get => GetCurrentRows();
			set
			{
				if (value == null) return;
				FillGrid(value);
			}
		}

		public event EventHandler<EventArgs> RowAdded;

		private void FillGrid(IEnumerable<string> rows)
		{
			var columnNames = rows.ToList();
			var count = columnNames.Count;
			// An empty input returns before the clear, so the rows already in the grid stay.
			if (count == 0) return;

			_ModifiedByRefresh = true;

			// Existing items are removed so the grid holds exactly the given names, in order.
			LayoutGrid.Items.Clear();
			for (var i = 0; i < count; i++)
			{
				LayoutGrid.Items.Add(columnNames[i]);
			}

			_ModifiedByRefresh = false;
		}

		private IEnumerable<string> GetCurrentRows()
		{ 
			return LayoutGrid.Items.OfType<string>().ToList();
		}

		/// <summary>
		/// Adds column meta into combobox fields
		/// </summary>
		/// <param name="columnMeta"></param>
		private void AddMetaInColumnFields(IEnumerable<string> columnMeta)
		{
			_ModifiedByRefresh = true;

			// All columns are dropped, so the grid is left with only the new combo-box column.
			LayoutGrid.Columns.Clear();

			var columnNameCombo = new DataGridComboBoxColumn
			{
				ItemsSource = columnMeta?.ToList()
			};

			LayoutGrid.Columns.Add(columnNameCombo);

			_ModifiedByRefresh = false;
		}

		private void CheckPreviousSelectedColumnsExistInCurrentMeta()
		{
			if (PreviousSelectedColumns == null || ColumnMeta == null)
				return;

			if (!PreviousSelectedColumns.Any())
				return;

			// Example: previous {"Id","Region"} against meta {"Id"} fails here, because "Region"
			// is missing, so validation runs.
			if(PreviousSelectedColumns.All(column => ColumnMeta.Contains(column)))
				return;

			ValidateAllRows();
		}
		
		private static IEnumerable<string> RemoveDefaultColumnName(IEnumerable<string> source)
		{
			// Null input returns null. The match is a case-sensitive substring, so "ColumnName2"
			// is removed too.
			return source?.ToList().Where(column => !column.Contains("ColumnName")).ToList();
		}
		
		/// <summary>
		/// Validates all rows of the grid.
		/// </summary>
		public bool ValidateAllRows()
		{
			var firstRowNullValidationRule = new NoRowsSelectedValidationRule(LayoutGrid,
				Localizable.Strings.ColumnSettingsValidationFirstRowNull);
			var duplicateColumnRule =
				new DuplicateRowsSpecificIndexValidationRule(LayoutGrid, _FieldName, Localizable.Strings.ColumnSettingsDuplicate);
			var columnIsEmptyValidationRule = new IsEmptyColumnValidationRule(LayoutGrid,
				new List<string> { DataPrepConstants.Name }, Localizable.Strings.ColumnSettingsValidationColumnEmpty);

			// Any earlier rules are replaced, so each call checks exactly these three.
			LayoutGrid.RowValidationRules.Clear();
			LayoutGrid.RowValidationRules.Add(firstRowNullValidationRule);
			LayoutGrid.RowValidationRules.Add(duplicateColumnRule);
			LayoutGrid.RowValidationRules.Add(columnIsEmptyValidationRule);

			var triggerResult = DataGridValidationHelpers.TriggerGridRules(LayoutGrid, Localizable.Strings.ColumnSettingsValidationFirstCell);
			// The rules are removed again after triggering, so they act only during this explicit
			// call.
			LayoutGrid.RowValidationRules.Clear();
			return triggerResult;
		}
	}
}
