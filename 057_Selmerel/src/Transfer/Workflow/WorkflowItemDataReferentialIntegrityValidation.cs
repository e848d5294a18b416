/*
 * Configures data model integrity validation: the validation context is the parameter group and
 * the DataObject, and running the action wraps a DataModelValidationWrapper built from it in a
 * BackgroundTaskProcessor. Every property editor callback is forwarded to that context.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("DataModelValidation")]
public class WorkflowItemDataReferentialIntegrityValidation : WorkflowItemDataWithParameters
{
    [ParameterContainer(9, NoLabel = true)]
    public Selmerel.Transfer.DataModel.DataModelIntegrityValidationContext DataModelIntegrityValidationContext { get; set; } = new();

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        => new BackgroundTaskProcessor(context, this, new DataModel.DataModelValidationWrapper(context, DataModelIntegrityValidationContext));

    /// <summary>
    /// Derives from WorkflowItemDataWithParameters directly, so these overrides do the forwarding
    /// that the data model task base would otherwise supply.
    /// </summary>
    protected override void OnParameterValueChanged(IPropertyEditorHelper sender, ParameterPropertyInfo parameter,
        object newValue, object oldValue)
    {
        DataObject.OnParameterValueChanged(sender, parameter, newValue, oldValue);
    }

    protected override void SetPropertyEnabledState(IParameterEnableStateSetter editor, ParameterPropertyInfo parameter)
    {
        DataObject.SetPropertyEnabled(editor);
    }

    protected override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
    {
        DataObject.SetItemSource(editor, parameter);
    }

    protected override void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
    {
        DataObject.SetPropertyVisible(editor);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // Base checks run before the context's own.
        base.Verify(name, verifier);
        DataModelIntegrityValidationContext.Verify(name, verifier);
    }

    /// <summary>
    /// Narrows DataObject to the validation context type, so the callbacks above reach its members.
    /// </summary>
    public override Selmerel.Transfer.DataModel.DataModelIntegrityValidationContext DataObject => DataModelIntegrityValidationContext;
}
