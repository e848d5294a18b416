/*
 * Translates a remove-characters command into apply-to-all item data for the remove settings
 * editor, and back again. BuildControl accepts only an AtlRemoveCharacters. It copies each removal
 * flag and the characters to remove into item data, sets the editor's checked columns and assigns
 * ItemData. On each read, CurrentCommandInstance rebuilds a command from ItemData and the editor's
 * checked columns. It returns an AtlNullCommand when ItemData holds no apply-to-all data.
 * isPanelValid hands the decision to the editor's required-field check.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using AtlCommand = Selmerel.Parsers.Atl.AtlCommand;
using AtlCommandInfo = Selmerel.Parsers.Atl.AtlCommandInfo;
using AtlNullCommand = Selmerel.Parsers.Atl.AtlNullCommand;
using AtlRemoveCharacters = Selmerel.Parsers.Atl.AtlRemoveCharacters;
using AtlSelectedColumns = Selmerel.Parsers.Atl.AtlSelectedColumns;
using RecordLayout = Selmerel.Transfer.RecordLayout;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepCleanseCommandControls
{
    [PageProperties(ImageName = "MapPage", Title = "Remove Transformation Properties", Tooltip = "Remove Transformation Properties")]
    public class DataPrepRemoveCommandControl : DataPrepBaseControlWPF
    {
        private RemoveSettingsControlWPF RemoveSettingsControl => (RemoveSettingsControlWPF)editorControl;
        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();
        protected override Type EditorControlType => typeof(RemoveSettingsControlWPF);

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlRemoveCharacters removeCharactersCommand)
                return;

            var removeCharacterItemData = BuildItemData(commandInfo, removeCharactersCommand);
            SetRemoveControl(removeCharactersCommand, removeCharacterItemData);
        }

        private AtlCommand BuildCurrentCommandInstance()
        {
            if (ItemData is not DataflowItemDataApplyToAll removeCharacterItemData)
                return new AtlNullCommand();

            return BuildRemoveCharactersCommand(removeCharacterItemData);
        }

        /// <summary>
        /// The specified-characters text counts only when RemoveSpecifiedCharacters is on. With the
        /// flag off, or with no constant present, the item data gets an empty string, so text
        /// stored on a command whose flag is off is dropped.
        /// </summary>
        private static string CoalesceStringCharactersToRemove(AtlRemoveCharacters removeCharactersCommand)
        {
            if (!removeCharactersCommand.RemoveSpecifiedCharacters)
                return string.Empty;

            var charactersToRemove = removeCharactersCommand.CharactersToRemove;

            if (charactersToRemove == null)
                return string.Empty;

            return charactersToRemove.GetLiteralStringWithoutQuotes();
        }

        private static DataflowItemDataApplyToAll BuildItemData(AtlCommandInfo commandInfo, AtlRemoveCharacters removeCharactersCommand)
        {
            // SearchMode.Normal is set regardless of the command. The remaining flags are copied
            // one for one.
            var removeCharacterItemData = new DataflowItemDataApplyToAll
            {
                Name = removeCharactersCommand.CommandName,
                Layout = new RecordLayout(commandInfo.Meta),
                RemoveAllWhitespaces = removeCharactersCommand.RemoveAllWhitespaces,
                RemoveDigits = removeCharactersCommand.RemoveDigits,
                RemoveDuplicateWhitespaces = removeCharactersCommand.RemoveDuplicateWhitespaces,
                RemoveLetters = removeCharactersCommand.RemoveLetters,
                RemovePunctuationCharacters = removeCharactersCommand.RemovePunctuationCharacters,
                RemoveSpecifiedCharacters = removeCharactersCommand.RemoveSpecifiedCharacters,
                CharactersToRemove = CoalesceStringCharactersToRemove(removeCharactersCommand),
                FindAndReplaceSearchMode = SearchMode.Normal,
                RemoveTabsAndLineBreaks = removeCharactersCommand.RemoveTabsAndLineBreaks,
                RemoveLeadingAndTrailingWhitespaces = removeCharactersCommand.RemoveLeadingAndTrailingWhitespaces
            };

            return removeCharacterItemData;
        }

        private AtlRemoveCharacters BuildRemoveCharactersCommand(DataflowItemDataApplyToAll removeCharactersItemData)
        {
            var checkedColumns = RemoveSettingsControl.ColumnSelectionControl.GetCurrentlyCheckedAtlColumnNodes();
            // The characters are wrapped into a constant even when RemoveSpecifiedCharacters is
            // off. The text is passed as both constructor arguments, with no quotes added.
            string charactersToRemove = removeCharactersItemData.CharactersToRemove;

            var removeCharactersCommand = new AtlRemoveCharacters
            {
                RemoveAllWhitespaces = removeCharactersItemData.RemoveAllWhitespaces,
                RemoveLeadingAndTrailingWhitespaces = removeCharactersItemData.RemoveLeadingAndTrailingWhitespaces,
                RemoveTabsAndLineBreaks = removeCharactersItemData.RemoveTabsAndLineBreaks,
                RemoveDuplicateWhitespaces = removeCharactersItemData.RemoveDuplicateWhitespaces,
                RemoveLetters = removeCharactersItemData.RemoveLetters,
                RemoveDigits = removeCharactersItemData.RemoveDigits,
                RemovePunctuationCharacters = removeCharactersItemData.RemovePunctuationCharacters,
                RemoveSpecifiedCharacters = removeCharactersItemData.RemoveSpecifiedCharacters,
                CharactersToRemove = new AeConstant(charactersToRemove, charactersToRemove, false)
            };

            // Columns stays unassigned when no column is checked.
            if (checkedColumns.Count != 0)
            {
                removeCharactersCommand.Columns = new AtlSelectedColumns(checkedColumns);
            }

            return removeCharactersCommand;
        }

        private void SetRemoveControl(AtlRemoveCharacters removeCharactersCommand, DataflowItemDataApplyToAll removeCharactersItemData)
        {
            // Needs the command's Columns set, since its Nodes feed the column selector before
            // ItemData is replaced.
            RemoveSettingsControl.ColumnSelectionControl.CurrentlyCheckedAtlColumnNodes = removeCharactersCommand.Columns.Nodes;
            ItemData = removeCharactersItemData;
        }

        public override bool isPanelValid()
        {
            // Validity rests entirely on the editor's required-field check. ItemData is not
            // inspected here.
            return RemoveSettingsControl.ValidateAllRequiredFields();
        }
    }
}
