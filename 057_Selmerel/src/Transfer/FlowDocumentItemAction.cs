using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.Transfer;

/// <summary>
/// Represents of a dataflow or workflow action.
/// </summary>
[Serializable]
[DebuggerDisplay("{GetType().Name} {Name}({ActionTemplateName})")]
[DebuggerTypeProxy(typeof(FlowDocumentItemActionDebugView))]
public sealed class FlowDocumentItemAction : ActionProperties, IXmlSerializable, IHasSharedResourcePaths, IHasFilePaths, INamed
{
    [NonSerialized]
    private IFlowItemData _ItemData;

    /// <summary>
    /// Returns true if this node should allow anchor attach feature 
    /// which maps a component's top-level properties to a pipeline node's entity structure.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    internal bool NodeAllowsAnchorMap(string path)
    {
        return ItemData.HasOutboundMeta() && IsSetProcessor;
    }

    /// <summary>
    /// Clones this action
    /// </summary>
    /// <returns>A clone of this action</returns>
    public FlowDocumentItemAction Clone()
    {
        return new FlowDocumentItemAction(this);
    }

    /// <summary>
    /// Verifies the object state and adds any errors or warnings to the verifier.
    /// </summary>
    /// <param name="actionName">Action name for component messages. </param>
    /// <param name="verifier">Verifier to add errors/warnings to.</param>
    public void Verify(string actionName, FlowDocumentVerifier verifier)
    {
        if (IsSharedItem && !string.IsNullOrWhiteSpace(SharedRefreshError))
        {
            verifier.AddMessage(actionName, $"{Name} : Error while refreshing shared action. {SharedRefreshError}", MessageType.Warning);
        }

        ItemData.Verify(Name, verifier);
    }

    /// <summary>
    /// Returns key comparers if ItemData is IRequiresOrderedInput.
    /// </summary>
    /// <returns>Comparers if ItemData is IRequiresOrderedInput, else null.</returns>
    internal KeyComparer[] GetComparers()
    {
        return (ItemData as IRequiresOrderedInput)?.GetComparers();
    }

    /// <summary>
    /// Resolves the expressions if ItemData supports parameters or processes the parameters
    /// if ItemData resolves the parameters already.
    /// </summary>
    /// <param name="context">Context to use for expression resolution</param>
    internal void ResolveParameters(ParameterContext context)
    {
        // When resolving expressions on ISupportsParameters2 item data, the call returns right
        // away. Any other operation reaches the same ProcessParameters call below.
        if (context.Operation == ParameterOperation.ResolveExpressions &&
            ItemData is ISupportsParameters2 supportsParameters2)
        {

            supportsParameters2.ProcessParameters(context);

            return;
        }

        (ItemData as ISupportsParameters2)?.ProcessParameters(context);
    }

    /// <summary>
    /// Sets shared resource file paths relative to document file path.
    /// </summary>
    /// <param name="referencePath"></param>
    internal void SetRelativePaths(string referencePath)
    {
        foreach (var filePath in SharedResourcePaths)
        {
            filePath.SetRelativePath(referencePath);
        }       
    }

    /// <summary>
    /// Sets absolute paths on each individual path. Will search for the file if additional search path is provided.
    /// </summary>
    /// <param name="referencePath">Path of the reference file (usually the open document path)</param>
    /// <param name="archive">Archive for root system if used.</param>
    /// <param name="searchPathIfNotFound">Additional search paths</param>
    /// <param name="context">Context for path resolution.</param>
    internal int SetAbsolutePaths(
        string referencePath, 
        IProjectContext archive, 
        string searchPathIfNotFound = null,
        IFileContext context = null)
    {
        int count = 0;
        // With an archive the archive resolves each path and reports how many it set; otherwise
        // each path that resolves by itself adds one. The result is the total number of paths set.
        foreach (var filePath in SharedResourcePaths)
        {
            if (archive != null)
            {
                count += archive.SetAbsolutePath(filePath, referencePath, searchPathIfNotFound, context);
            } 
            else if (filePath.SetAbsolutePath(referencePath, null, searchPathIfNotFound: searchPathIfNotFound, context: context))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Instantiates an action.
    /// </summary>
    public FlowDocumentItemAction()
    {
    }

    /// <summary>
    /// Instantiates an action from another action.
    /// </summary>
    public FlowDocumentItemAction(FlowDocumentItemAction other) : base(other)
    {
        // The item data is deep-copied through an XML round trip so that the clone shares no
        // mutable state with the source action.
        ItemData = XmlConverter.CloneWithXmlSerialization(other.ItemData, false);
        SharedItemPath = new SharedResourceFilePath(other.SharedItemPath);
    }

    /// <summary>
    /// Instantiates an action from a template and the name of the action.
    /// </summary>
    /// <param name="actionTemplate">Template of the action.</param>
    /// <param name="name">Name of the action</param>
    public FlowDocumentItemAction(IFlowActionTemplate actionTemplate, string name)
    {
        Name = name;
        ActionTemplate = actionTemplate;
        ActionTemplateName = actionTemplate.Name;
    }

    /// <summary>
    /// Instantiates an action from an action template name and the name of the action.
    /// </summary>
    /// <param name="templateName">Template name of the action.</param>
    /// <param name="actionName">Name of the action</param>
    public FlowDocumentItemAction(string templateName, string actionName)
    {
        Name = actionName;
        ActionTemplateName = templateName;
    }

    /// <summary>
    /// Refreshes a shared action.
    /// </summary>
    /// <param name="repository">Optional repository context. Can be null if not used.</param>
    public void RefreshSharedAction(IProjectContext repository)
    {
        // Cleared first so that a stale error never outlives a successful refresh or a detach.
        SharedRefreshError = null;

        if (SharedItemPath == null || string.IsNullOrWhiteSpace(SharedItemPath.UncPath))
        {
            return;
        }

        // Any load failure is recorded in SharedRefreshError rather than thrown; Verify later
        // reports it as a warning.
        try
        {
            var doc = (Dataflow.SharedAction)FlowDocument.Load(SharedItemPath.UncPath, FileType.SharedActionFile, repository);
            // Only the first action of the shared action file is used; an empty file throws and
            // ends up in SharedRefreshError.
            var action = doc.Actions.First();

            SetSharedProperties(action);
        }
        catch (Exception e)
        {
            SharedRefreshError = e.Message;
        }
    }

    /// <summary>
    /// Gets the expressions on this action.
    /// </summary>
    public IEnumerable<ExpressionWithSetter> Expressions => (ItemData as IHasExpression)?.Expressions ?? Array.Empty<ExpressionWithSetter>();

    /// <summary>
    /// Sets shared connection properties on the action.
    /// </summary>
    /// <param name="sharedAction">Action to refresh properties from.</param>
    public void SetSharedProperties(FlowDocumentItemAction sharedAction)
    {
        // The local role is captured before ItemData is replaced, because SourceActionRole reads
        // from ItemData and would otherwise return the shared action's role.
        FlowActionRole localActionRole = SourceActionRole;
        // The shared action's item data instance is taken over directly, so this action's name,
        // shared flag and role are then applied to it.
        ItemData = sharedAction.ItemData;

        if (ItemData == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.SharedActionP0DoesNotContainAnyObjects.Text, sharedAction.Name));
        }

        // The shared item data keeps this node's name, so references inside the document stay
        // valid.
        if (ItemData.Name != Name)
        {
            ItemData.Rename(ItemData.Name, Name);
        }

        ActionTemplateName = ItemData.GetTemplateName();
        ItemData.IsShared = true;

        if (ItemData is ISupportsActionRoleChange supportsActionRoleChange)
        {
            supportsActionRoleChange.ActionRole = localActionRole;
        }

        // Reapplies this node's own connection-sharing settings from DocumentItemData onto the
        // newly taken item data.
        UpdateDocumentItemData();
    }

    /// <summary>
    /// Gets the uri references on this action.
    /// </summary>
    public IEnumerable<FilePath> FilePaths
    {
        get
        {
            IEnumerable<FilePath> paths;

            // The database file path and SharedItemPath are added only when the resolved db path
            // is non-blank; otherwise SharedItemPath is not among the returned paths.
            if (ItemData is IHasDbInfo hasDbInfo && !string.IsNullOrWhiteSpace(hasDbInfo.DbInfo?.FilePathResolved.UncPath))
            {
                paths = ItemData.FilePaths.Concat([hasDbInfo.DbInfo?.FilePathResolved, SharedItemPath]);
            }
            else
            {
                paths = ItemData.FilePaths;
            }

            // Null entries and entries with a blank UncPath are always dropped.
            return paths.Where(item => !string.IsNullOrWhiteSpace(item?.UncPath));
        }
    }

    /// <summary>
    /// Gets shared resource paths in this action.
    /// </summary>
    public IEnumerable<SharedResourceFilePath> SharedResourcePaths
    {
        get
        {
            IEnumerable<SharedResourceFilePath> paths = FilePaths
                .OfType<SharedResourceFilePath>()
                .Where(item => !string.IsNullOrWhiteSpace(item.UncPath));

            // SharedItemPath is listed first when its Path is set, ahead of the shared resource
            // paths found among FilePaths.
            if (!string.IsNullOrWhiteSpace(SharedItemPath?.Path))
            {
                return new[] { SharedItemPath }.Concat(paths);
            }

            return paths;
        }
    }

    /// <summary>
    /// Gets the connection IDs which are saved as paths in this action.
    /// </summary>
    public IEnumerable<string> CloudFileConnections
    {
        // Paths that are not cloud-connection paths map to null and are removed by OfType.
        get { return FilePaths.Select(GetCloudConnectionName).OfType<string>(); }
    }

    private void UpdateDocumentItemData()
    {
        if (ItemData is ISupportsActionRoleChange supportsActionRoleChange)
        {
            supportsActionRoleChange.ActionRole = SourceActionRole;
        }

        // Shared-connection fields are copied only when DocumentItemData names a connection;
        // otherwise existing values on the item data are kept.
        if (ItemData is IContainsReferenceToAction hasSharedAction 
            && !string.IsNullOrWhiteSpace(DocumentItemData.SharedConnectionName))
        {
            hasSharedAction.SharingConnection = DocumentItemData.SharingConnection;
            hasSharedAction.SharedConnectionName = DocumentItemData.SharedConnectionName;
        }

        else if (ItemData is DataflowItemDataSharedConnection connection)
        {
            connection.ShareConnectionInstanceAmongDestinations = DocumentItemData.ShareConnectionInstanceAmongDestinations;
        }
    }

    /// <summary>
    /// Changes a shared action into a local one.
    /// </summary>
    public void ChangeToLocal()
    {
        SharedRefreshError = null;
        // The shared path is emptied, so IsSharedItem becomes false afterwards.
        SharedItemPath.SetPath(string.Empty, true);
        ItemData.IsShared = false;
    }
    
    /// <summary>
    /// Gets the bounds info of the node.
    /// </summary>
    /// <param name="x">Expanded X coordinate.</param>
    /// <param name="y">Expanded Y coordinate.</param>
    /// <param name="taskTemplate">Template to check for expanded/default size from.</param>
    /// <returns>NodeBoundsInfo instance containing bounds info.</returns>
    public NodeBoundsInfo GetBoundsInfo(double x, double y, IFlowActionTemplate taskTemplate = null)
    {
        if (taskTemplate == null)
        {
            return new NodeBoundsInfo(Selmerel.Core.NodeBounds.Default);
        }

        var template = taskTemplate;

        var size = template.IsDefaultExpanded
            ? template.NodeSizeInfo.DefaultExpandedSize
            : template.NodeSizeInfo.DefaultCollapsedSize;

        // Fall back to a default size when none is set.
        size ??= new ItemSize(200f, 200f);

        // X and Y are expanded coordinates, we are creating node bounds for the current state.
        var bounds = new NodeBounds((float)x, (float)y, size.Height, size.Width)
        {
            IsExpanded = template.IsDefaultExpanded
        };

        return new NodeBoundsInfo(bounds);
    }

    /// <summary>
    /// Checks if this is a db table source without where clause.
    /// </summary>
    /// <returns>True if database source with no where clause and false otherwise.</returns>
    public bool IsDbTableSourceWithoutWhereClause =>
        ItemData is DataflowItemDataSourceDatabase dbSource && string.IsNullOrWhiteSpace(dbSource.DbLayout.ReaderOptions.WhereClause);

    /// <summary>
    /// Checks if this action has collection columns.
    /// </summary>
    /// <returns>True if any columns have collection columns, else false.</returns>
    public bool HasCollectionColumns
    {
        get
        {
            var meta = ItemData.GetOutboundMeta();

            if (meta == null)
            {
                return false;
            }

            return meta.Elements.OfType<IColumn>().Any(item => item.HasCollections);
        }
    }

    /// <summary>
    /// Checks if this action is a pushdownable source.
    /// </summary>
    public bool IsPushdownableSource
    {
        get
        {
            // Only sequence generators with auto increment can be pushed down.
            if (ItemData is DataflowItemDataSequenceGenerator generator)
            {
                // Seed generators are never pushed down; every other sequence type always is.
                return generator.SequenceType != SequenceType.Process;
            }

            var dbInfo = (ItemData as IHasDbInfo)?.DbInfo;

            // If NoSql, we don't push down. We could have actually sent the whole query
            // but DatabaseRecordReader doesn't support it at the moment.
            if (dbInfo != null && dbInfo.IsNoSql)
            {
                return false;
            }

            var provider = dbInfo?.GetProvider();

            // API based db provider
            if (provider != null && provider.ProviderType == DataProviderType.ApiDb)
            {
                return true;
            }

            // Nested layouts are not supported for pushdown.
            if (ItemData is DataflowItemDataSourceDatabase && IsHeirarchicalLayout)
            {
                return false;
            }

            // A null provider also passes this comparison, so the final answer then rests on the
            // item data's CanPushdown.
            if (provider?.PushdownInfo != DbProviderPushdownInfo.Null && !IsSingleton && !DoNotPushdown)
            {
                return (ItemData as IPushdownableSource)?.CanPushdown == true;
            }

            return false;
        }
    }

    /// <summary>
    /// Returns all action parameters including connection parameters.
    /// </summary>
    /// <returns>All action parameters.</returns>
    public ParameterInfoBase[] GetParameters()
    {
        if (ItemData is not ISupportsParameters2 supportsParameters2)
        {
            return [];
        }

        return supportsParameters2.GetParameters().Parameters.ToArray();
    }

    /// <summary>
    /// A layout counts as hierarchical when the outbound meta has any referenced or child elements;
    /// null meta counts as flat.
    /// </summary>
    private bool IsHeirarchicalLayout =>
        OutboundMeta?.Referenced.Count > 0 || OutboundMeta?.Children.Count > 0;

    /// <summary>
    /// Checks if this action is a stageable source.
    /// </summary>
    public bool IsStageableSource => (ItemData as IStageableSource)?.CanStage == true;

    /// <summary>
    /// Checks if this action is a staging table.
    /// </summary>
    public bool IsStagingTable => ItemData is DataflowItemDataStagingTable;

    /// <summary>
    /// Converts the action to a string.
    /// </summary>
    /// <returns>Action name.</returns>
    public override string ToString() => Name;

    public override bool Equals(object obj)
    {
        // Equality is by Name alone, matching GetHashCode. Two actions with the same name compare
        // equal whatever their item data.
        if (obj == null)
        {
            return false;
        }

        var other = obj as FlowDocumentItemAction;

        return Name == other?.Name;
    }

    public override int GetHashCode()
    {
        // Throws when Name is null.
        return Name.GetHashCode();
    }

    /// <summary>
    /// Checks if this action is an inner subflow within another subflow.
    /// </summary>
    public bool IsInnerSubflow { get; set; }

    /// <summary>
    /// Checks if this action is being pasted or not i.e. during copy/paste.
    /// </summary>
    public bool IsPastingNode { get; set; }

    /// <inheritdoc/>
    public override string Name { 
        set
        {
            base.Name = value;

            // Uses the field rather than the property so that renaming never triggers lazy
            // creation of item data.
            if (_ItemData != null)
            {
                _ItemData.Name = value;
            }
        }

        get => base.Name;
    }

    /// <inheritdoc/>
    public override FlowActionRole SourceActionRole
    {
        // Item data without role support always reports Normal, and setting a role on it is
        // ignored.
        get => (ItemData as ISupportsActionRoleChange)?.ActionRole ?? FlowActionRole.Normal;

        set
        {
            if (ItemData is ISupportsActionRoleChange supportsActionRoleChange)
            {
                supportsActionRoleChange.ActionRole = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the display name for this action. Defaults to <see cref="ActionProperties.Name"/> when display name is not set.
    /// </summary>
    [XmlIgnore]
    public string DisplayName
    {
        get => ItemData.DisplayName ?? Name;
        set => ItemData.DisplayName = value;
    }

    /// <summary>
    /// Gets the scope path with an incoming link.
    /// </summary>
    public string ScopeInboundPath =>
        (ItemData as IProvidesScopeInboundPath)?.ScopeInboundPath ?? Name;

    /// <summary>
    /// Gets whether this action is a regular set processor.
    /// </summary>
    [XmlIgnore]
    public bool IsSetProcessor => TemplateType != FlowActionTemplateType.Context && !IsSingleton && !IsSingleProcessor;

    /// <summary>
    /// Returns true if this action is a singleton processor.
    /// </summary>
    public bool IsSingleProcessor => ItemData is IDeterminesProcessorType determinesProcessorType
        ? determinesProcessorType.IsSingleProcessor
        : TemplateType is FlowActionTemplateType.SingleTransformation or FlowActionTemplateType.External
        or FlowActionTemplateType.Notification;

    // REGION: Action type checkers

    /// <summary>
    /// Checks if this action IsWorkflowTask i.e. its action role is workflow task.
    /// </summary>
    public bool IsWorkflowTask => TemplateType == FlowActionTemplateType.WorkflowAction;

    /// <summary>
    /// Checks if this action is a subprocess i.e. start dataflow.
    /// </summary>
    public bool IsSubprocess => ItemData is WorkflowItemDataStartDataflowJobBase;

    /// <summary>
    /// Checks if this action is an entity.
    /// </summary>
    public bool IsEntity => ItemData is DataModelItemDataEntityTable;

    /// <summary>
    /// Gets this action's template type.
    /// </summary>
    public FlowActionTemplateType TemplateType => ItemData.TemplateType;

    /// <summary>
    /// Checks if this action is a context parameter or singleton. 
    /// </summary>
    public bool IsContextParameterOrSingleton =>
        TemplateType is FlowActionTemplateType.Parameter or FlowActionTemplateType.System && IsSingleton ||
        TemplateType == FlowActionTemplateType.Context;

    /// <summary>
    /// Checks if this action is a context or an annotation.
    /// </summary>
    [XmlIgnore]
    public override bool IsContext
        => TemplateType == FlowActionTemplateType.Context || TemplateType == FlowActionTemplateType.Annotation;

    /// <summary>
    /// Checks if this action item data is a shared connection.
    /// </summary>
    public bool IsSharedConnection => ItemData is DataflowItemDataSharedConnection;

    /// <summary>
    /// Checks if this is shared web or db or REST connection item data.
    /// </summary>
    public bool IsSharedWebOrDbOrRestConnection => ItemData is ICreatesServerSharedConnectionInfo;

    /// <summary>
    /// Checks if this action is a shared item. 
    /// </summary>
    public bool IsSharedItem => SharedItemPath != null && !string.IsNullOrWhiteSpace(SharedItemPath.UncPath);

    /// <summary>
    /// Checks if this action has its role changed to detached.
    /// </summary>
    public bool IsDetached => ItemData is ISupportsDetached && SourceActionRole == FlowActionRole.Detached;

    /// <summary>
    /// Checks if this is a database destination with constraints.
    /// </summary>
    public bool IsDbDestinationWithConstraint => 
        ItemData is DataflowItemDataDestinationDatabase database && database.DbWriterOptions.UseConstraintBasedWrite;

    /// <summary>
    /// Provides reference to template used for this action.
    /// </summary>
    [XmlIgnore]
    public IFlowActionTemplate ActionTemplate
    {
        get
        {
            // The template is looked up lazily by name and cached. Access before the template
            // loader has loaded throws instead of returning null.
            if (ActionTemplateSerializable == null)
            {
                if (!FlowTemplateLoader.Instance.IsLoaded)
                {
                    throw new TransferException(
                        string.Format(Localizable.Messages.CannotAccessTemplateP0_FlowTemplatesAreNotLoaded.Text, ActionTemplateName));
                }

                ActionTemplateSerializable = FlowTemplateLoader.Instance.Get(ActionTemplateName);
            }

            return ActionTemplateSerializable;
        }
        set => ActionTemplateSerializable = value;
    }

    /// <summary>
    /// Provides reference to template used for this action.
    /// </summary>
    public IFlowActionTemplate ActionTemplateSerializable { get; private set; }

    /// <summary>
    /// Returns true if template is available.
    /// </summary>
    public bool HasTemplate => ActionTemplateSerializable != null;

    /// <summary>
    /// Gets the value flag to determine if the action is blocking.
    /// </summary>
    [XmlIgnore]
    public bool IsBlocking => ItemData.IsBlocking;

    /// <summary>
    /// Dataflow or Workflow item (source, destination, entity, etc.)
    /// </summary>
    [XmlIgnore]
    public IFlowItemData ItemData
    {
        get
        {
            // Item data is created lazily from the template name, so ActionTemplateName must be
            // set before first access.
            if (_ItemData == null)
            {
                _ItemData = ItemDataManager.CreateItemData(ActionTemplateName);

                if (_ItemData is FlowItemDataBase itemData)
                {
                    itemData.Name = Name;
                }
            }

            return _ItemData;
        }
        set => _ItemData = value;
    }

    /// <summary>
    /// Creates neuron/s for the RuleEngine.
    /// </summary>
    public NetInterpreter CreateInterpreter(IFlowContext context)
    {
        return ItemData.CreateInterpreter(context);
    }

    /// <summary>
    /// Checks if this action is a source.
    /// </summary>
    public bool IsSource => TemplateType == FlowActionTemplateType.Source;

    /// <summary>
    /// Checks if this action is a custom loop.
    /// </summary>
    public bool IsCustomLoop => ItemData is WorkflowItemDataRunBackgroundTask 
        && SourceActionRole == FlowActionRole.SelfContainedLoop;

    /// <summary>
    /// Checks if this action is a workflow loop.
    /// </summary>
    public bool IsWorkflowLoop => TemplateType == FlowActionTemplateType.Event || 
        (TemplateType == FlowActionTemplateType.Source && SourceActionRole == FlowActionRole.Loop);

    /// <summary>
    /// Checks if this action is a decision.
    /// </summary>
    public bool IsDecision => ItemData is WorkflowItemDataDecision;

    /// <summary>
    /// Checks if this action is a subflow input action.
    /// </summary>
    public bool IsSubflowInputAction => ItemData is DataflowItemDataSubflowInput 
        || (TemplateType == FlowActionTemplateType.Source && IsOutsideInput);

    /// <summary>
    /// Checks if this action is a REST dataflow input action.
    /// </summary>
    public bool IsRDataflowInputAction => ItemData is DataflowItemDataRestRequest 
        || (TemplateType == FlowActionTemplateType.Source && IsOutsideInput);

    /// <summary>
    /// Checks if this action is a REST dataflow output action.
    /// </summary>
    public bool IsRDataflowOutputAction => ItemData is DataflowItemDataRestResponse 
        || TemplateType == FlowActionTemplateType.Destination;

    /// <summary>
    /// Checks if this action is a subflow output action.
    /// </summary>
    public bool IsSubflowOutputAction => ItemData is DataflowItemDataSubflowOutput;

    /// <summary>
    /// Checks if this action is a subflow.
    /// </summary>
    public bool IsSubflow => ItemData is DataflowItemDataSubflow;

    /// <summary>
    /// Returns true if the action allows the specified role.
    /// </summary>
    public bool AllowsSourceActionRole(FlowActionRole role)
    {
        return ItemData is ISupportsActionRoleChange supportsActionRoleChange && 
            supportsActionRoleChange.IsActionRoleAllowed(role);
    }

    /// <summary>
    /// Checks if this action needs path keys for incoming maps.
    /// </summary>
    internal bool NeedsSourcePathsForIncomingMaps => ItemData is INeedsSourcePathsForIncomingMaps;
    
    /// <summary>
    /// Checks if this action needs path keys for outgoing maps.
    /// </summary>
    internal bool NeedsSourcePathsForOutgoingMaps => ItemData is INeedsSourcePaths;

    /// <summary>
    /// Checks if this action needs destination paths keys.
    /// </summary>
    internal bool NeedsDestinationPaths => ItemData is INeedsDestinationPaths;

    /// <summary>
    /// Passes the source paths to the action for setting any path key specific properties.
    /// </summary>
    /// <param name="sourcePaths">Paths to set on the action.</param>
    internal void ProcessIncomingMapSourcePaths(IEnumerable<ObjectPath> sourcePaths)
    {
        if (NeedsSourcePathsForIncomingMaps)
        {
            ((INeedsSourcePathsForIncomingMaps)ItemData).ProcessSourcePathsForMaps(sourcePaths);
        }
    }

    internal void ProcessSourcePaths(IEnumerable<ObjectPath> sourcePaths, bool isPreviewing)
    {
        if (NeedsSourcePathsForOutgoingMaps)
        {
            ((INeedsSourcePaths)ItemData).ProcessSourcePaths(sourcePaths, isPreviewing);
        }
    }

    /// <summary>
    /// Passes the destination paths to the action for setting any path key specific properties.
    /// </summary>
    /// <param name="destinationPaths">Paths to set on the action.</param>
    internal void ProcessDestinationPaths(IEnumerable<ObjectPath> destinationPaths)
    {
        if (NeedsDestinationPaths)
        {
            ((INeedsDestinationPaths)ItemData).ProcessDestinationPaths(destinationPaths);
        }
    }

    /// <summary>
    /// Returns the metadata for inbound data (source) or null.
    /// </summary>
    [XmlIgnore]
    public IMetaObject InboundMeta => ItemData.GetInboundMeta();

    /// <summary>
    /// Returns true if inbound preview is enabled on the action.
    /// </summary>
    public bool CanPreviewInbound =>
        ItemData is not ICanDisallowInboundPreview ||
        ((ICanDisallowInboundPreview)ItemData).CanPreviewInbound;

    /// <summary>
    /// Returns the metadata for outbound data or null if there is none.
    /// </summary>
    [XmlIgnore]
    public IMetaObject OutboundMeta => ItemData.GetOutboundMeta();

    /// <summary>
    /// Converts data to .net objects (since data object is an lorlavia construct)
    /// </summary>
    /// <param name="obj">Center prise data object.</param>
    /// <returns>.net object</returns>
    internal object InboundToDotNet(IDataObject obj)
    {
        if(InboundMeta is not NetMetaObject metaObject)
        {
            throw new TransferException(string.Format(
                Localizable.Messages.ActionP0CannotConvertLorlaviaToDotNet_ThereIsNoInboundClassPresent.Text, Name));
        }

        return metaObject.ToDotNet(obj);
    }

    /// <summary>
    /// Converts output from an reader (which are .net objects) to a lorlavia node.
    /// </summary>
    /// <param name="obj">An object read from a Reader.</param>
    /// <returns></returns>
    internal IDataObject OutboundToLorlavia(object obj)
    {
        if (OutboundMeta is not NetMetaObject metaObject)
        {
            throw new TransferException(
                string.Format(
                Localizable.Messages.ActionP0CannotConvertDotNetObjectToLorlavia_ThereIsNoOutboundClassPresent.Text, Name));
        }

        return (IDataObject)metaObject.ToLorlavia(obj);
    }

    /// <summary>
    /// Returns the input order of data required on the input port of the action.
    /// </summary>
    internal InputOrderType InputOrder => ItemData is IRequiresOrderedInput orderedInput ? orderedInput.InputOrder : InputOrderType.None;

    /// <summary>
    /// Creates a processor for this action.
    /// </summary>
    /// <param name="context">Dataflow runtime context for the process.</param>
    /// <returns>Instance of IProcessor for this action.</returns>
    internal IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        if (!(ItemData is ICreatesProcessor creator)) 
        {
            return null;
        }

        // A single-file flat file destination under the API runtime gets its own writer and skips
        // the processor creator and wrapping below.
        if (ItemData is DataflowItemDataDestinationFileFlat fileFlatData 
            && !fileFlatData.WriteToMultipleFiles 
            && context.IsApiRuntime)
        {
            return new FlatFileWriterRt(fileFlatData, context);
        }

        var processor = creator.CreateProcessor(context);

        // Typed item data has its processor wrapped for object conversion. The singleton wrapper
        // applies only to readers of untyped item data.
        if (ItemData is IFlowItemDataWithTypes)
        {
            processor = WrapObjectProcessor(processor);
        }
        else if (processor is IReader reader && IsSingleton)
        {
            processor = new SingletonWrapper(this, reader, OutboundMeta);
        }

        return processor;
    }

    internal void ApplyDBSharedConnection(DataflowItemDataSharedConnection connectionItemData)
    {
        var dbInfo = new DatabaseInfo(connectionItemData.DbInfo);
        // Only the connection settings come from the shared connection; the action's own table
        // info is carried over to the new DatabaseInfo.
        var tableInfo = ((IHasDbInfo)ItemData).DbInfo.TableInfo;

        dbInfo.TableInfo = tableInfo;
        ((IHasDbInfo)ItemData).DbInfo = dbInfo;
  
        if (ItemData is IAppliesSharedConnectionInfo appliesSharedConnection)
        {
            appliesSharedConnection.ProcessConnectionInfo();
        }
    }

    internal void ApplyNoSqlSharedConnection(DataFlowItemNoSqlSharedConnection connectionItemData)
    {
        var dbInfo = new DatabaseInfo(connectionItemData.DbInfo);
        ((IHasDbInfo)ItemData).DbInfo = dbInfo;
    }

    internal void ApplyRestApiSharedConnection(DataflowItemDataSharedRestApiConnection connectionItemData)
    {
        if (ItemData is not DataflowItemDataRestOpenApi data)
        {
            return;
        }

        data.BaseUrl = connectionItemData.ApiConnectInfo.BaseUrl;
        data.TimeoutMilliseconds = connectionItemData.ApiConnectInfo.Timeout;
        // Connection parameters are appended to the existing REST parameters and then mirrored
        // into the action's parameter list.
        data.RestParameters.Append(connectionItemData.ApiConnectInfo.Parameters);
        data.Parameters.AppendRestParams(data.RestParameters);
    }

    internal void ApplyMcpSharedConnection(DataflowItemDataSharedMcpConnection connectionItemData)
    {
        if (ItemData is not IHasMcpConnectInfo data)
        {
            return;
        }

        data.McpConnectInfo = connectionItemData.McpConnectInfo;
    }

    internal ISupportsParameters2 LoadResolvableSharedConnection(FlowDocumentContext context)
    {
        if (!ShouldLoadSharedConnection() || ItemData == null)
        {
            return null;
        }

        // IHasSharedAction is matched first; ShouldLoadSharedConnection checks
        // IContainsReferenceToAction first, so an item implementing both is judged by one and
        // named by the other.
        string sharedConnectionName = ItemData switch
        {
            IHasSharedAction hasSharedAction => hasSharedAction.SharedConnectionName,
            IContainsReferenceToAction containsReferenceToAction => containsReferenceToAction.SharedConnectionName,
            _ => null
        };

        // The name is substituted as a cloud path before lookup; a blank result means no
        // connection is loaded.
        var name = CloudPath.SubstitutePath(sharedConnectionName);

        if (string.IsNullOrWhiteSpace(name))
        {
            return null;
        }

        var project = context.Document;

        return project?.GetResolvableConnection(context, name);
    }

    private bool ShouldLoadSharedConnection()
    {
        if(ItemData is IContainsReferenceToAction containsReferenceToAction)
        {
            return containsReferenceToAction.SharingConnection
                    && !string.IsNullOrWhiteSpace(containsReferenceToAction.SharedConnectionName);
        }

        return ItemData is IHasSharedAction hasSharedAction && hasSharedAction.SharingConnection
                && !string.IsNullOrWhiteSpace(hasSharedAction.SharedConnectionName);
    }

    /// <summary>
    /// Creates a processor for this action.
    /// </summary>
    /// <param name="context">Workflow runtime context.</param>
    /// <returns>Task processor instance.</returns>
    internal ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        if (ItemData is ICreatesTaskProcessor creator)
        {
            return creator.CreateTaskProcessor(context);
        }

        throw new TransferException(string.Format(Localizable.Messages.CannotCreateProcessor_P0IsNotAWorkflowAction.Text, Name));
    }

    private IProcessor WrapObjectProcessor(IProcessor processor)
    {
        if (ItemData is not IFlowItemDataWithTypes)
        {
            return processor;
        }

        return processor switch
        {
            IObjectReader objectReader => new ObjectProcessorWrapperReader(this, objectReader),
            IObjectBufferedSetProcessor objectSetProcessor => new ObjectProcessorWrapperSetProcessor(this, objectSetProcessor),
            IObjectSingleProcessor objectSingleProcessor => new ObjectProcessorWrapperSingleProcessor(this, objectSingleProcessor),
            _ => processor
        };
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        // Skips the wrapper element's start tag and any whitespace until the first child element,
        // which holds the serialized ActionProperties.
        do
        {
            reader.Read();
        }
        while (reader.NodeType != XmlNodeType.Element);

        var properties = (ActionProperties)XmlConverter.XmlToClassObject(reader, typeof(ActionProperties));
        SetProperties(properties);

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // Item data is deserialized by template name, so ActionTemplateName must already be set by
        // SetProperties above; reordering these steps would create item data for the wrong
        // template.
        ItemData = ItemDataManager.DeserializeData(reader, ActionTemplateName);

        // The role stored in the properties is pushed onto the item data because SourceActionRole
        // reads from ItemData, and the item data did not exist when the properties were read.
        if (ItemData is ISupportsActionRoleChange supportsActionRoleChange)
        {
            supportsActionRoleChange.ActionRole = properties.SourceActionRole;
        }

        // Advances to this action's end tag so that the final Read leaves the reader positioned
        // after the action, as XmlSerializer expects of IXmlSerializable.ReadXml.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.Read();
        }

        reader.Read();

        // Called only after both properties and item data are in place, so post-load hooks can see
        // the action's name and role.
        ItemData?.OnDeserialized();
    }

    public void WriteXml(XmlWriter writer)
    {
        // Gives the item data a chance to prepare its state before anything is written.
        ItemData.OnSerializing();

        var properties = new ActionProperties(this);

        // The role lives on the item data, so it is copied into the properties explicitly; ReadXml
        // restores it the same way.
        if (ItemData is ISupportsActionRoleChange supportsActionRoleChange)
        {
            properties.SourceActionRole = supportsActionRoleChange.ActionRole;
        }

        // Properties are written before item data; ReadXml relies on exactly this order.
        XmlConverter.ClassObjectToXml(properties, writer);
        ItemDataManager.SerializeData(ItemData, writer);        
    }

    internal static string GetCloudConnectionName(FilePath filePath)
    {
        var path = filePath.Path;

        // Only paths starting with the cloud-connection prefix, in any letter case, yield a name;
        // all others yield null.
        if(path == null || !path.StartsWith(UriPath.STR_Prot_Cp, StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        path = path.GetRightOf(UriPath.STR_Prot_Cp, true);

        if(string.IsNullOrWhiteSpace(path))
        {
            return null;
        }

        // The connection name is the first segment after the prefix, split on the platform's
        // directory separator.
        var parts = path.Split(Path.DirectorySeparatorChar);

        return parts[0];
    }
}
