/*
 * Chooses the object persister for a server transfer job from the job type in the injected file
 * context. For dataflow and workflow jobs it also uses the file type detected on the resolved UNC
 * path. Every persister gets the context's project, a boolean flag and the component host, and all
 * but the report mining persister also get the context's user info. A job or file type outside the
 * handled cases raises a TransferException with a localized message naming the value.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server;

public class FlowPersisterFactory
{
    private readonly IHasFileContextInfo _fileContextInfo;

    public FlowPersisterFactory(IHasFileContextInfo fileContextInfo)
    {
        _fileContextInfo = fileContextInfo;
    }

    internal IObjectPersister GetPersister(IServerComponentHost host)
    {
        // Workflow and BatchWorkflowJob share one path, as do the two AI tool types and the three
        // AI flow types; e.g., an AiTableJob gets an AiFlowPersister.
        var persister = _fileContextInfo.TransferJobType switch
        {
            ServerJobType.Dataflow => GetDataflowPersister(host),
            ServerJobType.Workflow or ServerJobType.BatchWorkflowJob => GetWorkflowPersister(host),
            ServerJobType.RDataflow => new RDataflowPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            ServerJobType.ReportMiningExport => new UdDocumentPersister(host, _fileContextInfo.Project, false),
            ServerJobType.DataPrep => new DataprepflowPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            ServerJobType.AiToolFlow or ServerJobType.AiAgentToolCall => new AiToolFlowPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            ServerJobType.AiFlow or ServerJobType.BatchedAiFlow or ServerJobType.AiTableJob => new AiFlowPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            _ => throw new TransferException(string.Format(Localizable.Messages.JobTypeP0IsNotSupported.Text, _fileContextInfo.TransferJobType))
        };

        return persister;
    }

    private IObjectPersister GetWorkflowPersister(IServerComponentHost host)
    {
        // With no UNC path, workflows default to Wf; a path whose type cannot be detected is
        // treated as Wfpartition.
        var fileType = !string.IsNullOrEmpty(_fileContextInfo.FilePathResolved.UncPath) ? _fileContextInfo.FilePathResolved.UncPath.GetFileType() : FileType.Wf;

        fileType = fileType == FileType.None ? FileType.Wfpartition : fileType;

        // Only Wf and Wfpartition are accepted, so a Workflow job whose path is detected as Df
        // throws with FileTypeP0IsNotSupported.
        return fileType switch
        {
            FileType.Wf or FileType.Wfpartition => new WorkflowPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            _ => throw new TransferException(string.Format(Localizable.Messages.FileTypeP0IsNotSupported.Text, fileType))
        };
    }

    private IObjectPersister GetDataflowPersister(IServerComponentHost host)
    {
        // With no path, or a type that cannot be detected, a dataflow is treated as Df.
        var fileType = !string.IsNullOrEmpty(_fileContextInfo.FilePathResolved.UncPath) ? _fileContextInfo.FilePathResolved.UncPath.GetFileType() : FileType.Df;

        fileType = fileType == FileType.None ? FileType.Df : fileType;

        // Workflow file types are accepted here too. Like Rdash, Df and Dfsrdash, they get a
        // DataflowPersister with the flag set to true, while Dfstdev gets the same persister type
        // with the flag false; e.g., a Dataflow job whose path is detected as Dfcustomaction gets
        // a SubDataflowPersister.
        return fileType switch
        {
            FileType.Rdash or FileType.Df or FileType.Dfsrdash or FileType.Wfpartition
                or FileType.Wf => new DataflowPersister(_fileContextInfo.Project, true, host)
                {
                    UserInfo = _fileContextInfo.UserInfo,
                },
            FileType.Dfsharedaction => new SharedActionPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            FileType.Dfcustomaction => new SubDataflowPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            FileType.Dfstdev => new DataflowPersister(_fileContextInfo.Project, false, host)
            {
                UserInfo = _fileContextInfo.UserInfo,
            },
            _ => throw new TransferException(string.Format(Localizable.Messages.FileTypeP0IsNotSupported.Text, fileType)),
        };
    }
}
