/*
 * Binds an apply-expression-to-all command to the compute-all settings editor. Given an
 * AtlApplyExpToAll, BuildControl turns the command's name, record layout and expression text into
 * apply-to-all item data and assigns it to ItemData. CurrentCommandInstance rebuilds a new command
 * from ItemData on each read. Validation and cancel both call the editor's EndEdit first.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using AtlApplyExpToAll = Selmerel.Parsers.Atl.AtlApplyExpToAll;
using AtlCommand = Selmerel.Parsers.Atl.AtlCommand;
using AtlCommandInfo = Selmerel.Parsers.Atl.AtlCommandInfo;
using AtlExpression = Selmerel.Parsers.Atl.AtlExpression;
using AtlNullCommand = Selmerel.Parsers.Atl.AtlNullCommand;
using RecordLayout = Selmerel.Transfer.RecordLayout;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepCleanseCommandControls
{
    [PageProperties(ImageName = "MapPage", Title = "Compute All Transformation Properties", Tooltip = "Compute All Transformation Properties")]
    public class DataPrepComputeAllCommandControl : DataPrepBaseControlWPF
    {
        private ComputeAllSettingsControlWPF ComputeAllSettingsControl => (ComputeAllSettingsControlWPF)editorControl;
        public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();
        protected override Type EditorControlType => typeof(ComputeAllSettingsControlWPF);

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            if (commandInfo.Command is not AtlApplyExpToAll)
                return;

            var applyExpToAllItemData = BuildItemData(commandInfo);
            ItemData = applyExpToAllItemData;
        }

        private AtlCommand BuildCurrentCommandInstance()
        {
            // Returns null, not an AtlNullCommand, when ItemData holds no apply-to-all data.
            if (ItemData is not DataflowItemDataApplyToAll applyExpToAllItemData)
                return null;

            return BuildApplyExpToAllCommand(applyExpToAllItemData);
        }

        private static DataflowItemDataApplyToAll BuildItemData(AtlCommandInfo commandInfo)
        {
            var recordLayout = new RecordLayout(commandInfo.Meta);
            var applyExpToAll = (AtlApplyExpToAll)commandInfo.Command;
            var expressionName = applyExpToAll.CommandName;
            // A command without an expression gives an empty string rather than null in the item
            // data.
            var expression = applyExpToAll.ApplyExpression?.GetExpressionText() ?? string.Empty;

            var itemData = new DataflowItemDataApplyToAll
            {
                Name = expressionName,
                Layout = recordLayout,
                Expression = expression
            };

            return itemData;
        }

        private static AtlApplyExpToAll BuildApplyExpToAllCommand(DataflowItemDataApplyToAll applyExpToAllItemData)
        {
            // Only the expression text goes back into the command, wrapped as a single
            // AeIdentifier. The name and layout from ItemData are not copied onto the command.
            var expression = new AtlExpression(new AeIdentifier(applyExpToAllItemData.Expression));
            var applyExpCommand = new AtlApplyExpToAll { ApplyExpression = expression };

            return applyExpCommand;
        }

        public override bool isPanelValid()
        {
            // EndEdit is called before ValidateComputeAllExpression, and that method's result
            // alone decides the panel's validity.
            ComputeAllSettingsControl.EndEdit();

            return ComputeAllSettingsControl.ValidateComputeAllExpression();
        }

        public override void OnCancelChanges()
        {
            ComputeAllSettingsControl.EndEdit();
        }
    }
}
