/*
 * Rewrites a data model for consolidation. It snapshots the model, removes every relationship,
 * adds source-system and optional surrogate key fields to each selected entity, and demotes the
 * source primary and foreign keys. It then re-adds the relationships with new ids when source
 * foreign keys are preserved. Consolidate drives the whole sequence and takes the OriginalModel
 * snapshot that UpdateEntityDbLayout reads. Finally it resets DbInfo to a fresh DatabaseInfo that
 * keeps only the data provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public class ConsolidationDataModelBuilder : DataModelModifier
{
    private readonly DataModelOperationsContext _context;
    /// <summary>
    /// Null until Consolidate clones the model. It keeps the pre-change layouts, so foreign-key
    /// flags stay readable after the live layouts are edited.
    /// </summary>
    private DataModelDocument OriginalModel;
    /// <summary>
    /// Entity names taken once from the context at construction. Entities outside this set keep
    /// their layouts unchanged.
    /// </summary>
    private readonly HashSet<string> _entities;

    public ConsolidationDataModelBuilder(DataModelDocument dataModel, 
        DataModelOperationsContext context, FlowDocumentTransaction txn) : base(dataModel, txn)
    {
        _context = context;
        _entities = _context.GetEntities().ToHashSet();
    }

    private DataModelDocument DataModel => _context.DataModel;

    public void Consolidate()
    {
        OriginalModel = DataModel.CloneWithXmlSerialization();

        // Copied to an array so removing relationships does not change the sequence being walked,
        // and so step 3 can re-add these same objects.
        var allRelationships = DataModel.Relationships.ToArray();

        // 1. Remove all relationships
        allRelationships.ForEach(item =>
        {
            // Foreign key fields stay in the layouts at this point. Only the relationship objects
            // go.
            Remove(item, deleteForeignKeys: false);
        });

        // 2. Update/regenerate all entity tables
        DataModel.Entities.ForEach(action =>
        {
            // Skips an entity that was not selected or that has no action of the same name.
            if (!_entities.Contains(action.Name) || !DataModel.Actions.Contains(action.Name))
            {
                return;
            }

            FlowDocumentItemAction item = GetWorkingAction(action.Name);

            // Remove relationship elements from child action
            DbLayout inputLayout = (DbLayout)item.GetLayout();
            var removalTargetRelationships = DataModel.Relationships.GetAllForParentAction(item.Name).ToArray();
            removalTargetRelationships.ForEach(item =>
            {
                // Relationships still listed with this action as parent are removed, and their
                // foreign keys are deleted only when the context preserves source foreign keys.
                Remove(item, deleteForeignKeys: _context.PreserveForeignKeysFromSource);
            });

            // Add Surrogate, Foreign key, and SourceSystem Fields for Entity Tables
            UpdateEntityDbLayout(inputLayout, item.Name);
        });

        // 3. Replace relationships with "fixed" duplicates
        allRelationships.ForEach(relationship =>
        {
            // Each relationship gets a fresh id before it is re-added.
            relationship.UniqueId = Guid.NewGuid();

            // Remove CREATEVIRTUAL relationships
            if (relationship.Elements.Count > 1)
                relationship.Elements.Clear();

            // Update CREATEPHYSICAL relationships in ForeignKeys mode
            else if (_context.AddSurrogateKey && _context.PreserveForeignKeysFromSource)
            {
                // Only relationships with at most one element reach here. With default suffixes,
                // child "CustomerId" becomes "CustomerId_SChildKey" and parent "Id" becomes
                // "Id_SKey", which matches the surrogate key name created for a parent whose
                // single key was "Id".
                var element = relationship.Elements[0];
                element.ChildElement += "_" + (_context.SurrogateChildKeySuffix ?? "SChildKey");
                element.ParentElement += "_" + (_context.SurrogateKeySuffix ?? "SKey");
                // Clears the parent element id and makes the relationship optional and
                // non-identifying.
                element.ParentElementId = Guid.Empty;
                relationship.IsMandatory = false;
                relationship.IsIdentifying = false;
            }

            // Without preserved foreign keys, no relationship is re-added, so the model ends with
            // none.
            if (_context.PreserveForeignKeysFromSource)
                AddRelationship(relationship);
        });

        // Keeps the provider, defaulting to Integration, and discards every other DbInfo setting.
        var dbProviderType = DataModel.DbInfo?.DataProvider ?? DataProviderType.Integration;
        DataModel.DbInfo = new DatabaseInfo { DataProvider = dbProviderType };
    }

    /// <summary>
    /// Always adds the source-system field. With surrogate keys on, it demotes the existing primary
    /// keys and adds the new key. Fields that were foreign keys in the original layout are then
    /// demoted: in preserve mode they lose both the primary and foreign key flags, otherwise only
    /// the foreign key flag.
    /// </summary>
    private void UpdateEntityDbLayout(DbLayout layout, string entityName)
    {
        DbLayout originalEntityLayout = (DbLayout)OriginalModel.Actions[entityName].GetLayout();
        AddSourceSystemFields();

        // Remove PK property from existing PK's
        DbLayoutField[] primaryKeyFields;
        // For example, primary key "OrderId" becomes a plain field with role
        // SourceSystemPrimaryKey, and "OrderId_SKey" becomes the primary key.
        if (_context.AddSurrogateKey)
        {
            primaryKeyFields = layout.PrimaryKeyFields.ToArray();
            primaryKeyFields.ForEach(item => 
            {
                item.IsPrimaryKey = false;
                item.DataModelRole = DataModelFieldRole.SourceSystemPrimaryKey;
                item.IsSystemGenerated = false;
            });

            AddSurrogateKeyField(primaryKeyFields);
        }

        if (_context.PreserveForeignKeysFromSource)
        {
            originalEntityLayout.DbFields.Where(item => item.IsForeignKey).ForEach(item =>
            {
                if (layout.Fields.Contains(item.Name))
                {
                    DbLayoutField field = (DbLayoutField)layout.Fields[item.Name, isCaseSensitive: false];
                    field.IsPrimaryKey = field.IsForeignKey = false;
                }
            });

            // Returns early so the foreign-key-only demotion below runs only when source foreign
            // keys are not preserved.
            return;
        }

        var sourceForeignKeys = originalEntityLayout.DbFields.Where(item => item.IsForeignKey).ToArray();
        sourceForeignKeys.Where(item => layout.Fields.Contains(item.Name)).ForEach(item => ((DbLayoutField)layout.Fields[item.Name, isCaseSensitive: false]).IsForeignKey = false);

        // Adds a non-null column, named by the context or "SourceSystemId", with its type and
        // length from the context. The provider supplies the database type name.
        void AddSourceSystemFields()
        {
            var dataType = _context.SourceSystemIdDataType;
            var srcSystemId = new DbLayoutField
            {
                Name = _context.SourceSystemIdName ?? "SourceSystemId",
                DataType = dataType,
                CoreDbType = dataType.GetSystemType().GetCoreDbType(),
                Length = _context.SourceSystemIdLength,
                AllowsNull = false,
                IsPrimaryKey = false,
                IsSystemGenerated = false,
                DataModelRole = DataModelFieldRole.SourceSystem
            };

            srcSystemId.DbDataTypeName = DbInfo.GetProvider().GetDatabaseTypeName(srcSystemId);

            layout.Fields.Add(srcSystemId);
        }

        void AddSurrogateKeyField(DbLayoutField[] pks)
        {
            if (!_context.AddSurrogateKey)
                return;

            // Determine what to call the surrogate key, try to map to original table                
            var keyName = pks.Length == 1 ? pks[0].Name : entityName;

            // Integer keys are Int32 and system-generated. Otherwise the key is a non-generated
            // Guid.
            var surrogateKey = new DbLayoutField
            {
                Name = $"{keyName}_{_context.SurrogateKeySuffix ?? "SKey"}",
                DataType = _context.SurrogateKeyType == SurrogateKeyType.Integer ? DataType.Integer : DataType.Guid,
                CoreDbType = _context.SurrogateKeyType == SurrogateKeyType.Integer ? CoreDbType.Int32 : CoreDbType.Guid,
                AllowsNull = false,
                IsPrimaryKey = true,
                IsSystemGenerated = _context.SurrogateKeyType is SurrogateKeyType.Integer,
                DataModelRole = DataModelFieldRole.SurrogateKey
            };
            surrogateKey.DbDataTypeName = DbInfo.GetProvider().GetDatabaseTypeName(surrogateKey);

            layout.Fields.Add(surrogateKey);
        }
    }
}
