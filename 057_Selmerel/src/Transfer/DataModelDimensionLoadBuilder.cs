/*
 * Builds a dataflow that loads one dimension entity of the data model through a single SCD action.
 * BuildFlow gets the entity from GetDimItemData, which throws unless the action is a dimension. It
 * copies the entity's layout, database and table info onto the SCD action and adds that action to
 * Document. AddMaps then maps each writable field that has a configured map setting.
 * GetInputLayout gives a clone of the entity's database layout, with CanWrite set from each
 * field's SCD type.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
namespace Selmerel.Transfer
{
    public class DataModelDimensionLoadBuilder : DimensionalModelFlowBuilderBase
    {
        public DataModelDimensionLoadBuilder(DataModelSyncGeneratorContext context, DataModelInfo model, string actionName) : base(context, model, actionName)
        {
        }

        protected override DataflowDocument BuildFlow()
        {
            var document = new DataflowDocument();
            BuildFlow(document);

            return document;
        }

        public override void BuildFlow(DataflowDocument document)
        {
            // Document must be set first, because AddMaps writes into Document.Maps.
            Document = document;

            var dimensionEntity = GetDimItemData();

            var scd = new FlowDocumentItemAction("SCD", ActionName);
            var scdItemData = (DataflowItemDataScd)scd.ItemData;

            scdItemData.Layout = dimensionEntity.Layout.CloneWithXmlSerialization(false);
            // The item data and its DbLayout share one DatabaseInfo that points at the entity's
            // existing table and schema.
            scdItemData.DbLayout.DbInfo = scdItemData.DbInfo = new DatabaseInfo(dimensionEntity.DbInfo)
            {
                TableInfo = new TableInfo(dimensionEntity.TableInfo),
                TableName = dimensionEntity.TableInfo.Name,
                TableSchema = dimensionEntity.TableInfo.Schema,
                CreateNewTable = false
            };

            // DbLayout.DbInfo is the same object assigned above, so this replaces its TableInfo,
            // and the item data gets that same instance.
            scdItemData.TableInfo = scdItemData.DbLayout.DbInfo.TableInfo = new TableInfo(dimensionEntity.TableInfo);

            Document.AddAction(scd);
            AddMaps(scdItemData);
        }

        /// <summary>
        /// A field is mapped only when it is writable and a map keyed ActionName.field exists. For
        /// example, action Customer with field Name needs the key "Customer.Name". It maps
        /// "{STR_OutputName}.Customer_Name" to the target's name plus ".Name".
        /// </summary>
        private void AddMaps(DataflowItemDataScd target)
        {
            foreach (DbLayoutField field in target.Layout.Fields)
            {
                if (!field.CanWrite)
                    continue;

                var targetFieldName = target.Name + "." + field.Name;
                // Contains is checked first so the indexer is read only for a key that exists.
                var mapExists = Context.Setting.Entities[ActionName].Maps.Contains(ActionName + "." + field.Name);
                var setting = mapExists ? Context.Setting.Entities[ActionName].Maps[ActionName + "." + field.Name] : null;

                if (setting is null)
                    continue;

                var sourceFieldName = $"{STR_OutputName}.{ActionName}_{field.Name}";
                Document.Maps.Add(sourceFieldName, targetFieldName);
            }
        }

        public BaseLayout GetInputLayout()
        {
            var entity = GetDimItemData();
            var layout = entity.DbLayout.CloneWithXmlSerialization(false);

            foreach (DbLayoutField field in layout.Fields)
            {
                field.CanWrite = ScdFieldTypeProperties.CanMap(field.ScdFieldType);
            }

            return layout;
        }

        private DataModelItemDataEntityTable GetDimItemData()
        {
            var action = DataModel.Actions[ActionName];
            var itemData = (DataModelItemDataEntityTable)action.ItemData;
        
            // A null ItemData gets through the cast above, so it is rejected here along with fact
            // and other entity types.
            if (itemData == null || itemData.EntityType != DataModelEntityType.Dimension)
            {
                throw new TransferException(string.Format(Localizable.Messages.EntityP0IsNotADimension.Text, ActionName));
            }

            return itemData;
        }
    }
}
