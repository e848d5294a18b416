/*
 * Keeps a REST transfer's output-layout settings in step with this editor's controls.
 * RefreshSpecific and SetLayoutBuildingOptions copy values from CurrentInstance into the controls,
 * and the change handlers copy user edits back. Each write-back handler returns early while
 * _ModifiedByRefresh is set, so values loaded into the controls by code are not written back as
 * edits. HandleEnablingDisabling shows or hides the sample-text and schema panels according to the
 * selected building method, and BuildLayout asks the instance to build its outbound layout.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using System;

namespace Selmerel.TransferControls
{
    public partial class RestOutputLayoutEditor : RestLayoutEditor
    {
        public RestOutputLayoutEditor()
        {
            // groupBoxLayout is not created in this class's InitializeComponent, so it must
            // already exist from the base constructor for this caption assignment to work.
            groupBoxLayout.Text = Selmerel.Localization.Localizable.Strings.OutputLayout;
            Name = "RestOutputLayoutEditor";

            InitializeComponent();

            // Handlers are attached only after InitializeComponent, because that is where the
            // three check boxes are constructed; attaching them earlier would dereference null
            // fields.
            checkBoxIncludeRawBytes.CheckedChanged += CheckBoxIncludeRawBytes_CheckedChanged;
            checkBoxIncludeResponseHeaders.CheckedChanged += CheckBoxIncludeResponseHeaders_CheckedChanged;
            checkBoxIncludeContent.CheckedChanged += CheckBoxIncludeContent_CheckedChanged;
        }

        /// <summary>
        /// Points the shared base editor at the instance's output layout, not an input one.
        /// </summary>
        protected override Transfer.BaseLayout BaseLayout => CurrentInstance.OutputLayout;

        protected override void HandleLayoutBuildingOptionChanged()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The combo value is cast to the output-specific enum, because
            // SetLayoutBuildingOptions fills the combo with RestOutputLayoutBuildingMethod values.
            CurrentInstance.OutputLayoutBuildingMethod =
                (RestOutputLayoutBuildingMethod)enumComboBoxOptions.CurrentEnumValue;
        }

        protected override void RefreshSpecific()
        {
            // Setting these controls raises their change events. The handlers below return early
            // while _ModifiedByRefresh is set, so when that flag is set these assignments do not
            // write back to CurrentInstance.
            textBoxSampleXml.Text = CurrentInstance.OutputLayoutSampleXml;
            xmlSchemaOptions.FilePath = CurrentInstance.OutputLayoutXsdPath;
            enumComboBoxRestFormatType.CurrentEnumValue = CurrentInstance.OutputFormat;
            checkBoxIncludeContent.Checked = CurrentInstance.ResponseLayoutOptions.IncludeContentAsString;
            checkBoxIncludeRawBytes.Checked = CurrentInstance.ResponseLayoutOptions.IncludeRawBytes;
            checkBoxIncludeResponseHeaders.Checked = CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders;
        }

        protected override void BuildLayout()
        {
            UseWaitCursor = true;
            // The finally block clears the wait cursor even if BuildOutboundLayout throws.
            try
            {
                CurrentInstance.BuildOutboundLayout();
            }
            finally
            {
                UseWaitCursor = false;
            }
        }

        protected override void HandleEnablingDisabling()
        {
            // The chained assignment first makes every section visible. The switch then hides only
            // what the current method does not use, so a method not listed in the switch leaves
            // everything shown.
            var isVisible
                = groupBoxLayout.Visible
                = panelSampleText.Visible
                = xmlSchemaOptions.Visible
                = groupBoxSampleText.Visible
                = panelBottom.Visible
                = button1.Visible
                = panelRequestFormat.Visible = true;

            switch (CurrentInstance.OutputLayoutBuildingMethod)
            {
                case RestOutputLayoutBuildingMethod.UseSampleText:
                    panelSampleText.Visible = true;
                    xmlSchemaOptions.Visible = false;
                    break;
                case RestOutputLayoutBuildingMethod.FromXsd:
                    panelSampleText.Visible = false;
                    xmlSchemaOptions.Visible = true;
                    break;
                case RestOutputLayoutBuildingMethod.RunRequest:
                    // RunRequest mode hides both the sample-text panel and the schema options, leaving
                    // the layout group and the rest visible.
                    var xsdOptsVisible = panelSampleText.Visible = isVisible = false;
                    xmlSchemaOptions.Visible = xsdOptsVisible;
                    break;
            }
        }

        protected override void SetLayoutBuildingOptions()
        {
            // EnumType is set first so the combo lists the output building methods; the instance's
            // current method is then selected.
            enumComboBoxOptions.EnumType = typeof(RestOutputLayoutBuildingMethod);
            enumComboBoxOptions.CurrentEnumValue = CurrentInstance.OutputLayoutBuildingMethod;
        }

        /// <summary>
        /// The three check-box handlers each copy one response-layout flag from its box into
        /// CurrentInstance.ResponseLayoutOptions.
        /// </summary>
        private void CheckBoxIncludeContent_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.ResponseLayoutOptions.IncludeContentAsString = checkBoxIncludeContent.Checked;
        }

        private void CheckBoxIncludeResponseHeaders_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders = checkBoxIncludeResponseHeaders.Checked;
        }

        private void CheckBoxIncludeRawBytes_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.ResponseLayoutOptions.IncludeRawBytes = checkBoxIncludeRawBytes.Checked;
        }

        protected override void enumComboBoxRestFormatType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.OutputFormat = (RestFormatType)enumComboBoxRestFormatType.CurrentEnumValue;
            // The filter always lists the same three building methods, whichever format was
            // chosen.
            enumComboBoxOptions.EnumFilter = new System.Collections.Generic.List<object>
            {
                RestOutputLayoutBuildingMethod.UseSampleText,
                RestOutputLayoutBuildingMethod.FromXsd,
                RestOutputLayoutBuildingMethod.RunRequest
            };
        }

        protected override void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Stores the chosen schema path. The FromXsd method uses this path, and
            // HandleEnablingDisabling shows the schema options only for that method.
            CurrentInstance.OutputLayoutXsdPath = xmlSchemaOptions.FilePath;
        }

        protected override void textBoxSampleXml_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Stores the sample text that the UseSampleText method uses.
            CurrentInstance.OutputLayoutSampleXml = textBoxSampleXml.Text;
        }
    }
}
