/*
 * Salesforce bulk command for the REST v1 table writer. It maps its job operation to a
 * DatabaseAction once, in the constructor. It then adjusts the inherited context from that action
 * and passes the raw operation to TableWriterSalesforceRestV1Bulk.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using Salesforce.BulkApi;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into Salesforce database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadSalesforceRestV1 : DbWriterCommandBulkLoadWithTableWriter
    {
        private readonly SfJobOperation Operation;

        public DbWriterCommandBulkLoadSalesforceRestV1(
            CommandSetBase commandSet,
            SfJobOperation operation
        )
            : base(commandSet)
        {
            Operation = operation;
            // Must run after Operation is assigned because GetDbAction switches on it. An
            // unsupported operation throws InvalidOperationException here, so construction fails.
            DatabaseAction = GetDbAction();
        }

        /// <summary>
        /// Get-only override fixed at construction. DbWriterCommandBase.CreateTableWriterContext
        /// reads it to fill the context's DbAction.
        /// </summary>
        protected override DatabaseAction DatabaseAction { get; }

        protected override TableWriterContext CreateTableWriterContext()
        {
            var context = base.CreateTableWriterContext();
            // Only a Delete job sets KeysOnly. For example, Update leaves KeysOnly false but still
            // gets WriteKeysForUpdate set to true on the next line.
            context.KeysOnly = DatabaseAction == DatabaseAction.Deleted;
            context.WriteKeysForUpdate = true;
            return context;
        }

        private DatabaseAction GetDbAction()
        {
            // Delete, Insert, Upsert and Update are the only accepted operations. Any other value
            // falls to default and throws.
            switch (Operation)
            {
                case SfJobOperation.Delete:
                    return DatabaseAction.Deleted;
                case SfJobOperation.Insert:
                    return DatabaseAction.Inserted;
                case SfJobOperation.Upsert:
                    return DatabaseAction.Upsert;
                case SfJobOperation.Update:
                    return DatabaseAction.Updated;
                default:
                    throw new InvalidOperationException(
                        string.Format(
                            Localizable.Messages.SalesforceOperationP0IsNotSupported.Text,
                            Operation
                        )
                    );
            }
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(
            TableWriterContext context
        )
        {
            return new TableWriterSalesforceRestV1Bulk(context, Operation);
        }
    }
}
