/*
 * Base for writers that persist trace items. Write fills in the job, parent job, session, document
 * and server names, shortens long messages, and hands the item to the derived WriteItem.
 * Exceptions are reported through RaiseUnhandledException rather than thrown to the caller.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;

public abstract class TraceWriterDb : TraceWriter
{
    protected readonly DatabaseInfo DbInfo;
    protected readonly Job Job;
    protected TracePersisterSqlite Persister;

    /// <summary>
    /// Without a job name, the job file name without its extension is used.
    /// </summary>
    protected TraceWriterDb(Job job) : base(job.Name ?? Selmerel.Core.FilePath.GetFileNameWithoutExtension(job.FilePathResolved.UncPath) , job.TraceLevel)
    {
        Job = job;
        Host = job.Host;
        Document = Selmerel.Core.FilePath.GetFileName(Job.FilePathResolved.UncPath);

        // The writer's database is described as a SQLite file at FilePath.
        DbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.Sqlite,
            Database = FilePath,
        };
    }

    private long JobId => Job.Id;
    private long ParentId => Job.ParentId;
    private string Document { get; }

    private static string GetServerName()
    {
        // Cloud deployments record the tenant name; otherwise the machine name with port is
        // recorded.
        return JaldaLinContext.IsCloudDeployment
            ? TenantContext.TenantName
            : ServerNameResolver.MachineNameWithPort;
    }

    public override void Write(TraceItem item)
    {
        try
        {
            item.JobId = JobId;
            item.ParentJobId = ParentId;

            if (Job != null)
            {
                item.SessionId = Job.SessionId;
            }

            item.Document = Document;
            item.ServerName = GetServerName();

            var message = item.Message;

            // Messages containing the leak text, compared in lower case, are kept whole. Any other
            // message over 300 characters is cut to its first 300 plus "...", so a 450-character
            // message becomes 303 characters.
            if
            (
                !string.IsNullOrWhiteSpace(message) &&
                !message.ToLower().Contains(Localization.Localizable.Strings.ProcessorLeakText)
            )
            {
                item.Message = item.Message?.Length > 300 ? item.Message?[..300] + "..." : item.Message;
            }

            WriteItem(item);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    protected abstract void WriteItem(TraceItem item);
}
