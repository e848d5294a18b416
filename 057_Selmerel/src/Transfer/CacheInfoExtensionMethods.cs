/*
 * Extension methods that derive the layouts a virtual data model cache works with. GetCacheLayout
 * builds the physical cache table layout from the model layout. GetADMLayout builds the model-side
 * layout from an action's dual metadata, and BuildADMLayout stores that layout on the action's
 * cache entry obtained through GetOrCreate.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;

namespace Selmerel.Transfer
{
    public static class CacheInfoExtensionMethods
    {
        public static DbLayout GetCacheLayout(this VirtualDataModelCacheInfo CacheInfo, IFlowItemData itemData, DbLayout admLayout)
        {
            var converter = new LayoutConverter();
            var dataSourceProvider = CacheInfo.DatabaseProviderType;
            var cacheLayout = new DbLayout();

            // If the item is a database source on the same provider as its cache entry's layout,
            // the source's field definitions are cloned. Otherwise the model layout is converted
            // for the cache's provider. Reaching the cache entry goes through GetOrCreate, so the
            // check itself can add an entry.
            if (itemData is DataflowItemDataSourceDatabase dataflowItemData
                && dataflowItemData.DbInfo.DataProvider == CacheInfo.GetCacheInfo(itemData.Name).DbLayout.DataProviderType)
            {
                // Only model fields that also exist in the source layout appear in the cache
                // layout.
                foreach (DbLayoutField field in admLayout.Fields)
                {
                    if (dataflowItemData.Layout.Fields.Contains(field.Name))
                    {
                        var dbField = (DbLayoutField)dataflowItemData.Layout.Fields[field.Name, true].CloneObject();
                        // Key flag, sizes and generation come from the model field. Only key
                        // columns are non-nullable, and defaults are cleared.
                        dbField.IsPrimaryKey = field.IsPrimaryKey;
                        dbField.AllowsNull = !field.IsPrimaryKey;
                        dbField.Length = field.Length;
                        dbField.DecimalLength = field.DecimalLength;
                        dbField.IsSystemGenerated = field.IsSystemGenerated;
                        dbField.DefaultValue = string.Empty;
                        dbField.HasCollections = field.HasCollections;

                        cacheLayout.Fields.Add(dbField);
                    }
                }
            }
            else
            {
                cacheLayout = (DbLayout)converter.CreateLayout(admLayout, RecordType.Database,
                    new DatabaseInfo { DataProvider = dataSourceProvider });

                foreach (DbLayoutField field in cacheLayout.Fields)
                {
                    // Same nullability rule as the cloning branch: only primary key columns are
                    // NOT NULL.
                    field.AllowsNull = !field.IsPrimaryKey;
                }
            }

            return cacheLayout;
        }

        public static VirtualDataModelEntityInfo GetCacheInfo(this VirtualDataModelCacheInfo CacheInfo, string actionName)
        {
            // Because this uses GetOrCreate, asking for an unknown action adds an entry for it.
            return CacheInfo.GetOrCreate(actionName);
        }

        public static DbLayout GetADMLayout(this DataModelDocumentBase modelDocument, string actionName)
        {
            // Returns null when the action is missing or its item data lacks dual metadata.
            if (modelDocument.Actions.Contains(actionName))
            {
                if (modelDocument.Actions[actionName].ItemData is IFlowItemDataWithDualMetas)
                {
                    return LayoutConverter.BuildVdmLayout(modelDocument.Actions[actionName].ItemData as IFlowItemDataWithDualMetas);
                }
            }

            return null;
        }

        public static void BuildADMLayout(this DataModelDocumentBase modelDocument, VirtualDataModelCacheInfo CacheInfo, string actionName)
        {
            //CacheInfo can't be null for this method
            var cacheInfo = CacheInfo.GetOrCreate(actionName);

            // The stored layout can be null, as described for GetADMLayout.
            if (cacheInfo != null) { cacheInfo.VirtualModelLayout = modelDocument.GetADMLayout(actionName); }
        }
    }
}
