/*
 * Defines a looping action that imports file data into a database: one import context serves as
 * the editable parameter group, the data object and the Context seen by the shared base, and
 * ImportDataFromFilesProcessor does the loop work.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("ImportFilesIntoDb")]
public class WorkflowItemDataDataImportFromFiles : WorkflowItemDataTaskLoop
{
    [ParameterContainer(11, NoLabel = true)]
    public ImportDataFromFilesContext ImportContext { get; set; } = new ImportDataFromFilesContext();

    public override ImportDataFromFilesContext DataObject => ImportContext;

    public override IWorkflowLoopProcessor CreateLoopProcessor(WorkflowRuntimeContext context, string name)
    {
        return new ImportDataFromFilesProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier) 
    {
        base.Verify(name, verifier);
        // Base checks run before the import context's own checks.
        ImportContext.Verify(name, verifier);
    }

    public override DataModelOperationsContextBase Context => ImportContext;

    /// <summary>
    /// There is no required-field check here, so the action can always advance.
    /// </summary>
    public override bool CanMoveNext()
    {
        return true;
    }
}
