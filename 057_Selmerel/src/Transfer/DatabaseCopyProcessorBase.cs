/*
 * Builds, for each entity being copied, a dataflow document with one source action and one
 * database destination action inserted after it. Both constructors store a DatabaseCopyContext as
 * the data model context, wrap it in a field mapper and set SkipMapping. The destination's write
 * strategy, bulk settings, table creation and upsert keys are derived from the shared
 * DatabaseCopyTargetOptions. Subclasses supply the target layout through
 * GetTargetLayoutAndTableInfo, choosing among helpers that read it from the source entity, the
 * source table, the existing target table or the target data model. Some steps write back into the
 * shared options, so later items see those changes.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal abstract class DatabaseCopyProcessorBase : DataModelTaskLoopProcessorBase
    {
        /// <summary>
        /// Created in both constructors over the copy context. BuildDocumentToRun uses it to rename
        /// the target entity only when it reports mappings.
        /// </summary>
        protected readonly DataModelFieldMapper _mapper;

        /// <summary>
        /// Overwritten by every GetTargetSchema call with the schema it resolved last.
        /// </summary>
        private string _TargetSchema;

        /// <summary>
        /// Called by SkipThisItem and CreateWriteToDbAction. Its layout becomes the field list of
        /// the destination.
        /// </summary>
        protected abstract (DbLayout, TableInfo) GetTargetLayoutAndTableInfo(string itemName);
        
        protected Dictionary<string, CdcAuditFieldInfo> LastChangeValues { get; } = new Dictionary<string, CdcAuditFieldInfo>();

        /// <summary>
        /// Deserializes the task's XML into a DatabaseCopyContext and stores it in dmContext so the
        /// CopyContext cast succeeds. The mapper is built before the context is initialized.
        /// </summary>
        protected DatabaseCopyProcessorBase(WorkflowRuntimeContext context, WorkflowItemDataRunBackgroundTask task) 
            : base(context, task.Name)
        {
            dmContext = task.TaskInfo.XmlToClassObject<DatabaseCopyContext>();
            _mapper = new DataModelFieldMapper(CopyContext);
            CopyContext.Initialize(Context);

            SkipMapping = true;
        }

        /// <summary>
        /// Reuses the task's copy context as is. RequiresCopyContext is virtual and is read here,
        /// so an override runs before the derived constructor body has run.
        /// </summary>
        protected DatabaseCopyProcessorBase(WorkflowRuntimeContext context, WorkflowItemDataDatabaseCopy task) : base(
            context, task.Name)
        {
            dmContext = task.CopyContext;
            _mapper = new DataModelFieldMapper(CopyContext);

            if(RequiresCopyContext)
            {
                CopyContext.Initialize(Context);
            }

            SkipMapping = true;
        }

        public virtual bool RequiresCopyContext => true;

        /// <summary>
        /// Reads the options live, so changes made by ShouldUpsertSkip or the CreateTableAction
        /// setter are seen by later items.
        /// </summary>
        public virtual bool ShouldUpsert => CopyContext.DatabaseCopyTargetOptions.Upsert;

        public DatabaseCopyContext CopyContext => (DatabaseCopyContext) dmContext;

        protected override IEnumerable<string> Items =>
            // if no data model file is provided, CopyContext.GetEntitiesByOrder does not work
            // because it requires the source table info.
            CopyContext.GetEntitiesByOrder(CopyContext.GetEntities(), true);

        protected virtual DatabaseInfo TargetDbInfo => CopyContext.TargetDbInfo;

        /// <summary>
        /// Source and destination may differ in name: the item name drives the source, and the
        /// mapped name, when mappings exist, drives the target. Dots become underscores in the
        /// document name, so "dbo.Orders" gives "dbo_Orders".
        /// </summary>
        protected override DataflowDocument BuildDocumentToRun(string itemName)
        {
            string entityName = itemName;

            if (_mapper != null && _mapper.HasMappings)
            {
                entityName = _mapper.GetTargetTableName(itemName);
            }

            DataflowDocument doc = new DataflowDocument
            {
                Name = $"{itemName.Replace('.', '_')}"
            };

            TableInfo tableInfo = GetSourceTableInfo(itemName);

            var src = BuildSource(tableInfo, itemName);
            // A generated flow skips the designer's template check (the server loads no templates).
            doc.AddAction(src, false);

            var dest = CreateWriteToDbAction(entityName);
            // Blocks on the insert so the destination is linked after the source before the
            // document is returned. A failure surfaces wrapped in an AggregateException.
            doc.InsertAction(dest, src.Name, DropAction.InsertAfter).Wait();

            return doc;
        }

        protected virtual bool IsFactTable(string tableName)
        {
            // False when there is no target data model, or when the action's item data is not an
            // entity table.
            return CopyContext.TargetDataModel?.Actions[tableName]?.ItemData is DataModelItemDataEntityTable dataModelDestination
                   && dataModelDestination.EntityType == DataModelEntityType.Fact;
        }

        protected virtual TableInfo GetSourceTableInfo(string itemName)
        {
            return CopyContext.DataModel.GetTableInfo(itemName);
        }

        /// <summary>
        /// This method is specifically for mapping. When mappings exist, we use iterators provided by the target
        /// so it is necessary to skip over all tables that are both on the source and target as they cannot be
        /// mapped/overridden
        /// </summary>
        /// <param name="value">The iterator value tells us if it is actually a table rather than a custom iterator.</param>
        /// <returns></returns>
        protected override bool SkipThisItem(object value)
        {
            // Only string items are checked; any other iterator value is never skipped.
            if (!(value is string tableName))
            {
                return false;
            }

            TableInfo sourceTable = DataModel.GetTableInfo(tableName);
            (DbLayout targetLayout, TableInfo targetTableInfo) = GetTargetLayoutAndTableInfo(tableName);
            // Skips the item when the target schema or name differs from the source. For example,
            // dbo.Orders whose target is sales.Orders is skipped, while dbo.Orders to dbo.Orders
            // is kept.
            return sourceTable.Schema != targetTableInfo.Schema || sourceTable.Name != targetTableInfo.Name;
        }

        protected bool ShouldCreateTable(TableInfo targetTableInfo)
        {
            return DetermineIfTableShouldBeCreated(targetTableInfo);
        }

        /// <summary>
        /// With KeepSourceSchemaName the table info is passed unchanged. Otherwise a new TableInfo
        /// with the schema from GetTargetSchema is built, which also updates _TargetSchema.
        /// </summary>
        protected bool DetermineIfTableShouldBeCreated(TableInfo targetTableInfo)
        {
            if (CopyContext.DatabaseCopyTargetOptions.KeepSourceSchemaName)
            {
                return CopyContext.DatabaseCopyTargetOptions.CreateTableAction.ShouldCreateTable(targetTableInfo, TargetDbInfo);
            }
            else
            {
                return CopyContext.DatabaseCopyTargetOptions.CreateTableAction.ShouldCreateTable(new TableInfo(targetTableInfo.Name, GetTargetSchema(targetTableInfo.Schema)), TargetDbInfo);
            }
        }

        protected virtual FlowDocumentItemAction BuildSource(TableInfo tableInfo, string entityName)
        {
            // Writes to the shared options, so the reset persists for every later item.
            if (DataModel == null)
            {
                // force this option to be false if a data model does not exist.
                CopyContext.DatabaseCopyTargetOptions.UseMultipleSourceEntities = false;
            }
            
            bool useDataModelSource = CopyContext.DatabaseCopyTargetOptions.UseMultipleSourceEntities;
            
            // This runs after the reset, so Salesforce uses the data model query source even
            // without a data model.
            if (CopyContext.DbInfo.DataProvider == DataProviderType.Salesforce)
            {
                // for Salesforce, the build source always has to be dmq.
                useDataModelSource = true;
            }

            if (useDataModelSource == false)
            {
                return BuildDatabaseSource(tableInfo);
            }

            return BuildDataModelQuerySource(tableInfo);

            FlowDocumentItemAction BuildDataModelQuerySource(TableInfo tableInfo)
            {
                // Changes the caller's table info: both ActionName and Name become the entity
                // name.
                tableInfo.ActionName = tableInfo.Name = entityName;
                var src = CreateSourceAction(tableInfo, true);

                var itemData = (DataflowItemDataSourceDataModel)src.ItemData;

                return src;
            }

            FlowDocumentItemAction BuildDatabaseSource(TableInfo tableInfo)
            {
                var src = CreateSourceAction(tableInfo, false);
                var itemData = (DataflowItemDataSourceDatabase)src.ItemData;

                // With a data model, the layout and table info come from the entity definition,
                // keeping only the name and schema. The DbInfo set by CreateSourceAction is
                // captured first and assigned back afterwards.
                if (DataModel != null)
                {
                    var dbInfo = itemData.DbInfo;
                    (DbLayout dbLayout, TableInfo sourceTableInfo) = GetEntityLayoutTableInfo(entityName);
                    itemData.Layout = dbLayout.CloneWithXmlSerialization();
                    itemData.TableInfo = sourceTableInfo;
                    itemData.DbInfo = dbInfo;
                }

                return src;
            }
        }

        /// <summary>
        /// Reads the entity from the source data model and reduces its table info to name and
        /// schema only.
        /// </summary>
        protected (DbLayout dbLayout, TableInfo tableInfo) GetEntityLayoutTableInfo(string sourceEntityName)
        {
            var entityInfo = CopyContext.DataModel.GetTableInfo(sourceEntityName);
            var action = CopyContext.DataModel.Actions[sourceEntityName].CloneWithXmlSerialization();
            var dbLayout = ((DataModelItemDataEntityTable)action.ItemData).DbLayout;
            var sourceTableInfo = new TableInfo(entityInfo.Name, entityInfo.Schema);

            return (dbLayout, sourceTableInfo);
        }


        protected virtual FlowDocumentItemAction CreateWriteToDbAction(string itemName)
        {
            (DbLayout sourceLayout, TableInfo tableInfo) = GetTargetLayoutAndTableInfo(itemName);

            // Clears the database part of the target table info before the destination is created
            // from it.
            tableInfo.Database = null;
            var dest = DynamicActionBuilder.CreateEmptyDbTableDestination(TargetDbInfo, tableInfo);
            var itemData = (DataflowItemDataDestinationDatabase)dest.ItemData;
            itemData.DbInfo = itemData.DbLayout.DbInfo = TargetDbInfo;
            var layout = itemData.DbLayout;

            // The destination layout starts empty and takes the fields from the subclass's layout,
            // then converts them to the target provider's types.
            layout.Fields.AddRange(sourceLayout.Fields.Cast<DbLayoutField>());
            layout.ChangeProvider(TargetDbInfo.GetProvider(), tableInfo);

            // it is important for source layout to also be mapped to the target layout because the PK/UK/FK might
            // have been named differently.
            if (SourceDbInfo.DataProvider != TargetDbInfo.DataProvider)
                sourceLayout.ChangeProvider(TargetDbInfo.DataProvider, tableInfo);

            // Receives the source layout, so upsert key names are taken from it after any provider
            // conversion.
            ConfigureWriterOptions(itemData, sourceLayout, tableInfo);

            return dest;
        }

        private void ConfigureWriterOptions(DataflowItemDataDestinationDatabase itemData, DbLayout layout, TableInfo targetTableInfo)
        {
            // Batch size and PreserveSystemGeneratedIds are set both on the layout's writer
            // options and on the item's DbWriterOptions.
            var opts = itemData.DbLayout.WriterOptions;
            opts.DbInfo = TargetDbInfo;
            opts.CreateNewTable = ShouldCreateTable(targetTableInfo);
            opts.UseBulkInsert = true;
            opts.BulkInsertBatchSize = CopyContext.DatabaseCopyTargetOptions.BulkLoadBatchSize;
            itemData.DbWriterOptions.BulkInsertBatchSize = CopyContext.DatabaseCopyTargetOptions.BulkLoadBatchSize;

            opts.PreserveSystemGeneratedIds = CopyContext.DatabaseCopyTargetOptions.PreserveSystemGeneratedIds;
            itemData.DbWriterOptions.PreserveSystemGeneratedIds = CopyContext.DatabaseCopyTargetOptions.PreserveSystemGeneratedIds;

            // WriteStrategy reads the Upsert option directly, while the write ports follow
            // ShouldUpsert, which a subclass may override. The two can therefore disagree.
            opts.WriteStrategy = CopyContext.DatabaseCopyTargetOptions.Upsert ? DbWriteStrategyType.Synchronize : DbWriteStrategyType.AlwaysInsert;

            if (ShouldUpsert)
            {
                ConfigureUpsertOptions(itemData, layout);
            }
            else
            {
                itemData.WritePorts = WritePorts.Insert;
            }
        }

        private void ConfigureUpsertOptions(DataflowItemDataDestinationDatabase itemData, DbLayout layout)
        {
            itemData.WritePorts = WritePorts.Upsert;

            // A source-system primary key takes precedence over the layout's own primary key. For
            // example, fields Id (PK), SrcKey (SourceSystemPrimaryKey) and SrcSys (SourceSystem)
            // give the keys SrcKey and SrcSys, and Id is not used.
            var ssPrimaryKey = layout.DbFields.FirstOrDefault(item => item.DataModelRole == DataModelFieldRole.SourceSystemPrimaryKey);

            if (ssPrimaryKey is not null)
            {
                itemData.DbWriterOptions.KeyFields.Add(ssPrimaryKey.Name);

                // The SourceSystem field is added only alongside a source-system primary key.
                var ssFieldIDField = layout.DbFields.FirstOrDefault(item => item.DataModelRole == DataModelFieldRole.SourceSystem);

                if (ssFieldIDField is not null)
                {
                    itemData.DbWriterOptions.KeyFields.Add(ssFieldIDField.Name);
                }
            }
            else
            {
                // Falls back to every primary key field. The key list stays empty when the layout
                // has none.
                itemData.DbWriterOptions.KeyFields.AddRange(layout.PrimaryKeyFields.Select(f => f.Name));
            }
        }

        /// <summary>
        /// Resolves in order: the target connection's schema; then, with KeepSourceSchemaName, the
        /// source schema, or the source connection's schema when the source schema is blank;
        /// finally the provider default if the result is still blank. For example, target "stage"
        /// with Keep off gives "stage", and Keep on with source "sales" gives "sales".
        /// </summary>
        protected string GetTargetSchema(string sourceSchema)
        {
            var targetSchema = TargetDbInfo.Schema;

            if (CopyContext.DatabaseCopyTargetOptions.KeepSourceSchemaName)
            {
                targetSchema = string.IsNullOrWhiteSpace(sourceSchema)
                    ? SourceDbInfo.Schema
                    : sourceSchema;
            }

            targetSchema = string.IsNullOrWhiteSpace(targetSchema)
                ? TargetDbInfo.GetProvider().GetDefaultSchema(TargetDbInfo)
                : targetSchema;

            return _TargetSchema = targetSchema;
        }

        protected (DbLayout dbLayout, TableInfo tableInfo) BuildTargetLayoutUsingSourceEntity(string entityName)
        {
            var sourceTableInfo = CopyContext.DataModel.GetTableInfo(entityName);
            sourceTableInfo = new TableInfo(sourceTableInfo) { Database = null };
            // The source schema is taken verbatim only when keeping schemas between the same
            // provider. Otherwise GetTargetSchema still applies its blank-schema fallbacks.
            string schemaName = CopyContext.DatabaseCopyTargetOptions.KeepSourceSchemaName && SourceDbInfo.DataProvider == TargetDbInfo.DataProvider
                ? sourceTableInfo.Schema : GetTargetSchema(sourceTableInfo.Schema);

            var action = DataModel.Actions[entityName].CloneWithXmlSerialization();
            var dbLayout = ((DataModelItemDataEntityTable)action.ItemData).DbLayout;

            // With no target provider the layout keeps the source provider's types.
            if (TargetDbInfo.DataProvider != DataProviderType.NullProvider)
            {
                dbLayout.ChangeProvider(TargetDbInfo.DataProvider, sourceTableInfo);
            }

            var targetTableInfo = new TableInfo(sourceTableInfo.Name, schemaName);

            return (dbLayout, targetTableInfo);
        }

        /// <summary>
        /// Reads the layout from the live source table, then retargets a copy of the table info to
        /// the target schema and provider.
        /// </summary>
        protected (DbLayout dbLayout, TableInfo tableInfo) BuildTargetLayoutUsingSourceTable(TableInfo tableInfo)
        {
            var builder = new DbLayoutBuilder(SourceDbInfo, tableInfo);
            var dbLayout = (DbLayout)builder.BuildRecordLayout(SourceDbInfo.GetProvider(), true);
            tableInfo = new TableInfo(tableInfo);
            tableInfo.Schema = GetTargetSchema(tableInfo.Schema);
            dbLayout.ChangeProvider(TargetDbInfo.GetProvider(), tableInfo);

            return (dbLayout, tableInfo);
        }

        /// <summary>
        /// Resolves the target schema first, then reads the layout of the table as it already
        /// exists in the target database.
        /// </summary>
        protected (DbLayout dbLayout, TableInfo tableInfo) GetLayoutForExistingTargetTable(TableInfo tableInfo)
        {
            var newTableInfo = tableInfo;
            newTableInfo.Schema = GetTargetSchema(tableInfo.Schema);

            var builder = new DbLayoutBuilder(TargetDbInfo, newTableInfo);
            var dbLayout = (DbLayout)builder.BuildRecordLayout(TargetDbInfo.GetProvider(), true);

            return (dbLayout, newTableInfo);
        }

        protected (DbLayout dbLayout, TableInfo tableInfo) GetTargetEntityLayoutTableInfo(string targetEntityName)
        {
            // Same as GetEntityLayoutTableInfo but reads the target data model.
            var entityInfo = CopyContext.TargetDataModel.GetTableInfo(targetEntityName);
            var action = CopyContext.TargetDataModel.Actions[targetEntityName].CloneWithXmlSerialization();
            var dbLayout = ((DataModelItemDataEntityTable)action.ItemData).DbLayout;
            var targetTableInfo = new TableInfo(entityInfo.Name, entityInfo.Schema);

            return (dbLayout, targetTableInfo);
        }

        /// <summary>
        /// Returns true, meaning skip, when the layout has no primary key, and an empty layout
        /// counts as that case. When every field is a key, the item is kept but switched to insert.
        /// For example, a layout of only Id (PK) is not skipped and turns off Upsert.
        /// </summary>
        protected bool ShouldUpsertSkip(string itemName, DbLayout layout)
        {
            var @fields = layout.Fields.ToArray();
            bool hasPKsInLayout = @fields.Any(@field => @field.IsPrimaryKey);
            bool hasNonPKsInLayout = @fields.Any(@field => !@field.IsPrimaryKey);

            if (!hasPKsInLayout)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.EntityHasNoPkEnabled, $"When upsert is selected, entity {itemName} must have a Primary Key")
                {
                    Severity = TraceSeverity.Warning
                });
                return true;
            }

            if (!hasNonPKsInLayout)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.EntityHasNoPkEnabled, $"Changing action for entity {itemName} to insert because it does not have a non primary key field.")
                {
                    Severity = TraceSeverity.Warning
                });
                // The options are shared, so this turns upsert off for this item and for every
                // document built after it.
                CopyContext.DatabaseCopyTargetOptions.Upsert = false;
                CopyContext.DatabaseCopyTargetOptions.UpsertChangedToInsert = true;
            }

            return false;
        }
    }
}
