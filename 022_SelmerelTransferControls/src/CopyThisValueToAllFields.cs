/*
 * Copies the value of the grid's last right-clicked cell into the same column of every other row
 * that has a Tag. PopupEnabled offers the command only when such a cell exists and, on grids with
 * a "DB Type" column, only outside the sequence, name and type columns. Perform then writes the
 * value into each target row, skipping read-only columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class CopyThisValueToAllFields : LayoutGridCommandBase
	{
		public CopyThisValueToAllFields()
		{
			Descriptor = Localizable.Commands.CopyThisValueToAllFields;
		}

		public override bool PopupEnabled
		{
			get
			{
				return base.PopupEnabled && Enable();
			}
		}

		private bool Enable()
		{
			var cell = LayoutGrid.LastRightClickCell;
			if (cell ==  null)
			{
				return false;
			}

			List<string> forbiddenValues = new List<string>
				{
					"sequence",
					"name",
					"column name",
					"data type",
					"db type"
				};

			// Lowercasing the header lets "Data Type" match "data type"; grids without a "DB Type"
			// column allow every column.
			if (LayoutGrid.Columns.Contains("DB Type") && forbiddenValues.Contains(cell.OwningColumn.HeaderText.ToLower()))
			{
				return false;
			}

			return true;
		}

		protected override void Perform()
		{
			if (LayoutGrid == null)
			{
				return;
			}

			var cell = LayoutGrid.LastRightClickCell;
			if (cell == null)
			{
				return;
			}

			// Checkbox cells get through even when their value is null, so that null is then
			// copied to the other rows.
			if (cell.Value == null && !(cell is DataGridViewCheckBoxCell))
			{
				return;
			}

			if (LayoutGrid.Columns[cell.ColumnIndex].ReadOnly) return;
			var newValue = cell.Value;
			for (int i = 0; i < LayoutGrid.Rows.Count; i++)
			{
				if (i != cell.RowIndex && LayoutGrid.Rows[i].Tag != null)
				{
					// Format values are copied only to rows whose "Data Type" equals the source
					// row's, because formats depend on the type.
					if (cell.OwningColumn.HeaderText == "Format")
					{
						var colType = LayoutGrid.Rows[cell.RowIndex].Cells["Data Type"].Value.ToString();
						if (LayoutGrid["Data Type", i].Value.ToString() != colType)
						{
							continue;
						}

						// If the column is of type combo box, then
						// items should be added in the combo box.
						if (!((DataGridViewComboBoxCell)LayoutGrid.Rows[i].Cells[cell.ColumnIndex]).Items.Contains(newValue.ToString()))

							((DataGridViewComboBoxCell)LayoutGrid.Rows[i].Cells[cell.ColumnIndex]).Items.Add(newValue.ToString());
					}

					LayoutGrid.Rows[i].Cells[cell.ColumnIndex].Value = newValue;
				}
			}
		}
	}
}
