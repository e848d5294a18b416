/*
 * Builds an effectivity satellite for a data vault link: StartTask creates the satellite entity,
 * copies the link's hash key, the chosen driver keys and the remaining link fields, ties the
 * satellite to the link with a relationship over the driver keys, then adds EffectiveFrom,
 * EffectiveTo and an active flag before merging the transactions in the undo stack. Each step adds
 * to Entity, and GetEntity picks the satellite out of the entities connected to the link, either
 * by name or by its driver-key fields. The order matters, since the relationship looks up driver
 * keys that AddDriverKeys has already put on the satellite. When refreshing, no entity is created
 * and the later steps work on the existing one.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataVault;

/// <summary>
/// Represents the Effectivity Satellite object in the business vault.
/// In contrast to the normal satellite, it doesn't have any attributes. It is used primarily to determine time ranges
/// during which relationship is generated between hubs of data vault, when they are loaded incrementally
/// </summary>
public class EffectivitySatelliteBuilder : BusinessVaultEntityBuilder
{
    public override string Description => Strings.AddDataVaultEffectivitySatellite;
    /// <summary>
    /// Appended to the link name to form the default entity name, so a link named Orders gives
    /// OrdersEfSat before GetUniqueName is applied.
    /// </summary>
    protected override string Keyword => "EfSat";
    protected override string LoadedDate => "LoadedDate";
    protected override string EntityName { get; }
    private DataModelItemDataEntityTable Link { get; }
    private IEnumerable<DbLayoutField> DriverKeys { get; }

    public EffectivitySatelliteBuilder(DataModelDocument document, DataModelItemDataEntityTable link,
        IEnumerable<DbLayoutField> driverKeys, string entityName = null) : base(document, "Building effectivity satellite")
    {
        ArgumentNullException.ThrowIfNull(link);
        ArgumentNullException.ThrowIfNull(driverKeys);

        Link = link;
        DriverKeys = driverKeys;
        // An explicit entityName is used as given; otherwise the default name is made unique
        // against the names of all actions in the document.
        if (entityName is not null)
        {
            EntityName = entityName;
        }
        else
        {
            var satelliteEntityName = link.Name + Keyword;
            EntityName = GetUniqueName(satelliteEntityName, Document.ActionNames.ToList());
        }
    }

    public override void StartTask()
    {
        AddEntity();
        AddLinkHashKey();
        AddDriverKeys();
        AddDrivenKeys();
        // Must follow AddDriverKeys: each relationship element looks up its driver key by name in
        // the satellite, and that lookup throws if the field is absent.
        AddRelationship();
        AddEffectivityDates();
        AddActiveFlag();
        MergeTransactionsInUndoStack();
    }

    private void AddDrivenKeys()
    {
        RaiseProgressEvent(Strings.AddingDrivenKeys);
        // Loaded-date and link-hash-key fields are technical columns, not driven keys; the link
        // hash key is added separately by AddLinkHashKey.
        var nonDrivingFieldTypes = new[] { ScdFieldType.SatelliteLoadedDateKey, ScdFieldType.LinkHashKey };
        // Example: link fields HashKey (LinkHashKey), LoadedDate, CustomerHk and ProductHk with
        // driver key CustomerHk leave only ProductHk, which keeps its own ScdFieldType.
        var fieldsToAdd = Link.DbFields.Where(f => !nonDrivingFieldTypes.Contains(f.ScdFieldType) &&
                                                   DriverKeys.All(key => key.Name != f.Name));
        fieldsToAdd.ForEach(key => { AddField(key, Entity, new FieldOptions { ScdFieldType = key.ScdFieldType }); });
    }

    private void AddSurrogateKey()
    {
        // Builds a non-null 32-bit integer column (Length is sizeof(uint), which is 4) and asks
        // the current provider's type processor for its database type name before adding it as the
        // surrogate key.
        var surrogateKeyField =
            new DbLayoutField
            {
                Name = Strings.SurrogateKey,
                ColumnName = Strings.SurrogateKey,
                AllowsNull = false,
                DataType = DataType.Integer,
                Length = sizeof(uint),
                CoreDbType = CoreDbType.Int32
            };

        surrogateKeyField.DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor
            .GetDbDataType(surrogateKeyField, DbInfo).Name;

        AddField(surrogateKeyField, Entity, new FieldOptions
        {
            IsKey = true,
            ScdFieldType = ScdFieldType.SurrogateKey
        });
    }

    private void AddDriverKeys()
    {
        // Driver keys get IsKey false, so they stay out of the satellite key; their
        // EffectivitySatelliteDriverKey type is what GetEntity matches on.
        DriverKeys.ForEach(key =>
        {
            AddField(key, Entity,
                new FieldOptions { IsKey = false, ScdFieldType = ScdFieldType.EffectivitySatelliteDriverKey });
        });
    }

    private void AddActiveFlag()
    {
        // Small integer flag that defaults to and marks active as 1 and inactive as 0; it is added
        // as part of the key.
        var activeFlagField =
            new DbLayoutField
            {
                Name = Strings.Active,
                ColumnName = Strings.Active,
                AllowsNull = false,
                DefaultValue = "1",
                ActiveValue = "1",
                InactiveValue = "0",
                DataType = DataType.Integer,
                Length = 1,
                CoreDbType = CoreDbType.Int16
            };

        activeFlagField.DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor
            .GetDbDataType(activeFlagField, DbInfo).Name;

        AddField(activeFlagField, Entity,
            new FieldOptions { IsKey = true, ScdFieldType = ScdFieldType.EffectivitySatelliteActiveFlagKey });
    }

    private void AddEntity()
    {
        RaiseProgressEvent(Strings.AddingEffectivitySatelliteEntityP0, EntityName);
        // On refresh the satellite already exists, so both the existence check and creation are
        // skipped.
        if (IsRefreshing)
        {
            return;
        }

        // Refuses to create a second entity with the same name.
        if (EntityExists())
        {
            throw new InvalidOperationException(string.Format(Messages.EntityP0AlreadyExistsInTheModel.Text,
                EntityName));
        }

        // The transaction is only used here for its UniqueId, which is recorded as
        // FirstTransactionId.
        var transaction =
            new FlowDocumentTransaction(string.Format(Strings.AddingEffectivitySatelliteEntityP0, EntityName));

        FirstTransactionId = transaction.UniqueId;
        // The link's action is passed along with the new entity's name and type, and the resulting
        // action has its dimension type set to time.
        var action = AddEntity(EntityName, DataModelEntityType.Entity, Actions[Link.Name]);
        BusinessVaultEntityBuilder.SetDimensionTypeToTime(action);
    }

    private void AddLinkHashKey()
    {
        RaiseProgressEvent(Strings.AddingPrimaryHashKey);
        var keyField = Link.DbLayout.PrimaryKeyFields.Where(key => key.ScdFieldType == ScdFieldType.LinkHashKey)
            .ToList();

        // Exactly one primary-key field of type LinkHashKey is required, so after this switch the
        // Single call below cannot throw.
        switch (keyField.Count)
        {
            case 0:
                throw new InvalidOperationException(string.Format(Strings.FieldP0NotFoundInP1,
                    Strings.LinkHashKey, Link.Name));
            case > 1:
                throw new InvalidOperationException(string.Format(Strings.MultipleLinkHashKeysFoundInP0, Link.Name));
        }

        // The link hash key is part of the satellite key, so each link instance can hold several
        // effectivity periods.
        AddField(keyField.Single(), Entity,
            new FieldOptions { IsKey = true, ScdFieldType = ScdFieldType.LinkHashKey });
    }

    private void AddRelationship()
    {
        RaiseProgressEvent(Strings.AddRelationship);
        // The relationship is a ghost item, added without checks and repairs; observers are
        // notified only once it has been added.
        var modifier = new DataModelModifier(Document, Strings.AddingRelationships);
        var primaryRelationship = CreatePrimaryRelationshipItem(Entity, Link).MarkAsGhost();
        primaryRelationship.Elements.AddRange(GetRelationshipElements());
        modifier.AddRelationshipWithoutChecksAndRepairs(primaryRelationship);
        modifier.NotifyObservers();


        // Lazy iterator, consumed by AddRange: each driver key is the parent element and the
        // satellite field with the same name is the child.
        IEnumerable<FlowDocumentRelationshipElement> GetRelationshipElements()
        {
            foreach (var key in DriverKeys)
            {
                var corespondingKey = GetHubField(key.Name);

                yield return new FlowDocumentRelationshipElement
                {
                    ParentElementId = key.UniqueId,
                    ParentElement = key.Name,
                    ChildElement = corespondingKey.Name,
                    ChildElementId = corespondingKey.UniqueId
                };
            }
        }
    }

    private void AddEffectivityDates()
    {
        // One field object from GetDateField is renamed and added twice: EffectiveFrom as a
        // non-null key column, EffectiveTo as a nullable non-key column.
        var dateField = GetDateField();

        void AddEffectiveFrom()
        {
            dateField.Name = "EffectiveFrom";
            dateField.ColumnName = "EffectiveFrom";
            AddField(dateField, Entity,
                new FieldOptions
                {
                    IsKey = true,
                    ScdFieldType = ScdFieldType.EffectivityPeriodStart,
                    AllowNull = false
                });
        }

        void AddEffectiveTo()
        {
            dateField.Name = "EffectiveTo";
            dateField.ColumnName = "EffectiveTo";
            AddField(dateField, Entity,
                new FieldOptions
                {
                    IsKey = false,
                    ScdFieldType = ScdFieldType.EffectivityPeriodEnd,
                    AllowNull = true
                });
        }

        AddEffectiveFrom();
        AddEffectiveTo();
    }

    protected override DataModelItemDataEntityTable GetEntity()
    {
        // Picks the first entity connected to the link that either carries this satellite's name or
        // has at least one driver-key field, all of which appear by name in DriverKeys.
        var entities = Traverser.GetConnectedEntities(Link, DataModelEntityType.Entity);
        // Example: with DriverKeys A and B, an entity whose driver-key fields are A matches, one
        // with A and C does not, and one with no driver-key fields matches only by name; null is
        // returned when nothing matches.
        return entities.FirstOrDefault(entity => entity.Name == EntityName ||
            entity.DbFields.Where(field => field.ScdFieldType ==
                ScdFieldType.EffectivitySatelliteDriverKey).ToList() is { Count: > 0 } driverKeyFields &&
            driverKeyFields.All(field => DriverKeys.Any(driverKey => driverKey.Name == field.Name)));
    }

    private DbLayoutField GetHubField(string keyNameFromLink)
    {
        // Single throws when no satellite field, or more than one, has the given name.
        return Entity.DbFields.Single(field => field.Name == keyNameFromLink);
    }
}
