/*
 * Links a replace-nulls command to the replace-nulls settings editor. BuildControl takes an
 * AtlReplaceNulls and copies its two replacement flags, with its name and record layout, into
 * apply-to-all item data. It then puts the command's columns into the editor's selector and
 * assigns ItemData. Reading CurrentCommandInstance builds a fresh command from ItemData's two
 * flags and the editor's checked columns. It returns an AtlNullCommand when ItemData holds no
 * apply-to-all data. The panel counts as valid when the editor's ValidateCheckBoxes passes.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using AtlCommand = Selmerel.Parsers.Atl.AtlCommand;
using AtlCommandInfo = Selmerel.Parsers.Atl.AtlCommandInfo;
using AtlNullCommand = Selmerel.Parsers.Atl.AtlNullCommand;
using AtlReplaceNulls = Selmerel.Parsers.Atl.AtlReplaceNulls;
using AtlSelectedColumns = Selmerel.Parsers.Atl.AtlSelectedColumns;
using RecordLayout = Selmerel.Transfer.RecordLayout;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepCleanseCommandControls
{
    [PageProperties(ImageName = "MapPage", Title = "Replace Nulls Transformation Properties", Tooltip = "Replace Nulls Transformation Properties")]
    public class DataPrepReplaceNullsCommandControl : DataPrepBaseControlWPF
    {
        private ReplaceNullsSettingsControlWPF ReplaceNullsSettingsControl => (ReplaceNullsSettingsControlWPF)editorControl;
        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();
        protected override Type EditorControlType => typeof(ReplaceNullsSettingsControlWPF);

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlReplaceNulls replaceNullsCommand)
                return;

            var replaceNullsItemData = BuildItemData(commandInfo, replaceNullsCommand);
            SetRemoveControl(replaceNullsCommand, replaceNullsItemData);
        }

        private AtlCommand BuildCurrentCommandInstance()
        {
            // An AtlNullCommand is returned here, so this property does not yield null.
            if (ItemData is not DataflowItemDataApplyToAll replaceNullsItemData)
                return new AtlNullCommand();

            return BuildReplaceNullsCommand(replaceNullsItemData);
        }

        private static DataflowItemDataApplyToAll BuildItemData(AtlCommandInfo commandInfo, AtlReplaceNulls replaceNullsCommand)
        {
            // Only the numeric-to-zero and string-to-blank flags carry over to the rebuilt
            // command. The name and layout serve the editor and are not written back.
            var itemData = new DataflowItemDataApplyToAll
            {
                Name = replaceNullsCommand.CommandName,
                Layout = new RecordLayout(commandInfo.Meta),
                ReplaceNullNumericsWithZeros = replaceNullsCommand.ReplaceNullNumericsWithZeros,
                ReplaceNullStringsWithBlanks = replaceNullsCommand.ReplaceNullStringsWithBlanks
            };

            return itemData;
        }

        private AtlReplaceNulls BuildReplaceNullsCommand(DataflowItemDataApplyToAll replaceNullsItemData)
        {
            var checkedColumns = ReplaceNullsSettingsControl.ColumnSelectionControl.GetCurrentlyCheckedAtlColumnNodes();

            var removeCharactersCommand = new AtlReplaceNulls
            {
                ReplaceNullNumericsWithZeros = replaceNullsItemData.ReplaceNullNumericsWithZeros,
                ReplaceNullStringsWithBlanks = replaceNullsItemData.ReplaceNullStringsWithBlanks,
            };

            // Columns is set only when at least one column is checked; otherwise it is left
            // unassigned.
            if (checkedColumns.Count != 0)
            {
                removeCharactersCommand.Columns = new AtlSelectedColumns(checkedColumns);
            }

            return removeCharactersCommand;
        }

        private void SetRemoveControl(AtlReplaceNulls replaceNullsCommand, DataflowItemDataApplyToAll replaceNullsItemData)
        {
            // This reads Nodes from the command's Columns, so Columns must be set. The selector is
            // filled before ItemData is replaced.
            ReplaceNullsSettingsControl.ColumnSelectionControl.CurrentlyCheckedAtlColumnNodes = replaceNullsCommand.Columns.Nodes;
            ItemData = replaceNullsItemData;
        }

        public override bool isPanelValid()
        {
            return ReplaceNullsSettingsControl.ValidateCheckBoxes();
        }
    }
}
