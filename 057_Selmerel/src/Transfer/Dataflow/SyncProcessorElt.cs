using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

#nullable enable

namespace Selmerel.Transfer.Dataflow
{

    internal class SyncProcessorElt : SyncProcessorEltBase
    {
        #region Fields            
        private SyncEltHelper Helper = null!;
        private readonly IHasDbWriteStrategy Sync;
        #endregion


        public SyncProcessorElt
        (
            DataflowRuntimeContext context,
            IHasDbWriteStrategy sync
        ) : base(context, sync)
        {
            Sync = sync;

            // Keys are captured before the primary-key flags below are cleared, because they are
            // selected by name from KeyFields rather than by those flags.
            Keys = Sync.Layout.Fields
                .Cast<DbLayoutField>()
                .Where(field => sync.KeyFields.Contains(field.Name))
                .ToList();

            // keys are set to primary key as well. However, when delete is enabled in sync, we need to add the where
            // clause for all fields, excluding the key fields. In order to so, needed to set the primary key for the
            // keys to be false so, substitution will add all other fields in the where clauses
            foreach (DbLayoutField field in Sync.Layout.Fields)
            {
                // This alters the shared layout objects, so every later consumer of Sync.Layout
                // sees no primary keys.
                field.IsPrimaryKey = false;
            }
        }


        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The helper needs the staging table name, which is available only after base
            // initialization.
            Helper = new(Sync, TempTable.FullTableName);
        }

        protected override void BuildAndRunSqlScripts()
        {
            try
            {
                // Unmapped fields are never inserted, and system-generated ones only when the
                // writer options preserve their ids.
                var insert = Helper.BuildSyncInsert(field =>
                        ((DbLayout)Sync.Layout).MappedFields[field.Index]
                        && (!field.IsSystemGenerated || Layout.WriterOptions.PreserveSystemGeneratedIds));

                string insertSql = DbInfo.CreateSqlCodeGenerator(insert)
                    .GenerateSql();

                string updateSql = DbInfo.CreateSqlCodeGenerator(Helper.BuildUpdate())
                    .GenerateSql();

                using var transaction = Provider.BeginTransaction(Connection, "Sync");

                // The update runs before the insert in the same transaction, so rows inserted here
                // are not rewritten by the update, and a failure in either rolls back both.
                ExecuteNonQuery(updateSql, transaction, "{0} items updated for Sync.");
                ExecuteNonQuery(insertSql, transaction, "{0} items Inserted.");

                transaction.Commit();
                Context.AddTrace(Selmerel.Localization.Localizable.Messages.DiffProcessorMergeCompletedSuccessfully.Text);
            }
            catch (Exception ex)
            {
                // Failures are reported through the event instead of being rethrown, and the
                // transaction is disposed without a commit.
                RaiseUnhandledException(ex);
            }
        }

    }
}
