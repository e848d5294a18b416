/*
 * Configures a looping export from a database into files. ExportContext is the parameter group and
 * the Context seen by the shared base, and ExportDataToFilesProcessor does the work.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("ExportDbIntoFiles")]
public class WorkflowItemDataExportToFiles : WorkflowItemDataTaskLoop
{
    [ParameterContainer(17, NoLabel = true)]
    public ExportDataToFilesContext ExportContext { get; set; } = new ExportDataToFilesContext();

    public override IWorkflowLoopProcessor CreateLoopProcessor(WorkflowRuntimeContext context, string name)
        => new ExportDataToFilesProcessor(context, this);

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        ExportContext.Verify(name, verifier);
    } 

    public override bool CanMoveNext()
    {
        var exportDataModelContext = ExportContext;

        // The connection name is always required, and the target depends on
        // WriteToMultipleWorksheets. Example: when it is true, an empty ExcelFilePath fails even
        // if Directory is set; when it is false, only Directory is required.
        if (string.IsNullOrEmpty(exportDataModelContext.DatabaseConnectionName) ||
            (string.IsNullOrEmpty(exportDataModelContext.ExportDataTargetOptions.Directory?.Path) &&
             !exportDataModelContext.ExportDataTargetOptions.WriteToMultipleWorksheets) ||
            (string.IsNullOrEmpty(exportDataModelContext.ExportDataTargetOptions.ExcelFilePath?.Path) &&
             exportDataModelContext.ExportDataTargetOptions.WriteToMultipleWorksheets))
        {
            PropertyEditor.RaiseValidationEvent("Property Grid: ", Messages.PropertyGridRequiredField.Text);
            return false;
        }

        return true;
    }

    public override DataModelOperationsContextBase Context => ExportContext;
}
