/*
 * Creates, saves and loads AI flow documents as XML through the shared FlowPersister base, passing
 * "AiFlow" for both name arguments. A new file either gets the default actions from the document's
 * own AddDefaultActions or is left blank. Loading goes straight to the base loader.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Dataflow;

public class AiFlowPersister : FlowPersister<Transfer.AiAgent.AiFlowDocument>
{
    public AiFlowPersister(IProjectContext repository = null, bool isRuntime = false, IServerComponentHost host = null) : base(host, "AiFlow", "AiFlow", repository)
    {
        IsRuntime = isRuntime;
    }

    protected override Transfer.AiAgent.AiFlowDocument CreateObject(CPTopObject cpo)
    {
        throw new NotImplementedException();
    }

    public override void CreateAndSaveInstance(string filePath, IFileContext? context = null)
    {
        var instance = CreateInstance();
        // The default actions are added before saving, so the file on disk already contains them;
        // CreateAndSaveBlankInstance differs only by skipping this call.
        instance.AddDefaultActions();
        SaveXmlToFile(instance, filePath, context);
    }

    /// <summary>
    /// Create and save a document without the default actions.
    /// </summary>
    public void CreateAndSaveBlankInstance(string filePath, IFileContext? context = null)
    {
        var instance = CreateInstance();
        SaveXmlToFile(instance, filePath, context);
    }

    public override Transfer.AiAgent.AiFlowDocument LoadXmlFromFile(string filePath, IFileContext context)
    {
        var fileType = filePath.GetFileType();

        return base.LoadXmlFromFile(
            filePath,
            context);
    }
}
