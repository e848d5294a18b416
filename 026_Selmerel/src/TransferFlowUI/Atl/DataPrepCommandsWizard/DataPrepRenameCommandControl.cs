/*
 * Edits a rename-column command. BuildControl pushes the old and new column names into the rename
 * editor and stores an expression-map item, built from the dataset metadata, as ItemData.
 * CurrentCommandInstance reads the editor's two names back into a new AtlRenameColumn. Whenever
 * the action changes, the editor's Action is set to ItemData.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using System;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepRenameCommandControl : DataPrepBaseControlWPF
    {
        protected override Type EditorControlType => typeof(RenamePropertiesControlWPF);

        private RenamePropertiesControlWPF RenameEditorControl => (RenamePropertiesControlWPF)editorControl;

        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

        AtlCommand BuildCurrentCommandInstance()
        {
            // Until ItemData holds an expression map, as BuildControl assigns, this returns an
            // AtlNullCommand.
            if (ItemData is not DataflowItemDataExpressionMap)
            {
                return new AtlNullCommand();
            }

            // The null-conditional reads pass null names through if the editor control is absent.
            AtlRenameColumn renameColumnCommand = new(new AtlColumn(RenameEditorControl?.SelectedColumn))
            {
                newColumnName = new AeIdentifier(RenameEditorControl?.NewName),
            };

            return renameColumnCommand;
        }

        protected override void OnActionChanged()
        {
            base.OnActionChanged();
            RenameEditorControl.Action = ItemData;
        }

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlRenameColumn atlRenameColumn)
            {
                return;
            }
            var action = new DataflowItemDataExpressionMap
            {
                Layout = new RecordLayout(commandInfo.Meta),
                Name = atlRenameColumn.CommandName,
            };

            RenameEditorControl.SelectedColumn = atlRenameColumn.Column.Name.Token;
            // If the parsed command has no new name, NewName is left null.
            RenameEditorControl.NewName = atlRenameColumn.newColumnName?.Token;
            // Assigned only after both editor names are set.
            ItemData = action;
        }

        public override bool isPanelValid() => RenameEditorControl.ValidateAllFields();
    }
}
