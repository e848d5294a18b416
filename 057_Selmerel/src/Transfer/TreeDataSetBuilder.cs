/*
 * Extends DataSetBuilder with preview extras. When the ShowWriteStrategyAction flag is set, tables
 * for metas with no references get a write-strategy column, and each record fills it. Top-level
 * records get their record index, and record messages become column or row errors.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class TreeDataSetBuilder : DataSetBuilder
    {
        private static readonly string STR_WriteStrategyAction = Selmerel.Localization.Localizable.Strings.WriteStrategyAction;
        private static readonly string STR_RecordIndex = Selmerel.Localization.Localizable.Strings.RecordIndex;
        private PreviewColumnOptions PreviewColumnOptions { get; }

        public TreeDataSetBuilder(Dictionary<string, string> pathsUsed = null, PreviewColumnOptions columns = PreviewColumnOptions.None) : base(pathsUsed)
        {
            PreviewColumnOptions = columns;
        }

        protected override void AddMoreColumns(DataTable table, IMetaObject meta)
        {
            base.AddMoreColumns(table, meta);
            // Column creation and the write at the value step use the same two conditions, no
            // Referenced entries and the flag set, so the column exists whenever a value is
            // written.
            if (meta.Referenced.Count == 0 && PreviewColumnOptions.HasFlag(PreviewColumnOptions.ShowWriteStrategyAction))
                table.Columns.Add(STR_WriteStrategyAction);
        }

        protected override void AddMoreValues(IDataObject obj, DataRow row)
        {
            base.AddMoreValues(obj, row);
            // The index is written only when the table has that column and the record has no
            // parent, so nested records leave it empty.
            if (row.Table.Columns.Contains(STR_RecordIndex) && obj is RecordObject recordObject)
            {
                if (obj.Parent == null)
                    row[STR_RecordIndex] = recordObject.RecordIndex;
            }

            if (obj is RecordObject dataRow)
            {
                if (PreviewColumnOptions.HasFlag(PreviewColumnOptions.ShowWriteStrategyAction) && dataRow.Meta.Referenced.Count == 0)
                    row[STR_WriteStrategyAction] = dataRow.WriteStrategyAction.ToString();

                if (obj is IDataObjectWithMessages objWithError)
                {
                    if (objWithError.HasMessages)
                        AddMessages(objWithError, row);
                }
            }
        }

        private void AddMessages(IDataObjectWithMessages obj, DataRow row)
        {
            // Only the first message with no usable field becomes the row error; later general
            // messages are dropped.
            var showGeneral = true;
            foreach (var message in obj.Messages)
            {
                // A message goes to a column only when it has a non-negative index, a non-empty
                // field name and an index below the table's column count.
                if (message.FieldIndex >= 0 && !string.IsNullOrEmpty(message.FieldName) &&
                    message.FieldIndex < row.Table.Columns.Count)
                {
                    // The column name is the element's name followed by its index; an element
                    // "Amount" at index 3 gives "Amount3".
                    var name = obj.Meta.Elements[message.FieldIndex].Name + message.FieldIndex;
                    row.SetColumnError(name, $"{message.MessageType}: {message.Message}");
                }
                else if (showGeneral)
                {
                    showGeneral = false;
                    row.RowError = message.Message;
                }
            }
        }
    }
}
