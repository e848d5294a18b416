/*
 * Edits the output (response) side of a REST data-flow item. It overrides the base hooks to read
 * and write the item's output layout fields: building method, sample XML, XSD path, output format
 * and response options. The base RefreshView calls SetLayoutBuildingOptions, RefreshSpecific and
 * HandleEnablingDisabling in that order while _ModifiedByRefresh is set. Every handler here
 * returns early while that flag is set, so only user edits reach the item. The three
 * response-option checkboxes are wired and unwired with the same Loaded/Unloaded pattern as the
 * base controls.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Selmerel.Core;

using Selmerel.DataTransfer.REST;

namespace Selmerel.Controls
{
    public class RestOutputLayoutEditorWPF : RestLayoutEditorWPF
    {
        public RestOutputLayoutEditorWPF()
        {
            Name = "RestOutputLayoutEditor";
            InitializeComponent();
            SubscribeToEventHanlders();
            Unloaded += UnsubscribeToEventHandlers;
            // Runs after the base constructor's subscriptions. These private methods handle only
            // this class's checkboxes. The base handlers are managed by the base class.
            Loaded += (s, e) => { UnsubscribeToEventHandlers(s, e); SubscribeToEventHanlders(); };
        }

        private void UnsubscribeToEventHandlers(object sender, RoutedEventArgs e)
        {
            checkBoxIncludeRawBytes.Click -= CheckBoxIncludeRawBytes_CheckedChanged;
            checkBoxIncludeResponseHeaders.Click -= CheckBoxIncludeResponseHeaders_CheckedChanged;
            checkBoxIncludeContent.Click -= CheckBoxIncludeContent_CheckedChanged;
        }

        private void SubscribeToEventHanlders()
        {
            checkBoxIncludeRawBytes.Click += CheckBoxIncludeRawBytes_CheckedChanged;
            checkBoxIncludeResponseHeaders.Click += CheckBoxIncludeResponseHeaders_CheckedChanged;
            checkBoxIncludeContent.Click += CheckBoxIncludeContent_CheckedChanged;
        }

        /// <summary>
        /// Exposing the item's output layout lets the base RefreshView fill the tree view from it.
        /// </summary>
        protected override Transfer.BaseLayout BaseLayout
        {
            get { return CurrentInstance.OutputLayout; }
        }

        protected override void HandleLayoutBuildingOptionChanged()
        {
            // A null combo value, for example before an enum type is set, leaves the stored method
            // unchanged.
            if (_ModifiedByRefresh || enumComboBoxOptions.CurrentEnumValue == null) return;
            CurrentInstance.OutputLayoutBuildingMethod = (RestOutputLayoutBuildingMethod)enumComboBoxOptions.CurrentEnumValue;
        }

        protected override void RefreshSpecific()
        {
            // Runs inside the base refresh, so the change handlers these assignments fire return
            // early.
            textBoxSampleXml.Text = CurrentInstance.OutputLayoutSampleXml;
            xmlSchemaOptions.FilePath = CurrentInstance.OutputLayoutXsdPath;
            enumComboBoxRestFormatType.CurrentEnumValue = CurrentInstance.OutputFormat;
            checkBoxIncludeContent.IsChecked = CurrentInstance.ResponseLayoutOptions.IncludeContentAsString;
            checkBoxIncludeRawBytes.IsChecked = CurrentInstance.ResponseLayoutOptions.IncludeRawBytes;
            checkBoxIncludeResponseHeaders.IsChecked = CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders;
        }

        /// <summary>
        /// The finally block restores the arrow cursor even when BuildOutboundLayout throws. The
        /// exception then reaches the base click handler.
        /// </summary>
        protected override void BuildLayout()
        {
            Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                CurrentInstance.BuildOutboundLayout();
            }
            finally
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        protected override void HandleEnablingDisabling()
        {
            // Everything is made visible first, then each case hides the inputs that method does
            // not use. For example, FromXsd hides the sample text and shows the schema picker. A
            // method not listed leaves all six visible.
            groupBoxLayout.Visibility = groupBoxSampleText.Visibility = xmlSchemaOptions.Visibility = panelBottom.Visibility = buttonBuildLayout.Visibility = panelRequestFormat.Visibility = Visibility.Visible;
            switch (CurrentInstance.OutputLayoutBuildingMethod)
            {
                case RestOutputLayoutBuildingMethod.UseSampleText:
                    groupBoxSampleText.Visibility = Visibility.Visible;
                    xmlSchemaOptions.Visibility = Visibility.Collapsed;
                    break;
                case RestOutputLayoutBuildingMethod.FromXsd:
                    groupBoxSampleText.Visibility = Visibility.Collapsed;
                    xmlSchemaOptions.Visibility = Visibility.Visible;
                    break;
                case RestOutputLayoutBuildingMethod.RunRequest:
                    xmlSchemaOptions.Visibility = groupBoxSampleText.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        protected override void SetLayoutBuildingOptions()
        {
            // The enum type is assigned before the value, so the stored method is selected from
            // RestOutputLayoutBuildingMethod's values.
            enumComboBoxOptions.EnumType = typeof(RestOutputLayoutBuildingMethod);
            enumComboBoxOptions.CurrentEnumValue = CurrentInstance.OutputLayoutBuildingMethod;
        }

        private void CheckBoxIncludeContent_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Each checkbox writes into ResponseLayoutOptions directly. RefreshSpecific reads
            // these values back on the next refresh.
            CurrentInstance.ResponseLayoutOptions.IncludeContentAsString = checkBoxIncludeContent.IsChecked.Value;
        }

        private void CheckBoxIncludeResponseHeaders_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders = checkBoxIncludeResponseHeaders.IsChecked.Value;
        }

        private void CheckBoxIncludeRawBytes_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.ResponseLayoutOptions.IncludeRawBytes = checkBoxIncludeRawBytes.IsChecked.Value;
        }

        protected override void enumComboBoxRestFormatType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null is ignored so that clearing the combo does not write a value into OutputFormat.
            if (_ModifiedByRefresh || enumComboBoxRestFormatType.CurrentEnumValue == null) return;
            CurrentInstance.OutputFormat = (RestFormatType)enumComboBoxRestFormatType.CurrentEnumValue;
            // The filter is set to the same three building methods whatever format is chosen.
            enumComboBoxOptions.EnumFilter = new List<object>
            {
                RestOutputLayoutBuildingMethod.UseSampleText,
                RestOutputLayoutBuildingMethod.FromXsd,
                RestOutputLayoutBuildingMethod.RunRequest
            };
        }

        protected override void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The schema path is stored as entered. It is used only when BuildLayout runs.
            CurrentInstance.OutputLayoutXsdPath = xmlSchemaOptions.FilePath;
        }

        protected override void textBoxSampleXml_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Each keystroke replaces the stored sample XML with the whole box text.
            CurrentInstance.OutputLayoutSampleXml = textBoxSampleXml.Text;
        }

        protected override void LocalizeStrings()
        {
            // Only the layout group header is localized here.
            groupBoxLayout.Header = Localization.Localizable.Strings.OutputLayout;
        }
    }
}
