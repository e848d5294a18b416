/*
 * Builds a bridge entity in a data-vault model for a chosen set of hub entities. The constructor
 * checks that the set is non-empty, holds only hubs, and is connected through link entities. It
 * then collects every link shared by at least two of those hubs. StartTask adds the bridge, copies
 * the key fields of those links and hubs into it, and relates it back to them. GetEntity finds an
 * existing bridge that was already built from the same hubs, in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataVault;

public class BridgeBuilder : BusinessVaultEntityBuilder
{
    public BridgeBuilder(DataModelDocument document, List<DataModelItemDataEntityTable> hubs, string description,
        string entityName = null) : base(document, description)
    {
        // A null list throws here, before any check; Hubs keeps a reference to the caller's list
        // rather than a copy.
        Hubs = hubs ?? throw new ArgumentNullException(nameof(hubs));

        // Verification has to come before GetLinks, so that links are only searched for in a
        // non-empty, hub-only set that is connected through links.
        VerifyHubsAsValidArgument(Hubs);

        Description = description;

        // Links is computed once, here; GetLinks throws when no link is shared by two or more
        // hubs, so construction fails.
        Links = GetLinks();

        // With no name given, a unique name is requested from the document's actions, based on the
        // sealed Keyword "Bridge".
        EntityName = entityName ?? document.Actions.GetUniqueName(Keyword);
    }

    public IEnumerable<DataModelItemDataEntityTable> Hubs { get; }
    public IEnumerable<DataModelItemDataEntityTable> Links { get; }
    public override string Description { get; }
    protected override sealed string Keyword => "Bridge";
    protected override string LoadedDate => "Snapshot";
    protected override string EntityName { get; }

    private void VerifyHubsAsValidArgument(IEnumerable<DataModelItemDataEntityTable> hubs)
    {
        hubs = hubs.ToList();

        if (!hubs.Any())
            throw new ArgumentException(Strings.ListOfP0IsEmpty, nameof(hubs));

        if (hubs.Any(hub => hub.EntityType != DataModelEntityType.DvHub))
            throw new ArgumentException(Messages.OnlyHubsCanBeUsedAsBridgeSources.Text);

        // IsBridgeable needs some selected hub from which the link-only search reaches every other
        // selected hub.
        if (!IsBridgeable(hubs.ToList()))
            throw new InvalidOperationException(Messages.SelectedHubsHaveNoDirectRelationshipThroughLink.Text);
    }

    public override void StartTask()
    {
        // The bridge must exist before fields are added to it, and the fields must exist before
        // AddRelationships looks them up through GetCorrespondingEntityField.
        AddEntity();

        AddLinkHashKeys();

        AddHubKeys();

        AddRelationships();

        AddEntityLoadDtsKey(Entity, false);

        MergeTransactionsInUndoStack();

        RaiseProgressEvent(string.Format(Strings.AddedBridgeEntityP0, EntityName), true);
    }

    private void AddRelationships()
    {
        RaiseProgressEvent(Strings.AddRelationship);

        // The bridge's item data is looked up by EntityName; a null result throws instead of
        // creating a relationship with no bridge.
        Modifier.AddRelationshipsWithoutChecksAndRepairs(Links.Select(link => CreatePrimaryRelationshipItem(GetItemData(EntityName) ?? throw new InvalidOperationException(), link).MarkAsGhost()));
        Modifier.AddRelationshipsWithoutChecksAndRepairs(Hubs.Select(CreateHubRelationships));
    }

    private FlowDocumentItemRelationship CreateHubRelationships(DataModelItemDataEntityTable hub)
    {
        // The elements pair each hub field (parent) with its bridge counterpart (child): the hub's
        // primary key first, then its business keys.
        var relationship = GetRelationship(Entity, hub).MarkAsGhost();

        var hubPrimaryKey = GetPrimaryKey(hub);
        relationship.Elements.Add(CreateRelationshipElement(hubPrimaryKey, GetCorrespondingEntityField(Entity, hubPrimaryKey)));

        // Select is lazy, so CreateRelationshipElement and its field stamping run during AddRange;
        // GetEntityBusinessKeys throws if the hub has none.
        var bridgeElements = GetEntityBusinessKeys(hub).Select(hubKey => CreateRelationshipElement(hubKey, GetCorrespondingEntityField(Entity, hubKey)));
        relationship.Elements.AddRange(bridgeElements);

        return relationship;

        // This captures relationship, so it can only run after relationship is assigned; it also
        // stamps the child field with the relationship id and the parent key id.
        FlowDocumentRelationshipElement CreateRelationshipElement(DbLayoutField parentKey, DbLayoutField childKey)
        {
            var element = new FlowDocumentRelationshipElement
            {
                ParentElement = parentKey.Name,
                ParentElementId = parentKey.UniqueId,
                ChildElement = childKey.Name,
                ChildElementId = childKey.UniqueId,
            };
            childKey.RelationshipId = relationship.UniqueId;
            childKey.PrimaryKeyFieldId = parentKey.UniqueId;

            return element;
        }
    }


    /// <summary>
    /// Each common link's primary key becomes a BusinessKeyHash field on the bridge, with its names
    /// passed through GetUniqueFieldName together with the link's table name.
    /// </summary>
    private void AddLinkHashKeys()
    {
        RaiseProgressEvent(Strings.AddingLinkHashKeys);

        Links.ForEach(
            link =>
            {
                var primaryKeyField = GetPrimaryKey(link);
                AddField(primaryKeyField, Entity, new(
                    true,
                    ScdFieldType.BusinessKeyHash,
                    false,
                    GetUniqueFieldName(primaryKeyField.ColumnName, link.TableInfo.Name),
                    GetUniqueFieldName(primaryKeyField.Name, link.TableInfo.Name)));
            });
    }

    /// <summary>
    /// Fields are added per hub, in Hubs order, with the business keys first and then the hub's
    /// hash key.
    /// </summary>
    private void AddHubKeys()
    {
        void AddHubHk(DataModelItemDataEntityTable hub)
        {
            var primaryKeyField = GetPrimaryKey(hub);
            AddField(primaryKeyField, Entity, new(
                true,
                ScdFieldType.BusinessKeyHash,
                true,
                GetUniqueFieldName(primaryKeyField.ColumnName, hub.TableInfo.Name),
                GetUniqueFieldName(primaryKeyField.Name, hub.TableInfo.Name), null, false));
        }

        void AddHubBks(DataModelItemDataEntityTable hub)
        {
            // A hub with no business keys throws here, after fields from earlier hubs and links
            // have already been added.
            GetEntityBusinessKeys(hub).ForEach(
                key => AddField(key, Entity, new(
                    false,
                    ScdFieldType.NotUsed,
                    false,
                    GetUniqueFieldName(key.ColumnName, hub.TableInfo.Name),
                    GetUniqueFieldName(key.Name, hub.TableInfo.Name), null, false)));
        }

        RaiseProgressEvent(Strings.AddHubBusinessKeysToBridge);
        foreach (var hub in Hubs)
        {
            AddHubBks(hub);
            AddHubHk(hub);
        }
    }

    private void AddEntity()
    {
        RaiseProgressEvent(Strings.AddingBridgeEntityP0, EntityName);
        
        // When refreshing, the bridge is expected to exist already, so it is neither created nor
        // checked for duplicates.
        if(IsRefreshing)
            return;

        if(EntityExists())
            throw new InvalidOperationException(Messages.BridgeAlreadyExistsInPath.Text);

        // The current transaction id is recorded before the bridge is added.
        FirstTransactionId = Modifier.Txn.UniqueId;

        // The first hub's action is passed along when the bridge is added.
        var bridge = AddEntity(EntityName, DataModelEntityType.Bridge, Actions[Hubs.First().Name]);
        SetDimensionTypeToTime(bridge);
    }

    private static IEnumerable<DbLayoutField> GetEntityBusinessKeys(DataModelItemDataEntityTable entity)
    {
        var businessKeys = GetBusinessKeys(entity).ToList();

        if (businessKeys.Count == 0)
            throw new ArgumentException(string.Format(Messages.EntityP0HasNoBusinessKeys.Text, entity.Name));

        return businessKeys;
    }

    protected override DataModelItemDataEntityTable GetEntity() => GetBridgeEntity(Hubs.ToList());

    private DataModelItemDataEntityTable GetBridgeEntity(ICollection<DataModelItemDataEntityTable> hubsInPath)
    {
        var bridges = new List<DataModelItemDataEntityTable>();
        
        // A bridge connected to n of the selected hubs is added n times, and the grouping below
        // uses that count: for hubs A and B, bridge X reached from both appears twice and is kept,
        // while Y reached only from A appears once and is dropped.
        foreach (var links in hubsInPath.Select(GetBridgeEntities))
            bridges.AddRange(links);
        
        // A bridge counts as matching only if every selected hub reached it, so its group size
        // equals the hub count, and the hubs it is populated from (the parents of its hub
        // relationships) match the selected hubs by name in the same order.
        bridges = bridges
            .GroupBy(bridge => bridge)
            .Where(group => group.Count() == hubsInPath.Count)
            .Select(group => group.Key)
            .Where(bridge => Relationships
                .Where(relationship => relationship.ChildActionName == bridge.Name
                                       && Actions.ContainsEntity(relationship.ParentActionName)
                                       && GetItemData(Actions[relationship.ParentActionName]).EntityType == DataModelEntityType.DvHub)
                .Select(relationship => relationship.ParentActionName)
                .SequenceEqual(hubsInPath.Select(entity => entity.Name))).ToList();

        // More than one match throws; no match returns null.
        if (bridges.Count() > 1)
            throw new InvalidOperationException(Messages.MultipleBridgeExistInPath.Text);
       
        return bridges.FirstOrDefault();
    }

    private IEnumerable<DataModelItemDataEntityTable> GetLinks() => GetLinks(Hubs.ToList());

    /// <summary>
    /// A link counts as common when more than one selected hub connects to it. For hubs A, B and C,
    /// link L1 joining A and B counts 2 and is kept, while L2 joined only to C counts 1 and is
    /// skipped.
    /// </summary>
    private IEnumerable<DataModelItemDataEntityTable> GetLinks(List<DataModelItemDataEntityTable> hubsInPath)
    {
        var commonLinks = new List<DataModelItemDataEntityTable>();

        hubsInPath.ForEach(
            hub =>
            {
                foreach (var link in GetLinkEntities(hub))
                {
                    // A link that was already added is not counted again, so each link appears
                    // once, in the order in which the hubs first reach it.
                    if (commonLinks.Contains(link))
                        continue;

                    var commonLinkCount = hubsInPath.Count(x => GetLinkEntities(x).Contains(link));
                    if (commonLinkCount > 1)
                        commonLinks.Add(link);
                }
            });

        if (!commonLinks.Any())
            throw new InvalidOperationException(Messages.NoCommonLinkEntityFoundInPath.Text);

        return commonLinks;
    }

    private IEnumerable<DataModelItemDataEntityTable> GetBridgeEntities(DataModelItemDataEntityTable entity)
        => Traverser.GetConnectedEntities(entity, DataModelEntityType.Bridge);

    private IEnumerable<DataModelItemDataEntityTable> GetLinkEntities(DataModelItemDataEntityTable hub)
        => Traverser.GetConnectedEntities(hub, DataModelEntityType.DvLink);

    /// <summary>
    /// Determine if a list of hubs can be connected through
    /// a bridge entity using only link entities.
    /// </summary>
    /// <param name="hubs">The list of hubs</param>
    /// <returns>true if can be bridged, otherwise false</returns>
    private bool IsBridgeable(ICollection<DataModelItemDataEntityTable> hubs)
        => hubs.Select(hub => TraceEntityConnectors(hub, hubs)).Any(connectedEntities => connectedEntities.Count == hubs.Count
            && hubs.All(connectedEntities.Contains));

    /// <summary>
    /// Applies depth-first search to find out all hubs that
    /// can be connected through a bridge using only link entities. 
    /// Once all hubs are traced if the total number matches
    /// the total number of hubs passed to the method, then
    /// a bridge entity can be created.
    /// </summary>
    /// <param name="hub">Starting entity</param>
    /// <param name="hubs">The list of hubs</param>
    /// <returns>List of entities in path</returns>
    private List<DataModelItemDataEntityTable> TraceEntityConnectors(DataModelItemDataEntityTable hub, ICollection<DataModelItemDataEntityTable> hubs)
    {
        // The start hub counts as reached before any search.
        var connectedEntities = new List<DataModelItemDataEntityTable> { hub };
        var exploredEntities = new List<DataModelItemDataEntityTable>();

        var stack = new Stack<DataModelItemDataEntityTable>();
        stack.Push(hub);

        while (stack.Count > 0)
        {
            var entity = stack.Pop();

            // An entity can be pushed several times before it is popped, and this skip prevents
            // exploring it twice.
            if (exploredEntities.Contains(entity))
                continue;

            exploredEntities.Add(entity);

            var connectedEntitiesInPath = GetConnectedEntitiesInPath(entity);

            foreach (var connectedEntity in connectedEntitiesInPath)
            {
                if (exploredEntities.Contains(connectedEntity))
                    continue;

                stack.Push(connectedEntity);

                // Links stay on the stack, so the search moves on from them.
                if (connectedEntity.EntityType != DataModelEntityType.DvHub)
                    continue;

                if (hubs.Contains(connectedEntity))
                {
                    if (!connectedEntities.Contains(connectedEntity))
                        connectedEntities.Add(connectedEntity);
                }
                else
                    stack.Pop();
            }
        }

        return connectedEntities;
    }

    private IEnumerable<DataModelItemDataEntityTable> GetConnectedEntitiesInPath(DataModelItemDataEntityTable entity)
    {
        // The search alternates between entity types: from a hub it goes to its links, and from
        // anything else it goes to hubs.
        return entity.EntityType == DataModelEntityType.DvHub
            ? Traverser.GetConnectedEntities(entity, DataModelEntityType.DvLink)
            : Traverser.GetConnectedEntities(entity, DataModelEntityType.DvHub);
    }
}
