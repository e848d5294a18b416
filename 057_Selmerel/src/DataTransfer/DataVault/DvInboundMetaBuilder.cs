/*
 * Builds a DbLayout named after the action by walking the Data Vault entity graph from a start
 * entity. Marking it obsolete with true makes any use a compile error. ProcessEntity recurses:
 * hubs add their business keys as fields, satellites and links recurse into their parents, and
 * hubs and links then recurse into child entities of selected helper types. Along the way
 * fieldsProcessed records relationship child fields that map to current attributes. Afterwards the
 * start entity's remaining elements are added, and every field has its system-generated,
 * primary-key and foreign-key flags cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;


namespace Selmerel.DataTransfer.DataVault
{
    [Obsolete("Use DataVaultInboundMetaBuilder2 instead", true)]
    internal class DvInboundMetaBuilder : IDbLayoutBuilder
    {
        private readonly string _entityName;
        public readonly DvEntityInsertInfos EntityInsertInfos;

        public DvInboundMetaBuilder(IDbDataModel dataModel, string actionName, string entityName)
        {
            DataModel = dataModel;
            _entityName = entityName;
            ActionName = actionName;
            EntityInsertInfos = new DvEntityInsertInfos(DataModel);
        }

        private IDbDataModel DataModel { get; }
        private string ActionName { get; }

        public DbLayout Build()
        {
            var dbLayout = new DbLayout {Name = ActionName};
            var entity = DataModel.MetaObjects[_entityName];
            var fieldsProcessed = new Dictionary<string, IDbMetaElement>();

            void ProcessEntity(string entityName, IDbRelationship relationship = null, DvEntityInsertInfo prev = null)
            {
                var entity = this.DataModel.MetaObjects[entityName];

                // When no info exists under the alias or name, a new one is built for this call
                // only and is not stored in Infos.
                var info = EntityInsertInfos.Infos.TryGetValue(relationship?.ParentAlias ?? entityName, out var info1) ? info1 : new DvEntityInsertInfo(entity, DataModel.DbInfo);

                switch (entity.EntityType)
                {
                    case DataModelEntityType.DvHub:
                        // Cast throws if a business key is not a DbLayoutField. Keys whose name is
                        // already in the layout are skipped, so a key shared by several hubs is
                        // added once.
                        info.BusinessKeys
                            .Cast<DbLayoutField>()
                            .Where(item => !dbLayout.Fields.Contains(item.Name))
                            .Select(item => new DbLayoutField(item)
                            {
                                Name = item.Name,
                                ColumnName = item.ColumnName,
                            })
                            .ForEach(item =>
                            {
                                dbLayout.Fields.Add(item);
                            });
                        break;


                    case DataModelEntityType.DvSatellite:
                        {
                            var relationships = DataModel.Relationships.GetAllForChildAction(entity.Name).ToArray();
                            // Each parent is processed with this entity's info passed as prev.
                            relationships
                                .ForEach(item => { ProcessEntity(item.ParentObjectName, (IDbRelationship) item, info); });
                        }
                        break;

                    case DataModelEntityType.DvLink:
                        {
                            var relationships = DataModel.Relationships.GetAllForChildAction(entity.Name).ToArray();
                            relationships
                                .ForEach(item => { ProcessEntity(item.ParentObjectName, (IDbRelationship) item, info); });
                        }
                        break;
                }

                // Maps each relationship child field name to the current entity's AttributeCurrent
                // element that has the matching parent element name. Names mapped here are
                // excluded from the final element pass.
                void ProcessRelationFields()
                {
                    var parentElements = entity.Elements
                        .Cast<IDbMetaElement>()
                        .Where(item => item.ScdFieldType == ScdFieldType.AttributeCurrent)
                        .ToList();
                    foreach (var field in relationship?.Fields.Cast<IDbRelationshipField>() ??
                                          Array.Empty<IDbRelationshipField>())
                    {
                        var parentElement = parentElements
                            .FirstOrDefault(e => e.Name == field.ParentElementName);

                        if (parentElement != null)
                            fieldsProcessed[field.ChildElementName] = parentElement;
                    }
                }

                // Last-seen children are processed only when prev is a satellite. `is not` is also
                // true for a null prev, so a start-level hub or link skips them.
                void AddElements(DataModelEntityType entityType)
                {
                    if (prev is not {Entity.EntityType: DataModelEntityType.DvSatellite} &&
                        entityType == DataModelEntityType.RecordLastSeenDataField)
                    {
                        return;
                    }

                    var relations = DataModel.Relationships
                        .GetAllForParentAction(entity.Name)
                        .Where(rel => DataModel.MetaObjects[rel.ChildObjectName].EntityType == entityType);

                    relations.ForEach(item => { ProcessEntity(item.ChildObjectName, (IDbRelationship) item, info); });
                }

                // Runs after the first switch, so parents and business keys are handled before
                // helper child entities.
                switch (entity.EntityType)
                {
                    case DataModelEntityType.DvHub:
                        AddElements(DataModelEntityType.RecordLastSeenDataField);
                        AddElements(DataModelEntityType.RecordSourceDataField);
                        break;

                    case DataModelEntityType.DvLink:
                        AddElements(DataModelEntityType.RecordLastSeenDataField);
                        AddElements(DataModelEntityType.RecordUpdatedDataField);
                        AddElements(DataModelEntityType.HashKeyDataField);
                        AddElements(DataModelEntityType.RecordSourceDataField);
                        break;
                }

                // Runs last for each entity, after all of its recursive calls.
                ProcessRelationFields();
            }

            // The start entity has no relationship, so its own ProcessRelationFields maps nothing.
            ProcessEntity(_entityName);

            // Adds start-entity elements that were neither mapped nor already present as
            // input/output fields.
            entity.Elements.Cast<IDbMetaElement>().Where(item => !fieldsProcessed.ContainsKey(item.Name))
                .ForEach(field =>
                    {
                        if (dbLayout.Fields.Contains(field.Name))
                            return;

                        var dbLayoutField = new DbLayoutField(field)
                        {
                            IsPrimaryKey = false,
                            IsOutput = true,
                            IsInput = true
                        };
                        dbLayout.Fields.Add(dbLayoutField);
                        fieldsProcessed[field.Name] = field;
                    }
                );

            // Clears the key flags on every field, including hub business keys.
            dbLayout.DbFields.ForEach(item =>
            {
                item.IsSystemGenerated = false;
                item.IsPrimaryKey = false;
                item.IsForeignKey = false;
            });

            return dbLayout;
        }
    }
}
