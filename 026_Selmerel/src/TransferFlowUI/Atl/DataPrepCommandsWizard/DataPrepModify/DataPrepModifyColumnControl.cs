/*
 * Hosts the modify-column editor in the dataprep wizard. BuildControl loads an AtlModifyColumn
 * into the editor and stores matching item data. CurrentCommandInstance turns the editor's current
 * state back into a new AtlModifyColumn.
 */
using Selmerel.Parsers.Atl;
using ModifyEditorControlWPF = Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ModifyPropertiesControlWPF;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepModify;

public class DataPrepModifyColumnControl : DataPrepBaseControlWPF
{
    protected override Type EditorControlType => typeof(ModifyEditorControlWPF);

    private ModifyEditorControlWPF ModifyEditorControl => (ModifyEditorControlWPF)editorControl;

    /// <summary>
    /// Rebuilt from the editor's current values on every read, so each access returns a new command
    /// object.
    /// </summary>
    public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

    private AtlCommand BuildCurrentCommandInstance()
    {
        // When ItemData holds no DataflowItemDataExpressionMap, an AtlNullCommand is returned and
        // the editor is not read.
        if (ItemData is not DataflowItemDataExpressionMap)
            return new AtlNullCommand();
        return BuildAtlModifyColumn();
    }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
	    // Any other command type leaves both the editor and ItemData unchanged.
	    if (commandInfo.Command is not AtlModifyColumn modifyColumnCommand)
		    return;

        var column = modifyColumnCommand.Column;
        var itemData = BuildItemData(commandInfo, modifyColumnCommand);

        ModifyEditorControl.SetColumnProperties(column);

        // ItemData is set after the editor is filled; its type is what later lets
        // CurrentCommandInstance read the editor.
        ItemData = itemData;
    }

    private static DataflowItemDataExpressionMap BuildItemData(AtlCommandInfo commandInfo, AtlModifyColumn command)
    {
        var itemData = new DataflowItemDataExpressionMap
        {
            Layout = new RecordLayout(commandInfo.Meta),
            Name = command.CommandName
        };
        return itemData;
    }

    private AtlModifyColumn BuildAtlModifyColumn()
    {
        return new AtlModifyColumn(ModifyEditorControl.GetAppropriateAtlColumnObject());
    }

    public override bool isPanelValid()
    {
        return ModifyEditorControl.ValidateAllRequiredFields();
    }

    public override void OnCancelChanges()
    {
        // Expression editing is ended before the data type is reset to its last selected value.
        ModifyEditorControl.EndEditExpressionBox();
        ModifyEditorControl.ResetDataTypeToLastSelectedDataType();
    }
}
