/*
 * Field grid editor for data model entities. BuildGrid picks the column headers from EntityType
 * and appends the identity and sequence columns the Provider supports. It then locks date and time
 * dimension items, except for their Db Type column. The other overrides keep the Aggregate
 * Function column and each DbLayoutField's AggregateFunction in step: rows are filled from the
 * field, defaults are read back from the cell, and a Data Type edit swaps the combo's choices. All
 * aggregate handling is skipped when _AggregateFunctionIndex is negative, and of the header lists
 * here only the Aggregate one has an Aggregate Function column.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public class DataModelFieldsEditor : BaseDatabaseFieldsEditorForTableCopy
    {
        /// <summary>
        /// Selects which header list BuildGrid uses; any value other than Dimension, Aggregate or
        /// Fact falls to the default list, which has a Data Model Field Role column.
        /// </summary>
        public DataModelEntityType EntityType { get; set; }

        public FlowDocumentRelationshipList Relationships { get; set; }

        /// <summary>
        /// Must be set before BuildGrid runs, because BuildGrid reads its key and sequence support
        /// flags without a null check.
        /// </summary>
        public IDbProvider Provider { get; set; }

        public DataModelFieldsEditor()
        {
            // Set before InitializeComponent so the base treats this grid as a destination layout
            // from construction on.
            IsDestinationLayout = true;
            InitializeComponent();
        }

        protected override void BuildGrid()
        {
            // Date and time dimension items are shown read-only: no new rows, and every column but
            // Db Type is locked after the grid is built.
            var isDimensionItem = Itemdata is DataModelItemDataDateDimension || Itemdata is DataModelItemDataTimeDimension;

            ReadOnly = isDimensionItem;
            dataGridView.AllowUserToAddRows = !ReadOnly;

            List<string> rowCells;
            switch (EntityType)
            {
                case DataModelEntityType.Dimension:
                    rowCells = new List<string>
                    {
                        "Sequence", "Name", "Column Name", "SCD Field Type", "Active Value", "Inactive Value",
                        "Data Type", "Db Type", "Length", "Scale", "Primary Key", "Foreign Key", "Allows Null",
                        "DB Default Value", "Description", "Ins", "Upd"
                    };
                    break;
                case DataModelEntityType.Aggregate:
                    rowCells = new List<string>
                    {
                        "Sequence", "Name", "Column Name", "Data Type", "Db Type", "Aggregate Function",
                        "Length", "Scale", "Primary Key", "Foreign Key", "Allows Null", "DB Default Value"
                    };
                    break;
                case DataModelEntityType.Fact:
                    rowCells = new List<string>
                    {
                        "Sequence", "Name", "Column Name", "Data Type", "Db Type", "Fact Field Type",
                        "Length", "Scale", "Primary Key", "Foreign Key", "Allows Null", "DB Default Value"
                    };
                    break;
                default:
                    rowCells = new List<string>
                    {
                        "Sequence", "Name", "Column Name", "Data Model Field Role", "Data Type", "Db Type",
                        "Length", "Scale", "Primary Key", "Foreign Key", "Allows Null", "DB Default Value"
                    };
                    break;
            }

            // Both flags add Identity and then Db Sequence Obj, one flag adds only its own column,
            // and neither adds nothing; a provider with sequences but no generated keys ends the
            // Fact list with Db Sequence Obj.
            if (Provider.SupportsSystemGeneratedKeys && Provider.SupportsSequenceObjects)
            {
                rowCells.Add("Identity");
                rowCells.Add("Db Sequence Obj");
            }
            else if (Provider.SupportsSystemGeneratedKeys)
            {
                rowCells.Add("Identity");
            }
            else if (Provider.SupportsSequenceObjects)
            {
                rowCells.Add("Db Sequence Obj");
            }

            base.BuildGrid(rowCells.ToArray());

            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Db Type is left editable, so on a dimension item it is the only column the user
                // can change.
                if (isDimensionItem && column.Name != "Db Type")
                {
                    column.ReadOnly = true;
                }
            }
        }

        protected override void SetFieldGridRowLayoutSpecific(object[] rowCells, DataGridViewRow row, BaseField field)
        {
            base.SetFieldGridRowLayoutSpecific(rowCells, row, field);

            // With no Aggregate Function column there is nothing more to fill.
            if (_AggregateFunctionIndex < 0)
                return;

            var dbField = field as DbLayoutField;
            // The combo's choices come from the field's data type; the row value written back is
            // the description text of the field's current AggregateFunction, not the enum name.
            var functions = GetAggregateFunctionsList(dbField.DataType);
            (row.Cells[_AggregateFunctionIndex] as DataGridViewComboBoxCell).DataSource = functions;
            rowCells[_AggregateFunctionIndex] = EnumProcessor.GetDescription(typeof(AggregateMapFunctionType), dbField.AggregateFunction);
        }

        protected override void PopulateLayoutSpecificDefaultData(BaseField field, DataGridViewRow row)
        {
            base.PopulateLayoutSpecificDefaultData(field, row);

            if (_AggregateFunctionIndex < 0)
                return;

            // The cell holds a description string, which is mapped back to the enum value; a null
            // cell leaves the field's AggregateFunction unchanged.
            var cellValue = row.Cells[_AggregateFunctionIndex].Value;
            if (cellValue != null)
            {
                var dbField = field as DbLayoutField;
                dbField.AggregateFunction = (AggregateMapFunctionType)EnumProcessor.GetValueForDescription(typeof(AggregateMapFunctionType), cellValue.ToString());
            }
        }

        protected override void UpdateExistingField(BaseField field, string headertext, object newValue, DataGridViewRow currentRow)
        {
            // Read before the base call so the Data Type branch compares against the type the
            // field had before this edit; a field that is not a DbLayoutField yields
            // default(DataType).
            var previousDataType = (field as DbLayoutField)?.DataType ?? default(DataType);
            base.UpdateExistingField(field, headertext, newValue, currentRow);

            if (_AggregateFunctionIndex < 0)
                return;

            var dbField = field as DbLayoutField;

            if (headertext == "Aggregate Function")
            {
                dbField.AggregateFunction = (AggregateMapFunctionType)EnumProcessor.GetValueForDescription(typeof(AggregateMapFunctionType), GetStringFromCellValue(newValue));
            }
            else if (headertext == "Data Type")
            {
                // When the type really changes, the combo gets the new type's function list and
                // the field is reset to the first entry, whose description is then shown in the
                // cell; choosing the same type again keeps the current function.
                var newDataType = (DataType)EnumProcessor.Parse(typeof(DataType), newValue.ToString());
                if (previousDataType != newDataType)
                {
                    var functions = GetAggregateFunctionsList(newDataType);
                    var aggregateCell = currentRow.Cells[_AggregateFunctionIndex] as DataGridViewComboBoxCell;
                    aggregateCell.DataSource = functions;
                    dbField.AggregateFunction = (AggregateMapFunctionType)EnumProcessor.GetValueForDescription(typeof(AggregateMapFunctionType), functions[0]);
                    aggregateCell.Value = EnumProcessor.GetDescription(typeof(AggregateMapFunctionType), dbField.AggregateFunction);
                }
            }
        }

        /// <summary>
        /// Releases the component container created in InitializeComponent before the base disposal
        /// runs.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
