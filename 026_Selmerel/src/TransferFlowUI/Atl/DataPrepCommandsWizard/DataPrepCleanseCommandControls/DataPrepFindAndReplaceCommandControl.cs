/*
 * Converts a find-and-replace command into editor state and back. BuildControl takes an
 * AtlFindReplace and unwraps its find and replace constants into plain strings on apply-to-all
 * item data. It then sets the editor's checked columns from the command and assigns ItemData.
 * CurrentCommandInstance reverses this on every read: it wraps the find text as an @"..." literal
 * and reads the checked columns from the editor, and BuildItemData strips that wrapping when it
 * finds it.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using AtlCommand = Selmerel.Parsers.Atl.AtlCommand;
using AtlCommandInfo = Selmerel.Parsers.Atl.AtlCommandInfo;
using AtlFindReplace = Selmerel.Parsers.Atl.AtlFindReplace;
using AtlSelectedColumns = Selmerel.Parsers.Atl.AtlSelectedColumns;
using RecordLayout = Selmerel.Transfer.RecordLayout;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepCleanseCommandControls
{
    [PageProperties(ImageName = "MapPage", Title = "Find And Replace Transformation Properties", Tooltip = "Find And Replace Transformation Properties")]
    public class DataPrepFindAndReplaceCommandControl : DataPrepBaseControlWPF
    {
        private FindAndReplaceSettingsControlWPF FindAndReplaceSettingsControl => (FindAndReplaceSettingsControlWPF)editorControl;
        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();
        protected override Type EditorControlType => typeof(FindAndReplaceSettingsControlWPF);

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlFindReplace findReplaceCommand)
                return;

            var findReplaceItemData = BuildItemData(commandInfo, findReplaceCommand);
            SetFindAndReplaceControl(findReplaceCommand, findReplaceItemData);
        }

        private AtlCommand BuildCurrentCommandInstance()
        {
            // Returns null when ItemData holds no apply-to-all data.
            if (ItemData is not DataflowItemDataApplyToAll findAndReplaceItemData)
                return null;

            return BuildFindReplaceCommand(findAndReplaceItemData);
        }

        private AtlFindReplace BuildFindReplaceCommand(DataflowItemDataApplyToAll findAndReplaceItemData)
        {
            var checkedColumns = FindAndReplaceSettingsControl.ColumnSelectionControl.GetCurrentlyCheckedAtlColumnNodes();

            // The find text is wrapped as @"text". For example, abc becomes @"abc", which is six
            // characters. The replace text is passed as is.
            var findString = "@" + "\"" + findAndReplaceItemData.FindString + "\"";
            var replaceString = findAndReplaceItemData.ReplaceString;
            
            var findReplaceCommand = new AtlFindReplace
            {
                MatchCase = findAndReplaceItemData.IsFindCaseSensitive,
                FindString = new AeConstant(findString, findString, false),
                ReplaceString = new AeConstant(replaceString, replaceString, false)
            };

            // When no column is checked, Columns is left unassigned on the new command.
            if (checkedColumns.Count != 0)
            {
                findReplaceCommand.Columns = new AtlSelectedColumns(checkedColumns);
            }

            return findReplaceCommand;
        }

        private static DataflowItemDataApplyToAll BuildItemData(AtlCommandInfo commandInfo, AtlFindReplace findReplaceCommand)
        {
            // A missing constant gives an empty string, which fails the length check below and is
            // kept as is.
            var findStringWithoutQuotes = CoalescedSpecifiedStringCharactersToRemove(findReplaceCommand.FindString);

            // FindString drops a leading @" or @' and the final quote when the text is at least
            // three characters long. For @"abc" (length 6), Substring(2, 3) gives abc. The length
            // test keeps Substring's length from going negative.
            var findAndReplaceItemData = new DataflowItemDataApplyToAll
            {
                Name = findReplaceCommand.CommandName,
                Layout = new RecordLayout(commandInfo.Meta),
                IsFindCaseSensitive = findReplaceCommand.MatchCase,
                FindString = findStringWithoutQuotes.Length >= 3 && (findStringWithoutQuotes.StartsWith("@\"") && findStringWithoutQuotes.EndsWith("\"") || findStringWithoutQuotes.StartsWith("@'") && findStringWithoutQuotes.EndsWith("'")) ? findStringWithoutQuotes.Substring(2, findStringWithoutQuotes.Length - 3) : findStringWithoutQuotes,
                ReplaceString = CoalescedSpecifiedStringCharactersToRemove(findReplaceCommand.ReplaceString)
            };

            return findAndReplaceItemData;
        }

        private static string CoalescedSpecifiedStringCharactersToRemove(AeConstant aeConstant)
        {
            // A null constant maps to an empty string, so this method never returns null.
            if (aeConstant == null)
                return string.Empty;

            return aeConstant.GetLiteralStringWithoutQuotes();
        }

        private void SetFindAndReplaceControl(AtlFindReplace findAndReplaceCommand, DataflowItemDataApplyToAll findAndReplaceItemData)
        {
            // This reads Nodes from the command's Columns, so Columns must be set. Columns reach
            // the selector before ItemData is replaced.
            FindAndReplaceSettingsControl.ColumnSelectionControl.CurrentlyCheckedAtlColumnNodes = findAndReplaceCommand.Columns.Nodes;
            ItemData = findAndReplaceItemData;
        }

        public override bool isPanelValid()
        {
            return FindAndReplaceSettingsControl.ValidateAllRequiredFields();
        }
    }
}
