/*
 * Runs an OQL insert, update or delete held in a command's text. Execute parses that text with the
 * subclass's DataModelContext and then dispatches it. Inserts go to the single-insert path, while
 * updates and deletes go to a single or a bulk path, all implemented by subclasses.
 * BuildTempCsvFile lets bulk update code write the affected records to a CSV file.
 */
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql.Ado
{
    public abstract class NonQueryBase
    {
        protected BaseCommand Command;
        protected BaseConnection Connection;

        protected abstract DataModelContext DataModelContext { get; }

        protected abstract int PerformBulkDelete(OqlDelete delete);

        protected abstract int PerformSingleDelete(OqlDelete delete);

        protected abstract int PerformSingleUpdate(OqlUpdate update);

        protected abstract int PerformBulkUpdate(OqlUpdate update);

        protected abstract int PerformSingleInsert(OqlInsert insert);

        /// <summary>
        /// The connection and command must be a BaseConnection and a BaseCommand, or these casts
        /// throw InvalidCastException.
        /// </summary>
        public NonQueryBase(DbConnection connection, DbCommand command)
        {
            Connection = (BaseConnection)connection;
            Command = (BaseCommand)command;
        }

        public virtual int Execute()
        {
            var dml = BuildDml(Command.CommandText);
            return RunDml(dml);
        }

        private OqlDml BuildDml(string statement)
        {
            // Parses Command.CommandText, not the statement argument; the parsed result must be an
            // OqlDml.
            return (OqlDml)Oql.GetOqlDom(DataModelContext, Command.CommandText);
        }

        private int RunDml(OqlDml dml)
        {
            if (dml is OqlInsert)
                return PerformSingleInsert(dml as OqlInsert);
            
            if (dml is OqlUpdate)
                return PerformUpdate(dml as OqlUpdate);
            
            if (dml is OqlDelete)
                return PerformDelete(dml as OqlDelete);
            
            // Any other statement kind raises a localized error built by the connection.
            throw Connection.CreateException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidStatement_OnlyInsertUpdateAndDeleteAreAllowed.Text), null);
        }

        private int PerformDelete(OqlDelete delete)
        {
            // The single path is taken only when a where clause exists and tests key equality
            // only; every other case, including a missing where clause, goes to the bulk path.
            if (delete.Where != null && delete.Where.IsConditionKeyEqualityOnly)
                return PerformSingleDelete(delete);
            
            return PerformBulkDelete(delete);
        }

        private int PerformUpdate(OqlUpdate update)
        {
            // As with a delete, an update with no where clause goes to the bulk path.
            if (update.Where != null && update.Where.IsConditionKeyEqualityOnly)
                return PerformSingleUpdate(update);
            
            return PerformBulkUpdate(update);
        }

        protected string BuildTempCsvFile(OqlUpdate update, Selmerel.Core.Table table, out int totalRecords)
        {
            // Returns null with totalRecords 0 when there are no records; passing true for
            // isUpdate makes primary key columns part of the file.
            var records = update.GetRecords(Connection);
            var elementsUpdatedIndexes = update.ElementsUpdatedIndexes;

            return new CsvFileBuilder(table, true).Build(records, elementsUpdatedIndexes, out totalRecords);
        }
    }
}
