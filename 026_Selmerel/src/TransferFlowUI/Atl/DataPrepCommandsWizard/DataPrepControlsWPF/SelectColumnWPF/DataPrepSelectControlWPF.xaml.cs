using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataGridViewModels;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses;
using Selmerel.WindowsControls;
using System.ComponentModel;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.SelectColumnWPF
{
	/// <summary>
	/// Interaction logic for DataPrepSelectControlWPF.xaml
	/// </summary>
	public partial class DataPrepSelectControlWPF : BaseDataFlowItemEditorControlWPF
	{
		private ColumnGridWPF _ColumnGridWPF { get; set; }
		private ObservableCollection<NameViewModel> SelectedItems = new ObservableCollection<NameViewModel>();
		
		/// <summary>
		/// Represents the control for the DataPrep Select Command.
		/// </summary>
		public DataPrepSelectControlWPF()
		{
			InitializeComponent();
			// The refresh flag is passed by value, so later changes to it here are not seen by the
			// helper.
			_ColumnGridWPF = new ColumnGridWPF(LayoutGrid,_ModifiedByRefresh);
			SelectedItems.CollectionChanged += SelectedItems_CollectionChanged;
			GroupBoxLayoutEditorSelect.SizeChanged += GroupBoxLayoutEditor2_SizeChanged;
		}

		private void GroupBoxLayoutEditor2_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			AdjustColumnWidths();
		}

		private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only row removals clear grid errors; adds and replacements keep whatever errors are
			// shown.
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				DataGridValidationHelpers.RemoveGridErrors(LayoutGrid);
			}
		}

		/// <summary>
		/// Extracts column names from the DataGrid rows
		/// </summary>
		/// <returns></returns>
		private IEnumerable<string> ExtractCellNamesFromColumnGrid()
		{
			// Blank or whitespace-only rows are left out, so an empty new row never reaches the
			// selected column list.
			return SelectedItems
				.Where(item => !string.IsNullOrWhiteSpace(item.Name))
				.Select(item => item.Name).ToList();
		}

		/// <summary>
		/// Gets selected column properties from columns grid
		/// </summary>
		public GridColumnPropertiesWPF SelectColumnProperties
		{
			// Each read builds a new properties object from the current combo items and rows;
			// PreviouslySelectedColumns is left null.
			get => new GridColumnPropertiesWPF(
				_ColumnGridWPF.ColumnMeta,
				ExtractCellNamesFromColumnGrid()
				);
			set => UpdateSelectControl(value);
		}

		/// <summary>
		/// Sets control based on properties
		/// </summary>
		/// <param name="properties"></param>
		private void UpdateSelectControl(GridColumnPropertiesWPF properties)
		{
			//Properties should always be set before updating controls
			_ColumnGridWPF.ColumnMeta = properties.GridColumns;
			// Setting this filters placeholder names and may run validation against the metadata
			// set on the line above, so the two assignments must stay in this order.
			_ColumnGridWPF.PreviousSelectedColumns = properties.PreviouslySelectedColumns;

			//Build the DataGrid from properties
			LayoutGrid.CanUserDeleteRows = true;
			LayoutGrid.AutoGenerateColumns = false;
			LayoutGrid.Columns.Clear();
			BuildColumnsForDataGridView(properties.GridColumns);
			// ItemsSource is reset to null first so the grid rebinds to the collection after its
			// columns were rebuilt.
			LayoutGrid.ItemsSource = null;
			LayoutGrid.ItemsSource = SelectedItems;

			//Add previously selected columns to the grid
			AddRowsToGridView(_ColumnGridWPF.PreviousSelectedColumns);
		}

		/// <summary>
		// Method to set the columns for the data grid view
		/// </summary>
		/// <param name="columnList"></param>
		private void BuildColumnsForDataGridView(IEnumerable<string> columnList)
		{
			LayoutGrid.Columns.Clear();
			LayoutGrid.AddComboBoxColumn("Column Name(s)", columnList, "Name", false);
			AdjustColumnWidths();
		}
		
		/// <summary>
		/// Ends editing in the DataGrid
		/// </summary>
		public void EndGridEditing()
		{
			// Pending edits are committed before the rows are read, otherwise a half-typed row or
			// a new row would be lost or left out of validation.
			var editableView = CollectionViewSource.GetDefaultView(LayoutGrid.ItemsSource) as IEditableCollectionView;
			if (editableView != null && editableView.IsAddingNew)
			{
				editableView.CommitNew();
			}

			if (editableView != null && editableView.IsEditingItem)
			{
				editableView.CommitEdit();
			}
		}

		/// <summary>
		/// Adds selected columns to the column grid
		/// </summary>
		/// <param name="columnList"></param>
		private void AddRowsToGridView(IEnumerable<string> columnList)
		{
			// The flag is raised while the rows are replaced so handlers can tell a refresh apart
			// from user edits.
			_ModifiedByRefresh = true;

			SelectedItems.Clear();
			foreach (var column in columnList)
			{
				SelectedItems.Add(new NameViewModel { Name = column });
			}
			
			_ModifiedByRefresh = false;
		}
		
		/// <summary>
		/// Validates customized grid for all rows
		/// </summary>
		/// <returns></returns>
		public bool IsPanelValid()
		{
			return _ColumnGridWPF.ValidateAllRows();
		}

		/// <summary>
		/// Method to Cancel dirty rows has been triggered after child window has closed
		/// </summary>
		public void ClearValidationErrors()
		{
			// Row edits are cancelled before cell edits.
			LayoutGrid.CancelEdit(DataGridEditingUnit.Row);
			LayoutGrid.CancelEdit(DataGridEditingUnit.Cell);
		}
		
		private void AdjustColumnWidths()
		{
			try
			{
				// Both margins are counted twice; for a 400 wide box with margins of 5 the space
				// to share is 380.
				var totalWidth = GroupBoxLayoutEditorSelect.ActualWidth - LayoutGrid.Margin.Left * 2 - LayoutGrid.Margin.Right * 2;
				var colCount = LayoutGrid.Columns.Count;
				if (colCount > 0)
				{
					// With one column and a SingleColumnGridWidth of 20 the 380 above becomes a
					// width of 360.
					var colWidth = Math.Max(0, totalWidth / colCount - DataPrepConstants.SingleColumnGridWidth);
					foreach (var column in LayoutGrid.Columns)
					{
						column.Width = new DataGridLength(colWidth);
					}
				}
			}
			catch
			{
			}
		}
	}
}
