/*
 * Edits record-layout fields in a five-column grid with no format or default value, creating
 * RecordField objects for new rows.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public class RecordLayoutFieldsEditor : LayoutFieldsEditor
	{
		protected override void BuildGrid()
		{
			string[] columns = new string[] { _FieldSequence, _FieldName, _FieldHeader, _Description, _DataType };

			BuildGrid(columns);
		}

		protected override BaseField AddDefaultField(int index, string fieldName, int seq)
		{
			RecordField field = new RecordField();

			PopulateDefaultField(field, dataGridView.Rows[index], fieldName, seq);

			return field;
		}

		/// <summary>
		/// Has no extra cells beyond the base ones, so the body is empty.
		/// </summary>
		protected override void SetFieldGridRowLayoutSpecific(object[] rowCells, DataGridViewRow row, BaseField field)
		{
		}
	}
}
