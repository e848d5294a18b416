/*
 * Writes trace items to a SQLite file at the job's trace path, opening a new connection for each
 * item.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class TraceWriterSqlite: TraceWriterDb
{
    public TraceWriterSqlite(Job job) : base(job)
    {
        FilePath = Job.TraceFilePath;

        // Only a top-level job (ParentId 0) calls CreateDatabase; child jobs write into the file
        // as it already exists.
        var shouldDeleteOldTrace = job.ParentId == 0;

        Persister = new TracePersisterSqlite(DbInfo);

        if (shouldDeleteOldTrace)
        {
            Persister.CreateDatabase(FilePath);
        }
    }

    protected override void WriteItem(TraceItem item)
    {
        using var cnn = DbInfo.CreateAndOpenConnection();
        Persister.Save(item, cnn, null);
    }
}
