/*
 * Moves a parsed lookup command into its WPF editor and reads it back out. BuildControl wraps the
 * command's lookup keys and return columns, together with the dataset metadata, in
 * LookUpControlProperties for the editor. CurrentCommandInstance has the editor build a new lookup
 * command. Validation, cancel and designer-context changes go directly to the editor.
 */
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepLookUp;
using System;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public class DataPrepLookUpCommandControl : DataPrepBaseControlWPF
    {
        public override bool SupportsDestinationDataset => true;

        protected override Type EditorControlType => typeof(DataPrepLookUpControlWPF);

        private DataPrepLookUpControlWPF LookupPropertiesPropertiesControl => (DataPrepLookUpControlWPF)editorControl;

        public override AtlCommand CurrentCommandInstance => LookupPropertiesPropertiesControl.BuildLookupCommand();

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            // Non-lookup commands return early, so the editor keeps whatever properties it had
            // before.
            if (commandInfo.Command is not AtlLookup lookupCommand)
            {
                return;
            }

            var lookUpProps = BuildLookUpProperties(commandInfo, lookupCommand);

            LookupPropertiesPropertiesControl.LookUpControlProperties = lookUpProps;
        }

        protected override void OnDesignerContextChanged()
        {
            base.OnDesignerContextChanged();
            LookupPropertiesPropertiesControl.SetCloudContext(DesignerContext);
        }

        public override bool isPanelValid() => LookupPropertiesPropertiesControl.IsPanelValid();

        public override void OnCancelChanges()
        {
            LookupPropertiesPropertiesControl.CancelEditMode();
        }

        /// <summary>
        /// The command info itself becomes AtlRightDataset, and its Meta fills LeftDatasetMeta.
        /// </summary>
        private LookUpControlProperties BuildLookUpProperties(AtlCommandInfo commandInfo,
            AtlLookup atlLookupCommand)
        {
            var controlProperties = new LookUpControlProperties
            {
                AtlRightDataset = commandInfo,
                LookUpCommandProperties = new LookUpCommandProperties
                {
                    LeftDatasetMeta = commandInfo.Meta,
                    LookUpKeys = atlLookupCommand?.LookupKeys ?? new AtlSelectedKeys(),
                    ReturnColumns = atlLookupCommand?.Columns ?? new AtlSelectedColumns(),
                }
            };

            return controlProperties;
        }
    }
}
