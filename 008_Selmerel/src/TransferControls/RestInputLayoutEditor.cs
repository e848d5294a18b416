using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.TransferControls {
    /// <summary>
    /// Represents a control for editing the input layout of a REST operation.
    /// </summary>
    public class RestInputLayoutEditor : RestLayoutEditor {
        /// <summary>
        /// Creates and initializes an instance of <see cref="RestInputLayoutEditor"/>.
        /// </summary>
        public RestInputLayoutEditor() {
            groupBoxLayout.Text = Strings.InputLayout;
            Name = nameof(RestInputLayoutEditor);
        }

        /// <summary>
        /// Gets the base layout of the axis Rest operation.
        /// </summary>
        protected override Transfer.BaseLayout BaseLayout {
            get { return CurrentInstance.InputLayout; }
        }

        /// <summary>
        /// Refreshes data based on values in the current instance of the axis Rest operation.
        /// </summary>
        protected override void RefreshSpecific() {
            textBoxSampleXml.Text = CurrentInstance.InputLayoutSampleXml;
            xmlSchemaOptions.FilePath = CurrentInstance.InputLayoutXsdPath;
            enumComboBoxRestFormatType.CurrentEnumValue = CurrentInstance.InputFormat;

            // Only GET disables the panel; nothing here enables it again, so another method relies
            // on a fresh control or on code outside this method to enable it.
            if (CurrentInstance.RestMethod == RestMethod.Get) {
                Title = Strings.NotApplicableForRestMethodGet;
                Enabled = false;
            }
        }

        protected override void HandleLayoutBuildingOptionChanged() {
            // Combo values set while refreshing from the instance must not be written back to it,
            // or they would overwrite or echo the stored value.
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.InputLayoutBuildingMethod = (RestInputLayoutBuildingMethod)enumComboBoxOptions.CurrentEnumValue;
        }

        protected override void BuildLayout() {
            // The finally clears the wait cursor even when building the layout throws, so the
            // exception still reaches the caller with the cursor restored.
            try {
                UseWaitCursor = true;
                CurrentInstance.BuildInboundLayout();
            } finally {
                UseWaitCursor = false;
            }
        }

        protected override void HandleEnablingDisabling() {
            // Start with every control shown, so a switch back from manual design restores the
            // ones that case hid; any method with no case below keeps everything visible.
            groupBoxLayout.Visible = panelSampleText.Visible = xmlSchemaOptions.Visible = groupBoxSampleText.Visible = panelBottom.Visible = button1.Visible = panelRequestFormat.Visible = true;
            
            switch (CurrentInstance.InputLayoutBuildingMethod) {
                case RestInputLayoutBuildingMethod.UseSampleText:
                    panelSampleText.Visible = true;
                    xmlSchemaOptions.Visible = false;
                    break;
                case RestInputLayoutBuildingMethod.FromXsd:
                    panelSampleText.Visible = false;
                    xmlSchemaOptions.Visible = true;
                    break;
                case RestInputLayoutBuildingMethod.ManualLayoutDesign:
                    // Manual design hides the schema picker, the bottom panel, button1 and the
                    // request format choice, but leaves the sample text panel as the reset above
                    // set it.
                    xmlSchemaOptions.Visible = panelBottom.Visible = button1.Visible = panelRequestFormat.Visible = false;
                    break;
            }
        }

        protected override void SetLayoutBuildingOptions() {
            // The enum type is assigned before the current value so the combo holds the building
            // method items when the value is selected.
            enumComboBoxOptions.EnumType = typeof(RestInputLayoutBuildingMethod);    
            enumComboBoxOptions.CurrentEnumValue = CurrentInstance.InputLayoutBuildingMethod;
        }

        protected override void enumComboBoxRestFormatType_SelectedIndexChanged(object sender, EventArgs e) {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.InputFormat = (RestFormatType)enumComboBoxRestFormatType.CurrentEnumValue;
            // After every format change the building method choices are reset to the same three
            // values, whatever the format picked.
            enumComboBoxOptions.EnumFilter = new List<object>() {RestInputLayoutBuildingMethod.UseSampleText, RestInputLayoutBuildingMethod.FromXsd, RestInputLayoutBuildingMethod.ManualLayoutDesign };
        }

        protected override void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e) {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.InputLayoutXsdPath = xmlSchemaOptions.FilePath;
        }

        protected override void textBoxSampleXml_TextChanged(object sender, EventArgs e) {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.InputLayoutSampleXml = textBoxSampleXml.Text;
        }
    }
}
