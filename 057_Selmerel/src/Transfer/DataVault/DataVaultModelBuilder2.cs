/*
 * Converts the eligible entity tables of a data model document into a Data Vault model of hubs,
 * links and satellites, then removes the source tables. StartTask first walks upward from leaf
 * child actions along the relationships, sorting each action into a hub, link or satellite
 * candidate, and then sorts every action that walk did not reach. The candidates are then built in
 * a fixed order through a RawVaultEntityCreator. Hubs come first, because links and satellites
 * find their parents through the name map that hub creation fills. Creator.Apply is then called,
 * and Cleanup removes every mapped source action and every excluded action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataVault
{
    public class DataVaultModelBuilder2 : DataVaultEntityBuilder
    {
        /// <summary>
        /// Snapshot taken in the constructor of the relationships whose parent and child are both
        /// eligible; later changes to Document.Relationships are not seen through it.
        /// </summary>
        private readonly FlowDocumentRelationshipList eligibleRelationships;
        /// <summary>
        /// Maps a source action name plus the name addition for the created entity's type to the
        /// created Data Vault action, so one source can map to a hub, a link and a satellite at
        /// once. Cleanup reads its keys to know which sources to remove.
        /// </summary>
        private Dictionary<string, FlowDocumentItemAction> GeneralToDataVaultActionMap { get; } = new();
        /// <summary>
        /// Keyed by source action name, or by name plus SelfIdentifier for self-relationship links;
        /// a later write for the same key replaces the earlier candidate.
        /// </summary>
        private Dictionary<string, LinkCandidate> InferredLinkCandidates { get; } = new();
        private List<HubCandidate> InferredHubCandidates { get; } = new();
        private List<string> InferredSatelliteCandidates { get; } = new();
        /// <summary>
        /// Visited set for the upward walk: each relationship is followed at most once, which ends
        /// recursion on cyclic documents.
        /// </summary>
        private List<Guid> InferredRelationshipIds { get; } = new();
        /// <summary>
        /// Lets each self relationship contribute to a self link only once.
        /// </summary>
        private List<Guid> InferredSelfRelationshipIds { get; } = new();

        public DataVaultModelBuilder2(DataModelDocument document, DataVaultModelBuilderOptions options) : base(document)
        {
            // Options must be set first, because Actions, which IsEligible reads on the next line,
            // filters by Options.ActionsToExclude.
            Options = options;
            eligibleRelationships = FlowDocumentRelationshipListExtensionMethods.ToList<FlowDocumentRelationshipList>(Document.Relationships.Where(IsEligible)).CloneWithXmlSerialization(false);
            // Built from the filtered Relationships, so it has to follow the assignment above.
            ByChild = Relationships.GetByChild();
            Creator = new RawVaultEntityCreator(Document, Options, Modifier);
            SelfIdentifier = Options.SelfIdentifier;
        }

        public sealed override string Description => "Create Data Vault Model from Data Model";

        private DataVaultModelBuilderOptions Options { get; }

        /// <summary>
        /// Recomputed on every access from Document.Actions minus the excluded names, so it
        /// reflects the document at call time; Except also drops duplicate names.
        /// </summary>
        protected override FlowDocumentActionList Actions => FlowDocumentActionListExtensionMethods.ToList<FlowDocumentActionList>(Document
            .Actions
            .Select(action => action.Name)
            .Except(Options.ActionsToExclude)
            .Select(actionName => Document.Actions[actionName]));

        private RawVaultEntityCreator Creator { get; }

        public sealed override FlowDocumentRelationshipList Relationships => eligibleRelationships;

        private Dictionary<string, List<FlowDocumentItemRelationship>> ByChild { get; }

        private Guid SelfIdentifier { get; }

        /// <summary>
        /// Last relationship followed by the upward walk. CaterSelfRelationship reads it, and
        /// nothing resets it after the walk ends.
        /// </summary>
        private FlowDocumentItemRelationship CurrentlyEvaluatingRelationship { get; set; }

        public override void StartTask()
        {
            RaiseProgressEvent("Starting " + Description + ".");

            SetFirstTransaction(new FlowDocumentTransaction(Strings.CreateDataVaultModel));

            // The leaf-first walk sets CurrentlyEvaluatingRelationship before each parent is
            // inferred, and self-relationship handling depends on that value.
            GetChildLeafActions()
                .ForEach(InferAndTraverseUpward);

            // Picks up actions the walk never reached, such as ones that are in no eligible
            // relationship; Infer ignores the ineligible ones.
            GetAllUnInferredActionsNames()
                .ForEach(Infer);

            RaiseProgressEvent(Strings.CreatingDataVaultModelWithP0Entities, InferredHubCandidates.Count + InferredLinkCandidates.Count + InferredSatelliteCandidates.Count);

            // Hubs go first, because TransformIntoLinkCandidate, AddLinkAndSatellite,
            // GetUnitOfWorkLink and AddHubAsSatellite look hubs up in the action map and throw or
            // return null when one is missing.
            InferredHubCandidates
                .ForEach(AddHubAndSatellite);

            // Fills in the hub names of in-place link candidates, which Infer created empty.
            InferredLinkCandidates
                .ForEach(TransformIntoLinkCandidate);

            InferredLinkCandidates
                .ForEach(AddLinkAndSatellite);

            InferredSatelliteCandidates
                .ForEach(AddSatellite);

            // Composite hubs got no satellite in AddHubAndSatellite. It is added here, after links
            // exist, so it can hang from the link.
            GetCompositeHubCandidateNames()
                .ForEach(AddHubAsSatellite);

            Creator.Apply();
            Cleanup();

            RaiseProgressEvent(Strings.DataVaultModelCreatedSuccessfully, true);
        }

        /// <summary>
        /// Composite hubs that have non-key fields and so still need a satellite.
        /// </summary>
        private IEnumerable<string> GetCompositeHubCandidateNames() =>
            InferredHubCandidates
                .Where(candidate => candidate.IsComposite && IsSatelliteNeeded(candidate.Action))
                .Select(candidate => candidate.Action.Name);

        /// <summary>
        /// Only in-place candidates, the link tables found by Infer, are completed here; candidates
        /// created from hubs are not in place and already carry their hub names.
        /// </summary>
        private void TransformIntoLinkCandidate(KeyValuePair<string, LinkCandidate> linkCandidate)
        {
            if (!linkCandidate.Value.IsInPlace)
            {
                return;
            }

            var actionName = linkCandidate.Key;
            RaiseProgressEvent(Strings.TransformingP0IntoLink, actionName);
            TransformIntoLinkCandidate(Actions[actionName]);
        }

        /// <summary>
        /// Depth-first walk: infers the action, then follows each eligible relationship where it is
        /// the child up to that parent. Example: C is a child of B and B of A, so C is inferred,
        /// then B with current set to C's relationship, then A with current set to B's
        /// relationship.
        /// </summary>
        private void InferAndTraverseUpward(FlowDocumentItemAction action)
        {
            Infer(action);

            if (!ByChild.TryGetValue(action.Name, out var childRelationship))
            {
                return;
            }

            foreach (var relationship in childRelationship)
            {
                if (InferredRelationshipIds.Contains(relationship.UniqueId))
                {
                    continue;
                }

                InferredRelationshipIds.Add(relationship.UniqueId);

                var item = Actions[relationship.ParentActionName];
                CurrentlyEvaluatingRelationship = relationship;
                InferAndTraverseUpward(item);
            }
        }

        private void Infer(string actionName) => Infer(Actions[actionName]);

        /// <summary>
        /// Tries hub, then link, then satellite. An action that matches none, or a satellite whose
        /// fields are all keys, gets no candidate. When reached again by another path, a hub is not
        /// duplicated, but a link candidate is replaced by a fresh empty one.
        /// </summary>
        private void Infer(FlowDocumentItemAction action)
        {
            RaiseProgressEvent(string.Format(Strings.ProcessingEntityP0, action.Name));

            if (!IsEligible(action.Name))
            {
                return;
            }

            if (CanBeHub(action))
            {
                if (InferredHubCandidates.All(candidate => candidate.Action.Name != action.Name))
                {
                    InferredHubCandidates.Add(new HubCandidate(action, IsCompositeHub(action)));
                }
                // Runs even for a hub that is already known, so a self relationship reached under
                // the current relationship is still caught.
                FormLinkCandidateThroughConnectedHubs(action);
            }
            else if (CanBeLink(action))
            {
                InferredLinkCandidates[action.Name] = new LinkCandidate(isInPlace: true);
            }
            else if (CanBeSatellite(action) && IsSatelliteNeeded(action))
            {
                InferredSatelliteCandidates.Add(action.Name);
            }
        }

        /// <summary>
        /// A link needs foreign keys, must not qualify as a hub, and must be the child in at least
        /// two eligible relationships.
        /// </summary>
        private bool CanBeLink(FlowDocumentItemAction action)
        {
            if (!GetForeignKeys(action).Any())
            {
                return false;
            }

            if (CanBeHub(action))
            {
                return false;
            }

            if (Relationships.GetAllForChildAction(action.Name).Count() < 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An action is a hub if it has a primary key that is not also a foreign key, or else
        /// exactly one identifying relationship as child. Example: a table keyed only through one
        /// identifying parent is a hub; with two identifying parents it is not.
        /// </summary>
        private bool CanBeHub(FlowDocumentItemAction action)
        {
            if (GetIndependentPrimaryKeys(action).Any())
            {
                return true;
            }

            var relationships = Relationships.GetAllForChildAction(action.Name).Where(rel => rel.IsIdentifying);

            var canBeHub = relationships.Count() == 1 ? true : false;

            return canBeHub;
        }

        /// <summary>
        /// Composite means an independent primary key plus at least one identifying relationship as
        /// child.
        /// </summary>
        private bool IsCompositeHub(FlowDocumentItemAction hubEligibleAction)
        {
            if (!GetIndependentPrimaryKeys(hubEligibleAction).Any())
            {
                return false;
            }

            var relationships = Relationships.GetAllForChildAction(hubEligibleAction.Name).ToList();
            if (relationships.Count > 0)
            {
                return relationships.Any(relationship => relationship.IsIdentifying);
            }

            return false;
        }

        /// <summary>
        /// A satellite needs exactly one eligible parent relationship, and it must be
        /// non-identifying; Infer checks CanBeHub and CanBeLink before this.
        /// </summary>
        private bool CanBeSatellite(FlowDocumentItemAction action)
        {
            var relationships = Relationships.GetAllForChildAction(action.Name).ToList();
            if (!relationships.Any())
            {
                return false;
            }

            return relationships.Count == 1 && !relationships.First().IsIdentifying;
        }

        private void AddLinkAndSatellite(KeyValuePair<string, LinkCandidate> linkInfo)
        {
            // Self-link keys end in SelfIdentifier's string form, and stripping it recovers the
            // source action name.
            var linkActionName = RawVaultEntityCreator.StripKeyword(linkInfo.Key, SelfIdentifier.ToString());
            RaiseProgressEvent(string.Format(Strings.AddingLinkEntityP0, linkActionName));

            var candidate = linkInfo.Value;

            // Each hub name must already be in the action map; otherwise GetFromActionMap throws
            // InvalidOperationException.
            var hubNames = candidate
                .HubNames
                .Select(name => GetFromActionMap(name, DataModelEntityType.DvHub))
                .ToList();

            // Skip closed loops (equig-join links). Thats data is junk and can caue many errors.
            if (hubNames.Count == 1)
            {
                return;
            }

            var sourceAction = Actions[linkActionName];
            // Self-relationship candidates hold the hub name at least twice, for example {A, A},
            // so they pass the single-hub check above and are named from "A_A".
            var name = candidate.IsFromSelfRelationship
                ? GetSelfRelationshipLinkName(candidate.HubNames.ToList())
                : Creator.FormatName(linkActionName, Options.LinkNameAddition);

            var link = Creator.AddLink(hubNames, name);
            // Registered under the source name plus the link addition, which AddHubAsSatellite and
            // GetClosestMatchingParentType later look up.
            AddToActionMap(sourceAction, link);

            // Candidates derived from a hub are not in place; the satellite for their source is
            // handled in the hub step.
            if (!candidate.IsInPlace || !IsSatelliteNeeded(sourceAction))
            {
                return;
            }

            RaiseProgressEvent(Strings.AddingSatelliteEntityAttachedToP0, linkActionName);
            Creator.AddSatellite(sourceAction, link);
        }

        private void AddHubAndSatellite(HubCandidate hubCandidate)
        {
            var action = hubCandidate.Action;
            RaiseProgressEvent(string.Format(Strings.AddingHubEntityP0, action.Name));

            var hub = Creator.AddHub(action);
            AddToActionMap(action.Name, hub);

            // Composite hubs leave their satellite to AddHubAsSatellite, so it can attach to a
            // link.
            if (hubCandidate.IsComposite || !IsSatelliteNeeded(action))
            {
                return;
            }

            RaiseProgressEvent(Strings.AddingSatelliteEntityAttachedToP0, action.Name);
            Creator.AddSatellite(action, hub);
        }

        private void AddSatellite(string actionName)
        {
            var associatedAction = Actions[actionName];
            AddSatellite(associatedAction);
        }

        /// <summary>
        /// Uses a link created from the same source if there is one, and falls back to its hub;
        /// GetFromActionMap signals absence by throwing InvalidOperationException.
        /// </summary>
        private void AddHubAsSatellite(string actionName)
        {
            var associatedAction = Actions[actionName];

            FlowDocumentItemAction parentHub;
            try
            {
                parentHub = GetFromActionMap(associatedAction, DataModelEntityType.DvLink);
            }
            catch (InvalidOperationException)
            {
                parentHub = GetFromActionMap(associatedAction, DataModelEntityType.DvHub);
            }
            if (parentHub == null)
            {
                throw new InvalidOperationException("No parent found for satellite: " + associatedAction.Name);
            }

            AddSatellite(associatedAction, parentHub);
        }

        private void AddSatellite(FlowDocumentItemAction action)
        {
            RaiseProgressEvent(Strings.GettingSatelliteP0Parent, action.Name);
            // First() relies on satellite candidates having exactly one eligible parent
            // relationship, which CanBeSatellite requires.
            var holdingParent = GetClosestMatchingParentType(Relationships.GetAllForChildAction(action.Name).First(), action);
            // A unit-of-work link shared by the action's hubs takes precedence over the parent
            // found through the relationship.
            var parent = GetUnitOfWorkLink(action) ?? holdingParent;
            AddSatellite(action, parent);
        }

        private void AddSatellite(FlowDocumentItemAction action, FlowDocumentItemAction parentAction)
        {
            RaiseProgressEvent(string.Format(Strings.AddingSatelliteEntityP0, action.Name));
            var link = Creator.AddSatellite(action, parentAction);
            AddToActionMap(action, link);
        }

        /// <summary>
        /// Takes the hubs of the identifying parents plus the action's own hub, gets each hub's
        /// connected links and keeps the links common to all of them. Example: own hub links {L1,
        /// L2} and parent hub links {L2, L3} give L2. If several remain, the one with the fewest
        /// fields wins; if none remain, or the action has no own hub, the result is null.
        /// </summary>
        private FlowDocumentItemAction GetUnitOfWorkLink(FlowDocumentItemAction action)
        {
            var parents = Relationships.GetAllForChildAction(action.Name)
                .Where(relationship => relationship.IsIdentifying)
                .Select(relationship => Actions[relationship.ParentActionName]);

            var links = parents
                .Where(parent => InferredHubCandidates.Any(candidate => candidate.Action.Name == parent.Name))
                .Select(parent => GetFromActionMap(parent.Name, DataModelEntityType.DvHub))
                .ToList();

            var hubLink = TryGetFromActionMap(action.Name, DataModelEntityType.DvHub);
            if (hubLink == null)
            {
                return null;
            }

            // Because of this append, links is never empty, so the seedless Aggregate below has a
            // first element.
            links.Add(hubLink);

            var linksByHub = links
                .Select(hub => Traverser.GetConnectedEntities(GetItemData(hub), DataModelEntityType.DvLink)
                    .Select(link => Actions[link.Name]))
                .ToList();

            var uow = linksByHub
                .Aggregate((common, next) => common.Intersect(next).ToList())
                .Where(link => linksByHub.All(links => links.Contains(link))).ToList();

            return uow.Count switch
            {
                0 => null,
                1 => uow.First(),
                _ => uow.OrderBy(link => GetItemData(link).DbLayout.Fields.Count).First(),
            };
        }

        /// <summary>
        /// Among the entities mapped for the parent source, prefers one to which every foreign key
        /// of the action is wired through a relationship; otherwise takes the first mapped one, in
        /// the order of Creator.GetAllAddenda.
        /// </summary>
        private FlowDocumentItemAction GetClosestMatchingParentType(FlowDocumentItemRelationship relationship, FlowDocumentItemAction action)
        {
            var parentActionName = relationship.ParentActionName;
            var possibleParents = GetAllPossibleActionsFromActionMap(parentActionName).ToList();

            if (possibleParents.Count < 1)
            {
                throw new InvalidOperationException("No parent found for satellite: " + action.Name);
            }

            return possibleParents.FirstOrDefault(parent => AreAllChildKeysConnected(parent, action)) ?? possibleParents.First();
        }

        /// <summary>
        /// A satellite is needed only when the table has fields beyond its keys. Example: 5 layout
        /// fields with 2 key fields gives true; 2 fields that are both keys gives false.
        /// </summary>
        private static bool IsSatelliteNeeded(FlowDocumentItemAction action)
        {
            var item = GetItemData(action);
            var keyCount = GetKeys(action).Count();
            return keyCount < item.DbLayout.Fields.Count;
        }

        /// <summary>
        /// Finds starting points for the upward walk: actions that are a child in some eligible
        /// relationship but a parent in none.
        /// </summary>
        private IEnumerable<FlowDocumentItemAction> GetChildLeafActions()
        {
            RaiseProgressEvent(Strings.GettingLeafActions);
            var byChild = Relationships.GetByChild();
            var byParent = Relationships.GetByParent();
            var leafNodes = new List<FlowDocumentItemAction>();

            foreach (FlowDocumentItemAction action in Actions)
            {
                if (!byChild.TryGetValue(action.Name, out var relationships))
                {
                    continue;
                }

                var atLeastOnChildIsNotParent = relationships.Any(child => !byParent.ContainsKey(child.ChildActionName));
                if (atLeastOnChildIsNotParent)
                {
                    leafNodes.Add(action);
                }
            }

            if (leafNodes.Count == 0)
            {
                // This is for circular documents where all actions have a parent
                leafNodes = byChild.SelectMany(pair => pair.Value).Select(child => Actions[child.ChildActionName]).Distinct().ToList();
            }

            return leafNodes;
        }

        private void FormLinkCandidateThroughConnectedHubs(FlowDocumentItemAction action)
        {
            HandleLinkInference(action, false);
        }

        private void TransformIntoLinkCandidate(FlowDocumentItemAction action)
        {
            HandleLinkInference(action, true);
        }

        /// <summary>
        /// Collects the root sources of the action's foreign keys. The action itself among them
        /// marks a self relationship, which is handled separately; the other sources become the
        /// link's hubs. Example: foreign keys leading to the action itself and to B add a self
        /// candidate and a candidate built from B.
        /// </summary>
        private void HandleLinkInference(FlowDocumentItemAction action, bool isInPlace)
        {
            var connectedEntities = GetConnectedActions(action);
            if (connectedEntities.Count < 1)
            {
                return;
            }

            if (connectedEntities.Count == 1
                && action.Name == connectedEntities.First().Name)
            {
                CaterSelfRelationship(action, isInPlace);
                return;
            }

            if (connectedEntities.Contains(action))
            {
                connectedEntities.RemoveAll(connectedAction => connectedAction.Name == action.Name);
                CaterSelfRelationship(action, isInPlace);
            }

            if (connectedEntities.Count == 0)
            {
                return;
            }

            AddLinkCandidate(action, connectedEntities, isInPlace);
        }

        /// <summary>
        /// hubNames is a deferred query over connectedActions. Adding the action before the
        /// candidate is built therefore puts the action's own name among the hub names, since on
        /// this path from Infer it always qualifies as a hub.
        /// </summary>
        private void AddLinkCandidate(FlowDocumentItemAction action, ICollection<FlowDocumentItemAction> connectedActions, bool inPlace)
        {
            var hubNames = connectedActions.Where(CanBeHub).Select(item => item.Name);

            if (inPlace)
            {
                // In-place use needs an existing entry, which Infer creates for link actions;
                // without one the indexer throws KeyNotFoundException.
                InferredLinkCandidates[action.Name].HubNames.AddRange(hubNames);
                return;
            }

            connectedActions.Add(action);
            InferredLinkCandidates[action.Name] = new LinkCandidate(hubNames, false, false);
        }

        /// <summary>
        /// Acts once per self relationship, only while one is being evaluated, and only for actions
        /// that can be hubs. Each later call for the same key adds one more copy of the name.
        /// </summary>
        private void CaterSelfRelationship(FlowDocumentItemAction action, bool inPlace)
        {
            if (CurrentlyEvaluatingRelationship?.IsSelfRelationship != true)
            {
                return;
            }

            if (InferredSelfRelationshipIds.Contains(CurrentlyEvaluatingRelationship.UniqueId))
            {
                return;
            }

            RaiseProgressEvent(Strings.CateringSelfRelationshipForActionP0, action.Name);
            InferredSelfRelationshipIds.Add(CurrentlyEvaluatingRelationship.UniqueId);

            if (!CanBeHub(action))
            {
                return;
            }

            var key = action.Name + SelfIdentifier;
            if (InferredLinkCandidates.ContainsKey(key))
            {
                InferredLinkCandidates[key].HubNames.AddRange(new string[] { action.Name });
            }
            else
            {
                InferredLinkCandidates[key] = new LinkCandidate(new List<string> { action.Name, action.Name }, inPlace, true);
            }
        }

        /// <summary>
        /// Names a self link from each distinct hub once, then each repeated hub once more.
        /// Examples: {A, A} gives "A_A", {A, A, A} also gives "A_A", and {A, B, B} gives "A_B_B",
        /// before the link addition is applied.
        /// </summary>
        private string GetSelfRelationshipLinkName(List<string> hubNames)
        {
            var duplicates = hubNames
                .GroupBy(hubName => hubName)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key)
                .ToList();

            hubNames = hubNames.Distinct().ToList();
            return Creator.FormatName(string.Join("_", hubNames.Concat(duplicates)), Options.LinkNameAddition);
        }

        private List<FlowDocumentItemAction> GetConnectedActions(FlowDocumentItemAction action)
        {
            var foreignKeys = GetForeignKeys(action);
            var connectedActions = foreignKeys.Select(key => GetForeignKeySourceTarget(action, key))
                .Where(item => item != null)
                .ToList();

            return connectedActions;
        }

        /// <summary>
        /// Follows the same field name upward through relationships that map it as a child element,
        /// pushing each source. It stops when no relationship matches, when a source repeats or the
        /// start comes back, or on a self reference.
        /// </summary>
        private Stack<FlowDocumentItemAction> GetForeignKeySourcePath(FlowDocumentItemAction dependent, DbLayoutField foreignKey)
        {
            var path = new Stack<FlowDocumentItemAction>();
            var start = dependent;
            for (var source = GetForeignKeySource(dependent, foreignKey); source != null; source = GetForeignKeySource(dependent, foreignKey))
            {
                // An entity already on the path, or the start reached again, means the key runs
                // in a cycle, so the walk ends.
                if (path.Contains(source) || (path.Count > 0 && source == start))
                {
                    break;
                }

                path.Push(source);
                if (source == dependent)
                {
                    break;
                }

                dependent = source;
            }

            return path;
        }

        private FlowDocumentItemAction GetForeignKeySourceTarget(FlowDocumentItemAction dependent, DbLayoutField foreignKey)
        {
            // The top of the stack is the last source pushed, which is the farthest ancestor
            // reached. Example: C's key from B, with B's same-named key from A, gives A; no match
            // gives null.
            var path = GetForeignKeySourcePath(dependent, foreignKey);
            return path.FirstOrDefault();
        }

        private FlowDocumentItemAction GetForeignKeySource(FlowDocumentItemAction current, DbLayoutField foreignKey)
        {
            var relationships = Relationships.GetAllForChildAction(current.Name);
            // Only the first relationship that maps the field is followed.
            var key = relationships.FirstOrDefault(rel => rel.Elements.Any(element => element.ChildElement == foreignKey.Name));
            if (key != null)
            {
                return Actions[key.ParentActionName];
            }

            return null;
        }

        private IEnumerable<string> GetAllUnInferredActionsNames()
        {
            // Every name already held by any candidate collection counts as inferred.
            var inferred = InferredHubCandidates
                .Select(candidate => candidate.Action.Name)
                .Concat(InferredLinkCandidates.Keys)
                .Concat(InferredSatelliteCandidates);

            var unInferred = Actions.Select(action => action.Name).Except(inferred);

            return unInferred;
        }

        private void Cleanup()
        {
            // A run that mapped nothing and excluded nothing counts as a failure.
            if (!GeneralToDataVaultActionMap.Keys.Any() && !Options.ActionsToExclude.Any())
            {
                throw new InvalidOperationException(Strings.NoActionsToCleanup);
            }

            // Map keys carry an addendum, so it is stripped to find the source action.
            Remove(GeneralToDataVaultActionMap.Keys.Select(actionName => Actions[Creator.StripAddendum(actionName)]));
            // Excluded actions are looked up in Document.Actions, because the Actions property
            // leaves them out.
            Remove(Options.ActionsToExclude.Select(actionName => Document.Actions[actionName]));

            Modifier.NotifyObservers();
            MergeTransactionsInUndoStack();
        }

        private void Remove(IEnumerable<FlowDocumentItemAction> actions)
        {
            actions.ForEach(Modifier.Remove);
        }

        public override void SetFirstTransaction(FlowDocumentTransaction txn)
        {
            base.SetFirstTransaction(txn);
            // Besides the base bookkeeping, the transaction is also registered with the document.
            Document.AddTransaction(txn);
        }

        private static IEnumerable<DbLayoutField> GetForeignKeys(FlowDocumentItemAction action)
        {
            return GetItemData(action)
                .DbFields
                .Where(f => f.IsForeignKey);
        }

        private static IEnumerable<DbLayoutField> GetIdentifyingForeignKeys(FlowDocumentItemAction action)
        {
            return GetItemData(action)
                .DbFields
                .Where(f => f.IsForeignKey && f.IsPrimaryKey);
        }

        /// <summary>
        /// Only entity tables of type Dimension or Unknown that are not excluded take part, so
        /// existing hubs, links and satellites in the document are never processed again.
        /// </summary>
        private bool IsEligible(string actionName)
        {
            if (!Actions.Contains(actionName))
            {
                return false;
            }

            if (Actions[actionName].ItemData is not DataModelItemDataEntityTable)
            {
                return false;
            }

            var entityType = GetEntityType(Actions[actionName]);
            var isEligible = entityType is DataModelEntityType.Dimension or DataModelEntityType.Unknown;

            return isEligible;
        }

        /// <summary>
        /// A relationship is kept only if both of its ends are eligible.
        /// </summary>
        private bool IsEligible(FlowDocumentItemRelationship relationship) => IsEligible(relationship.ParentActionName) && IsEligible(relationship.ChildActionName);

        /// <summary>
        /// Primary key fields that are not also foreign keys; any one of them makes an action a hub
        /// on its own.
        /// </summary>
        private IEnumerable<DbLayoutFieldBase> GetIndependentPrimaryKeys(FlowDocumentItemAction action)
        {
            var layout = GetItemData(action).DbLayout;
            return layout.PrimaryKeyFields.Where(key => !key.IsForeignKey);
        }

        private static IEnumerable<DbLayoutFieldBase> GetKeys(FlowDocumentItemAction action)
        {
            var layout = GetItemData(action).DbLayout;
            return layout.DbFields.Where(f => f.IsPrimaryKey || f.IsForeignKey);
        }

        private void AddToActionMap(FlowDocumentItemAction action, FlowDocumentItemAction dataVaultAction)
        {
            AddToActionMap(action.Name, dataVaultAction);
        }

        private void AddToActionMap(string generalActionName, FlowDocumentItemAction dataVaultAction)
        {
            // The key is the source name plus the name addition for the created entity's type,
            // read from that entity's item data.
            GeneralToDataVaultActionMap[generalActionName + GetAddendum(GetItemData(dataVaultAction).EntityType)] = dataVaultAction;
        }

        private FlowDocumentItemAction GetFromActionMap(string generalActionName, DataModelEntityType entityType)
        {
            return GetFromActionMap(Actions[generalActionName], entityType);
        }

        private FlowDocumentItemAction TryGetFromActionMap(string generalActionName, DataModelEntityType entityType)
        {
            try
            {
                return GetFromActionMap(generalActionName, entityType);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks the mapped entity up again by name in Actions. A missing key and a missing name
        /// (from First) both raise InvalidOperationException, which TryGetFromActionMap and
        /// AddHubAsSatellite catch.
        /// </summary>
        private FlowDocumentItemAction GetFromActionMap(FlowDocumentItemAction generalAction, DataModelEntityType entityType)
        {
            var addendum = GetAddendum(entityType);
            var key = generalAction.Name + addendum;

            if (GeneralToDataVaultActionMap.TryGetValue(key, out var dvEntity))
            {
                return Actions.First(item => item.Name == dvEntity.Name);
            }

            throw new InvalidOperationException(string.Format(Strings.ActionP0NotFoundInMap, key));
        }

        /// <summary>
        /// Gathers every entity created from the source, one for each addendum that has an entry.
        /// </summary>
        private IEnumerable<FlowDocumentItemAction> GetAllPossibleActionsFromActionMap(string generalActionName)
        {
            var possibleActions = new List<FlowDocumentItemAction>();
            foreach (var addendum in Creator.GetAllAddenda().ToList())
            {
                if (GeneralToDataVaultActionMap.TryGetValue(generalActionName + addendum, out var dvEntity))
                {
                    possibleActions.Add(Actions.First(item => item.Name == dvEntity.Name));
                }
            }

            return possibleActions;
        }

        /// <summary>
        /// True when every foreign key of the child is the child element of some relationship from
        /// parent to child in the full document; a child with no foreign keys always passes.
        /// </summary>
        private bool AreAllChildKeysConnected(FlowDocumentItemAction parent, FlowDocumentItemAction child)
        {
            var childKeys = GetForeignKeys(child);
            return childKeys.All(key => IsFieldConnected(parent, child, key));
        }

        private bool IsFieldConnected(FlowDocumentItemAction parent, FlowDocumentItemAction child, DbLayoutField key)
        {
            var fromParent = Document.Relationships.GetAllForParentAction(parent.Name);
            var fromChild = Document.Relationships.GetAllForChildAction(child.Name);

            var relationships = fromParent.Intersect(fromChild);

            return relationships.Any(relationship => relationship.Elements.Any(element => element.ChildElement == key.Name));
        }

        /// <summary>
        /// Writes the failure to the console and rethrows; IsEligible checks the item data type
        /// before calling this.
        /// </summary>
        private static DataModelEntityType GetEntityType(FlowDocumentItemAction item)
        {
            try
            {
                return ((DataModelItemDataEntityTable)item.ItemData).EntityType;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Types other than hub, satellite and link get no addition.
        /// </summary>
        private string GetAddendum(DataModelEntityType type)
        {
            return type switch
            {
                DataModelEntityType.DvHub => Options.HubNameAddition,
                DataModelEntityType.DvSatellite => Options.SatelliteNameAddition,
                DataModelEntityType.DvLink => Options.LinkNameAddition,
                _ => string.Empty,
            };
        }
    }
}
