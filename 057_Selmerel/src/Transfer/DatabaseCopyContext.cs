/*
 * Configures a database-to-database copy step and checks it before a run: source settings
 * (connection, optional data model, view, entity or table names) plus target and migration option
 * groups. Initialize finds the target database from its connection name and loads the target
 * model, unless either is already set. Verify reloads both models, finds a target database from a
 * deployment or from the target model when no connection is named, and adds an error to the
 * verifier for each rule that fails. The editor hooks keep entity-name selection on the source
 * side or the target side, depending on whether a target model path is set.
 * GetEntitiesByOrderFromTargetModel reorders entity names by the target model's insert or delete
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

[ParameterContainer("Source", 10, IsExpanded = true)]
public class DatabaseCopyContext : DataModelOperationsContextBase
{
    [Parameterize(parameterOrder: 26, ValueType = ParameterValueType.SharedDatabaseConnection, Required = false,
        ParameterLabel = "Source Database Connection",
        Description = "This field allows you to select the existing database connection that contains the source data you want to copy.")]
    public override string DatabaseConnectionName { get; set; } = string.Empty;

    [Parameterize(parameterOrder: 38, ValueType = ParameterValueType.DataModelView, ParameterLabel = "Data Model View",
        Description = "Specify the data model view.")]
    public override string DataModelViewName { get; set; } = string.Empty;

    /// <summary>
    /// Verify rejects a non-blank value when no source model is provided, and
    /// OnParameterValueChanged clears it as soon as a target model path is set.
    /// </summary>
    [Parameterize(parameterOrder: 42, ValueType = ParameterValueType.EntityNameMulti, ParameterLabel = "Entity Names",
        Description =
            "Select the specific entities to include in this operation. " +
            "Leave this field empty to process all entities. " +
            "Only enabled if data model is provided.")]
    public override string EntityNames { get; set; } = string.Empty;

    /// <summary>
    /// Shown in the editor only while the source model path is empty; see SetPropertyVisible.
    /// </summary>
    [Parameterize(parameterOrder: 46, ValueType = ParameterValueType.EntityNameMulti, ParameterLabel = "Table Names",
        Description =
            "Choose the specific tables you want to copy from the source database. " +
            "Leaving this field empty will copy all tables.")]
    public override string TableNames { get; set; } = string.Empty;

    [ParameterContainer(Order = 81, ParameterLabel = "Target", IsExpanded = true)]
    public DatabaseCopyTargetOptions DatabaseCopyTargetOptions { get; set; } = new();

    [ParameterContainer(Order = 83, ParameterLabel = "Migration Settings")]
    public DatabaseCopyMigrationSettingsOptions DatabaseCopyMigrationSettingsOptions { get; set; } = new();

    public DatabaseCopyContext()
    {
    }

    /// <summary>
    /// A TargetDbInfo passed here makes Initialize skip the connection-name lookup; the target
    /// model is not set here and is still loaded from its path.
    /// </summary>
    public DatabaseCopyContext(DataModelDocument dataModel, DatabaseInfo dbInfo, DatabaseInfo targetDbInfo)
    {
        DataModel = dataModel;
        DbInfo = dbInfo;
        TargetDbInfo = targetDbInfo;
    }

    [ParameterizeFilePath(order: 30, FileTypesAllowed = [FileType.Mdl],
        ParameterLabel = "Source Data Model Path",
        Description =
            "Define your source data's structure using a data model file. This is helpful for complex data relationships, " +
            "required for using Change Data Capture (CDC) functionality, and enables dependency calculation. " +
            "Leave it blank if your data has a straightforward structure and dependency calculation is not needed.")]
    public override FilePath DataModelFilePath
    {
        get => _dataModelFilePath;
        set => SetDataModelPath(value);
    }

    /// <summary>
    /// Built on first read from DataModel.Entities, keyed by entity name, and cached in
    /// _TableInfos; it is not rebuilt if DataModel changes later, and ToDictionary throws on a
    /// duplicate entity name.
    /// </summary>
    [XmlIgnore]
    public IReadOnlyDictionary<string, TableInfo> TableInfos => _TableInfos ??= DataModel.Entities.ToDictionary(item => item.Name,
        item => DataModel.GetTableInfo(item.Name));

    private Dictionary<string, TableInfo> _TableInfos;

    public DatabaseInfo TargetDbInfo { get; set; }

    /// <summary>
    /// The source model path is optional here; Verify instead asks for a source model where
    /// audit-field CDC, key mapping or a target model needs it.
    /// </summary>
    protected override bool RequiresDataModelFilePath => false;

    /// <summary>
    /// Not serialized; filled from TargetDataModelFilePath by Initialize or Verify, or assigned
    /// directly.
    /// </summary>
    [XmlIgnore] public DataModelDocument TargetDataModel { get; set; }

    public override void Initialize(IFlowRuntimeContext context)
    {
        base.Initialize(context);

        // Only looked up when nothing supplied it, so a constructor-provided target keeps priority
        // over the connection name.
        if (TargetDbInfo is null)
        {
            TargetDbInfo = context.GetDbInfo(DatabaseCopyTargetOptions.TargetDatabaseConnectionName, "Target Database");
        }

        // Skips loading when the path is blank or a model was already assigned.
        if (!string.IsNullOrWhiteSpace(DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath) 
            && TargetDataModel is null)
        {
            TargetDataModel = LoadDataModel(DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath, context);
        }
    }

    /// <summary>
    /// True as soon as a path is configured, even before the model is loaded, or when a model was
    /// assigned directly.
    /// </summary>
    private bool TargetModelProvided => !string.IsNullOrWhiteSpace(DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath)
        || TargetDataModel != null;

    /// <summary>
    /// True when a target DbInfo exists or a target connection name is configured, even if that
    /// connection cannot be resolved.
    /// </summary>
    private bool TargetDbInfoProvided => TargetDbInfo != null || !string.IsNullOrWhiteSpace(DatabaseCopyTargetOptions.TargetDatabaseConnectionName);

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // Reloads the source model on every verification through the verifier's host, job archive
        // and document context, replacing any model set earlier.
        DataModel = LoadDataModel(DataModelFilePath?.UncPath, verifier.Host, verifier.Job?.Archive, verifier.DocumentContext);

        if (!string.IsNullOrWhiteSpace(DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath))
        {
            TargetDataModel = LoadDataModel(DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath, verifier.Host, verifier.Job?.Archive, verifier.DocumentContext);
        }

        base.Verify(name, verifier);

        // With no connection and no DbInfo, the target can still come from the target model; an
        // error is added only when a target model exists and neither a deployment nor the model's
        // own DbInfo yields a database.
        if (!TargetDbInfoProvided)
        {
            if (TargetDbInfo == null && verifier.Host != null)
            {
                ModelDeploymentSupport.SetHost(verifier.Host);
                // SetHost must run before the deployment lookup inside
                // TryGetDbInfoFromDeploymentOrModel.
                if (TargetDataModel != null && !TryGetDbInfoFromDeploymentOrModel(name, verifier))
                {
                    verifier.AddError(name, "Target database is not specified.");
                }
            }
        }
        else if (!string.IsNullOrWhiteSpace(DatabaseCopyTargetOptions.TargetDatabaseConnectionName)
            && !verifier.DbConnections.TryGetValue(DatabaseCopyTargetOptions.TargetDatabaseConnectionName, out _))
        {
            // A named connection must exist among the verifier's connections; this check runs only
            // when a target was considered provided.
            verifier.AddError(name, "Target shared Connection '{0}' is not accessible or does not exist.", DatabaseCopyTargetOptions.TargetDatabaseConnectionName);
        }

        // May replace DbInfo with the source model's deployed database, so it runs before the
        // same-database comparison below uses DbInfo.
        if (TargetDataModel != null && HasFactOrDimensionEntities())
        {
            VerifySourceModelDeploymentForDimensionalTarget(name, verifier);
        }

        // Databases count as the same when GetDetail(true) returns identical strings for both.
        if (DbInfo != null && TargetDbInfo != null && DbInfo.GetDetail(true) == TargetDbInfo.GetDetail(true))
        {
            verifier.AddError(name, "Source and target databases must be different.");
        }

        // Query providers are exempt; any other source provider must support reverse engineering.
        if (DbInfo != null && DbInfo.GetProvider().ProviderType != DataProviderType.DatabaseQuery && !DbInfo.GetProvider().SupportsReverseEngineering)
        {
            verifier.AddError(name, "The selected source database provider does not support database copy operations.");
        }

        if (TargetDbInfo != null && TargetDbInfo.GetProvider().ProviderType != DataProviderType.DatabaseQuery && !TargetDbInfo.GetProvider().SupportsReverseEngineering)
        {
            verifier.AddError(name, "The selected target database provider does not support database copy operations.");
        }

        // Both checks return at once when their feature flag is off.
        VerifyCdc(name, verifier);
        VerifyKeyMapping(name, verifier);

        if (!SourceModelProvided && !string.IsNullOrWhiteSpace(EntityNames))
        {
            verifier.AddError(name, "Entity names cannot be specified if data model is not provided. Only table names can be specified.");
        }

        if (!string.IsNullOrWhiteSpace(DataModelViewName) && DataModel != null)
        {
            if (!DataModel.GetAllViews().Select(view => view.ViewName).Contains(DataModelViewName))
            {
                verifier.AddError(name, "Data model view {0} does not exist.", DataModelViewName);
            }
        }

        // A target model defines the target tables, so table creation must stay off.
        if (TargetModelProvided && DatabaseCopyTargetOptions.CreateTableAction != TableCreateAction.Never)
        {
            verifier.AddError(name, "\"Create table\" action should be set to \"Never\" when a target data model is specified.");
        }

        if (!SourceModelProvided && TargetModelProvided)
        {
            verifier.AddError(name, "If target data model is provided, source data model must be provided.");
        }

        // Creating tables on every run and upserting into them are mutually exclusive.
        if (DatabaseCopyTargetOptions.CreateTableAction == TableCreateAction.Always && DatabaseCopyTargetOptions.Upsert)
        {
            verifier.AddError(name, "Upsert cannot be enabled if create tables is enabled.");
        }
    }

    public override void SetPropertyEnabled(IParameterEnableStateSetter editor)
    {
        base.SetPropertyEnabled(editor);

        // True only for Always; any other action leaves Upsert and audit-field CDC editable.
        var isCreateTableActionEnabled = DatabaseCopyTargetOptions.CreateTableAction == TableCreateAction.Always;

        // Upsert is editable only when audit-field CDC is off and tables are not always created;
        // with CDC on, Upsert keeps whatever value it had.
        editor.SetEnabled(() => DatabaseCopyTargetOptions.Upsert, !DatabaseCopyTargetOptions.UseAuditFieldCdc && !isCreateTableActionEnabled);
        editor.SetEnabled(() => DatabaseCopyTargetOptions.UseAuditFieldCdc, !isCreateTableActionEnabled);

        // Based on Path, while Verify and Initialize test UncPath.
        var isTargetModelProvided = !string.IsNullOrEmpty(DatabaseCopyTargetOptions.TargetDataModelFilePath?.Path);
        editor.SetEnabled(() => EntityNames, enabled: !isTargetModelProvided);
        editor.SetEnabled(() => DatabaseCopyTargetOptions.TargetEntityNames, enabled: isTargetModelProvided);
    }

    public override void SetPropertyVisible(IParameterVisibilityStateSetter editor)
    {
        base.SetPropertyVisible(editor);

        // True when the source model path is empty, so EntityNames shows only with a source model
        // and TableNames only without one.
        var isDataModelProvided = string.IsNullOrEmpty(DataModelFilePath?.Path);
        editor.SetVisibility(() => EntityNames, visible: !isDataModelProvided);
        editor.SetVisibility(() => TableNames, visible: isDataModelProvided);

        var isTargetModelProvided = !string.IsNullOrEmpty(DatabaseCopyTargetOptions.TargetDataModelFilePath?.Path);
        editor.SetVisibility(() => DatabaseCopyTargetOptions.TargetEntityNames, visible: isTargetModelProvided);
    }

    public override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
    {
        base.SetItemSource(editor, parameter);

        // Only the target entity list gets its choices here; every other parameter keeps the base
        // class item source.
        if (parameter.Name == "TargetEntityNames")
        {
            var entities = GetTargetEntityNamesFromDataModel();
            editor.SetItemSource(() => DatabaseCopyTargetOptions.TargetEntityNames, entities);
        }
    }

    public override void OnParameterValueChanged(IPropertyEditorHelper editor, ParameterPropertyInfo parameter, object newValue, object oldValue)
    {
        base.OnParameterValueChanged(editor, parameter, newValue, oldValue);

        // Keeps selections consistent with SetPropertyEnabled: setting a target model clears
        // source EntityNames, and clearing it empties TargetEntityNames.
        if (parameter.Name == "TargetDataModelFilePath")
        {
            var targetDataModelFilePath = newValue as FilePath;

            var isTargetModelProvided = !string.IsNullOrEmpty(targetDataModelFilePath?.Path);

            if (isTargetModelProvided)
            {
                EntityNames = string.Empty;
            }
            else
            {
                DatabaseCopyTargetOptions.TargetEntityNames = string.Empty;
            }
        }
    }

    private IEnumerable<SimpleSelectableItem> GetTargetEntityNamesFromDataModel()
    {
        var dataModelFilePath = DatabaseCopyTargetOptions.TargetDataModelFilePath;

        if (string.IsNullOrWhiteSpace(dataModelFilePath?.UncPath))
        {
            return Enumerable.Empty<SimpleSelectableItem>();
        }

        // The typed null picks the LoadDataModel overload that takes an IFlowRuntimeContext; the
        // model is read from disk each time the list is requested.
        IFlowRuntimeContext noContext = null;
        var dataModel = LoadDataModel(dataModelFilePath.UncPath, noContext);

        if (dataModel == null)
        {
            return Enumerable.Empty<SimpleSelectableItem>();
        }

        // Keeps only entity actions and sorts their names with the default string comparer so the
        // picker is stable.
        var entities = dataModel.Actions
            .Where(item => item.TemplateType == FlowActionTemplateType.DataModelEntity)
            .Select(item => item.Name)
            .OrderBy(name => name)
            .Select(name => new SimpleSelectableItem(name))
            .ToArray();

        return entities;
    }

    private void VerifyCdc(string name, FlowDocumentVerifier verifier)
    {
        // Every check below applies only to audit-field CDC.
        if (!DatabaseCopyTargetOptions.UseAuditFieldCdc)
        {
            return;
        }

        if (DatabaseCopyTargetOptions.UseAuditFieldCdc && !DatabaseCopyTargetOptions.Upsert && !DatabaseCopyTargetOptions.Upsert)
        {
            verifier.AddError(name, "Upsert must be enabled if use audit field cdc is enabled.");
        }

        // Returns after the first missing model, so a missing source model hides a missing target
        // model error.
        if (DataModel == null)
        {
            verifier.AddError(name, "Data model is not specified.");

            return;
        }

        if (TargetDataModel == null)
        {
            verifier.AddError(name, "Target Data model is not specified.");

            return;
        }
    }

    private bool TryGetDbInfoFromDeploymentOrModel(string name, FlowDocumentVerifier verifier)
    {
        // A target already resolved counts as found without consulting the model.
        if (TargetDbInfo != null)
        {
            return true;
        }

        // Fact or dimension targets must come from a deployment; the model's own DbInfo is not
        // used for them.
        if (HasFactOrDimensionEntities())
        {
            if (TryGetDbInfoFromDeployment(TargetDataModel, out var dbInfo, out var errorMessage))
            {
                TargetDbInfo = dbInfo;
                return true;
            }

            // A specific deployment error is reported in place of the generic message.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                verifier.AddError(name, errorMessage);
                return false;
            }

            verifier.AddError(name, "No deployment found for the target data model with fact/dimension entities.");
            return false;
        }
        
        // Prefers the shared connection that the model's DbInfo resolves to, falling back to the
        // DbInfo stored in the model.
        if (TargetDataModel.DbInfo != null)
        {
            if (TryResolveSharedConnection(TargetDataModel, out var conbInfo))
            {
                TargetDbInfo = conbInfo;
            }
            else
            {
                TargetDbInfo = TargetDataModel.DbInfo;
            }

            return true;
        }

        // No error is added here; the caller reports that the target is not specified.
        return false;
    }

    private void VerifySourceModelDeploymentForDimensionalTarget(string name, FlowDocumentVerifier verifier)
    {
        if (DataModel == null)
        {
            return;
        }

        // Query sources need no deployment.
        if (DbInfo?.DataProvider == DataProviderType.DatabaseQuery)
        {
            return;
        }

        // Without a host no deployment can be looked up, so control falls through to the error
        // below.
        if (verifier.Host != null)
        {
            ModelDeploymentSupport.SetHost(verifier.Host);
            // On success the source DbInfo is replaced by the deployed database.
            if (TryGetDbInfoFromDeployment(DataModel, out var sourceDbInfo, out var errorMessage))
            {
                DbInfo = sourceDbInfo;
                return;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                verifier.AddError(name, errorMessage);
                return;
            }
        }

        verifier.AddError(name, "Source data model must be deployed when target data model contains fact/dimension entities.");
    }

    private bool HasFactOrDimensionEntities()
    {
        // Non-entity actions cast to null and are counted as not fact or dimension;
        // TargetDataModel must be non-null, which both callers check first.
        var tableInfo = TargetDataModel.Actions.Values
            .Select(action => action.ItemData as DataModelItemDataEntityTable);

        return tableInfo.Any(IsFactOrDimensionEntity);
    }

    /// <summary>
    /// Returns true for Fact or Dimension entity data and false for null or any other entity type.
    /// </summary>
    private bool IsFactOrDimensionEntity(DataModelItemDataEntityTable entityData)
    {
        if (entityData != null 
            && (entityData.EntityType == DataModelEntityType.Fact 
            || entityData.EntityType == DataModelEntityType.Dimension))
        {
            return true;
        }

        return entityData != null && entityData.EntityType == DataModelEntityType.Dimension;
    }

    private void VerifyKeyMapping(string name, FlowDocumentVerifier verifier)
    {
        // Each target entity needs at least one source-system primary key field and exactly one
        // source-system field; errors are keyed by the entity name rather than the step name.
        void ValidateKeyMapping(DataModelItemDataEntityTable targetEntity)
        {
            if (!targetEntity.DbFields.Any(field => field.DataModelRole is DataModelFieldRole.
                    SourceSystemPrimaryKey))
            {
                verifier.AddError(targetEntity.Name,
                    "Process key mapping cannot be enabled for {0} if source system primary key is not defined in target data model.",
                    targetEntity.Name);
            }

            if (!targetEntity.DbFields.Any(field => field.DataModelRole is DataModelFieldRole.SourceSystem))
            {
                verifier.AddError(targetEntity.Name,
                    "Process key mapping cannot be enabled for {0}  if source system field is not defined in target model.",
                    targetEntity.Name);

                // Skips the duplicate count, which could only be zero here.
                return;
            }

            if (targetEntity.DbFields.Count(field => field.DataModelRole is DataModelFieldRole.SourceSystem) > 1)
            {
                verifier.AddError(targetEntity.Name,
                    "Process key mapping cannot be enabled for {0} if multiple source system fields are defined in target model.",
                    targetEntity.Name);
            }
        }

        if (!DatabaseCopyMigrationSettingsOptions.MigrationWithKeyMapping)
        {
            return;
        }

        // Missing paths are reported, but the entity checks below still need both loaded models.
        if (!SourceModelProvided || !TargetModelProvided)
        {
            verifier.AddError(name, "Source and target data model file paths must be specified for migration with primary key mapping.");
        }

        if (DatabaseCopyTargetOptions.CreateTableAction != TableCreateAction.Never)
        {
            verifier.AddError(name, "Process key mapping cannot be enabled if create tables is enabled.");
        }

        // Without both models there are no entities to check. The errors above still stand.
        if (DataModel == null || TargetDataModel == null)
        {
            return;
        }

        var entities = GetEntities();

        foreach (var entityName in entities)
        {
            // Names missing from the target model, or whose action is not an entity table, are
            // skipped without an error.
            if (TargetDataModel.Actions.TryGet(entityName, out var action)
                && action.ItemData is DataModelItemDataEntityTable targetEntity)
            {
                ValidateKeyMapping(targetEntity);
            }
        }
    }

    public IEnumerable<string> GetEntitiesByOrderFromTargetModel(IEnumerable<string> targetEntityNames, bool isInsertOrder = true)
    {
        // Without a target model the names come back unchanged and unordered.
        if (TargetDataModel == null!)
        {
            return targetEntityNames;
        }

        // Names with no table info are dropped; for example, if Order maps to action A1 and
        // Customer to A2, the map holds Order→A1 and Customer→A2.
        var entityNameToActionNameMap = targetEntityNames
            .Select(entityName => new
            {
                EntityName = entityName,
                ActionName = TargetDataModel.GetTableInfo(entityName)?.ActionName
            })
            .Where(mapping => mapping.ActionName != null)
            .ToDictionary(mapping => mapping.EntityName, mapping => mapping.ActionName);

        // A null ordering result becomes an empty array, which makes the final result empty.
        var orderedActions = isInsertOrder 
            ? TargetDataModel.GetTableInfosByInsertOrder(targetEntityNames)?.Select(tableInfo => tableInfo.ActionName).ToArray() ?? [] 
            : TargetDataModel.GetTableInfosByDeleteOrder(targetEntityNames)?.Select(tableInfo => tableInfo.ActionName).ToArray() ?? [];
        
        // Direct function to find the entity name for each orderedAction
        var entityNameInOrder = orderedActions
            .Select(actionName => 
                entityNameToActionNameMap.FirstOrDefault(mapping => 
                    mapping.Value == actionName).Key)
            .Where(entityName => entityName != null)
            .ToArray();

        // Each ordered action maps back to its entity name by a linear search; actions without a
        // mapped entity give a null key and are removed, so with insert order A2 then A1 the
        // result is Customer, Order.
        return entityNameInOrder;
    }
}
