/*
 * Configures forward engineering from ForwardEngineerContext: running it wraps a
 * ForwardEngineerBackgroundTaskProcessor given that context in a BackgroundTaskProcessor,
 * verification runs the base checks and then the context's own, and each property editor callback
 * is forwarded to the context.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.DataModel.Schema;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("ForwardEngineer")]
public class WorkflowItemDataForwardEngineer : WorkflowItemDataWithParameters
{
    [ParameterContainer(11, NoLabel = true)]
    public ForwardEngineerContext ForwardEngineerContext { get; set; } = new ForwardEngineerContext();
    
    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) 
        =>  new BackgroundTaskProcessor(context, this, new ForwardEngineerBackgroundTaskProcessor(context, ForwardEngineerContext));

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        ForwardEngineerContext.Verify(name, verifier);
    }

    /// <summary>
    /// Derives from WorkflowItemDataWithParameters directly rather than the data model task base,
    /// so it forwards the editor callbacks itself.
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

    /// <summary>
    /// Narrows DataObject's type to ForwardEngineerContext, the instance that the callbacks above
    /// use.
    /// </summary>
    public override ForwardEngineerContext DataObject => ForwardEngineerContext;
}
