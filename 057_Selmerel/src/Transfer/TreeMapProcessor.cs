/*
 * Maps a source data-object tree onto destination record trees, using a TreeMapObject that
 * resolves which element maps apply at a given source or destination path. Process walks the
 * source depth-first through Map and MapDescendents and creates a destination object for each
 * matching map object. It threads the most recently mapped destination through the walk, so each
 * new object is attached under an existing ancestor or under parents built on demand. Only objects
 * whose path equals TopDestinationMapped go into the output list; everything else hangs beneath
 * them. After the walk, ApplyOuterAndConstantMaps fills in missing upper levels and objects that
 * only carry constant maps.
 */
using System.Collections;
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class TreeMapProcessor : ProcessorBase, IMapProcessor
    {
        /// <summary>
        /// Shared with every RecordObject created here and used to resolve paths for sources that
        /// are not CDataObjects and for child or referenced paths built from a parent path and a
        /// name.
        /// </summary>
        private readonly PathCache PathCache = new PathCache();
        /// <summary>
        /// Memo of whether any mapped source path lies below a given source path, so the scan over
        /// all source keys runs once per path; the concurrent dictionary tolerates simultaneous
        /// lookups and inserts.
        /// </summary>
        private readonly ConcurrentDictionary<ObjectPath, bool> SourceDescendentsMaps = new();

        /// <summary>
        /// item may be null, in which case ChainItem and Context stay null and discarding of
        /// all-null member records is off.
        /// </summary>
        public TreeMapProcessor(ITreeMapper mapper, DataflowChainItemBase item = null)
        {
            ChainItem = item;

            SourceMeta = new ObjectPath(mapper.SourceMeta);
            TreeMapObject = new TreeMapObject(mapper, item);
            DestinationPaths = mapper.GetDestinationPaths();
            Context = item?.RuntimeContext;
        }

        private TreeMapObject TreeMapObject { get; }
        protected DataflowChainItemBase ChainItem { get; }
        ObjectPath SourceMeta { get; }

        /// <summary>
        /// Destination level whose objects become the entries of the output list; when still null
        /// at initialization, OnInitialize derives it from the destination paths.
        /// </summary>
        public ObjectPath TopDestinationMapped { get; set; }

        private ObjectPath[] DestinationPaths { get; }

        public void Process(MappingProcessArgs args)
        {
            var destinationRecords = args.DestinationRecords;
            // Only the first source record is mapped; any further entries in SourceRecords are not
            // read here.
            var source = args.SourceRecords[0];
            Process(source, destinationRecords);
        }

        /// <summary>
        /// Prunes, from each output record, member records whose values are all null; runs only
        /// when the chain item asks for it.
        /// </summary>
        private static void DiscardNullMemberRecords(RecordList destinationRecords)
        {
            foreach (var record in destinationRecords) record.RemoveMemberRecordsWithAllValuesNull();
        }

        /// <summary>
        /// If the walk produced an object but nothing reached the output list, parents are built
        /// one level at a time until the top mapped level is reached. Each new parent gets constant
        /// maps and constant-only descendants. The top object enters the list through CreateObject.
        /// For example, obj at A.B.C with top A builds A.B, then A. If nothing was produced at all
        /// but constant maps exist, a bare top object is created so constant values still appear.
        /// </summary>
        private void ApplyOuterAndConstantMaps(RecordList destinationRecords, CDataObject obj, IDataflowTask task)
        {
            //at this point destinationRecords are the objects that were created from source
            if (obj != null
                && destinationRecords.Count == 0)
                while (obj.Path != TopDestinationMapped)
                {
                    obj = CreateParent(obj, destinationRecords, task);
                    ApplyConstantMaps(obj, task);
                    CreateDescendentsWithConstantMaps(obj, task);
                }
            else if (destinationRecords.Count == 0 && (TreeMapObject.HasConstantMaps ||
                                                       TreeMapObject.AnyDescendentHasConstantMaps))
            {
                obj = CreateObject(destinationRecords, TopDestinationMapped);
                ApplyConstantMaps(obj, task);
            }

            // Every output record, mapped or synthesized above, then gets constant-only
            // descendants and the maps that target destination elements directly.
            foreach (var dest in destinationRecords)
            {
                CreateDescendentsWithConstantMaps(dest, task);
                MapDestinationElements(dest);
            }
        }

        /// <summary>
        /// Recurses through children and non-null referenced objects so destination-element maps
        /// run at every level of the record tree, not just at the top.
        /// </summary>
        private void MapDestinationElements(RecordObject dest)
        {
            //apply constant maps and calculated elements that are mapped directly to destination
            var mapObj = TreeMapObject.GetMapObjectForDestination(dest.Path);
            if (mapObj?.HasDestinationElementsInMaps == true) mapObj.MapElementsWithDestinationPaths(dest);

            for (var i = 0; i < dest.Meta.Children.Count; i++)
            {
                var children = dest.GetChild(i);
                foreach (RecordObject child in children) MapDestinationElements(child);
            }

            for (var i = 0; i < dest.Meta.Referenced.Count; i++)
                if (!dest.IsReferencedNull(i))
                    MapDestinationElements((RecordObject) dest.GetReferenced(i));
        }

        /// <summary>
        /// With createNew false, each matching map object writes into priorDest instead of creating
        /// and attaching a new object. The result is the last destination touched, which callers
        /// pass back as priorDest for the next source.
        /// </summary>
        public CDataObject Process(IDataObject source, CDataObject priorDest, RecordList destinationRecords,
            bool createNew = true, IDataflowTask task = null)
        {
            return Map(source, priorDest, destinationRecords, createNew, task);
        }

        private ObjectPath GetPath(IDataObject source)
        {
            // Data objects carry their own path; other sources get theirs from the shared cache.
            return source is CDataObject myPath ? myPath.Path : PathCache.Get(source);
        }

        /// <summary>
        /// For each map object registered for the source's path, this creates or reuses a
        /// destination, applies constant and element maps, and attaches it relative to the previous
        /// destination, so several map objects for one source chain onto each other. Descent into
        /// the source's referenced objects, children and messages is skipped when no map targets
        /// any path below it.
        /// </summary>
        private CDataObject Map(IDataObject source, CDataObject? priorDest, RecordList destinationRecords,
            bool createNew, IDataflowTask task)
        {
            var sourcePath = GetPath(source);
            var tmObjects = TreeMapObject.GetMapObjectForSource(sourcePath);

            RecordObject currentlyMappedDest = null;
            var returnDest = priorDest;

            foreach (var mapObject in tmObjects)
            {
                currentlyMappedDest = createNew
                    ? CreateObject(destinationRecords, mapObject.Destination)
                    : (RecordObject) priorDest;

                // Apply constant maps
                ApplyConstantMaps(currentlyMappedDest, task);
                MapElements(mapObject, source, currentlyMappedDest);


                // Skipped when reusing priorDest, which is already in the tree and would otherwise
                // be linked to itself.
                if (createNew) AddToAncestor(currentlyMappedDest, returnDest, destinationRecords, task);

                returnDest = currentlyMappedDest;
            }

            if (!SourceDescendentsHaveMaps(sourcePath)) return returnDest;

            // Descent happens only when the source has children, references or messages to map;
            // otherwise this is null and the last mapped destination is returned.
            var mappedDescendent = source.Meta.Children.Count > 0
                                   || source.Meta.Referenced.Count > 0
                                   || source.Meta is IMetaObjectWithMessages && source is IDataObjectWithMessages { HasMessages: true }
                ? MapDescendents(source, currentlyMappedDest ?? returnDest, destinationRecords, task)
                : null;
            // The last destination produced inside the subtree becomes the anchor for the next
            // sibling in the caller's walk.
            return mappedDescendent ?? returnDest;
        }

        /// <summary>
        /// True when any key in the tree map's source hash lies below sourcePath. The first query
        /// for a path scans all keys, and later queries come from the memo.
        /// </summary>
        private bool SourceDescendentsHaveMaps(ObjectPath sourcePath)
        {
            if (SourceDescendentsMaps.TryGetValue(sourcePath, out var result)) return result;

            result = TreeMapObject._SourceHash.Keys.Any(path => sourcePath.IsAncestorOf(path));
            SourceDescendentsMaps.TryAdd(sourcePath, result);
            return result;
        }

        /// <summary>
        /// Subclass hook run before the element maps of each map object; empty here.
        /// </summary>
        protected virtual void MapPredecessors(TreeMapObject tmo, IDataflowTask args)
        {
        }

        private void MapElements(TreeMapObject tmo, IDataObject source, RecordObject destination)
        {
            var args = CreateTask(source, destination, tmo.TreeMapper);

            MapPredecessors(tmo, args);

            tmo.MapElements(args);
        }

        /// <summary>
        /// Subclasses may supply another task type; the default wraps source, destination and
        /// mapper in FieldMapperArgs.
        /// </summary>
        protected virtual IDataflowTask CreateTask(IDataObject source, RecordObject destination,
            ITreeMapper mapper) =>
            new FieldMapperArgs(source, destination, mapper);

        /// <summary>
        /// Only objects at the top mapped level join the output list; deeper objects stay detached
        /// until AddToAncestor or CreateParent hangs them on a parent.
        /// </summary>
        private RecordObject CreateObject(RecordList destinationRecords, ObjectPath destMeta)
        {
            var newDest = new RecordObject(destMeta, PathCache);

            if (destMeta.Equals(TopDestinationMapped))
                return AddToDestinationList(destinationRecords, newDest);

            return newDest;
        }

        private RecordObject AddToDestinationList(RecordList destinationRecords, CDataObject dest)
        {
            if (dest is RecordObject record)
            {
                destinationRecords.Add(record);
                return record;
            }
            // A data object that is not a RecordObject is wrapped in a new RecordObject before it
            // is listed.
            var newdest = new RecordObject(dest, null);
            destinationRecords.Add(newdest);
            return newdest;
        }

        /// <summary>
        /// Links a newly mapped dest into the tree built so far, anchored at priorDest. If dest is
        /// an ancestor of priorDest's top, the existing tree goes under dest. If priorDest is an
        /// ancestor of dest, dest goes under priorDest. Otherwise parents are built above
        /// priorDest's tree until one turns out to be an ancestor of dest, and dest is attached
        /// there.
        /// </summary>
        private void AddToAncestor(CDataObject dest, CDataObject priorDest, RecordList destinationRecords,
            IDataflowTask task)
        {
            // Nothing to link when there is no previous destination or dest's path has no meta
            // parent.
            if (priorDest == null 
                || dest.Path?.MetaParent == null) 
                return;

            var top = (CDataObject)priorDest.GetTop();

            if (top.Path != null
                && dest.Path.IsAncestorOf(top.Path))
            {
                AddDescendent(top, dest, destinationRecords, task);

                return;
            }

            if (priorDest.Path?.IsAncestorOf(dest.Path) == true)
            {
                AddDescendent(dest, priorDest, destinationRecords, task);

                return;
            }

            CDataObject ancestor;
            var child = priorDest;

            while ((ancestor = FindAncestorInPriorDest(dest, child)) == null)
                child = CreateParent(child, destinationRecords, task);

            AddDescendent(dest, ancestor, destinationRecords, task);
        }

        /// <summary>
        /// Descends through the ancestor's non-null referenced objects to the deepest one still
        /// above the descendent. Missing intermediate parents are then built above the descendent
        /// until the chain reaches that object's path, and the chain is attached there. For
        /// example, ancestor A and descendent A.B.C: A.B is created, C goes under it, and A.B goes
        /// under A.
        /// </summary>
        private void AddDescendent(CDataObject descendent, CDataObject ancestor, RecordList destinationRecords,
            IDataflowTask task)
        {
            var child = descendent;
            var referencedAncestor = FindAncestorInReferenced(ancestor, descendent);

            while (child.Path?.GetParentPath() != referencedAncestor.Path) child = CreateParent(child, destinationRecords, task);
            AddChildOrReferenced(child, referencedAncestor, destinationRecords, task);
        }

        private CDataObject CreateParent(CDataObject childOrReferenced, RecordList destinationRecords,
            IDataflowTask task)
        {
            // Works from the top of the object's current tree, not the object itself, so repeated
            // calls climb one level per call.
            var child = (CDataObject)childOrReferenced.GetTop();
            var parent = CreateObject(destinationRecords, child.Path.GetParentPath());
            // Constant maps are applied to the new parent before the subtree is attached beneath
            // it.
            ApplyConstantMaps(parent, task);
            AddChildOrReferenced(child, parent, destinationRecords, task);
            return parent;
        }

        private void AddChildOrReferenced(CDataObject childOrReferenced, CDataObject parent,
            RecordList destinationRecords,
            IDataflowTask task)
        {
            // Referenced paths fill a single referenced slot; all others are appended to the
            // parent's child list whose name matches.
            if (childOrReferenced.Path?.IsReferenced == true)
            {
                AddReferenced(childOrReferenced, parent, destinationRecords, task);
                return;
            }

            parent.Children[parent.Meta.GetChildIndex(childOrReferenced.Meta.Name)].Add(childOrReferenced);
        }

        private void AddReferenced(CDataObject childOrReferenced, CDataObject parent, RecordList destinationRecords,
            IDataflowTask task)
        {
            var index = parent.Meta.GetReferencedIndex(childOrReferenced.Meta.Name);

            // An empty slot takes the object directly. An occupied slot cannot hold a second
            // object, so a new parent is built around it and linked into the tree relative to the
            // existing parent.
            if (parent.IsReferencedNull(index))
            {
                parent.SetReferenced(childOrReferenced, index);
                return;
            }

            var newChildrenParent = CreateParent(childOrReferenced, destinationRecords, task);
            AddToAncestor(newChildrenParent, parent, destinationRecords, task);
        }

        /// <summary>
        /// Recurses into existing children and referenced objects and fills empty child lists and
        /// empty referenced slots with objects whose maps, or whose descendants' maps, are
        /// constant. Constant values therefore appear even where the source supplied nothing.
        /// </summary>
        private void CreateDescendentsWithConstantMaps(CDataObject dest, IDataflowTask task)
        {
            for (var i = 0; i < dest.Meta.Children.Count; i++) CreateChildrenWithConstantMaps(dest, i , task);
            for (var i = 0; i < dest.Meta.Referenced.Count; i++) CreateReferencedWithConstantMaps(dest, i, task);
        }

        private void CreateReferencedWithConstantMaps(CDataObject dest, int i, IDataflowTask task)
        {
            if (!dest.IsReferencedNull(i))
            {
                CreateDescendentsWithConstantMaps((CDataObject) dest.GetReferenced(i), task);
                return;
            }

            var destPath = PathCache.Get(dest.Path, dest.Meta.Referenced[i].Name);
            var tm = TreeMapObject.GetMapObjectForDestination(destPath);
            if (tm == null) return;

            // An object is created only when this level or something below it has constant maps,
            // so no empty placeholders are added.
            if (tm.HasConstantMaps || tm.AnyDescendentHasConstantMaps)
            {
                var destObj = new RecordObject(destPath);
                dest.SetReferenced(destObj, i);

                ApplyConstantMaps(destObj, task);
                CreateDescendentsWithConstantMaps(destObj, task);
            }
        }

        private void CreateChildrenWithConstantMaps(CDataObject dest, int childIndex, IDataflowTask task)
        {
            var children = (IList) dest.GetChild(childIndex);

            if (children.Count > 0)
            {
                foreach (CDataObject child in children) CreateDescendentsWithConstantMaps(child, task);
            }
            else
            {
                // Reached only when the child list is empty, so at most one constant-only child is
                // added per list.
                var destPath = PathCache.Get(dest.Path, dest.Meta.Children[childIndex].Name);
                var tm = TreeMapObject.GetMapObjectForDestination(destPath);

                if (tm == null) return;

                if (tm.HasConstantMaps || tm.AnyDescendentHasConstantMaps)
                {
                    var destObj = new RecordObject(destPath);
                    ApplyConstantMaps(destObj, task);
                    children.Add(destObj);
                    CreateDescendentsWithConstantMaps(destObj, task);
                }
            }
        }

        /// <summary>
        /// Map objects tied to an anchor path or with nothing mapped are skipped. Without a task,
        /// the source meta's NullObject is passed as the source.
        /// </summary>
        private void ApplyConstantMaps(CDataObject dest, IDataflowTask task)
        {
            var tm = TreeMapObject.GetMapObjectForDestination(dest.Path);
            if (tm != null && tm.AnchorPath == null && tm.IsAnyElementMapped)
            {
                IDataObject source = task?.Instance ?? SourceMeta.Meta.NullObject;
                MapElements(tm, source, (RecordObject) dest);
            }
        }

        /// <summary>
        /// Referenced objects are visited first, then children in meta order, then the message
        /// object. Each call continues from the destination the previous one returned, so later
        /// siblings attach near earlier ones.
        /// </summary>
        private CDataObject MapDescendents(IDataObject sourceObject, CDataObject destObject,
            RecordList destinationRecords,
            IDataflowTask task)
        {
            var currentDest = destObject;

            for (var i = 0; i < sourceObject.Meta.Referenced.Count; i++)
                if (!sourceObject.IsReferencedNull(i))
                    currentDest = Process(sourceObject.GetReferenced(i), currentDest, destinationRecords, true, task);

            for (var i = 0; i < sourceObject.Meta.Children.Count; i++)
            {
                var children = sourceObject.GetChild(i);
                foreach (IDataObject child in children)
                    currentDest = Map(child, currentDest, destinationRecords, true, task);
            }

            if (sourceObject.Meta is IMetaObjectWithMessages && sourceObject is IDataObjectWithMessages { MessageObject: not null } sourceWithMessages)
                currentDest = Process(sourceWithMessages.MessageObject, currentDest, destinationRecords, true, task);

            return currentDest;
        }

        /// <summary>
        /// Finds the nearest existing ancestor of dest reachable upward from priorDest; when it is
        /// not dest's direct parent, a deeper match among its referenced objects is preferred.
        /// </summary>
        private CDataObject FindAncestorInPriorDest(CDataObject dest, CDataObject priorDest)
        {
            var ancestor = FindAncestor(dest, priorDest);

            if (ancestor == null || ancestor.Path == dest.Path.GetParentPath())
                return ancestor;

            return FindAncestorInReferenced(ancestor, dest);
        }

        /// <summary>
        /// Follows non-null referenced objects whose path lies above dest as deep as possible,
        /// falling back to the ancestor passed in.
        /// </summary>
        private CDataObject FindAncestorInReferenced(CDataObject ancestor, CDataObject dest)
        {
            for (var i = 0; i < ancestor.Meta.Referenced.Count; i++)
                if (!ancestor.IsReferencedNull(i))
                {
                    var referenced = (CDataObject) ancestor.GetReferenced(i);
                    if (referenced.Path.IsAncestorOf(dest.Path))
                    {
                        var newReferencedAncestor = FindAncestorInReferenced(referenced, dest);
                        return newReferencedAncestor ?? referenced;
                    }
                }


            return ancestor;
        }

        /// <summary>
        /// Walks upward from the parent of dest's top path one level at a time. At each level it
        /// checks priorDest's parent chain, then priorDest itself, for an object at that path.
        /// Returns null when dest's top is already at the meta root, when priorDest is null, or
        /// when no level matches.
        /// </summary>
        private CDataObject FindAncestor(CDataObject dest, CDataObject priorDest)
        {
            var top = GetTopObject(dest);
            var priorTop = priorDest == null ? null : GetTopObject(priorDest);
            
            if (top.Path.Meta == top.Path.TopMeta || priorTop == null) return null;

            for (var path = top.Path.GetParentPath(); path != null; path = path.GetParentPath())
            {
                for (var parent = (CDataObject) priorDest?.Parent; parent != null; parent = (CDataObject) parent.Parent)
                    if (parent.Path == path)
                        return parent;

                if (priorDest?.Path == path)
                    return priorDest;
            }

            return null;
        }

        private CDataObject GetTopObject(CDataObject obj)
        {
            return (CDataObject) obj.GetTop();
        }

        internal void Verify(VerificationContext context, int contextIndex = -1,
            object contextType = null)
        {
            TreeMapObject.Verify(context, contextIndex, contextType);
        }

        /// <summary>
        /// Initializes the tree map and, unless TopDestinationMapped was set beforehand, sets it to
        /// the common ancestor of all destination paths.
        /// </summary>
        protected override void OnInitialize()
        {
            TreeMapObject.Initialize();

            if (TopDestinationMapped == null)
            {
                TopDestinationMapped =
                    ObjectPath.FindCommonAncestor(DestinationPaths, false);
            }
        }

        /// <summary>
        /// Maps one source record, completes outer levels and constant-only objects, then
        /// optionally prunes all-null members; destinationRecords collects the top-level results.
        /// </summary>
        public virtual void Process(IDataObject sourceRecord, RecordList destinationRecords, IDataflowTask task = null)
        {
            var obj = Process(sourceRecord, null, destinationRecords, task: task);
            ApplyOuterAndConstantMaps(destinationRecords, obj, task);
            if (ChainItem?.DiscardObjectsWithAllElementsNull == true)
                DiscardNullMemberRecords(destinationRecords);
        }
    }

    /// <summary>
    /// Dictionary keyed by object that stores a null key under DBNull.Value, because Dictionary
    /// rejects null keys; a null key and DBNull.Value therefore share one entry.
    /// </summary>
    internal class DistinctItems : Dictionary<object, RecordObject>
    {
        public new RecordObject this[object key]
        {
            get => key == null
                   ? base[DBNull.Value]
                   : base[key];

            set
            {
                if (key == null)
                    base[DBNull.Value] = value;
                else
                    base[key] = value;
            }
        }

        public void Add(object value, RecordObject obj)
        {
            if (value == null)
            {
                Add(DBNull.Value, obj);
                return;
            }

            base.Add(value, obj);
        }

        public new bool ContainsKey(object value)
        {
            if (value == null)
                return base.ContainsKey(DBNull.Value);

            return base.ContainsKey(value);
        }
    }
}
