/*
 * Builds one dataflow per target data-model entity that copies rows from the matching source
 * data-model entity into the target data model. Items lists and orders the target entity names,
 * SkipThisItem screens each name, and BuildDocumentToRun chains a source action, an optional
 * mapper-made expression action and a writer chosen by entity type (dimension loader, fact loader
 * or the base writer). Field mapping runs before the CDC step, because the CDC step reads and
 * rewrites dataflow.Maps to choose the audit source field and set incremental reader options.
 * Shared state is CopyContext.DatabaseCopyTargetOptions, whose flags are changed by the
 * constructors and SkipThisItem, and the LastChangeValues cache filled once per target name.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Copies data-model entities into another data model, relying on the base processor for
    /// context, mapper, source actions and the default writer.
    /// </summary>
    internal class DataModelToDataModelCopyProcessor : DatabaseCopyProcessorBase
    {
        /// <summary>
        /// Both constructors run the same setup, so UseMultipleSourceEntities is settled before any
        /// item is built or mapped.
        /// </summary>
        public DataModelToDataModelCopyProcessor(WorkflowRuntimeContext context, WorkflowItemDataDatabaseCopy task) : base(context, task) => InitializeMultipleSourceEntities();
        public DataModelToDataModelCopyProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask task) : base(context, task) => InitializeMultipleSourceEntities();

        /// <summary>
        /// Only ever sets the flag to true; when the target model has no fact or dimension entity,
        /// any value already in the options is left as it was.
        /// </summary>
        private void InitializeMultipleSourceEntities()
        {
            if (HasFactOrDimensionEntities())
            {
                CopyContext.DatabaseCopyTargetOptions.UseMultipleSourceEntities = true;
            }
        }

        private bool HasFactOrDimensionEntities()
        {
            // Actions whose ItemData is not an entity table become null here, and
            // IsFactOrDimensionEntity returns false for null through the null-conditional checks.
            return TargetDataModel.Actions.Values
                .Select(action => action.ItemData as DataModelItemDataEntityTable)
                .Any(IsFactOrDimensionEntity);
        }

        private bool IsFactOrDimensionEntity(DataModelItemDataEntityTable entityData)
        {
            return entityData?.EntityType == DataModelEntityType.Fact || entityData?.EntityType == DataModelEntityType.Dimension;
        }

        /// <summary>
        /// Returns true to skip a target table, checking in order: mapping file entry, mapped
        /// source name, source entity, target entity, physical table, then the upsert check. Values
        /// that are not strings are never skipped.
        /// </summary>
        protected override bool SkipThisItem(object value)
        {
            if (!(value is string targetTable))
                return false;

            // A leftover UpsertChangedToInsert from an earlier item is turned back into a plain
            // upsert. The flag is cleared here, so the UpsertChangedToInsert branch further down
            // sees true only when something during this call sets it again.
            if (CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert)
            {
                CopyContext.DatabaseCopyTargetOptions.Upsert = true;
                CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert = false;
            }

            // Without mappings the source name equals the target name, e.g. target "Customer"
            // reads source entity "Customer".
            var sourceTable = GetSourceTableName(targetTable);

            if (_mapper?.HasMappings == true)
            {
                // The localized date dimension name passes this check even when the mapping file
                // does not list it.
                if (!_mapper.IsTargetTable(targetTable) && targetTable != Selmerel.Localization.Localizable.Strings.DateDimension)
                {
                    Context.TraceWriter?.Write(new TraceItem(TraceEvent.Transfer, $"Skipping target table {targetTable} because it is not defined in the mapping file")
                        { Severity = TraceSeverity.Debug });
                    return true;
                }
                // Reached only with mappings: a target that is listed but has no source entity
                // mapped is skipped rather than built with an empty source.
                if (string.IsNullOrWhiteSpace(sourceTable))
                {
                    Context.TraceWriter?.Write(new TraceItem(TraceEvent.Transfer, $"Skipping target table {targetTable} because no source entity mapping is defined in the mapping file")
                        { Severity = TraceSeverity.Debug });
                    return true;
                }
            }

            // Checks the source model (CopyContext.DataModel), while the next check uses the
            // target model; both must contain their entity.
            if (!CopyContext.DataModel.Actions.Contains(sourceTable)) 
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.Transfer,
                        $"Skipping target table {targetTable} because source entity '{sourceTable}' does not exist in the source data model")
                    { Severity = TraceSeverity.Debug });
                return true;
            }

            if (!TargetDataModel.Actions.Contains(targetTable))
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.Transfer,
                        $"Skipping table {targetTable} because it does not exist in the target data model")
                    { Severity = TraceSeverity.Debug });
                return true;
            }

            // The model's table info is reduced to name and schema for the existence query.
            TableInfo targetTableInfo = CopyContext.TargetDataModel.GetTableInfo(targetTable);

            bool doesTableExist = true;
            // Parquet targets are not queried and always count as existing; every other provider
            // must report the table in the database.
            if (TargetDbInfo.GetProvider().ProviderType != DataProviderType.Parquet)
            {
                doesTableExist = TargetDbInfo.GetProvider().DoesTableExist(TargetDbInfo,
                    new TableInfo(targetTableInfo.Name, targetTableInfo.Schema));
            }
           

            if (!doesTableExist)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.Transfer,
                        $"Skipping table {targetTable} because it does not exist in the database")
                    { Severity = TraceSeverity.Debug });
                return true;
            }

            // Short-circuit: ShouldUpsertSkip is consulted only when upsert is on.
            if (CopyContext.DatabaseCopyTargetOptions.Upsert &&
                ShouldUpsertSkip(targetTable, TargetDataModel.GetDbLayout(targetTable)))
            {
                return true;
            }

            // This branch and the next one only write trace messages; neither of them skips the
            // table.
            if (CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert)
            {
                var isCdcAuditFieldEnabled = CopyContext.DatabaseCopyTargetOptions.UseAuditFieldCdc;
                // A table counts as having a CDC audit field when any field has the CdcAudit
                // data-model role or the CdcAudit fact field type.
                var doesTableHaveCdcAudit = TargetDataModel.GetDbLayout(targetTable)
                    .DbFields.Any(field => field.DataModelRole == DataModelFieldRole.CdcAudit
                                           || field.FactFieldType == FactFieldType.CdcAudit);

                if (!isCdcAuditFieldEnabled || !doesTableHaveCdcAudit)
                {
                    // The disabled-configuration message wins: with UseAuditFieldCdc false the
                    // table's fields decide nothing about which text is written.
                    var cdcAuditErrMsg = !isCdcAuditFieldEnabled
                        ? $"CDC audit support is disabled in the configuration."
                        : $"No CDC audit field is defined in table {targetTable}.";

                    Context.TraceWriter?.Write(new TraceItem(TraceEvent.Transfer,
                            cdcAuditErrMsg + $" Consider providing a CDC audit field to help maintain consistency and avoid potential foreign key issues.")
                        { Severity = TraceSeverity.Info });
                }
            }
            else if (CopyContext.DatabaseCopyTargetOptions.Upsert &&
                     CopyContext.DatabaseCopyTargetOptions.UseAuditFieldCdc)
            {
                var doesTableHaveAuditField = TargetDataModel.GetDbLayout(targetTable)
                    .DbFields.Any(field => field.DataModelRole == DataModelFieldRole.CdcAudit
                                           || field.FactFieldType == FactFieldType.CdcAudit);
                if (!doesTableHaveAuditField)
                {
                    Context.TraceWriter?.Write(new TraceItem(TraceEvent.Transfer,
                            $"Upsert without CDC is done for table {targetTable} because it doesn't have an audit field.")
                        { Severity = TraceSeverity.Debug });
                }
            }

            return false;
        }

        /// <summary>
        /// itemName is the target entity name; the source name comes from the mapper, and the
        /// dataflow is named after the target.
        /// </summary>
        protected override DataflowDocument BuildDocumentToRun(string itemName)
        {
            string targetTableName = itemName;
            var sourceTableName = GetSourceTableName(itemName);

            var dataflow = CreateDataflowDocument(targetTableName);
            var sourceAction = CreateSourceAction(sourceTableName);
            dataflow.AddAction(sourceAction);

            // The expression path is chosen by whether the mapper has expression fields for the
            // source entity, not the target.
            if (HasExpressionFields(sourceTableName))
            {
                return BuildExpressionDataflow(dataflow, sourceAction, sourceTableName, targetTableName);
            }

            return BuildDirectDataflow(dataflow, sourceAction, sourceTableName, targetTableName);
        }

        protected string GetTargetTableName(string itemName)
        {
            // The target-side counterpart of GetSourceTableName: with mappings the mapper resolves
            // the name, otherwise it is returned unchanged.
            return _mapper?.HasMappings == true ? _mapper.GetTargetTableName(itemName): itemName;
        }

        /// <summary>
        /// Dots become underscores in the dataflow name, e.g. "sales.Orders" gives "sales_Orders".
        /// </summary>
        protected DataflowDocument CreateDataflowDocument(string itemName)
        {
            return new DataflowDocument
            {
                Name = itemName.Replace('.', '_')
            };
        }

        protected FlowDocumentItemAction CreateSourceAction(string sourceEntityName)
        {
            // Source table info and the source action both come from base helpers keyed by the
            // source entity name.
            var tableInfo = GetSourceTableInfo(sourceEntityName);
            return BuildSource(tableInfo, sourceEntityName);
        }

        protected bool HasExpressionFields(string itemName)
        {
            // With no mapper there are never expression fields, so BuildDocumentToRun takes the
            // direct path.
            return _mapper?.HasExpressionFields(itemName) ?? false;
        }

        protected DataflowDocument BuildExpressionDataflow(DataflowDocument dataflow, FlowDocumentItemAction source, 
            string itemName, string targetTableName)
        {
            // When the mapper builds no expression action, the dataflow falls back to a direct
            // source-to-target copy.
            var expressionAction = _mapper.CreateExpressionTransformation(itemName, source);
            if (expressionAction == null) return BuildDirectDataflow(dataflow, source, itemName, targetTableName);

            // Using Wait() is ok here, because the task is already completed, which is guaranteed by the AddAction (in which InsertAction is called)
            // awaiting the task will block the current thread, but actually it should never really wait for anything
            dataflow.InsertAction(expressionAction, source.Name, DropAction.InsertAfter).Wait();

            // The writer goes after the expression action, giving the chain source, expression,
            // target.
            var target = CreateWriteToDbAction(targetTableName);
            dataflow.InsertAction(target, expressionAction.Name, DropAction.InsertAfter).Wait();

            // Unlike the protected MapFieldsWithExpressions below, this path maps with expressions
            // and computes isFactTable whether or not UseMultipleSourceEntities is set.
            bool isFactTable = IsFactTable(targetTableName);
            _mapper?.MapFieldsWithExpressions(itemName, targetTableName, source, expressionAction, target, dataflow, false, isFactTable);

            // CDC settings come after mapping because choosing the CDC source field reads the maps
            // just added.
            TryApplyCdcSettings(dataflow, source, target, targetTableName);

            return dataflow;
        }

        protected DataflowDocument BuildDirectDataflow(DataflowDocument dataflow, FlowDocumentItemAction source, string itemName,
            string targetTableName)
        {
            var target = CreateWriteToDbAction(targetTableName);
            // Direct path: the writer is inserted right after the source with no transformation
            // between them.
            dataflow.InsertAction(target, source.Name, DropAction.InsertAfter).Wait();

            MapFieldsDirectly(dataflow, source, target, itemName, targetTableName);
            TryApplyCdcSettings(dataflow, source, target, targetTableName);

            return dataflow;
        }

        /// <summary>
        /// Only writers whose item data is a destination database or a fact load yield a layout and
        /// CDC field, so dimension (SCD) writers and general targets without an audit-role field
        /// get no CDC settings here.
        /// </summary>
        protected void TryApplyCdcSettings(DataflowDocument dataflow,
            FlowDocumentItemAction source, FlowDocumentItemAction target, string targetTableName)
        {
            if (!CopyContext.DatabaseCopyTargetOptions.UseAuditFieldCdc)
                return;

            var (targetLayout, cdcField) = GetTargetLayoutAndCdcField(target);
            if (targetLayout != null && cdcField != null)
            {
                ApplyCdcSettings(dataflow, source, target, targetTableName);
            }
        }

        /// <summary>
        /// Maps nothing unless UseMultipleSourceEntities is set, which the constructors do only
        /// when the target model has fact or dimension entities.
        /// </summary>
        protected void MapFieldsWithExpressions(DataflowDocument dataflow, FlowDocumentItemAction source, 
            FlowDocumentItemAction expressionAction, FlowDocumentItemAction target, string itemName, string targetTableName)
        {
            if (CopyContext.DatabaseCopyTargetOptions.UseMultipleSourceEntities)
            {
                bool isFactTable = IsFactTable(targetTableName);
                _mapper?.MapFieldsWithExpressions(itemName, targetTableName, source, expressionAction, target, dataflow, false, isFactTable);
            }
        }

        protected void MapFieldsDirectly(DataflowDocument dataflow, FlowDocumentItemAction source, 
            FlowDocumentItemAction target, string itemName, string targetTableName)
        {
            // isFactTable stays false unless UseMultipleSourceEntities is on; with no mapper no
            // fields are mapped at all.
            bool isFactTable = false;
            if (CopyContext.DatabaseCopyTargetOptions.UseMultipleSourceEntities)
            {
                isFactTable = IsFactTable(targetTableName);
            }
            
            _mapper?.MapFields(itemName, targetTableName, source, target, dataflow, isFactTable);
        }

        /// <summary>
        /// Looks up the last change values once per target name, rewires fact-table maps so the CDC
        /// field is fed from the transaction date, then sets incremental reading on the source.
        /// </summary>
        protected void ApplyCdcSettings(DataflowDocument dataflow, 
            FlowDocumentItemAction source, FlowDocumentItemAction target, string itemName)
        {
            // Initialize change detection values if not already done
            if (!LastChangeValues.ContainsKey(itemName))
            {
                // The context is cloned so that switching TargetDbInfo for the lookup does not
                // change the shared CopyContext; the shared TargetDataModel is then assigned onto
                // the clone so the lookup uses the same model object.
                var clonedContext = XmlConverter.CloneObject(CopyContext);
                clonedContext.TargetDataModel = CopyContext.TargetDataModel;
                
                var entityType = DetermineEntityType(target);
                UpdateTargetDbInfoForCdc(clonedContext, target);
                
                var lastChangeInfo = CdcAuditFieldInfoRetriever.RetrieveLastChangeValues(clonedContext, entityType);
                
                // Every returned entry is stored, not only itemName; if itemName is missing from
                // the result, the lookup runs again for the next dataflow of that name.
                foreach (var kvp in lastChangeInfo)
                {
                    LastChangeValues[kvp.Key] = kvp.Value;
                }
            }

            // Handle fact entity-specific CDC mapping
            if (target.ItemData is DataflowItemDataFactLoad)
            {
                // Must run before ApplyCdcSettingsAfterMapping, because it rewrites the maps that
                // DetermineCdcSourceField inspects.
                HandleFactEntityCdcMapping(dataflow, source, target, itemName);
            }
            
            ApplyCdcSettingsAfterMapping(dataflow, source, target, itemName);
        }

        protected DataModelEntityType DetermineEntityType(FlowDocumentItemAction target)
        {
            // Only fact loads are told apart; any other writer, including dimension loaders, is
            // looked up as a general entity.
            return target.ItemData is DataflowItemDataFactLoad ? DataModelEntityType.Fact : DataModelEntityType.General;
        }

        protected void UpdateTargetDbInfoForCdc(DatabaseCopyContext clonedContext, FlowDocumentItemAction target)
        {   
            if (target.ItemData is DataflowItemDataFactLoad factLoad)
            {
                // The database info on the writer's layout is preferred, with the writer's own
                // DbInfo used when the layout or its DbInfo is null; other writer types keep the
                // clone's existing TargetDbInfo.
                clonedContext.TargetDbInfo = factLoad.DbLayout?.DbInfo ?? factLoad.DbInfo;
            }
            else if (target.ItemData is DataflowItemDataScd dimensionLoad)
            {
                clonedContext.TargetDbInfo = (dimensionLoad.Layout as DbLayout)?.DbInfo ?? dimensionLoad.DbInfo;
            }
        }

        protected void ApplyCdcSettingsAfterMapping(DataflowDocument dataflow, 
            FlowDocumentItemAction source, FlowDocumentItemAction target, string entityName)
        {
            // Without a target layout and CDC field there is no audit column to drive incremental
            // reads, so the source is left untouched.
            var (targetLayout, cdcField) = GetTargetLayoutAndCdcField(target);
            if (targetLayout == null || cdcField == null)
                return;

            var sourceFieldName = DetermineCdcSourceField(dataflow, source, target, cdcField);
            ApplyCdcSettingsToSource(source, sourceFieldName, entityName);
        }

        protected void ApplyCdcSettingsToSource(FlowDocumentItemAction source, 
            string sourceFieldName, string entityName)
        {
            // No cached value, or a DBNull one, leaves the source reading every row, which is what
            // a first load of an empty target needs.
            if (!LastChangeValues.TryGetValue(entityName, out var changeInfo) || 
                changeInfo.Value == DBNull.Value)
                return;

            switch (source.ItemData)
            {
                case DataflowItemDataSourceDatabase sourceDatabase:
                    // The reader then reads incrementally on the given source field, starting from
                    // the last value stored for this entity.
                    sourceDatabase.DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.AuditFieldWithoutFile;
                    sourceDatabase.DbLayout.ReaderOptions.IncrementalTransferFieldName = sourceFieldName;
                    sourceDatabase.DbLayout.ReaderOptions.LastIncrementalReadFieldValue = changeInfo.Value;
                    break;
                    
                case DataflowItemDataSourceDataModel sourceDataModel:
                    // A data-model source is assumed to carry a QueryLayout; any other layout type
                    // makes this cast throw. Other source item types get no incremental settings.
                    var queryLayout = (QueryLayout)sourceDataModel.Layout;
                    queryLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.AuditFieldWithoutFile;
                    queryLayout.ReaderOptions.IncrementalTransferFieldName = sourceFieldName;
                    queryLayout.ReaderOptions.LastIncrementalReadFieldValue = changeInfo.Value;
                    break;
            }
        }

        /// <summary>
        /// Destination databases find the CDC field by data-model role and fact loads by fact field
        /// type; only the first match is used, and other writer types return two nulls.
        /// </summary>
        protected (DbLayout targetLayout, DbLayoutField cdcField) GetTargetLayoutAndCdcField(
            FlowDocumentItemAction target)
        {
            DbLayout targetLayout = null;
            DbLayoutField cdcField = null;

            switch (target.ItemData)
            {
                case DataflowItemDataDestinationDatabase destinationDb:
                    targetLayout = destinationDb.DbLayout;
                    cdcField = targetLayout?.DbFields.FirstOrDefault(field => 
                        field.DataModelRole == DataModelFieldRole.CdcAudit);
                    break;
                    
                case DataflowItemDataFactLoad factLoad:
                    targetLayout = factLoad.DbLayout;
                    cdcField = targetLayout?.DbFields.FirstOrDefault(field => 
                        field.FactFieldType == FactFieldType.CdcAudit);
                    break;
            }

            return (targetLayout, cdcField);
        }

        /// <summary>
        /// Source field priority: for fact loads, the source of the transaction-date map; then the
        /// source of an existing map into the CDC field; else the CDC field's own name.
        /// </summary>
        protected string DetermineCdcSourceField(DataflowDocument dataflow, 
            FlowDocumentItemAction source, FlowDocumentItemAction target, DbLayoutField cdcField)
        {
            // For fact tables, try to get the transaction date field first
            if (target.ItemData is DataflowItemDataFactLoad)
            {
                var factTableSourceField = TryGetTransactionDateSourceField(dataflow, source, target, cdcField);
                if (factTableSourceField != null)
                    return factTableSourceField;
            }

            // Check for existing mapping
            var existingSourceField = TryGetExistingCdcSourceField(dataflow, cdcField);
            if (existingSourceField != null)
                return existingSourceField;

            // Default to CDC field name (audit field name will be copied over during mapping)
            return cdcField.Name;
        }

        protected string TryGetTransactionDateSourceField(DataflowDocument dataflow, 
            FlowDocumentItemAction source, FlowDocumentItemAction target, DbLayoutField cdcField)
        {
            var targetLayout = GetTargetLayout(target);
            if (targetLayout == null) return null;
            
            // Both lookups below must succeed, otherwise null lets the caller fall back to the
            // next option.
            var txnDateField = targetLayout.DbFields.FirstOrDefault(
                f => f.FactFieldType == FactFieldType.TransactionDate);
                
            if (txnDateField == null) return null;
            
            // A map matches when its End ends with "." plus the field name, ignoring case, and the
            // first match wins.
            var txnDateMapping = dataflow.Maps.FirstOrDefault(
                map => map.End.EndsWith("." + txnDateField.Name, StringComparison.OrdinalIgnoreCase));
                
            if (txnDateMapping == null) return null;
            
            // Nested start paths are flattened with underscores, e.g. "Src.Header.OrderDate" gives
            // "Header_OrderDate", the name the expression field gets in
            // HandleFactEntityCdcMapping.
            return GetSourceFieldName(txnDateMapping.Start, "_");
        }

        protected string TryGetExistingCdcSourceField(DataflowDocument dataflow, DbLayoutField cdcField)
        {
            // First check if we already have a mapping for the CDC field
            var cdcMapping = dataflow.Maps.FirstOrDefault(
                map => map.End.EndsWith("." + cdcField.Name, StringComparison.OrdinalIgnoreCase));
                
            if (cdcMapping == null) return null;
            
            // Uses the same underscore flattening as the transaction-date lookup.
            return GetSourceFieldName(cdcMapping.Start, "_");
        }

        /// <summary>
        /// Routes the fact table's transaction date through an expression action and feeds the CDC
        /// audit field from that same expression output, so both columns get the same value. It
        /// does nothing unless the target has a CDC field, a transaction-date field and a map into
        /// the transaction-date field.
        /// </summary>
        protected void HandleFactEntityCdcMapping(DataflowDocument dataflow, 
            FlowDocumentItemAction source, FlowDocumentItemAction target, string itemName)
        {
            // First, ensure we have a valid CDC field in the target layout
            var (targetLayout, cdcField) = GetTargetLayoutAndCdcField(target);
            if (targetLayout == null || cdcField == null) return;
            
            // Get the transaction date field for fact loading
            var txnDateField = targetLayout.DbFields.FirstOrDefault(f => 
                f.FactFieldType == FactFieldType.TransactionDate);
            if (txnDateField == null) return;
            
            // Check if we have any existing mappings that might be for CDC
            var txnDateMapping = dataflow.Maps.FirstOrDefault(map => 
                map.End.EndsWith("." + txnDateField.Name, StringComparison.OrdinalIgnoreCase));
                
            if (txnDateMapping == null) return;
            
            // Check for existing CDC mapping
            var cdcMapping = dataflow.Maps.FirstOrDefault(map => 
                map.End.EndsWith("." + cdcField.Name, StringComparison.OrdinalIgnoreCase));
            
            // Create or get the expression action
            var expressionAction = GetOrCreateExpressionAction(dataflow, source, itemName);
            
            // Get the source field name
            var sourceFieldName = GetSourceFieldName(txnDateMapping.Start, "_");
            
            // Check if we need to create an expression field
            string resultingExpFieldName;
            // Example: the transaction-date map starts at "Orders.Header.OrderDate", so
            // sourceFieldName is "Header_OrderDate". If the expression lacks that field, it is
            // added as a Date pass-through and the maps become source "Header.OrderDate" to
            // expression "Header_OrderDate", then expression to the transaction-date field and the
            // CDC field.
            if (!FieldExistsInExpression(expressionAction, sourceFieldName))
            {
                resultingExpFieldName = CreateExpressionField(expressionAction, sourceFieldName, DataType.Date);

                // The old transaction-date and CDC maps are dropped first so each target field
                // keeps a single incoming map.
                RemoveMappings(dataflow, txnDateMapping, cdcMapping);
                // The new map starts at source.Name, with the rest of the original start path kept
                // in dotted form.
                var startElementName = GetSourceFieldName(txnDateMapping.Start, ".");
                dataflow.Maps.Add(new FlowDocumentItemMap()
                {
                    Start = source.Name + "." + startElementName,
                    End = expressionAction.Name + "." + resultingExpFieldName
                });
                dataflow.Maps.Add(new FlowDocumentItemMap()
                {
                    Start = expressionAction.Name + "." + resultingExpFieldName,
                    End = target.Name + "." + txnDateField.Name
                });
            }
            else
            {
                // The field already exists in the expression, so only the old CDC map is dropped
                // and the transaction-date map stays as it was.
                resultingExpFieldName = sourceFieldName;
                RemoveMappings(dataflow, cdcMapping);
            }
            
            // Added on both branches: the expression field always ends up feeding the CDC audit
            // field.
            dataflow.Maps.Add(new FlowDocumentItemMap()
            {
                Start = expressionAction.Name + "." + resultingExpFieldName,
                End = target.Name + "." + cdcField.Name
            });
        }

        protected FlowDocumentItemAction GetOrCreateExpressionAction(DataflowDocument dataflow, 
            FlowDocumentItemAction source, string itemName)
        {
            // Reuses the first expression-list action already in the dataflow, such as one made by
            // the mapper on the expression path, before creating a new one.
            var existingAction = dataflow.Actions.Values.FirstOrDefault(action 
                => action.ItemData is DataflowItemDataExpressionList);
                
            if (existingAction != null)
                return existingAction;

            var expressionAction = CreateCdcExpressionTransformation(source, itemName);
            if (expressionAction != null)
                dataflow.AddAction(expressionAction);
                
            return expressionAction;
        }

        protected FlowDocumentItemAction CreateCdcExpressionTransformation(
            FlowDocumentItemAction source, string itemName)
        {
            // The new action's name is the entity name plus the "_Expression" suffix from
            // FieldPathBuilder.
            return new FlowDocumentItemAction("Expression", 
                FieldPathBuilder.BuildExpressionActionName(itemName));
        }
        
        protected bool FieldExistsInExpression(FlowDocumentItemAction expressionAction, string fieldName)
        {
            // Returns false when the action's item data is not an expression list, so
            // HandleFactEntityCdcMapping then takes its field-creating branch.
            return expressionAction.ItemData is DataflowItemDataExpressionList expListItemData &&
                   expListItemData.Layout.Fields.Contains(fieldName);
        }
        
        protected string CreateExpressionField(FlowDocumentItemAction expressionAction, string sourceFieldName, DataType dataType)
        {
            // For actions that are not expression lists no field is added and the name comes back
            // unchanged, so maps may point at a field the action does not define.
            if (expressionAction.ItemData is not DataflowItemDataExpressionList expressionData)
                return sourceFieldName;
                
            if (!expressionData.Layout.Fields.Contains(sourceFieldName))
            {
                // The field is both input and output, so the value passes through the expression
                // action under the same name.
                expressionData.Layout.Fields.Add(new RecordField
                {
                    Name = sourceFieldName,
                    IsInput = true,
                    IsOutput = true,
                    DataType = dataType
                });
            }
            
            return sourceFieldName;
        }

        protected void RemoveMappings(DataflowDocument dataflow, params FlowDocumentItemMap[] mappings)
        {
            // Removes every map equal to one of the given entries; a null entry, such as a missing
            // CDC map, removes nothing extra.
            dataflow.Maps.RemoveAll(map => mappings.Contains(map));
        }

        protected string GetSourceFieldName(string mappingStart, string joinSeparator)
        {
            var strAsList = mappingStart.Split('.');
            // Drops the first path segment (the action name): "Src.Amount" gives "Amount",
            // "Src.Header.Amount" with "_" gives "Header_Amount", and a string with no dot comes
            // back as it is.
            return strAsList.Length == 2
                ? strAsList[1]
                : strAsList.Length > 2
                    ? string.Join(joinSeparator, strAsList.Skip(1))
                    : mappingStart;
        }

        protected DbLayout GetTargetLayout(FlowDocumentItemAction target)
        {
            // Covers the same two writer types as GetTargetLayoutAndCdcField and returns null for
            // all others.
            return target.ItemData switch
            {
                DataflowItemDataDestinationDatabase destinationDb => destinationDb.DbLayout,
                DataflowItemDataFactLoad factLoad => factLoad.DbLayout,
                _ => null
            };
        }

        protected DbLayout GetSourceLayout(FlowDocumentItemAction source)
        {
            // A data-model source yields null when its layout is not a DbLayout, as does any
            // unlisted item type.
            return source.ItemData switch
            {
                DataModelItemDataEntityTable entityItem => entityItem.DbLayout,
                DataflowItemDataSourceDatabase sourceDb => sourceDb.DbLayout,
                DataflowItemDataSourceDataModel sourceDataModel => sourceDataModel.Layout as DbLayout,
                _ => null
            };
        }

        /// <summary>
        /// Entity type decides the writer: dimensions get an SCD loader and facts a fact loader,
        /// and every other type uses the base writer.
        /// </summary>
        protected override FlowDocumentItemAction CreateWriteToDbAction(string itemName)
        {
            var (tableInfo, targetLayout, entityData) = GetTargetInfo(itemName);
            
            if (entityData.EntityType == DataModelEntityType.Dimension)
                return CreateDimensionLoader(itemName, tableInfo, targetLayout);
            
            if (entityData.EntityType == DataModelEntityType.Fact)
                return CreateFactLoader(itemName, tableInfo, targetLayout);
            
            return base.CreateWriteToDbAction(itemName);
        }

        private (TableInfo tableInfo, DbLayout targetLayout, DataModelItemDataEntityTable entityData) GetTargetInfo(string itemName)
        {
            var tableInfo = CopyContext.TargetDataModel.GetTableInfo(itemName);
            // The table info's Name is overwritten with its ActionName before it is used.
            tableInfo.Name = tableInfo.ActionName;
            var targetLayout = TargetDataModel.GetDbLayout(itemName);

            var target = TargetDataModel.Actions[itemName];
            // The cast assumes every target action carries entity-table item data; any other type
            // throws here.
            var entityData = (DataModelItemDataEntityTable)target.ItemData;

            return (tableInfo, targetLayout, entityData);
        }

        private FlowDocumentItemAction CreateDimensionLoader(string itemName, TableInfo tableInfo, DbLayout targetLayout)
        {
            // Name and action name are both set to the entity name, and the builder's layout is
            // then replaced by the target model's layout.
            tableInfo.ActionName = tableInfo.Name = itemName;
            var action = DynamicActionBuilder.CreateDimensionLoader(CopyContext.TargetDbInfo, tableInfo);
            
            var scdData = (DataflowItemDataScd)action.ItemData;
            scdData.Layout = targetLayout;
            return action;
        }

        private FlowDocumentItemAction CreateFactLoader(string itemName, TableInfo tableInfo, DbLayout targetLayout)
        {
            // Same setup as the dimension loader, but ending in fact-load item data.
            tableInfo.ActionName = tableInfo.Name = itemName;
            var action = DynamicActionBuilder.CreateFactLoader(CopyContext.TargetDbInfo, tableInfo);
            var factLoadData = (DataflowItemDataFactLoad)action.ItemData;
            factLoadData.Layout = targetLayout;

            return action;
        }

        protected DataModelDocument TargetDataModel => CopyContext.TargetDataModel;

        /// <summary>
        /// The target layout and table info come from the base helper that reads the target entity
        /// definition.
        /// </summary>
        protected override (DbLayout, TableInfo) GetTargetLayoutAndTableInfo(string itemName)
        {
            return GetTargetEntityLayoutTableInfo(itemName);
        }

        protected override IEnumerable<string> Items
        {
            get
            {
                IEnumerable<string> itemNames;
                
                // Example: "Customer; Orders,,Unknown" gives Customer and Orders after trimming
                // and dropping empty entries; names absent from the target model are dropped
                // without a trace. If none of the names exist, the list is empty and there is no
                // fallback to all entities.
                if (!string.IsNullOrWhiteSpace(CopyContext.DatabaseCopyTargetOptions.TargetEntityNames))
                {
                    var targetEntityNames = CopyContext.DatabaseCopyTargetOptions.TargetEntityNames
                        .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                        .Where(entityName => TargetDataModel.Actions.Contains(entityName))
                        .ToArray();
                    
                    itemNames = targetEntityNames;
                }
                else
                {
                    // With no explicit list, every action in the target model built from the
                    // data-model entity template is copied.
                    itemNames = TargetDataModel.Actions
                        .Where(item => item.TemplateType == FlowActionTemplateType.DataModelEntity)
                        .Select(item => item.Name)
                        .ToArray();
                }
                
                // The ordering itself comes from the copy context, based on the target model.
                return CopyContext.GetEntitiesByOrderFromTargetModel(itemNames, true);
            }
        }

        protected string GetSourceTableName(string targetName)
        {
            // With mappings the mapper resolves the source entity, which may be blank; without
            // them the target name is reused.
            return _mapper?.HasMappings == true ? _mapper.GetSourceTableName(targetName) : targetName;
        }
    }

    /// <summary>
    /// Builds dotted field paths and expression action names, e.g. BuildTargetPath("Sales",
    /// "Amount") gives "Sales.Amount" and BuildExpressionActionName("Sales") gives
    /// "Sales_Expression".
    /// </summary>
    internal static class FieldPathBuilder
    {
        private const string ExpressionActionSuffix = "_Expression";

        public static string BuildTargetPath(string targetName, string fieldName) => $"{targetName}.{fieldName}";

        public static string BuildTargetPathWithPostfix(string targetName, string postfix, string fieldName)
            => $"{targetName}.{postfix}.{fieldName}";

        public static string BuildExpressionActionName(string entityName) => $"{entityName}{ExpressionActionSuffix}";
    }
}
