/*
 * Turns a database data model into a diagram document. Each meta object becomes a "DmTable" action
 * whose layout is built from the table it creates, each model relationship becomes a document
 * relationship, and the model's database info is copied onto the document. AutoLayoutOnNextLoad is
 * set so that layout is done when the document is next loaded.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using System.Linq;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Contains method to create a dataModel document from a data model
    /// </summary>
    internal class DataModelToDataModelDocument
    {
        private readonly DbDataModel Model;

        public DataModelToDataModelDocument(DbDataModel model)
        {
            Model = model;
        }

        /// <summary>
        /// Converts <see cref="DbDataModel"/> into a <see cref="DataModelDocument"/> that contains the entities and relationships.
        /// </summary>
        /// <returns></returns>
        public DataModelDocument Convert()
        {
            var document = new DataModelDocument { Name = Model.Name, AutoLayoutOnNextLoad = true};

            // Cast<DbMetaObject> throws InvalidCastException during enumeration if any meta object
            // is of another type.
            document.Actions.AddRange(Model.MetaObjects.Cast<DbMetaObject>().Select(CreateNewEntity));
            document.Relationships.AddRange(Model.Relationships.Select(item =>
                new FlowDocumentItemRelationship(item)));
            document.DbInfo = Model.DbInfo;

            return document;
        }

        private FlowDocumentItemAction CreateNewEntity(DbMetaObject entity)
        {
            var action = new FlowDocumentItemAction("DmTable", entity.Name);

            // The cast relies on a "DmTable" action carrying item data of type
            // DataModelItemDataEntityTable.
            var tableItem = (DataModelItemDataEntityTable)action.ItemData;
            
            // Uses the entity's own schema, falling back to the model's default schema when
            // TableSchema is null.
            var entityTable = entity.CreateTable(Model.DbInfo.GetProvider(), new(entity.Name, entity.TableSchema ?? Model.DbInfo.Schema));
            var dbLayoutBuilder = new DbLayoutBuilder(Model.DbInfo, entityTable);

            tableItem.Layout = (BaseLayout)dbLayoutBuilder.BuildRecordLayout(null, true);
            tableItem.DbInfo = Model.DbInfo;
            tableItem.TableInfo = new(entityTable.Name, entityTable.Schema);

            return action;
        }
    }
}
