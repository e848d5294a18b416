using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataVault;

/// <summary>
/// A low-level class used to build and modify entities and relations in a Data Model. Wraps some of the
/// <see cref="DataModelModifier"/>'s methods.
/// </summary>
public class DataVaultEntityBuilder : DataModelOperation
{
    protected DataModelDocument         Document  { get; }
    protected Guid FirstTransactionId { get; set; } = Guid.Empty;
    private string  LoadedDateSuffix => "_" + LoadedDate;

    protected DatabaseInfo          DbInfo    => Document.DbInfo;
    protected virtual FlowDocumentActionList Actions   => Document.Actions;
    protected virtual string                 LoadedDate => "LoadedDate";
    protected virtual string                 LoadSource => "LoadSrc";

    public virtual DataModelModifier                                 Modifier  { get; }
    protected  DataModelTraverser<DataModelItemDataEntityTable> Traverser { get; }

    public virtual IEnumerable<FlowDocumentItemRelationship> Relationships => Document.Relationships;

    public DataVaultEntityBuilder(DataModelDocument document): this(document, new DataModelModifier(document, "Creating Data Vault Entities"))
    {
    }
    
    public DataVaultEntityBuilder(DataModelDocument document, FlowDocumentTransaction txn): this(document, new DataModelModifier(document, txn))
    {
    }

    public DataVaultEntityBuilder(DataModelDocument document, DataModelModifier modifier)
    {
        // The modifier is not null-checked, unlike the document.
        Document = document ?? throw new ArgumentNullException(nameof(document));
        Modifier = modifier;
        Traverser = new (Document);
    }

    public virtual bool IsBindingKey(BaseField field)
    {
        // A field counts as a binding key when any relationship uses it as the child element.
        return Relationships.Any(relationship => relationship.Elements.Any(e => e.ChildElementId == field.UniqueId));
    }

    /// <summary>
    /// Sets <see cref="FirstTransactionId"/> property to Id of <see cref="FlowDocumentTransaction"/>
    /// </summary>
    /// <param name="txn"><see cref="FlowDocumentTransaction"/> to be referenced by <see cref="FirstTransactionId"/></param>
    public virtual void SetFirstTransaction(FlowDocumentTransaction txn)
    {
        // Call this before the edits that should undo together; only the id is kept.
        FirstTransactionId = txn.UniqueId;
    }

    /// <summary>
    /// Merge transactions to undo all operations in a single Ctrl + Z
    /// </summary>
    protected virtual void MergeTransactionsInUndoStack()
    {
        // Without a recorded first transaction there is nothing to merge back to, so the undo
        // stack is left as it is.
        if(FirstTransactionId == Guid.Empty)
        {
            return;
        }

        // All transactions above the recorded one are folded into it so a single undo reverts the
        // whole sequence of edits.
        Document.UndoManager.MergeTopTransactions(FirstTransactionId);
    } 

    /// <summary>
    /// Places the entity relative to the bounds of its parent entity
    /// </summary>
    private static void SetEntityPhysicalProperties(FlowDocumentItemAction newlyCreatedAction, NodeBoundsInfo parentNodeBounds)
    {
        // The new entity is placed 50 units left of the parent and one parent-height plus 50 above
        // it; for a parent at (200, 300) with height 120 the new node starts at (150, 130).
        var (left, top) = (parentNodeBounds.NormalBounds.X - 50, parentNodeBounds.NormalBounds.Y - parentNodeBounds.NormalBounds.Height - 50);
        newlyCreatedAction.NodeBounds = newlyCreatedAction.GetBoundsInfo(left, top, FlowTemplateLoader.Instance.Get("DmTable"));

    }

    /// <summary>
    /// Handles ItemData-related properties
    /// </summary>
    private void SetEntityDbAndRelationshipReferences(FlowDocumentItemAction newlyCreatedAction, DataModelItemDataEntityTable parentEntity)
    {
        // Only table entities carry database, schema and relationship references; other item kinds
        // are left untouched.
        if (newlyCreatedAction.ItemData is not DataModelItemDataEntityTable newEntity)
        {
            return;
        }
        // The new entity shares the document's relationship collection so links added later are
        // visible through it.
        newEntity.Relationships = Document.Relationships;
        newEntity.TableInfo.Database = parentEntity.TableInfo.Database;
        newEntity.TableInfo.Name = newlyCreatedAction.Name;
        newEntity.TableInfo.Schema = parentEntity.TableInfo.Schema;
    }

    /// <summary>
    /// Add table entity to the data model Document
    /// </summary>
    public FlowDocumentItemAction AddEntity(string entityName, DataModelEntityType entityType, FlowDocumentItemAction actionToBaseOffOf)
    {
        // The base action must hold a table entity, or this cast throws.
        var parentEntityItemData = (DataModelItemDataEntityTable)actionToBaseOffOf.ItemData;
        
        // The new entity is created in the same schema as the entity it is based on, and its
        // database is copied in the next step.
        var newlyCreatedAction = Modifier.AddEntity(entityName, entityType, parentEntityItemData.TableInfo.Schema);

        SetEntityDbAndRelationshipReferences(newlyCreatedAction, parentEntityItemData);
        SetEntityPhysicalProperties(newlyCreatedAction, actionToBaseOffOf.NodeBounds);

        return newlyCreatedAction;
    }

    public virtual DbLayoutField AddField(DbLayoutField field, IHasDbLayout itemData, FieldOptions options)
    {
        if (itemData == null)
        {
            throw new ArgumentNullException(nameof(itemData));
        }

        if (field == null)
        {
            throw new ArgumentNullException(nameof(field));                
        }

        if (itemData.DbLayout.Fields.Contains(field.Name))
        {
            // When the name already exists the field is not added again; for an entity table the
            // existing field with that name is returned, for any other layout null is returned, so
            // callers must expect a possibly null result.
            return itemData is not DataModelItemDataEntityTable entityItemData ? null
                : entityItemData.DbFields.FirstOrDefault(f => f.Name == field.Name);
        }

        // A copy with a fresh id is added, so the caller's field object is never inserted and may
        // be reused for other entities.
        var newField = new DbLayoutField(field)
        {
            DbDataTypeName = field.DbDataTypeName,
            UniqueId = Guid.NewGuid()
        };

        options.MapOptionsToField(newField);
        
        // The field is added through the modifier so the change is recorded in the current
        // transaction.
        Modifier.AddElementToMultipleActions(new string[] { itemData.Name }, newField);

        return newField;
    }
    
    protected DataModelItemDataEntityTable GetItemData(string name)
    {
        return Modifier.GetWorkingItemData(name);
    }

    protected static DataModelItemDataEntityTable GetItemData(FlowDocumentItemAction action)
    {
        return (DataModelItemDataEntityTable) action.ItemData;
    }

    protected static DbLayoutField GetPrimaryKey(DataModelItemDataEntityTable itemData)
    {
        var primaryKey = itemData.DbFields.FirstOrDefault(field => field.IsPrimaryKey);

        if (primaryKey == null)
        {
            // Only the first primary key field is returned; use GetPrimaryKeys for composite keys.
            throw new InvalidOperationException(string.Format(Messages.PrimaryKeyIsMissing.Text, itemData.Name));
        }

        return primaryKey;
    }

    protected static IEnumerable<DbLayoutField> GetPrimaryKeys(DataModelItemDataEntityTable itemData)
    {
        // Materialised once so the emptiness check and the caller enumerate the same result.
        var primaryKeys = itemData.DbFields.Where(field => field.IsPrimaryKey).ToList();

        if (!primaryKeys.Any())
        {
            throw new InvalidOperationException(Messages.PrimaryKeyIsMissing.Text);
        }

        return primaryKeys;
    }

    /// <summary>
    /// Adds load date/time stamp field to the entity.
    /// </summary>
    /// <param name="isPrimary">Marks field as primary key</param>
    public void AddEntityLoadDtsKey(DataModelItemDataEntityTable entity, bool isPrimary, bool createClusteredIndex = false)
    {
        RaiseProgressEvent(Strings.AddLoadDtsKey);

        // The progress event is raised before the null check, so it fires even when the call then
        // throws.
        entity = entity ?? throw new ArgumentNullException(nameof(entity));

        var dateTimeField = GetDateField();

        var addedField = AddField(dateTimeField, entity, new FieldOptions(isPrimary, ScdFieldType.EntityLoadDateTime));

        // A non-primary load date gets an ordinary index, while a primary one goes through the
        // non-primary index call, so its index is no second primary key constraint; a null
        // result from AddField adds no index.
        if(addedField == null)
        {
            return;
        }

        if(!addedField.IsPrimaryKey)
        {
            entity.AddIndex(addedField, createClusteredIndex);
            return;
        }

        entity.AddNonPrimaryIndex(addedField, createClusteredIndex);
    }

    protected DbLayoutField GetDateField()
    {
        var dateTimeField = new DbLayoutField
        {
            Name            = LoadedDate,
            ColumnName      = LoadedDate,
            AllowsNull      = false,
            DataType        = DataType.Date,
            Length          = 7,
            CoreDbType      = CoreDbType.DateTime,
            UniqueId        = Guid.NewGuid()
        };

        // The provider maps the generic date type to the database's own type, and its name and
        // precision replace the defaults set above, so the length of 7 only holds until this call
        // returns.
        var dbType = DbInfo.GetProvider().DbTypeProcessor.GetDbDataType(dateTimeField, DbInfo);

        dateTimeField.DbDataTypeName = dbType.Name;
        dateTimeField.Length         = dbType.MaxLengthOrPrecision;

        return dateTimeField;
    }

    /// <summary>
    /// Adds load source field to the entity
    /// </summary>
    public void AddEntityLoadSourceKey(DataModelItemDataEntityTable entity)
    {
        RaiseProgressEvent(Strings.AddLoadSourceKey);
        
        entity = entity ?? throw new ArgumentNullException(nameof(entity));
        
        var loadSourceField = new DbLayoutField
        {
            Name            = LoadSource,
            ColumnName      = LoadSource,
            AllowsNull      = false,
            DataType        = DataType.String,
            Length          = 100,
            CoreDbType      = CoreDbType.VarChar,
            UniqueId        = Guid.NewGuid()
        };

        // Only the type name comes from the provider here; the length stays at 100 whatever the
        // database type is.
        loadSourceField.DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor.GetDbDataType(CoreDbType.VarChar, DbInfo).Name;

        AddField(loadSourceField, entity, new FieldOptions(false, ScdFieldType.EntityLoadSource));
    }
    /// <summary>
    /// Creates a data vault relation between hub and link (or satellite).
    /// </summary>
    /// <param name="childEntity">The link</param>
    /// <param name="parentEntity">The hub</param>
    /// <returns><see cref="FlowDocumentItemRelationship"/></returns>
    public FlowDocumentItemRelationship GetRelationship(INamed childEntity, INamed parentEntity)
    {
        var relationship = new FlowDocumentItemRelationship
        {
            ParentActionName = parentEntity.Name,
            ChildActionName  = childEntity.Name,

            ParentAlias = parentEntity.Name.GetUniqueName(proposed => !Actions.Contains(proposed)),
            ChildAlias  = childEntity.Name.GetUniqueName(proposed => !Actions.Contains(proposed)),

            ParentId = Actions[parentEntity.Name].UniqueId,
            ChildId  = Actions[childEntity.Name].UniqueId,

            ConstraintName = "FK_" + parentEntity.Name + "_" + childEntity.Name
        };

        return relationship;
    }

    /// <summary>
    /// Returns a hash key field.
    /// </summary>
    /// <returns>Hash field</returns>
    public static DbLayoutField GetHashKeyField(string name, DatabaseInfo dbInfo)
    {
        var hashKey = new DbLayoutField
        {
            Name = name,
            ColumnName = name,
            AllowsNull = false,
            DataType = DataType.String,
            Length = 32,
            CoreDbType = CoreDbType.VarChar,
            UniqueId = Guid.NewGuid()
        };

        // The hash key keeps a fixed length of 32 characters; only the type name is taken from the
        // provider.
        hashKey.DbDataTypeName = dbInfo.GetProvider().DbTypeProcessor.GetDbDataType(CoreDbType.VarChar, dbInfo).Name;

        return hashKey;
    }

    public static bool IsBusinessKey(DbLayoutField field)
    {
        return field.ScdFieldType == ScdFieldType.BusinessKey;
    }

    public static bool IsHashKey(DbLayoutField field)
    {
        return field.ScdFieldType == ScdFieldType.HashSurrogateKey;
    }

    /// <summary>
    /// Gets a load date field name for this entity
    /// </summary>
    protected string GetEntityLoadDtsFieldName(DataModelItemDataEntityTable entity) => entity.Name + LoadedDateSuffix;

    /// <summary>
    /// Gets a load date column name for this entity
    /// </summary>
    protected string GetEntityLoadDtsColumnName(DataModelItemDataEntityTable entity) => entity.TableInfo.Name + LoadedDateSuffix;

    /// <summary>
    /// Gets a load date dts field for this entity
    /// </summary>
    protected static DbLayoutField GetEntityLoadDtsField(DataModelItemDataEntityTable entity) => entity.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.EntityLoadDateTime);

    /// <summary>
    /// Removes existing data model relationships
    /// </summary>
    protected void ClearRelationships()
    {
        // The relationships are copied to a list first because removing them through the modifier
        // would otherwise change the collection being enumerated.
        Relationships.ToList().ForEach(relationship => Modifier.Remove(relationship));
    }

    /// <summary>
    /// Removes fields from an entity. Defaults to remove all fields, else input can be narrowed by passing custom list of fields to be removed
    /// </summary>
    public void ClearFields(DataModelItemDataEntityTable entity, IEnumerable<DbLayoutField> fieldsToRemove = null)
    {
        // With no list given, every field is removed; the fields are copied so the loop does not
        // enumerate the collection it is shrinking.
        fieldsToRemove ??= entity.DbFields.ToList();
        fieldsToRemove.ForEach(field => Modifier.RemoveField(entity.Name, field));
    }
}
