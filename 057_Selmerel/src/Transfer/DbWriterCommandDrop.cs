/*
 * Drops the writer's destination table if it exists and traces the drop script. MS Access runs the
 * script on the acquired connection; other providers receive DbInfo.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a class that drops the table used by the DbWriter
/// from the database
/// </summary>
internal class DbWriterCommandDrop : DbWriterCommandBase
{
    public DbWriterCommandDrop(CommandSetBase commandSet) : base(commandSet)
    {
    }

    public override void Execute(RecordObject record)
    {
        var connection = AcquireConnection();
        try
        {
            // The inner finally releases the connection before the outer catch runs.
            try
            {
                var provider = Provider;
                if (provider.DoesTableExist(WriterOptions.DbInfo, WriterOptions.DbInfo.TableInfo))
                {
                    var script = provider.GetDropTableScript(WriterOptions.DbInfo.TableInfo);

                    TraceWriter.WriteJobTraceSql(TraceEvent.NodeState, $"{CommandSet.Layout.Name}: Dropping table {WriterOptions.DbInfo.TableInfo.FullName}", script);

                    if (provider.ProviderType == DataProviderType.MSAccess)
                        provider.ExecuteNonQuery(script, connection);
                    else
                        provider.ExecuteNonQuery(script, WriterOptions.DbInfo);
                }
            }
            finally
            {
                ReleaseConnection(connection);
            }
        }
        catch (DbProviderException ex)
            {
                // A DbProviderException is turned into a TransferException that names the table
                // and carries the provider message.
                ThrowException(
                    new TransferException(
                        string.Format(Localization.Localizable.Messages.ErrorDroppingTableP0_P1.Text, WriterOptions.DbInfo.TableInfo.FullName, ex.Message),
                        ex, CommandSet.WriteStrategy.Writer.Name));
            }
    }
}
