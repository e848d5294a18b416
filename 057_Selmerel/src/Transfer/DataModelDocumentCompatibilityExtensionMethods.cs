/*
 * Converts between the document form of a data model (actions plus relationships) and the
 * DbDataModel form, in both directions. ExtractDataModel turns each entity action into a
 * DbMetaObject and copies every relationship with its field pairs. ExtractDataModelDocument goes
 * the other way, building one "DmTable" action per TableInfo and resolving each table's
 * DbMetaObject by the same valid name that becomes the action name. The two private helpers read
 * entity and dimension type only from DataModelItemDataEntityTable item data.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
    public static class DataModelDocumentCompatibilityExtensionMethods
    {
        public static DbDataModel ExtractDataModel(this DataModelDocumentBase document)
        {
            var dataModel = new DbDataModel { DbInfo = document.DbInfo };

            // Only entity actions become meta objects; any other action is skipped and leaves no
            // trace in the model.
            document.Actions.ForEach(action =>
            {
                if (!action.IsEntity)
                    return;

                var entity = action.ItemData as IHasDbLayout;
                var tableInfo = entity?.TableInfo;

                // The table name falls back to the action name when the item data has no table
                // info. The schema comes from the table info unless it is null or whitespace, in
                // which case the DbInfo schema of the item data is used.
                var dbMetaObject = new DbMetaObject
                {
                    Name = action.Name,
                    TableName = tableInfo?.Name ?? action.Name,
                    EntityType = GetActionEntityType(action),
                    TableSchema = !String.IsNullOrWhiteSpace(tableInfo?.Schema)
                        ? tableInfo.Schema
                        : (action.ItemData as IHasDbInfo)?.DbInfo.TableSchema,
                    DimensionType = GetDimensionType(action)
                };

                var outboundMeta = action.ItemData.GetOutboundMeta();
                // Each outbound meta element is wrapped in a new DbMetaElement, so the meta
                // object's columns follow the element order of the outbound meta.
                foreach (var field in outboundMeta.Elements)
                {
                    dbMetaObject.Elements.Add(new DbMetaElement(field));
                }

                dataModel.MetaObjects.Add(dbMetaObject);
            });

            // Relationships are copied as they stand, names included, with each element pair
            // mapped to a child/parent field pair.
            document.Relationships.ForEach(relationship =>
            {
                var dmRelationship = new DbRelationship
                {
                    ParentObjectName = relationship.ParentActionName,
                    ChildObjectName = relationship.ChildActionName,
                    ParentAlias = relationship.ParentAlias,
                    ChildAlias = relationship.ChildAlias,
                    Cardinality = relationship.Cardinality,
                    RelationshipType = relationship.RelationshipType
                };

                relationship.Elements.ForEach(releationshipField =>
                {
                    var field = new DbRelationshipField
                    {
                        ChildElementName = releationshipField.ChildElement,
                        ParentElementName = releationshipField.ParentElement
                    };
                    dmRelationship.Fields.Add(field);
                });
                dataModel.Relationships.Add(dmRelationship);
            });

            return dataModel;
        }

        /// <summary>
        /// Matches on parent and child names only, so aliases are ignored; if two relationships
        /// join the same pair of objects, the first in the list wins, and null is returned when
        /// none match.
        /// </summary>
        public static DbRelationship GetRelationship(DbDataModel dataModel, FlowDocumentItemRelationship flowDocumentItemRelationship)
        {
            return dataModel.Relationships.FirstOrDefault(relship =>
                relship.ParentObjectName == flowDocumentItemRelationship.ParentActionName
                && relship.ChildObjectName == flowDocumentItemRelationship.ChildActionName);
        }

        public static DataModelDocumentBase ExtractDataModelDocument(this DbDataModel dbDataModel)
        {
            var dataModelDocument = new DataModelDocument { DbInfo = dbDataModel.DbInfo };

            // Each table's action name is passed through MakeValidName, and CreateItemData looks
            // up the meta object under that same name, so MetaObjects must be keyed by the valid
            // name.
            dbDataModel.TableInfos.ForEach(table => {
                var action = new FlowDocumentItemAction
                {
                    Name = table.Name.MakeValidName(),
                    ItemData = CreateItemData(table),
                    ActionTemplateName = "DmTable"
                };
                dataModelDocument.Actions.Add(action);
            });

            dbDataModel.Relationships.ForEach(relationship => {
                var dmRelationship = new FlowDocumentItemRelationship
                {
                    ParentActionName = relationship.ParentObjectName,
                    ChildActionName = relationship.ChildObjectName,
                    ParentAlias = relationship.ParentAlias,
                    ChildAlias = relationship.ChildAlias,
                    Cardinality = relationship.Cardinality,
                    RelationshipType = relationship.RelationshipType
                };

                relationship.Fields.ForEach(releationshipField =>
                {
                    var field = new FlowDocumentRelationshipElement
                        { ChildElement = releationshipField.ChildElementName, ParentElement = releationshipField.ParentElementName };
                    dmRelationship.Elements.Add(field);
                });
                dataModelDocument.Relationships.Add(dmRelationship);
            });

            return dataModelDocument;

            // Local methods
            DataModelItemDataEntityTable CreateItemData(TableInfo table)
            {
                // For example, a table whose raw name differs from its valid name is found only if
                // the meta object was stored under the valid form.
                var dbMetaObject = dbDataModel.MetaObjects[table.Name.MakeValidName()];
                var itemData = new DataModelItemDataEntityTable
                {
                    Layout = new LayoutConverter().CreateDbLayout(dbMetaObject, dbDataModel.DbInfo),
                    EntityType = dbMetaObject.EntityType,
                    DimensionType = dbMetaObject.DimensionType,
                    TableInfo = table
                };
                return itemData;
            }
        }

        /// <summary>
        /// Item data of any type other than DataModelItemDataEntityTable yields DimensionType.None.
        /// </summary>
        private static DimensionType GetDimensionType(FlowDocumentItemAction action)
        {
            if (action.ItemData is DataModelItemDataEntityTable entity)
            {
                return entity.DimensionType;
            }

            return DimensionType.None;
        }

        /// <summary>
        /// Item data of any type other than DataModelItemDataEntityTable yields
        /// DataModelEntityType.Unknown.
        /// </summary>
        private static DataModelEntityType GetActionEntityType(FlowDocumentItemAction action)
        {
            if (action.ItemData is DataModelItemDataEntityTable entity)
            {
                return entity.EntityType;
            }

            return DataModelEntityType.Unknown;
        }
    }
}
