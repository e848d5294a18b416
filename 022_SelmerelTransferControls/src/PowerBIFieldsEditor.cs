/*
 * A grid editor for the field list of a Power BI layout whose fields are ExcelLayoutField objects.
 * Rows carry a header and a format, and format cells are filled from each field's data type.
 * Destination and shared layouts show an extra default-value column. The base LayoutFieldsEditor
 * calls the overrides here.
 */
using System.Windows.Forms;
using System.ComponentModel;

using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
	public class PowerBIFieldsEditor : LayoutFieldsEditor
	{
		private IContainer components;

		string _fileName = string.Empty;
		string _sheet = string.Empty;

		public PowerBIFieldsEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows a wait cursor while Application.DoEvents repaints, then puts the saved cursor (the
		/// form's if hosted, otherwise the control's) back on this control, and returns null.
		/// </summary>
		public BaseLayout BuildExcelLayoutFields(bool firstRowHeader, int numberOfRecordsToRead, 
			bool refreshOnly, DesignerContext context)
		{
			Cursor currentCursor = null;

			if (this.FindForm() != null)
			{
				currentCursor = this.FindForm().Cursor;
			}
			else
			{
				currentCursor = this.Cursor;
			}
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();

			this.Cursor = currentCursor;

			return null;
		}

		protected override void BuildGrid()
		{
			string[] columns;

			if (IsDestinationLayout)
			{
				// Destination and shared layouts get the same eight columns; other layouts drop
				// the default value.
				columns = new string[] { _FieldSequence, _FieldName, _FieldHeader, _Description, _DataType, _Format, _AllowsNull, _DefaultValue };
			}
			else if (IsSharedLayout)
			{
				columns = new string[] { _FieldSequence, _FieldName, _FieldHeader, _Description, _DataType, _Format, _AllowsNull, _DefaultValue };
			}
			else
			{
				columns = new string[] { _FieldSequence, _FieldName, _FieldHeader, _Description, _DataType, _Format, _AllowsNull };
			}

			BuildGrid(columns);
		}

		protected override void SetFieldGridRowLayoutSpecific(object[] rowCells, DataGridViewRow row, BaseField baseField)
		{
			rowCells[_FieldHeaderIndex] = baseField.Header;

			DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)row.Cells[_FormatIndex];
			// The data type cell holds the enum's description text, so it is turned back into a
			// DataType to pick the formats offered.
			DataType type = (DataType)EnumProcessor.GetValueForDescription(typeof(DataType),
				(string)rowCells[_DataTypeIndex]);
			SetFormatValue(cell, rowCells, type, ((FileField)baseField).Format);
		}

		protected override void UpdateExistingField(BaseField field, string headertext, object newValue)
		{
			// Base updates run first; only a Format column edit also writes the format.
			base.UpdateExistingField(field, headertext, newValue);

			ExcelLayoutField excelField = (ExcelLayoutField)field;

			if (headertext == _Format)
			{
				((FileField)excelField).Format = GetStringFromCellValue(newValue);
			}
		}

		protected override BaseField AddDefaultField(int index, string fieldName, int seq)
		{
			ExcelLayoutField field = new ExcelLayoutField();

			// A new field is filled from the grid row at index.
			return PopulateDefaultField(field, dataGridView.Rows[index], fieldName, seq);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
