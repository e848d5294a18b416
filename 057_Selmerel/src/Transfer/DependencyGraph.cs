/*
 * Builds a dependency graph for a flow document's actions and the element paths mapped between
 * them, and answers ordering and lineage queries over it. The constructor reads maps, links and
 * actions, in that order, into two get-or-create tables: one of action dependencies keyed by
 * action name and one of element dependencies keyed by object path. A chain item is then created
 * per action and tied to its dependency entry. GetSequence walks prerequisites depth-first to fill
 * each chain item's preceding and following lists by processor kind. Other queries walk the same
 * tables upward or downward, and element-level lookups cache their results on each element node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class DataflowDependencyGraph
    {
        /// <summary>
        /// Handed to every chain item created in AddActions.
        /// </summary>
        private readonly TraceWriter TraceWriter;

        /// <summary>
        /// One chain item per document action, keyed by action name; AddItem and
        /// AddIndirectSetDependencies look items up here by dependency name.
        /// </summary>
        internal NamedObjectList<DataflowChainItemBase> ChainItems = new();
        private DependencyGraphHash _Dependencies;
        private ElementDependencyHash _ElementDependencies;

        public DataflowDependencyGraph(FlowDocumentContext context, TraceWriter traceWriter)
        {
            DocumentContext = context;
            TraceWriter = traceWriter;

            // Maps and links must be read before AddActions runs, because AddActions reads the
            // scope maps and attaches each chain item to the dependency entry those steps may
            // already have created.
            AddMaps();
            AddLinks();
            AddActions();
        }

        public IEnumerable<FlowDocumentItemMap> Maps => Document.Maps;

        public NetInterpreter Interpreter => DocumentContext.Interpreter;

        public NetInterpreter InboundInterpreter => DocumentContext.InboundInterpreter;

        private FlowDocumentContext DocumentContext { get; }
        private FlowDocument Document => DocumentContext.Document;

        /// <summary>
        /// Created on first use with the document, so Get can build an entry for any action name it
        /// has not seen yet.
        /// </summary>
        public DependencyGraphHash Dependencies
        {
            get
            {
                if (_Dependencies == null)
					_Dependencies = new DependencyGraphHash(Document);

                return _Dependencies;
            }
        }

        public ElementDependencyHash ElementDependencies
        {
            get
            {
                if (_ElementDependencies == null)
					_ElementDependencies = new ElementDependencyHash();

                return _ElementDependencies;
            }
        }

        /// <summary>
        /// Each map is validated first, then adds an action-level edge from its source action to
        /// its destination action, and then an element-level edge between the two paths. Only data
        /// maps record which paths each action reads and writes.
        /// </summary>
        private void AddMaps()
        {
            foreach (var map in Maps)
            {
                map.Validate(Interpreter, InboundInterpreter);

                var pathMap = new ObjectPathMap(map.StartPath, map.EndPath);

                AddDependentDependsOnRelationship(pathMap);

				if (map.MapLinkType == MapType.Data)
					AddSourceAndDestinationUsed(pathMap);

                AddElementDependentDependsOnRelationship(map, pathMap);
            }
        }

        /// <summary>
        /// Attaches the map to its destination action's entry, marks whether that action is scoped,
        /// and links the two element nodes both ways. AddIfNotPresent keeps a path that is mapped
        /// more than once from adding a duplicate edge.
        /// </summary>
        private void AddElementDependentDependsOnRelationship(FlowDocumentItemMap map, ObjectPathMap opm)
        {
            var destinationActionDep = Dependencies.Get(opm.Destination.NonDefaultTopMetaName);
            
			destinationActionDep.IsScoped = Document.IsScopedAction(destinationActionDep.Name);

			destinationActionDep.Maps.Add(map);

			var sourceElement = ElementDependencies.Get(opm.Source);
            var destinationElement = ElementDependencies.Get(opm.Destination);

            destinationElement.DependsOn.AddIfNotPresent(opm.Source, sourceElement);
            sourceElement.Dependents.AddIfNotPresent(opm.Destination, destinationElement);
        }

        /// <summary>
        /// Records, per action, the paths it reads as a source, the paths it writes as a
        /// destination, and the source paths feeding its incoming maps. GetSourcePaths,
        /// GetDestinationPaths and the element queries read these tables back.
        /// </summary>
        private void AddSourceAndDestinationUsed(IObjectPathMap map)
        {
            if (map.Source != null)
            {
				var sourceActionDep = Dependencies.Get(map.Source.NonDefaultTopMetaName);

                sourceActionDep.PathsUsedAsSource.AddIfNotPresent(map.Source, map.Source);
            }

            if (map.Destination != null)
            {
				var destinationActionDep = Dependencies.Get(map.Destination.NonDefaultTopMetaName);
                destinationActionDep.PathsUsedAsDestination.AddIfNotPresent(map.Destination, map.Destination);

                if (map.Source != null)
					Dependencies.Get(map.Destination.NonDefaultTopMetaName).SourcePathsForIncomingMaps.AddIfNotPresent(map.Source, map.Source);
			}
        }

        /// <summary>
        /// Dependencies.Get also creates an entry for an action that has no maps or links. As a
        /// result, GetSequence visits every action and not just the connected ones.
        /// </summary>
        private void AddActions()
        {
            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                var item = DataflowChainItemBase.Create(action, DocumentContext, TraceWriter);

                item.HasOutboundLinks = Document.Links.Any(link => link.Start == action.Name);
                item.HasInboundLinks = Document.Links.Any(link => link.End == action.Name);
                item.Graph = this;

                // For a scoped action, the map found at its scope inbound path gives the
                // transformation scope, but only when that map is of the Scope kind.
                if (Document.IsScopedAction(item.Name))
                {
                    var mapForInbound = Document.Maps[item.Action.ScopeInboundPath];
                    if (mapForInbound is { MapLinkType: MapType.Scope })
                    {
                        item.TransformationScope = mapForInbound.Start;
                    }
                }

                var actionDep = Dependencies.Get(action.Name);
				item.Dependency = actionDep;

				ChainItems.Add(item);
            }
        }

        /// <summary>
        /// A link adds the same two-way action edge that a map adds: the link's end depends on its
        /// start.
        /// </summary>
        private void AddLinks()
        {
            foreach (FlowDocumentItemLink link in Document.Links)
            {
				var end = Dependencies.Get(link.End);
                var start = Dependencies.Get(link.Start);

                end.DependsOn.Add(start);
                start.Dependents.Add(end);
            }
        }

        private void AddDependentDependsOnRelationship(IObjectPathMap map)
        {
			var dependent = Dependencies.Get(map.Destination.NonDefaultTopMetaName);
			var dependOn = Dependencies.Get(map.Source.NonDefaultTopMetaName);

			dependent.DependsOn.Add(dependOn);
			dependOn.Dependents.Add(dependent);
		}

        /// <summary>
        /// Depth-first search along Dependents. The stack holds names on the current path, and
        /// cleared holds names already fully explored with no cycle found. The name returned is the
        /// top-level entry the search began from, which need not lie on the cycle itself. For
        /// example, with A→B→C→B and A visited first, the result is A.
        /// </summary>
        public string? GetCircularStart()
        {
			var stack = new Dictionary<string, string>();
            var cleared = new Dictionary<string, string>();
            
            foreach (var item in Dependencies.Values)
            {
                if (FoundCircular(item, stack, cleared))
                    return item.Name;
            }

            return null;
        }

        /// <summary>
        /// Reaching a name that is still on the stack means a back edge, so a cycle. A cleared name
        /// is skipped, which keeps the whole search linear. Because the method returns true as soon
        /// as it finds one, the caller stops at once and the stack is left as it was.
        /// </summary>
        bool FoundCircular(DataflowActionDependency actionDep, Dictionary<string, string> stack, Dictionary<string, string> cleared)
        {
            if (cleared.ContainsKey(actionDep.Name))
                return false;

            if (stack.ContainsKey(actionDep.Name))
                return true;

            stack.Add(actionDep.Name, actionDep.Name);

            foreach (var item in actionDep.Dependents.Values)
            {
                if (FoundCircular(item, stack, cleared))
                    return true;
            }

            cleared.Add(actionDep.Name, actionDep.Name);

            stack.Remove(actionDep.Name);

            return false;
        }

        /// <summary>
        /// Processes each action after all of its prerequisites. Indirect set links are added only
        /// after this pass, once every direct preceding and following list is filled.
        /// </summary>
        public ExecutionSequence GetSequence()
        {
            var sequnce = new ExecutionSequence();

            foreach (var item in Dependencies.Values)
            {
                AddSequence(item, sequnce);
            }

            AddIndirectSetDependencies();

            return sequnce;
        }

        /// <summary>
        /// For each set processor or singleton, finds the nearest non-scoped set processors
        /// upstream, looking through intermediate actions of other kinds. They are linked as
        /// preceding set processors unless already present by name. The reverse link goes into the
        /// upstream item's scoped or set following list, depending on whether the current item is
        /// scoped.
        /// </summary>
        private void AddIndirectSetDependencies()
        {
            foreach (DataflowChainItemBase item in ChainItems)
            {
                if (!item.Action.IsSetProcessor && !item.Action.IsSingleton)
                    continue;

                var dependsOnSetItems = GetDependsOnSetItems(item.Name);

                foreach (string actionName in dependsOnSetItems.Keys)
                {
                    if (item.PrecedingSetProcessors.Contains(actionName))
                        continue;

                    var preceding = ChainItems[actionName];
                    item.PrecedingSetProcessors.Add(preceding);

                    if (Document.IsScopedAction(item.Name))
                    {
                        preceding.FollowingScopedProcessors.TryAdd(item);
                    }
                    else
                    {
                        preceding.FollowingSetProcessors.TryAdd(item);
                    }
                }
            }
        }

        /// <summary>
        /// Post-order traversal over DependsOn. SeenBefore is marked before recursing, so shared
        /// prerequisites are visited once and a cycle ends instead of recursing forever. AddItem
        /// runs only after all prerequisites have been handled.
        /// </summary>
        void AddSequence(DataflowActionDependency dependency, ExecutionSequence sequence)
        {
            if (sequence.SeenBefore.ContainsKey(dependency.Name))
                return;

            sequence.SeenBefore.Add(dependency.Name, dependency);

            foreach (var item in dependency.DependsOn.Values)
            {
                AddSequence(item, sequence);
            }
            
            AddItem(dependency, sequence);
        }

        /// <summary>
        /// An item becomes a top item when it has no set items upstream and is not a single
        /// processor. Then each direct dependent is wired in both directions. The preceding list
        /// chosen depends on this item's kind, and the following list chosen depends on the
        /// dependent's kind.
        /// </summary>
        void AddItem(DataflowActionDependency dependency, ExecutionSequence sequence)
        {
            var graphItem = ChainItems[dependency.Name];

			if (dependency.DependsOnSetItems.Length == 0 && !graphItem.Action.IsSingleProcessor && !sequence.TopItems.Contains(graphItem))
                sequence.TopItems.Add(graphItem);

			var dependentChainItems = dependency.Dependents.Values.Select(dependent => ChainItems[dependent.Name]).ToList();

            foreach (var dependent in dependentChainItems)
            {
                // Context parameters and singletons that are neither set processors nor workflow
                // tasks are never recorded as preceding items. Every other kind goes to the
                // scoped, set, workflow or single list.
                if (graphItem.Action.IsSetProcessor)
				{
					if (Document.IsScopedAction(graphItem.Name))
						dependent.PrecedingScopedProcessors.Add(graphItem);
					else
						dependent.PrecedingSetProcessors.Add(graphItem);
				}
                else if (graphItem.Action.IsWorkflowTask)
                    dependent.PrecedingWorkflowTasks.Add(graphItem);
                else if (!graphItem.Action.IsContextParameterOrSingleton)
                    dependent.PrecedingSingleProcessors.Add(graphItem);

                // A workflow task goes to the workflow list only when the context is a workflow;
                // otherwise it is treated as a single processor.
                if (dependent.IsSetProcessor)
                {
					if (Document.IsScopedAction(dependent.Name))
					{
						graphItem.FollowingScopedProcessors.Add(dependent);
					}
					else
					{
						graphItem.FollowingSetProcessors.Add(dependent);
					}
				}
				else if (dependent.Action.IsWorkflowTask && DocumentContext.IsWorkflow)
                    graphItem.FollowingWorkflowTasks.Add(dependent);
                else
                    graphItem.FollowingSingleProcessors.Add(dependent);
            }
        }

        public IEnumerable<ObjectPath> GetSourcePaths(string actionName)
        {
            var actionDep = Dependencies.Get(actionName);
            
            return actionDep.PathsUsedAsSource.Keys;
        }

        public IEnumerable<ObjectPath> GetDestinationPaths(string actionName)
        {
            var actionDep = Dependencies.Get(actionName);

            return actionDep.PathsUsedAsDestination.Keys;
        }

        /// <summary>
        /// Collects upstream actions, direct ones or all of them when getDeep is set, and then adds
        /// every context parameter or singleton in the document whether or not it is connected.
        /// </summary>
        public IEnumerable<FlowDocumentItemAction> GetDependsOnActions(string actionName, bool getDeep = false)
        {
            var actions = new Dictionary<string, FlowDocumentItemAction>();
            GetDependsOnActions(actionName, actions, getDeep);

            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                if (action.IsContextParameterOrSingleton && !actions.ContainsKey(action.Name))
                    actions.Add(action.Name, action);
            }

            return actions.Values;
        }

		public IEnumerable<FlowDocumentItemAction> GetDependsOnActionsWithoutSingleton(string actionName, bool getDeep = false)
		{
			var actions = new Dictionary<string, FlowDocumentItemAction>();
			GetDependsOnActions(actionName, actions, getDeep);

			return actions.Values;
		}

		/// <summary>
		/// The Where filter is lazy, so any action added by a deeper recursion is skipped when the
		/// outer loop reaches it. Each action is therefore added once.
		/// </summary>
		void GetDependsOnActions(string actionName, Dictionary<string, FlowDocumentItemAction> actions, bool getDeep)
        {
			var actionDep = Dependencies.Get(actionName);
            
            foreach (var myDependency in actionDep.DependsOn.Values.Where(myDependency => !actions.ContainsKey(myDependency.Action.Name)))
            {
                actions.Add(myDependency.Action.Name, myDependency.Action);

                if (getDeep)
					GetDependsOnActions(myDependency.Name, actions, true);
            }
        }

        /// <summary>
        /// Uses the parameterless hash, which has no document, as a plain name-to-dependency set.
        /// </summary>
        DependencyGraphHash GetDependsOnSetItems(string actionName)
        {
            var list = new DependencyGraphHash();

            GetDependsOnSetItems(actionName, list);

            return list;
        }

        public FlowDocumentItemAction[] GetDependsOnSetActions(string actionName)
        {
            var actions = new Dictionary<string, FlowDocumentItemAction>();

            var setDependencies = GetDependsOnSetItems(actionName).Values;

            foreach (var setDependency in setDependencies.Where(dependency => !actions.ContainsKey(dependency.Name)))
                actions.Add(setDependency.Name, setDependency.Action);

            return new List<FlowDocumentItemAction>(actions.Values).ToArray();
        }

        /// <summary>
        /// Walks upstream and stops at each non-scoped set processor, which is collected. Any other
        /// kind, including scoped set processors, is looked through to its own prerequisites. For
        /// example, with S→P→X, where S is a set processor and P a single processor, asking for X
        /// yields S.
        /// </summary>
        void GetDependsOnSetItems(string actionName, DependencyGraphHash list)
        {
            var actionDep = Dependencies.Get(actionName);

            foreach (var myDependency in actionDep.DependsOn.Values.Where(dependsOn => !list.ContainsKey(dependsOn.Name)))
            {
                if (myDependency.Action.IsSetProcessor && !Document.IsScopedAction(myDependency.Action.Name))
				{
                    list.Add(myDependency.Name, myDependency);
				}
				else
				{
                    GetDependsOnSetItems(myDependency.Action.Name, list);
                }
			}
        }

        public IEnumerable<FlowDocumentItemAction> GetDependentActions(string actionName, bool getDeep = false)
        {
            var list = new List<FlowDocumentItemAction>();
            return GetDependentActions(actionName, list, getDeep);
        }

        /// <summary>
        /// Appends each visited dependent without checking for duplicates, so with getDeep an
        /// action reachable by two routes appears once for each route.
        /// </summary>
        IEnumerable<FlowDocumentItemAction> GetDependentActions(string actionName, List<FlowDocumentItemAction> actions, bool getDeep)
        {
            var actionDep = Dependencies.Get(actionName);

            foreach (var dependent in actionDep.Dependents.Values)
            {
                actions.Add(dependent.Action);
                
                if (getDeep)
					GetDependentActions(dependent.Name, actions, true);
            }

            return actions;
        }

        public IEnumerable<ObjectPath> GetDependsOnSetElements(ObjectPath elementPath)
        {
			return GetDependsOnElements(elementPath, true);
        }

        /// <summary>
        /// For a set processor, or when setOnly is false, the walk starts from the element's own
        /// upstream edges. Otherwise it starts from every path the element's action writes as a
        /// destination.
        /// </summary>
        public IEnumerable<ObjectPath> GetDependsOnElements(ObjectPath elementPath, bool setOnly = false)
        {
            var action = Document.Actions[elementPath.NonDefaultTopMetaName];
            var paths = new ObjectPathDictionary<ObjectPath>();

			if (!setOnly || action.IsSetProcessor)
			{
				var element = ElementDependencies.Get(elementPath);
				
				AddDependsOnElements(element, paths, setOnly);
			}
			else
			{
				AddDependsOnElements(action, paths, true);
			}

			return paths.Values;
		}

        /// <summary>
        /// Results for each upstream element are cached on that node, kept separately for set-only
        /// and full mode. A null cache means not yet computed. Computed sets are merged into paths
        /// with AddIfNotPresent.
        /// </summary>
        private void AddDependsOnElements(DataflowElementDependency elementDependency, ObjectPathDictionary<ObjectPath> paths, bool setOnly)
		{
			foreach (var dependsOn in elementDependency.DependsOn.Values)
            {
                if (dependsOn.GetDependsOnElements(setOnly) != null)
				{
					paths.AddIfNotPresent(dependsOn.GetDependsOnElements(setOnly));
					continue;
				}

                var pathHash = new ObjectPathDictionary<ObjectPath>();
				
				AddDependsOnElement(dependsOn, pathHash, setOnly);

				dependsOn.SetDependsOnElements(pathHash, setOnly);
				
				paths.AddIfNotPresent(pathHash);
            }
		}

        /// <summary>
        /// The walk stops at an upstream element whose action is a set processor or workflow task,
        /// or at any element when setOnly is false. Otherwise it continues through all destination
        /// paths of that action. Context parameters and singletons add nothing in set-only mode.
        /// </summary>
        void AddDependsOnElement(DataflowElementDependency dependsOn, ObjectPathDictionary<ObjectPath> paths, bool setOnly)
        {
			var action = Document.Actions[dependsOn.Path.NonDefaultTopMetaName];
			
			if (!setOnly || action.IsSetProcessor || action.IsWorkflowTask)
			{
				paths.AddIfNotPresent(dependsOn.Path, dependsOn.Path);
				return;
			}

			if (!action.IsContextParameterOrSingleton)
				AddDependsOnElements(action, paths, true);
		}

        /// <summary>
        /// Uses the indexer rather than Get, so the action must already have a dependency entry.
        /// </summary>
        private void AddDependsOnElements(FlowDocumentItemAction action, ObjectPathDictionary<ObjectPath> paths, bool setOnly)
        {
            var actionDep = Dependencies[action.Name];

            foreach(var destinationDep in actionDep.PathsUsedAsDestination.Values.Select(path => ElementDependencies.Get(path)))
            {
                AddDependsOnElements(destinationDep, paths, setOnly);
            }
        }

        public FlowDocumentMapList GetMaps(string actionName)
        {
            return Dependencies.Get(actionName).Maps;
        }

        /// <summary>
        /// Same walk as GetDependsOnActionsWithoutSingleton; no unconnected context parameters or
        /// singletons are added.
        /// </summary>
        public IEnumerable<FlowDocumentItemAction> GetDependsOnActionsWithMappedSingelton(string actionName, bool getDeep = false)
        {
            var actions = new Dictionary<string, FlowDocumentItemAction>();
            GetDependsOnActions(actionName, actions, getDeep);

            return actions.Values;
        }

        /// <summary>
        /// Returns the last node name of the first upstream path whose second node name equals
        /// actionTill, or an empty string when the path is unknown or nothing matches.
        /// </summary>
        public string GetMappedTo(string path, string actionTill)
        {
            if (ElementDependencies.TryGetValue(new ObjectPath(path), out var foundDependency))
            {
                return BackTrackElementPath(foundDependency, actionTill);
            }

            return string.Empty;
        }

        /// <summary>
        /// Follows only the first upstream edge at each step. For example, with Document.B.x
        /// depending on Document.A.y and actionTill A, the result is y. An upstream path with fewer
        /// than two node names ends the search with an empty result.
        /// </summary>
        string BackTrackElementPath(DataflowElementDependency depdendency, string actionTill)
        {
            if (depdendency.DependsOn.Count == 0)
            {
                return TryDiveDeep(depdendency, actionTill);
            }

            var pair = depdendency.DependsOn.FirstOrDefault();

            if (pair.Key.NodeNames.Count() < 2)
                return string.Empty;

            var actionName = pair.Key.NodeNames.GetAt(1);

            if (actionName == actionTill)
                return pair.Key.NodeNames.Last();

            return BackTrackElementPath(pair.Value, actionTill);
        }

        /// <summary>
        /// With no upstream edge, looks for incoming maps to the same action whose end has the same
        /// last node name. Each map end is prefixed with "Document." and traced again through
        /// GetMappedTo, and the first non-blank result is returned.
        /// </summary>
        string TryDiveDeep(DataflowElementDependency depdendency, string actionTill)
        {
            if (depdendency.Path == null) return string.Empty;
            var actionName = depdendency.Path.NodeNames.GetAt(1);
            var elementName = depdendency.Path.NodeNames.Last();

            var mappedNames = Document.Maps.GetAllIncomingForAction(actionName, true)
                .Where(map =>
                {
                    var path = new ObjectPath(map.End);
                    var last = path.NodeNames.Last();
                    return last == elementName;
                })
                .Select(x => x.End);

            var finalPath = string.Empty;

            foreach (var mappedName in mappedNames)
            {
                var elementPath = "Document." + mappedName;
                var mappedPath = GetMappedTo(elementPath, actionTill);

                if (!string.IsNullOrWhiteSpace(mappedPath))
                    return mappedPath;

            }

            return finalPath;
        }

        /// <summary>
        /// Gathers both the direct dependents and the direct prerequisites of an action. Names
        /// listed in exemptedActions are skipped, and so is any name already gathered. The field is
        /// read directly, so the table must already have been built.
        /// </summary>
        public IEnumerable<FlowDocumentItemAction> GetDirectDepdents(string actionName, List<string> exemptedActions)
        {
            var actions = new List<FlowDocumentItemAction>();
            var dependency = _Dependencies[actionName];
            var directDepdendes = dependency.Dependents;
            var allChildren = dependency.DependsOn;
            void AddIfNotExempted(KeyValuePair<string, DataflowActionDependency> item)
            {
                if (exemptedActions.Any(x => x == item.Key) || actions.Any(x => x.Name == item.Key)) return;
                var action = item.Value.Action;
                actions.Add(action);
            }

            directDepdendes.ForEach(AddIfNotExempted);
            allChildren.ForEach(AddIfNotExempted);
            return actions;
        }
    }

    /// <summary>
    /// State for one GetSequence run: visited action names, and the chain items that start
    /// execution.
    /// </summary>
    class ExecutionSequence
    {
        internal Dictionary<string, DataflowActionDependency> SeenBefore = new();
        public List<DataflowChainItemBase> TopItems = new();
    }

    /// <summary>
    /// Node of the element-level graph, linked both ways by object path.
    /// </summary>
    class DataflowElementDependency
	{
		public ObjectPath Path { get; set; }
		public ElementDependencyHash DependsOn { get; } = new();
		public ElementDependencyHash Dependents { get; } = new();

        /// <summary>
        /// Cached results for GetDependsOnElements, one per mode, filled on first use.
        /// </summary>
        ObjectPathDictionary<ObjectPath> DependsOnElements;
        ObjectPathDictionary<ObjectPath> DependsOnSetElements;


		public ObjectPathDictionary<ObjectPath> GetDependsOnElements(bool setOnly)
		{
            if (!setOnly)
                return DependsOnElements;

            return DependsOnSetElements;
		}

        public void SetDependsOnElements(ObjectPathDictionary<ObjectPath> paths, bool setOnly)
        {
            if (setOnly)
            {
                DependsOnSetElements = paths;
            }
            else
            {
                DependsOnElements = paths;
            }
        }


        public override string ToString() => Path.ToString();
	}

    /// <summary>
    /// Get-or-create by path, so looking up an unknown path adds an empty node.
    /// </summary>
    class ElementDependencyHash : ObjectPathDictionary<DataflowElementDependency>
    {
        public void Add(DataflowElementDependency dependency)
        {
            Add(dependency.Path, dependency);
        }

        public DataflowElementDependency Get(ObjectPath path)
        {
            if (this.TryGetValue(path, out var myDependency))
                return myDependency;

            myDependency = new DataflowElementDependency { Path = path };
            Add(path, myDependency);
            return myDependency;
        }
    }


    /// <summary>
    /// Get creates a missing entry from the document's action of that name; without a document, a
    /// missing name gives null. Add(graph) ignores an action that is already present.
    /// </summary>
    class DependencyGraphHash : Dictionary<string, DataflowActionDependency>
    {
        private readonly FlowDocument Document;
		
		public DependencyGraphHash() { }

        public DependencyGraphHash(FlowDocument document)
        {
            Document = document;
        }

		public DataflowActionDependency Get(string name)
        {
            if (TryGetValue(name, out var dependency))
                return dependency;

			if (Document is null)
				return null;

			dependency = new DataflowActionDependency { Action = Document.Actions[name] };
            Add(name, dependency);

            return dependency;
        }

        public void Add(DataflowActionDependency graph)
        {
            if (!ContainsKey(graph.Action.Name))
            {
                Add(graph.Action.Name, graph);
            }
        }
    }

    /// <summary>
    /// One source-to-destination pair of object paths taken from a map.
    /// </summary>
    [DebuggerDisplay("{Source} -> {Destination}")]
    class ObjectPathMap : IObjectPathMap
    {
        public ObjectPathMap()
        {
        }

        public ObjectPathMap(ObjectPath source, ObjectPath destination)
        {
            Destination = destination;
            Source = source;
        }

        public ObjectPathMap(string source, string destination)
        {
            Destination = new ObjectPath(destination);
            Source = new ObjectPath(source);
        }

		/// <summary>
		/// The source path is checked against the source object and the destination path against
		/// the destination object, each using that object's own name.
		/// </summary>
		public void Validate(IMetaObject source, IMetaObject destination)
        {
            Source.Validate(source, source.Name, true);
            Destination.Validate(destination, destination.Name, true);
        }

        public override string ToString()
        {
            return $"{Source}->{Destination}";
        }

        public ObjectPath Destination { get; set; }
        public ObjectPath Source { get; set; }
    }
}
