/*
 * Per-node SQL settings: the query's cloned source and table alias, with layout and table read
 * from the source's database item data.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class AqlNodeProperties
    {
        public FlowDocumentItemAction Source { get; set; }
        public string Alias { get; set; }
        private DataflowItemDataSourceDatabase ItemData => (DataflowItemDataSourceDatabase)Source?.ItemData;

        public DbLayout DbLayout => ItemData.DbLayout;
        public TableInfo TableInfo => ItemData.TableInfo;

        /// <summary>
        /// Maps a layout field name to its column name; the field must be a DbLayoutField.
        /// </summary>
        public string GetColumnName(string fieldName)
        {
            var field = DbLayout.Fields[fieldName];
            return ((DbLayoutField)field).ColumnName;
        }
    }
}
