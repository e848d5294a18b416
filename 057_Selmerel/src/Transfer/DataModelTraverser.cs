/*
 * Finds the entities linked to a given entity through the data model's relationships, following
 * parent links, child links or both, for up to Options.MaxDepth levels, and resolves the found
 * names to objects of type T. The narrow searches save a copy of Options, force a one-level,
 * one-direction search, run the traversal and then restore the copy. The recursive core tags each
 * result with the entity it was reached from and its level, and drops business-vault types and
 * aggregates when the options exclude them.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class DataModelTraverser<T> where T: class, INamedHasEntityType
    {
        private IRelationshipList Relationships { get; }
        private DataModelTraversalOptions? _savedOptions;
        public DataModelTraversalOptions Options { get; private set; }

        private IMetaObjectList Objects { get; }

        public DataModelTraverser(IDataModel dataModel, DataModelTraversalOptions? options = null)
        {
            ArgumentNullException.ThrowIfNull(dataModel, nameof(dataModel));
            // The caller's options object itself is kept, so the SetSearch methods change that
            // object until a restore replaces Options with a copy.
            Options = options ?? DataModelTraversalOptions.Default;
            Relationships = dataModel.Relationships;
            // Flow documents supply their actions and database models their meta objects; any
            // other model type throws an ArgumentException.
            Objects = dataModel switch
            {
                FlowDocument flowDocument => flowDocument.Actions,
                IDbDataModel dbDataModel => dbDataModel.MetaObjects,
                _ => throw new ArgumentException(string.Format(Localizable.Messages.DataModelTypeNotSupported.Text, dataModel.GetType().Name)),
            };
        }

        public IEnumerable<T> GetConnectedEntities(List<T> selectedActions, DataModelEntityType ofType = DataModelEntityType.All)
        {
            var resultWithAdditionalInfo = new List<ConnectedEntitiesWithAdditionalInfo>();

            foreach (var action in selectedActions)
            {
                resultWithAdditionalInfo.AddRange(GetConnectedEntities(action, ofType, Options.MaxDepth));
            }

            // Results from each selection are appended without removing repeats across selections,
            // and each name is looked up lazily, throwing if it does not resolve to T.
            return resultWithAdditionalInfo
                  .Select(item => GetObjectOrThrow(item.EntityName));
        }

        private IEnumerable<T> GetChildrenEntities(T rootEntity, DataModelEntityType ofType)
        {
            SaveOptions();

            SetSearchImmediateChildrenOnly();

            // The private traversal builds its list when it is called, so it sees the narrowed
            // options; only the ordering and name lookup are deferred, and neither reads Options.
            var entities = GetConnectedEntities(rootEntity, ofType);

            // Afterwards Options is the saved copy, no longer the object passed to the
            // constructor.
            RestoreOptions();

            return entities;
        }

        public IEnumerable<T> GetParentEntities(T rootEntity, DataModelEntityType ofType)
        {
            SaveOptions();

            SetSearchImmediateParentsOnly();

            var entities = GetConnectedEntities(rootEntity, ofType);

            RestoreOptions();

            return entities;
        }

        public void SetSearchImmediateChildrenOnly()
        {
            SetSearchImmediate();
            Options.SearchParent = false;
            Options.SearchChild = true;
        }

        public void SetSearchImmediateParentsOnly()
        {
            SetSearchImmediate();
            Options.SearchParent = true;
            Options.SearchChild = false;
        }

        public void SetSearchImmediate()
        {
            Options.MaxDepth = 1;
        }

        public IEnumerable<T> GetConnectedSatellites(T hub)
        {
            // Business views, hubs and links are accepted; any other type throws before
            // traversing.
            var canHaveSatellite = hub.EntityType is DataModelEntityType.BusinessView or DataModelEntityType.DvHub or DataModelEntityType.DvLink;
            if (!canHaveSatellite)
            {
                throw new ArgumentException(string.Format(Localizable.Messages.OnlyHubsLinksCanHaveP0P1Provided.Text, DataModelEntityType.DvSatellite, hub.EntityType.GetDescription()));
            }

            return GetChildrenEntities(hub, DataModelEntityType.DvSatellite);
        }

        private void SaveOptions()
        {
            _savedOptions = new DataModelTraversalOptions(Options);
        }

        private void RestoreOptions()
        {
            // Throws if nothing was ever saved.
            Options = _savedOptions ?? throw new InvalidOperationException();
        }

        public IEnumerable<T> GetBusinessVaultEntity(T hub, DataModelEntityType entityType)
        {
            // Unlike the satellite search, business views are rejected here.
            var canHaveBusinessVault = hub.EntityType is DataModelEntityType.DvHub or DataModelEntityType.DvLink;
            if (!canHaveBusinessVault)
            {
                throw new ArgumentException(string.Format(Localizable.Messages.OnlyHubsLinksCanHaveP0P1Provided.Text, DataModelEntityType.BusinessView.GetDescription(), hub.EntityType.GetDescription()));
            }

            // The result holds the direct children of the given entityType, or all direct children
            // for All.
            return GetChildrenEntities(hub, entityType);
        }

        public IEnumerable<ConnectedEntitiesWithAdditionalInfo> GetConnectedEntitiesWithTraversalInfo(T selectedAction, DataModelEntityType ofType = DataModelEntityType.All)
        {
            var entities = GetConnectedEntities(selectedAction, ofType, Options.MaxDepth)
                          .OrderBy(item => item.Depth);

            return entities;
        }

        public IEnumerable<T> GetConnectedEntities(T selectedAction, DataModelEntityType ofType = DataModelEntityType.All)
        {
            return GetConnectedEntitiesWithTraversalInfo(selectedAction, ofType)
                .Select(item => GetObjectOrThrow(item.EntityName));
        }

        private IEnumerable<ConnectedEntitiesWithAdditionalInfo> GetConnectedEntities(T selectedAction, DataModelEntityType ofType, int depth)
        {
            var entitiesWithParentAndChildInfo = new List<ConnectedEntitiesWithAdditionalInfo>();
            // depth counts down while currentDepth counts up: with MaxDepth 3, the calls with
            // depth 3, 2 and 1 tag their results with levels 1, 2 and 3.
            var currentDepth = Options.MaxDepth - depth + 1;

            // When exactly one direction is on, results are tagged with the selected entity as
            // parent when searching children, or as child when searching parents.
            if (Options.SearchParent ^ Options.SearchChild)
            {
                var entities = GetConnectedEntities(selectedAction, ofType, Options.SearchChild);
                string? parentEntity = null;
                string? childEntity = null;

                if (Options.SearchChild)
                {
                    parentEntity = selectedAction.Name;
                }
                else
                {
                    childEntity = selectedAction.Name;
                }

                entitiesWithParentAndChildInfo.AddRange(
                    entities.Select(item => new ConnectedEntitiesWithAdditionalInfo(item.Name, currentDepth, parentEntity, childEntity)));
            }
            else if (Options is { SearchParent: true, SearchChild: true })
            {
                // The third argument is searchChild, so this first list holds children, tagged
                // below with the selected entity as parent; the second holds parents. With both
                // directions off, this level stays empty.
                var parentEntities = GetConnectedEntities(selectedAction, ofType, true);
                var childEntities = GetConnectedEntities(selectedAction, ofType, false);

                entitiesWithParentAndChildInfo.AddRange(
                    parentEntities.Select(item => new ConnectedEntitiesWithAdditionalInfo(item.Name, currentDepth, selectedAction.Name, null)));

                entitiesWithParentAndChildInfo.AddRange(
                    childEntities.Select(item => new ConnectedEntitiesWithAdditionalInfo(item.Name, currentDepth, null, selectedAction.Name)));
            }

            if (!Options.IncludeBusinessVault)
            {
                // Filtering happens before expansion, so an entity of these types is dropped and
                // nothing is reached through it.
                var businessVaultTypes = DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes();
                entitiesWithParentAndChildInfo = entitiesWithParentAndChildInfo
                   .Where(item => !businessVaultTypes.Contains(GetObjectOrThrow(item.EntityName).EntityType))
                   .ToList();
            }

            if (!Options.IncludeAggregates)
            {
                entitiesWithParentAndChildInfo = entitiesWithParentAndChildInfo
                   .Where(item => GetObjectOrThrow(item.EntityName).EntityType != DataModelEntityType.Aggregate)
                   .ToList();
            }

            // This ends the recursion without deduplicating, so with MaxDepth 1 an entity that is
            // both a parent and a child of the root appears twice.
            if (depth == 1)
            {
                return entitiesWithParentAndChildInfo;
            }

            // Each distinct entity of this level is expanded one level deeper; iterating a
            // separate list lets the loop append to the working list.
            foreach (var entity in GetDistinct(entitiesWithParentAndChildInfo).ToList())
            {
                entitiesWithParentAndChildInfo.AddRange(GetConnectedEntities(GetObjectOrThrow(entity.EntityName), ofType, depth - 1));
            }

            // This level's entries come first, so deduplication keeps each entity at its smallest
            // level.
            return GetDistinct(entitiesWithParentAndChildInfo);

        }

        private IEnumerable<ConnectedEntitiesWithAdditionalInfo> GetDistinct(IEnumerable<ConnectedEntitiesWithAdditionalInfo> entities)
        {
            // The first entry per EntityName is kept in input order, e.g. B(1), C(1), B(2) becomes
            // B(1), C(1).
            var result = new List<ConnectedEntitiesWithAdditionalInfo>();

            foreach (var entity in entities.Where(entity => result.All(item => item.EntityName != entity.EntityName)))
            {
                result.Add(entity);
            }

            return result;
        }

        private IEnumerable<T> GetConnectedEntities(T rootEntity, DataModelEntityType ofType, bool searchChild)
        {
            // For children, the relationships where the root is the parent are read and their
            // child names taken; for parents, the reverse.
            var actions = searchChild ? Relationships.GetAllForParentAction(rootEntity.Name)
                : Relationships.GetAllForChildAction(rootEntity.Name);

            var result = new HashSet<T>();
            foreach (var entity in actions)
            {
                var entityName = searchChild ? entity.ChildObjectName : entity.ParentObjectName;
                // Names that do not resolve to T are skipped, not thrown on.
                var actionSegment = GetObject(entityName);
                if (actionSegment is null)
                {
                    continue;
                }

                if (actionSegment.EntityType == ofType || ofType == DataModelEntityType.All)
                {
                    result.Add(actionSegment);
                }
            }

            return result;
        }

        private T? GetObject(string name)
        {
            // Flow document lists hold wrappers whose ItemData is the object; the cast yields null
            // for anything not a T.
            if (Objects is FlowDocumentActionList documentActionList)
            {
                return documentActionList[name].ItemData as T;
            }

            return Objects[name] as T;
        }

        private T GetObjectOrThrow(string name)
        {
            var action = GetObject(name);
            if (action is null)
            {
                throw new InvalidOperationException(string.Format(Localizable.Messages.ActionNotFound.Text, name));
            }

            return action;
        }

        public static IEnumerable<ConnectedEntitiesWithAdditionalInfo> GetConnectedEntities(T rootEntity, IRelationshipList relationships)
        {
            // Options is not read here, so every entry gets level 1 and no type filter applies.
            var connectedActions = relationships.GetAllForAction(rootEntity.Name);
            var entities = new List<ConnectedEntitiesWithAdditionalInfo>();

            foreach (var connectedAction in connectedActions)
            {
                // Each relationship contributes both ends: the child tagged with the root as
                // parent and the parent tagged with the root as child.
                var connectedChild = new ConnectedEntitiesWithAdditionalInfo(connectedAction.ChildObjectName, 1, rootEntity.Name);
                entities.Add(connectedChild);
                var connectedParent = new ConnectedEntitiesWithAdditionalInfo(connectedAction.ParentObjectName, 1, childEntityName: rootEntity.Name);
                entities.Add(connectedParent);
            }

            // This drops the root's own end of each relationship, e.g. a link from the root to X
            // leaves only X with parent root; repeats are kept.
            entities.RemoveAll(item => item.EntityName == rootEntity.Name);

            return entities;
        }

        public class ConnectedEntitiesWithAdditionalInfo
        {
            public int? Depth { get; set; }
            public string EntityName { get; set; }
            public string? ParentEntityName { get; set; }

            public string? ChildEntityName { get; set; }

            public ConnectedEntitiesWithAdditionalInfo(string entityName, int? depth = null, string? parentEntityName = null, string? childEntityName = null)
            {
                EntityName = entityName;
                ParentEntityName = parentEntityName;
                ChildEntityName = childEntityName;
                Depth = depth;
            }

            /// <summary>
            /// The link prints as an arrow from parent to child: entity B with only parent A gives
            /// "A -&gt; B", with only child C gives "B -&gt; C", and with both or neither gives
            /// "B".
            /// </summary>
            public override string ToString()
            {
                return ParentEntityName == null ? ChildEntityName == null ? EntityName : $"{EntityName} -> {ChildEntityName}" :
                    ChildEntityName == null ? $"{ParentEntityName} -> {EntityName}" : EntityName;
            }
        }
    }
}
