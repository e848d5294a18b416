/*
 * Turns a Data Vault load step into SQL statements that run on the destination database. The
 * constructor builds a temp table name for each job and takes the business-key columns as matching
 * keys. It also resolves the target table and data model, then has the loader set up the temp
 * table layout and the entity insert infos. PerformPushdown then fills the destination's execution
 * info in stages: temp table creation before, the insert into the temp table and the loader's Data
 * Vault inserts as DML, then the business vault commands, and finally dropping the temp table
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.DataVault;

namespace Selmerel.Transfer
{
    class PushdownProcessorDvLoad : PushdownSyncProcessorBase
    {
        public string TempTableName { get; }
        public string TempTableSchema { get; }
        protected sealed override TableInfo TableInfo { get; }
        public DbLayout TempTableLayout { get; }
        public DataVaultLoader Loader { get; }

        public PushdownProcessorDvLoad(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context)
        {
            PrecedingSource = context.PushdownSource(PrecedingSource);

            var dataitem = (DataflowItemDataDvLoad)chainItem.Action.ItemData;

            // The job id keeps two jobs that load the same item on separate tables; with prefix
            // "tmp_", item "Hub" and job 42 the name is "tmp_DvLoad_Hub_42".
            TempTableName = $"{Provider.TempTablePrefix}DvLoad_{dataitem.Name}_{Context.JobId}";
            TempTableSchema = Provider.TempTableSchema;

            // Only fields flagged as BusinessKey become matching keys, kept in DbFields order;
            // with none the array is empty.
            MatchingKeys = dataitem.DbFields.Where(item => item.ScdFieldType == ScdFieldType.BusinessKey)
                        .Select(item => item.ColumnName).ToArray();

            TableInfo = new TableInfo(dataitem.TableInfo);

            // When the copied table info names no database, the item's DbInfo database is used.
            if (TableInfo.Database == null) TableInfo.Database = dataitem.DbInfo.Database;

            // The model from the original DbInfo wins; the item's own DataModel is the fallback,
            // and if both are null the step fails.
            var model = dataitem.OriginalDbInfo?.GetModelInfo()?.DataModel ?? dataitem.DataModel;

            if (model == null)
            {
                throw new TransferException(string.Format(Localizable.Messages.DatamodelP0NotFound.Text,
                    dataitem.DbInfo.Database));
            }

            // The temp table name and schema must be set on the loader before SetupTempTable reads
            // them.
            Loader = new DataVaultLoader(dataitem)
            {
                TempTableName = TempTableName,
                TempTableSchema = TempTableSchema
            };

            // The layout must exist first, because the entity insert infos are built from it.
            TempTableLayout = Loader.SetupTempTable();
            Loader.SetupEntityInsertInfos(TempTableLayout);
        }

        protected override bool PerformPushdown()
        {
            // The destination action is updated in the document only after all statement lists are
            // filled.
            var destAction = BuildDest();

            var destinationInfo = (DataflowItemDataDestinationDatabase)destAction.ItemData;

            var pushdownExecutionInfo = destinationInfo.PushdownExecutionInfo;

            pushdownExecutionInfo.BeforeStatements.AddRange(BuildCreateTempTableCommands());
            pushdownExecutionInfo.DmlStatements.AddRange(BuildDmlCommands());
            Loader.AddBusinessVaultLoadCommands(pushdownExecutionInfo);

            // The temp table is dropped in the after stage, once every DML and business vault
            // command has used it.
            pushdownExecutionInfo.AfterStatements.Add(new SqlCommandWithDescription
            {
                Command = new SqlSnippet
                {
                    Text = Provider.GetDropTableScript(new TableInfo(TempTableName, TempTableSchema))
                },
                Description = Localizable.Strings.DroppingTempTable
            });

            Document.Update(destAction);

            RemoveAction(PushedSource.Name);

            return true;
        }

        /// <summary>
        /// BuildInsertToTemp is an iterator, so its work, including filling FieldsSetInTempTable,
        /// runs only when this sequence is enumerated. It comes first in the concatenation, so the
        /// temp insert precedes the Data Vault table inserts.
        /// </summary>
        private IEnumerable<SqlCommandWithDescription> BuildDmlCommands()
        {
            return BuildInsertToTemp().Concat(Loader.BuildInsertToDvTableCommands());
        }

        private IEnumerable<SqlCommandWithDescription> BuildInsertToTemp()
        {
            var tableInfo = new TableInfo(TempTableName, TempTableSchema);

            // Every source column is accepted here, and the source query is then wrapped in an
            // outer SELECT *.
            var insert = BuildInsertFromQuery(tableInfo, _ => true);
            insert.Query = BuildSuperSelect(insert);

            // Both the main entity info and the insert infos are required; a missing one throws
            // InvalidOperationException.
            var info = Loader.GetInfo(Loader.MainEntityName) ?? throw new InvalidOperationException();
            var infos = Loader.EntityInsertInfos ?? throw new InvalidOperationException();
            var helper = new DvEltHelper(infos, info);

            // These are temp layout columns that the source insert does not already assign; the
            // helper adds a value for each.
            var fieldsToInclude = TempTableLayout.Fields
                .Cast<DbLayoutField>()
                .Where(item => insert.ColumnValues.All(cv => cv.Column.Name != item.ColumnName)).ToList();

            fieldsToInclude.ForEach(field => { helper.AddInsertColumn(insert, field); });

            // Records every column the temp insert writes, both the ones the helper added and the
            // ones mapped from the source.
            infos.FieldsSetInTempTable.AddRange(
                fieldsToInclude.Select(item => item.ColumnName).Concat(insert.ColumnValues.Select(item => item.Column.Name)));

            yield return new SqlCommandWithDescription
            {
                Command = insert,
                Description = Localizable.Strings.InsertingSourceDataIntoTempTable
            };
        }

        private SqlQuery BuildSuperSelect(SqlInsert insert)
        {
            // Throws InvalidCastException if the insert's query is not a SqlQuery.
            var query = (SqlQuery) insert.Query;
            var superSelect = new SqlQuery
            {
                From = new SqlFrom(new SqlDerivedTable(query, TempAlias))
            };

            superSelect.Select.AddStar();

            return superSelect;
        }

        private IEnumerable<SqlCommandWithDescription> BuildCreateTempTableCommands()
        {
            yield return BuildCreateTable(TempTableLayout, TempTableName, TempTableSchema);
        }
    }
}
