/*
 * Defines a persistable session: run parameters, a file trace level, restart flags and the paths
 * of the job file and restart file, along with the persister that stores it.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.Transfer;

public class Session : PersistableBase
{
    public FlowDocumentParameterInfo ParameterInfo { get; set; }

    public FileTraceLevel TraceLevel { get; set; }

    public bool SaveRestartInfo { get; set; }

    public bool RestartIfPrevRunEndedInError { get; set; }

    /// <summary>
    /// Both paths start as empty FilePath objects, not null.
    /// </summary>
    public FilePath JobFilePath { get; set; } = new FilePath();

    public FilePath RestartFilePath { get; set; } = new FilePath();
}

public class SessionPersister : ObjectPersister<Session>
{
    public SessionPersister() : base(Localizable.Strings.Session, Localizable.Strings.Session)
    {
    }
}
