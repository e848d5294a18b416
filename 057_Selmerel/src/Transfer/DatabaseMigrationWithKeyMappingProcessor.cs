/*
 * Builds, for one source table, a dataflow that copies its rows into a target data model through a
 * staging table. It stamps each row with a source-system id and resolves foreign keys through
 * lookups on the target database. BuildDocumentToRun drives everything: it adds the source, a
 * constant action holding the source-system id, the staging table and the write-to-database
 * target, and then adds the maps between them. Mapper field mappings decide the direct and lookup
 * maps for target fields that nothing feeds yet. Relationships found in both the source and target
 * models get key lookups. Maps are strings of the form action.field or action.postfix.field, where
 * the postfix is Input_Upsert or Input_Insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.Workflow;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core.Helpers;

namespace Selmerel.Transfer;

internal class DatabaseMigrationWithKeyMappingProcessor : DataModelToDataModelCopyProcessor
{
    public DatabaseMigrationWithKeyMappingProcessor(WorkflowRuntimeContext context, WorkflowItemDataDatabaseCopy task)
        : base(context, task)
    {
    }

    public DatabaseMigrationWithKeyMappingProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask task)
        : base(context, task)
    {
    }

    /// <summary>
    /// Order matters here: the constant action is added before the staging table is built.
    /// stagingAction must be assigned before AddConstantMapToStaging reads it, and the expression
    /// transformation is inserted by the constant action's name once staging exists. The method
    /// returns without key lookups when the target table is the child in no relationship or has no
    /// SourceSystemPrimaryKey field.
    /// </summary>
    protected override DataflowDocument BuildDocumentToRun(string itemName)
    {
        var dataflow = new DataflowDocument { Name = itemName };

        var targetTableName = GetTargetTableName(itemName);

        var sourceTableInfo = CopyContext.DataModel.GetTableInfo(itemName);
        // Later actions are placed relative to this source action's name, so it must be in the
        // document first.
        var source = BuildSource(sourceTableInfo, itemName);
        dataflow.AddAction(source);

        // Can be null if the target has no field with the SourceSystem role; the staging layout
        // and the constant map both skip it then.
        var sourceSystemIdField = TargetDataModel.GetDbLayout(targetTableName).DbFields.FirstOrDefault(item => item.DataModelRole == DataModelFieldRole.SourceSystem);

        // Key lookups are added only when the target table has a field in the
        // SourceSystemPrimaryKey role.
        bool NeedsKeyMapping(DbLayout layout) => layout.DbFields.Any(item => item.DataModelRole == DataModelFieldRole.SourceSystemPrimaryKey);
        var targetLayout = TargetDataModel.GetDbLayout(targetTableName);

        // The target action is created here but is only put into the document by
        // BuildStagingTable, right after the staging action, so the chain reads source, staging,
        // target.
        var target = CreateWriteToDbAction(targetTableName);

        FlowDocumentItemAction stagingAction;

        // Stage creation using the core builder so data types and target schema are correct.
        FlowDocumentItemAction BuildStagingTable()
        {
            var newStagingAction = AddStagingTable(source);
            // Wait blocks until the insert completes, so the staging action is in the document
            // before its DbInfo and layout are changed below.
            dataflow.InsertAction(newStagingAction, source.Name, DropAction.InsertAfter).Wait();
            var newStagingData = (DataflowItemDataStagingTable)newStagingAction.ItemData;

            // Ensure DbInfo for staging matches the target so inserts/updates are executable.
            newStagingData.DbInfo = CommonPushdownMethods.GetDbInfo(target);

            // Normalize staging layout: remove system keys and add SourceSystemId.
            foreach (var field in newStagingData.Layout.Fields.Cast<DbLayoutField>())
            {
                // Clearing these flags means the staging layout keeps no key or generated-column
                // markers taken from the source.
                field.IsForeignKey = false;
                field.IsSystemGenerated = false;
                field.IsPrimaryKey = false;
            }

            if (sourceSystemIdField != null)
            {
                // The field object comes from the target layout, so staging gets the target's name
                // and type for the source-system column.
                newStagingData.Layout.Fields.Add(sourceSystemIdField);
            }

            // Adds the columns fed by mapper expressions, typed like their target columns.
            AddExpressionFieldsToStaging(newStagingData, targetTableName);
            //Change the type of records columns in staging to same as target

            var sourceDbProvider = CommonPushdownMethods.GetDbInfo(source).GetProvider();
            var targetDbProvider = newStagingData.DbInfo.GetProvider();
            // Column types are converted only when source and target use different provider types;
            // a copy within one provider type keeps the staged types as built.
            if (sourceDbProvider.ProviderType != targetDbProvider.ProviderType)
            {
                foreach (var field in newStagingData.Layout.Fields.Cast<DbLayoutField>())
                {
                    newStagingData.DbInfo.GetProvider().ChangeProvider(field, newStagingData.TableInfo);
                }
            }

            dataflow.InsertAction(target, newStagingAction.Name, DropAction.InsertAfter).Wait();
            return newStagingAction;
        }

        string AddConstantAction()
        {
            // This initial Value is overwritten below; only the computed SourceSystemId reaches
            // the document.
            var constantValueActionItemData = new DataflowItemDataConstantValueMap { Value = "Value" };
            // The name is fixed, so a document holds one such action, and the expression
            // transformation is later inserted after it by this name.
            const string constantValueActionName = ("ConstantValues");
            constantValueActionItemData.Name = constantValueActionName;
            
            // Use per-entity mapping if available, otherwise fall back to CLI/global
            var tableMapping = _mapper?._entityService.GetTableMapping(itemName);
            // Example: a table mapping with SourceSystemId "A" yields "A"; a missing mapping or an
            // empty id falls back to the global setting.
            constantValueActionItemData.Value =
                !string.IsNullOrEmpty(tableMapping?.SourceSystemId)
                    ? tableMapping.SourceSystemId
                    : CopyContext.DatabaseCopyMigrationSettingsOptions.SourceSystemId;
            
            var constantValueAction = new FlowDocumentItemAction("ConstantValue", constantValueActionName)
            {
                ItemData = constantValueActionItemData
            };
            dataflow.AddAction(constantValueAction);
            return constantValueActionName;
        }

        void AddConstantMapToStaging(string constantActionName)
        {
            var postfix = CopyContext.DatabaseCopyTargetOptions.Upsert ? "Input_Upsert" : "Input_Insert";
            // Without a SourceSystem field in the target there is no staging column to feed, so no
            // map is added.
            if (sourceSystemIdField == null)
            {
                return;
            }
            // Feeds the constant into the staging column that BuildStagingTable added from the
            // target's SourceSystem field.
            var constantValueMap = new FlowDocumentItemMap
            {
                Start = $"{constantActionName}.Value",
                End = $"{stagingAction.Name}.{sourceSystemIdField.Name}",
            };
            dataflow.Maps.Add(constantValueMap);
        }

        // Check if this table uses the new audit field CDC
        if (CopyContext.DatabaseCopyTargetOptions.UseAuditFieldCdc)
        {
            var (cdcLayout, cdcField) = GetTargetLayoutAndCdcField(target);
            
            if (cdcLayout != null && cdcField != null)
            {
                ApplyCdcSettings(dataflow, source, target, targetTableName);
            }
        }

        // Must run before the expression transformation is inserted, because that insert is
        // positioned after this action's name.
        var constantValueActionName = AddConstantAction();
        // Assigns the variable that the local AddConstantMapToStaging reads, so it has to come
        // before that call.
        stagingAction = BuildStagingTable();
        var stagingActionName = stagingAction.Name;

        var expressionTransformation = _mapper.CreateExpressionTransformation(itemName, source);

        // When a transformation is returned, it is placed after the constant action and the mapper
        // adds its field maps.
        if (expressionTransformation != null)
        {
            dataflow.InsertAction(expressionTransformation, constantValueActionName, DropAction.InsertAfter).Wait();
            _mapper?.MapFieldsWithExpressions(itemName, stagingActionName, source, expressionTransformation, stagingAction, dataflow);
        }

        AddConstantMapToStaging(constantValueActionName);

        // Map only non-mapped target fields
        MapUnmappedFieldsFromStagingToTarget(dataflow, stagingAction, target, targetTableName, targetLayout);

        var relationshipsOfChildInTarget = TargetDataModel.Relationships.GetAllForChildAction(targetTableName);

        if (!relationshipsOfChildInTarget.Any() || !NeedsKeyMapping(targetLayout))
        {
            return dataflow;
        }

        // targetTableName is passed both as the child entity in the target and as the table name.
        AddSurrogateKeyAndSourceSystemIdMapping(itemName, targetTableName, constantValueActionName, targetTableName, stagingAction, dataflow, targetLayout, target);
        return dataflow;
    }

    /// <summary>
    /// Adds one staging column per mapper expression field whose column exists in the target (name
    /// compared case-insensitively) and is not already in staging. A field without a matching
    /// target column is skipped because no data type can be taken from it.
    /// </summary>
    private void AddExpressionFieldsToStaging(DataflowItemDataStagingTable stagingItemData, string targetTableName)
    {
        // Get target layout to look up field data types
        var targetLayout = TargetDataModel.GetDbLayout(targetTableName);
        
        // Process expression fields if mapper is available
        if (!_mapper.HasMappings)
        {
            return;
        }
        
        // Get expression fields for this entity from the mapper
        var expressionFields = _mapper._entityService.GetExpressionFields(GetSourceTableNameFromMapping(targetTableName));
        
        foreach (var expressionField in expressionFields)
        {
            // Find the corresponding target field to get its data type
            var targetField = targetLayout.DbFields.FirstOrDefault(f => 
                string.Equals(f.Name, expressionField.ColumnName, StringComparison.OrdinalIgnoreCase));
            
            if (targetField == null || stagingItemData.Layout.Fields.Contains(expressionField.ColumnName))
            {
                continue;
            }
            
            // Add expression field to staging layout with the same data type as target
            var stagingField = new DbLayoutField
            {
                Name = expressionField.ColumnName,
                DataType = targetField.DataType,
                IsPrimaryKey = false,
                IsForeignKey = false,
                IsSystemGenerated = false
            };
            
            stagingItemData.Layout.Fields.Add(stagingField);
        }
    }

    /// <summary>
    /// Adds key lookups only for target relationships that also exist in the source model and whose
    /// child fields the mapper does not already resolve with a Lookup or SystemLookup mapping.
    /// Fields with those mappings are fed by HandleLookupMapping instead.
    /// </summary>
    private void AddSurrogateKeyAndSourceSystemIdMapping(string childEntityInSource, string childEntityInTarget, string constantActionName,
        string targetTableName, FlowDocumentItemAction stagingAction, DataflowDocument dataflow,
        DbLayout targetChildLayout, FlowDocumentItemAction target)
    {
        var relationshipsInTarget = TargetDataModel.Relationships.GetAllForChildAction(childEntityInTarget);

        var incomingRelationshipsInSource = DataModel.Relationships.GetAllForChildAction(childEntityInSource);

        // A target relationship is kept when some source relationship has the same parent and
        // child after target names are mapped back to source names, compared case-insensitively.
        // Example: target parent Customers and child Orders match source parent cust and child ord
        // when the mappings name cust and ord as the source tables of Customers and Orders.
        var relationshipsInTargetOfSource = relationshipsInTarget.Where(target =>
            incomingRelationshipsInSource.Any(source => {
                var sourceParent = GetSourceTableNameFromMapping(target.ParentActionName);
                var sourceChild = GetSourceTableNameFromMapping(target.ChildActionName);
                return string.Equals(source.ParentActionName, sourceParent, StringComparison.OrdinalIgnoreCase) &&
                       string.Equals(source.ChildActionName, sourceChild, StringComparison.OrdinalIgnoreCase);
            }));

        // A relationship is dropped if any of its child fields has a Lookup or SystemLookup
        // mapping, so that field is not fed by two lookups.
        var applicableRelationships = relationshipsInTargetOfSource.Where(
            targetRelationship => !targetRelationship.Elements.Any(element =>
            {
                // Check if this target field is in the mapper's expressions list
                var mappingInfo = _mapper._entityService.GetFieldMappingInfo(targetTableName, element.ChildElement);
                return mappingInfo != null && (mappingInfo.Type == MappingType.Lookup || mappingInfo.Type == MappingType.SystemLookup);
            }));

        applicableRelationships.ForEach(targetRelationship => AddLookupObjectAndMaps(targetRelationship, targetTableName, stagingAction, dataflow, targetChildLayout, target));
    }

    private string GetDestinationPostfix()
    {
        return (CopyContext.DatabaseCopyTargetOptions.Upsert ? "Input_Upsert" : "Input_Insert");
    }

    private List<DbLayoutField> GetUnmappedFields(DataflowDocument dataflow, FlowDocumentItemAction targetAction, DbLayout targetChildLayout)

    {
        // Returns the target layout fields that no map in the document ends on yet, compared
        // case-insensitively by field name.
        var unmappedFields = targetChildLayout.DbFields.ToList();
        var mappedTargetFields = GetMappedTargetFieldNames(dataflow, targetAction.Name);

        return unmappedFields
            .Where(field => !mappedTargetFields.Contains(field.Name, StringComparer.OrdinalIgnoreCase))
            .ToList();
    }

    /// <summary>
    /// A lookup mapping counts only with a non-empty LookupEntity. Otherwise the field falls
    /// through to the direct check, which fails for lookup types, so the field is left unmapped.
    /// </summary>
    private bool IsLookupMapping(MappingService.ColumnMappingInfo mappingInfo)
    {
        return (mappingInfo.Type == MappingType.Lookup || mappingInfo.Type == MappingType.SystemLookup) &&
               mappingInfo.Lookup != null &&
               !string.IsNullOrEmpty(mappingInfo.Lookup.LookupEntity);
    }

     private bool IsDirectMapping(MappingService.ColumnMappingInfo mappingInfo) => mappingInfo.Type == MappingType.Direct;

    private void HandleDirectMapping(DataflowDocument dataflow, FlowDocumentItemAction stagingAction, FlowDocumentItemAction targetAction, 
        DbLayoutField unmappedField, MappingService.ColumnMappingInfo mappingInfo, string destinationPostfix)
    {
        // The map starts at the staging column named by SourceColumnName; a blank name adds
        // nothing.
        var sourceFieldName = mappingInfo.SourceColumnName;
        if (string.IsNullOrWhiteSpace(sourceFieldName))
        {
            return;
        }
        var map = new FlowDocumentItemMap
        {
            Start = $"{stagingAction.Name}.{sourceFieldName}",
            End = $"{targetAction.Name}.{destinationPostfix}.{unmappedField.Name}"
        };
        dataflow.Maps.Add(map);
    }


    private void HandleLookupMapping(DataflowDocument dataflow, FlowDocumentItemAction stagingAction, 
        FlowDocumentItemAction targetAction, DbLayoutField unmappedField, MappingService.ColumnMappingInfo mappingInfo, string destinationPostfix)
    {
        // One lookup action is added per call, named after the lookup entity, before any maps
        // refer to it.
        var lookupAction = BuildLookupActionForField(mappingInfo.Lookup.LookupEntity);
        dataflow.AddAction(lookupAction);

        // Configure lookup input mappings
        if (mappingInfo.Lookup.InputMappings != null && mappingInfo.LookupSourceColumns.Count > 0)
        {
            // Inputs and source columns pair by index, and only up to the shorter list: 3 input
            // mappings and 2 source columns give 2 maps.
            for (int i = 0; i < Math.Min(mappingInfo.Lookup.InputMappings.Count, mappingInfo.LookupSourceColumns.Count); i++)
            {
                var map = new FlowDocumentItemMap
                {
                    Start = $"{stagingAction.Name}.{mappingInfo.LookupSourceColumns[i]}",
                    End = $"{lookupAction.Name}.{mappingInfo.Lookup.InputMappings[i]}"
                };
                dataflow.Maps.Add(map);
            }

            // If this is a SystemLookup (_RecordOwner), also map SourceSystemId
            if (mappingInfo.Type == MappingType.SystemLookup)
            {
                // Get the SourceSystemId field
                var lookupTargetLayout = TargetDataModel.GetDbLayout(mappingInfo.Lookup.LookupEntity);
                // When the lookup entity has no SourceSystem field, no constant or map is added
                // for it.
                var sourceSystemField = lookupTargetLayout.DbFields.FirstOrDefault(item => 
                    item.DataModelRole == DataModelFieldRole.SourceSystem);
                
                if (sourceSystemField != null)
                {
                    var tableMapping = _mapper?._entityService.GetTableMapping(mappingInfo.Lookup.LookupEntity);
                    // sourceSystemId is the lookup entity's own id, or the global one when it has
                    // none; it reaches the lookup through its own constant action.
                    var sourceSystemId = !string.IsNullOrEmpty(tableMapping?.SourceSystemId)
                        ? tableMapping.SourceSystemId
                        : CopyContext.DatabaseCopyMigrationSettingsOptions.SourceSystemId;
                    
                    // Including the lookup name keeps this constant apart from the document's main
                    // ConstantValues action.
                    var lookupConstantName = "ConstantValues_" + lookupAction.Name;
                    var lookupConstantAction = new FlowDocumentItemAction("ConstantValue", lookupConstantName)
                    {
                        ItemData = new DataflowItemDataConstantValueMap { Name = lookupConstantName, Value = sourceSystemId }
                    };
                    dataflow.AddAction(lookupConstantAction);

                    // Map the SourceSystemId constant to the lookup
                    var sourceSystemMap = new FlowDocumentItemMap
                    {
                        Start = $"{lookupConstantName}.Value",
                        End = $"{lookupAction.Name}.{sourceSystemField.Name}"
                    };
                    dataflow.Maps.Add(sourceSystemMap);
                }
            }
        }

        // Map lookup output to unmapped target field
        if (!string.IsNullOrEmpty(mappingInfo.Lookup.LookupOutputField))
        {
            // Without an output field the lookup is still added but writes nothing to the target.
            var map = new FlowDocumentItemMap
            {
                Start = $"{lookupAction.Name}.{mappingInfo.Lookup.LookupOutputField}",
                End = $"{targetAction.Name}.{destinationPostfix}.{unmappedField.Name}"
            };
            dataflow.Maps.Add(map);
        }
    }


    /// <summary>
    /// The unmapped list is taken once before the loop, so maps added inside it do not change which
    /// fields are visited. Fields with no mapping info, or whose mapping is neither a usable lookup
    /// nor direct, stay unmapped.
    /// </summary>
    private void MapUnmappedFieldsFromStagingToTarget(DataflowDocument dataflow, FlowDocumentItemAction stagingAction,
        FlowDocumentItemAction targetAction, string targetTableName, DbLayout targetChildLayout)
    {
        var unmappedFields = GetUnmappedFields(dataflow, targetAction, targetChildLayout);

        if (!_mapper.HasMappings || !unmappedFields.Any())
        {
            return;
        }

        foreach (var unmappedField in unmappedFields)
        {
            var mappingInfo = _mapper._entityService.GetFieldMappingInfo(targetTableName, unmappedField.Name);
            
            if (mappingInfo == null)
            {
                continue;
            }

            var destinationPostfix = GetDestinationPostfix();

            if (IsLookupMapping(mappingInfo))
            {
                HandleLookupMapping(dataflow, stagingAction, targetAction, unmappedField, mappingInfo, destinationPostfix);
            }
            else if (IsDirectMapping(mappingInfo))
            {
                HandleDirectMapping(dataflow, stagingAction, targetAction, unmappedField, mappingInfo, destinationPostfix);
            }
        }
    }

    /// <summary>
    /// Reads each map's End: maps ending on the target action give their last dot segment as a
    /// field name. Example: target "Orders" and End "Orders.Input_Upsert.CustomerId" give
    /// "CustomerId". End "OrdersArchive.Id" is ignored because the prefix checked includes the dot.
    /// </summary>
    private static HashSet<string> GetMappedTargetFieldNames(DataflowDocument dataflow, string targetActionName)
    {
        var mappedTargetFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var map in dataflow.Maps)
        {
            if (!map.End.StartsWith(targetActionName + ".")) continue;

            var rhs = map.End.Substring(targetActionName.Length + 1);

            var leaf = rhs.Contains('.') ? rhs.Substring(rhs.LastIndexOf('.') + 1) : rhs;
            mappedTargetFields.Add(leaf);
        }

        return mappedTargetFields;
    }

    /// <summary>
    /// Builds one lookup on the target parent table per relationship. Staging feeds it the source
    /// parent key values and the source-system id, and it returns the target parent columns that
    /// the relationship's child fields need. Nothing is added when the source has no relationship
    /// with the same parent and child aliases.
    /// </summary>
    private void AddLookupObjectAndMaps(FlowDocumentItemRelationship targetRelationship, string targetTableName,
        FlowDocumentItemAction stagingAction, DataflowDocument dataflow, DbLayout targetChildLayout, FlowDocumentItemAction target)

    {
        var sourceSystemField = TargetDataModel.GetDbLayout(targetTableName).DbFields.FirstOrDefault(item => item.DataModelRole == DataModelFieldRole.SourceSystem);
    
        var sourceParentLayout = DataModel.GetDbLayout(GetSourceTableNameFromMapping(targetRelationship.ParentActionName));
        var targetParent = TargetDataModel.GetDbLayout(targetRelationship.ParentActionName);
        // We need to find in source the relationship equivalent to the targetRelationship.
        var relationshipsInSource = DataModel.Relationships.GetAllForChildAction(GetSourceTableNameFromMapping(targetTableName));
        // Aliases are compared exactly, and the first matching source relationship is used.
        var relationshipInSource = relationshipsInSource.Where(r => 
            r.ParentAlias == targetRelationship.ParentAlias && 
            r.ChildAlias == targetRelationship.ChildAlias).FirstOrDefault();
            
            if (relationshipInSource == null)
            {
                return;
            }
        var lookup = BuildLookupAction(targetRelationship, targetParent, dataflow);

        // Each primary key field of the source parent becomes one lookup input.
        sourceParentLayout.PrimaryKeyFields.ForEach(parentKeyField =>
        {
            AddStagingMapsToLookup(parentKeyField, relationshipInSource, sourceSystemField, stagingAction, lookup, dataflow);
        });

        targetRelationship.Elements.ForEach(rse =>
        {
            AddLookupMapsToTarget(rse, lookup, targetParent, target, targetChildLayout, dataflow);
        });
    }

    private void AddStagingMapsToLookup(DbLayoutField parentKeyField, FlowDocumentItemRelationship relationshipInSource, DbLayoutField sourceSystemField, FlowDocumentItemAction stagingAction, FlowDocumentItemAction lookup, DataflowDocument dataflow)
    {
        // The staging column is the child field of the source relationship that points at this
        // parent key field; the lookup input is named by the key's column name.
        var stagingFieldName = relationshipInSource.Elements.Where(item => item.ParentElement == parentKeyField.Name).Select(item => item.ChildElement).FirstOrDefault();
        var stagingMap = new FlowDocumentItemMap { Start = stagingAction.Name + "." + stagingFieldName, End = lookup.Name + "." + parentKeyField.ColumnName };
        dataflow.Maps.Add(stagingMap);

        // The lookup also receives the row's source-system id from the staging column named like
        // the target's SourceSystem field.
        var sourceSystemMap = new FlowDocumentItemMap { Start = stagingAction.Name + "." + sourceSystemField.Name, End = lookup.Name + "." + sourceSystemField.ColumnName };
        dataflow.Maps.Add(sourceSystemMap);
    }

    private void AddLookupMapsToTarget(FlowDocumentRelationshipElement rse, FlowDocumentItemAction lookup, DbLayout targetParent, FlowDocumentItemAction target, DbLayout targetChildLayout, DataflowDocument dataflow)
    {
                                string postfix = "Input_Insert";

                                if (CopyContext.DatabaseCopyTargetOptions.Upsert)
                                {
                                    postfix = "Input_Upsert";
                                }

        // Example: with upsert on, ParentElement Id and ChildElement CustomerId give a map from
        // lookup.<Id column> to target.Input_Upsert.CustomerId.
        var map = new FlowDocumentItemMap { Start = lookup.Name + "." + targetParent.GetDbField(rse.ParentElement).ColumnName, End = $"{target.Name}.{postfix}.{targetChildLayout.GetDbField(rse.ChildElement).Name}" };
        dataflow.Maps.Add(map);
    }

    /// <summary>
    /// Maps a target name back to a source name. The first table mapping whose TableName equals the
    /// given name, case-insensitively, supplies its SourceTableName. With no mappings or no match,
    /// the name is returned unchanged, so a table copied under the same name needs no mapping.
    /// </summary>
    private string GetSourceTableNameFromMapping(string targetTableName)
    {
        // Find the source table name from the mappings JSON
        // Look through all mappings to find which one has this target table name
        if (!_mapper.HasMappings) return targetTableName;
        
        var tableMappings = _mapper._entityService.GetAllMappings();
        if (tableMappings != null)
        {
            // Find the mapping that has this targetTableName
            var tableMapping = tableMappings.Values.FirstOrDefault(m => 
                string.Equals(m.TableName, targetTableName, StringComparison.OrdinalIgnoreCase));
            if (tableMapping != null)
            {
                return tableMapping.SourceTableName;
            }
        }
        
        // If not found in mappings, return the target table name as is
        return targetTableName;
    }


    private FlowDocumentItemAction AddStagingTable(FlowDocumentItemAction DestAction) =>
        LoadStagingBuilder.BuildStagingTable(DestAction);

    /// <summary>
    /// Used for relationship lookups; unlike BuildLookupActionForField, it adds the action to the
    /// document itself.
    /// </summary>
    private FlowDocumentItemAction BuildLookupAction(FlowDocumentItemRelationship relationship, DbLayout targetParent, DataflowDocument dataflow)

    {
        // The action name includes the child key fields, so each relationship to the same parent
        // gets its own lookup name.
        var lookup =  new FlowDocumentItemAction("DBLookup", "DbLookup_" + relationship.ParentActionName + "_" + string.Join("_", relationship.Elements.Select(e => e.ChildElement)));
        var lookupItemData = (DataflowItemDataDbLookupMap)lookup.ItemData;
        // Database info
        lookupItemData.DbInfo = CopyContext.TargetDbInfo;
        lookupItemData.TableInfo = TargetDataModel.GetTableInfo(targetParent.Name);
        lookupItemData.DbInfo.TableName = lookupItemData.TableInfo.Name;
        lookupItemData.DbInfo.TableSchema = lookupItemData.TableInfo.Schema;
        lookupItemData.NeedsRebuildingLayout = true;
        lookupItemData.CacheType = LookupCacheType.Static;
        dataflow.AddAction(lookup);

        return lookup;
    }

    private FlowDocumentItemAction BuildLookupActionForField(string lookupEntityName)
    {
        // Unlike BuildLookupAction, this shares the target connection by name and leaves adding
        // the action to the caller.
        var lookup = new FlowDocumentItemAction("DBLookup", "DbLookup_" + lookupEntityName);
        var lookupItemData = (DataflowItemDataDbLookupMap)lookup.ItemData;
        // Database info
        lookupItemData.DbInfo = CopyContext.TargetDbInfo;
        lookupItemData.TableInfo = TargetDataModel.GetTableInfo(lookupEntityName);
        lookupItemData.DbInfo.TableName = lookupItemData.TableInfo.Name;
        lookupItemData.DbInfo.TableSchema = lookupItemData.TableInfo.Schema;
        lookupItemData.SharingConnection = true;
        lookupItemData.SharedConnectionName = CopyContext.DatabaseCopyTargetOptions.TargetDatabaseConnectionName;
        lookupItemData.NeedsRebuildingLayout = true;
        lookupItemData.CacheType = LookupCacheType.Static;

        return lookup;
    }
}
