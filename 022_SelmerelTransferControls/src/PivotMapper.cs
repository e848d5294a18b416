/*
 * Edits a many-to-one mapper's pivot settings: the key fields that group source records, the
 * number of mapping groups, and an optional pivot field whose source values pick the group for
 * each record. RefreshView copies the mapper's state into the controls with _Refreshing set, so
 * the handlers ignore those programmatic changes; user edits then flow back through the handlers
 * into RecordMapper and Setting.Mapper. Handlers that change structure, such as the group count or
 * the pivot field, call RefreshView again to resync every control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public partial class PivotMapper : MapPropertiesBase
	{
		/// <summary>
		/// Set only while RefreshView runs; each handler returns early on it, so filling the
		/// controls doesn't write values back or recurse into RefreshView.
		/// </summary>
		private bool _Refreshing;

		public PivotMapper()
		{
			InitializeComponent();
			if (DesignMode)
				return;

			numericUpDownMappingSetCount.ValueChanged += numericUpDownMappingSetCount_ValueChanged;
			numericUpDownMappingSetCount.TextChanged += numericUpDownMappingSetCount_TextChanged;
			dataGridViewMappingGroups.CurrentCellChanged += dataGridViewMappingGroups_CurrentCellChanged;
			dataGridViewMappingGroups.CellValueChanged += dataGridViewMappingGroups_CellValueChanged;

			SelectedMappingSetChanged += PivotMapper_SelectedMappingSetChanged;

			comboBoxManyToOneDriverField.SelectedIndexChanged += comboBoxManyToOneDriverField_SelectedIndexChanged;
			buttonFillPivotFieldValues.Click += buttonFillPivotFieldValues_Click;
		}

		private void PivotMapper_SelectedMappingSetChanged(object sender, EventArgs e)
		{
			foreach (DataGridViewRow row in dataGridViewMappingGroups.Rows)
				row.Selected = false;

			// Assumes SelectedMappingSetIndex is a valid row, which holds when the grid has one
			// row per mapping set, as FillGroupGrid builds it.
			dataGridViewMappingGroups.Rows[Setting.Mapper.SelectedMappingSetIndex].Selected = true;
		}

		private void dataGridViewMappingGroups_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (_Refreshing)
				return;

			// Column 1 holds the pivot field value; the row index doubles as the mapping set index
			// because FillGroupGrid adds rows in set order.
			if (dataGridViewMappingGroups.CurrentCell.ColumnIndex == 1)
				RecordMapper.MappingSets[dataGridViewMappingGroups.CurrentCell.RowIndex].DriverFieldValue =
					Convert.ToString(dataGridViewMappingGroups.CurrentCell.Value);
		}

		private void dataGridViewMappingGroups_CurrentCellChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			// Any row outside 1 to MappingSets.Count - 1 falls back to set 0, which is also what
			// row 0 yields.
			if (dataGridViewMappingGroups.CurrentRow.Index > 0 && dataGridViewMappingGroups.CurrentRow.Index < RecordMapper.MappingSets.Count)
				Setting.Mapper.SelectedMappingSetIndex = dataGridViewMappingGroups.CurrentRow.Index;
			else
				Setting.Mapper.SelectedMappingSetIndex = 0;
		}

		private void numericUpDownMappingSetCount_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			MapppingSetCountChanged(Convert.ToInt32(numericUpDownMappingSetCount.Value));
			RefreshView();
		}

		private void numericUpDownMappingSetCount_ValueChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			MapppingSetCountChanged(Convert.ToInt32(numericUpDownMappingSetCount.Value));
			RefreshView();
		}

		protected override void RefreshView()
		{
			if (RecordMapper == null)
				return;

			_Refreshing = true;

			// Populating the fields for:
			// 1. many-to-one mapper's pivot key selection
			// 2. the pivot merge combo box (the source pivot field)
			PopulateKeysList();
			MarkCheckedItemsInKeysList();
			SetFieldsFromLayout(comboBoxManyToOneDriverField);

			// A count at or above the spinner's Maximum leaves the spinner unchanged and only
			// shows a message; the grid is still filled with every set.
			if (RecordMapper.MappingSets.Count < numericUpDownMappingSetCount.Maximum)
				numericUpDownMappingSetCount.Value = RecordMapper.MappingSets.Count;
			else
				InfoBox.ShowMessage(this, Messages.TooManyMappingGroups_MaximumAllowedIs100.Text);

			FillGroupGrid();

			// Without a pivot field, groups fire in sequence, so the value column is locked and
			// the Fill button disabled.
			dataGridViewMappingGroups.ReadOnly =
				string.IsNullOrEmpty((RecordMapper as ManyToOneMapper).ManyToOneDriverFieldName);

			buttonFillPivotFieldValues.Enabled = !dataGridViewMappingGroups.ReadOnly;

			_Refreshing = false;
		}

		private void FillGroupGrid()
		{
			dataGridViewMappingGroups.Rows.Clear();

			for (var i = 0; i < RecordMapper.MappingSets.Count; i++)
				if (string.IsNullOrEmpty((RecordMapper as ManyToOneMapper).ManyToOneDriverFieldName))
					dataGridViewMappingGroups.Rows.Add(i, string.Empty);
				else
					dataGridViewMappingGroups.Rows.Add(i, RecordMapper.MappingSets[i].DriverFieldValue);
		}

		private void MarkCheckedItemsInKeysList()
		{
			multiSelectDropDownButtonForKeys.Items.CheckedItems = (RecordMapper as ManyToOneMapper).KeyFields;
			multiSelectDropDownButtonForKeys.RefreshView();
		}

		private void PopulateKeysList()
		{
			if (RecordMapper == null || RecordMapper.SourcePath == null) return;
			multiSelectDropDownButtonForKeys.Items.DropDownItems = GetFieldNames(RecordMapper.SourcePath.Meta);
			multiSelectDropDownButtonForKeys.RefreshView();
		}

		private List<string> GetFieldNames(IMetaObject meta)
		{
			var fieldCollection = new List<string>();
			foreach (var metaElement in meta.Elements)
			{
				fieldCollection.Add(metaElement.Name);
			}

			return fieldCollection;
		}


		private void comboBoxManyToOneDriverField_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			if (RecordMapper != null && comboBoxManyToOneDriverField.SelectedItem != null)
				(RecordMapper as ManyToOneMapper).ManyToOneDriverFieldName = comboBoxManyToOneDriverField.SelectedItem.ToString();

			RefreshView();
		}

		private void SetFieldsFromLayout(ComboBox combo)
		{
			if (RecordMapper == null || RecordMapper.SourcePath == null) return;

			combo.Items.Clear();
			// The blank first entry lets the user clear the pivot field; choosing it stores an
			// empty name, and the next RefreshView then makes the grid read-only.
			combo.Items.Add(string.Empty);

			foreach (var metaElement in RecordMapper.SourcePath.Meta.Elements)
				combo.Items.Add(metaElement.Name);

			// Restores the stored pivot field as the selection; this runs under _Refreshing, so
			// the selection handler ignores it.
			combo.SelectedItem = (RecordMapper as ManyToOneMapper).ManyToOneDriverFieldName;
		}

		private void buttonFillPivotFieldValues_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty((RecordMapper as ManyToOneMapper).ManyToOneDriverFieldName))
				return;

			if (InfoBox.ShowYesNo(Messages.ThisWouldEraseAllYourExistingMappings_AreYouSureYouWantToContinue.Text) != DialogResult.Yes)
				return;

			try
			{
				var mapper = RecordMapper as ManyToOneMapper;

				var values = BaseLayout.GetUniqueValues(
					Setting.Source, 
					mapper.ManyToOneDriverFieldName);
				
				if (values == null || values.Length == 0)
				{
					InfoBox.Show(this, Messages.NoValuesWereFoundInTheSource.Text);
					return;
				}

				if (values.Length > 100)
				{
					InfoBox.Show(Messages.TooManyValuesFound_MaximumIs100Values.Text);
					return;
				}

				// At least two groups are kept: with one unique value, count is 2, set 0 gets that
				// value and set 1 gets none from this loop.
				var count = Math.Max(2, values.Length);
				mapper.MappingSets.Clear();
				numericUpDownMappingSetCount.Value = count;

				// ValueChanged fires only when Value actually changes, so calling the handler
				// directly makes the set count update run even when the spinner already showed
				// count; the loop below indexes MappingSets right after Clear and relies on that
				// call having rebuilt them.
				numericUpDownMappingSetCount_ValueChanged(this, EventArgs.Empty);

				for (var i = 0; i < count; i++)
					if (values.Length > i)
						mapper.MappingSets[i].DriverFieldValue = values[i].ToString();

				RefreshView();
			}
			catch (TransferException ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Replaces the designer's fixed English texts with localized ones, including the popup key
		/// of the key-field dropdown.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBoxPivotFieldGroups.Text = Localizable.Controls.PivotMapper_groupBoxPivotFieldGroups_Text;
			buttonFillPivotFieldValues.Text = Localizable.Controls.PivotMapper_buttonFillPivotFieldValues_Text;
			labelDriverFieldName.Text = Localizable.Controls.PivotMapper_labelDriverFieldName_Text;
			GroupIndex.HeaderText = Localizable.Controls.PivotMapper_GroupIndex_HeaderText;
			PivotFieldValue.HeaderText = Localizable.Controls.PivotMapper_PivotFieldValue_HeaderText;
			groupBox1.Text = Localizable.Controls.PivotMapper_groupBox1_Text;
			labelPivotSetCount.Text = Localizable.Controls.PivotMapper_labelPivotSetCount_Text;
			groupBoxPivotData.Text = Localizable.Controls.PivotMapper_groupBoxPivotData_Text;
			multiSelectDropDownButtonForKeys.PopupItemKey = Localizable.Controls.PivotMapper_multiSelectDropDownButtonForKeys_PopupItemKey;
			labelSourceKeyFields.Text = Localizable.Controls.PivotMapper_labelSourceKeyFields_Text;
		}
	}
}
