/*
 * Builds the field layout for one data-model entity, chosen at construction, by grouping its
 * metadata elements by SCD field type. Build always adds the non-key fields first and then appends
 * key fields, so the layout's field order follows the order of these calls. An entity of type
 * Custom_User_Table gets its own primary and foreign key fields. Any other type gets its hash key
 * fields, keys taken from parent entities through the model's relationships, and link-table
 * transaction fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.DataVault;

internal class DataVaultInboundMetaBuilder2 : IDbLayoutBuilder
{
    private IDbDataModel DataModel { get; }
    private IDbMetaObject Entity { get; }
    /// <summary>
    /// Casts every element to DbMetaElement; LINQ Cast throws InvalidCastException during
    /// enumeration if an element is of another type.
    /// </summary>
    private IEnumerable<DbMetaElement> Elements => Entity.Elements.Cast<DbMetaElement>();
    /// <summary>
    /// True for every entity type except Custom_User_Table; Build uses it to choose between the two
    /// key layouts.
    /// </summary>
    private bool IsDependent => Entity.EntityType != DataModelEntityType.Custom_User_Table;
    private IRelationshipList Relationships => DataModel.Relationships;

    public DataVaultInboundMetaBuilder2(IDbDataModel dataModel, string entityName)
    {
        ArgumentNullException.ThrowIfNull(dataModel);

        DataModel = dataModel;

        ArgumentNullException.ThrowIfNull(entityName);

        // Build and the key methods use Entity without a null check, so entityName has to name an
        // entity present in MetaObjects.
        Entity = DataModel.MetaObjects[entityName];
    }

    public DbLayout Build()
    {
        var layout = new DbLayout
        {
            Name = Entity.Name,
        };

        AddNonKeyFields(layout);

        // Independent entities stop here with their own key columns; the parent and transaction
        // keys below apply only to dependent entities.
        if (!IsDependent)
        {
            layout.Fields.AddRange(GetKeyFieldsIndependently());
            return layout;
        }

        layout.Fields.AddRange(GetPrimaryHashKeyFields());
        layout.Fields.AddRange(GetDependentKeys(Entity));
        layout.Fields.AddRange(GetTransactionKey(Entity));

        return layout;
    }

    /// <summary>
    /// Link tables supply their own transaction fields, while other entities borrow them from their
    /// first parent, and only when that parent is a link table. When there is no parent, or the
    /// parent is of another type, no fields are added.
    /// </summary>
    private IEnumerable<BaseField> GetTransactionKey(IDbMetaObject entity)
    {
        if (entity.EntityType == DataModelEntityType.Link_Table)
        {
            return GetLinkTransactionKey(entity);
        }

        // Only the first relationship in which this entity is the child is considered.
        var parent = Relationships.GetAllForChildAction(entity.Name).FirstOrDefault();

        if (parent == null)
        {
            return Enumerable.Empty<DbLayoutField>();
        }

        var parentEntity = DataModel.MetaObjects[parent.ParentObjectName];

        if (parentEntity == null || parentEntity.EntityType != DataModelEntityType.Link_Table)
        {
            return Enumerable.Empty<DbLayoutField>();
        }

        return GetLinkTransactionKey(parentEntity);
    }

    private IEnumerable<DbLayoutField> GetLinkTransactionKey(IDbMetaObject entity)
    {
        // Reads the elements of the entity passed in, which can be a parent link table rather than
        // Entity, and keeps those marked Custom_field_var_mapping.
        return entity.Elements.Cast<DbMetaElement>().Where(element =>
                element.ScdFieldType == ScdFieldType.Custom_field_var_mapping)
            .Select(f => new DbLayoutField((IMetaElement)f));
    }

    private IEnumerable<DbLayoutField> GetPrimaryHashKeyFields()
    {
        // Master entities hash on their match-key fields instead of their primary key. Example: a
        // Master with one Primary_Key_Field element and one Custom_field_include_in_match_key
        // element yields only the latter.
        var primaryScdFieldType = ScdFieldType.Primary_Key_Field;

        if (Entity.EntityType == DataModelEntityType.Master)
        {
            primaryScdFieldType = ScdFieldType.Custom_field_include_in_match_key;
        }

        return Elements.Where(element => element.ScdFieldType == primaryScdFieldType)
            .Cast<IColumn>()
            .Select(f => new DbLayoutField(f));
    }

    /// <summary>
    /// For each relationship in which the entity is the child, adds one field copied from the
    /// parent's first primary key element and renamed with the relationship's parent alias; alias
    /// Cust and key Id give the name Cust_Id.
    /// </summary>
    private IEnumerable<DbLayoutField> GetDependentKeys(IDbMetaObject entity)
    {
        var dependentFieldTypes = new[]
        {
            ScdFieldType.Primary_Key_Field
        };

        var parents = Relationships.GetAllForChildAction(entity.Name);
        var layoutFields = new List<DbLayoutField>();

        foreach (var parent in parents)
        {
            var relationship = (DbRelationship)parent;

            var parentEntity = DataModel.MetaObjects[relationship.ParentObjectName];

            // A parent that is not a custom user table ends the loop: the method returns whatever
            // that parent's own parents yield, recursing up the chain, and fields gathered from
            // earlier parents in this loop are not returned.
            if (parentEntity.EntityType != DataModelEntityType.Custom_User_Table)
            {
                return GetDependentKeys(parentEntity);
            }

            // First throws if the parent has no primary key field.
            var primaryKeyField = parentEntity.Elements.Cast<DbMetaElement>().First(element =>
                dependentFieldTypes.Contains(element.ScdFieldType));

            var name = $"{relationship.ParentAlias}_{primaryKeyField.Name}";
            // LinkedPrimaryKey takes the child-side element name of the relationship's first
            // field; First throws if the relationship has no fields.
            var layoutField = new DbLayoutField((IMetaElement)primaryKeyField)
            {
                Name = name,
                ColumnName = name,
                RelatedScdFieldName = primaryKeyField.Name,
                LinkedPrimaryKey = relationship.Fields.Cast<IDbRelationshipField>().First().ChildElementName,
                ParentAlias = relationship!.ParentAlias
            };

            layoutFields.Add(layoutField);
        }

        return layoutFields;
    }

    private IEnumerable<DbLayoutField> GetKeyFieldsIndependently()
    {
        // Custom user tables keep both their primary and foreign key columns as plain key fields.
        var keyFieldTypes = new[] {ScdFieldType.Primary_Key_Field, ScdFieldType.Foreign_Key_Field};

        return Elements.Where(element => keyFieldTypes.Contains(element.ScdFieldType))
            .Cast<IColumn>()
            .Select(f => new DbLayoutField(f));
    }

    private void AddNonKeyFields(BaseLayout layout)
    {
        // these are non-key fields.
        var nonKeyFieldTypes = new[]
        {
            ScdFieldType.Secondary_Key_Field, ScdFieldType.Business_Field, ScdFieldType.Type_2_SCD,
            ScdFieldType.Eff_Start_Date
        };

        // These field types are added for every entity, ahead of any key fields.
        layout.Fields.AddRange(Elements.Where(element => nonKeyFieldTypes.Contains(element.ScdFieldType))
            .Cast<IColumn>()
            .Select(f => new DbLayoutField(f)));
    }
}
