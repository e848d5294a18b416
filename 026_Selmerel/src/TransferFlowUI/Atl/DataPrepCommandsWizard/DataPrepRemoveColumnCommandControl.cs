/*
 * Edits a remove-columns command. BuildControl fills the editor grid with every metadata element
 * name and the command's listed columns. BuildCurrentCommandInstance turns the editor's
 * removeColumns back into an AtlSelectColumnsExcept command. Cancelling only clears validation
 * errors.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses;
using System;
using System.Linq;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepRemoveColumnCommandControl : DataPrepBaseControlWPF
    {
        private const int RightMargin = 20;

        AtlCommand BuildCurrentCommandInstance()
        {
            // When there is no removeColumns collection at all, an AtlNullCommand is returned in
            // place of a column command.
            if (RemoveColumnControl.removeColumns == null)
            {
                return new AtlNullCommand();
            }
            var listColumn = RemoveColumnControl.removeColumns
                .Select(model => new AtlColumn(model.Name))
                .ToList();

            // An empty selection yields one column literally named "ColumnName", so
            // AtlSelectColumnsExcept is never given an empty list.
            if(listColumn.Count == 0)
            {
                listColumn.Add(new AtlColumn("ColumnName"));
            }

            AtlSelectColumnsExcept removeColumnCommand = new(listColumn);
            return removeColumnCommand;
        }

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // This matches any AtlSelectColumnsBase, not only the except form, so a plain select
            // command can also fill this editor.
            if (commandInfo.Command is not AtlSelectColumnsBase selectColumnsExcept)
            {
                return;
            }

            // A deferred query over Meta.Elements, so it is enumerated only when the grid
            // properties consume it.
            var allElements = commandInfo.Meta.Elements
                .OfType<Selmerel.Core.IMetaElement>()
                .Select(element => element.Name);

            // Duplicate column tokens collapse: nodes A, B, A give A, B.
            var selectColumnElements = selectColumnsExcept.Columns.Nodes
                .Select(node => node.Name.Token)
                .Distinct();

            // The de-duplicated names are passed as both the second and the third argument.
            RemoveColumnControl.SelectColumnProperties = new GridColumnPropertiesWPF(allElements, selectColumnElements, selectColumnElements);
        }

        protected override Type EditorControlType => typeof(DataPrepRemoveColumnControlWPF);

        private DataPrepRemoveColumnControlWPF RemoveColumnControl =>
            (DataPrepRemoveColumnControlWPF)editorControl;

        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

        public override bool isPanelValid() => RemoveColumnControl.IsPanelValid();

        public override void OnCancelChanges()
        {
            RemoveColumnControl.ClearValidationErrors();
        }
    }
}
