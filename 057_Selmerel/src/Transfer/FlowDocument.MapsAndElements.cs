/*
 * Implements the editing operations of a flow document: removing, renaming and re-annotating
 * actions, changing action flags, turning actions into shared actions, and creating, checking and
 * removing maps and layout elements. Most public operations follow the same pattern. They copy the
 * stored action, change the copy, hand it to Update inside a FlowDocumentTransaction, and then
 * publish the change through NotifyObservers or ApplyChanges. Map creation runs in stages:
 * GetMapCreateAction classifies the requested map from its start and end ObjectPaths,
 * CreateMapAsync carries out the chosen kind (direct map, new element, new object, auto-map or
 * link map), and AddMap records and applies the result. Paths are resolved against
 * Interpreter.Context on the source side and InboundInterpreter.Context on the destination side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public abstract partial class FlowDocument : ObservedDocument, ISupportsToolbox, IProvidesLayout
    {
        /// <summary>
        /// Undo/redo entry point that sends a removal to the remover for the item's kind. Items
        /// that are not actions, maps or links are ignored.
        /// </summary>
        protected virtual void RemoveItem(FlowDocumentTransaction transaction, TransactionItem item)
        {
            switch (item.Value)
            {
                case FlowDocumentItemAction action:
                    // Actions are removed by name, so the document's current instance is removed
                    // along with its dependents.
                    RemoveAction(transaction, action.Name);
                    break;
                
                case FlowDocumentItemMap map:
                    RemoveMap(transaction, map);
                    break;
                
                case FlowDocumentItemLink link:
                    RemoveLink(transaction, link);
                    break;
            }
        }

        /// <summary>
        /// Checks whether a stored map still connects two live actions and resolvable paths. With
        /// isElement false, a valid pair of object paths is enough. Otherwise both ends must be
        /// elements, the source readable and the destination writeable.
        /// </summary>
        internal bool IsValid(FlowDocumentItemMap map, bool isElement = true)
        {
            if (string.IsNullOrWhiteSpace(map.Start) || string.IsNullOrWhiteSpace(map.End))
                return false;

            // Both top nodes must name existing actions, because the indexers below are used
            // without further checks.
            if (!Actions.Contains(map.TopStartNode) || !Actions.Contains(map.TopEndNode))
                return false;

            var start = Actions[map.TopStartNode];
            var end = Actions[map.TopEndNode];

            if (start.IsDetached || end.IsDetached)
                return false;

            var startMeta = start.OutboundMeta;
            var endMeta = end.InboundMeta;

            // A source with no outbound meta or a destination with no inbound meta has nothing to
            // map, so the map is invalid.
            if (startMeta == null || endMeta == null)
                return false;

            var startPath = new ObjectPath(map.Start);
            var endPath = new ObjectPath(map.End);
            var inboundInterpreter = InboundInterpreter;
            
            // Scope and user-anchor maps link objects, not fields, so each end must resolve and
            // must not be an element; isElement does not apply to them.
            if (map.MapLinkType == MapType.Scope || map.MapLinkType == MapType.UserAnchor)
            {
                return startPath.IsValid(Interpreter.Context) && !startPath.IsElement &&
                       endPath.IsValid(inboundInterpreter.Context) && !endPath.IsElement;
            }

            if (!startPath.IsValid(Interpreter.Context) || !endPath.IsValid(inboundInterpreter.Context))
                return false;

            // Callers that only need the object paths to resolve stop here and skip the element
            // read/write checks.
            if (!isElement)
                return true;

            return startPath.IsElement && startPath.MetaElement.IsReadable() && 
                   endPath.IsElement && endPath.MetaElement.IsWriteable();
        }

        /// <summary>
        /// Overridable hook; the base implementation does nothing.
        /// </summary>
        protected virtual void HandleRelatedItemUpdate(FlowDocumentItemAction action)
        {
        } 

        /// <summary>
        /// Overridable hook for extra data when a transaction item is added; the base does nothing.
        /// </summary>
        protected virtual void ProcessAddAdditionalData(TransactionItem item)
        {
        }

        /// <summary>
        /// Overridable hook for extra data when a transaction item is removed; the base does
        /// nothing.
        /// </summary>
        protected virtual void ProcessRemoveAdditionalData(TransactionItem item)
        {
        }
        
        /// <summary>
        /// Adds an action directly to the collection, outside any transaction.
        /// </summary>
        private void AddItem(FlowDocumentItemAction action)
        {
            // When the document does not allow subflow input changes, an incoming action cannot
            // keep its outside-input flag, so the flag is cleared before the action is stored.
            if (!IsSubflowInputChangeAllowed && action.IsOutsideInput)
            {
                action.IsOutsideInput = false;
            }
            
            Actions.Add(action);
        }

        private void RemoveItem(FlowDocumentItemAction action)
        {
            Actions.Remove(action.Name);
        }

        /// <summary>
        /// Stores bounds for one view. A null, blank or "Main" view name updates the action's own
        /// NodeBounds. Any non-null name also updates that view's copy if the view and the action
        /// entry in it exist, so "Main" can update both.
        /// </summary>
        private void ChangeBounds(NodeBoundsInfo bounds, FlowDocumentItemAction action, string viewName)
        {
            if (string.IsNullOrWhiteSpace(viewName) 
                || viewName == "Main")
            {
                action.NodeBounds = bounds;
            }

            if (viewName != null
                && Views.TryGet(viewName, out var view)
                && view.Actions.TryGet(action.Name, out var actionInfo))
            {
                actionInfo.BoundsInfo = bounds;
            }
        }

        /// <summary>
        /// Builds a new transaction that carries the given actions together with every map, link
        /// and relationship depending on them, all marked with the same action type.
        /// </summary>
        internal FlowDocumentTransaction GetWithDependencies(FlowDocumentTransaction transaction, 
            TransactionActionType actionType)
        {
            var newTransaction = new FlowDocumentTransaction() { Description = transaction.Description };
            var maps = new FlowDocumentMapList();
            var links = new FlowDocumentLinkList();
            var relationships = new FlowDocumentRelationshipList();

            foreach (var action in transaction.Items.Actions)
            {
                // Gathers into shared lists, so a map or link touching several of the actions is
                // collected through each of them into the same list.
                GetDependentLinksAndMaps(maps, links, relationships, action.Name);
            }
            
            // Dependents come before the actions themselves in the new transaction.
            newTransaction.Items.AddRange(maps, actionType); 
            newTransaction.Items.AddRange(links, actionType); 
            newTransaction.Items.AddRange(relationships, actionType); 
            newTransaction.Items.AddRange(transaction.Items.Actions, actionType);
            
            return newTransaction;
        }

        /// <summary>
        /// Renames an action as one observed transaction. Renaming to the same name publishes
        /// nothing.
        /// </summary>
        public virtual void ObjectRenamed(string newName, string oldName)
        {
            var description = string.Format(Strings.RenameP0ToP1, oldName, newName);
            var transaction = new FlowDocumentTransaction() { Description = description };

            if (newName == oldName) return;

            ObjectRenamed(newName, oldName, transaction);
            NotifyObservers(transaction);
        }

        /// <summary>
        /// The view name is not used here; derived documents can override this overload to take it
        /// into account.
        /// </summary>
        public virtual void ObjectRenamed(string newName, string oldName, string currentView)
        {
            ObjectRenamed(newName, oldName);
        }

        /// <summary>
        /// Renames the action and all references to it, recording each step in the caller's
        /// transaction without notifying observers. The order matters: the action and its data are
        /// renamed first, then the collection is re-keyed with Actions.ObjectRenamed, and only then
        /// are links, maps and shared-connection references moved to the new name.
        /// </summary>
        public void ObjectRenamed(string newName, string oldName, FlowDocumentTransaction transaction)
        {
            var action = Actions[oldName]; 

            try
            {
                action.Name = newName;
                // The item data keeps names of its own that must follow the action's name.
                action.ItemData.Rename(oldName, newName);

                if (action.InboundMeta != null)
                    action.InboundMeta.Name = newName;
                
                Actions.ObjectRenamed(oldName);

                transaction.Items.AddRename(newName, oldName);

                // Links return the items they updated, and these are recorded as updates. Maps add
                // their own changes to the transaction.
                transaction.Items.AddRange(Links.ObjectRenamed(oldName, newName), TransactionActionType.Update);
                Maps.ObjectRenamed(oldName, newName, transaction);
                
                SetReferencedActionName(newName, oldName);
                
                // Cached meta objects hold the old name and are rebuilt after the rename.
                ResetMetaObjects();
            }
            catch (CPException exception)
            {
                // Only the action's Name is restored; the failure is rethrown as a
                // TransferException that keeps the original exception.
                action.Name = oldName;
                throw new TransferException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Changes an action's comment in one observed transaction. An unchanged comment publishes
        /// nothing.
        /// </summary>
        public virtual void AnnotationChanged(string node, string newComment, string oldComment)
        {
            var description = string.Format(Strings.RenameP0ToP1, oldComment, newComment);
            var transaction = new FlowDocumentTransaction() { Description = description };

            if (newComment == oldComment) return;

            AnnotationChanged(node, newComment, oldComment, transaction);
            NotifyObservers(transaction);
        }

        /// <summary>
        /// Sets the comment and records both old and new values so the change can be undone. On
        /// CPException the old comment is restored and the error is wrapped.
        /// </summary>
        public void AnnotationChanged(string node, string newComment, string oldComment, FlowDocumentTransaction transaction)
        {
            var action = Actions[node];

            try
            {
                action.ItemData.Comment = newComment;
                
                transaction.Items.AddComment(action, newComment, oldComment);
            }
            catch (CPException exception)
            {
                action.ItemData.Comment = oldComment;
                throw new TransferException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Retargets every action whose item data points to a shared connection by the old action
        /// name. Actions that do not reference an action, or that have an empty reference, are
        /// skipped.
        /// </summary>
        protected void SetReferencedActionName(string newName, string oldName)
        {
            foreach (FlowDocumentItemAction itemAction in Actions)
            {
                if(itemAction.ItemData is not IContainsReferenceToAction containsReferenceToAction)
                    continue;

                if (string.IsNullOrEmpty(containsReferenceToAction.SharedConnectionName)) 
                    continue;

                if (containsReferenceToAction.SharedConnectionName != oldName)
                    continue;

                containsReferenceToAction.SharedConnectionName = newName;
            }
        }
        
        /// <summary>
        /// Sets the source role on a clone so the stored action stays unchanged until Update
        /// records the change.
        /// </summary>
        public void ChangeSourceRole(string actionName, FlowActionRole role)
        {
            var description = string.Format(Strings.ChangeObjectRoleForP0ToP1, actionName, role);
            var transaction = new FlowDocumentTransaction { Description = description };
            var action = Actions[actionName].Clone();

            action.SourceActionRole = role;
            
            Update(transaction, action);
            NotifyObservers(transaction);
        }

        /// <summary>
        /// The toggle applies only to time-series diagnostics data. For other data the unchanged
        /// clone is still passed to Update and observers are notified.
        /// </summary>
        public void ChangeTestDiagnosticType(string actionName, DiagnosticsType type)
        {
            var description = string.Format(Strings.ChangeTestDiagnosticTypeForP0ToP1, actionName, type);
            var transaction = new FlowDocumentTransaction { Description = description };
            var action = Actions[actionName].Clone();
            
            if (action.ItemData is DataflowItemDataTimeSeriesDiagnostics testDiagnostics)
            {
                testDiagnostics.ToggleDiagnosticsType(type);
            }
            
            Update(transaction, action);
            NotifyObservers(transaction);
        }

        /// <summary>
        /// Converts a clone to a local action and records it as an update.
        /// </summary>
        public void SetActionToLocal(string actionName)
        {
            var description = string.Format(Strings.SetActionP0ToLocal, actionName);
            var transaction = new FlowDocumentTransaction { Description = description };
            var actionBeforeChange = Actions[actionName];
            var action = actionBeforeChange.Clone();

            action.ChangeToLocal();
            Update(transaction, action);
            NotifyObservers(transaction);
        }

        /// <summary>
        /// Sets DoNotPushdown on a clone; the flag value also appears in the transaction
        /// description.
        /// </summary>
        public void SetPushdownExclusion(string actionName, bool shouldExclude)
        {
            var description = string.Format(Strings.ExcludeActionFromPushdownP0, actionName, shouldExclude);
            var transaction = new FlowDocumentTransaction { Description = description };
            var action = Actions[actionName].Clone();

            action.DoNotPushdown = shouldExclude;
            Update(transaction, action);
            NotifyObservers(transaction);
        }
        /// <summary>
        /// Writes the action to the shared-action file first, from the unchanged stored instance.
        /// Only afterwards is a clone marked as shared, pointed at that file and recorded. Any
        /// exception, including one from saving the file, is rethrown as a TransferException.
        /// </summary>
        public void SaveAsSharedAction(string actionName, string filePath)
        {
            try
            {
                var description = string.Format(Strings.SaveActionP0AsSharedAction, actionName);
                var transaction = new FlowDocumentTransaction { Description = description };
                var actionBeforeChange = Actions[actionName];

                SaveAsSharedAction(filePath, actionBeforeChange);

                var action = actionBeforeChange.Clone();

                action.SharedItemPath.SetPath(filePath, true);
                action.ItemData.IsShared = true;

                Update(transaction, action);
                NotifyObservers(transaction);
            }
            catch (Exception exception)
            {
                throw new TransferException(exception.Message, exception);
            }
        }
        
        /// <summary>
        /// Marks several actions as shared in a single transaction and publishes once. actions[i]
        /// pairs with filePaths[i], so filePaths needs at least as many entries as actions. The
        /// call does nothing when the document does not allow shared actions.
        /// </summary>
        public void ChangeToSharedAction(FlowDocumentItemAction[] actions, string[] filePaths)
        {
            if (!AllowsSharedActions)
            {
                return;
            }

            var transaction = new FlowDocumentTransaction
                {Description = Strings.AddActionsAsSharedActionToProject};

            for (var i = 0; i < actions.Length; i++)
            {
                var action = actions[i];
                var filePath = filePaths[i];
                // The passed action is cloned, so the caller's instance is never modified.
                var newAction = action.Clone();

                newAction.SharedItemPath.SetPath(filePath, true);
                newAction.ItemData.IsShared = true;

                Update(transaction, newAction);
            }

            NotifyObservers(transaction);
        }

        /// <summary>
        /// Writes one action to a shared-action file. The new SharedAction container holds only
        /// that action.
        /// </summary>
        public static void SaveAsSharedAction(string filePath, FlowDocumentItemAction action)
        {
            var sharedAction = new SharedAction();
            sharedAction.Actions.Add(action);
            sharedAction.Save(filePath, null);
        }

        /// <summary>
        /// Removes an action and its dependents as one observed transaction.
        /// </summary>
        internal void RemoveAction(string actionName)
        {
            var description = string.Format(Strings.RemoveP0, actionName);
            var transaction = new FlowDocumentTransaction { Description = description };

            RemoveAction(transaction, actionName);
            NotifyObservers(transaction);
        }

        /// <summary>
        /// Performs the same removal and also clears _parameterInstance afterwards.
        /// </summary>
        internal void RemoteVariableAction(string actionName)
        {
            RemoveAction(actionName);
            _parameterInstance = null;
        }

        /// <summary>
        /// The action is removed from the collection before its dependents are updated or removed.
        /// The Remove item for the action is added last, after any dependent items recorded by
        /// UpdateOrRemoveDependents. Passing false leaves the dependents untouched.
        /// </summary>
        public void RemoveAction(FlowDocumentTransaction transaction, string actionName, 
            bool updateOrRemoveDependents = true)
        {
            var action = Actions[actionName];

            Actions.Remove(actionName);
            
            if (updateOrRemoveDependents)
            {
                UpdateOrRemoveDependents(transaction, action);
            }

            transaction.Items.Add(action, TransactionActionType.Remove);
        }

        /// <summary>
        /// Removes the given instance rather than looking it up by name. Its dependents are always
        /// updated or removed.
        /// </summary>
        public virtual void RemoveAction(FlowDocumentTransaction transaction, FlowDocumentItemAction beforeMerge)
        {
            Actions.Remove(beforeMerge);
            
            UpdateOrRemoveDependents(transaction, beforeMerge);

            transaction.Items.Add(beforeMerge, TransactionActionType.Remove);
        }

        /// <summary>
        /// Decides how a requested map is created. Example: an end path that ends in the
        /// new-element placeholder, from a source element, gives CreateNewElementAndAddMap when the
        /// destination can add elements. An element-to-element request gives AddElementMap only
        /// when the source is readable and the destination writeable. An object-to-object request
        /// is decided by MapLinkType. Any other combination, or an end that does not resolve,
        /// returns None. The match type is not used in this decision.
        /// </summary>
        internal MapCreateAction GetMapCreateAction(FlowDocumentItemMap map, AutoMapperMatchType autoMapperMatchType)
        {
            var start = new ObjectPath(map.Start);

            if (!start.IsValid(Interpreter.Context))
                return MapCreateAction.None;

            var end = new ObjectPath(map.End);

            // The placeholder check comes before the end path is validated, because the
            // placeholder names nothing yet in the inbound context.
            if (end.LastNode.Name == ParameterConstants.SurroundedNew &&
                CanCreateDestinationElement(map))
            {
                if (start.IsElement) return MapCreateAction.CreateNewElementAndAddMap;

                if (start.IsChild && CanCreateDestinationObject(map)) return MapCreateAction.CreateNewChildAndMap;

                if (start.IsReferenced && CanCreateDestinationObject(map)) return MapCreateAction.CreateNewReferencedAndMap;

                // The start is already known not to be an element here. A start that is neither
                // child nor referenced therefore falls through to copying the layout additively.
                if (!start.IsElement) return MapCreateAction.CopyLayoutAndAutoMapAdditive;
            }

            var inboundInterpreter = InboundInterpreter;
            if (!end.IsValid(inboundInterpreter.Context))
                return MapCreateAction.None;

            var startIsElement = start.IsElement;

            if (startIsElement)
            {
                if (end.IsElement)
                {
                    if (!start.MetaElement.IsReadable() || !end.MetaElement.IsWriteable()) return MapCreateAction.None;

                    return MapCreateAction.AddElementMap;
                }
            }

            else if(!end.IsElement)
            {
                // Both top actions are looked up by their non-default names, which the scope check
                // below needs.
                var endAction = Actions[end.NonDefaultTopMetaName];
                var startAction = Actions[start.NonDefaultTopMetaName];

                switch (map.MapLinkType)
                {
                    case MapType.Scope:
                        // A scope map is allowed only between two set processors whose destination
                        // supports scope and already expects this exact end path as its scope
                        // inbound path.
                        if (startAction.IsSetProcessor && endAction.IsSetProcessor &&
                            endAction.ItemData is ISupportsScope && endAction.ScopeInboundPath == map.End)
                        {
                            return MapCreateAction.AddScopeMap;
                        }
                        break;
                    
                    case MapType.UserAnchor:
                        if (start.IsElement || end.IsElement)
                        {
                            break;
                        }

                        return TryAddAnchor(map.TopEndNode);
                    default:
                        // A destination object that already has meta, or that cannot take new
                        // elements, is auto-mapped into as it is. An empty destination that can
                        // take elements first gets a copy of the source layout.
                        if (!end.Meta.IsEmpty() || !CanCreateDestinationElement(map)) return MapCreateAction.AutoMap;

                        return MapCreateAction.CopyLayoutAndAutoMap;
                }
            }

            return MapCreateAction.None;
        }

        /// <summary>
        /// Check if anchor for given meta node already exists.
        /// An anchor is a link that is not between elements.
        /// </summary>
        private MapCreateAction TryAddAnchor(string action)
        {
            // A blank destination name cannot match an existing anchor, so the anchor map is
            // allowed.
            if(string.IsNullOrWhiteSpace(action))
                return MapCreateAction.AddAnchorMap;

            // At most one user anchor per destination action: an existing one blocks a second.
            var anchorExists = Maps.FirstOrDefault(mp => mp.TopEndNode == action && mp.MapLinkType == MapType.UserAnchor);

            if (anchorExists != null)
                return MapCreateAction.None;

            return MapCreateAction.AddAnchorMap;
        }

        /// <summary>
        /// An action counts as scoped when it is not a single processor and its scope inbound path
        /// names a stored map of type Scope.
        /// </summary>
        public bool IsScopedAction(string actionName)
        {
            var item = Actions[actionName];
            return !item.IsSingleProcessor && !string.IsNullOrWhiteSpace(item.ScopeInboundPath)
                                           && Maps[item.ScopeInboundPath] != null
                                           && Maps[item.ScopeInboundPath].MapLinkType == MapType.Scope;
        }

        /// <summary>
        /// True when the destination action's data can add an element under the container path,
        /// with the placeholder node and default nodes left out.
        /// </summary>
        private bool CanCreateDestinationElement(FlowDocumentItemMap map)
        {
            var action = GetEndAction(map);
            var objectPath = GetEndContainer(map);

            return action.ItemData is ICanAddElement itemData && itemData.CanAddElement(objectPath.ToStringWithoutDefault());
        }

        /// <summary>
        /// True when any map already connects the same source and destination actions, whatever
        /// their paths.
        /// </summary>
        private bool HasMapsFromSourceAlready(FlowDocumentItemMap map)
        {
            var sourceAction = Actions[map.TopStartNode];
            var destAction = Actions[map.TopEndNode];
            
            return Maps.Any(m =>m.TopStartNode == sourceAction.Name && m.TopEndNode == destAction.Name);
        }
        
        /// <summary>
        /// Returns the map's end path without a trailing new-element placeholder, validated against
        /// the inbound context. A path whose last node is the placeholder loses that node and names
        /// the container the new element would go into.
        /// </summary>
        private ObjectPath GetEndContainer(FlowDocumentItemMap map)
        {
            var end = new ObjectPath(map.End);

            if (end.LastNode.Name == ParameterConstants.SurroundedNew)
                end.Nodes.RemoveAt(end.Count - 1);

            end.Validate(InboundInterpreter.Context);

            return end;
        }

        /// <summary>
        /// The destination action is found from the container path, so placeholder end paths
        /// resolve to their real action.
        /// </summary>
        private FlowDocumentItemAction GetEndAction(FlowDocumentItemMap map)
        {
            var objectPath = GetEndContainer(map);
            return Actions[objectPath.NonDefaultTopMetaName];
        }

        /// <summary>
        /// Resolves a source path against MapStartMeta and returns the element it names.
        /// </summary>
        public IMetaElement GetSourceElement(string objectPath)
        {
            var path = new ObjectPath(objectPath);

            path.Validate(MapStartMeta);
            return path.MetaElement;
        }

        public IMetaElement GetDestinationElement(string objectPath)
        {
            var path = new ObjectPath(objectPath);

            // Destination paths are validated against MapEndMeta and its name as the root, with
            // the extra flag set, unlike source paths.
            path.Validate(MapEndMeta, MapEndMeta.Name, true);
            return path.MetaElement;
        }

        /// <summary>
        /// The container path is passed in its full form, including default nodes, unlike the
        /// element check above.
        /// </summary>
        private bool CanCreateDestinationObject(FlowDocumentItemMap map)
        {
            var action = Actions[map.TopEndNode];

            return action.ItemData is ICanAddMember itemData &&
                   itemData.CanAddObject(GetEndContainer(map).ToString());
        }

        /// <summary>
        /// Creates the requested map and applies it as one transaction. Nothing happens when the
        /// classification is None or the start path does not resolve. The returned maps are
        /// recorded as Add items. Items that CreateMapAsync wrote directly into the transaction
        /// count too, so the transaction is applied when either produced anything.
        /// </summary>
        public async Task AddMap(FlowDocumentItemMap map, CancellationTokenSource cancellationToken = null,
            AutoMapperMatchType autoMapperMatchType = AutoMapperMatchType.FuzzyMatch)
        {
            var mapAction = GetMapCreateAction(map, autoMapperMatchType);

            if (mapAction == MapCreateAction.None) return;

            var start = new ObjectPath(map.Start);
            var end = GetEndContainer(map);

            if (!start.IsValid(Interpreter.Context))
                return;

            var transaction = new FlowDocumentTransaction();

            CreateMapOptions createMapOptions = new CreateMapOptions()
            {
                Map = map,
                AutoMapperMatchType = autoMapperMatchType,
                MapAction = mapAction,
                Start = start,
                End = end,
                Transaction = transaction
            };
            
            var result = await CreateMapAsync(createMapOptions, cancellationToken);

            transaction.Items.AddRange(result, TransactionActionType.Add);

            if (transaction.Items.Count > 0)
            {
                // This replaces any description set inside CreateMapAsync.
                transaction.Description = string.Format(Strings.AddMapP0P1, map.Start, map.End);
                ApplyChanges(transaction);
            }
        }

        /// <summary>
        /// Carries out the chosen map action. It returns the maps the caller must still add. It
        /// also writes directly into the transaction the layout, action and link changes, and any
        /// removals or maps it records itself.
        /// </summary>
        private async Task<List<FlowDocumentItemMap>> CreateMapAsync(CreateMapOptions createMapOptions, CancellationTokenSource cancellationToken = null)
        {
            var maps = new List<FlowDocumentItemMap>();
            var map = createMapOptions.Map;
            var mapAction = createMapOptions.MapAction;
            var start = createMapOptions.Start;
            var end = createMapOptions.End;
            var transaction = createMapOptions.Transaction;
            var autoMapperMatchType = createMapOptions.AutoMapperMatchType;

            switch (createMapOptions.MapAction)
            {
                case MapCreateAction.CreateNewElementAndAddMap:
                    MapToNewElement(map, transaction);
                    break;
                
                case MapCreateAction.AddElementMap:
                    // A destination element takes one inbound map, so an existing map to the same
                    // end is removed from the collection right away and recorded as removed before
                    // the new map is returned.
                    var mapToOverwrite = Maps[map.End];

                    if (mapToOverwrite != null)
                    {
                        Maps.Remove(mapToOverwrite);
                        
                        transaction.Items.Add(mapToOverwrite, TransactionActionType.Remove);
                    }
                    maps.Add(map);
                    break;
                
                case MapCreateAction.CopyLayoutAndAutoMap:
                case MapCreateAction.CopyLayoutAndAutoMapAdditive:
                    // The layout is cleared first only for CopyLayoutAndAutoMap. The additive
                    // variant keeps the existing layout and adds to it.
                    AutoCreateLayout(start, transaction, end, true, 
                        createMapOptions.MapAction == MapCreateAction.CopyLayoutAndAutoMap);
                    maps = await AutoMapAsync(start, end, cancellationToken);
                    break;
                
                case MapCreateAction.CreateNewChildAndMap:
                case MapCreateAction.CreateNewReferencedAndMap:
                    // New child objects are added to the layout; new referenced objects are not.
                    var addToLayout = mapAction == MapCreateAction.CreateNewChildAndMap;
                    var destination = CreateObject(start, transaction, end, addToLayout);
                    // Auto-mapping targets the newly created object, not the original end path.
                    maps = await AutoMapAsync(start, destination, cancellationToken);
                    break;
                
                case MapCreateAction.AutoMap:
                    maps = await AutoMapAsync(start, end, cancellationToken, autoMapperMatchType);
                    break;
                
                case MapCreateAction.AddScopeMap:
                    AddLinkMap(map, transaction, MapType.Scope);
                    break;
                
                case MapCreateAction.AddAnchorMap:
                    AddLinkMap(map, transaction, MapType.UserAnchor);
                    break;
            }

            return maps;
        }

        /// <summary>
        /// Adds a destination element copied from the source element and maps the source to it. The
        /// parent path is the end path up to its last dot; for example "A.B.C" gives "A.B". If the
        /// action data returns no element, the method returns without recording anything.
        /// </summary>
        private void MapToNewElement(FlowDocumentItemMap map, FlowDocumentTransaction transaction)
        {
            var start = new ObjectPath(map.Start);
            start.Validate(Interpreter.Context);

            var parentPath = map.End.Substring(0, map.End.LastIndexOf('.'));

            var endAction = Actions[map.TopEndNode];
            // The destination action is copied, so the stored action changes only when Update
            // records the copy.
            var newAction = new FlowDocumentItemAction(endAction);

            var newElement = ((ICanAddElement)newAction.ItemData).AddElement(parentPath, start.MetaElement, null);

            // A new element that supports read/write is marked writeable so it can receive the
            // map.
            if (newElement is IMetaElementWithReadWrite newElementWithReadWrite)
                newElementWithReadWrite.CanWrite =  true;
            else if (newElement is null)
                return;
            
            Update(transaction, newAction);

            // The map's end path is built from the parent path plus the name the new element
            // actually received.
            var newNotation = new ObjectPath(parentPath);
            newNotation.Add(new ObjectPathNode(newElement.Name));

            var newMap = new FlowDocumentItemMap(start.ToStringWithoutDefault(), newNotation.ToString());
            transaction.Items.Add(newMap, TransactionActionType.Add);
            transaction.Description = string.Format(Strings.MapP0ToNewElementP1, map.Start, newMap.End);

            // The document's meta objects are rebuilt after the element is added.
            ResetMetaObjects();
        }

        /// <summary>
        /// Removes one element from a copy of its top action and applies the change as one
        /// transaction.
        /// </summary>
        public virtual void RemoveElement(string elementPath)
        {
            var path =new ObjectPath(elementPath);
            var action = Actions[path.TopMetaName];
            var transaction = new FlowDocumentTransaction
                {Description = string.Format(Strings.RemoveElementP0, elementPath)};

            var newAction = new FlowDocumentItemAction(action);

            RemoveElement(newAction, elementPath, transaction);

            ApplyChanges(transaction);
        }

        /// <summary>
        /// Removes many elements in one transaction. Elements of the same top action share one copy
        /// of that action, so their removals add up instead of each starting from the stored
        /// action.
        /// </summary>
        public virtual void RemoveElements(IEnumerable<string> elementPaths)
        {
            var transaction = new FlowDocumentTransaction
                {Description = string.Format(Strings.RemoveMultipleElements)};
            var objectDictionary = new Dictionary<string, FlowDocumentItemAction>();

            // Returns the cached copy for the path's top action, creating and caching a copy on
            // first use.
            FlowDocumentItemAction GetAction(string elementPath)
            {
                var objectPath = new ObjectPath(elementPath);
                FlowDocumentItemAction originalAction;

                if (!objectDictionary.TryGetValue(objectPath.TopMetaName, out var action))
                {
                    originalAction = Actions[objectPath.TopMetaName];
                    originalAction = new FlowDocumentItemAction(originalAction);
                    objectDictionary.Add(objectPath.TopMetaName, originalAction);
                }
                else
                {
                    originalAction = action;
                }

                return originalAction;
            }

            foreach (var elementPath in elementPaths)
            {
                var action = GetAction(elementPath);

                RemoveElement(action, elementPath, transaction);
            }

            ApplyChanges(transaction);
        }

        /// <summary>
        /// The element is removed only when the action data allows it. The action is passed to
        /// Update in either case.
        /// </summary>
        private void RemoveElement(FlowDocumentItemAction action, string elementPath, FlowDocumentTransaction transaction)
        {
            if (action.ItemData.CanAddRemoveElement(elementPath))
            {
                ((ICanAddElement)action.ItemData).RemoveElement(elementPath);
            }
            
            Update(transaction, action);
        }

        /// <summary>
        /// Renames a field of the action's layout. Maps that name the old field are left as they
        /// are.
        /// </summary>
        public virtual void RenameElement(string actionName, string newName, string oldName)
        {
            // Renaming to the same name changes nothing and records no transaction.
            if (newName == oldName) return;

            var transaction = new FlowDocumentTransaction {Description = string.Format(Strings.RenameP0ToP1, oldName, newName)};
            var newAction = new FlowDocumentItemAction(Actions[actionName]);

            newAction.GetLayout().Fields[oldName, true].Name = newName;

            Update(transaction, newAction);

            ApplyChanges(transaction);
        }

        /// <summary>
        /// Dataflows and workflows describe their actions and maps; other documents have no
        /// descriptor.
        /// </summary>
        public virtual IDocumentDescriptor GetDescriptor() => this switch
        {
            DataflowDocument dataflow => new Selmerel.DataTransfer.DataflowDescriptor(dataflow),
            Workflow.WorkflowDocumentBase workflow => new Selmerel.DataTransfer.WorkflowDescriptor(workflow),
            _ => null
        };

        /// <summary>
        /// Removes every element under the path from a copy of the top action, if the data allows
        /// it, and records the copy even when nothing was removed.
        /// </summary>
        public void RemoveAllElements(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            var action = Actions[path.TopMetaName];
            var transaction = new FlowDocumentTransaction {Description = string.Format(Strings.RemoveAllElementsInP0, objectPath)};

            var newAction = new FlowDocumentItemAction(action);

            if (newAction.ItemData.CanAddRemoveElement(objectPath))
            {
                ((ICanAddElement)newAction.ItemData).RemoveAllElements(objectPath);
            }
            
            Update(transaction, newAction);

            ApplyChanges(transaction);
        }

        /// <summary>
        /// Removes every map whose destination is the given path and records the removed maps so
        /// they can be restored.
        /// </summary>
        public void RemoveAllMaps(string objectPath)
        {
            var transaction = new FlowDocumentTransaction {Description = string.Format(Strings.RemoveAllInboundMapsForP0, objectPath)};
            var maps = Maps.RemoveAllForDestination(objectPath);
            
            transaction.Items.AddRange(maps, TransactionActionType.Remove);

            ApplyChanges(transaction);
        }

        /// <summary>
        /// The destination path is validated against the inbound context before the auto-mapper
        /// runs. The mapper's result is returned as a new list.
        /// </summary>
        private async Task<List<FlowDocumentItemMap>> AutoMapAsync(ObjectPath start, ObjectPath end,
            CancellationTokenSource cancellationToken = null, AutoMapperMatchType autoMapperMatchType = AutoMapperMatchType.FuzzyMatch)
        {
            end.Validate(InboundInterpreter.Context);

            var maps = new List<FlowDocumentItemMap>();
            var autoMapOptions = new AutoMapProperties
            {
                SourcePath = start,
                DestinationPath = end,
                MatchType = autoMapperMatchType
            };

            var result = await CancellableAutoMap(autoMapOptions, cancellationToken);

            maps.AddRange(result);
            return maps;
        }

        /// <summary>
        /// Copies the layout of the start path's meta object into the destination action, recorded
        /// as an update in the transaction.
        /// </summary>
        public void AutoCreateLayout(ObjectPath start, FlowDocumentTransaction transaction, ObjectPath end, 
            bool recursive = true, bool clearLayout = true)
        {
            var startMeta = start.Meta;
            
            AutoCreateLayout(startMeta, transaction, end, recursive, clearLayout);
        }

        private void AutoCreateLayout(IMetaObject startMeta, FlowDocumentTransaction transaction, ObjectPath end,
            bool recursive, bool clearLayout = true)
        {
            var newAction = AutoCreateLayout(startMeta, end, recursive, clearLayout);

            Update(transaction, newAction);
        }

        /// <summary>
        /// Works on a clone of the destination action found by the end path's non-default top name,
        /// and returns that clone without recording it.
        /// </summary>
        private FlowDocumentItemAction AutoCreateLayout(IMetaObject startMeta, ObjectPath end, 
            bool recursive, bool clearLayout)
        {
            var action = Actions[end.NonDefaultTopMetaName];
            var newAction = action.Clone();

            AutoCreateLayout(startMeta, newAction, end, recursive, clearLayout);

            return newAction;
        }

        /// <summary>
        /// Copies startMeta into endAction's layout at end. When clearLayout is set, the existing
        /// layout at that path is cleared first, through ClearLayout for data that can add members
        /// or RemoveAllElements otherwise. The elements are then added. If the data can add members
        /// and recursive is set, each child object is added as a recursive collection and each
        /// referenced object as a recursive single object.
        /// </summary>
        internal static void AutoCreateLayout(IMetaObject startMeta, FlowDocumentItemAction endAction, ObjectPath end, 
            bool recursive, bool clearLayout)
        {
            if (clearLayout)
            {
                if (endAction.ItemData is ICanAddMember memberItemData)
                    memberItemData.ClearLayout(end.ToStringWithoutDefault());
                else
                    ((ICanAddElement)endAction.ItemData).RemoveAllElements(end.ToStringWithoutDefault());
            }
            
            // The data is cast without a check, so this method requires destination data that can
            // add elements.
            var itemDataWhichCanAddElement = (ICanAddElement)endAction.ItemData;
            itemDataWhichCanAddElement.AddElements(startMeta, end);

            if (endAction.ItemData is not ICanAddMember itemData || !recursive) 
                return;

            foreach (IMetaObject child in startMeta.Children)
            {
                itemData.AddObject(end.ToStringWithoutDefault(), child,
                    new AddObjectOptions { IsCollection = true, IsRecursive = true });
            }

            foreach (IMetaObject referenced in startMeta.Referenced)
            {
                itemData.AddObject(end.ToStringWithoutDefault(), referenced,
                    new AddObjectOptions { IsCollection = false, IsRecursive = true });
            }

            // After nested objects are added, the inbound ports of the outbound meta are adjusted,
            // except for JSON builder data.
            if (endAction.ItemData is not DataflowItemDataJsonBuilder)
            {
                FixInboundPortsOfOutboundMeta(endAction);
            }
        }
    }
}
