/*
 * Specializes the layout-fields grid editor for aggregate mapping by adding an aggregate-function
 * column whose combo-box choices depend on the row's data type. Fields are shown in rows through
 * SetFieldGridRowLayoutSpecific, and new fields are built from rows as String-typed with the row's
 * chosen function. When the user changes a row's type, the function list is refilled and the first
 * entry is selected before the base editor applies the edit.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class AggregateMapperLayoutFieldsEditor : LayoutFieldsEditor
    {
        protected override void BuildGrid()
        {
            string[] headers = { _DataType, _FieldSequence, _FieldName, _Description, _AggregateFunction };
            BuildGrid(headers);
        }

        protected override BaseField AddDefaultField(int index, string fieldName, int seq)
        {
            AggregateMapperField field = new AggregateMapperField();
            PopulateDefaultField(field, dataGridView.Rows[index], fieldName, seq);
            // Set after PopulateDefaultField, so a new field ends up String-typed whatever that
            // call assigned.
            field.DataType = DataType.String;
            return field;
        }

        protected override void SetFieldGridRowLayoutSpecific(object[] rowCells, DataGridViewRow row, BaseField field)
        {
            // Other field kinds leave the function cell and its choices untouched.
            if (field is AggregateMapperField)
            {
                // The choices come from the field's type, and the displayed value is the enum name
                // of the field's stored function.
                List<string> functions = GetAggregateFunctionsList(((field as AggregateMapperField).DataType));
                (row.Cells[_AggregateFunctionIndex] as DataGridViewComboBoxCell).DataSource = functions;
                rowCells[_AggregateFunctionIndex] = EnumProcessor.GetName(typeof(AggregateMapFunctionType), (field as AggregateMapperField).AggregateFunction);
            }
        }

        protected override void PopulateLayoutSpecificDefaultData(BaseField field, DataGridViewRow row)
        {
            // An empty function cell leaves the field's current AggregateFunction unchanged.
            if(row.Cells[_AggregateFunctionIndex].Value != null)
                (field as AggregateMapperField).AggregateFunction = (AggregateMapFunctionType)EnumProcessor.Parse(typeof(AggregateMapFunctionType), row.Cells[_AggregateFunctionIndex].Value.ToString());
        }

        protected override void UpdateExistingField(BaseField field, string headertext, object newValue, DataGridViewRow currentRow)
        {
            var aggregateMapperField = field as AggregateMapperField;

            switch (headertext)
            {
                case _AggregateFunction:
                    aggregateMapperField.AggregateFunction = (AggregateMapFunctionType)EnumProcessor.Parse(typeof(AggregateMapFunctionType), GetStringFromCellValue(newValue));
                    break;
                case _DataType:
                    // Only a real change of type refills the list, so choosing the same type again
                    // keeps the selected function; otherwise the field and the cell both switch to
                    // functions[0], the first entry offered for the new type.
                    if (aggregateMapperField.DataType != (DataType)EnumProcessor.Parse(typeof(DataType), newValue.ToString()))
                    {
                        List<string> functions = GetAggregateFunctionsList(((DataType)EnumProcessor.Parse(typeof(DataType), newValue.ToString())));
                        (currentRow.Cells[_AggregateFunctionIndex] as DataGridViewComboBoxCell).DataSource = functions;
                        (field as AggregateMapperField).AggregateFunction = (AggregateMapFunctionType)EnumProcessor.Parse(typeof(AggregateMapFunctionType), functions[0]);
                        (currentRow.Cells[_AggregateFunctionIndex] as DataGridViewComboBoxCell).Value = EnumProcessor.GetName(typeof(AggregateMapFunctionType), (field as AggregateMapperField).AggregateFunction);
                    }
                    break;
            }
            // Runs for every column, including the two handled above, after the aggregate-specific
            // updates.
            base.UpdateExistingField(field, headertext, newValue);
        }
    }
}
