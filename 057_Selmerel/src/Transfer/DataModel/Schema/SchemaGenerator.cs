/*
 * Turns a DbSchemaDiff into an ordered list of SQL schema commands that bring a target database in
 * line with a source model. Build gathers each phase of work, then appends them in a fixed order:
 * optional begin-transaction, change notes, schema creation, foreign-key and index drops, table
 * create, drop and staging, completion of staged tables, index and foreign-key creation, and
 * optional commit. The diff's Target is shared state: queries materialized before
 * UpdateTargetForConstraintValidation see the old target, and lazy queries enumerated afterwards
 * see the source definitions copied into it. Staged tables need BuildTable to run first, because
 * it sets the TemporaryTableInfo that CompleteTableModification later renames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer.DataModel.Schema
{
    public class SchemaGenerator
    {
        private DbSchemaDiff dbSchemaDiff;

        public SchemaGenerator(DbSchemaDiff diff)
        {
            dbSchemaDiff = diff;
        }

        private ForwardEngineerContext Options => dbSchemaDiff.Options;

        /// <summary>
        /// The provider is resolved again on every access, from the first non-null of
        /// Options.DbInfo, TargetDbInfo or the data model's DbInfo, falling back to the repository
        /// provider.
        /// </summary>
        private IDbProvider TargetProvider => Options.DbInfo?.GetProvider()
                                              ?? Options.TargetDbInfo?.GetProvider()
                                              ?? Options.DataModel?.DbInfo?.GetProvider()
                                              ?? JaldaLinContext.DbProvidersFreeToUse.GetRepositoryProvider();

        public IEnumerable<SqlSchemaCommand> Build()
        {
            var result = new List<SqlSchemaCommand>();

            // The same two conditions guard the commit at the end, so begin and commit are always
            // emitted as a pair.
            if (TargetProvider.SupportsDDLTransactions && Options.ForwardEngineerTargetOptions.UseTransaction)
            {
                var beginTransaction = new SqlSchemaCommand(null, new SqlBeginTransaction(), Strings.BeginTransaction);
                result.Add(beginTransaction);
            }

            // CreateSchema returns null for blank schema names, and those entries are filtered out
            // here.
            var createSchemas = dbSchemaDiff.SchemasUsed.Select(CreateSchema).Where(item => item != null)
                .ToArray();

            // Each change detail becomes a command with no table and no SQL command, carrying only
            // the detail itself.
            var alters = dbSchemaDiff.Tables
                .SelectMany(item => item.ChangeDetails)
                .Select(item => new SqlSchemaCommand(null, null, item));

            // This stays lazy and is only enumerated when dropForeignKeys is materialized below. A
            // modified key is dropped through its Source definition and a deleted key through its
            // Target definition.
            var foreignKeys = dbSchemaDiff.Tables
                .SelectMany(table => table.ForeignKeys.Where(fk => fk != null)
                    .Where(fk => fk.DiffType is CompareDiffType.Modified or CompareDiffType.Deleted)
                    .Select(fk => fk.DiffType == CompareDiffType.Modified ? fk.Source : fk.Target));

            // Primary-key constraint indexes are skipped here. This is materialized before the
            // target is updated, so it reads the old index definitions, and it is only emitted
            // when the provider supports indexes.
            var dropIndexes = dbSchemaDiff.Tables
                .SelectMany(table => table.Indexes.Where(index => index != null)
                    .Where(index => index.DiffType == CompareDiffType.Deleted && !index.Target.IsPrimaryKeyConstraint)
                    .Select(index => index.Target))
                .OfType<Index>()
                .Select(indx => indx.Drop(TargetProvider))
                .ToArray();

            // Keys that point at a deleted or staged table must go before that table is dropped or
            // rebuilt. For deleted tables Target may be missing, so DeletedTableInfo is used for
            // the lookup. Keys are deduplicated by Name, and this runs before the target update,
            // so it searches the unmodified target.
            var dropForeignKeys = dbSchemaDiff.Tables
                .Where(table => table.DiffType == CompareDiffType.Deleted || table.NeedsStaging)
                .SelectMany(table => dbSchemaDiff.Target.GetDependentForeignKeys(table.Target ?? table.DeletedTableInfo))
                .Concat(foreignKeys)
                .DistinctBy(fk => fk.Name)
                .OfType<ForeignKey>()
                .Select(item => item.Drop(TargetProvider))
                .ToArray();

            // This must be materialized here, before the target update. BuildInsertToTempStaging
            // has to select from the old target table, and CompleteTableModification later needs
            // the TemporaryTableInfo set during staging.
            var alterTables = dbSchemaDiff.Tables
                .SelectMany(BuildTable)
                .ToArray();

            // From here on, added and modified tables in the target are the source definitions,
            // and deleted tables are gone.
            UpdateTargetForConstraintValidation();

            // This stays lazy and is only run when it is appended to the result, after the target
            // update, so tableDiff.Target is by then the source table.
            var completeTableModification = dbSchemaDiff.Tables
                .Where(item => item.NeedsStaging)
                .SelectMany(CompleteTableModification);

            // Indexes are created for added or staged tables only, excluding deleted and
            // primary-key indexes. An index is also skipped when IsIndexValid rejects it against
            // the updated Target.
            var recreateIndexes = Options.GenerateIndexes
                ? dbSchemaDiff.Tables
                    .Where(table => table.DiffType != CompareDiffType.Deleted)
                    .SelectMany(item => item.Indexes.Where(indexDiff => indexDiff.DiffType != CompareDiffType.Deleted 
                                                                  && (indexDiff.DiffType == CompareDiffType.Added || item.NeedsStaging) 
                                                                  && !indexDiff.Source.IsPrimaryKeyConstraint
                                                                  && indexDiff.Source.IsIndexValid(item.Target)))
                    .Select(index => index.Source.Create(TargetProvider))
                    .ToArray()
                : Array.Empty<SqlSchemaCommand>();

            // Added and modified keys are created from their Source definitions. Modified keys
            // were dropped earlier, so this pairs a drop with a create.
            var foreignKeysAdded = dbSchemaDiff.Tables
                .SelectMany(table => table.ForeignKeys.Where(fk => fk != null)
                    .Where(fk => fk.DiffType is CompareDiffType.Added or CompareDiffType.Modified)
                    .Select(fk => fk.Source));

            // A rebuilt or added table loses every foreign key that points at it. Each one is
            // recreated here if the updated target still validates it, and is combined with the
            // newly added or changed keys. Keys are deduplicated by constraint name.
            var createForeignKeys = Options.GenerateForeignKeys
                ? dbSchemaDiff.Tables
                    .Where(table => table.DiffType != CompareDiffType.Deleted
                        && (table.DiffType == CompareDiffType.Added || table.NeedsStaging))
                    .SelectMany(table => dbSchemaDiff.Source.GetDependentForeignKeys(table.Source)
                        .Where(fk => dbSchemaDiff.Target.IsForeignKeyValid(fk)))
                    .Concat(foreignKeysAdded)
                    .DistinctBy(fk => fk.ConstraintName)
                    .Select(item => item.Create(TargetProvider))
                : Array.Empty<SqlSchemaCommand>();

            // Staged tables also create their indexes in CompleteTableModification, so any with
            // the same name as a recreated index are removed to avoid creating them twice.
            completeTableModification = RemoveDuplicateIndexes(completeTableModification, recreateIndexes);

            // Foreign keys are dropped before indexes and tables, because tables they reference
            // may be dropped or replaced next.
            result.AddRange(alters);
            result.AddRange(createSchemas);
            result.AddRange(dropForeignKeys);

            if (TargetProvider.SupportsIndexes)
            {
                result.AddRange(dropIndexes);
            }

            result.AddRange(alterTables);
            result.AddRange(completeTableModification);

            if (TargetProvider.SupportsIndexes && dbSchemaDiff.Options.GenerateIndexes)
            {
                result.AddRange(recreateIndexes);
            }

            if (dbSchemaDiff.Options.GenerateForeignKeys)
            {
                result.AddRange(createForeignKeys);
            }

            if (TargetProvider.SupportsDDLTransactions && Options.ForwardEngineerTargetOptions.UseTransaction)
            {
                var commitTransaction = new SqlSchemaCommand(null, new SqlCommitTransaction(), Strings.CommitTransaction);
                result.Add(commitTransaction);
            }

            return result;
        }

        /// <summary>
        /// This is a lazy iterator. recreateIndexes is materialized once so it isn't re-enumerated
        /// for every command. For example, if staging creates IX_A and IX_B and recreateIndexes
        /// holds IX_B, only IX_A passes through, matched by IndexName.Name.
        /// </summary>
        private static IEnumerable<SqlSchemaCommand> RemoveDuplicateIndexes(
            IEnumerable<SqlSchemaCommand> completeTableModification,
            IEnumerable<SqlSchemaCommand> recreateIndexes)
        {
            var recreateIndexesArr = recreateIndexes.ToArray();
            
            foreach (var cmd in completeTableModification)
            {
                // Skip duplicated indexes added by staging, which are recreated separately
                if (cmd.Command is SqlCreateIndex staged
                    && recreateIndexesArr.Any(idx => idx.Command is SqlCreateIndex defined
                                                     && staged.IndexName.Name == defined.IndexName.Name))
                {
                    continue;
                }

                yield return cmd;
            }
        }

        /// <summary>
        /// The provider's script for the schema gets a trailing newline. A blank or whitespace name
        /// yields null, which Build filters out.
        /// </summary>
        private SqlSchemaCommand CreateSchema(string schema)
        {
            string sql = TargetProvider.GetCreateSchemaScript(schema) + "\n";

            if (string.IsNullOrWhiteSpace(schema))
            {
                return null;
            }

            return new SqlSchemaCommand(null, new SqlSnippet(sql), Strings.CreateSchemaP0IfNeeded, schema);
        }

        /// <summary>
        ///     Method to update the target <see cref="DbSchemaDiff" /> to reflect the state of the source after schema
        ///     modification.
        ///     This is necessary for the constraint validation to be accurate. Iteration needs to be done creation
        ///     of the commands to ensure that the committed target changes are captured accordingly.
        ///     Otherwise, if for example, a constraint is checked between table diffs, the target will not reflect the
        ///     state of the source.
        /// </summary>
        private void UpdateTargetForConstraintValidation()
        {
            // Added and modified entries in the target are replaced, keyed by SchemaTableName,
            // with the source table object. Deleted ones are removed. Other diff types leave the
            // target unchanged.
            dbSchemaDiff.Tables.ForEach(tableDiff =>
            {
                switch (tableDiff.DiffType)
                {
                    case CompareDiffType.Added:
                    case CompareDiffType.Modified:
                        dbSchemaDiff.Target.Tables[tableDiff.Source.SchemaTableName] = tableDiff.Source;
                        tableDiff.Target = tableDiff.Source;

                        // If the target does not support indexes, clear the indexes
                        if (!TargetProvider.SupportsIndexes)
                        {
                            // At this point both Target and the dictionary entry are the source
                            // table instance, so this clears that table's index list.
                            tableDiff.Target.Indexes.Clear();
                            dbSchemaDiff.Target.Tables[tableDiff.Source.SchemaTableName]?.Indexes.Clear();
                        }

                        // This runs against the updated Target, so include lists are edited on the
                        // source table's indexes.
                        ClearDeletedColumnsFromIncludeIndices(tableDiff);

                        break;
                    case CompareDiffType.Deleted:
                        dbSchemaDiff.Target.Tables.Remove(tableDiff.DeletedTableInfo.SchemaTableName);
                        tableDiff.Target = null;
                        break;
                }
            });
        }

        /// <summary>
        /// An added table is created with the primary-key and drop-statement options. A deleted
        /// table is dropped through DeletedTableInfo. A modified table produces commands only when
        /// it needs staging; otherwise its changes appear only as change-detail entries. Any other
        /// diff type yields an empty list.
        /// </summary>
        private IEnumerable<SqlSchemaCommand> BuildTable(TableDiff tableDiff)
        {
            var result = new List<SqlSchemaCommand>();

            switch (tableDiff.DiffType)
            {
                case CompareDiffType.Added:
                    result.AddRange(tableDiff.Source.Create(
                        TargetProvider,
                        Options.GeneratePrimaryKeys,
                        Options.GenerateDropStatements));
                    break;

                case CompareDiffType.Deleted:
                    result.Add((tableDiff.DeletedTableInfo).Drop(TargetProvider));
                    break;

                case CompareDiffType.Modified:

                    if (!tableDiff.NeedsStaging)
                    {
                        break;
                    }

                    result.AddRange(BuildTemporaryStagingTable(tableDiff));

                    break;
            }

            return result;
        }

        /// <summary>
        /// This runs after the target update, so tableDiff.Target is the source definition. The
        /// original table is dropped and the staging table is renamed to its name. The primary key
        /// is then added, along with non-primary-key indexes, when the options allow.
        /// </summary>
        private IEnumerable<SqlSchemaCommand> CompleteTableModification(TableDiff tableDiff)
        {
            var result = new List<SqlSchemaCommand>();
            var targetTableRef = tableDiff.Target;

            if (!tableDiff.NeedsStaging)
            {
                return result; // Not required
            }

            // Final step: drop target table, rename temp table to target table, recreate indexes:
            result.Add(targetTableRef.Drop(TargetProvider));
            result.Add(tableDiff.TemporaryTableInfo.Rename(targetTableRef.Name, TargetProvider));

            if (tableDiff.Target.PrimaryKeyCount > 0 && Options.GeneratePrimaryKeys)
            {
                result.Add(tableDiff.Target.CreatePrimaryKey(TargetProvider));
            }

            if (tableDiff.Target.Indexes.Count > 0 && Options.GenerateIndexes)
            {
                tableDiff.Target.Indexes.Where(index => !index.IsPrimaryKeyConstraint)
                    .ForEach(item => result.Add(item.Create(TargetProvider)));
            }

            return result;
        }

        /// <summary>
        ///     Creates insert-into-temp command. Also drops the staging table.
        /// </summary>
        private IEnumerable<SqlSchemaCommand> BuildTemporaryStagingTable(TableDiff tableDiff)
        {
            // The source is cloned via XML serialization so that renaming it and clearing its
            // primary-key flags doesn't change the source table. For example, source "Orders" gets
            // staging table "Temp_Orders" in the same schema.
            var sourceTable = tableDiff.Source;

            var tableToCreate = sourceTable.CloneWithXmlSerialization();

            var tempStagingTable = new TableInfo(@"Temp_" + sourceTable.Name, sourceTable.Schema);

            tableDiff.TemporaryTableInfo = tempStagingTable;

            tableToCreate.Schema = tableDiff.TemporaryTableInfo.Schema;
            tableToCreate.Name = tableDiff.TemporaryTableInfo.Name;

            // We do not set primary key constraint on temporary tables
            // for performance purposes
            tableToCreate.Columns.ForEach(item => item.IsPrimaryKey = false);
            // Every column's primary-key flag was cleared above, so no primary key is created even
            // though true is passed. The final argument turns off drop statements, because the
            // drop is inserted separately.
            var createTable = tableToCreate.Create(TargetProvider, true, false);

            var result = createTable.ToList();

            // Both identity helpers do nothing unless the old target table and the source table
            // each contain an identity column.
            void DisableIdentityInsert()
            {
                if (!tableDiff.Target.ContainsIdentityColumn || !sourceTable.ContainsIdentityColumn)
                {
                    return;
                }

                var disableIdentityInsert = dbSchemaDiff.Target.Provider.GetEnableIdentityGenerationScript(tableToCreate);
                result.Add(new(tableToCreate, new SqlSnippet(disableIdentityInsert),
                    Strings.DisablingIdentityInsert));
            }

            void EnableIdentityInsert()
            {
                if (!tableDiff.Target.ContainsIdentityColumn || !sourceTable.ContainsIdentityColumn)
                {
                    return;
                }

                var disableIdentityInsert = dbSchemaDiff.Target.Provider.GetDisableIdentityGenerationScript(tableToCreate);
                result.Add(new(tableToCreate, new SqlSnippet(disableIdentityInsert), 
                    Strings.EnablingIdentityInsert));
            }

            // The staging-table drop is placed first, ahead of the create commands. The resulting
            // order is: drop temp, create temp, GetDisableIdentityGenerationScript snippet,
            // insert, GetEnableIdentityGenerationScript snippet.
            var dropTable = tableDiff.TemporaryTableInfo.Drop(TargetProvider);
            result.Insert(0, dropTable);
            EnableIdentityInsert();

            // Insert data into temp table
            result.Add(BuildInsertToTempStaging(tableDiff));

            DisableIdentityInsert();
            return result;
        }

        /// <summary>
        /// Builds an INSERT INTO the staging table that selects from tableDiff.Target. Build calls
        /// it before the target update, so Target is still the old table. Each pair adds its column
        /// to the insert list and its expression to the select list in the same step, keeping their
        /// positions aligned.
        /// </summary>
        private SqlSchemaCommand BuildInsertToTempStaging(TableDiff tableDiff)
        {
            var tableForDdl = new SqlInsert(tableDiff.TemporaryTableInfo.Name, tableDiff.TemporaryTableInfo.Schema);
            var query = new SqlQuery(tableDiff.Target);

            tableForDdl.Query = query;
            tableDiff.InsertToTempPairs.ForEach(pair =>
            {
                var sqlExpression = pair.Value;
                tableForDdl.AddSet(pair.Column.Name, sqlExpression);
                query.Select.AddColumn(pair.Value);
            });

            return new(tableDiff.Target, tableForDdl, Strings.InsertingIntoTemporaryStagingTableP0, tableDiff.Target.SchemaTableName);
        }

        /// <summary>
        ///     Iterates through all the indexes of the target table and adjusts the include columns.
        ///     1. Removes the columns that are being deleted.
        ///     2. Adds the incoming record identifier column to the include columns if the indexes include columns are used.
        /// </summary>
        internal static void ClearDeletedColumnsFromIncludeIndices(TableDiff tableDiff)
        {
            // Only indexes with include columns are considered. The replacement column is the
            // first added column whose ScdFieldType, taken from Source, else Target, else 0, is
            // IncomingRowIdentifier. The method returns early when there are no deleted columns or
            // no such indexes.
            var targetIndices = tableDiff.Target.Indexes.Where(idx => idx.IncludeColumns.Count > 0).ToArray();
            var deletedColumns = tableDiff.Columns.Where(col => col.DiffType == CompareDiffType.Deleted).ToArray();
            var newRowIdentifierColumn = tableDiff.Columns.FirstOrDefault(col =>
            {
                return col.DiffType == CompareDiffType.Added && IncomingRowIdentifier(col.Source?.ScdFieldType
                                                                                      ?? col.Target?.ScdFieldType ?? 0);
                
                static bool IncomingRowIdentifier(ScdFieldType type) =>
                    type == ScdFieldType.IncomingRowIdentifier;
            });

            if (!deletedColumns.Any() || !targetIndices.Any())
            {
                return;
            }

            RemoveDeletedColumns(ref targetIndices, deletedColumns, newRowIdentifierColumn);
        }

        private static void RemoveDeletedColumns(
            ref Index[] targetIndices, ColumnDiff[] deletedColumns, ColumnDiff newRowIdentifierColumn)
        {
            // Iterate through all the target indexes to clear deleted columns.
            foreach (var index in targetIndices)
            {
                // First, remove all the deleted columns.
                foreach (var deletedColum in deletedColumns)
                {
                    // For example, with includes {A, B}, deleted column B and new identifier R,
                    // the list becomes {A, R}. If no deleted column is in the list, nothing is
                    // added. The index's IncludeColumns collection is edited directly.
                    if (!index.IncludeColumns.Contains(deletedColum.Name))
                    {
                        continue;
                    }

                    var includes = index.IncludeColumns;
                    includes.Remove(deletedColum.Name);

                    // Add the new record identifier column if it exists and it is not already in the list.
                    if (newRowIdentifierColumn is not null
                        && !includes.Contains(newRowIdentifierColumn.Name))
                    {
                        includes.Add(newRowIdentifierColumn.Name);
                    }
                }
            }
        }
    }
}
