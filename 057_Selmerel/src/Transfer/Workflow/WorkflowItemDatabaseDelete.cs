/*
 * Configures a background delete of database objects from DeleteContext, run by
 * DatabaseDeleteProcessor inside a BackgroundTaskProcessor. CanMoveNext checks the settings in a
 * fixed order and stops at the first failure.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("DatabaseDelete")]
public class WorkflowItemDatabaseDelete : WorkflowItemDataDataModelTaskBase
{
    [ParameterContainer(13, NoLabel = true)]
    public DatabaseDeleteContext DeleteContext { get; set; } = new DatabaseDeleteContext();

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) 
        =>  new BackgroundTaskProcessor(context, this, new DatabaseDeleteProcessor(context, this));

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        DeleteContext.Verify(name, verifier);
    }

    public override bool CanMoveNext()
    {
        var config = DeleteContext;

        // A whitespace-only connection name also fails, because this uses IsNullOrWhiteSpace.
        if (string.IsNullOrWhiteSpace(config.DatabaseConnectionName))
        {
            PropertyEditor.RaiseValidationEvent("Property Grid: ", Messages.PropertyGridRequiredField.Text);
            return false;
        }

        var options = config.DatabaseDeleteConfigurationOptions;

        // At least one of the five drop or truncate options must be on.
        if (!options.DropTables &&
            !options.DropIndexes &&
            !options.DropForeignKeyConstraints &&
            !options.DropPrimaryKeyConstraints &&
            !options.TruncateTables)
        {
            PropertyEditor.RaiseValidationEvent("Property Grid: ", Messages.PropertyGridRequiredField.Text);
            return false;
        }

        // A script output path is required only when the script is written to a file. Example:
        // connection set, DropTables on and WriteScriptToFile with no output file gives the
        // explicit message and false.
        if (options.ActionType == DeleteActionType.WriteScriptToFile)
        {
            var scriptFilePath = options.ScriptOutputFile?.UncPath;
            if (string.IsNullOrWhiteSpace(scriptFilePath))
            {
                PropertyEditor.RaiseValidationEvent("Property Grid: ",
                    "When Action Type is 'Write Script To File', Output Script File Path must be specified." );
                return false;
            }
        }

        return true;
    }
    
    public override DataModelOperationsContextBase Context => DeleteContext;
}
