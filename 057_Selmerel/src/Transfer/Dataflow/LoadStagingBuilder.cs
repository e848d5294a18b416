/*
 * Builds a staging temp table action for a load action. It copies the load source's field list and
 * retypes its related fields to 64-bit integers.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    public static class LoadStagingBuilder
    {
        /// <summary>
        /// Creates a StagingTable action that copies the source layout
        /// and turns every related field of the layout into an Int64 field.
        /// </summary>
        public static FlowDocumentItemAction BuildStagingTable(FlowDocumentItemAction forAction)
        {
            // Names derive from the load action, so Orders gives action Orders_Staging and table
            // prefix Stg_Orders; DeleteTableWhenDone is false, so the table is not dropped at the
            // end.
            var loadAction = forAction.Name;
            var stagingAction = new FlowDocumentItemAction("StagingTable", $"{loadAction}_Staging");
            var stagingItemData = (DataflowItemDataStagingTable)stagingAction.ItemData;
            stagingItemData.DeleteTableWhenDone = false;
            stagingItemData.TablePrefix = "Stg_" + loadAction;
            // The connection comes from the load action and passes through
            // CloneWithXmlSerialization; the temp table name is created from the prefix and placed
            // in that connection's schema.
            stagingItemData.DbInfo = CommonPushdownMethods.GetDbInfo(forAction).CloneWithXmlSerialization();
            stagingItemData.TableInfo = new TableInfo(TempTable.CreateTableName(stagingItemData.TablePrefix), stagingItemData.DbInfo.Schema)
            {
                TableType = TableObjectTypes.TempTable
            };
            DbLayout sourceLayout;

            // A data model source exposes a QueryLayout whose fields are copied into a new
            // DbLayout. Other sources must implement IHasDbLayout, and any other item data type
            // throws InvalidOperationException.
            if (forAction.ItemData is DataflowItemDataSourceDataModel dataflowItemDataSourceDataModel)
            {
                sourceLayout = new DbLayout();
                var queryLayout = (QueryLayout)dataflowItemDataSourceDataModel.Layout;
                sourceLayout.Fields.Clear();
                sourceLayout.Fields.AddRange(queryLayout.Fields.ToArray());
            }
            else if (forAction.ItemData is IHasDbLayout dataflowItemWithLayout)
            {
                sourceLayout = dataflowItemWithLayout.DbLayout;
            }
            else
            {
                throw new System.InvalidOperationException($"Unsupported source type: {forAction.ItemData.GetType().Name}");
            }
            // The staging field list is emptied before copying so it holds only the source fields.
            stagingItemData.DbLayout.Fields.Clear();
            stagingItemData.DbLayout.Fields.AddRange(sourceLayout.Fields.ToArray());

            foreach (var field in sourceLayout.DbFields.Where(item => item.FactFieldType == FactFieldType.RelatedField))
            {
                AddRelatedFieldToLayout(field, stagingItemData);
            }

            return stagingAction;
        }

        /// <summary>
        /// Looks up the staging field by the source field's name and sets its data type, core type
        /// and the provider's default integer type name, so all three stay consistent.
        /// </summary>
        static void AddRelatedFieldToLayout(DbLayoutField field, DataflowItemDataStagingTable stagingItemData)
        {
            var stagingLayout = (DbLayoutField)stagingItemData.DbLayout.Fields[field.Name, true];
            stagingLayout.DataType = DataType.Integer;
            stagingLayout.CoreDbType = CoreDbType.Int64;
            stagingLayout.DbDataTypeName = stagingItemData.DbInfo.GetProvider().DbTypeProcessor.GetDefaultDbTypeSpec(DataType.Integer).DatabaseTypeName;
        }
    }
}
