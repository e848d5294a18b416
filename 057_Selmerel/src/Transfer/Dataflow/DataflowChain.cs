using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
///     This object produces a connection chain from the action list in a flow.
///     ChainItems differentiate between connections with multiple destinations (tee
///     connections) and connections with multiple sources (compound connections), and
///     place the items to maintain proper flow order.
///     Cycles in the graph are errors. They should be caught by the flow document before
///     generating a chain.
///     Self-connections are also errors.
/// </summary>
internal class DataflowChain : IFlowChain, IFlowVerifiable
{
    public readonly FlowDocumentContext DocumentContext;
    public readonly DataflowMonitoringInfo MonitoringInfo;

    private FlowDocumentItemAction _VariableAction;

    /// <summary>
    /// A list of all items in this chain that connect to sources.
    /// </summary>
    public ProcessorChainItemList StartingItems { get; } = new();

    /// <summary>
    /// A list of all context item in this chain that connect to sources.
    /// </summary>
    public ProcessorChainItemList ContextItems { get; } = new();

    /// <summary>
    /// A list of all singleton items in this chain, in order of processing.
    /// </summary>
    public ProcessorChainItemList SingletonItems { get; } = new();

    public AllConnectionChainItems AllConnectionChainItems { get; } = new();

    /// <summary>
    /// All actions in this chain, in order of processing.
    /// </summary>
    public ProcessorChainItemList AllItems { get; } = new();

    public DataflowChain(
        FlowDocumentContext context,
        DataflowDependencyGraph graph,
        DataflowMonitoringInfo monitoringInfo)
    {
        Graph = graph;
        MonitoringInfo = monitoringInfo;
        DocumentContext = context;
    }

    /// <summary>
    /// Gets the flow document this chain was generated from.
    /// </summary>
    [XmlIgnore]
    public FlowDocument Document => DocumentContext.Document;

    /// <summary>
    /// Gets the dependency graph this chain was generated from.
    /// </summary>
    [XmlIgnore]
    public DataflowDependencyGraph Graph { get; }

    /// <summary>
    /// Gets the variable action of the document.
    /// </summary>
    public FlowDocumentItemAction VariableAction =>
        _VariableAction ??= Document.Actions.FirstOrDefault(item => item.ItemData is DataflowItemDataParameter);

    /// <summary>
    /// Gets the list of all items from starting items that can use a pool.
    /// </summary>
    public IEnumerable<DataflowChainItemBase> SingletonSourceItems => SingletonItems.Where(item =>
        item.Action.TemplateType == FlowActionTemplateType.Source);

    /// <summary>
    /// Gets the list of all items from starting items that can use a pool.
    /// </summary>
    public IEnumerable<DataflowChainItemBase> SingletonDestinationItems => SingletonItems.Where(item =>
        item.Action.TemplateType == FlowActionTemplateType.Destination);

    /// <summary>
    /// Gets processors to be given to JobTerminationNotifications.
    /// </summary>
    public IEnumerable<DataflowChainItemBase> TerminalActions => AllItems.TerminalActions;

    /// <summary>
    /// Gets the set of non-singleton dataflow chain items.
    /// </summary>
    public IEnumerable<DataflowChainItemBase> NonSingletonSetActions => AllItems.NonSingletonSetActions;

    /// <summary>
    /// Gets the set of single dataflow chain items.
    /// </summary>
    public IEnumerable<DataflowChainItemBase> SingleActions => AllItems.SingleActions;

    /// <summary>
    /// Gets the items of this chain that have not been completed.
    /// </summary>
    internal IEnumerable<DataflowChainItemBase> ItemsNotCompleted
    {
        get
        {
            foreach (DataflowChainItemBase item in AllItems)
            {
                // it's the processor that decides whether it's complete or not.
                bool completed = item.IsScopedTransformation || CommonPushdownMethods.IsPushdownDestination(item.Action) || item.Action.IsSingleton || item is not DataflowChainItem;

                var isOneWayProcessor = !item.Action.IsSingleProcessor && item.Processor is IReader or IAsyncProcessor;
                var isProcessed = item.IsChainItemCompleted;

                // Only one-way processors (readers or async processors that are not single
                // processors) that the processor itself has not marked complete are reported.
                // Scoped, pushdown-destination, singleton and non-DataflowChainItem items count as
                // complete regardless.
                if (completed || !isOneWayProcessor || isProcessed)
                {
                    continue;
                }

                yield return item;
            }
        }
    }

    /// <summary>
    /// Gets a list of active dataflow chain items ordered by dependency level.
    /// </summary>
    internal IEnumerable<DataflowChainItemBase> ItemsByDependency
    {
        get
        {
            LinkedList<string> idList = new();

            foreach (DataflowChainItemBase item in StartingItems)
            {
                AddItem(item.Dependency, idList);
            }

            // Each name must exist in AllItems; the lookup runs lazily, each time the result is
            // enumerated.
            return idList.Select(name => AllItems[name]);
        }
    }

    public ProcessorChainItemList DbDestinationsWithConstraint { get; set; }

    public void Initialize()
    { }

    private void AddItem(DataflowActionDependency item, LinkedList<string> list)
    {
        if (list.Contains(item.Name))
        {
            return;
        }

        foreach (DataflowActionDependency dependent in item.Dependents.Values)
        {
            AddItem(dependent, list);
        }

        // Dependents are added before the item itself is pushed to the front, so every item ends
        // up ahead of all its dependents, giving a dependency-ordered list. An item reachable
        // along several paths is added once, and a cycle would recurse without end.
        list.AddFirst(item.Name);
    }

    private void VerifyMaps(DataflowVerifier verifier)
    {
        Document.Maps.Verify(verifier);

        foreach (FlowDocumentItemMap map in Document.Maps.ScopeMaps)
        {
            // The locals are cross-assigned: topEndNode holds the map's TopStartNode and
            // topStartNode holds its TopEndNode. The check below tests both, so the swap does not
            // change its outcome.
            FlowDocumentItemAction topEndNode = Document.Actions[map.TopStartNode];
            FlowDocumentItemAction topStartNode = Document.Actions[map.TopEndNode];

            if (map.MapLinkType == MapType.Scope)
            {
                if (topEndNode.IsSingleton || topStartNode.IsSingleton)
                {
                    verifier.AddMessage(Document.Name, string.Format(Messages.MapP0PointsToASingletoncontextAction_ScopeMapsCannotPointToSingletonObjects.Text, map));
                }
            }
        }
    }

    private void VerifySubflow(DataflowVerifier verifier)
    {
        if (Document is not SubDataflowDocument document)
        {
            return;
        }

        var name = document.Name;

        // Check preview verification
        if (verifier.IsPreview && document.InputCount > 0
                               && !document.GetSubflowInput().IsSource
            )
        {
            verifier.AddMessage(name,
                Messages.CannotPreviewASubflowThatContainsSubflowInputObjects_ToBeAbleToPreviewSubflowsUseADataSourceAndMarkTheDataSourceAsSubflowInput
                    .Text
            );
        }

        if (document.GetSubflowInput() == null && !document.ContainsSource)
        {
            verifier.AddMessage(name, string.Format(Messages.SubflowP0MustEitherContainASubflowInputObjectOrNonsingletonDataSourceObjects.Text, name));
        }

        // Check more than one subflow input objects
        if (document.InputCount > 1)
        {
            verifier.AddMessage(name, string.Format(Messages.SubflowP0ContainsMoreThanOneSubflowInputObjects_OnlyOneSubflowInputObjectIsAllowed.Text, name));
        }

        // Check morethan one subflow output objects
        if (document.OutputCount > 1)
        {
            verifier.AddMessage(name, string.Format(Messages.SubflowP0ContainsMoreThanOneSubflowOutputObjects_OnlyOneOutputObjectIsAllowed.Text, name));
        }

        // Check no output object in a subflow
        if (!verifier.IsPreview && document.InputCount == 0 && document.OutputCount == 0)
        {
            verifier.AddMessage(name, string.Format(Messages.SubflowP0MustContainASubflowInputOrASubflowOutputObject.Text, name));
        }
    }

    private void VerifySingleton(DataflowVerifier verifier)
    {
        foreach (DataflowChainItemBase item in AllItems)
        {
            if (!item.Action.IsSingleton)
            {
                continue;
            }

            // Processors marked as singleton cannot have inbound dependency on non-singleton processors
            if (item.PrecedingSetProcessors.Count > 0)
            {
                // Only the first offending non-singleton predecessor is named, even if there are
                // several.
                verifier.AddMessage(item.Name, string.Format(Messages.SingletonItemP0CannotBeDependentOnNonsingletonItemP1.Text, item.Name, item.PrecedingSetProcessors[0].Name));
            }

            if (item.Action.TemplateType != FlowActionTemplateType.Source
                && item.Action.TemplateType != FlowActionTemplateType.Destination)
            {
                verifier.AddMessage(
                    item.Name,
                    $"{item.Name} cannot be marked as singleton. Only data sources and destinations can be marked as singleton."
                );
            }
        }
    }

    private void CommonActionVerifications(DataflowVerifier verifier)
    {
        foreach (var item in AllItems)
        {
            CommonActionVerifications(verifier, item);
        }
    }

    private static void CommonActionVerifications(
        DataflowVerifier verifier,
        DataflowChainItemBase item)
    {
        // first filtering out non-tasks from dependent set items
        var setItemDependencies = item.Dependency.DependsOnSetItems
            .Where(h => !h.Action.IsWorkflowTask);

        var areDependenciesValid = false;

        // Workflow tasks were filtered out above, so only real set transformations count.
        // Building-group items may depend on several.
        if (setItemDependencies.Count() > 1 && !item.Action.ItemData.BuildingGroup())
        {
            verifier.AddMessage(item.Name, string.Format("{0} depends on {1} and {2}. It can only depend on one transformation.", item.Name, setItemDependencies.GetAt(0).Name, setItemDependencies.GetAt(1).Name));
            // The flag is set when an error has already been reported for this item, which
            // suppresses the empty inbound layout message further down so one problem does not
            // produce two messages.
            areDependenciesValid = true;
        }

        if (item.Action.ItemData is IFlowItemDataWithDualMetas && item.OutboundMeta != null && item.OutboundMeta.IsEmpty())
        {
            if (item.Action.ItemData is not ISupportsEmptyMeta { AllowEmptyOutboundMeta: true })
            {
                verifier.AddMessage(item.Name, Messages.OutboundLayoutDoesNotHaveAnyMembers.Text);
            }

            // An empty outbound layout suppresses the inbound layout check even when the item data
            // allows an empty outbound layout and no message was added.
            areDependenciesValid = true;
        }

        if (!areDependenciesValid && !IsExemptedFromInboundMaps(item.Action) &&
            item.Action.ItemData is IFlowItemDataWithDualMetas && item.InboundMeta != null && item.InboundMeta.IsEmpty())
        {
            verifier.AddMessage(item.Name, Messages.InboundLayoutDoesNotHaveAnyMembers.Text);
        }

        if (item.Action.ItemData is DataflowItemDataRestOpenApi httpOpenApi)
        {
            var requiredParametersCheck =
                httpOpenApi.AreValuesMissingForRequiredParameters(item.Dependency.PathsUsedAsDestination);

            if (requiredParametersCheck.MappingMissing)
            {
                verifier.AddMessage(item.Name,
                    string.Format(Messages.RequiredFieldsAreNotMapped.Text, item.Name) +
                    ((requiredParametersCheck.RequiredParamsWithoutMappings?.ToDelimitedPath(",") ?? "").Trim()));
            }
        }

        if (item.Action.ItemData.HasInboundMeta() &&
            item.Dependency.PathsUsedAsDestination.Count == 0 && !IsExemptedFromInboundMaps(item.Action))
        {
            // A user anchor map counts as an incoming connection, so an item with one is not
            // reported as lacking incoming maps.
            if (!item.Maps.Any(map => map.MapLinkType == MapType.UserAnchor))
            {
                verifier.AddMessage(item.Name, string.Format(Messages.NoIncomingMapsDefined_YouMustDefineAtLeastOneIncomingMap.Text, item.Name));
            }
        }

        if (item.Action.ItemData.AllowsOutboundMaps() &&
            item.Dependency.PathsUsedAsSource.Count == 0
            && item.Dependency.Dependents.Count == 0)
        {
            // Check to see if the action is the front or back end of a client/server arrow.
            // Because the server also supports singleton sources, and a lot of the dataflow engine checks for source or destination
            // to distinguish between front/back end respectively, we rely on whether a Source action is a singleton or not
            // here, because if it is, it is a server action.
            if (item.Action.IsSingleProcessor || item.Action.TemplateType == FlowActionTemplateType.Source)
            {
                if (!IsExemptedFromOutboundMaps(verifier, item))
                {
                    var msgType = MessageType.Warning;

                    // A missing outbound map is an error only for non-singleton sources; singleton
                    // sources are server actions and get a warning. A single processor with an
                    // inbound layout is downgraded back to a warning even if it is a non-singleton
                    // source.
                    if (item.Action.TemplateType == FlowActionTemplateType.Source && !item.Action.IsSingleton)
                    {
                        msgType = MessageType.Error;
                    }

                    if (item.Action.InboundMeta != null && item.Action.IsSingleProcessor)
                    {
                        msgType = MessageType.Warning;
                    }


                    var message = Messages.NoOutgoingMapsDefined.Text;
                    // Expression lists get extra guidance appended to the same message rather than
                    // a separate one.
                    if (item.Action.ItemData is DataflowItemDataExpressionList)
                    {
                        message += Messages.IfAnExpressionTransformationHasAnyOutputElementsItMustHaveOutgoingMaps.Text;
                    }

                    verifier.AddMessage(item.Name, message, msgType);
                }
            }
        }
    }

    private static bool IsExemptedFromOutboundMaps(DataflowVerifier verifier, DataflowChainItemBase item)
    {
        if (item.Action.IsSubflowOutputAction)
        {
            return true;
        }

        // The action being previewed is exempt because preview output is read from it directly.
        if (verifier.IsPreview && verifier.DocumentContext.PreviewActionName == item.Action.Name)
        {
            return true;
        }

        switch (item.Action)
        {
            case { IsDetached: true }:
            case { TemplateType: FlowActionTemplateType.Destination }:
            // An expression list with no readable outbound elements has nothing to pass on, so it
            // needs no outgoing maps.
            case { ItemData: DataflowItemDataExpressionList } when !item.OutboundMeta.HasReadableElements():
            case not null when verifier.Document.IsScopedAction(item.Action.Name):
            case { IsWorkflowLoop: true }:
            case { IsWorkflowTask: true }:
            case { ItemData: DataflowItemDataRestRequest }:
            case { ItemData: DataflowItemDataLLMFinetune }:
            case { ItemData: DataflowItemDataTextConverter }:
            case { ItemData: DataflowItemDataSourceSqlQuery { PdActionInfo: { } } }:
            // LLM step must execute even when it is the last step and nothing depends on it
            case { ItemData: DataflowItemDataLlmGeneration }:
                return true;
        }

        return false;
    }

    private static bool IsExemptedFromInboundMaps(FlowDocumentItemAction action)
    {
        switch (action)
        {
            // Pattern cases fall through to the shared return, so matching any one of them exempts
            // the action.
            case { ItemData: DataflowItemDataExpressionMap expressionMap } when expressionMap.InboundMeta.IsEmpty():
            // The InboundMeta pattern guards the element count against a null layout.
            case { ItemData: DataflowItemDataSqlStatementMap sqlStatementMap, InboundMeta: not null } when sqlStatementMap.InboundMeta.Elements.Count == 0:
            case { ItemData: DataflowItemDataExpressionList }:
            case { IsDetached: true }:
            case { ItemData: DataflowItemDataRestOpenApi or DataflowItemDataRestRequest or DataflowItemDataRestResponse or DataflowItemDataLlmGeneration }:
            case { ItemData: AiToolFlowItemDataInput or AiToolFlowItemDataOutput }:
            case { IsWorkflowTask: true }:
            case { IsWorkflowLoop: true }:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Starts processing this chain of actions.
    /// </summary>
    public void Start()
    { }

    /// <summary>
    /// Terminates chain processing, regardless of state.
    /// </summary>
    public void Terminate()
    { }

    /// <summary>
    /// Updates the monitoring status of this chain, based on its current state.
    /// </summary>
    /// <param name="targetInfo"></param>
    /// <param name="paramManager"></param>
    internal void UpdateMonitoringInfo(
        DataflowMonitoringInfo targetInfo,
        RuntimeOutputParameterManager paramManager)
    {
        // records read should be updated according to the source actions and not according to the reader
        targetInfo.RecordsRead = 0;
        // Actions in targetInfo are matched to chain items by position, so targetInfo.Actions must
        // hold at least AllItems.Count entries in the same order as AllItems, or the indexer
        // throws.
        for (var i = 0; i < AllItems.Count; i++)
        {
            var chainItem = AllItems[i];
            var action = targetInfo.Actions[i];

            // Parameter counts must be set on the chain item before the action's monitoring entry
            // copies them, so this call has to stay ahead of the action update.
            UpdateMonitoringInfoForParams(chainItem);

            UpdateMonitoringInfoForAction(action, chainItem);
        }

        if (paramManager != null)
        {
            paramManager.UpdateMonitoringInfo(targetInfo);
            targetInfo.OutputVariables = paramManager.GetNameValues(ParameterDirection.Output);
            targetInfo.InputVariables = paramManager.GetNameValues(ParameterDirection.Input);
        }

        return;

        void UpdateMonitoringInfoForParams(DataflowChainItemBase chainItem)
        {
            // Handle parameters with ui name parameters
            if (!chainItem.Action.ActionTemplateName.Equals("Parameters") ||
                chainItem.Action?.ItemData is not DataflowItemDataValuesBase { Parameters: { } } dataflowItemDataValues ||
                dataflowItemDataValues.Parameters.ToList() is not { Count: > 0 } parameterItems)
            {
                return;
            }

            // Despite the name, this holds the Input-direction parameters; their count becomes the
            // item's input record count, while Output-direction parameters count as processed
            // records.
            var outputParams =
                parameterItems.Where(x => x.Direction == ParameterDirection.Input).ToArray();

            // Update input fields for actions
            chainItem.InputRecordCount = outputParams.Length;
            // A parameters action replaces the run's input variables with its own Input-direction
            // parameters. When paramManager is supplied, its values later overwrite these.
            targetInfo.InputVariables = outputParams.Select(item => new NameValue { Name = item.Name, Value = item.CurrentValueStr }).ToArray();
            chainItem.ProcessedRecordCount = parameterItems.Count(x => x.Direction == ParameterDirection.Output);
        }

        void UpdateMonitoringInfoForAction(ActionMonitoringInfo action, DataflowChainItemBase chainItem)
        {
            // Update input fields for actions
            action.InputCount = chainItem.InputRecordCount;

            action.ProcessedCount = chainItem.ProcessedRecordCount;
            action.ErrorCount = chainItem.ErrorRecordCount;
            action.WarningCount = chainItem.WarningRecordCount;
            action.IsCompleted = chainItem.IsChainItemCompleted;
            action.TimeTakenTicks = chainItem.TimeTakenTicks;
            action.InitalizeTimeTicks = chainItem.InitializeTimeTakenTicks;
            action.IsHidden = chainItem.Action.IsHidden;

            // Update records read and written
            switch (chainItem.Action.TemplateType)
            {
                case FlowActionTemplateType.Source:
                    targetInfo.NormalProgress = chainItem.ProcessedRecordCount.ToString();
                    // Each source item adds to RecordsRead, so with several sources the figure
                    // is their total. The reset above ensures a run with no sources reports zero
                    // rather than a stale value.
                    targetInfo.RecordsRead += chainItem.ProcessedRecordCount;
                    break;

                case FlowActionTemplateType.Destination:
                    // Destination figures are overwritten per item, so the last destination
                    // in AllItems order wins for errors, warnings and records written.
                    targetInfo.RecordsWithErrors = chainItem.ErrorRecordCount;
                    targetInfo.RecordsWithWarnings = chainItem.WarningRecordCount;
                    targetInfo.RecordsWritten = chainItem.ProcessedRecordCount;
                    break;
            }
        }
    }

    /// <summary>
    /// Generates a dataflow graph from the specified Job and monitoring info.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="job"></param>
    /// <param name="jobId"></param>
    /// <returns></returns>
    public static DataflowChain BuildJobChain(DataflowMonitoringInfo info, Job job, long jobId)
    {
        var provisioner = new DataflowChainBuilder(job, jobId, info);
        provisioner.LoadDocument();

        // The builder is expected to return a DataflowChain; passing false to Build is required by
        // the cast that follows.
        return provisioner.Build(false);
    }

    /// <summary>
    /// Verifies the flow
    /// <param name="flowVerifier"/>
    /// </summary>
    public void Verify(FlowDocumentVerifier flowVerifier)
    {
        // The cast assumes the caller always passes a DataflowVerifier; any other verifier type
        // throws here.
        var verifier = (DataflowVerifier)flowVerifier;
        VerifyMaps(verifier);
        VerifySingleton(verifier);
        CommonActionVerifications(verifier);
        VerifySubflow(verifier);
        VerifyScopedTransformations(verifier);
    }

    private void VerifyScopedTransformations(DataflowVerifier verifier)
    {
        foreach (var chainItem in AllItems)
        {
            // The null-forgiving operator assumes every chain item has an action. Only the first
            // two preceding processors are named in the message.
            if (Document.IsScopedAction(chainItem.Action!.Name) &&
                chainItem.PrecedingSetProcessors.Count > 1)
            {
                verifier.AddMessage(chainItem.DisplayName, string.Format(Messages.ScopedTransformationP0MayNotDependOnMoreThanOneAction_ItDependsOnP1AndP2.Text, chainItem.DisplayName, chainItem.PrecedingSetProcessors[0].DisplayName, chainItem.PrecedingSetProcessors[1].DisplayName));
            }
        }
    }
}
