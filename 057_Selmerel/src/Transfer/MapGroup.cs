/*
 * Builds the mapping for one chain item and picks how its records are produced. Build creates a
 * FlowTreeMapper from the group's maps, validates each field map and chooses an anchor path. The
 * anchor is taken from the first available of: the top inbound of the first set action the item
 * depends on, a user anchor map, the item's anchor, or the common ancestor of the collected source
 * paths. If none yields one, it falls back to the common ancestor of the destinations'
 * dependencies. CreateMapProcessor must come after Build. It picks a workflow processor, a
 * pass-along, copy or by-index fast path, or general tree mapping.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.Core;


namespace Selmerel.Transfer
{
    public class MapGroup : ProcessorBase
    {
        private bool HasNonDateMaps;
        /// <summary>
        /// Written by the input stream manager so that a task's map group can be traced back to its
        /// input stream.
        /// </summary>
        public int InputStreamIndex;

        public ObjectPath Anchor { get; set; }
        public ObjectPath DestinationPath;
        public List<FlowDocumentItemMap> Maps { get; set; } = [];
        public FlowDocumentItemAction Action;

        /// <summary>
        /// Only the first mapping set is considered, both here and in GetMapper.
        /// </summary>
        private IEnumerable<FlowFieldMapper> FieldMaps => Mapper.MappingSets[0].FieldMappers.Cast<FlowFieldMapper>();

        internal FlowTreeMapper Mapper;
        public ObjectPath[] CheckForReferencedPresent { get; private set; } = [];
        internal IMapProcessor MapProcessor;
        /// <summary>
        /// Deduplicated element paths gathered from every non-anchor field map; ComputeAnchor uses
        /// them to find a common ancestor.
        /// </summary>
        public ObjectPathDictionary<ObjectPath> SourcePaths = new();

        private DataflowChainItemBase Item;
        /// <summary>
        /// Sets Item and Mapper, which CreateMapProcessor needs. Action is looked up only when the
        /// anchor belongs to a meta other than the document's source meta.
        /// </summary>
        internal void Build(DataflowChainItemBase item)
        {
            Item = item;
            Mapper = GetMapper(item);

            if (Mapper.Anchor != null && Mapper.Anchor.Meta != Mapper.DocumentContext.SourceMeta)
                Action = item.GetActionForPath(Mapper.Anchor);
        }

        public bool MatchesAnchor(ObjectPath path) => Mapper?.Anchor != null && Mapper.Anchor == path;
        /// <summary>
        /// The path comes from the argument, then from a CDataObject's own path, then from a new
        /// path built from the object. pathMatches tells the caller that the path matched even when
        /// the referenced-presence check fails.
        /// </summary>
        public bool MatchesAnchor(IDataObject obj, ObjectPath objectPath, out bool pathMatches)
        {
            var path = objectPath ?? (obj as CDataObject)?.Path ?? new ObjectPath(obj);
            pathMatches = Mapper?.Anchor != null && Mapper.Anchor == path;
            return pathMatches && IsAnyReferencedPresent(obj);
        }

        /// <summary>
        /// Calling it again does nothing. MapProcessor stays null when Build has not run or there
        /// are no field mappers.
        /// </summary>
        public void CreateMapProcessor()
        {
            if (MapProcessor != null)
                return;

            if (Mapper != null && Mapper.MappingSets[0].FieldMappers.Count > 0)
                MapProcessor = BuildMapProcessor(Item, Mapper);
        }

        private FlowTreeMapper GetMapper(DataflowChainItemBase item)
        {
            var itemContext = item.DocumentContext;
            HasNonDateMaps = Maps.Any(map => map.MapValueType != MapValueType.Transformation);

            var mapper = new FlowTreeMapper(itemContext, item.Action.ItemData, Maps);
            var fieldMapCount = 0;
            FlowFieldMapper userAnchorMap = null;
            foreach (FlowFieldMapper fieldMapper in mapper.MappingSets[0].FieldMappers)
            {
                fieldMapper.DestinationPath.Validate(itemContext.InboundInterpreter.Context);
                fieldMapper.SourcePath.Validate(itemContext.Interpreter.Context);

                // Each field map is marked verified once both of its paths have validated.
                fieldMapper.VerificationStatus = VerificationStatus.VerifiedSuccessfully;

                if (fieldMapper.MapType == MapType.UserAnchor)
                {
                    // A user anchor becomes the anchor only if its destination is the inbound
                    // meta, or has the same name for a workflow task. When several qualify, the
                    // last one wins. Every user anchor is registered with the mapper either way.
                    if (CanAnchorMap(item, fieldMapper))
                        userAnchorMap = fieldMapper;

                    mapper.UserDefinedAnchors.Add(fieldMapper);
                }
                else
                {
                    AddSourcePaths(item, fieldMapper);
                    fieldMapCount++;
                }
            }

            if (item.Action.ItemData is IAnchorsToTopInbound && item.Graph.GetDependsOnSetActions(item.Name).Length > 0)
            {
                mapper.Anchor = new ObjectPath(item.Graph.GetDependsOnSetActions(item.Name)[0].OutboundMeta);
                mapper.Anchor.Validate(itemContext.Interpreter.Context);
            }
            else if (userAnchorMap != null)
                mapper.Anchor = userAnchorMap.SourcePath;
            else if (item.Anchor != null)
                mapper.Anchor = Anchor = item.Anchor;
            else if (item.InboundMeta != null)
            {
                // For a non-tree inbound meta, the common ancestor is computed while keeping
                // cardinality.
                var maintainCardinality = !item.InboundMeta.IsTree();
                mapper.Anchor = Anchor = ComputeAnchor(SourcePaths.Values, maintainCardinality);
            }

            // Fallback when no anchor was found but real field maps exist. It uses the
            // non-recursive dependencies of each destination instead of the source paths.
            if (mapper.Anchor == null && fieldMapCount > 0)
            {
                var paths = new ObjectPathDictionary<ObjectPath>();
                foreach (FlowFieldMapper fieldMapper in mapper.MappingSets[0].FieldMappers)
                {
                    var dependentPaths = item.Graph.GetDependsOnElements(fieldMapper.DestinationPath, false);
                    foreach (var path in dependentPaths)
                        paths.AddIfNotPresent(path, path);
                }
                mapper.Anchor = Anchor = ComputeAnchor(paths.Values);
            }

            return mapper;
        }

        private static bool CanAnchorMap(DataflowChainItemBase item, FlowFieldMapper fieldMapper) =>
            fieldMapper.DestinationPath.Meta == item.InboundMeta
            || (item.Action.IsWorkflowTask && fieldMapper.DestinationPath.Meta.Name == item.InboundMeta.Name);
        
        /// <summary>
        /// If a mapped path lies directly on the anchor's meta, the anchor records carry values
        /// themselves. Otherwise the parent of each deeper path is kept, and IsAnyReferencedPresent
        /// later requires at least one of them in the record. A null ancestor leaves
        /// CheckForReferencedPresent unchanged.
        /// </summary>
        private ObjectPath ComputeAnchor(IEnumerable<ObjectPath> sourcePaths, bool maintainCardinality = false)
        {
            var paths = sourcePaths.ToArray();
            var anchor = ObjectPath.FindCommonAncestor(paths, maintainCardinality);
            if (anchor == null)
                return null;
            //Check to see if Referenced will be necessary in the target record(s).
            if (paths.Any(path => path.Meta == anchor.Meta))
                return anchor;
            //Build map of reference paths that need to be present in each target record
            CheckForReferencedPresent = paths.Where(item => item.Meta != anchor.Meta)
                .Select(path => path.GetPathWithoutElement())
                .Distinct().ToArray();

            return anchor;
        }

        /// <summary>
        /// True when there is nothing to check; otherwise at least one stored path must yield an
        /// object from the record.
        /// </summary>
        public bool IsAnyReferencedPresent(IDataObject obj)
            => CheckForReferencedPresent.Length == 0
            || CheckForReferencedPresent.Any(path => path.GetObjects(obj).Any());

        private void AddSourcePaths(DataflowChainItemBase item, FlowFieldMapper mapper)
        {
            // Recursion is on unless the document is a workflow document; an R dataflow document
            // recurses like any other dataflow.
            var addRecursively = item.DocumentContext.Document is not WorkflowDocumentBase;
            var sourcePaths = new List<ObjectPath>(item.Graph.GetDependsOnElements(mapper.DestinationPath, addRecursively).Where(path => path.IsElement));
            foreach (var path in sourcePaths)
            {
                path.Validate(item.DocumentContext.Interpreter.Context);
                if (path.IsElement)
                    SourcePaths.AddIfNotPresent(path, path);
            }
            
            mapper.SourcePaths = sourcePaths.ToArray();
        }

        /// <summary>
        /// The first match wins, in this order: a workflow document, the copy path, name-based
        /// element copy, then general tree mapping. For example, a non-tree inbound fed entirely by
        /// one action, with the same layout, the same order and every element mapped, uses
        /// pass-along when that action maps only to one target, and the copy path otherwise.
        /// </summary>
        private IMapProcessor BuildMapProcessor(DataflowChainItemBase item, FlowTreeMapper mapper)
        {
            IMapProcessor _mapProcessor;
            if (item.DocumentContext.Document is WorkflowDocumentBase)
                _mapProcessor = new WorkflowTreeMapProcessor(mapper, item);
            else if (IsEligibleForCopyObject())
            {
                if (!IsEligibleForPassAlong())
                    _mapProcessor = new MapProcessorCopyObject(mapper, item);
                else
                    _mapProcessor = new MapProcessorPassAlongObject(mapper, item);
            }
            else if (IsEligibleForCopyElementsByName())
                _mapProcessor = new MapProcessorMapElementsByName(mapper, item);
            else
                _mapProcessor = new FlowTreeMapProcessor(mapper, item);

            _mapProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
            // Only general tree mapping needs the top destination. It is the destination root
            // extended by the referenced meta at the item's inbound referenced index.
            if (_mapProcessor is FlowTreeMapProcessor flowTreeMapProcessor)
                flowTreeMapProcessor.TopDestinationMapped = new ObjectPath(new ObjectPath(item.DocumentContext.DestinationMeta),
                    item.DocumentContext.DestinationMeta.Referenced[item.InboundReferencedIndex]);

            _mapProcessor.Initialize();
            return _mapProcessor;
        }

        private bool IsEligibleForCopyElementsByName()
        {
            if (Item.InboundMeta == null)
                return false;

            if (Item.InboundMeta.IsTree())
                return false;

            var preceding = Item.PrecedingSetProcessors.FirstOrDefault();
            if (preceding == null) return false;

            if (!IncomingMapsComingFromOnlyOneAction(preceding.Name))
                return false;

            // A map is compatible when both sides are numeric or have the same data type. For
            // example, text to a number rules out name-based copying.
            bool AreDataTypesIncompatible(FlowFieldMapper mapper) =>
                !(mapper.SourcePath.DataType.IsNumeric() && mapper.DestinationPath.DataType.IsNumeric()
                    || mapper.SourcePath.DataType == mapper.DestinationPath.DataType);

            if (FieldMaps.Any(AreDataTypesIncompatible))
                return false;

            if (!OutgoingMapsToOnlyOneAction(preceding))
                return false;

            return true;
        }

        private bool IsEligibleForCopyObject()
        {
            if (Item.InboundMeta == null)
                return false;

            if (Item.InboundMeta.IsTree())
                return false;

            var preceding = Item.PrecedingSetProcessors.FirstOrDefault();
            if (preceding == null) return false;

            if (!IncomingMapsComingFromOnlyOneAction(preceding.Name))
                return false;

            if (!preceding.OutboundMeta.LayoutMatches(Item.InboundMeta))
                return false;

            if (!ElementsAreMappedInTheSameOrder())
                return false;

            if (!AllElementsAreMapped())
                return false;

            return true;
        }

        private bool IsEligibleForPassAlong()
        {
            // A preceding single processor is preferred over a set processor when one exists.
            var preceding = Item.PrecedingSingleProcessors.FirstOrDefault()
                ?? Item.PrecedingSetProcessors.FirstOrDefault();

            if (!OutgoingMapsToOnlyOneAction(preceding))
                return false;

            return true;
        }

        private bool AllElementsAreMapped()
        {
            return Maps.Count == Item.InboundMeta.Elements.Count;
        }

        private bool ElementsAreMappedInTheSameOrder()
        {
            // Each source element must sit at the same index as its destination element.
            return FieldMaps.All(item => item.SourcePath.ElementIndex == item.DestinationPath.ElementIndex);
        }

        private bool IncomingMapsComingFromOnlyOneAction(string name)
        {
            // Every source path must start at the named action and have at most two nodes.
            return FieldMaps.All(item => item.SourcePath.NonDefaultTopMetaName == name && item.SourcePath.Count <= 2);
        }

        private bool OutgoingMapsToOnlyOneAction(DataflowChainItemBase preceding)
        {
            // True only when all of the action's outgoing maps end under a single first path node,
            // meaning one target.
            return Item.DocumentContext.Document.Maps.GetAllOutgoingForAction(preceding.Name, true)
                .Select(item => item.End.GetFirstNode('.')).Distinct().Count() == 1;
        }

        protected override void OnClose()
        {
            MapProcessor?.Close();
            base.OnClose();
        }

        protected override void Dispose(bool disposing)
        {
            MapProcessor?.Dispose();
            base.Dispose(disposing);
        }
    }
    /// <summary>
    /// Holds the chain item, its inbound meta and the mapper for the lightweight processors below.
    /// </summary>
    internal abstract class MapProcessorActionBase(FlowTreeMapper mapper, DataflowChainItemBase item) : ProcessorBase, IMapProcessor
    {
        protected readonly DataflowChainItemBase ChainItem = item;
        protected readonly IMetaObject InboundMeta = item.InboundMeta;
        protected readonly FlowTreeMapper Mapper = mapper;

        public abstract void Process(IDataObject sourceRecord, RecordList destinationRecords, IDataflowTask task = null);
    }
    internal class MapProcessorPassAlongObject : MapProcessorActionBase
    {
        public MapProcessorPassAlongObject(FlowTreeMapper mapper, DataflowChainItemBase item)
            : base(mapper, item) { }

        /// <summary>
        /// Hands on the same record instance when it is already a RecordObject, restamping its meta
        /// to the inbound meta first.
        /// </summary>
        public override void Process(IDataObject sourceRecord, RecordList destinationRecords, IDataflowTask task = null)
        {
            sourceRecord.Meta = InboundMeta;
            destinationRecords.Add(sourceRecord as RecordObject ?? new RecordObject(sourceRecord));
        }
    }
    internal class MapProcessorCopyObject : MapProcessorActionBase
    {
        public MapProcessorCopyObject(FlowTreeMapper mapper, DataflowChainItemBase item)
            : base(mapper, item) { }

        /// <summary>
        /// Wraps the source in a new RecordObject and keeps its meta, which the eligibility checks
        /// found to match the inbound layout.
        /// </summary>
        public override void Process(IDataObject sourceRecord, RecordList destinationRecords, IDataflowTask task = null)
        {
            // We are not replacing the meta as it is exactly the same as the inbound meta
            destinationRecords.Add(new RecordObject(sourceRecord));
        }
    }
    internal class MapProcessorMapElementsByName : MapProcessorActionBase
    {
        private class ElementMap
        {
            public int DestIndex;
            public int SourceIndex;
        }

        /// <summary>
        /// One entry per field map, pairing a source element index with a destination element
        /// index.
        /// </summary>
        private readonly List<ElementMap> ElementMaps = [];

        public MapProcessorMapElementsByName(FlowTreeMapper mapper, DataflowChainItemBase item)
            : base(mapper, item)
        {
            foreach (FlowFieldMapper mapping in mapper.MappingSets[0].FieldMappers.OfType<FlowFieldMapper>())
            {
                ElementMaps.Add(new ElementMap { SourceIndex = mapping.SourcePath.ElementIndex, DestIndex = mapping.DestinationPath.ElementIndex });
            }
        }

        /// <summary>
        /// Builds a fresh inbound record by moving values index to index. Elements without a map
        /// keep whatever a new RecordObject starts with, and any messages on the source are copied
        /// across.
        /// </summary>
        public override void Process(IDataObject sourceRecord, RecordList destinationRecords, IDataflowTask task = null)
        {
            var output = new RecordObject(ChainItem.InboundMeta);
            foreach (var map in ElementMaps)
            {
                var value = sourceRecord.GetValue(map.SourceIndex);
                output.SetValue(map.DestIndex, value);
            }
            if (sourceRecord is IDataObjectWithMessages messages && messages.HasMessages)
                messages.CopyMessages(output);

            destinationRecords.Add(output);
        }
    }
}
