/*
 * Loads and saves workflow documents as the right concrete type. WorkflowBasePersisterBase<T>
 * binds FlowPersister to the "Workflow" table names. WorkflowPersister forwards each file
 * operation to an inner persister chosen per file path. With an empty path it uses InnerPersister,
 * which only the type-based constructors set.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Workflow;

public class WorkflowBasePersisterBase<T> : FlowPersister<T> where T : WorkflowDocumentBase
{
    /// <summary>
    /// The base table and meta names are both WorkflowDocumentBase.TableName.
    /// </summary>
    public WorkflowBasePersisterBase(IProjectContext? repository = null, bool isRuntime = false, IServerComponentHost? host = null) 
        : base(host, WorkflowDocumentBase.TableName, WorkflowDocumentBase.TableName, repository)
    {
        IsRuntime = isRuntime;
    }
}

public class WorkflowPersister : WorkflowBasePersisterBase<WorkflowDocumentBase>
{
    public WorkflowPersister(IProjectContext? repository = null, bool isRuntime = false, IServerComponentHost? host = null) : base(repository, isRuntime, host)
    {
    }


    /// <summary>
    /// Fixes the inner persister from a document type; only WorkflowDocument and WorkflowDocument2
    /// are accepted, any other type throws TransferException.
    /// </summary>
    public WorkflowPersister(Type documentType) : base()
    {
        InnerPersister = GetPersister(documentType);
    }

    public WorkflowPersister(WorkflowDocumentBase document)
        : this(document.GetType())
    {
    }

    private Type? WorkflowDocumentType { get; set; }
    private IObjectPersister? InnerPersister { get; }

    private IObjectPersister GetPersister(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            // Null unless the type-based constructor was used.
            return InnerPersister;
        }

        // Only the Workflow file type (.wf) loads as WorkflowDocument; every other extension loads as
        // WorkflowDocument2.
        var fileType = filePath.GetFileType();
        if (fileType != FileType.Wf)
        {
            // Path-based persisters carry over ProjectContext, IsRuntime, Host and UserInfo; the
            // type-based ones below get only ProjectContext and IsRuntime.
            return new WorkflowBasePersisterBase<WorkflowDocument2>(ProjectContext, IsRuntime, Host)
                { UserInfo = UserInfo };

        }
        else
        {
            return new WorkflowBasePersisterBase<WorkflowDocument>(ProjectContext, IsRuntime, Host)
                { UserInfo = UserInfo };

        }
    }

    private IObjectPersister GetPersister(Type workflowDocumentType)
    {
        if (workflowDocumentType == typeof(WorkflowDocument))
        {
            return new WorkflowBasePersisterBase<WorkflowDocument>(ProjectContext, IsRuntime);
        }

        if (workflowDocumentType == typeof(WorkflowDocument2))
        {
            return new WorkflowBasePersisterBase<WorkflowDocument2>(ProjectContext, IsRuntime);
        }

        throw new TransferException($"{workflowDocumentType} not supported.");
    }

    public override WorkflowDocumentBase LoadXmlFromFile(string filePath, IFileContext? context)
    {
        var document = GetPersister(filePath).LoadXmlFromFile(filePath, context) as WorkflowDocumentBase;
        // The loaded document takes this persister's Archive as its project context, or null when
        // Archive is not an IProjectContext.
        document!.Archive = Archive as IProjectContext;
        return document;
    }

    public override WorkflowDocumentBase LoadXml(TextReader reader, string filePath)
    {
        // Unlike LoadXmlFromFile, this does not set Archive on the result.
        return GetPersister(filePath).LoadXml(reader, filePath) as WorkflowDocumentBase;
    }

    public override void CreateAndSaveInstance(string filePath, IFileContext? context = null)
    {
        // Chooses the document type by the same extension rule, so the new file's type follows its
        // path.
        GetPersister(filePath).CreateAndSaveInstance(filePath, context);
    }
}
