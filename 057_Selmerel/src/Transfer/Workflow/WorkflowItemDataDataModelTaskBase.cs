/*
 * Base for data model actions whose settings sit in a single context object. Subclasses supply
 * Context, it becomes the DataObject, and every property editor callback (value change, enabled
 * state, item source, visibility) is forwarded to that object.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

public abstract class WorkflowItemDataDataModelTaskBase : WorkflowItemDataWithParameters
{
    /// <summary>
    /// Read on every callback, so the context returned here receives all editor calls.
    /// </summary>
    public abstract DataModelOperationsContextBase Context { get; }

    public override DataModelOperationsContextBase DataObject => Context;

    protected override void OnParameterValueChanged(IPropertyEditorHelper sender, ParameterPropertyInfo parameter,
        object newValue, object oldValue)
    {
        DataObject.OnParameterValueChanged(sender, parameter, newValue, oldValue);
    }

    protected override void SetPropertyEnabledState(IParameterEnableStateSetter editor, ParameterPropertyInfo parameter)
    {
        DataObject.SetPropertyEnabled(editor);
    }

    protected override void SetItemSource(
        IParameterItemsSourceStateSetter sender, ParameterPropertyInfo parameter)
    {
        DataObject.SetItemSource(sender, parameter);
    }

    protected override void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
    {
        DataObject.SetPropertyVisible(editor);
    }
}
