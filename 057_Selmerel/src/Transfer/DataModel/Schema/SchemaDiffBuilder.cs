/*
 * Builds a DbSchemaDiff that describes how a target schema differs from a source schema.
 * Subclasses supply the table-level passes through ItemsDeleted, ItemsAdded and ItemsModified.
 * Build runs those passes in that order against the shared Diff, gating each by the compare
 * options, and then records the schemas of the source tables. The protected helpers append table,
 * column, index and foreign key entries to that Diff, so subclasses call them from inside their
 * passes. GetPairsForDataCopy separately matches source columns to target columns by name for
 * copying rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer.DataModel.Schema
{
    public abstract class SchemaDiffBuilder : SchemaProcessor
    {
        /// <summary>
        /// Created once in the constructor and shared by every pass. Build clears only its Tables,
        /// so on a repeated Build the SchemasUsed entries are kept and existing schemas are not
        /// added again.
        /// </summary>
        protected readonly DbSchemaDiff Diff;
        protected abstract void ItemsAdded();
        protected abstract void ItemsDeleted();
        protected abstract void ItemsModified();

        protected SchemaDiffBuilder(ForwardEngineerContext options, IDataModelOperation operation) : base(options, operation)
        {
            Diff = new DbSchemaDiff(Source, Target, options);
        }

        public DbSchemaDiff Build()
        {
            // Has to run before the checks below, because they read TargetCompareType.
            Options.SetSourceAndTargetCompareType();
            Diff.Tables.Clear();
            // Deletions need a target to compare with, so they are skipped under None even if
            // deleting is enabled.
            if (Options.TargetCompareType != CompareItemType.None && Options.DeleteTargetItemsNotInSource)
            {
                ItemsDeleted();
            }

            if (Options.AddSourceItemsNotInTarget)
            {
                ItemsAdded();
            }
            
            // Unlike deletions, modifications have no option flag of their own; they depend only
            // on there being a target to compare with.
            if (Options.TargetCompareType != CompareItemType.None)
            {
                ItemsModified();
            }

            // The Where is evaluated lazily while the loop adds entries, so each Contains check
            // sees the schemas added earlier in the same loop. For example, two source tables in
            // one schema add that schema once.
            foreach (var schema in Diff.Source.Tables
                .Select(item => TableInfo.CreateFromFullName(item.Key)).Where(item=> !Diff.SchemasUsed.Contains(item.Schema)))
            {
                Diff.SchemasUsed.Add(schema.Schema); 
            }

            return Diff;
        }

        protected void ComputeIndexesDiff(Table sourceTable, Table targetTable, TableDiff tableDiff)
        {
            // When the target provider lacks index support, no index entries are produced at all,
            // not even for added indexes.
            if (!Diff.Target.DbInfo.GetProvider().SupportsIndexes)
            {
                return;
            }

            // Indexes are matched by name only. An index with the same name on both sides is never
            // reported, even if its definition differs.
            sourceTable.Indexes.Where(item=> !targetTable.Indexes.Contains(item.Name))
            .ForEach(delegate(Index source)
            {
                tableDiff.Indexes.Add(new IndexDiff { Name = source.Name, Source = source,
                    DiffType = CompareDiffType.Added, IsValid = source.IsIndexValid(sourceTable)});
            });
                        
            targetTable.Indexes.Where(item => !sourceTable.Indexes.Contains(item.Name)).ForEach(
                delegate(Index target)
                {
                    // Primary key constraints that exist only in the target are not reported as
                    // deleted indexes.
                    if (target.IsPrimaryKeyConstraint)
                        return;

                    tableDiff.Indexes.Add(new IndexDiff { Name = target.Name, Target = target, DiffType = CompareDiffType.Deleted});
                });
        }

        protected void ComputeForeignKeysDiff(Table sourceTable, Table targetTable, TableDiff tableDiff)
        {
            sourceTable.ForeignKeys.Where(item=>!targetTable.ForeignKeys.Contains(item.Name))
            .ForEach(delegate(ForeignKey sourceFk)
            {
                tableDiff.ForeignKeys.Add(new ForeignKeyDiff
                {
                    Name = sourceFk.Name
                    , DiffType = CompareDiffType.Added
                    , Source = sourceFk
                });
            });

            targetTable.ForeignKeys.Where(item=>!sourceTable.ForeignKeys.Contains(item.Name))
            .ForEach(delegate(ForeignKey targetFk)
            {
                tableDiff.ForeignKeys.Add(new ForeignKeyDiff
                {
                    Name = targetFk.Name
                    , DiffType = CompareDiffType.Deleted
                    , Target = targetFk
                });
            });

            // Foreign keys that exist on both sides are compared with the configured case
            // sensitivity. Only those that differ are reported as Modified, and each such entry
            // carries both sides.
            sourceTable.ForeignKeys
                .Where(item=> targetTable.ForeignKeys.Contains(item.Name)
                    && (item.IsDifferent(targetTable.ForeignKeys[item.ConstraintName], Options.IsCaseSensitive)))
                .ForEach(delegate(ForeignKey sourceFk)
                {
                    var targetFk = targetTable.ForeignKeys[sourceFk.ConstraintName];
                    tableDiff.ForeignKeys.Add(new ForeignKeyDiff
                    {
                        Name = sourceFk.Name
                        , DiffType = CompareDiffType.Modified
                        , Source = sourceFk
                        , Target = targetFk
                    });
                });
        }

        protected void ColumnAdded(IColumn field, TableDiff tableDiff)
        {
            var columnDiff = new ColumnDiff
            {
                Name = field.Name
                , Source = field
                , DiffType = CompareDiffType.Added
            };

            tableDiff.Columns.Add(columnDiff);
        }

        protected void TableDeleted(TableInfo tableInfo)
        {
            // A deleted table is described by its TableInfo, because there is no source Table for
            // it.
            var tableDiff = new TableDiff
            {
                Name = tableInfo.SchemaTableName
                , DeletedTableInfo = tableInfo
                , Source = null
                , DiffType = CompareDiffType.Deleted
            };

            Diff.Tables.Add(tableDiff);
        }

        protected void ColumnDeleted(IColumn field, TableDiff tableDiff)
        {
            var columnDiff = new ColumnDiff
            {
                Name = field.Name
                , Target = field
                , DiffType = CompareDiffType.Deleted
            };

            tableDiff.Columns.Add(columnDiff);
        }

        protected void TableAdded(Table table)
        {
            var tableDiff = new TableDiff
            {
                Name = table.SchemaTableName
                , Source = table
                , Target = null
                , DiffType = CompareDiffType.Added
            };

            // Every index of a new table is reported as Added. Unlike ComputeIndexesDiff, this
            // path does not set IsValid and does not check provider support.
            table.Indexes.ForEach(item=>
            {
                tableDiff.Indexes.Add(new IndexDiff{ Name = item.Name, Source = item, DiffType = CompareDiffType.Added});
            });

            Diff.Tables.Add(tableDiff);
        }

        protected void ColumnModified(IColumn sourceField, IColumn targetField, TableDiff tableDiff)
        {
            var columnDiff = new ColumnDiff
            {
                Name = sourceField.Name
                , Source = sourceField
                , Target = targetField
            };

            // Whether a column counts as renamed depends on the configured comparer. For example,
            // "Id" against "ID" is a rename only if that comparer is case-sensitive.
            var renamed = Options.StringComparer.Compare(sourceField.Name, targetField.Name) != 0;
            if (renamed)
            {
                columnDiff.Renamed = true;
            }

            // When the columns do not differ, DiffType keeps the default that ColumnDiff gives it.
            if (sourceField.IsDifferent(targetField))
            {
                columnDiff.DiffType = CompareDiffType.Modified;
                columnDiff.ModifiedProperties = sourceField.GetPropertyDifferences(targetField).ToArray();

                var (canCopyData, reason) = sourceField.CanCopyDataTo(targetField);
                columnDiff.CanCopyDataToTarget = canCopyData;
                columnDiff.CanCopyDataToTargetMessage = reason;
            }

            // Only changed columns that keep their name are recorded. A renamed column is dropped
            // here even when its properties also changed.
            if (columnDiff.DiffType != CompareDiffType.NoChanges && !columnDiff.Renamed)
            {
                tableDiff.Columns.Add(columnDiff);
            }
        }

        /// <summary>
        /// Looks up both tables by the same name, so the target must hold a table under that exact
        /// key. A source column with a matching target column becomes a full pair. A column missing
        /// from the target becomes a pair with a null target only if it has a non-blank
        /// DefaultValue; otherwise it is left out. For example, source columns A and B(default "0")
        /// against target column A give (A, A) and (B, null).
        /// </summary>
        protected virtual IEnumerable<SourceTargetPair> GetPairsForDataCopy(string sourceName)
        {
            var sourceTable = Source.Tables[sourceName];
            var targetTable = Target.Tables[sourceName];

            return sourceTable.Columns.Select(sourceColumn =>
                {
                    if(targetTable.Columns.TryGet(sourceColumn.Name, out var targetColumn))
                    {
                        return new SourceTargetPair(sourceColumn, targetColumn);
                    }

                    return string.IsNullOrWhiteSpace(sourceColumn.DefaultValue)
                        ? null
                        : new SourceTargetPair(sourceColumn, null);
                })
                .Where(item => item != null);
        }
    }
}
