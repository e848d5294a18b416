/*
 * Configures a background data model operation whose settings live in one
 * DataModelOperationsContext, which is the parameter group, the data object and the source of the
 * shared database connection name. Running it wraps a DataModelOperationsProcessor in a
 * BackgroundTaskProcessor. Property editor callbacks are handed to the context, and CanMoveNext
 * checks the fields that the selected DataModelAction requires before the flow may advance.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.DataModel;
using System.Runtime.CompilerServices;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("DataModelOperations")]
public class WorkflowItemDataDataModelOperations : WorkflowItemDataWithParameters, IAppliesSharedConnectionInfo, IHasDbInfo, IContainsReferenceToAction
{
    [ParameterContainer(12, NoLabel = true)]
    public DataModelOperationsContext DataModelOperationsContext { get; set; } = new DataModelOperationsContext();

    public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();
    
    public string SharedConnectionName { get; set; }
    /// <summary>
    /// Always reports a database connection, whatever action is selected.
    /// </summary>
    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;
    
    public bool SharingConnection { get; set; } = true;

    public override DataModelOperationsContext DataObject => DataModelOperationsContext;

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        => new BackgroundTaskProcessor(context, this, new DataModelOperationsProcessor(context, this));

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        DataModelOperationsContext.Verify(name, verifier);
    }

    public override PropertyEditorContext CreatePropertyEditorContext(DesignerContext designerContext)
    {
        var context = base.CreatePropertyEditorContext(designerContext);
        // Adds a DataType filter strategy built from an empty array and the String and Integer
        // values, so the editor's DataType choices pass through that filter.
        context.Strategies.Add(new FilteredEnumTypeStrategy<DataType>(Array.Empty<DataType>(), new[] { DataType.String, DataType.Integer }));

        return context;
    }

    protected override void OnParameterValueChanged(IPropertyEditorHelper sender, ParameterPropertyInfo parameter,
        object newValue, object oldValue)
    {
        DataObject.OnParameterValueChanged(sender, parameter, newValue, oldValue);
    }
    protected override void SetPropertyEnabledState(IParameterEnableStateSetter editor, ParameterPropertyInfo parameter)
    {
        DataObject.SetPropertyEnabled(editor);
    }

    protected override void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
    {
        DataObject.SetPropertyVisible(editor);
    }

    protected override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
    {
        // Copies the context's connection name into SharedConnectionName before the context fills
        // the item source, so the shared connection follows the latest editor value.
        SharedConnectionName = DataModelOperationsContext.DatabaseConnectionName;
        DataObject.SetItemSource(editor, parameter);
    }

    public override bool CanMoveNext()
    {
        var dataModelOperationsContext = DataModelOperationsContext;

        // Each named action has its own required fields, and any other action passes. Example:
        // ReverseEngineer with a connection name but no output model path raises the
        // required-field event and returns false.
        var result = dataModelOperationsContext.Action switch
        {
            DataModelAction.ReverseEngineer => VerifyReverseEngineerAction(dataModelOperationsContext),
            DataModelAction.UnionOfDataModels => VerifyUnionAction(dataModelOperationsContext),
            DataModelAction.DataModelConsolidation => VerifyConsolidationAction(dataModelOperationsContext),
            _ => true
        };

        return result;
    }

    private bool VerifyConsolidationAction(DataModelOperationsContext context)
    {
        return true;
    }

    private bool VerifyUnionAction(DataModelOperationsContext context)
    {
        // Union needs both the output model path and the input model path; a null FilePath counts
        // as empty through the null-conditional.
        if (string.IsNullOrEmpty(context.OutputDataModelFilePath?.Path) || string.IsNullOrEmpty(context.DataModelFilePath?.Path))
        {
            PropertyEditor.RaiseValidationEvent("Property Grid: ", Messages.PropertyGridRequiredField.Text);
            return false;
        }

        return true;
    }

    private bool VerifyReverseEngineerAction(DataModelOperationsContext context)
    {
        // Reverse engineering needs the connection name and the output model path; the input model
        // path is not checked.
        if ((string.IsNullOrEmpty(context.DatabaseConnectionName))
            || string.IsNullOrEmpty(context.OutputDataModelFilePath?.Path))
        {
            PropertyEditor.RaiseValidationEvent("Property Grid: ", Messages.PropertyGridRequiredField.Text);
            return false;
        }

        return true;
    }

    private bool VerifySyncEntitiesAction(DataModelOperationsContext context)
    {
        if (string.IsNullOrEmpty(context.OutputDataModelFilePath?.Path) 
            || string.IsNullOrEmpty(context.DataModelFilePath?.Path))
        {
            PropertyEditor.RaiseValidationEvent("Property Grid: ", Messages.PropertyGridRequiredField.Text);
            return false;
        }

        return true;
    }
}
