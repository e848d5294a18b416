/*
 * Joins right-side records into left-side records of a tree by key. Initialization builds a key
 * comparer from both sides' key paths, finds the common ancestor of the left keys and of the right
 * destinations, and prepares a map processor. That processor copies a matched right record into
 * the result, relative to the right ancestor. BuildJoin then walks the left records under a parent
 * and looks up matching right records in a searchable index. Depending on whether all join keys
 * share one meta, it maps every match into the same record with a per-record cap, or maps extra
 * matches into new sibling records.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class TreeJoinProcessorBase : JoinProcessorBase
    {
        protected TreeJoinProcessorBase(DataflowRuntimeContext context, DataflowItemDataJoinMergeBase join)
            :
            base(context, join)
        {
        }

        /// <summary>
        /// The cast requires the join definition to be a DataflowItemDataTreeJoin.
        /// </summary>
        protected DataflowItemDataTreeJoin TreeJoin => (DataflowItemDataTreeJoin)JoinMerge;

        /// <summary>
        /// Chooses between the two join routines; it is set once during setup.
        /// </summary>
        bool AreKeyMetasSame;
        /// <summary>
        /// Builds the lookup key from a left record using the left key paths.
        /// </summary>
        RecordComparer LeftRightComparer;
        public CDataObject Instance;
        public ObjectPath LeftPath;
        public ObjectPath RightPath;
        ObjectPath LeftStartingPoint;
        internal ObjectPath RightStartingPoint;

        TreeMapProcessor RightToResultMapProcessor;

        /// <summary>
        /// Base initialization runs first; then the comparer, the starting points and the map
        /// processor are built.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            SetupComparerAndPaths();
        }

        protected void SetupComparerAndPaths()
        {
            AreKeyMetasSame = KeyMetasSame();

            LeftRightComparer = new RecordComparer(JoinMerge.LeftKeyPaths, JoinMerge.RightKeyPaths, JoinMerge.IsCaseSensitive);

            // This must be set before BuildRightToResultMapper runs, because that method builds
            // every map path relative to this ancestor and uses its meta.
            RightStartingPoint = ObjectPath.FindCommonAncestor(TreeJoin.RightDestinations, false);

            if (AreKeyMetasSame)
            {
                LeftStartingPoint = RightStartingPoint;
            }

            // Left records are enumerated from the common ancestor of the left key paths.
            LeftStartingPoint = ObjectPath.FindCommonAncestor(JoinMerge.LeftKeyPaths, true);

            RightToResultMapProcessor = BuildRightToResultMapper();

            LeftPath = new ObjectPath(Context.DocumentContext.DestinationMeta, Name);

            Instance = new CDataObject(Context.DocumentContext.Document.MapStartMeta);
            RightPath = RightStartingPoint;
        }

        /// <summary>
        /// Returns true only when each key's left and right metas are equal and every left meta
        /// equals the first one. For example, two keys on the same record meta give true, while one
        /// key pair on different metas gives false. With no keys at all, it returns true.
        /// </summary>
        bool KeyMetasSame()
        {
            foreach (var joinKey in TreeJoin.JoinKeys)
            {
                if (joinKey.LeftKeyPath.Meta != joinKey.RightKeyPath.Meta)
                {
                    return false;
                }
            }

            IMetaObject meta = null;

            for (int i = 0; i < TreeJoin.JoinKeys.Count; i++)
            {
                if (i == 0)
                {
                    meta = TreeJoin.JoinKeys[i].LeftKeyPath.Meta;
                    continue;
                }

                if (meta != TreeJoin.JoinKeys[i].LeftKeyPath.Meta)
                {
                    return false;
                }
            }

            return true;
        }

        internal void BuildJoin(RecordObject parent, ISearchableIndexedList index)
        {
            // A terminating run adds nothing.
            if (IsTerminating)
            {
                return;
            }

            if (AreKeyMetasSame)
            {
                ReleaseSameKeyMeta(parent, index);
                return;
            }

            ProcessKeyMetaDifferent(parent, index);
        }

        void ProcessKeyMetaDifferent(RecordObject parent, ISearchableIndexedList index)
        {
            foreach (var child in LeftStartingPoint.GetObjects(parent))
            {
                RecordObject record = (RecordObject)child;
                // The key is built from the left record but searched among the indexed right
                // records, and several of them may match.
                ObjectKey rightKey = LeftRightComparer.BuildIndexKey1(record);

                int count = 0;

                foreach (RecordObject indexedRecord in index.FindMultipleRecords(rightKey.KeyValues))
                {
                    // createNew is always true here, because this routine only runs when the key
                    // metas differ.
                    AddChildToParent(record, indexedRecord, !(AreKeyMetasSame));
                    count++;
                    // A positive MaxChildCount caps the matches per left record; for example, a
                    // cap of 3 with five matches maps three. Zero or less means no cap.
                    if (TreeJoin.MaxChildCount > 0 && count >= TreeJoin.MaxChildCount)
                    {
                        break;
                    }
                }
            }
        }

        void ReleaseSameKeyMeta(RecordObject parent, ISearchableIndexedList index)
        {
            RecordObject existingRecord = null;

            foreach (var child in LeftStartingPoint.GetObjects(parent))
            {
                RecordObject record = (RecordObject)child;
                bool first = true;

                ObjectKey rightKey = LeftRightComparer.BuildIndexKey1(record);

                foreach (RecordObject indexedRecord in index.FindMultipleRecords(rightKey.KeyValues))
                {
                    // The first match maps into the left record itself, after existingRecord is
                    // obtained from Context.GetFromCacheOrCreate; each later match gets a record
                    // of its own.
                    if (first)
                    {
                        existingRecord = Context.GetFromCacheOrCreate(record);
                        AddChildToParent(record, indexedRecord, false);
                        first = false; continue;
                    }

                    // Each extra record is added to the left record's parent, under the child
                    // named by its meta, when that child is a list. It is then given its own path
                    // and receives one match, so three matches give the original plus two
                    // siblings.
                    var newRecordObject = Context.GetFromCacheOrCreate(existingRecord);
                    (record.Parent?.GetChild(newRecordObject.Meta.Name) as System.Collections.IList)?.Add(newRecordObject);
                    newRecordObject.Path = new ObjectPath(newRecordObject);

                    AddChildToParent(newRecordObject, indexedRecord, false);
                }
            }
        }

        void AddChildToParent(CDataObject parentNode, IDataObject child, bool createNew)
        {
            // A positive MaxResultNodeCount limits the combined node count. For example, a limit
            // of 100 with 60 parent nodes and 50 child nodes throws.
            if (TreeJoin.MaxResultNodeCount > 0 && parentNode.GetTotalNodeCount() + child.GetTotalNodeCount() > TreeJoin.MaxResultNodeCount)
            {
                throw new TransferException(string.Format(Localizable.Messages.TotalNodeCountExceededAllowableLimitOfP0.Text, TreeJoin.MaxResultNodeCount), Name);
            }

            var list = new Selmerel.Transfer.RecordList();
            RightToResultMapProcessor.Process(child, parentNode, list, createNew);
        }

        internal TreeMapProcessor BuildRightToResultMapper()
        {
            List<FlowDocumentItemMap> itemMaps = new List<FlowDocumentItemMap>();
            foreach (ObjectPath end in TreeJoin.RightDestinations)
            {
                FlowDocumentItemMap flowDocumentItemMap = new FlowDocumentItemMap();

                // Start is the destination relative to the right ancestor, while End keeps the
                // absolute destination.
                flowDocumentItemMap.StartPath = end.BuildRelativeTo(RightStartingPoint);

                flowDocumentItemMap.End = end.ToString();

                flowDocumentItemMap.Start = flowDocumentItemMap.StartPath.ToString();

                flowDocumentItemMap.EndPath = end;

                itemMaps.Add(flowDocumentItemMap);
            }

            FlowTreeMapper flowTreeMapper = new FlowTreeMapper(RightStartingPoint.Meta, Context.DocumentContext.SourceMeta, itemMaps);
            // Each field mapper reads from exactly one source path, its own SourcePath.
            foreach (FlowFieldMapper flowFieldMapper in flowTreeMapper.MappingSets.Cast<RecordMappingSet>().SelectMany(mappingSet => mappingSet.FieldMappers.Cast<FlowFieldMapper>()))
            {
                flowFieldMapper.SourcePaths = new ObjectPath[] { flowFieldMapper.SourcePath };
            }

            var mapProcessor = new FlowTreeMapProcessor(flowTreeMapper, null);
            // Initialize runs before the processor is returned for AddChildToParent to use.
            mapProcessor.Initialize();
            return mapProcessor;
        }

        internal Selmerel.Core.KeyComparer BuildRightComparer()
        {
            return Selmerel.Core.KeyComparer.Create(JoinMerge.RightKeyPaths, JoinMerge.IsCaseSensitive);
        }
    }
}
