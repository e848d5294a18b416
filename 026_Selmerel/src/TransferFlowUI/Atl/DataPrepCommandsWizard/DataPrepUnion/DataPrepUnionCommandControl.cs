using System;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepUnion;

/// <summary>
/// This control is responsible for editing a union command and its options. Should not be loaded directly
/// but rather used as a part of the Read Command Control.
/// </summary>
public class DataPrepUnionCommandControl : DataPrepBaseControlWPF
{
    public override bool SupportsDestinationDataset => true;

    protected override Type EditorControlType => typeof(DataPrepUnionControlWPF);

    /// <summary>
    /// editorControl is created from EditorControlType, so the cast always matches.
    /// </summary>
    private DataPrepUnionControlWPF UnionControl => (DataPrepUnionControlWPF)editorControl!;
    public override AtlCommand CurrentCommandInstance => UnionControl.CurrentUnionCommandInstance;

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        // Commands that are not unions leave the editor unchanged.
        if (commandInfo.Command is not AtlUnion unionCommand)
        {
            return;
        }

        // The full command info is passed on; the union editor later reads its dataset, named
        // datasets and variables.
        UnionControl.UnionProperties = new UnionProperties(unionCommand.ReturnType, commandInfo);
    }

    protected override void OnDesignerContextChanged()
    {
        base.OnDesignerContextChanged();

        UnionControl.SetCloudContext(DesignerContext);
    }

    public override bool isPanelValid()
    {
        return UnionControl.IsPanelValid();
    }
}

/// <summary>
/// The return type plus the command info whose Command is the union being edited.
/// </summary>
public class UnionProperties
{
    public UnionReturnType ReturnType { get; set; }
    public AtlCommandInfo? RightSource { get; set; }

    public UnionProperties(UnionReturnType returnType, AtlCommandInfo rightSource)
    {
        ReturnType = returnType;
        RightSource = rightSource;
    }
}
