using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow;

[Serializable]
public class DataflowDocument : FlowDocument
{
    /// <summary>
    /// These template types may appear in a dataflow document. Designer availability is narrowed
    /// further in IsTemplateAllowedInDesigner.
    /// </summary>
    private static IReadOnlyList<FlowActionTemplateType> DataflowTemplates =
    [
        FlowActionTemplateType.Context,
        FlowActionTemplateType.Source,
        FlowActionTemplateType.Destination,
        FlowActionTemplateType.SingleTransformation,
        FlowActionTemplateType.SetTransformation,
        FlowActionTemplateType.Subflow,
        FlowActionTemplateType.Profile,
        FlowActionTemplateType.Resource,
        FlowActionTemplateType.SubflowInput,
        FlowActionTemplateType.SubflowOutput,
        FlowActionTemplateType.Annotation,
        FlowActionTemplateType.Analytics,
        FlowActionTemplateType.Visualization,
        FlowActionTemplateType.PreAnalyticsTesting,
        FlowActionTemplateType.PostAnalyticsTesting,
        FlowActionTemplateType.DashboardTiles,
    ];
    
    public DataflowDocument()
    {
    }

    /// <summary>
    /// Files that can be dropped on a dataflow: delimited and Excel files become sources,
    /// subflows and shared actions become actions.
    /// </summary>
    public override FileType[] AcceptsFileTypes =>
    [
        FileType.Csv, FileType.Txt, FileType.Xls, FileType.Xlsx, FileType.Xlsm, FileType.Xlsb,
        FileType.Sf, FileType.Sact
    ];

    public DataflowDocument(DataflowDocument document) : base(document)
    {
    }
    
    /// <summary>
    /// Constructor only for internal use.
    /// </summary>
    /// <param name="document">Source document.</param>
    /// <param name="actionNames">Collection of action names to include in this document.</param>
    internal DataflowDocument(DataflowDocument document, Dictionary<string, string> actionNames) : base(document, actionNames)
    {
    }
    
    protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes => DataflowTemplates;
    
    /// <summary>
    /// Indicates that this (preview) document may be run.
    /// Document is not loaded while it is only configured and not run.
    /// </summary>
    public bool IsReadyForPreview { get; set; }

    private static readonly FlowActionRole[] _Roles =
    [
        FlowActionRole.Singleton,
        FlowActionRole.Transformation,
        FlowActionRole.Normal,
        FlowActionRole.Detached
    ];

    public override FlowActionRole[] SourceRolesAllowed => _Roles;
    public override bool ParametersMustBeSingleton => true;
    
    internal override string MetaName => "Document";

    public override bool IsSingletonModeSwitchingAllowed => true;

    public override bool IsSubflowInputChangeAllowed => false;

    internal bool HasScopedTransformation
    {
        get
        {
            foreach (FlowDocumentItemAction action in Actions)
            {
                if (IsScopedAction(action.Name))
                {
                    return true;
                }
            }

            return false;
        }
    }

    protected override string[] DependentActions() => [ "ReportMining", 
                                                        "Subflow" ];

    internal override string ClipboardFormat => "Selmerel.Dataflow";

    /// <summary>
    /// Checks whether the document contains any join that can be resolved in the database.
    /// </summary>
    public bool HasResolvableJoins
    {
        get
        {
            foreach (FlowDocumentItemAction action in Actions)
            {
                if (IsScopedAction(action.Name))
                {
                    continue;
                }

                // Preview documents never report database joins. Scoped actions are skipped
                // entirely.
                if (action.ItemData is DataflowItemDataJoinBase { JoinInDatabase: true } && !IsPreviewDocument)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool HasSkippableInplaceSorts => FlowActions
        .Select(item => item.ItemData)
        .OfType<INeedsInplaceSorting>()
        .Any(item => item.PerformInplaceSort.Any(port => port));

    public override bool SupportsPreview(FlowDocumentItemAction action) => true;

    /// <summary>
    /// Builds an object that represents document for preview of data at a certain point in this document.
    /// </summary>
    /// <param name="previewAction">Action which has its output to be previewed.</param>
    /// <param name="previewType">What kind of preview is it (Actual Data, Mapped Data, etc.).</param>
    /// <param name="afterPreprocessors">Indicates to consider actions which are *before*
    /// preprocessors, as included (instead of starting from first primary after preprocessors).</param>
    /// <param name="dataPreviewSettings">Data preview settings.</param>
    public DataflowDocument BuildPreviewDocument(string previewAction, DataPreviewType previewType, bool afterPreprocessors = false, DataPreviewSettings dataPreviewSettings = null)
    {
        // This throws a TransferException if the document has a circular reference.
        var actionNames = GetActionNames(previewAction, afterPreprocessors);

        var preview = CreateDocument(actionNames);

        preview.UserInfo = UserInfo;
        preview.Host = Host;
        preview.IsPreviewDocument = true;
        preview.PreviewType = previewType;
        preview.DataPreviewSettings = dataPreviewSettings;
        preview.Archive = Archive;
        preview.ArchivePath = ArchivePath;

        // Resolved on the copy once it carries the archive and user, so this document keeps its
        // parameters.
        preview.ResolveOpenApiActionParams(actionNames.Keys);
        // The indexer would fail if previewAction were not copied into the preview. GetActionNames
        // always includes it.
        preview.PreviewAction = preview.Actions[previewAction];
        return preview;
    }

    public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
    {
        bool IsSupportedAnalyticsTemplate()
        {
            return template.Name == "PredictiveAnalysis" ||
                   (template.TemplateType != FlowActionTemplateType.Analytics && 
                    template.TemplateType != FlowActionTemplateType.PreAnalyticsTesting &&
                    template.TemplateType != FlowActionTemplateType.PostAnalyticsTesting);
        }

        // Subflow inputs and outputs, most analytics templates except PredictiveAnalysis, and
        // DBLookup2 are allowed by type but kept out of the designer palette.
        return IsTemplateTypeAllowed(template.TemplateType) && 
            template.TemplateType != FlowActionTemplateType.SubflowInput &&
            template.TemplateType != FlowActionTemplateType.SubflowOutput &&
            IsSupportedAnalyticsTemplate() &&
            template.Name != "DBLookup2";
    }

    internal virtual DataflowDocument CreateDocument(Dictionary<string, string> actionNames)
    {
        return new DataflowDocument(this, actionNames);
    }

    private Dictionary<string, string> GetActionNames(string previewAction, bool afterPreprocessors)
    {
        var actionNames = new Dictionary<string, string>();

        var dependencyGraph = new DataflowDependencyGraph(new FlowDocumentContext(this), TraceWriter.Null);
        string circularStart = dependencyGraph.GetCircularStart();

        if (circularStart != null)
        {
            throw new TransferException(
                string.Format(Messages.ThereIsACircularReferenceInDocumentStartingAtP0.Text,
                    circularStart));
        }

        // The dictionary is empty at this point, so the filter drops nothing. Because the query is
        // lazy, it is re-checked on each iteration while keys are added.
        var dependsOnActions = dependencyGraph.GetDependsOnActions(previewAction, true).Where(action => !actionNames.ContainsKey(action.Name));

        foreach (var action in dependsOnActions)
        {
            actionNames.Add(action.Name, action.Name);
        }

        if (!actionNames.ContainsKey(previewAction))
        {
            actionNames.Add(previewAction, previewAction);
        }
        
        foreach (FlowDocumentItemAction action in Actions)
        {
            bool isScopedAction = IsScopedAction(action.Name);

            // Detached actions are always included. Scoped actions and their dependencies are
            // included only when afterPreprocessors is set.
            if (action.IsDetached || (isScopedAction && afterPreprocessors))
            {
                // The indexer is used instead of Add so that names already present do not throw.
                actionNames[action.Name] = action.Name;
                
                if (isScopedAction) //For reroutes with Type=Scope
                {
                    foreach (var dependencyAction in dependencyGraph.GetDependsOnActions(action.Name, true))
                    {
                        actionNames[dependencyAction.Name] = dependencyAction.Name;
                    }
                }
            }
        }

        AddSharedResourceActions(actionNames);

        return actionNames;
    }
    
    //include shared connection actions
    private void AddSharedResourceActions(Dictionary<string, string> actionNames)
    {
        List<string> sharedActionIds = [];

        //RestCommand and MLModelBuilder shared connection
        foreach (var actionName in actionNames.Keys)
        {
            var action = Actions[actionName];

            // Only a non-empty connection name that names an existing action is added, so a
            // dangling reference is skipped.
            if (action.ItemData is IContainsReferenceToAction { SharedConnectionName: { Length: > 0 } name } && Actions.Contains(name))
            {
                sharedActionIds.Add(name);
            }
        }

        //RestOpenApi shared connection actions are generated at runtime. 
        //Value field contains the RestActionId of each generated action.
        sharedActionIds.AddRange(Actions.Where(item => item.ItemData is ICreatesServerSharedConnectionInfo).Select(item => item.Name));
            
        // This filter avoids a duplicate-key exception on Add, but a name listed twice in
        // sharedActionIds would still throw.
        foreach (var id in sharedActionIds.Where(sharedResource => !actionNames.ContainsKey(sharedResource)))
        {
            actionNames.Add(id, id);
        }
    }

    private void ResolveOpenApiActionParams(Dictionary<string, string>.KeyCollection keys)
    {
        if (!Actions.Any(x => x.ItemData is DataflowItemDataRestOpenApi))
        {
            return;
        }

        // A preview shares its action objects with the document it was made from, so each action
        // is replaced by a copy before its params are resolved on the fly.
        var restActions = Actions.Where(x => x.ItemData is DataflowItemDataRestOpenApi && keys.Contains(x.Name))
            .Select(x => x.Clone()).ToArray();

        var fileContext = new FlowDocumentContext(this);
        
        restActions.ForEach(Actions.Replace);
        restActions.ForEach(fileContext.ResolveAction);
    }

    /// <summary>
    /// Retrieves the SQL query of a data model source action within the current document.
    /// </summary>
    /// <param name="actionName">The unique name of the data model source action in the document.</param>
    /// <returns>A SQL string representing the query layout of the specified data model source action.</returns>
    public string GetDataModelSql(string actionName)
    {
        // The chain is built from a copy, so building it does not change this document.
        var doc = new DataflowDocument(this);
        var chainBuilder = new DataflowChainBuilder(doc);
        var chain = chainBuilder.Build();
        // The item's data is expected to be a data model source. Any other action type fails the
        // cast.
        var chainItem = chain.AllItems[actionName];
        var itemData = (DataflowItemDataSourceDataModelBase) chainItem.Action.ItemData;
        var finalSql = itemData.QueryLayout.GetRuleQuerySql();
        return finalSql;
    }

    public (SubDataflowDocument subdocument, FlowDocumentTransaction recutedTransaction) ExtractSubflow(FlowDocumentTransaction selectedItems, string filePath)
    {
        var extractor = new SubflowExtractor(this, selectedItems);
        var result = extractor.Extract(filePath);

        return result;
    }

    public (bool success, string message) CanExtractSubflow(FlowDocumentTransaction selectedItems)
    {
        var extractor = new SubflowExtractor(this, selectedItems);
        
        return extractor.CanExtract();
    }

    public FlowDocumentTransaction InlineSubflow(string actionName)
    {
        var inliner = new SubflowInliner(this, actionName);
        
        return inliner.Inline();
    }

    /// <inheritdoc />
    /// <remarks>
    /// Creates a DataflowPersister for the DataflowDocument.
    /// </remarks>
    public override IObjectPersister CreatePersister(IProjectContext repository = null) =>
        new DataflowPersister(repository);
}


public static class DataflowExtension
{
    public static string Serialize(this DataflowDocument document)
    {
        // Serializes the whole document as XML through the shared converter.
        return XmlConverter.ClassObjectToXml(document, typeof(DataflowDocument), null);
    }
}
