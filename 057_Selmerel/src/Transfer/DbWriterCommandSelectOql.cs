using System.Data.Common;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Checks whether a record exists with an OQL query that compares the key fields by value, for
/// providers such as the CRM that run OQL rather than parameterized SQL.
/// </summary>
internal class DbWriterCommandSelectOql : DbWriterCommandSelect
{
    public DbWriterCommandSelectOql(CommandSetBase commandSet) : base(commandSet)
    {
    }

    public override bool Exists(RecordObject record)
    {
        var connection = AcquireConnection();
        try
        {
            var stmt = new StringBuilder("SELECT ");
            var keyField = (DbLayoutField)Layout.Fields[WriterOptions.KeyFields[0], true];
            stmt.Append(DbInfo.BuildColumnName(keyField.ColumnName));
            stmt.Append(" FROM ");
            stmt.Append(Provider.BuildTableName(WriterOptions.TableInfo));
            stmt.Append(' ');
            BuildKeyWhereWithoutParameters(stmt, record);

            using var command = Provider.CreateCommand();
            command.CommandText = stmt.ToString();
            command.Connection = connection;
            if (CommandSet.Transaction != null)
                command.Transaction = CommandSet.Transaction;

            // Any row returned counts as a match; a null scalar means no matching record.
            return Provider.ExecuteScalar(command) != null;
        }
        catch (WriterRecordException)
        {
            // A record-level error is treated as the record not existing, instead of being thrown.
            return false;
        }
        catch (DbException ex)
        {
            var message = string.Format(Localization.Localizable.Messages.ErrorCheckingForExistingRecord_P0.Text, ex.Message);
            throw new WriterException(message, ex);
        }
        finally
        {
            ReleaseConnection(connection);
        }
    }
}
