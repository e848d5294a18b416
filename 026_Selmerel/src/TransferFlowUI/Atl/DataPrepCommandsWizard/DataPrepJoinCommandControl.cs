/*
 * Bridges a parsed join command and its WPF join editor. BuildControl copies the command's join
 * keys, join type and dataset metadata into a JoinControlProperties object for the editor.
 * CurrentCommandInstance asks the editor to build a new join command from its current state.
 * Validation, cancel and designer-context changes are passed to the same editor.
 */
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepJoin;
using System;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepJoinCommandControl : DataPrepBaseControlWPF
    {
        public override bool SupportsDestinationDataset => true;

        protected override Type EditorControlType => typeof(DataPrepJoinControlWPF);

        /// <summary>
        /// Casts the base editorControl and throws InvalidCastException if that control is not a
        /// DataPrepJoinControlWPF, so it has to match EditorControlType.
        /// </summary>
        private DataPrepJoinControlWPF JoinPropertiesPropertiesControl => (DataPrepJoinControlWPF)editorControl;

        public override AtlCommand CurrentCommandInstance => JoinPropertiesPropertiesControl.BuildJoinCommand();

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // Any other command type returns early and leaves the editor's previous properties in
            // place.
            if (commandInfo.Command is not AtlJoin joinCommand)
            {
                return;
            }

            // The incoming command info is stored as AtlRightDataset, and its Meta and dataset
            // name also fill the left-dataset fields.
            var joinProps = new JoinControlProperties
            {
                AtlRightDataset = commandInfo,
                JoinCommandProperties = new JoinCommandProperties
                {
                    LeftDatasetMeta = commandInfo.Meta,
                    LeftDatasetName = commandInfo.Dataset.Name,
                    JoinKeys = joinCommand.JoinKeys,
                    JoinType = joinCommand.JoinType
                }
            };

            JoinPropertiesPropertiesControl.JoinControlProperties = joinProps;
        }

        protected override void OnDesignerContextChanged()
        {
            base.OnDesignerContextChanged();
            JoinPropertiesPropertiesControl.SetCloudControl(DesignerContext);
        }

        public override bool isPanelValid() => JoinPropertiesPropertiesControl.IsPanelValid();

        public override void OnCancelChanges()
        {
            JoinPropertiesPropertiesControl.CancelEditMode();
        }
    }
}
