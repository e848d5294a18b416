/*
 * Base class for checks on a business vault entity, the Entity passed to the constructor, that
 * follow relationships between it and other data model entities. Each subclass supplies a builder
 * through Helper, and that builder's Relationships are searched by parent name. The key helpers
 * then match the relationship's child element names against Entity's own fields.
 * GetCorrespondingEntityField follows one element back from a child field to the field of the same
 * name in the parent entity. Subclasses report problems through the shared Verifier.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.DataVault;

public abstract class BusinessVaultVerifier
{
    protected abstract BusinessVaultEntityBuilder Helper { get; }

    public abstract void Verify();

    protected DataModelDocument Document { get; }
    protected DataModelItemDataEntityTable Entity { get; }
    protected FlowDocumentVerifier Verifier { get; }
    protected DataModelTraverser<DataModelItemDataEntityTable> Traverser { get; }

    protected BusinessVaultVerifier(FlowDocumentVerifier verifier, DataModelDocument dataModel, DataModelItemDataEntityTable efSat)
    {
        Verifier = verifier;
        
        Document = dataModel;
        // Only efSat is null-checked; verifier and dataModel are stored as given, and the
        // traverser is built over that same document.
        Entity = efSat ?? throw new ArgumentNullException(nameof(efSat));
        Traverser = new DataModelTraverser<DataModelItemDataEntityTable>(Document);
    }

    protected FlowDocumentItemRelationship GetParentEntityRelationshipsWithBusinessVaultEntity(DataModelItemDataEntityTable entity)
    {
        // Only the first relationship whose parent is named like entity is used; the result is
        // null when none matches.
        return Helper.Relationships
            .FirstOrDefault(r => r.ParentActionName == entity.Name);
    }

    protected IEnumerable<DbLayoutField> GetBusinessVaultEntityBindingKeys(DataModelItemDataEntityTable entity)
    {
        return GetBusinessVaultEntityKeys(entity).Where(Helper.IsBindingKey);
    }

    protected IEnumerable<DbLayoutField> GetCorrespondingEntityBusinessKeys(DataModelItemDataEntityTable entity)
    {
        return GetBusinessVaultEntityKeys(entity).Where(DataVaultEntityBuilder.IsBusinessKey);
    }

    private IEnumerable<DbLayoutField> GetBusinessVaultEntityKeys(DataModelItemDataEntityTable entity)
    {
        var relationship = GetParentEntityRelationshipsWithBusinessVaultEntity(entity);

        if (relationship == null) return Array.Empty<DbLayoutField>();

        // Elements with a null or empty parent element are dropped, so only child names bound to a
        // parent field count as keys.
        var correspondingEntityKeys = relationship.Elements.Where(e => !string.IsNullOrEmpty(e.ParentElement))
            .Select(e => e.ChildElement);

        // The filter runs on Entity's fields, not on the given entity's, so it yields this
        // entity's fields that are bound to that parent.
        return Entity.DbFields.Where(f => correspondingEntityKeys.Contains(f.Name));
    }

    protected DbLayoutField GetCorrespondingEntityField(DataModelItemDataEntityTable entity, DbLayoutField correspondingEntityField)
    {
        var relationship = GetParentEntityRelationshipsWithBusinessVaultEntity(entity);
        // Returns null either when no relationship exists or when no field of entity carries the
        // parent element name found for this child field.
        if (relationship == null) return null;

        var entityField =  relationship.Elements.FirstOrDefault(e => e.ChildElement == correspondingEntityField.Name);

        return entity.DbFields.FirstOrDefault(f => f.Name == (entityField?.ParentElement ?? string.Empty));
    }
}
