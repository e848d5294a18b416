/*
 * Configures a looping copy between databases and data model files, and exposes its settings to an
 * MCP tool as JSON state. CopyContext holds all settings, and the migration and target option
 * groups in the editor read through it. CreateLoopProcessor picks one of four processors from the
 * key mapping flag and from which model paths are set. CanMoveNext requires a usable source and
 * target. Inbound mapped values are applied first by the base class and then again by matching
 * keys to parameter names.
 */
using Selmerel.Core;
using Selmerel.Localization;
using NJsonSchema;
using Newtonsoft.Json;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("DatabaseCopy")]
public class WorkflowItemDataDatabaseCopy : WorkflowItemDataTaskLoop, ISupportMcpTool
{
    /// <summary>
    /// Getter-only views into CopyContext that are read on each access, so assigning a new
    /// CopyContext also changes what these groups show.
    /// </summary>
    [ParameterContainer(12, ParameterLabel = "MigrationOptions", IsExpanded = false)]
    public DatabaseCopyMigrationSettingsOptions MigrationOptions => CopyContext.DatabaseCopyMigrationSettingsOptions;

    [ParameterContainer(15, ParameterLabel = "TargetOptions", IsExpanded = true)]
    public DatabaseCopyTargetOptions TargetOptions => CopyContext.DatabaseCopyTargetOptions;

    [ParameterContainer(18, ParameterLabel = "CopyContext", IsExpanded = true)]
    public DatabaseCopyContext CopyContext { get; set; } = new DatabaseCopyContext();

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        CopyContext.Verify(name, verifier);
    }

    public override void ApplyInboundMapValues(
        object mappedValue,
        ObjectPathDictionary<object> mappedPaths,
        IFlowRuntimeContext context = null)
    {
        base.ApplyInboundMapValues(mappedValue, mappedPaths, context);

        // Without mapped paths there is nothing extra to do; the base mapping has already run.
        if (mappedPaths == null || mappedPaths.Count == 0)
            return;

        ActionParameterInfo parameterInfo = null;

        try
        {
            parameterInfo = GetParameters();
        }
        catch
        {
            // Fall back to generic mapping behavior if parameters aren't discoverable here.
        }

        foreach (var path in mappedPaths.Keys)
        {
            var mapped = mappedPaths[path];
            // Null mapped values are skipped, so this pass never overwrites a property with null.
            if (mapped == null)
                continue;

            var key = path.ToString(2);

            if (parameterInfo != null)
            {
                // The bool result is ignored; an unmatched or unassignable key leaves the property
                // as the base mapping set it.
                _ = TryApplyInboundMappedValue(parameterInfo, key, mapped);
            }
        }
    }

    private bool TryApplyInboundMappedValue(ActionParameterInfo parameterInfo, string key, object mapped)
    {
        var normalizedKey = NormalizeKey(key);
        if (string.IsNullOrWhiteSpace(normalizedKey))
            return false;

        // Matching is by suffix in either direction, ignoring case and spaces, and the first
        // parameter in order wins. Example: key "Target Connection" becomes "TargetConnection" and
        // matches a parameter named "SourceTargetConnection"; a short key such as "Name" matches
        // the first parameter whose name ends in "Name".
        var matched = parameterInfo.Parameters
            .OfType<ParameterInfoSingleValue>()
            .FirstOrDefault(p =>
            {
                var name = NormalizeKey(p?.Name);
                return !string.IsNullOrWhiteSpace(name) &&
                       (name.EndsWith(normalizedKey, StringComparison.OrdinalIgnoreCase) ||
                        normalizedKey.EndsWith(name, StringComparison.OrdinalIgnoreCase));
            });

        if (matched?.PropertyInfo == null)
            return false;

        try
        {
            // SetValue throws when the mapped value's type doesn't fit the property; the catch
            // turns that into false.
            matched.PropertyInfo.SetValue(this, mapped);

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Removes spaces only; null or whitespace becomes empty, which callers treat as no match.
    /// </summary>
    private static string NormalizeKey(string value)
        => string.IsNullOrWhiteSpace(value)
            ? string.Empty
            : value.Replace(" ", string.Empty);

    public override IWorkflowLoopProcessor CreateLoopProcessor(WorkflowRuntimeContext context, string name)
    {
        // Key mapping takes priority over every path check below.
        if (CopyContext.DatabaseCopyMigrationSettingsOptions.MigrationWithKeyMapping)
        {
            return new DatabaseMigrationWithKeyMappingProcessor(context, this);
        }

        // No source and no target model path selects database to database. Only a source model
        // path selects model to database, and a target model path selects model to model whether
        // or not the source path is set.
        if (string.IsNullOrWhiteSpace(CopyContext.DataModelFilePath?.UncPath) &&
            string.IsNullOrWhiteSpace(CopyContext.DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath))
        {
            return new DatabaseToDatabaseCopyProcessor(context, this);
        }

        if (string.IsNullOrWhiteSpace(CopyContext.DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath))
        {
            return new DataModelToDatabaseCopyProcessor(context, this);
        }

        return new DataModelToDataModelCopyProcessor(context, this);
    }

    public override bool CanMoveNext()
    {
        var copyContext = CopyContext;

        // && binds tighter than ||, so this fails when the source has neither a connection name
        // nor a model path, or when the target has neither. Example: source connection set, target
        // connection and target model both empty, gives false.
        if (string.IsNullOrEmpty(copyContext.DatabaseConnectionName) && string.IsNullOrEmpty(copyContext.DataModelFilePath?.UncPath) 
            || string.IsNullOrEmpty(copyContext.DatabaseCopyTargetOptions.TargetDatabaseConnectionName) && string.IsNullOrEmpty(copyContext.DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath))
        {
            PropertyEditor.RaiseValidationEvent("Property Grid: ", Messages.PropertyGridRequiredField.Text);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Lets the shared base forward editor callbacks to CopyContext.
    /// </summary>
    public override DataModelOperationsContextBase Context => CopyContext;

    #region MCP Tool Implementation

    /// <summary>
    /// Gets the JSON schema for the DatabaseCopy-specific state.
    /// </summary>
    public virtual string GetSchemaForAction()
    {
        // The schema is generated from DatabaseCopyActionState, so adding a property there changes
        // both the schema and the JSON that SetState accepts.
        var schema = JsonSchema.FromType<DatabaseCopyActionState>();
        return schema.ToJson();
    }

    /// <summary>
    /// Gets the current state of this DatabaseCopy action.
    /// </summary>
    public virtual object GetState()
    {
        // Null file paths are reported as empty strings, the same form that SetState turns back
        // into null paths.
        return new DatabaseCopyActionState
        {
            SourceDatabaseConnectionName = CopyContext.DatabaseConnectionName,
            SourceDataModelFilePath = CopyContext.DataModelFilePath?.UncPath ?? string.Empty,
            DataModelViewName = CopyContext.DataModelViewName,
            EntityNames = CopyContext.EntityNames,
            TableNames = CopyContext.TableNames,
            TargetDatabaseConnectionName = CopyContext.DatabaseCopyTargetOptions.TargetDatabaseConnectionName,
            TargetDataModelFilePath = CopyContext.DatabaseCopyTargetOptions.TargetDataModelFilePath?.UncPath ?? string.Empty,
            MigrationWithKeyMapping = CopyContext.DatabaseCopyMigrationSettingsOptions.MigrationWithKeyMapping,
            UseAuditFieldCdc = CopyContext.DatabaseCopyTargetOptions.UseAuditFieldCdc,
            MappingFilePath = CopyContext.DatabaseCopyTargetOptions.MappingFilePath?.UncPath ?? string.Empty,
            SourceSystemId = CopyContext.DatabaseCopyMigrationSettingsOptions.SourceSystemId
        };
    }

    /// <summary>
    /// Sets the state of this DatabaseCopy action from JSON.
    /// </summary>
    public virtual McpSetStateResponse SetState(string state)
    {
        try
        {
            // Unknown JSON properties make deserialization throw, and the catch below reports that
            // as a Schema error instead of ignoring them.
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Error
            };

            var actionState = JsonConvert.DeserializeObject<DatabaseCopyActionState>(state, settings);

            // The JSON literal null deserializes to null and is reported as a Properties error.
            if (actionState == null)
            {
                return McpSetStateResponse.CreateFailure(
                    details: ("ValidationError", "SetState failed: Invalid state provided."),
                    errorType: McpStateErrorType.Properties);
            }

            // Apply state to CopyContext
            CopyContext.DatabaseConnectionName = actionState.SourceDatabaseConnectionName;
            // Every field is overwritten, so a property left out of the JSON applies the state
            // class default, an empty string or false, and clears the current setting. Empty path
            // strings become null rather than an empty FilePath.
            CopyContext.DataModelFilePath = string.IsNullOrEmpty(actionState.SourceDataModelFilePath) 
                ? null 
                : new FilePath(actionState.SourceDataModelFilePath, true);
            CopyContext.DataModelViewName = actionState.DataModelViewName;
            CopyContext.EntityNames = actionState.EntityNames;
            CopyContext.TableNames = actionState.TableNames;
            // UseAuditFieldCdc, MappingFilePath and SourceSystemId are accepted here, and GetState
            // returns them as well.
            CopyContext.DatabaseCopyTargetOptions.UseAuditFieldCdc = actionState.UseAuditFieldCdc;
            CopyContext.DatabaseCopyTargetOptions.TargetDatabaseConnectionName = actionState.TargetDatabaseConnectionName;
            CopyContext.DatabaseCopyTargetOptions.TargetDataModelFilePath = string.IsNullOrEmpty(actionState.TargetDataModelFilePath) 
                ? null 
                : new FilePath(actionState.TargetDataModelFilePath, true);
            CopyContext.DatabaseCopyTargetOptions.MappingFilePath = string.IsNullOrEmpty(actionState.MappingFilePath) 
                ? null 
                : new FilePath(actionState.MappingFilePath, true);
            CopyContext.DatabaseCopyMigrationSettingsOptions.MigrationWithKeyMapping = actionState.MigrationWithKeyMapping;
            CopyContext.DatabaseCopyMigrationSettingsOptions.SourceSystemId = actionState.SourceSystemId;

            return McpSetStateResponse.CreateSuccess();
        }
        catch (Exception ex)
        {
            // Includes ex.ToString(), so the full exception text with its stack trace goes back to
            // the caller.
            return McpSetStateResponse.CreateFailure(
                details: ("SetStateError", $"SetState failed: {ex.Message}", ex.ToString()),
                errorType: McpStateErrorType.Schema);
        }
    }

    #endregion
}

/// <summary>
/// State class for DatabaseCopy MCP tool state serialization.
/// </summary>
public class DatabaseCopyActionState
{
    /// <summary>
    /// These defaults are what SetState applies for any property missing from the incoming JSON.
    /// </summary>
    public bool MigrationWithKeyMapping { get; set; }

    public string SourceDatabaseConnectionName { get; set; } = string.Empty;

    public bool UseAuditFieldCdc { get; set; }

    public string MappingFilePath { get; set; } = string.Empty;

    public string SourceDataModelFilePath { get; set; } = string.Empty;

    public string DataModelViewName { get; set; } = string.Empty;

    public string EntityNames { get; set; } = string.Empty;

    public string TableNames { get; set; } = string.Empty;

    public string TargetDatabaseConnectionName { get; set; } = string.Empty;

    public string TargetDataModelFilePath { get; set; } = string.Empty;

    public string SourceSystemId { get; set; } = string.Empty;
}
