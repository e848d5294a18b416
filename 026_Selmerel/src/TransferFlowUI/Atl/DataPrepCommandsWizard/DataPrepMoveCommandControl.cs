/*
 * Loads a parsed move-column command into a move editor. BuildControl first rebuilds the shared
 * _sourceColumns list from the dataset metadata. It then wraps the command and those columns in a
 * move-properties object whose kind depends on the move target, and passes its base properties to
 * the editor. CurrentCommandInstance reads the command the editor currently holds, and validation
 * and cancel go to the same editor.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepMove;
using System;
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepMoveCommandControl : DataPrepBaseControlWPF
    {
        private MoveCommandControlBaseWPF CurrentMoveControl => (MoveCommandControlBaseWPF)editorControl;

        protected override Type EditorControlType => typeof(MoveCommandControlBaseWPF);

        /// <summary>
        /// Yields null when editorControl is null, because casting null gives null.
        /// </summary>
        public override AtlCommand CurrentCommandInstance => CurrentMoveControl?.CurrentMoveCommand;

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlMoveColumn moveColumn)
            {
                return;
            }

            UpdateMoveControl(commandInfo);
        }

        private void UpdateSourceColumns(AtlCommandInfo commandInfo)
        {
            var columnInfos = commandInfo.Meta.GetAllFields();
            // Cleared first so that a repeated build does not keep columns from an earlier
            // dataset.
            _sourceColumns.Clear();
            foreach (AtlMetaElement fieldInfo in columnInfos)
            {
                // A field with a null name becomes a column with an empty name, so there is still
                // one column per metadata field.
                _sourceColumns.Add(new AtlColumn(fieldInfo.Name ?? string.Empty)
                {
                    DataType = new AtlDataType(fieldInfo.DataType)
                });
            }
        }

        private void UpdateMoveControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlMoveColumn moveColumn)
            {
                return;
            }

            // Order matters here: the properties built next read _sourceColumns, so the list must
            // be refilled first.
            UpdateSourceColumns(commandInfo);
            UpdateMoveProperties(commandInfo);
        }

        private void UpdateMoveProperties(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlMoveColumn atlMoveColumn)
            {
                return;
            }

            // Generic properties are the default. The two checks below replace them when Column is
            // a before/after target or an index-style target (right, left or specified index); if
            // neither matches, the default stays.
            var atlMoveProperties = new AtlMoveProperties(atlMoveColumn, _sourceColumns);

            // Check if it's a move before/after column.
            if (atlMoveColumn.Column is AtlMoveBeforeColumn or AtlMoveAfterColumn)
            {
                atlMoveProperties = new AtlMoveBeforeAfterProperties(atlMoveColumn, _sourceColumns);
            }

            // Check if it's a move columns with specified index.
            if (atlMoveColumn.Column is AtlMoveToRight or AtlMoveToLeft or AtlMoveToSpecifiedIndex)
            {
                atlMoveProperties = new AtlMoveIndexProperties(atlMoveColumn, _sourceColumns);
            }

            var moveProperties = atlMoveProperties.MovePropertiesBase;
            CurrentMoveControl.UpdateBaseControl(moveProperties, atlMoveColumn.Column);
        }

        public override bool isPanelValid() => CurrentMoveControl.ValidateAllRequiredControls();

        public override void OnCancelChanges()
        {
            CurrentMoveControl.OnCancelChanges();
        }

        /// <summary>
        /// Source columns of the current dataset, shared by UpdateSourceColumns and
        /// UpdateMoveProperties and rebuilt on every BuildControl.
        /// </summary>
        private readonly List<AtlColumn> _sourceColumns = [];
    }
}
