/*
 * Holds the per-run state of a flow document: archive, user, preview flags, source and destination
 * metas, and interpreters that also see the flow's variables and functions. The constructor loads
 * the archive and user first, because BuildMetas receives the user and the lazily built Functions
 * and Variables read the archive and job. Each combined interpreter copies the document
 * interpreter's context entries into a new interpreter. It then folds the variables object into
 * the default entry's data object, or declares it when there is no entry, and adds the function
 * list. Shared actions are refreshed by loading the shared file, resolving parameters against this
 * context and applying a cloned, resolved shared connection.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.RulesEngine;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow;

public class FlowDocumentContext : FileContext, IMapContext, IHasEmailConnection
{
    /// <summary>
    /// Guards AtlDbConnections so only one thread at a time fetches the shared connections and adds
    /// the document's own to them.
    /// </summary>
    private readonly object _atlDbConnectionLock;
    public readonly DataPreviewSettings DataPreviewSettings;
    public readonly NetInterpreter InboundInterpreter;
    public readonly NetInterpreter Interpreter;
    public readonly bool IsPreviewDocument;
    public readonly bool IsRealTime;
    public readonly bool IsWorkflow;
    /// <summary>
    /// May be null; archive and user then come from the document or client, Variables gets no
    /// config file and no trace is written.
    /// </summary>
    internal Job Job;
    public readonly string PreviewActionName;
    public readonly DataPreviewType PreviewType;

    /// <summary>
    /// These three are built on first read and cached; nothing in this class clears them, so
    /// ReloadConnections does not rebuild them.
    /// </summary>
    private IFunctionList _functions;
    private IDataObject _variables;
    private SynonymDictionary _synonymDictionary;

    /// <summary>
    /// The location names the caller and goes into the metas built for the document. Archive and
    /// user come from the job when one is given, a given user first; the interpreters combine the document's own with
    /// the flow variables and functions.
    /// </summary>
    public FlowDocumentContext(FlowDocument document, string location = null, Job Job = null, ITransferServerProxy proxy = null, UserInfo userInfo = null)
        : base(proxy, document)
    {
        // Created before the null-document return, so even a job-only context has a lock for
        // AtlDbConnections.
        _atlDbConnectionLock = new object();
        this.Job = Job;
        // A given user is kept; LoadUsername only fills in a missing one.
        UserInfo = userInfo;

        // A context without a document carries only the job.
        if (document == null)
            return;

        // Must run before BuildMetas and the interpreters below, which read the user, the archive
        // (through Functions) and the job (through Variables).
        LoadArchive();
        LoadUsername();

        IsWorkflow = document is Workflow.WorkflowDocumentBase;
        IsRealTime = document.IsRealTime;
        IsPreviewDocument = document.IsPreviewDocument;
        PreviewType = document.PreviewType;
        PreviewActionName = document.PreviewAction?.Name;
        DataPreviewSettings = document.DataPreviewSettings;

        // The metas are read right after this call, so SourceMeta and DestinationMeta reflect the
        // location and user passed here.
        document.BuildMetas(location, UserInfo);
        SourceMeta = document.MapStartMeta;
        DestinationMeta = document.MapEndMeta;

        Interpreter = GetCombinedInterpreter(document.Interpreter);
        InboundInterpreter = GetCombinedInterpreter(document.InboundInterpreter);
    }

    /// <summary>
    /// Not cached: each read builds a fresh combined interpreter.
    /// </summary>
    public NetInterpreter WorkflowDecisionInterpreter => GetCombinedInterpreter(Document.WorkflowDecisionInterpreter);

    public NetInterpreter WorkflowDecisionRunTimeInterpreter => GetCombinedInterpreter(Document.Interpreter);

    /// <summary>
    /// Entries go into a new interpreter's context, so replacing the default entry during the merge
    /// changes this context's list rather than the document interpreter's list.
    /// </summary>
    private NetInterpreter GetCombinedInterpreter(NetInterpreter interpreter)
    {
        var toReturn = new NetInterpreter();

        foreach (NetContextEntry entry in interpreter.Context)
            toReturn.Context.Add(entry);

        var variablesDataObject = Variables;

        // Variables are merged before functions are added; the merge may replace context entries,
        // which AddFunctionList does not touch.
        MergeVariablesToRootObject(variablesDataObject, toReturn);

        toReturn.AddFunctionList(Functions);

        return toReturn;
    }

    /// <summary>
    /// Returns without change when the variables have no meta. With an empty context the whole
    /// variables object is declared under its meta name. Otherwise its elements, values and
    /// referenced objects are folded into the default entry's object.
    /// </summary>
    private void MergeVariablesToRootObject(IDataObject variablesDataObject, NetInterpreter toReturn)
    {
        if (variablesDataObject?.Meta == null)
            return;

        var defaultNetContextEntry = GetOrCreateDefaultEntry(toReturn);

        if (defaultNetContextEntry == null)
        {
            toReturn.Declare(variablesDataObject.Meta.Name, variablesDataObject);
            return;
        }

        var rootObject = GetOrCreateDefaultDataObject(defaultNetContextEntry);

        // A freshly created root is not yet held by any entry, so a replacement entry carrying it
        // is put into the context before merging.
        if (defaultNetContextEntry.DataObject == null)
        {
            defaultNetContextEntry = UpdateInterpreterContext(toReturn, defaultNetContextEntry, rootObject);
        }

        MergeMetaElements(variablesDataObject, rootObject);

        MergeElementValues(variablesDataObject, rootObject);

        MergeReferencedObjects(variablesDataObject, rootObject, toReturn, defaultNetContextEntry);
    }

    /// <summary>
    /// Creates nothing despite the name: returns the default entry, else the first entry, else null
    /// for an empty context.
    /// </summary>
    private static NetContextEntry GetOrCreateDefaultEntry(NetInterpreter interpreter)
    {
        var entry = interpreter.Context.Default;

        if (entry == null)
        {
            if (interpreter.Context.Count <= 0)
                return null;

            entry = interpreter.Context[0];
        }

        return entry;
    }

    private static CDataObject GetOrCreateDefaultDataObject(NetContextEntry defaultEntry)
    {
        // Throws InvalidCastException if the entry holds a data object that is not a CDataObject.
        return (CDataObject) (defaultEntry.DataObject ?? new CDataObject(defaultEntry.Meta));
    }

    private static void MergeMetaElements(IDataObject source, CDataObject target)
    {
        // Names are compared exactly; an element already present by name is left as it is.
        foreach (IMetaElement element in source.Meta.Elements)
        {
            if (!IsInMetaElements(element.Name, target.Meta))
            {
                target.Meta.Elements.Add((MetaElement)element);
                // Adding an element replaces the whole value array with nulls sized to the new
                // count. For example, a root with 2 valued elements plus 1 new variable ends with
                // 3 nulls. MergeElementValues then refills only the names the variables carry, so
                // the root's other values stay null.
                target.SetValues(target.Meta.Elements.Count == 0 ? new object[] { } : new object[target.Meta.Elements.Count]);
            }
        }
    }

    /// <summary>
    /// Copies by name, not position. A source element at index 0 named like target element 3 is
    /// written to slot 3. Null elements and names the target lacks (index below 0) are skipped.
    /// </summary>
    private static void MergeElementValues(IDataObject source, CDataObject target)
    {
        for (int i = 0; i < source.Meta.Elements.Count; i++)
        {
            var element = source.Meta.Elements[i];
            if (element != null)
            {
                var targetIndex = target.Meta.GetElementIndex(element.Name);

                if (targetIndex >= 0)
                {
                    var value = source.GetValue(i);
                    target.SetValue(targetIndex, value);
                }
            }
        }
    }

    /// <summary>
    /// Each missing reference produces a new data object with that reference appended, which is
    /// swapped into the context. The new object becomes the target, so the next addition builds on
    /// it and keeps earlier additions.
    /// </summary>
    private static void MergeReferencedObjects(IDataObject source, CDataObject target, NetInterpreter interpreter, NetContextEntry defaultEntry)
    {
        foreach (IMetaObject referencedMeta in source.Meta.Referenced)
        {
            if (!IsInMeta(referencedMeta.Name, target.Meta))
            {
                var newDataObject = CreateUpdatedDataObject(target, referencedMeta);
                UpdateReferencedObject(source, newDataObject, referencedMeta);
                defaultEntry = UpdateInterpreterContext(interpreter, defaultEntry, newDataObject);

                target = newDataObject;
            }
        }
    }

    private static CDataObject CreateUpdatedDataObject(CDataObject original, IMetaObject newReference)
    {
        // The count is taken before the append so only existing slots are copied. With 2
        // references, slots 0 and 1 are copied and the new one, at 2, is filled by
        // UpdateReferencedObject.
        var referencedCount = original.Meta.Referenced.Count;
        original.Meta.Referenced.Add(newReference);
        // Built on the same meta the reference was just appended to, so the original's meta also
        // gains the reference.
        var dataObject = new CDataObject(original.Meta);

        for (int i = 0; i < referencedCount; i++)
        {
            dataObject.SetReferenced(original.GetReferenced(i), i);
        }

        for (int i = 0; i < original.Meta.Elements.Count; i++)
        {
            dataObject.SetValue(i, original.GetValue(i));
        }

        return dataObject;
    }

    private static void UpdateReferencedObject(IDataObject source, CDataObject target, IMetaObject referencedMeta)
    {
        // Positions can differ between source and target, so both indexes are looked up by name.
        var referencedObjInTarget = target.Meta.GetReferencedIndex(referencedMeta.Name);
        var referencedObjInSource =  source.Meta.GetReferencedIndex(referencedMeta.Name);

        var referencedObject = source.GetReferenced(referencedObjInSource);
        target.SetReferenced(referencedObject, referencedObjInTarget);
    }

    /// <summary>
    /// Replaces the default entry in place so rules see the rebuilt object, and returns the new
    /// entry for callers to use before replacing it again.
    /// </summary>
    private static NetContextEntry UpdateInterpreterContext(NetInterpreter interpreter, NetContextEntry defaultEntry, CDataObject newDataObject)
    {
        // IsDefault is carried over so Context.Default still finds the replacement.
        var newEntry = new NetContextEntry(defaultEntry.ObjectName, newDataObject.Meta, newDataObject, defaultEntry.IsDefault);
        interpreter.Context[interpreter.Context.IndexOf(defaultEntry)] = newEntry;
        return newEntry;
    }

    /// <summary>
    /// Checks referenced object names only, with exact string comparison.
    /// </summary>
    private static bool IsInMeta (string metaName, IMetaObject metaObject)
    {
        foreach (IMetaObject element in metaObject.Referenced)
        {
            if (element.Name == metaName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same exact-name check as IsInMeta, over elements.
    /// </summary>
    private static bool IsInMetaElements(string elementName, IMetaObject metaObject)
    {
        foreach (IMetaElement element in metaObject.Elements)
        {
            if (element.Name == elementName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Needs Archive set; the first read fixes the list for the life of this context.
    /// </summary>
    public IFunctionList Functions => _functions ??= Document.GetFunctions(Archive);

    /// <summary>
    /// Uses the job's config file when a job exists, otherwise null.
    /// </summary>
    public IDataObject Variables => _variables ??= Document.BuildCompilationInstance(Job?.ConfigFile, false);

    /// <summary>
    /// Not cached: each read queries GetConnections again and builds a new dictionary. A value of
    /// another type makes the cast throw.
    /// </summary>
    public IDictionary<string, DataflowItemDataSharedConnection> DbConnections =>
        GetConnections(ServerSharedConnectionType.Database)
            .ToDictionary(c => c.Key, c => (DataflowItemDataSharedConnection) c.Value);

    /// <summary>
    /// Same as DbConnections but with a filter that sets CatalogConnections.
    /// </summary>
    public IDictionary<string, DataflowItemDataSharedConnection> DeployedDbConnections =>
        GetConnections(ServerSharedConnectionType.Database,
                       new SharedResourceFilter { CatalogConnections = true })
            .ToDictionary(c => c.Key, c => (DataflowItemDataSharedConnection) c.Value);

    public IDictionary<string, DataFlowItemErpSharedConnection> ErpConnections =>
        GetConnections(ServerSharedConnectionType.Erp)
            .ToDictionary(c => c.Key, c => (DataFlowItemErpSharedConnection) c.Value);

    public IDictionary<string, DataFlowItemNoSqlSharedConnection> NoSqlConnections =>
        GetConnections(ServerSharedConnectionType.NoSql)
            .ToDictionary(c => c.Key, c => (DataFlowItemNoSqlSharedConnection) c.Value);

    public IDictionary<string, DataflowItemDataSharedRestApiConnection> RestApiConnections =>
        GetConnections(ServerSharedConnectionType.RestApi)
            .ToDictionary(c => c.Key, c => (DataflowItemDataSharedRestApiConnection) c.Value);

    public IDictionary<string, DataflowItemDataSharedMcpConnection> McpConnections =>
        GetConnections(ServerSharedConnectionType.Mcp)
            .ToDictionary(c => c.Key, c => (DataflowItemDataSharedMcpConnection) c.Value);

    public IDictionary<string, DataflowItemDataSharedLLMConnection> LLMConnections =>
        GetConnections(ServerSharedConnectionType.LLM)
            .ToDictionary(c => c.Key, c => (DataflowItemDataSharedLLMConnection) c.Value);

    public IDictionary<string, DataflowItemDataSharedRestApiConnection> DeployedRestApiApiConnections =>
        GetConnections(ServerSharedConnectionType.RestApi,
                       new SharedResourceFilter { CatalogConnections = true })
            .ToDictionary(c => c.Key, c => (DataflowItemDataSharedRestApiConnection) c.Value);

    /// <summary>
    /// Only the connect info of each email connection is kept.
    /// </summary>
    public IDictionary<string, EmailConnectInfo> DeployedEmailConnections =>
        GetConnections(ServerSharedConnectionType.Email,
                       new SharedResourceFilter { CatalogConnections = true })
            .ToDictionary(c => c.Key, c => ((DataflowItemDataSharedEmailConnection) c.Value).EmailConnectInfo);

    public IDictionary<string, DataflowItemDataSharedConnection> AtlDbConnections
    {
        get
        {
            lock (_atlDbConnectionLock)
            {
                var connections = SharedItemsProvider.GetAtlSharedDatabaseConnections();

                // TryAdd keeps the first entry per name, so a document connection whose name
                // matches a shared one is dropped and the shared one wins.
                Document.GetDistinctConnections<DataflowItemDataSharedConnection>().ForEach(c => connections.TryAdd(c.Name, c));

                return connections;
            }
        }
    }

    /// <summary>
    /// Built on first read from the archive and cached.
    /// </summary>
    public SynonymDictionary SynonymDictionary => _synonymDictionary ??= Document.SynonymDictionary(Archive); 

    public DocumentMetaObject SourceMeta { get; set; }
    public DocumentMetaObject DestinationMeta { get; set; }

    private void LoadArchive()
    {
        // Keeps an archive already set; otherwise takes the job's, then the document's, then the
        // client's project context, and stays null if none exists.
        Archive ??= Job?.Archive 
                    ?? Document?.Archive 
                    ?? JaldaLinContext.Client.ProjectController?.GetProjectContext();
    }

    private void LoadUsername()
    {
        // Keeps an existing user; otherwise the job's user, else a new one named after the client
        // user, or an empty name when there is no client user.
        UserInfo ??= Job?.UserInfo ??
                   new UserInfo { UserName = JaldaLinContext.Client.UserContext?.Name ?? string.Empty };
    }

    public int GetOutboundReferencedIndex(string actionName)
    {
        // Throws if SourceMeta is unset, as it is when the context has no document.
        return SourceMeta.GetReferencedIndex(actionName);
    }

    public int GetInboundReferencedIndex(string actionName)
    {
        return DestinationMeta.GetReferencedIndex(actionName);
    }

    /// <summary>
    /// The loads use ??=, so after the base reload they only fill an archive or user that is still
    /// missing.
    /// </summary>
    public override void ReloadConnections()
    {
        base.ReloadConnections();
        LoadArchive();
        LoadUsername();
    }

    /// <summary>
    /// Clears SharedRefreshError first, so a successful refresh leaves it null. On any exception
    /// the message is stored on the action and the exception rethrown. A blank shared path skips
    /// loading but still resolves OpenAPI actions and applies the shared connection.
    /// </summary>
    public void RefreshSharedAction(FlowDocumentItemAction action)
    {
        try
        {
            action.SharedRefreshError = null;

            if (!string.IsNullOrWhiteSpace(action.SharedItemPath?.UncPath))
            {
                // Loaded with its own FileContext over the same proxy and document, so loading
                // does not use this context's state.
                var sharedAction = (SharedAction)FlowDocument.Load(action.SharedItemPath.UncPath, FileType.SharedObject, Archive, new FileContext(Host?.Proxy, Document));

                var sharedFlowDocumentAction = sharedAction?.Actions.FirstOrDefault();

                // A shared file with no actions returns early, so neither OpenAPI resolution nor
                // the shared connection is applied.
                if (sharedFlowDocumentAction == null)
                    return;

                if (sharedFlowDocumentAction.ItemData is ISupportsParameters2 sharedActionItemData)
                {
                    // Parameters are resolved on the shared data before SetSharedProperties copies
                    // it to the action.
                    ResolveParameters(sharedActionItemData);
                }

                action.SetSharedProperties(sharedFlowDocumentAction);
            }

            if(action.ItemData is DataflowItemDataRestOpenApi )
            {
                // Runs after the shared properties are copied, so it resolves the refreshed data.
                ResolveAction(action);
            }

            ApplySharedConnection(action);
        }
        catch (Exception ex)
        {
            action.SharedRefreshError = ex.Message;
            throw;
        }
    }

    /// <summary>
    /// Resolves parameters when supported and turns SharingConnection on when a connection name is
    /// set. It never turns it off.
    /// </summary>
    public void ResolveAction(FlowDocumentItemAction action)
    {
        if (action.ItemData is ISupportsParameters2 actionItemData)
        {
            ResolveParameters(actionItemData);
        }

        if (action.ItemData is IContainsReferenceToAction container)
        {
            if (!string.IsNullOrEmpty(container.SharedConnectionName))
            {
                container.SharingConnection = true;
            }
        }
    }

    private void ApplySharedConnection(FlowDocumentItemAction action)
    {
        // A null result, or a type none of the cases match, leaves the action unchanged with no
        // trace written.
        var connectionItemData = LoadAndPrepareSharedConnection(action);

        if (connectionItemData == null)
            return;

        switch (connectionItemData)
        {
            case DataflowItemDataSharedConnection dbSharedConnection:
                action.ApplyDBSharedConnection(dbSharedConnection);
                // Traces are written only when a job with a trace writer exists.
                Job?.TraceWriter?.WriteActionTrace(TraceEvent.Log, action.Name, Localizable.Strings.SharedConnectionAppliedP0P1, dbSharedConnection.Name, dbSharedConnection.DbInfo.GetDetail(true));
                break;

            case DataflowItemDataSharedRestApiConnection  restApiSharedConnection:
                action.ApplyRestApiSharedConnection(restApiSharedConnection);
                Job?.TraceWriter?.WriteActionTrace(TraceEvent.Log, action.Name, Localizable.Strings.SharedConnectionAppliedP0, restApiSharedConnection.Name);
                break;

            case DataFlowItemNoSqlSharedConnection noSqlSharedConnection:
                action.ApplyNoSqlSharedConnection(noSqlSharedConnection);
                Job?.TraceWriter?.WriteActionTrace(TraceEvent.Log, action.Name, Localizable.Messages.SharedConnectionP0Applied.Text, noSqlSharedConnection.Name);
                break;

            case DataflowItemDataSharedMcpConnection mcpSharedConnection:
                action.ApplyMcpSharedConnection(mcpSharedConnection);
                Job?.TraceWriter?.WriteActionTrace(TraceEvent.Log, action.Name, string.Format(Localizable.Messages.SharedConnectionP0Applied.Text, mcpSharedConnection.Name), TraceSeverity.Info);
                break;
        }
    }

    private ISupportsParameters2 LoadAndPrepareSharedConnection(FlowDocumentItemAction action)
    {
        // Parameter resolution below works on a clone made by XML serialization, so the loaded
        // shared connection object keeps its unresolved values. Data that is not IFlowItemData is
        // resolved in place, and null passes through as null.
        var connectionItemData = action.LoadResolvableSharedConnection(this);

        if (connectionItemData is IFlowItemData itemData)
            connectionItemData = (ISupportsParameters2)itemData.CloneWithXmlSerialization();

        ResolveParameters(connectionItemData);

        return connectionItemData;
    }

    private void ResolveParameters(ISupportsParameters2 itemData)
    {
        //resolve parameters
        itemData?.ResolveParameters(this, Job?.TraceWriter);
    }

    /// <summary>
    /// The interface sees the same metas as the typed properties.
    /// </summary>
    IMetaObject IMapContext.DestinationMeta => DestinationMeta;
    IMetaObject IMapContext.SourceMeta => SourceMeta;

    public override string GetRestUser()
    {
        // A non-blank UserName value from the document context wins over the context user's name.
        var userName = Document?.GetValueFromContext("UserName");
        return string.IsNullOrWhiteSpace(userName) ? UserInfo?.UserName : userName;
    }
}
