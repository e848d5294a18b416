/*
 * Connects a distinct-column editor to the command wizard. BuildControl loads an existing distinct
 * command's columns into the editor's column properties. CurrentCommandInstance reads the editor's
 * selection back into a new distinct command, or into a null command when the editor holds no
 * column properties.
 */
using System;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses;
using System.Linq;

namespace Selmerel.TransferFlowUI
{
    public class DataPrepDistinctCommandControl : DataPrepBaseControlWPF
    {
        protected override Type EditorControlType => typeof(DataPrepDistinctControlWPF);
        private DataPrepDistinctControlWPF DistinctControl => (DataPrepDistinctControlWPF)editorControl;

        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

        private AtlCommand BuildCurrentCommandInstance()
        {
            var distinctColumns = DistinctControl.DistinctColumnProperties;

            // When the editor has no column properties, an AtlNullCommand is returned instead of a
            // distinct command; otherwise each selected column name becomes an AtlColumn.
            return distinctColumns == null ? new AtlNullCommand()
                        : new AtlDistinct(distinctColumns.SelectedColumns.Select(columnName => new AtlColumn(columnName)));
        }

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // A command that is not AtlDistinct leaves the editor unchanged.
            if (commandInfo.Command is not AtlDistinct distinctCommand) return;

            var gridMeta = commandInfo.Meta.Elements.OfType<Selmerel.Core.IMetaElement>().Select(element => element.Name);
            var distinctCommandColumns = distinctCommand.Columns.Nodes.Select(node => node.Name.Token);
            // Keeps only the command columns that also appear in the grid metadata. For example,
            // command columns A,B with metadata A,C give A. Both lists are passed on, so the
            // editor still gets the columns missing from the metadata.
            var distinctFinalColumns = distinctCommandColumns.Where(column => gridMeta.Contains(column));

            DistinctControl.DistinctColumnProperties = new GridColumnPropertiesWPF(gridMeta, distinctFinalColumns, distinctCommandColumns);
        }

        public override bool isPanelValid() => DistinctControl.IsPanelValid();

        public override void OnCancelChanges()
        {
            // Only the validation errors are cleared here; this method leaves the column
            // properties as they are.
            DistinctControl.ClearValidationErrors();
        }
    }
}
