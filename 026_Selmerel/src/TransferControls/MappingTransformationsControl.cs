/*
 * A user control that lists a map's transformations in a grid. The grid has a combo column for the
 * transformation and a "..." button column. Init builds the columns. RefreshControls refills the
 * rows from Map.Transformations while the _Refresh flag is set, so that value-change events raised
 * by the refill are ignored. Each refill clears the grid and adds one row per transformation,
 * carrying only its name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public partial class MappingTransformationsControl : MappingControlBase 
	{
		public MappingTransformationsControl()
		{
			InitializeComponent();
			dataGridViewTransformations.CellContentClick += DataGridViewTransformations_CellContentClick;
			dataGridViewTransformations.CellValueChanged += DataGridViewTransformations_CellValueChanged;
		}

		/// <summary>
		/// The _Refresh guard depends on RefreshControls setting the flag for the whole duration of
		/// FillGrid.
		/// </summary>
		private void DataGridViewTransformations_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// exit if refreshing the grid injects null values and causes these events to be raised.
			if (_Refresh)
				return;

			// exit if a header cell was clicked
			if (e.RowIndex == -1)
				return;

			DataGridView dataGridView = (DataGridView) sender;
			if (e.ColumnIndex == 0)
			{
				DataGridViewColumn nameColumn = dataGridViewTransformations.Columns[0];
				if (e.RowIndex >= Map.Transformations.Count)
				{
					object newer = dataGridViewTransformations[0, e.RowIndex].Value;
				}
			}
		}

		private void DataGridViewTransformations_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			DataGridView dataGridView = (DataGridView) sender;
			if (dataGridView.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
			{
				int rowIndex = e.RowIndex;
			}
		}

		/// <summary>
		/// Clears any existing columns first, so calling this again does not duplicate them. Column
		/// 0 is the 185-pixel transformation combo and column 1 is the 24-pixel button column.
		/// </summary>
		private void BuildColumns()
		{
			dataGridViewTransformations.Columns.Clear();
			DataGridViewComboBoxColumn compareCombo = new DataGridViewComboBoxColumn();
			compareCombo.Name = "Transformation";
			compareCombo.SortMode = DataGridViewColumnSortMode.Automatic;
			compareCombo.Width = 185;

			dataGridViewTransformations.Columns.Add(compareCombo);

			DataGridViewButtonColumn paramsButton = new DataGridViewButtonColumn();
			paramsButton.Text = "...";
			// Makes every row's button show the column text "...", so rows added by FillGrid need
			// no value for this column.
			paramsButton.UseColumnTextForButtonValue = true;
			paramsButton.SortMode = DataGridViewColumnSortMode.Automatic;
			paramsButton.Width = 24;
			dataGridViewTransformations.Columns.Add(paramsButton);
		}

		protected override void Init()
		{
			BuildColumns();
		}

		protected override void RefreshControls()
		{
			// The flag is reset only after FillGrid returns normally.
			_Refresh = true;
			FillGrid();
			_Refresh = false;
		}

		private void FillGrid()
		{
			dataGridViewTransformations.Rows.Clear();

			FillTransformations();

			// Each row receives only the name for column 0. The combo cell shows it, and the
			// button column shows its fixed text.
			foreach (FlowDocumentItemAction t in Map.Transformations)
				dataGridViewTransformations.Rows.Add(new object[] {t.Name});
		}

		private void FillTransformations()
		{
		}
	}
}
