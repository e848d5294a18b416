/*
 * Applies one bulk edit to selected data model entities by cloning each affected entity and
 * handing the edited clones and their originals to a DataModelModifier as one change. Callers set
 * Context, then call Execute with a map from entity name to selected field names. An entry with
 * fields goes to ProcessFields, and an empty entry goes to ProcessEntity. Entity-level subclasses
 * override ProcessEntity to rename, recase, retype, reschema or add a field, and field-level
 * subclasses override ProcessFields to set one property on the named fields.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Carries every input any strategy reads. Each strategy uses only the few members that match its
/// operation, and the rest keep their defaults.
/// </summary>
public class BulkOperationContext
{
    public string Prefix { get; set; }
    public string Suffix { get; set; }
    public bool IsUpperCase { get; set; }
    public DataModelEntityType EntityType { get; set; }
    public string CharToRemove { get; set; }
    public string OldValue { get; set; }
    public string NewValue { get; set; }
    public ScdFieldType ScdType { get; set; }
    public bool MarkAsPrimaryKey { get; set; }
    public bool AllowsNull { get; set; }
    public string DefaultValue { get; set; }
    public int DecimalLength { get; set; }
    public long Length { get; set; }
    public DataType DataType { get; set; }
    public string DbTypeName { get; set; }
    public bool IsPrimaryKey { get; set; }
    public bool IsBusinessKey { get; set; }
    public string Schema { get; set; }
    public FactFieldType FactFieldRole { get; set; }
    public RowIdentifier RowIdentifier { get; set; }
    public DbLayoutField Field { get; set; }
    /// <summary>
    /// Selects which name an entity rename touches: Physical edits TableInfo.Name, Logical edits
    /// the entity's own Name, and Both edits both.
    /// </summary>
    public ApplyType ApplyType { get; set; }
}

public abstract class BulkOperationStrategy : IDataModelBulkOperationStrategy
{
    /// <summary>
    /// Passed to DataModelModifier as the change description; subclasses supply a localized text.
    /// </summary>
    protected virtual string Description => "Bulk Operation";
    /// <summary>
    /// Must be set before Execute, because the overrides read it without a null check.
    /// </summary>
    public BulkOperationContext Context { get; set; }

    /// <summary>
    /// A name that document.Actions does not contain aborts the run with BulkOperationException.
    /// SyncActions is reached only after the loop, so a throw on any entry, from the check or from
    /// a Process method, leaves none of the collected edits synced. Example: a map of Orders to no
    /// fields and Customer to Id sends Orders to ProcessEntity and Customer to ProcessFields.
    /// </summary>
    public void Execute(DataModelDocument document, EntityFieldMap entityLayoutDict)
    {
        if (entityLayoutDict == null || !entityLayoutDict.Any())
        {
            throw new BulkOperationException(Localizable.Messages.NoEntitiesSelectedForBulkOperation.Text);
        }

        // Parallel lists: position i in each holds the edited copy and the original of the same
        // entity, which is the pairing SyncActions receives.
        var originalEntities = new List<FlowDocumentItemAction>();
        var editedEntities = new List<FlowDocumentItemAction>();

        var modifier = new DataModelModifier(document, Description);

        foreach (var (entityName, selectedFields) in entityLayoutDict)
        {
            // Looked up by exact, case-sensitive name; the existence check below uses
            // document.Actions rather than this result.
            var entity = document.Entities.FirstOrDefault(e => e.Name == entityName);
            if (!document.Actions.ContainsEntity(entityName))
            {
                throw new BulkOperationException(Localizable.Messages.NoEntitiesFound.Text);
            }

            // An empty field list targets the whole entity. A strategy that lacks the matching
            // override throws NotSupportedException here.
            FlowDocumentItemAction updatedEntity = selectedFields.Any() ?
                ProcessFields(entity, selectedFields) :
                ProcessEntity(entity);

            editedEntities.Add(updatedEntity);
            originalEntities.Add(entity);
        }

        // Observers are notified only after all pairs have been passed to SyncActions in one call.
        modifier.SyncActions(editedEntities, originalEntities);
        modifier.NotifyObservers();
    }

    /// <summary>
    /// Default for field-only strategies; reached when an entity is selected with no fields.
    /// </summary>
    protected virtual FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Default for entity-only strategies; reached when any field is selected for an entity.
    /// </summary>
    protected virtual FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fieldName)
    {
        throw new System.NotSupportedException();
    }
}

public class EntityPrefixOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.PrependPrefixToEntityNames.Text;

    /// <summary>
    /// Items whose data is not an entity table return null, and Execute adds that null to its
    /// edited list as is. Example with Prefix "stg_" and ApplyType.Both: table name CUSTOMER
    /// becomes stg_CUSTOMER and entity name Customer becomes stg_Customer.
    /// </summary>
    protected override FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        if (entity.ItemData is not DataModelItemDataEntityTable)
        {
            return null;
        }

        var prefix = Context.Prefix;
        var tableClone = entity.CloneWithXmlSerialization();
        var tableinfo = tableClone.ItemData as DataModelItemDataEntityTable;

        if (Context.ApplyType is ApplyType.Physical or ApplyType.Both)
        {
            tableinfo.TableInfo.Name = prefix + tableinfo.TableInfo.Name;
        }

        if (Context.ApplyType is ApplyType.Logical or ApplyType.Both)
        {
            tableClone.Name = prefix + entity.Name;
        }

        return tableClone;
    }
}

public class EntitySuffixOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.AppendSuffixToEntityNames.Text;

    /// <summary>
    /// Same shape as the prefix strategy but appends the text. With Suffix "_v2" and
    /// ApplyType.Logical, an entity named Orders becomes Orders_v2 while TableInfo.Name is left
    /// alone.
    /// </summary>
    protected override FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        if (entity.ItemData is not DataModelItemDataEntityTable)
        {
            return null;
        }

        var suffix = Context.Suffix;
        var tableClone = entity.CloneWithXmlSerialization();
        var tableinfo = tableClone.ItemData as DataModelItemDataEntityTable;

        if (Context.ApplyType is ApplyType.Physical or ApplyType.Both)
        {
            tableinfo.TableInfo.Name = tableinfo.TableInfo.Name + suffix;
        }

        if (Context.ApplyType is ApplyType.Logical or ApplyType.Both)
        {
            tableClone.Name += suffix;
        }

        return tableClone;
    }
}

public class LetterCaseOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.ChangeLetterCaseOfEntityNames.Text;

    /// <summary>
    /// IsUpperCase true upper-cases and false lower-cases; there is no choice that leaves the case
    /// as it is. Parameterless ToUpper and ToLower follow the current culture. Example: Customer
    /// becomes CUSTOMER or customer.
    /// </summary>
    protected override FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        if (entity.ItemData is not DataModelItemDataEntityTable)
        {
            return null;
        }

        var tableClone = entity.CloneWithXmlSerialization();
        var tableinfo = tableClone.ItemData as DataModelItemDataEntityTable;

        if (Context.ApplyType is ApplyType.Physical or ApplyType.Both)
        {
            tableinfo.TableInfo.Name = Context.IsUpperCase
                ? tableinfo.TableInfo.Name.ToUpper()
                : tableinfo.TableInfo.Name.ToLower();
        }

        if (Context.ApplyType is ApplyType.Logical or ApplyType.Both)
        {
            tableClone.Name = Context.IsUpperCase ? entity.Name.ToUpper() : entity.Name.ToLower();
        }

        return tableClone;
    }
}

public class ChangeEntityTypeOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.ChangeEntityType.Text;

    /// <summary>
    /// Unlike the renaming strategies, a non-table entity throws BulkOperationException instead of
    /// returning null, which aborts Execute for the whole selection.
    /// </summary>
    protected override FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        var tableClone = entity.CloneWithXmlSerialization();
        var tableinfo = tableClone.ItemData as DataModelItemDataEntityTable
            ?? throw new BulkOperationException(Localizable.Messages.InvalidEntityType.Text);

        tableinfo.EntityType = Context.EntityType;

        return tableClone;
    }
}

public class ReplaceOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.ReplaceSpecifiedCharactersInEntityNames.Text;

    /// <summary>
    /// Every occurrence of CharToRemove is deleted, not just the first: with "_", dim_customer_id
    /// becomes dimcustomerid. An empty or null CharToRemove makes string.Replace throw
    /// ArgumentException or ArgumentNullException.
    /// </summary>
    protected override FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        if (entity.ItemData is not DataModelItemDataEntityTable)
        {
            return null;
        }

        var tableClone = entity.CloneWithXmlSerialization();
        var tableinfo = tableClone.ItemData as DataModelItemDataEntityTable;

        if (Context.ApplyType is ApplyType.Physical or ApplyType.Both)
        {
            tableinfo.TableInfo.Name = tableinfo.TableInfo.Name.Replace(Context.CharToRemove, string.Empty);
        }

        if (Context.ApplyType is ApplyType.Logical or ApplyType.Both)
        {
            tableClone.Name = tableClone.Name.Replace(Context.CharToRemove, string.Empty);
        }

        return tableClone;
    }
}

public class SchemaOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.ChangeSchemaForSpecifiedEntities.Text;

    /// <summary>
    /// The schema is overwritten even when Context.Schema is null or empty; non-table entities
    /// throw BulkOperationException.
    /// </summary>
    protected override FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        var tableClone = entity.CloneWithXmlSerialization();
        var tableinfo = tableClone.ItemData as DataModelItemDataEntityTable
            ?? throw new BulkOperationException(Localizable.Messages.InvalidEntityType.Text);

        tableinfo.TableInfo.Schema = Context.Schema;

        return tableClone;
    }
}

public class AddFieldOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.AddFieldToSpecifiedEntities.Text;

    /// <summary>
    /// Throws InvalidOperationException rather than BulkOperationException for a non-table entity,
    /// so a caller that catches only the latter will not catch it. Context.Field is given to
    /// AddFieldWithRename for each selected entity.
    /// </summary>
    protected override FlowDocumentItemAction ProcessEntity(FlowDocumentItemAction entity)
    {
        var tableClone = entity.CloneWithXmlSerialization();
        var tableinfo = tableClone.ItemData as DataModelItemDataEntityTable
            ?? throw new System.InvalidOperationException(Localizable.Messages.InvalidEntityType.Text);

        tableinfo.DbLayout.AddFieldWithRename(Context.Field);

        return tableClone;
    }
}

public class SetScdTypeOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.SetSlowlyChangingDimensionTypeForSpecifiedFields.Text;

    /// <summary>
    /// A non-table entity is returned as the original instance, and the unused clone is dropped.
    /// Field names are matched exactly, only the first field with a given name changes, and names
    /// with no match are skipped silently.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        var editedEntity = entity.CloneWithXmlSerialization();
        var tableInfo = editedEntity.ItemData as DataModelItemDataEntityTable;
        if (tableInfo == null)
        {
            return entity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);
            if (field != null)
            {
                // This edits the clone's fields only, so the original entity keeps the old
                // value for Execute.
                field.ScdFieldType = Context.ScdType;
            }
        }

        // The clone is taken before the edits, so only the returned copy includes them.
        return editedEntity;
    }
}

public class SetActiveRowIdentifierOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.SetActiveRowIdentifierForSpecifiedFields.Text;

    /// <summary>
    /// Only Fact entities are edited. Any other entity type, or a non-table item, comes back as an
    /// unmodified clone rather than the original.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        // This strategy clones first and edits only the clone, so the original stays untouched,
        // like its sibling field strategies.
        var editedEntity = entity.CloneWithXmlSerialization();

        if (editedEntity.ItemData is not DataModelItemDataEntityTable tableInfo ||
            tableInfo.EntityType != DataModelEntityType.Fact)
        {
            return editedEntity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);
            if (field != null)
            {
                field.ScdFieldType = SetRowIdentifierType(Context.RowIdentifier);
            }
        }

        return editedEntity;
    }

    /// <summary>
    /// Maps the chosen identifier to the field type stored on the field. For example, VersionNumber
    /// gives ScdFieldType.VersionNumber, and any value outside the three listed cases gives
    /// NotUsed.
    /// </summary>
    private static ScdFieldType SetRowIdentifierType(RowIdentifier identifier)
    {
        return identifier switch
        {
            RowIdentifier.CurrentRecordDesignator => ScdFieldType.ActiveFlag,
            RowIdentifier.ActiveYear => ScdFieldType.RunYear,
            RowIdentifier.VersionNumber => ScdFieldType.VersionNumber,
            _ => ScdFieldType.NotUsed
        };
    }
}

public class MarkAsTransactionKeyOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.MarkSpecifiedFieldsAsTransactionKeys.Text;

    /// <summary>
    /// Sets FactFieldType on each matched field to Context.FactFieldRole, with no check on the
    /// entity beyond it being a table.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        var editedEntity = entity.CloneWithXmlSerialization();
        var tableInfo = editedEntity.ItemData as DataModelItemDataEntityTable;
        if (tableInfo == null)
        {
            return entity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);
            if (field != null)
            {
                field.FactFieldType = Context.FactFieldRole;
            }
        }

        return editedEntity;
    }
}

public class MarkAsBusinessKeyOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.MarkSpecifiedFieldsAsBusinessKeys.Text;

    /// <summary>
    /// Fields whose data type does not allow BusinessKey are left unchanged with no message, so
    /// some selected fields may keep their old ScdFieldType.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        var editedEntity = entity.CloneWithXmlSerialization();
        var tableInfo = editedEntity.ItemData as DataModelItemDataEntityTable;
        if (tableInfo == null)
        {
            return entity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);

            if (field != null && CanFieldBeMarkedAsBusinessKey(field))
            {
                field.ScdFieldType = ScdFieldType.BusinessKey;
            }
        }

        return editedEntity;
    }

    /// <summary>
    /// Asks ScdFieldTypeHelper which field types apply to this data type and checks that
    /// BusinessKey is among them.
    /// </summary>
    private bool CanFieldBeMarkedAsBusinessKey(DbLayoutField field)
    {
        return ScdFieldTypeHelper.GetApplicableFieldTypes(field.DataType).Contains(ScdFieldType.BusinessKey);
    }
}

public class MarkAsPrimaryKeyOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.MarkSpecifiedFieldsAsPrimaryKeys.Text;

    /// <summary>
    /// Context.MarkAsPrimaryKey sets or clears the flag, so the same strategy unmarks fields when
    /// it is false.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        var editedEntity = entity.CloneWithXmlSerialization();
        var tableInfo = editedEntity.ItemData as DataModelItemDataEntityTable;
        if (tableInfo == null)
        {
            return entity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);
            if (field != null)
            {
                field.IsPrimaryKey = Context.MarkAsPrimaryKey;
            }
        }

        return editedEntity;
    }
}

public class AllowsNullOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.SetAllowsNullPropertyForSpecifiedFields.Text;

    /// <summary>
    /// Applies Context.AllowsNull to each matched field; false makes every matched field
    /// non-nullable.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        var editedEntity = entity.CloneWithXmlSerialization();
        var tableInfo = editedEntity.ItemData as DataModelItemDataEntityTable;
        if (tableInfo == null)
        {
            return entity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);
            if (field != null)
            {
                field.AllowsNull = Context.AllowsNull;
            }
        }

        return editedEntity;
    }
}

public class SetDefaultValueOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.SetDefaultValueForSpecifiedFields.Text;

    /// <summary>
    /// Context.DefaultValue is copied as given, so null or an empty string is written too, and it
    /// is not checked against the field's data type.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        var editedEntity = entity.CloneWithXmlSerialization();
        var tableInfo = editedEntity.ItemData as DataModelItemDataEntityTable;
        if (tableInfo == null)
        {
            return entity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);
            if (field != null)
            {
                field.DefaultValue = Context.DefaultValue;
            }
        }

        return editedEntity;
    }
}

public class SetScaleOperationStrategy : BulkOperationStrategy
{
    protected override string Description => Localizable.Messages.SetScaleForSpecifiedFields.Text;

    /// <summary>
    /// Writes Context.DecimalLength into each matched field without comparing it to the field's
    /// Length or data type; zero is written like any other value.
    /// </summary>
    protected override FlowDocumentItemAction ProcessFields(FlowDocumentItemAction entity, List<string> fields)
    {
        var editedEntity = entity.CloneWithXmlSerialization();
        var tableInfo = editedEntity.ItemData as DataModelItemDataEntityTable;
        if (tableInfo == null)
        {
            return entity;
        }

        foreach (var fieldName in fields)
        {
            var field = tableInfo.DbFields.FirstOrDefault(f => f.Name == fieldName);

            if (field != null)
            {
                field.DecimalLength = Context.DecimalLength;
            }
        }

        return editedEntity;
    }
}
