/*
 * Maps a change-case command to and from the change-case settings editor on this wizard page.
 * BuildControl accepts only an AtlChangeCase. It turns the command's name, metadata and alpha case
 * into apply-to-all item data, then pushes the command's columns and that item data into the
 * editor. CurrentCommandInstance goes the other way: on every read it builds a fresh command from
 * the editor's Action and its currently checked columns, so nothing is cached between reads. The
 * editor is reached by casting the base class's editorControl to the type that EditorControlType
 * names.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using System.Collections.Generic;
using AtlCommand = Selmerel.Parsers.Atl.AtlCommand;
using AtlCommandInfo = Selmerel.Parsers.Atl.AtlCommandInfo;
using AtlChangeCase = Selmerel.Parsers.Atl.AtlChangeCase;
using AtlColumn = Selmerel.Parsers.Atl.AtlColumn;
using AtlNullCommand = Selmerel.Parsers.Atl.AtlNullCommand;
using AtlSelectedColumns = Selmerel.Parsers.Atl.AtlSelectedColumns;
using BaseLayout = Selmerel.Transfer.BaseLayout;
using FlowItemDataBase = Selmerel.Transfer.FlowItemDataBase;
using IFlowItemData = Selmerel.Transfer.IFlowItemData;
using RecordLayout = Selmerel.Transfer.RecordLayout;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepCleanseCommandControls
{
    [PageProperties(ImageName = "MapPage", Title = "Change Case Transformation Properties", Tooltip = "Change Case Transformation Properties")]
    public class DataPrepChangeCaseCommandControl : DataPrepBaseControlWPF
    {
        /// <summary>
        /// The cast throws InvalidCastException if editorControl holds any type other than
        /// ChangeCaseSettingsControlWPF.
        /// </summary>
        private ChangeCaseSettingsControlWPF ChangeCaseSettingsControl => (ChangeCaseSettingsControlWPF)editorControl;
        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();
        protected override Type EditorControlType => typeof(ChangeCaseSettingsControlWPF);

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // Any other command kind leaves the editor untouched.
            if (commandInfo.Command is not AtlChangeCase changeCaseCommand)
                return;

            var changeCaseItemData = BuildItemDataFromChangeCaseCommand(commandInfo, changeCaseCommand);
            SetChangeCaseControlWithBuiltItemData(changeCaseCommand, changeCaseItemData);
        }

        private AtlCommand BuildCurrentCommandInstance()
        {
            // Item data is read from the editor's Action here, not from ItemData. When Action is
            // not apply-to-all data, an AtlNullCommand is returned, so this property does not
            // yield null.
            if (ChangeCaseSettingsControl.Action is not DataflowItemDataApplyToAll changeCaseItemData)
                return new AtlNullCommand();

            return BuildAtlChangeCaseCommand(changeCaseItemData);
        }

        private static AtlSelectedColumns BuildAtlSelectedColumnsFromAtlColumnList(List<AtlColumn> currentlyCheckedAtlColumnNodes)
        {
            return new AtlSelectedColumns(currentlyCheckedAtlColumnNodes);
        }

        private AtlChangeCase BuildAtlChangeCaseCommand(DataflowItemDataApplyToAll changeCaseItemData)
        {
            // Columns are taken from the editor at read time and are wrapped even when none are
            // checked. Variables and a destination dataset are never set, and IsEmbedded follows
            // the layout held in the editor's item data.
            var resultCommand = new AtlChangeCase
            {
                UsesVariables = false,
                IsEmbedded = changeCaseItemData.Layout.IsEmbeddedMember(),
                Columns = BuildAtlSelectedColumnsFromAtlColumnList(ChangeCaseSettingsControl.GetAllCurrentlyCheckedColumns()),
                DestinationDataset = null,
                AlphaCase = changeCaseItemData.ModifyAlphaCase
            };

            return resultCommand;
        }

        private static DataflowItemDataApplyToAll BuildItemDataFromChangeCaseCommand(AtlCommandInfo commandInfo, AtlChangeCase changeCaseCommand)
        {
            var atlChangeCaseItemData = new DataflowItemDataApplyToAll
            {
                Name = changeCaseCommand.CommandName,
                Layout = new RecordLayout(commandInfo.Meta),
                ModifyAlphaCase = changeCaseCommand.AlphaCase
            };

            return atlChangeCaseItemData;
        }

        private void SetChangeCaseControlWithBuiltItemData(AtlChangeCase changeCaseCommand, DataflowItemDataApplyToAll changeCaseItemData)
        {
            // This reads Nodes from the command's Columns, so Columns must be set. Columns go into
            // the selector before Action is replaced.
            ChangeCaseSettingsControl.ColumnSelectionControl.CurrentlyCheckedAtlColumnNodes = changeCaseCommand.Columns.Nodes;
            ChangeCaseSettingsControl.Action = changeCaseItemData;
        }
    }
}
