/*
 * Salesforce bulk command built for one job operation, which the constructor maps to a
 * DatabaseAction. That action feeds the inherited context and also decides whether only keys are
 * written. The operation itself is passed unchanged to TableWriterSalesforceBulk.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Salesforce;
using System;
using Salesforce.BulkApi;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Inserts data into Salesforce database directly using TableWriter
    /// </summary>
    internal class DbWriterCommandBulkLoadSalesforce : DbWriterCommandBulkLoadWithTableWriter
    {
        private readonly SfJobOperation Operation;

        public DbWriterCommandBulkLoadSalesforce(CommandSetBase commandSet, SfJobOperation operation) : base(commandSet)
        {
            Operation = operation;
            // GetDbAction switches on Operation, so Operation must be assigned first. An
            // unsupported operation makes the constructor throw, so no instance is created.
            this.DatabaseAction = GetDbAction();
        }

        /// <summary>
        /// Get-only override, set once in the constructor.
        /// DbWriterCommandBase.CreateTableWriterContext reads this property to fill DbAction.
        /// </summary>
        protected override DatabaseAction DatabaseAction { get; }

        protected override TableWriterContext CreateTableWriterContext()
        {
            var context = base.CreateTableWriterContext();
            // KeysOnly is true only for Delete. Insert, Upsert and Update leave it false, while
            // WriteKeysForUpdate is set for every operation.
            context.KeysOnly = this.DatabaseAction == DatabaseAction.Deleted;
            context.WriteKeysForUpdate = true;
            return context;
        }

        private DatabaseAction GetDbAction()
        {
            // Maps the four accepted operations one to one. Any other SfJobOperation value reaches
            // default and throws with the operation in the message.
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
                    throw new InvalidOperationException(string.Format(Localizable.Messages.SalesforceOperationP0IsNotSupported.Text, Operation));
            }
        }

        protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
        {
            return new TableWriterSalesforceBulk(context, Operation);
        }
    }
}
