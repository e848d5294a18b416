/*
 * Builds a database writer for one table and lets callers write a row as a plain array of values.
 * The constructor derives the record layout from the table and database info, then turns on bulk
 * insert unless single inserts are asked for, table creation on request, and field-length checks.
 * Write wraps the values in a record, writes it through the base writer and turns any record error
 * into an exception naming the table.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    internal class DbWriterForInsert : DbWriter
    {
        private readonly Table Table;

        public DbWriterForInsert(Table table, DatabaseInfo dbInfo, IDbConnection connection = null, bool createOrReplaceTable = false, bool useSingleInsert = false)
            : base(new UiSupport.DbLayoutBuilder(dbInfo, table).BuildRecordLayout() as DbLayout, null, connection)
        {
            Table = table;

            var options = Options;
            options.UseBulkInsert = !useSingleInsert;
            options.CreateNewTable = createOrReplaceTable;
            options.CheckFieldLengths = true;

            Name = table.Name;
        }

        public void Write(params object[] values)
        {
            var record = new Record(Layout);
            record.SetValues(values);
            base.Write(record);
            // base.Write does not throw for record-level errors, so they are checked here and only
            // the first error message is reported.
            if (record.HasErrors)
                throw new TransferException($"{Localizable.Messages.ErrorWritingToTableP0_P1.WithParams(Table.FullName, record.Messages.Errors.FirstOrDefault())}");
        }
    }
}
