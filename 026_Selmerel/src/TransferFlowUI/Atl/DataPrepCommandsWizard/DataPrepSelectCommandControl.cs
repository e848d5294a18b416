/*
 * Edits a select-columns command. BuildControl fills the editor grid with the dataset's element
 * names and the command's distinct column names. BuildCurrentCommandInstance ends grid editing and
 * then turns the editor's SelectedColumns into an AtlSelectColumns command. Cancelling only clears
 * validation errors.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.SelectColumnWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses;
using System;
using System.Linq;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepSelectCommandControl : DataPrepBaseControlWPF
    {
        private const int RightMargin = 20;

        protected override Type EditorControlType => typeof(DataPrepSelectControlWPF);

        private DataPrepSelectControlWPF SelectControl => (DataPrepSelectControlWPF)editorControl;

        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

        public DataPrepSelectCommandControl()
        {
        }

        AtlCommand BuildCurrentCommandInstance()
        {
            var selectColumProperties = SelectControl.SelectColumnProperties;

            // Returns AtlNullCommand whenever the editor holds no column properties.
            if (selectColumProperties == null)
            {
                return new AtlNullCommand();
            }

            // Grid editing is ended before SelectedColumns is read, so the command is built from
            // the grid's state once that edit is finished.
            SelectControl.EndGridEditing();

            var atlSelmerel = selectColumProperties.SelectedColumns.Select(columnName => new AtlColumn(columnName)).ToList();

            // An empty selection becomes a single column named "ColumnName", so AtlSelectColumns
            // never receives an empty list.
            if(atlSelmerel.Count == 0)
            {
                atlSelmerel.Add(new AtlColumn("ColumnName"));
            }

            AtlSelectColumns selectColumnCommand = new(atlSelmerel);

            return selectColumnCommand;
        }

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // Accepts any AtlSelectColumnsBase, so the except form is also loaded here.
            if (commandInfo.Command is not AtlSelectColumnsBase selectColumns)
            {
                return;
            }

            var sourceColumns = commandInfo.Meta.Elements
                .OfType<Selmerel.Core.IMetaElement>()
                .Select(element => element.Name);

            // Repeated tokens are dropped: nodes A, B, A yield A, B. The same sequence fills both
            // the second and the third GridColumnPropertiesWPF argument.
            var selectedColumns = selectColumns.Columns.Nodes
                .Select(node => node.Name.Token)
                .ToList()
                .Distinct();

            SelectControl.SelectColumnProperties = new GridColumnPropertiesWPF(sourceColumns, selectedColumns, selectedColumns);
        }

        public override bool isPanelValid() => SelectControl.IsPanelValid();

        public override void OnCancelChanges()
        {
            SelectControl.ClearValidationErrors();
        }
    }
}
