using System;
using System.Windows;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls
{
    /// <summary>
    /// This is the request-side layout editor. The output-only checkboxes do not apply here and are
    /// hidden.
    /// </summary>
    public class RestInputLayoutEditorWPF : RestLayoutEditorWPF
    {
        public RestInputLayoutEditorWPF()
        {
            Name = "RestInputLayoutEditor";
            panelOutputControlCheckboxes.Visibility = Visibility.Hidden;
        }

        protected override BaseLayout BaseLayout => CurrentInstance.InputLayout;

        protected override void RefreshSpecific()
        {
            textBoxSampleXml.Text = CurrentInstance.InputLayoutSampleXml;
            xmlSchemaOptions.FilePath = CurrentInstance.InputLayoutXsdPath;
            enumComboBoxRestFormatType.CurrentEnumValue = CurrentInstance.InputFormat;

            // A GET request has no input body, so the whole editor is disabled. This happens after
            // the fields are loaded, so their values are still visible.
            if (CurrentInstance.RestMethod == RestMethod.Get)
            {
                Title = Strings.NotApplicableForRestMethodGet;
                IsEnabled = false;
                return;
            }
        }

        protected override void HandleLayoutBuildingOptionChanged()
        {
            // Changes made while refreshing, or with nothing selected, are ignored so that loading
            // the view does not write back to the instance.
            if (_ModifiedByRefresh || enumComboBoxOptions.CurrentEnumValue == null)
                return;
            CurrentInstance.InputLayoutBuildingMethod = (RestInputLayoutBuildingMethod)enumComboBoxOptions.CurrentEnumValue;
        }

        protected override void BuildLayout()
        {
            try
            {
                // The wait cursor is shown while the layout is built. The finally block restores
                // the arrow cursor even if the build throws.
                this.Cursor = Cursors.Wait;
                CurrentInstance.BuildInboundLayout();
            } 
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        protected override void HandleEnablingDisabling()
        {
            // Everything is made visible first, including the editor itself. Each building method
            // then hides only the parts it does not use.
            groupBoxLayout.Visibility = groupBoxSampleText.Visibility = xmlSchemaOptions.Visibility = panelBottom.Visibility = buttonBuildLayout.Visibility = panelRequestFormat.Visibility = Visibility = Visibility.Visible;
            switch (CurrentInstance.InputLayoutBuildingMethod)
            {
                case RestInputLayoutBuildingMethod.UseSampleText:
                    groupBoxSampleText.Visibility = Visibility.Visible;
                    xmlSchemaOptions.Visibility = Visibility.Collapsed;
                    break;
                case RestInputLayoutBuildingMethod.FromXsd:
                    groupBoxSampleText.Visibility = Visibility.Collapsed;
                    xmlSchemaOptions.Visibility = Visibility.Visible;
                    break;

                // JsonCSharp hides the schema picker, bottom panel and build button, but keeps the
                // sample text. The format panel is Hidden rather than Collapsed, so it keeps its
                // space in the layout.
                case RestInputLayoutBuildingMethod.JsonCSharp:
                    xmlSchemaOptions.Visibility = panelBottom.Visibility = buttonBuildLayout.Visibility = Visibility.Collapsed;
                    panelRequestFormat.Visibility = Visibility.Hidden;
                    break;
            }
        }

        protected override void SetLayoutBuildingOptions()
        {
            enumComboBoxOptions.EnumType = typeof(RestInputLayoutBuildingMethod);
            enumComboBoxOptions.CurrentEnumValue = CurrentInstance.InputLayoutBuildingMethod;
        }

        protected override void enumComboBoxRestFormatType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || enumComboBoxRestFormatType.CurrentEnumValue == null)
                return;
            CurrentInstance.InputFormat = (RestFormatType)enumComboBoxRestFormatType.CurrentEnumValue;
            // After every format change, the building-method list is filtered to the same three
            // methods.
            enumComboBoxOptions.EnumFilter = new System.Collections.Generic.List<object> {
                RestInputLayoutBuildingMethod.UseSampleText,
                RestInputLayoutBuildingMethod.FromXsd,
                RestInputLayoutBuildingMethod.JsonCSharp
            };
        }

        protected override void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e)
        {
            // The path is not written back during a refresh, because the refresh is loading it
            // from the instance.
            if (_ModifiedByRefresh)
            {
                return;
            }
            CurrentInstance.InputLayoutXsdPath = xmlSchemaOptions.FilePath;
        }

        protected override void textBoxSampleXml_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            CurrentInstance.InputLayoutSampleXml = textBoxSampleXml.Text;
        }

        protected override void LocalizeStrings()
        {
            groupBoxLayout.Header = Strings.InputLayout;
        }
    }
}
