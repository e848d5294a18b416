using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// A step of a dataflow chain: wraps one action of the flow document, the processor built for it
    /// and the steps that come before and after it.
    /// </summary>
    internal abstract class DataflowChainItemBase : Processor, INamed
    {
        private MapGroupList _MapGroups;

        protected DataflowChainItemBase(FlowDocumentItemAction action, FlowDocumentContext documentContext, TraceWriter traceWriter)
            : base(action.Name)
        {
            Action = action;
            DocumentContext = documentContext;
            TraceWriter = traceWriter ?? TraceWriter.Null;
        }

        public static DataflowChainItemBase Create(FlowDocumentItemAction action, FlowDocumentContext documentContext, TraceWriter traceWriter)
            => new DataflowChainItem(action, documentContext, traceWriter);

        public FlowDocumentItemAction Action { get; }

        public FlowDocumentContext DocumentContext { get; }

        public string DisplayName => Action.DisplayName;

        public IProcessor Processor { get; protected set; }

        public DataflowRuntimeContext RuntimeContext { get; protected set; }

        public SharedPipelineResources SharedResources { get; set; }

        public CancellationTokenSource JobCancellationTokenSource { get; set; }

        public DataflowDependencyGraph Graph { get; set; }

        public DataflowActionDependency Dependency { get; set; }

        public ChainItemStatus Status { get; set; }

        public bool HasOutboundLinks { get; set; }

        public bool HasInboundLinks { get; set; }

        /// <summary>Start path of the scope map that feeds a scoped step; unset otherwise.</summary>
        public string TransformationScope { get; set; }

        public bool IsScopedTransformation => !string.IsNullOrWhiteSpace(TransformationScope);

        public bool IsSetProcessor => Action.IsSetProcessor;

        public bool IsSingleProcessor => Action.IsSingleProcessor;

        public bool IsChainItemCompleted { get; set; }

        public bool IsClosed => ProcessorStatus == ProcessorStatus.Closed;

        public bool RequiresOrderedInput => Action.InputOrder != InputOrderType.None;

        public bool MessagesMapped { get; set; }

        public bool DiscardObjectsWithAllElementsNull { get; set; }

        public IDataObject ContextData { get; set; }

        #region Neighbours
        public ProcessorChainItemList PrecedingSetProcessors { get; } = new();
        public ProcessorChainItemList PrecedingSingleProcessors { get; } = new();
        public ProcessorChainItemList PrecedingScopedProcessors { get; } = new();
        public ProcessorChainItemList PrecedingWorkflowTasks { get; } = new();
        public ProcessorChainItemList FollowingSetProcessors { get; } = new();
        public ProcessorChainItemList FollowingSingleProcessors { get; } = new();
        public ProcessorChainItemList FollowingScopedProcessors { get; } = new();
        public ProcessorChainItemList FollowingWorkflowTasks { get; } = new();

        public IEnumerable<DataflowChainItemBase> PrecedingSingleProcessorsOrdered => OrderByDocument(PrecedingSingleProcessors);

        public IEnumerable<DataflowChainItemBase> FollowingSingleProcessorsOrdered => OrderByDocument(FollowingSingleProcessors);

        /// <summary>The first following set processor, reached through following single processors if need be.</summary>
        public DataflowChainItemBase FollowingSetProcessor =>
            FollowingSetProcessorsDeep.FirstOrDefault();

        /// <summary>Following set processors, also those reached through following single processors.</summary>
        public IEnumerable<DataflowChainItemBase> FollowingSetProcessorsDeep
        {
            get
            {
                var seen = new HashSet<string>();
                foreach (var item in FollowingSetProcessors)
                    if (seen.Add(item.Name))
                        yield return item;

                foreach (var single in FollowingSingleProcessors)
                foreach (var item in single.FollowingSetProcessorsDeep)
                    if (seen.Add(item.Name))
                        yield return item;
            }
        }

        /// <summary>For a single processor: the set processor it takes its records from, through other single processors.</summary>
        public DataflowChainItemBase PrecedingSetForSingleProc
        {
            get
            {
                if (PrecedingSetProcessors.Count > 0)
                    return PrecedingSetProcessors[0];

                foreach (var single in PrecedingSingleProcessors)
                {
                    var set = single.PrecedingSetForSingleProc;
                    if (set != null)
                        return set;
                }

                return null;
            }
        }

        /// <summary>Whether a workflow task precedes this step, directly or through preceding steps.</summary>
        public bool FollowsAnyWorkflowTask =>
            PrecedingWorkflowTasks.Count > 0
            || PrecedingSetProcessors.Concat(PrecedingSingleProcessors).Concat(PrecedingScopedProcessors)
                .Any(item => item.FollowsAnyWorkflowTask);

        public bool IsSingleProcessorWithNoIncomingSetProcessor =>
            Action.IsSingleProcessor && PrecedingSetForSingleProc == null;

        public bool AnyPrecedingSetProcessorsCompleted =>
            PrecedingSetProcessors.Count == 0 || PrecedingSetProcessors.Any(item => item.IsChainItemCompleted);

        private IEnumerable<DataflowChainItemBase> OrderByDocument(ProcessorChainItemList items)
        {
            var actions = DocumentContext?.Document?.Actions;
            if (actions == null)
                return items;

            return items.OrderBy(item => actions.IndexOf(item.Name));
        }
        #endregion

        #region Metas and maps
        public IMetaObject InboundMeta => Action.InboundMeta;

        public IMetaObject OutboundMeta => Action.OutboundMeta;

        public IMetaObject OutboundRawMeta => OutboundMeta;

        public int InboundReferencedIndex => DocumentContext.DestinationMeta?.GetReferencedIndex(Name) ?? -1;

        public int OutboundReferencedIndex => DocumentContext.SourceMeta?.GetReferencedIndex(Name) ?? -1;

        public IEnumerable<FlowDocumentItemMap> Maps =>
            Dependency?.Maps ?? Enumerable.Empty<FlowDocumentItemMap>();

        public ObjectPathDictionary<ObjectPath> InboundMappedPaths =>
            Dependency?.PathsUsedAsDestination ?? new ObjectPathDictionary<ObjectPath>();

        public ObjectPath Anchor => GetMultiGroupAnchor(true);

        /// <summary>
        /// Built on first use. While the groups are being built, MapGroup reads the item's Anchor, which has
        /// no groups yet to come from: MapGroups is null then, and so is the anchor.
        /// </summary>
        public MapGroupList MapGroups
        {
            get
            {
                if (_MapGroups == null && !_BuildingMapGroups)
                {
                    _BuildingMapGroups = true;
                    try { _MapGroups = new MapGroupList(this); }
                    finally { _BuildingMapGroups = false; }
                }
                return _MapGroups;
            }
        }

        private bool _BuildingMapGroups;

        public IEnumerable<int> GetMapGroupIndexes(ObjectPath path) => MapGroups.GetMapGroupIndexes(path);

        public IEnumerable<int> GetMapGroupIndexes(IDataObject obj) =>
            MapGroups.GetMapGroupIndexes(obj, (obj as CDataObject)?.Path ?? new ObjectPath(obj));

        /// <summary>
        /// The anchor of the first map group that has one; with <paramref name="includeMainGroup"/>
        /// false the main group (index 0) is skipped.
        /// </summary>
        public ObjectPath GetMultiGroupAnchor(bool includeMainGroup)
        {
            var groups = MapGroups;
            if (groups == null)
                return null;
            for (var i = includeMainGroup ? 0 : 1; i < groups.Count; i++)
            {
                if (groups[i].Anchor != null)
                    return groups[i].Anchor;
            }

            return null;
        }

        /// <summary>The action whose outbound layout holds <paramref name="path"/>.</summary>
        public FlowDocumentItemAction GetActionForPath(ObjectPath path)
        {
            var name = path?.NonDefaultTopMetaName;
            if (string.IsNullOrEmpty(name))
                return null;

            return DocumentContext.Document.Actions.TryGet(name, out var action) ? action : null;
        }
        #endregion

        #region Counters
        public int InputRecordCount { get; set; }
        public int ProcessedRecordCount { get; set; }
        public int ErrorRecordCount { get; set; }
        public int WarningRecordCount { get; set; }
        public long ProcessCostTicks { get; set; }
        public long TimeTakenTicks { get; set; }
        public long InitializeTimeTakenTicks { get; set; }
        #endregion

        #region Lifecycle
        public DataflowRuntimeContext BuildContext(IJobMonitoringInfo monitoringInfo)
        {
            return new DataflowRuntimeContext(this, monitoringInfo) { SharedResources = SharedResources };
        }

        /// <summary>
        /// Builds the runtime context and the processor of the step; with <paramref name="initializeProcessor"/>
        /// false the processor is initialized when the step starts.
        /// </summary>
        public void Initialize(SharedPipelineResources sharedResources, IJobMonitoringInfo monitoringInfo, bool initializeProcessor = true)
        {
            var started = DateTime.UtcNow.Ticks;
            try
            {
                SharedResources = sharedResources;
                // A job's steps take the pipeline's cancellation source; a preview has set its own already.
                JobCancellationTokenSource ??= sharedResources?.CancelTokenSource;
                RuntimeContext = BuildContext(monitoringInfo);
                Processor = CreateProcessor(RuntimeContext);

                if (Processor != null)
                {
                    Processor.UnhandledException += (_, args) => RaiseUnhandledException(args);
                    if (initializeProcessor)
                        Processor.Initialize();
                }

                Initialize();
                Status = ChainItemStatus.InitializedSuccessfully;
            }
            catch (Exception ex)
            {
                Status = ChainItemStatus.InitializationFailed;
                RaiseUnhandledException(ex);
            }
            finally
            {
                InitializeTimeTakenTicks = DateTime.UtcNow.Ticks - started;
            }
        }

        protected virtual IProcessor CreateProcessor(DataflowRuntimeContext context) => Action.CreateProcessor(context);

        public void ReAssignSharedResource(SharedPipelineResources sharedResources)
        {
            SharedResources = sharedResources;
            if (RuntimeContext != null)
                RuntimeContext.SharedResources = sharedResources;
        }

        internal abstract void Process(IFlowPipelineTask task, IDataObject data = null);

        /// <summary>Runs the single processors that follow this step on the task's record.</summary>
        internal abstract void RunFollowingSingleTasks(IFlowPipelineTask task);

        /// <summary>Runs a detached step as a flow function call.</summary>
        internal abstract object ProcessDetached(string functionName, object[] parameters);

        protected override void OnStart()
        {
            Processor?.Initialize();
            Processor?.Start();
        }

        protected override void OnReInitialize()
        {
            IsChainItemCompleted = false;
            Processor?.ReInitialize();
        }

        protected override void OnClose()
        {
            Processor?.Close();
        }

        protected override void OnTerminate()
        {
            Processor?.Terminate();
        }
        #endregion

        public override string ToString() => Name;
    }
}
