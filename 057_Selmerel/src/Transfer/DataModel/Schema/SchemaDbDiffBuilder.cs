/*
 * Fills a schema diff by matching tables between source and target on their schema-qualified keys.
 * Tables only in the source become additions, and tables only in the target become deletions.
 * Tables on both sides are compared column by column and then on indexes and foreign keys. Each
 * pass skips the remaining items once the operation asks to cancel.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel.Schema
{
    public class SchemaDbDiffBuilder : SchemaDiffBuilder
    {
        public SchemaDbDiffBuilder(ForwardEngineerContext options, IDataModelOperation operation) 
            : base(options, operation)
        {
        }

        protected override void ItemsAdded()
        {
            Source.Tables
            .Where(item => !Operation.CancelRequested && !Target.TryGetTableInfo(item.Key, out _))
            .ForEach(item => TableAdded(item.Value));
        }

        protected override void ItemsDeleted()
        {
            Target.Tables
            .Where(item => !Operation.CancelRequested && !Source.TryGetTableInfo(item.Key, out _))
            .ForEach(item => TableDeleted(TableInfo.CreateFromFullName(item.Key)));
        }

        protected override void ItemsModified()
        {
            // Target.TryGetTable loads and caches a database table's schema on its first hit, so
            // this pass is what brings in the target schemas that TableModified reads. Source
            // entries with a null value are skipped.
            Source.Tables
                  .Where(item => !Operation.CancelRequested && Target.TryGetTable(item.Key, out _))
                  .Select(item => item.Value)
                  .Where(item => item != null)
                  .ForEach(TableModified);
        }

        /// <summary>
        /// Determines changes between a given table and the appropriate table info
        /// provided by the database (under the same name).
        /// </summary>
        /// <param name="sourceTable"></param>
        private void TableModified(Table sourceTable)
        {
            // Indexing directly relies on the preceding TryGetTable call having cached the loaded
            // table under this name.
            Table targetTable = Target.Tables[sourceTable.SchemaTableName];

            var tableDiff = new TableDiff { Name = sourceTable.SchemaTableName, Source = sourceTable, Target = targetTable }; 
            sourceTable.Columns
            .Where(item => !targetTable.Columns.TryGet(item.Name, out _))
            .ForEach(item => ColumnAdded(item, tableDiff));

            targetTable.Columns
            .Where(item => !sourceTable.Columns.TryGet(item.Name, out _))
            .ForEach(item => ColumnDeleted(item, tableDiff));

            sourceTable.Columns
            .Where(item => targetTable.Columns.TryGet(item.Name, out _))
            .ForEach(sourceColumn =>
                     {
                         var targetColumn = targetTable.Columns[sourceColumn.Name];
                         ColumnModified(sourceColumn, targetColumn, tableDiff);
                     });

            // Any column change means the table's data must be carried over, so the source-target
            // pairs for copying it are gathered here.
            if (tableDiff.Columns.Count > 0)
            {
                tableDiff.InsertToTempPairs.AddRange(GetPairsForDataCopy(sourceTable.SchemaTableName));
            }

            ComputeIndexesDiff(sourceTable, targetTable, tableDiff);
            ComputeForeignKeysDiff(sourceTable, targetTable, tableDiff);

            // Tables with no column, index or foreign-key difference are left out of the diff
            // entirely.
            if (tableDiff.IsModified)
            {
                tableDiff.DiffType = CompareDiffType.Modified;
                Diff.Tables.Add(tableDiff);
            }
        }
    }
}
