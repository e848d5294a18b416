/*
 * Splices a new action into an existing chain of maps, removes actions while bridging their maps,
 * and checks and builds drops and joins. The insert routines resolve the action's inbound and
 * outbound paths through GetMappableObject and add the action. They then rewire the maps that
 * touched the insertion point so data flows through the new action, and shift neighbouring nodes
 * to open space. The removal routines read the maps around an action, remove it, and add bridging
 * maps from its former sources straight to its former destinations. Each change to Actions or Maps
 * is also recorded in a FlowDocumentTransaction, and the routines that create their own
 * transaction pass it to NotifyObservers once at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
#region Document

    public abstract partial class FlowDocument : ObservedDocument, ISupportsToolbox, IHasSharedResourcePaths
    {
        #region Map Paths/Objects Adjustment

        /// <summary>
        /// Reroutes around an insert-before point and records every step in the transaction. With
        /// no existing map, it adds a single map from outbound (its start may be null) to
        /// objectPath. With an existing map, that map is replaced by one from its old start to
        /// inbound, keeping its MapLinkType. When outbound is given, a second map runs from
        /// outbound to the old end; that map gets the default link type.
        /// </summary>
        private void AddInsertBeforeMaps(
            FlowDocumentTransaction transaction,
            ObjectPath inbound,
            ObjectPath outbound,
            ObjectPath objectPath,
            FlowDocumentItemMap existingMap)
        {
            if (existingMap == null)
            {
                FlowDocumentItemMap map = new FlowDocumentItemMap
                {
                    Start = outbound?.ToStringWithoutDefault(), End = objectPath.ToStringWithoutDefault()
                };

                transaction.Items.Add(map, TransactionActionType.Add);
                Maps.Add(map);
            }
            else
            {
                // The old map leaves Maps and is logged as a Remove so undo can restore it before
                // the two replacement maps are added.
                Maps.Remove(existingMap);
                transaction.Items.Add(existingMap, TransactionActionType.Remove);

                FlowDocumentItemMap newMap = new FlowDocumentItemMap
                {
                    Start = existingMap.Start,
                    End = inbound?.ToStringWithoutDefault(),
                    MapLinkType = existingMap.MapLinkType,
                };

                transaction.Items.Add(newMap, TransactionActionType.Add);
                Maps.Add(newMap);

                if (outbound != null)
                {
                    FlowDocumentItemMap outMap = new FlowDocumentItemMap
                    {
                        Start = outbound.ToStringWithoutDefault(),
                        End = existingMap.End
                    };

                    transaction.Items.Add(outMap, TransactionActionType.Add);
                    Maps.Add(outMap);
                }
            }
        }

        /// <summary>
        /// Inserts actionToInsert downstream of insertAfterPath. It returns silently, having
        /// changed nothing, when either side of the action has no mappable path. Otherwise it adds
        /// the action and either splices the existing outgoing maps through it or auto-maps by
        /// exact name when there are none. Finally it shifts the nodes to its right.
        /// </summary>
        private async Task InsertActionAfterObject(
            FlowDocumentItemAction actionToInsert,
            ObjectPath insertAfterPath,
            FlowDocumentTransaction transaction,
            bool checkCircularForMapping = false)
        {
            // The inbound meta is required here; the outbound side below is optional and leaves
            // outboundPath null when absent.
            var inboundPath = new ObjectPath(actionToInsert.InboundMeta);
            inboundPath = GetMappableObject(actionToInsert, inboundPath, MetaUsage.Inbound);
            if (inboundPath == null)
                return;

            ObjectPath outboundPath = null;
            if (actionToInsert.OutboundMeta != null)
            {
                outboundPath = new ObjectPath(actionToInsert.OutboundMeta);
                outboundPath = GetMappableObject(actionToInsert, outboundPath, MetaUsage.Outbound);
                if (outboundPath == null)
                    return;

                outboundPath.Validate(actionToInsert.OutboundMeta);
            }

            // The layout step below only runs when the resolved inbound meta has no elements yet,
            // so an action that already has a layout keeps it.
            inboundPath.Validate(actionToInsert.InboundMeta);

            // Create a layout for the action, if there are none yet.
            if (inboundPath.Meta.Elements.Count is 0)
                AutoCreateLayout(insertAfterPath.Meta, actionToInsert, inboundPath, true, true);

            // The item data is told about the change, with the document and the current safe-mode
            // flag, before the action joins Actions.
            actionToInsert.ItemData.ActionModified(new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(this, "FlowDocument:869"),
                Action = actionToInsert,
                IsSafeMode = SafeMode,
            });

            Actions.Add(actionToInsert);
            transaction.Items.Add(actionToInsert, TransactionActionType.Add);
            // Meta objects are reset after the action is added, and the inbound path is then
            // checked again against the refreshed inbound context.
            ResetMetaObjects();
            inboundPath.Validate(InboundInterpreter.Context);

            var inboundStr = insertAfterPath.ToStringWithoutDefault();
            // A null result from the lookup is treated as no maps, which selects the auto-map
            // branch.
            var mapArr = Maps.GetAllOutgoingStartingWith(inboundStr, true)?.ToArray() ??
                         Array.Empty<FlowDocumentItemMap>();

            // Splice example: with insertAfterPath "A.Out", new inbound "X.In" and outbound
            // "X.Out", the map "A.Out.Id → B.Id" is removed. ChangeStartPaths receives the old
            // prefix and "X.Out" to produce the rebased copies, and a copy "A.Out.Id → X.In.Id" is
            // added, so data now flows A to X to B.
            if (mapArr.Length > 0)
            {
                // Remove all outgoing maps that start from the inbound meta, and add new ones with the outbound meta as their start path
                Maps.Remove(mapArr);
                transaction.Items.AddRange(mapArr, TransactionActionType.Remove);

                FlowDocumentItemMap[] resultMaps = FlowDocumentMapList.ChangeStartPaths(
                    mapArr,
                    inboundStr,
                    outboundPath?.ToStringWithoutDefault()
                );

                transaction.Items.AddRange(resultMaps, TransactionActionType.Add);

                // Build new maps from the inbound destinations to the newly inserted action
                var newMaps = mapArr
                    .Select(outboundMap => new FlowDocumentItemMap(outboundMap)).ToArray();

                // The new end keeps whatever followed inboundStr in the old start. For a start of
                // "A.Out.Id" and inboundStr "A.Out", the suffix ".Id" is appended to the inbound
                // path.
                foreach (var newMap in newMaps)
                {
                    newMap.End = inboundPath.ToStringWithoutDefault() + newMap.Start.Substring(inboundStr.Length);
                    transaction.Items.Add(newMap, TransactionActionType.Add);
                    Maps.Add(newMap);
                }

                Maps.AddRange(resultMaps);
            }
            else
            {
                // No maps leave the insertion point, so fields are paired by exact name between
                // insertAfterPath and the new inbound path; CheckRecursion follows the caller's
                // flag.
                var autoMapSettings = new AutoMapProperties
                {
                    SourcePath = insertAfterPath,
                    DestinationPath = inboundPath,
                    ValidatePaths = true,
                    MatchType = AutoMapperMatchType.ExactName,
                    CheckRecursion = checkCircularForMapping
                };

                var maps = await CancellableAutoMap(autoMapSettings);
                Maps.AddRange(maps);
                transaction.Items.AddRange(maps, TransactionActionType.Add);
            }

            // The nodes to shift are chosen by X position after the action is in Actions; the
            // action's own strict comparison excludes itself.
            ScootNodesToRight(actionToInsert, transaction);
        }

        /// <summary>
        /// The neighbours are collected before anything moves. The inserted action then moves 100
        /// to the right and each action strictly to its right moves 250. Each neighbour's old
        /// bounds are cloned first so the transaction can restore them; the inserted action's own
        /// move is not logged as a bounds change.
        /// </summary>
        private void ScootNodesToRight(FlowDocumentItemAction actionToInsert, FlowDocumentTransaction transaction)
        {
            var actionsToRight = GetActionsRightOf(actionToInsert);

            actionToInsert.NodeBounds.NormalBounds.X += 100;

            foreach (var action in actionsToRight)
            {
                var oldLayout = action.NodeBounds.CloneWithXmlSerialization();

                action.NodeBounds.NormalBounds.X += 250;

                transaction.Items.AddBoundsChange(action, oldLayout);
            }
        }

        /// <summary>
        /// Mirror of ScootNodesToRight. The inserted action and every action strictly to its left,
        /// chosen before any move, each shift 250 to the left. Only the neighbours' old bounds are
        /// recorded.
        /// </summary>
        private void ScootNodesToLeft(FlowDocumentItemAction actionToInsert, FlowDocumentTransaction transaction)
        {
            var actionsToLeft = GetActionsLeftOf(actionToInsert);

            actionToInsert.NodeBounds.NormalBounds.X -= 250;

            foreach (var action in actionsToLeft)
            {
                var oldLayout = action.NodeBounds.CloneWithXmlSerialization();

                action.NodeBounds.NormalBounds.X -= 250;

                transaction.Items.AddBoundsChange(action, oldLayout);
            }
        }

        /// <summary>
        /// Compares only the X of NormalBounds. Actions with exactly the same X as actionToInsert,
        /// including itself, are in neither the left nor the right list.
        /// </summary>
        private List<FlowDocumentItemAction> GetActionsLeftOf(FlowDocumentItemAction actionToInsert)
        {
            List<FlowDocumentItemAction> actionsLeft = new();

            foreach (FlowDocumentItemAction action in Actions)
            {
                if (action.NodeBounds.NormalBounds.X < actionToInsert.NodeBounds.NormalBounds.X)
                    actionsLeft.Add(action);
            }

            return actionsLeft;
        }

        private List<FlowDocumentItemAction> GetActionsRightOf(FlowDocumentItemAction actionToInsert)
        {
            List<FlowDocumentItemAction> actionsRight = new();

            foreach (FlowDocumentItemAction action in Actions)
            {
                if (action.NodeBounds.NormalBounds.X > actionToInsert.NodeBounds.NormalBounds.X)
                    actionsRight.Add(action);
            }
            
            return  actionsRight;
        }

        /// <summary>
        /// Inserts actionToInsert upstream of insertBeforePath. Both inbound and outbound metas and
        /// the target's meta must be present, and both sides must resolve to mappable paths;
        /// otherwise it returns with nothing changed. Unlike the insert-after path, it always runs
        /// the layout step.
        /// </summary>
        public void InsertActionBeforeObject(
            FlowDocumentItemAction actionToInsert,
            ObjectPath insertBeforePath,
            FlowDocumentTransaction transaction)
        {
            if (actionToInsert.InboundMeta == null || actionToInsert.OutboundMeta == null ||
                insertBeforePath.Meta == null)
                return;

            var outboundPath = new ObjectPath(actionToInsert.OutboundMeta);
            outboundPath = GetMappableObject(actionToInsert, outboundPath, MetaUsage.Outbound);
            if (outboundPath == null)
                return;

            outboundPath.Validate(actionToInsert.OutboundMeta);

            var inboundPath = new ObjectPath(actionToInsert.InboundMeta);
            inboundPath = GetMappableObject(actionToInsert, inboundPath, MetaUsage.Inbound);
            if (inboundPath == null)
                return;

            inboundPath.Validate(actionToInsert.InboundMeta);

            // Create a layout for the action, if there are none yet.
            AutoCreateLayout(insertBeforePath.Meta, actionToInsert, inboundPath, true, true);

            actionToInsert.ItemData.ActionModified(new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(this, Strings.FlowDocument924),
                Action = actionToInsert,
                IsSafeMode = SafeMode
            });

            Actions.Add(actionToInsert);
            transaction.Items.Add(actionToInsert, TransactionActionType.Add);
            ResetMetaObjects();
            // After the meta reset, the outbound path is checked against the main interpreter
            // context, not the inbound one.
            outboundPath.Validate(Interpreter.Context);

            // Example: with insertBeforePath "B.In", inbound "X.In" and outbound "X.Out", the map
            // "A.Id → B.In.Id" is removed. ChangeEndPaths receives "B.In" and "X.In" to produce
            // copies ending at the new action, and a copy "X.Out.Id → B.In.Id" is added.
            var outboundStr = insertBeforePath.ToStringWithoutDefault();
            // Remove all incoming starting with this point
            var mapArr = Maps.GetAllIncomingForEndPathStartingWith(outboundStr).ToArray();
            Maps.Remove(mapArr);
            transaction.Items.AddRange(mapArr, TransactionActionType.Remove);

            FlowDocumentItemMap[] resultMaps = FlowDocumentMapList.ChangeEndPaths(
                mapArr,
                outboundStr,
                inboundPath?.ToStringWithoutDefault()
            );

            transaction.Items.AddRange(resultMaps, TransactionActionType.Add);

            // Build new maps from the newly inserted object to the ones that used to be connected to this one
            foreach (var map in mapArr.Select(inboundMap => new FlowDocumentItemMap(inboundMap)))
            {
                // The start is the outbound path plus whatever followed outboundStr in the old
                // end, so ".Id" in the example above.
                map.Start = outboundPath.ToStringWithoutDefault() + map.End.Substring(outboundStr.Length);
                transaction.Items.Add(map, TransactionActionType.Add);
                Maps.Add(map);
            }

            Maps.AddRange(resultMaps);

            // Making room on the left keeps the downstream nodes where they were.
            ScootNodesToLeft(actionToInsert, transaction);
        }

        #endregion

        #region Action Maps
        /// <summary>
        /// Finds the path on which the action actually uses the given direction. Actions whose
        /// template ignores input and output nodes take the path unchanged. Otherwise it tries the
        /// path itself, then each referenced meta as a child path, returning the first whose usage
        /// has the flag. It returns null when none match.
        /// </summary>
        private ObjectPath GetMappableObject(FlowDocumentItemAction action,
            ObjectPath path, MetaUsage usage)
        {
            if (action?.HasTemplate == true &&
                action.ActionTemplate?.IgnoreInputOutputNodes == true)
                return path;

            if (action.ItemData.GetMetaUsage(path.ToStringWithoutDefault())
                .HasFlag(usage))
                return path;

            foreach (IMetaObject metaObj in path.Meta.Referenced)
            {
                var refObjPath = new ObjectPath(path, metaObj.Name);
                if (action.ItemData.GetMetaUsage(refObjPath.ToStringWithoutDefault())
                    .HasFlag(usage))
                    return refObjPath;
            }

            return null;
        }

        #endregion

        #region Remove action and reroute maps (for post-processors and source parsers)

        /// <summary>
        /// Determines whether it is possible to remove an action and reroute the maps.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        /// <returns>
        ///   <c>true</c> if it is possible to remove an action and reroute the maps. <c>false</c> if not.
        /// </returns>
        public bool CanRemoveActionAndReroute(string actionName)
        {
            // Returns false for a null or empty name and for names not in Actions, so the indexer
            // below cannot miss.
            if (string.IsNullOrEmpty(actionName) || !Actions.Contains(actionName))
                return false;

            var action = Actions[actionName];
            if (action.InboundMeta == null || action.OutboundMeta == null)
                return false;

            // A single shared meta goes through the same-meta reroute, which bridges maps path by
            // path, so none of the element checks below apply.
            if (action.InboundMeta == action.OutboundMeta)
                return true;

            var outboundMeta = new ObjectPath(action.OutboundMeta);
            outboundMeta = GetMappableObject(action, outboundMeta, MetaUsage.Outbound);
            if (outboundMeta == null)
                return false;

            // A null inbound result is not checked here; the null-conditional in the return makes
            // it yield false.
            var inboundMeta = new ObjectPath(action.InboundMeta);
            inboundMeta = GetMappableObject(action, inboundMeta, MetaUsage.Inbound);

            // Both ObjectPaths must hold a single element and have neither references nor children.
            return inboundMeta?.Meta?.Elements.Count == 1
                   && outboundMeta.Meta?.Elements.Count == 1
                   && inboundMeta.Meta?.Referenced.Count == 0
                   && outboundMeta.Meta?.Referenced.Count == 0
                   && inboundMeta.Meta?.Children.Count == 0
                   && outboundMeta.Meta.Children.Count == 0;
        }

        /// <summary>
        /// Removes an action and reroutes the maps.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        public void RemoveActionAndRerouteMaps(string actionName)
        {
            // The name is used directly as an indexer key; the existence and shape checks live in
            // CanRemoveActionAndReroute.
            var action = Actions[actionName];

            // Begin the transaction for history.
            FlowDocumentTransaction transaction = new FlowDocumentTransaction
            {
                Description = string.Format(Strings.RemoveActionAndRerouteMapsP0, actionName)
            };

            // If the action is a node, add the maps before removal.
            if (action.InboundMeta == action.OutboundMeta)
                RemoveActionAndRerouteSameMeta(action, transaction);
            else
                RemoveActionAndRerouteDifferentMeta(action, transaction);

            // One transaction per call, so the removal and all new bridge maps undo as a single
            // step.
            NotifyObservers(transaction);
        }

        /// <summary>
        /// Removes an multiple action and reroutes the maps.
        /// </summary>
        /// <param name="actionNames">Name of the action.</param>
        public void RemoveActionAndRerouteMaps(IEnumerable<string> actionNames)
        {
            // Begin the transaction for history.
            FlowDocumentTransaction transaction = new FlowDocumentTransaction
            {
                Description = Strings.RemoveActionAndRerouteMaps
            };

            // If the action is a node, add the maps before removal.
            foreach (var action in actionNames.Select(name => Actions[name]))
            {
                // Names are looked up lazily as the loop runs, after earlier actions in the same
                // batch have been removed. All changes share one transaction and one notification.
                if (action.InboundMeta == action.OutboundMeta)
                    RemoveActionAndRerouteSameMeta(action, transaction);
                else
                    RemoveActionAndRerouteDifferentMeta(action, transaction);
            }

            NotifyObservers(transaction);

        }

        /// <summary>
        /// Bridges with a cross product. Every incoming map's start is paired with every outgoing
        /// map's end and keeps the incoming MapLinkType, so two incoming and three outgoing maps
        /// yield six new maps. Both sets are read before RemoveAction runs, and the new maps are
        /// added only after it.
        /// </summary>
        private void RemoveActionAndRerouteDifferentMeta(FlowDocumentItemAction action, FlowDocumentTransaction transaction)
        {
            var outgoingMaps = Maps.GetAllOutgoingForAction(action.Name).ToArray();

            List<FlowDocumentItemMap> newMaps = new();

            foreach (var inboundMap in Maps.GetAllIncomingForAction(action.Name))
            {
                newMaps.AddRange(outgoingMaps.Select(outboundMap =>
                    new FlowDocumentItemMap(inboundMap.Start, outboundMap.End, inboundMap.MapLinkType)));
            }

            RemoveAction(transaction, action.Name, true);

            // Add the new maps
            Maps.AddRange(newMaps);
            transaction.Items.AddRange(newMaps, TransactionActionType.Add);
        }

        /// <summary>
        /// For an action whose inbound and outbound meta are the same object, the maps are bridged
        /// path by path, not as a cross product.
        /// </summary>
        private void RemoveActionAndRerouteSameMeta(FlowDocumentItemAction action, FlowDocumentTransaction transaction)
        {
            // Reroute the maps first.
            if (action.InboundMeta == null || action.OutboundMeta == null)
                return;

            var inboundPath = new ObjectPath(action.InboundMeta).ToStringWithoutDefault();
            var outboundPath = new ObjectPath(action.OutboundMeta).ToStringWithoutDefault();

            // Get all of the maps that go into the action.
            var incomingMaps = GetAllIncomingMaps(inboundPath);

            // Get all the maps going out of the action, fix the paths,
            // find the associated incoming paths and make new maps,
            // add them to the transaction.
            List<FlowDocumentItemMap> newMaps = new();
            // Each outgoing map is joined to the incoming map whose End equals its Start. For
            // example, "S.Id → N.Id" and "N.Id → D.Id" become "S.Id → D.Id". An outgoing map with
            // no matching incoming map gets no bridge and disappears with the action.
            foreach (var map in Maps.GetAllOutgoingStartingWith(outboundPath))
            {
                // Find incoming maps for the end point.
                if (incomingMaps.TryGetValue(map.Start, out var incomingMap))
                {
                    // Bridge maps and add them to newMaps
                    var newMap = new FlowDocumentItemMap(incomingMap) { End = map.End };
                    // The bridge copies the incoming map, keeping its start and other properties,
                    // and takes only End from the outgoing map.
                    newMaps.Add(newMap);
                }
            }

            // The action is removed only after the bridges are computed, because they are built
            // from its maps.
            RemoveAction(transaction, action.Name, true);

            // Add the new maps
            Maps.AddRange(newMaps);
            transaction.Items.AddRange(newMaps, TransactionActionType.Add);
        }

        /// <summary>
        /// Merges ordinary incoming maps with user-anchor maps under the inbound path, keyed by
        /// End. ToDictionary throws if two of them share an End, so each end path must have at most
        /// one incoming map.
        /// </summary>
        private Dictionary<string, FlowDocumentItemMap> GetAllIncomingMaps(string inboundPath)
        {
            var incomingMaps = Maps.GetAllIncomingForEndPathStartingWith(inboundPath);

            return incomingMaps.Concat(Maps.GetAllIncomingUserAnchorMapStartsWith(inboundPath))
                .ToDictionary(map => map.End);
        }

        #endregion

        #region Inserting/Adding Elements/Actions

        /// <summary>
        /// Decides whether dropping action at objectPathStr is allowed. It rejects actions already
        /// in the document and paths that are invalid for the drop direction. It also rejects
        /// targets whose action does not use the clicked path in the needed direction, and element
        /// or non-element mismatches. Any failed check returns false at once.
        /// </summary>
        public bool CanInsert(FlowDocumentItemAction action, string objectPathStr, DropAction dropAction)
        {
            var objectPath = new ObjectPath(objectPathStr);

            // we can't insert an action that is already in the flow doc
            if (Actions.Contains(action))
                return false;

            // The action that owns the target is taken from the path's top meta name; its meta
            // usage decides below.
            var existingAction = Actions[objectPath.TopMetaName];

            var statementMeta = objectPath.ToStringWithoutDefault();

            // If we have more than two nodes for an action that doesn't have IO nodes, we need to check the full path against its IO type.
            if (existingAction.HasTemplate
                && existingAction.ActionTemplate.IgnoreInputOutputNodes
                && objectPath.Nodes.Count > 1)
            {
                // Example: after a drop with InsertAfter, the checked path becomes the top meta
                // name, then "Output", then objectPath.ToString(1); InsertBefore uses "Input".
                var ioDirection = dropAction == DropAction.InsertAfter ? "Output" : "Input";
                statementMeta = $"{objectPath.TopMetaName}.{ioDirection}.{objectPath.ToString(1)}";
            }

            if (!objectPath.IsValid(dropAction == DropAction.InsertBefore ? InboundInterpreter.Context : Interpreter.Context))
                return false;


            // inserting something at an element is only allowed for single processors and expression lists
            var isElement = objectPath.IsElement;
            // Because && binds tighter than ||, there are two rejections. One is an element target
            // when the action is neither a single processor nor an expression list. The other is a
            // single processor that cannot add elements dropped on a non-element.
            if (isElement && !action.IsSingleProcessor && action.ItemData is not DataflowItemDataExpressionListBase ||
                action.IsSingleProcessor && action.ItemData is not ICanAddElement && !isElement)
            {
                return false;
            }

            // check meta usage
            MetaUsage elementUsageForClicked = existingAction.ItemData.GetMetaUsage(statementMeta);
            // Inserting before needs the clicked path to be used as inbound by its action;
            // inserting after needs outbound usage.
            if (!elementUsageForClicked.HasFlag(dropAction == DropAction.InsertBefore
                ? MetaUsage.Inbound
                : MetaUsage.Outbound))
            {
                return false;
            }

            // inserting after a destination is not allowed unless it can be unbound from that destination.
            switch (dropAction)
            {
                // An insert before needs the new action to have an output. An insert after with no
                // input is allowed only when the two actions can be joined.
                case DropAction.InsertBefore
                    when action.OutboundMeta == null:
                case DropAction.InsertAfter when
                    action.InboundMeta == null && !CanJoin(existingAction, action):

                    return false;
            }

            // Past all checks, a non-element target still needs item data that can add elements.
            return objectPath.IsElement || action.ItemData is ICanAddElement;
        }

        public bool CanJoin(FlowDocumentItemAction left, FlowDocumentItemAction right)
        {
            // A join needs a source on the right, a set processor on the left, and compatible
            // outbound metas on both.
            return right.IsSource && left.IsSetProcessor && CanJoin(left.OutboundMeta, right.OutboundMeta);
        }

        public bool CanJoin(FlowDocumentItemAction right, ObjectPath objectPath)
        {
            var left = Actions[objectPath.TopMetaName];
            return CanJoin(left, right);
        }

        public bool CanJoin(FlowDocumentItemAction right, string objectPath)
        {
            return CanJoin(right, new ObjectPath(objectPath));
        }


        /// <summary>
        /// Joinable when at least one element name appears on both sides and every shared name has
        /// the same DataType. Left {Id:int, Name:string} and right {Id:int, Date} share Id with
        /// matching types, so the result is true. If the right Id were a string, it would be false.
        /// </summary>
        private bool CanJoin(IMetaObject left, IMetaObject right)
        {
            if (left == null || right == null)
                return false;

            // Names only on the left are ignored; they neither block nor enable the join.
            var overlappingElements = left.Elements.Cast<IMetaElement>().Where(
                item => right.Elements.Contains(item.Name)
            ).ToArray();

            // both meta objects should have at least one matching element to allow joining them.
            return overlappingElements.Length != 0
                   && overlappingElements.All(
                       item => item.DataType == right.Elements[item.Name].DataType);
        }

        /// <summary>
        /// Builds a Join action next to the left action and inserts it after objectPathStr through
        /// InsertActionAfterObject, which also rewires maps and shifts nodes. It then records a map
        /// from each right-hand layout field to the join's Input and sets an inner join with both
        /// inputs sorted.
        /// </summary>
        public async Task<FlowDocumentItemAction> AddJoin(
            string objectPathStr,
            FlowDocumentItemAction right,
            FlowDocumentTransaction transaction)
        {
            var objectPath = GetAndValidateObjectPath(objectPathStr);

            var leftAction = Actions[objectPath.NonDefaultTopMetaName];
            // The base name is "JOIN_" followed by both action names; GetUniqueName handles a name
            // that is already taken.
            var joinActionName = Actions.GetUniqueName($"JOIN_{leftAction.Name}{right.Name}");
            var join = new FlowDocumentItemAction("Join", joinActionName)
            {
                NodeBounds = new NodeBoundsInfo(leftAction.NodeBounds)
                {
                    NormalBounds = { IsExpanded = true }
                }
            };

            // The join starts at the left action's right edge; the later shift in
            // InsertActionAfterObject moves it 100 further.
            join.NodeBounds.NormalBounds.X = leftAction.NodeBounds.NormalBounds.Right;

            await InsertActionAfterObject(join, objectPath, transaction);

            // These casts assume the "Join" item data and the right action's item data are of
            // these types; any other type throws InvalidCastException.
            var joinItemData = (DataflowItemDataRelationalJoin)join.ItemData;
            var rightItemData = (DataflowItemDataWithLayout)right.ItemData;
            // By this point the join has already been inserted and logged in the transaction, and
            // the null result tells callers that no field maps were made.
            if (rightItemData.Layout == null)
                return null;

            // Map sources are "rightName.fieldPath" and all of them target "joinName.Input". They
            // are added to the transaction only, not to Maps here.
            foreach (var map in rightItemData.Layout.Fields.Cast<BaseField>()
                         .Select(field => new FlowDocumentItemMap(right.Name + "." + field.FieldPath, join.Name + ".Input", MapType.Data)))
            {
                transaction.Items.Add(map, TransactionActionType.Add);
            }

            joinItemData.JoinType = RelationalJoinType.Inner;
            joinItemData.SortLeftInput = joinItemData.SortRightInput = true;

            return join;
        }

        public ObjectPath GetAndValidateObjectPath(string objectPathStr)
        {
            var objectPath = new ObjectPath(objectPathStr);
            objectPath.Validate(Interpreter.Context);
            return objectPath;
        }

        public async Task<FlowDocumentItemAction> AddJoinWithKeys(
            string objectPathStr,
            FlowDocumentItemAction right,
            FlowDocumentTransaction transaction)
        {
            // A null from AddJoin is passed straight through, and no keys are added.
            var join = await AddJoin(objectPathStr, right, transaction);
            if (join == null)
                return null;

            var objectPath = GetAndValidateObjectPath(objectPathStr);

            var leftAction = Actions[objectPath.NonDefaultTopMetaName];
            var leftItemData = (DataflowItemDataWithLayout)leftAction.ItemData;
            var rightItemData = (DataflowItemDataWithLayout)right.ItemData;
            AddJoinKeys((DataflowItemDataRelationalJoin)join.ItemData, leftAction, leftItemData, rightItemData);
            return join;
        }

        /// <summary>
        /// Chooses join keys from the left layout fields that have maps leaving them. Each
        /// remaining field becomes a key pair that uses the left field's name on both sides.
        /// </summary>
        private void AddJoinKeys(
            DataflowItemDataRelationalJoin joinItemData,
            FlowDocumentItemAction leftAction,
            DataflowItemDataWithLayout leftItemData,
            DataflowItemDataWithLayout rightItemData)
        {
            var mapBySource = Maps.GetMapsBySource();

            // The source key depends on the field. An entity record with exactly one reference
            // uses "Left.Record.Ref", another entity record uses its first element, and any other
            // field uses "Left.Field". For a left action "Src", field "Id" gives "Src.Id".
            var matchedElements = leftItemData.Layout.Fields.Cast<IMetaElement>()
                .Where(x => mapBySource.ContainsKey(x.DataType switch
                {
                    DataType.Entity when x is IMetaRecord { Referenced.Count: 1 } parent =>
                        $"{leftAction.Name}.{parent.Name}.{parent.Referenced[0].Name}",
                    DataType.Entity when x is IMetaRecord record =>
                        $"{leftAction.Name}.{record.Name}.{record.Elements[0].Name}",
                    _ => $"{leftAction.Name}.{x.Name}"
                }));

            // The same key is rebuilt and cut at its first dot before the lookup, so the array
            // whose Length must equal 1 is the entry for that leading segment.
            var nonCrossPairs = matchedElements.Where(x => mapBySource[(x.DataType switch
            {
                DataType.Entity when x is IMetaRecord { Referenced.Count: 1 } parent =>
                    $"{leftAction.Name}.{parent.Name}.{parent.Referenced[0].Name}",
                DataType.Entity when x is IMetaRecord record =>
                    $"{leftAction.Name}.{record.Name}.{record.Elements[0].Name}",
                _ => $"{leftAction.Name}.{x.Name}"
            }).Split('.')[0]].Length == 1);

            foreach (var mergeKey in nonCrossPairs.Select(x => new JoinMergeKey { LeftKey = x.Name, RightKey = x.Name }))
            {
                joinItemData.JoinKeys.Add(mergeKey);
            }
        }

        /// <summary>
        /// Walks the maps downstream of the path, as given by IntraDocumentLineage, deleting the
        /// start and end elements of each. It stops after the first map whose end element is
        /// actually removed. All removals share one transaction and notification.
        /// </summary>
        public void RemoveElementCascade(string objectPathStr)
        {
            var objectPath = new ObjectPath(objectPathStr);

            var transaction = new FlowDocumentTransaction
            {
                Description = Strings.DeleteElementAndSubsequentDestinations
            };

            var lineage = new IntraDocumentLineage();
            var outboundMaps = lineage.GetOutboundMaps(this, objectPath.ToStringWithoutDefault());

            foreach (var map in outboundMaps)
            {
                DeleteElement(transaction, map.Start);
                if (DeleteElement(transaction, map.End))
                    break;
            }

            NotifyObservers(transaction);
        }

        /// <summary>
        /// Returns false when the path is valid in neither interpreter context, or when the owning
        /// action cannot remove that element. Otherwise the element is removed from a clone of the
        /// action, and Update receives that clone, so the live action is not edited here.
        /// </summary>
        private bool DeleteElement(FlowDocumentTransaction transaction, string objectPathStr)
        {
            var objectPath = new ObjectPath(objectPathStr);

            if (!objectPath.IsValid(InboundInterpreter.Context) && !objectPath.IsValid(Interpreter.Context))
                return false;

            var action = Actions[objectPath.NonDefaultTopMetaName];
            var clonedAction = action.Clone();

            if (!clonedAction.ItemData.CanAddRemoveElement(objectPathStr))
                return false;

            ((ICanAddElement)clonedAction.ItemData).RemoveElement(objectPathStr);

            // The cast above relies on CanAddRemoveElement returning true only for item data that
            // implements ICanAddElement.
            Update(transaction, clonedAction);
            return true;
        }

        public void AddMap(string sourcePath, string destinationPath)
        {
            var map = new FlowDocumentItemMap(sourcePath, destinationPath, MapType.Data);
            // Blocks until the async AddMap finishes, with fuzzy matching and no caller
            // transaction. Failures surface wrapped in an AggregateException from Wait.
            AddMap(map, null, AutoMapperMatchType.FuzzyMatch).Wait();
        }

        public void AddLink(string startName, string endName, FlowDocumentLinkType linkType = FlowDocumentLinkType.Normal)
        {
            // Convenience overload that builds the link; the link type defaults to Normal.
            AddLink(new FlowDocumentItemLink(startName, endName, linkType));
        }

        #endregion

        private void ChangeMappingMode(MappingMode newMode)
        {
            // VisualInfo is created on first use, so the mode can be set on a document that has
            // none yet.
            VisualInfo ??= new FlowDiagramView();
            
            VisualInfo.MappingMode = newMode;

            var transaction = new FlowDocumentTransaction
            {
                Description = Strings.ChangeMappingMode
            };

            // The mode is set first and then logged as a MappingModeChange property item so
            // observers and history see the new value.
            var item = new PropertyChange { ActionType = TransactionActionType.MappingModeChange, MappingMode = newMode };
            transaction.Items.Add(new TransactionItem(item, TransactionActionType.MappingModeChange));

            NotifyObservers(transaction);
        }

        /// <summary>
        /// Copies the view's selection into a new transaction whose description is built from that
        /// selection's text. It removes each item into that transaction and notifies observers
        /// once, so the whole delete undoes as one step.
        /// </summary>
        public virtual void RemoveItems(FlowDocumentTransaction fromView)
        {
            var transaction = new FlowDocumentTransaction
            {
                Description = string.Format(Strings.DeleteP0, fromView.BuildText())
            };

            foreach (var item in fromView.Items)
            {
                RemoveItem(transaction, item);
            }

            NotifyObservers(transaction);
        }
    }

    #endregion


}
