/*
 * Gathers what a file-drop job handler needs for one tenant: the host, an open database
 * connection, a persister, the schedule id and the completed drops. It can be built from a queue
 * message or from a single completed-drop message. The connection is opened in the constructor and
 * closed on Dispose. The scheduled item is loaded from the database only when first read, and then
 * cached.
 */
using System.Collections.ObjectModel;
using System.Data;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Scheduler;
using Selmerel.Scheduler.SqlBuilders;

namespace Selmerel.Transfer;

public class FileDropJobContext : IDisposable
{
    public IServerComponentHost Host { get; }
    public long ScheduledItemId { get; }
    public IReadOnlyList<PendingFileDrop> Completed { get; }
    public IDbConnection Connection { get; }
    public ScheduledJobTransferPersister2 Persister { get; }

    private ScheduledJobTransfer _scheduledItem;
    /// <summary>
    /// The first read runs the loader and caches its result. A missing row, or a schedule that is
    /// not a file drop, makes the loader throw InvalidOperationException.
    /// </summary>
    public ScheduledJobTransfer ScheduledItem => _scheduledItem ??= LoadScheduledItem() 
                                                                    ?? throw new InvalidOperationException("Scheduled item not found");

    private ScheduledJobTransfer LoadScheduledItem()
    {
        // The schedule lives in the row's XML data, which the file-drop select reads.
        var query = new FileDropSqlBuilder(Host.DbInfo).BuildSelectQuery(SqlBinaryOperator.Create(nameof(ScheduledJob.Id), ScheduledItemId));
        var item = Persister.RunSqlQuery(query, Connection, null).FirstOrDefault();

        if (item?.Schedule is not IFileDropSchedule fileDropSchedule)
            throw new InvalidOperationException("Scheduled item is not a file drop job");

        // For cloud directories, the schedule gets a file context built from the item's creator
        // and the host proxy.
        if (CloudPath.IsCloudPath(fileDropSchedule.DirectoryToWatch))
        {
            fileDropSchedule.FileContext = new ResourceCatalogContext(item.CreatedBy, Host.Proxy);
        }

        return item;
    }

    public FileDropJobContext(IProvidesHost hostProvider, AppConfig appConfig, FileDropJobQueueMessage message)
    {
        Host = hostProvider.GetHost(message.TenantName);
        ScheduledItemId = message.ScheduleId;
        Completed = message.CompletedFileDrops;
        Connection = Host.DbInfo.CreateAndOpenConnection();
        Persister = new ScheduledJobTransferPersister2(new ReadOnlyCollection<DatabaseInfo>([Host.DbInfo]));
    }

    public FileDropJobContext(IProvidesHost hostProvider, AppConfig appConfig, FileDropJobCompletedMessage message)
    {
        Host = hostProvider.GetHost(message.TenantName);
        var fileDrop = message.FileDrop;
        ScheduledItemId = fileDrop.ScheduledTaskId;
        // A completed-drop message wraps its single drop in a one-element list.
        Completed = [fileDrop];
        Connection = Host.DbInfo.CreateAndOpenConnection();
        Persister = new ScheduledJobTransferPersister2(new ReadOnlyCollection<DatabaseInfo>([Host.DbInfo]));
    }

    public void Deconstruct(out IServerComponentHost host, out ScheduledJobTransfer scheduledItem, out IReadOnlyList<PendingFileDrop> completed, out IDbConnection connection)
    {
        host = Host;
        scheduledItem = ScheduledItem;
        completed = Completed;
        connection = Connection;
    }

    public void Dispose()
    {
        // The connection is closed only if it is still open, and it is disposed in every case.
        if (Connection.State != ConnectionState.Closed)
        {
            Connection.Close();
        }
        Connection.Dispose();
    }
}
