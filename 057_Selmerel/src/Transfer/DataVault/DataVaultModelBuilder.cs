/*
 * Reshapes a data model document into Data Vault form. StartTask first builds a hub and an
 * optional satellite for each eligible table or fact, recording each table-to-hub mapping in
 * _actionToHub. It then turns each two-parent, childless intersection table into a link between
 * its parents' hubs. Next it adds a link for every other eligible relationship taken from a clone
 * of the document made at construction, and finally removes the original tables and facts. Links
 * can only be wired to hubs that already exist, so this order matters. ConnectToNextPossibleFact
 * and AddSystemGeneratedKey are separate public operations on the same working document.
 */
using System.Diagnostics.CodeAnalysis;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.DataVault;

/// <summary>
/// With the error flag set to true, any reference to this type fails to compile, and the message
/// points callers to DataVaultModelBuilder2.
/// </summary>
[Obsolete($"Please use {nameof(DataVaultModelBuilder2)} instead.", true)]
public class DataVaultModelBuilder : DataModelModifier
{
    private const string OperationDescription = "Data Vault Model Builder";
    private DataVaultModelBuilderOptions Options { get; }
    private DataModelDocument OriginalDocument { get; }
    /// <summary>
    /// Maps a source table or fact name to the name of the hub built for it. It is written at the
    /// end of AddHubAndSatellite and read by GetFromActionToHub when links are wired.
    /// </summary>
    private Dictionary<string, string> _actionToHub = [];
    protected DataModelTraverser<DataModelItemDataEntityTable> Traverser { get; }

    public DataVaultModelBuilder(DataModelDocument document, DataVaultModelBuilderOptions options)
        : base(document, OperationDescription)
    {
        // The clone is taken before StartTask changes anything, so the link pass iterates the
        // relationships as they were at construction. Hub, satellite and link relationships added
        // along the way are not included.
        OriginalDocument = document.CloneWithXmlSerialization(false);
        Options = options;
        Traverser = new DataModelTraverser<DataModelItemDataEntityTable>(document);
    }

    /// <summary>
    /// This is re-evaluated on every enumeration against the current Actions. Hubs (Dimension),
    /// satellites (Attribute) and links (Bridge) never qualify, and names listed in
    /// Options.ActionsToExclude are skipped.
    /// </summary>
    private IEnumerable<FlowDocumentItemAction> EligibleEntities => Actions.Where(item => !Options.ActionsToExclude.Contains(item.Name)
                                                                                    && GetEntityType(item) is DataModelEntityType.Table or DataModelEntityType.Fact);



    public override void StartTask()
    {
        RaiseProgressEvent("Starting Data Vault Model Builder.");

        // Both lookups are taken before any entity is added, and the local IsManyToManyTable reads
        // them.
        var byChild = Relationships.GetByChild();
        var byParent = Relationships.GetByParent();

        // Hubs must exist before any link is built, because AddOrUpdateLink resolves both ends
        // through _actionToHub.
        EligibleEntities.Where(item => !IsManyToManyTable(item.Name))
            .ForEach(AddHubAndSatellite);

        // We need to account for many to many relationships here where the intersecting table would identify as bridge
        EligibleEntities.Where(item => IsManyToManyTable(item.Name)).ForEach(manyToManyAction =>
        {
            // IsManyToManyTable guarantees exactly two entries here. Their two parents become the
            // ends of a synthetic relationship. For example, OrderDetails with parents Orders and
            // Products yields Orders as parent and Products as child.
            var connectedAction = byChild[manyToManyAction.Name];
            var tableRelationship = new FlowDocumentItemRelationship
            {
                ParentActionName = connectedAction[0].ParentActionName, 
                ChildActionName = connectedAction[1].ParentActionName,
            };

            // Both parent tables must be eligible; otherwise the intersection table gets no link
            // and no satellite.
            if(!IsEligible(tableRelationship)) return;

            // The link takes the intersection table's name rather than Parent_Child. The
            // intersection table gets no hub of its own.
            var linkBridge = AddOrUpdateLink(tableRelationship, manyToManyAction.Name);
            
            // The intersection table's non-key fields go into a satellite hung off the link
            // instead of a hub.
            if (IsSatelliteNeeded(manyToManyAction))
                AddSatellite(manyToManyAction, linkBridge);
        });

        // Relationships whose child is an intersection table were already covered by the link
        // above, so they are skipped here.
        OriginalDocument.Relationships
            .Where(IsEligible)
            .Where(item => !IsManyToManyTable(item.ChildActionName))
            .ForEach(item => AddOrUpdateLink(item));

        // Remove fact connects
        Actions.Where(action => GetEntityType(action) is DataModelEntityType.Table or DataModelEntityType.Fact)
               .ForEach(Remove);

        NotifyObservers();
        RaiseProgressEvent("Data Vault Model Builder completed.", true);

        return;

        // if the table is identified as bridge we would want to double check since the table might not
        // actually be a bridge but rather an intersection resulting in a many to many relationship
        // e.g an Orders --- OrderDetails --- Products scenario where OrderDetails is identified as bridge
        // table since both foreign keys are composite keys
        bool IsManyToManyTable(string actionName)
        {
            // With Orders -> OrderDetails <- Products, OrderDetails has two parent relationships
            // and no children, so it returns true. A third parent, or any child, makes it false.
            return byChild.TryGetValue(actionName, out var child) 
                   && child.Count == 2 // has 2 parents
                   && !byParent.ContainsKey(actionName); // has no children
        }
    }

    /// <summary>
    /// Returns null when the action has no hub, for example because it was excluded, is an
    /// intersection table or was never processed. It also returns null when the recorded hub name
    /// is no longer found in Actions.
    /// </summary>
    private FlowDocumentItemAction GetFromActionToHub(string actionName)
    {
        if(_actionToHub.TryGetValue(actionName, out var hubName))
            return Actions.FirstOrDefault(item => item.Name == hubName);

        return null;
    }

    /// <summary>
    /// When a link with the resolved name already exists it is reused rather than created again.
    /// Relationships, key tagging, indexing and business keys are applied only when both ends
    /// resolve to hubs.
    /// </summary>
    private FlowDocumentItemAction AddOrUpdateLink(FlowDocumentItemRelationship relationship, string name = null)
    {
        var linkName = GetLinkName(relationship, name);
        var fromAction = GetFromActionToHub(relationship.ParentActionName);
        var toAction = GetFromActionToHub(relationship.ChildActionName);

        var link = Actions.Contains(linkName)
                       ? Actions[linkName]
                       : AddLinkActionWithFields(relationship, name);

        // If either end has no hub, the link keeps only the fields added by AddLinkFields.
        if (fromAction is null || toAction is null) return link;

        AddLinkRelationships(link, fromAction, toAction);
        // This runs after AddLinkRelationships, so any foreign key fields present on the link at
        // this point are tagged Foreign_Key_Field. The next call then indexes exactly those
        // fields.
        AssignScdTypeToForeignKeys(link, ScdFieldType.Foreign_Key_Field);
        AddIndexToHubKeys(GetItemData(link));

        if (!Options.AddBusinessKeysToLinks) return link;

        AddKeysToLink(fromAction);
        AddKeysToLink(toAction);

        return link;

        void AddIndexToHubKeys(DataModelItemDataEntityTable entity)
            => entity.DbFields.Where(f => f.ScdFieldType is ScdFieldType.Foreign_Key_Field).ForEach(e => entity.AddIndex(e));


        // Copies each BusinessKey field of the hub into the link as a LinkBusinessKey, prefixed
        // with the relationship's parent alias. For example, alias Cust and key Code give
        // Cust_Code. First throws if no relationship from this hub to the link exists.
        void AddKeysToLink(FlowDocumentItemAction parent)
        {
            var linkItemData = GetItemData(link);
            var parentItemData = (DataModelItemDataEntityTable)parent.ItemData;
            var rs = Relationships.First(item => item.ParentActionName == parent.Name && item.ChildActionName == link.Name);
            var bkKeys = parentItemData.DbFields.Where(item => item.ScdFieldType == ScdFieldType.BusinessKey)
                                       .Select(item => new DbLayoutField(item)
                                       {
                                           Name = $"{rs.ParentAlias}_{item.Name}",
                                           IsPrimaryKey = false,
                                           IsForeignKey = false,
                                           ScdFieldType = ScdFieldType.LinkBusinessKey,
                                       });

            // The projection is cloned once more here, so each added field is a fresh object.
            foreach (var bkKey in bkKeys.Select(item => new DbLayoutField(item)))
            {
                // The name returned by the link layout's GetUniqueName is written to both Name and
                // ColumnName before the field is added.
                bkKey.Name = bkKey.ColumnName = linkItemData.DbLayout.GetUniqueName(bkKey.Name);
                linkItemData.DbLayout.Fields.Add(bkKey);
            }
        }
    }

    private FlowDocumentItemAction AddLinkActionWithFields(FlowDocumentItemRelationship relationship, string name = null)
    {
        var actionName = GetLinkName(relationship, name);

        var link = CreateEntity(actionName, DataModelEntityType.Bridge);
        AddAction(link);
        AddLinkFields(link);

        return link;
    }

    /// <summary>
    /// With no explicit name the base is Parent_Child, for example Customer_Order. Options.GetName
    /// then formats it for a Bridge entity.
    /// </summary>
    private string GetLinkName(FlowDocumentItemRelationship relationship, string name = null)
    {
        name ??= $"{relationship.ParentActionName}_{relationship.ChildActionName}";

        var actionName = Options.GetName(name, DataModelEntityType.Bridge);

        return actionName;
    }

    /// <summary>
    /// Field order on a link is the surrogate key first, then the optional load source, then the
    /// optional first-loaded date.
    /// </summary>
    private void AddLinkFields(FlowDocumentItemAction link)
    {
        var itemData = GetItemData(link);

        var surrogateKey = BuildSurrogateKey(link.Name);
        itemData.DbLayout.Fields.Add(surrogateKey);

        if (Options.AddLoadSourceFieldToLinks)
            AddField(link, Options.LoadSourceDomain);

        if (Options.AddFirstLoadedDateToLinks)
            AddLoadedDateField(link, Options.FirstLoadedDateFieldName);
    }

    /// <summary>
    /// The parent hub is always related to the link. The child hub is related only if the traverser
    /// does not already find it among the link's connected Dimension entities.
    /// </summary>
    private void AddLinkRelationships(FlowDocumentItemAction link, INamed parentHub, INamed childHub)
    {
        AddRelationship(parentHub.Name, link.Name, RelationshipType.DataFlow);

        var connected = Traverser.GetConnectedEntities(GetItemData(link), DataModelEntityType.Dimension);
        if (connected.Any(item => item.Name == childHub.Name))
            return;

        AddRelationship(childHub.Name, link.Name, RelationshipType.DataFlow);
    }

    /// <summary>
    /// The PrimaryKey default is what AddSatellite relies on; links pass Foreign_Key_Field
    /// explicitly.
    /// </summary>
    private void AssignScdTypeToForeignKeys(FlowDocumentItemAction action, ScdFieldType scdFieldType = ScdFieldType.PrimaryKey)
        => GetForeignKeys(action).ForEach(field => field.ScdFieldType = scdFieldType);

    private IEnumerable<DbLayoutField> GetForeignKeys(FlowDocumentItemAction action)
        => GetItemData(action).DbFields.Where(f => f.IsForeignKey);

    /// <summary>
    /// The action must exist, be enumerated by EligibleEntities and be a Table or Fact. The last
    /// test repeats the type condition inside EligibleEntities.
    /// </summary>
    private bool IsEligible(string actionName)
        => Actions.Contains(actionName) && EligibleEntities.Contains(Actions[actionName]) && GetEntityType(Actions[actionName]) is DataModelEntityType.Table or DataModelEntityType.Fact;

    private bool IsEligible(FlowDocumentItemRelationship relationship)
        => IsEligible(relationship.ParentActionName) 
           && IsEligible(relationship.ChildActionName);

    /// <summary>
    /// Hub business keys are the source's primary key fields that are not also foreign keys. The
    /// hub's fields are added in this order: business keys, optional load source, optional
    /// first-loaded date, then the surrogate key.
    /// </summary>
    private void AddHubAndSatellite(FlowDocumentItemAction action)
    {
        RaiseProgressEvent(string.Format(Localizable.Strings.ProcessingEntityP0, action.Name));

        var actionName = Options.GetName(action.Name, DataModelEntityType.Dimension);
        var itemData = GetItemData(action);
        // Materialised once, so the key set is fixed before the hub is built.
        var primaryKeyFields = itemData.DbLayout.PrimaryKeyFields.ToArray();

        var hub = CreateEntity(actionName, DataModelEntityType.Dimension);
        var hubItemData = GetItemData(hub);

        var hubKeys = primaryKeyFields
                     .Where(field => !field.IsForeignKey);

        hubKeys.ForEach(key =>
        {
            // Each key is cloned, so changing its flags leaves the source table's own field
            // untouched.
            var hubKey = key.CloneWithXmlSerialization(false);

            hubKey.IsPrimaryKey = hubKey.IsSystemGenerated = false;
            hubKey.ScdFieldType = ScdFieldType.BusinessKey;
            hubKey.IsForeignKey = false;
            hubItemData.DbLayout.Fields.Add(hubKey);
        });

        if (Options.AddLoadSourceFieldToHubs)
            AddField(hub, Options.LoadSourceDomain);

        if (Options.AddFirstLoadedDateToHubs)
            AddLoadedDateField(hub, Options.FirstLoadedDateFieldName);

        var surrogateKey = BuildSurrogateKey(hub.Name);
        hubItemData.DbLayout.Fields.Add(surrogateKey);

        AddAction(hub);

        // build satellite if there are any attributes to it
        if (IsSatelliteNeeded(action))
            AddSatellite(action, hub);

        // This is recorded last, after the hub and any satellite have been added.
        _actionToHub[action.Name] = hub.Name;
    }

    /// <summary>
    /// The parent is a hub or, for an intersection table, a link. The satellite's foreign keys are
    /// tagged PrimaryKey, and only the first of them is also flagged IsPrimaryKey.
    /// </summary>
    private void AddSatellite(FlowDocumentItemAction action, FlowDocumentItemAction parent)
    {
        var satellite = BuildSatellite(action);
        AddAction(satellite);
        AddRelationship(parent.Name, satellite.Name, RelationshipType.DataFlow);
        AssignScdTypeToForeignKeys(satellite);
        var foreignKey = GetForeignKeys(satellite).FirstOrDefault(f => f.ScdFieldType == ScdFieldType.PrimaryKey);
        if (foreignKey != null)
            foreignKey.IsPrimaryKey = true;
    }

    private void AddField(FlowDocumentItemAction action, Domain domain)
    {
        // A null domain adds nothing, so an unset LoadSourceDomain or RecordHashDomain option
        // silently skips the field.
        if (domain is null) return;

        var items = GetItemData(action);

        var field = new DbLayoutField
        {
            Name = domain.Name,
            DataType = domain.DataType,
            Length = domain.Length,
            CoreDbType = domain.CoreDbType,
            DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor
                                   .GetDbDataType(domain, DbInfo, false).Name,
        };

        // The SCD role is chosen by comparing against the two option domains; any other domain
        // keeps the field's default ScdFieldType.
        if (domain == Options.LoadSourceDomain)
            field.ScdFieldType = ScdFieldType.LoadSourceName;
        else if (domain == Options.RecordHashDomain)
            field.ScdFieldType = ScdFieldType.SatelliteHash;

        items.DbLayout.Fields.Add(field);
    }

    private void AddLoadedDateField(FlowDocumentItemAction action, string name = null)
    {
        var items = GetItemData(action);
        // On a satellite (Attribute) the loaded date becomes part of the primary key. On hubs and
        // links it does not.
        var isPrimaryKeys = items.EntityType == DataModelEntityType.Attribute;
        var lastUpdated = new DbLayoutField
        {
            Name = name ?? Options.FirstLoadedDateFieldName,
            ScdFieldType =  ScdFieldType.FirstLoadedDate,
            DataType = DataType.Date,
            CoreDbType = CoreDbType.DateTime,
            IsPrimaryKey = isPrimaryKeys,
        };
        lastUpdated.DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor
                                           .GetDbDataType(lastUpdated, DbInfo, false).Name;

        // Only links index this date field.
        if (items.EntityType == DataModelEntityType.Bridge)
            items.AddIndex(lastUpdated);

        items.DbLayout.Fields.Add(lastUpdated);
    }

    private FlowDocumentItemAction BuildSatellite(FlowDocumentItemAction action)
    {
        var items = GetItemData(action);
        var actionName = Options.GetName(action.Name, DataModelEntityType.Attribute);
        var satellite = CreateEntity(actionName, DataModelEntityType.Attribute);
        var satelliteItemData = GetItemData(satellite);

        // The non-key fields are added to the satellite without cloning, unlike the hub keys, and
        // their ScdFieldType is set to Attribute.
        var remainingFields = items.DbLayout.DbFields.Where(item => item is { IsPrimaryKey: false, IsForeignKey: false });

        remainingFields.ForEach(item =>
        {
            item.ScdFieldType = ScdFieldType.Attribute;
            satelliteItemData.DbLayout.Fields.Add(item);
        });

        if (Options.AddLoadSourceFieldToSatellites)
            AddField(satellite, Options.LoadSourceDomain);

        if (Options.AddLoadedDateToSatellites)
            AddLoadedDateField(satellite, Options.LoadedDateFieldName);

        if (Options.AddRecordHashToSatellites)
            AddField(satellite, Options.RecordHashDomain);

        return satellite;
    }

    private bool IsSatelliteNeeded(FlowDocumentItemAction action)
    {
        var items = GetItemData(action);

        // A satellite is needed when some field is neither primary nor foreign key. For example, 5
        // fields of which 2 are keys gives 2 < 5, so it returns true; 2 fields that are both keys
        // gives false.
        var systemFields = items.DbLayout.DbFields.Count(item => item.IsPrimaryKey || item.IsForeignKey);
        return systemFields < items.DbLayout.Fields.Count;
    }

    private DbLayoutField BuildSurrogateKey(string actionName)
    {
        var sk = Options.GetSurrogateKeyName(actionName);
        var surrogateKey = new DbLayoutField
        {
            IsPrimaryKey = true,
            Name = sk,
            ColumnName = sk,
        };

        // Sequential keys are system-generated Int32 fields with the Default SCD type. Any other
        // key type yields a Char key of HashSurrogateKeyLength tagged PrimaryKey.
        if (Options.SurrogateKeyType is DataVaultSurrogateKeyType.Sequential)
        {
            surrogateKey.DataType = DataType.Integer;
            surrogateKey.CoreDbType = CoreDbType.Int32;
            surrogateKey.IsSystemGenerated = true;
            surrogateKey.ScdFieldType = ScdFieldType.Default;
        }
        else
        {
            surrogateKey.DataType = DataType.String;
            surrogateKey.CoreDbType = CoreDbType.Char;
            surrogateKey.Length = Options.HashSurrogateKeyLength;
            surrogateKey.ScdFieldType = ScdFieldType.PrimaryKey;
        }

        surrogateKey.DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor
                                            .GetDbDataType(surrogateKey, DbInfo, false).Name;

        return surrogateKey;
    }

    public void ConnectToNextPossibleFact(string dimName)
    {
        var hubPathsToReassign = new List<List<FlowDocumentItemRelationship>>();
        // Each relationship whose child is dimName is searched from its own clone of the
        // dictionary values and then marked Visited.
        if (RelationshipsByChild.TryGetValue(dimName, out var childRelationshipsWithDuplicateCheck))
            foreach (var item in childRelationshipsWithDuplicateCheck)
            {
                var relationshipsByChildClone = RelationshipsByChild.ToDictionary(x => x.Key,
                                                                                  x =>
                                                                                      x.Value
                                                                                       .CloneObject());
                hubPathsToReassign.AddRange(GetNextPossibleFactPaths(item.Relationship,
                                                                     relationshipsByChildClone));
                item.Visited = true;
            }

        // All paths are collected before any change is made. Each path's last relationship is then
        // removed and re-added against the child of the path's first relationship.
        foreach (var path in hubPathsToReassign)
        {
            Remove(path.Last(), false);
            AddRelationship(path.Last(), path.First().ChildActionName);
        }
    }

    public void AddSystemGeneratedKey(string actionName, string suffix = "Key")
    {
        var action = GetWorkingAction(actionName);
        var existing = action.CloneWithXmlSerialization(false);
        var afterItemData = GetItemData(action);
        var layout = afterItemData.DbLayout;
        // Outgoing relationships are captured before removal so that they can be proposed again
        // once the new key exists.
        var relationships = Document.Relationships.GetAllForParentAction(actionName).ToArray();

        relationships.ForEach(item => Remove(item, true));

        // Existing key and system-generated flags are cleared so that the new field is the only
        // primary key.
        layout.DbFields.Where(item => item.IsSystemGenerated)
            .ForEach(item => item.IsSystemGenerated = false);
        layout.DbFields.Where(item => item.IsPrimaryKey)
            .ForEach(item => item.IsPrimaryKey = false);

        // The name is the table name with spaces replaced by underscores, plus the suffix. The
        // suffix is upper-cased when the name ends in a capital letter: Order Line gives
        // Order_LineKey, and CUSTOMER gives CUSTOMERKEY.
        DbLayoutField NewKey() => new()
        {
            Name = afterItemData.TableInfo.Name.Replace(" ", "_")
                 + (char.IsUpper(afterItemData.TableInfo.Name[^1]) ? suffix.ToUpper() : suffix),
            DataType = DataType.Integer,
            DbDataTypeName = Document.DbInfo == null
                                 ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Int32].Name
                                 : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Int32].Name,
            IsPrimaryKey = true,
            IsSystemGenerated = true,
        };

        var newKey = NewKey();
        newKey.Name = layout.GetUniqueName(newKey.Name);

        layout.Fields.Add(newKey);
        layout.UpdateFieldDependencies(newKey);

        // The clone taken before any change is passed along with the changed action.
        UpdateAction(action, existing);

        relationships.ForEach(existing =>
        {
            // Self relationships are not proposed again.
            if (existing.IsSelfRelationship)
                return;

            var duplicate = new DbRelationship
            {
                Cardinality = RelationshipCardinality.OneToMany,
                ParentObjectName = existing.ParentActionName,
                ChildObjectName = existing.ChildActionName,
                RelationshipType = existing.RelationshipType,
                ChildAlias = existing.ChildAlias,
                ParentAlias = existing.ParentAlias,
            };

            // Each captured relationship is re-proposed as one-to-many, keeping its names, aliases
            // and relationship type.
            BuildProposedRelationship(new FlowDocumentItemRelationship(duplicate));
        });
    }
}
