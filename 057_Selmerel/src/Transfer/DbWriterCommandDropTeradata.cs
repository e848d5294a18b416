/*
 * Drops the destination table and four companion tables that share its schema, with the suffixes
 * _LOG, _ERR1, _ERR2 and _WT. Each drop runs only if that table exists, and each is traced before
 * it runs. Every statement is passed DbInfo rather than the acquired connection. The first
 * DbProviderException stops the remaining drops, and the error message names the main table
 * whatever table failed.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a class that drops the table used by the DbWriter
/// from the database
/// </summary>
internal class DbWriterCommandDropTeradata : DbWriterCommandBase
{
    public DbWriterCommandDropTeradata(CommandSetBase commandSet) : base(commandSet)
    {
    }

    public override void Execute(RecordObject record)
    {
        IDbConnection connection = AcquireConnection();
        try
        {
            IDbProvider provider = Provider;

            if (provider.DoesTableExist(WriterOptions.DbInfo, WriterOptions.DbInfo.TableInfo))
            {
                // The main table name comes from BuildTableName. Each companion table's name comes
                // from the FullName of its own TableInfo.
                string script = "drop table " + WriterOptions.DbInfo.BuildTableName() + " ";
                TraceWriter.WriteActionTrace(TraceEvent.WriteCommandTable, Layout.Name, Localization.Localizable.Messages.TableDropping_CommandP0.Text, script);
                provider.ExecuteNonQuery(script, WriterOptions.DbInfo);
            }

            // The companion TableInfo objects are given a name and schema only, with no database.
            var tableInLog = new TableInfo(WriterOptions.DbInfo.TableInfo.Name + "_LOG", WriterOptions.DbInfo.TableInfo.Schema);
            if (provider.DoesTableExist(WriterOptions.DbInfo, tableInLog))
            {
                string script = "drop table " + tableInLog.FullName + " ";
                TraceWriter.WriteActionTrace(TraceEvent.WriteCommandTable, Layout.Name, Localization.Localizable.Messages.TableDropping_CommandP0.Text, script);
                provider.ExecuteNonQuery(script, WriterOptions.DbInfo);
            }

            var tableErr1 = new TableInfo(WriterOptions.DbInfo.TableInfo.Name + "_ERR1", WriterOptions.DbInfo.TableInfo.Schema);
            if (provider.DoesTableExist(WriterOptions.DbInfo, tableErr1))
            {
                string script = "drop table " + tableErr1.FullName + " ";
                TraceWriter.WriteActionTrace(TraceEvent.WriteCommandTable, Layout.Name, Localization.Localizable.Messages.TableDropping_CommandP0.Text, script);
                provider.ExecuteNonQuery(script, WriterOptions.DbInfo);
            }

            var tableErr2 = new TableInfo(WriterOptions.DbInfo.TableInfo.Name + "_ERR2", WriterOptions.DbInfo.TableInfo.Schema);
            if (provider.DoesTableExist(WriterOptions.DbInfo, tableErr2))
            {
                string script = "drop table " + tableErr2.FullName + " ";
                TraceWriter.WriteActionTrace(TraceEvent.WriteCommandTable, Layout.Name, Localization.Localizable.Messages.TableDropping_CommandP0.Text, script);
                provider.ExecuteNonQuery(script, WriterOptions.DbInfo);
            }

            var tableWt = new TableInfo(WriterOptions.DbInfo.TableInfo.Name + "_WT", WriterOptions.DbInfo.TableInfo.Schema);
            if (provider.DoesTableExist(WriterOptions.DbInfo, tableWt))
            {
                string script = "drop table " + tableWt.FullName + " ";
                TraceWriter.WriteActionTrace(TraceEvent.WriteCommandTable, Layout.Name, Localization.Localizable.Messages.TableDropping_CommandP0.Text, script);
                provider.ExecuteNonQuery(script, WriterOptions.DbInfo);
            }
        }
        catch (DbProviderException ex)
        {
            // No writer name is passed here, unlike the plain drop command.
            ThrowException(new TransferException(string.Format(Localization.Localizable.Messages.ErrorDroppingTableP0_P1.Text, WriterOptions.DbInfo.TableInfo.FullName, ex.Message), ex, null));
        }
        finally
        {
            ReleaseConnection(connection);
        }
    }
}
