/*
 * Edits the matching-override and PDF extraction settings of the smart document source held in
 * Action, using two Xlsx file pickers and three text boxes. RefreshView copies values from
 * ItemData into the controls. Change handlers, attached on Loaded and detached on Unloaded, copy
 * edits back into ItemData.MatchingOverrideFile or ItemData.PdfExtractionOptions. Each handler
 * returns early while _ModifiedByRefresh is set, so the change events raised when RefreshView sets
 * control values can be skipped instead of writing the same values back.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    public partial class SmartSourceAdvancePropertiesEditorControl
    {
        /// <summary>
        /// Casts Action on every read, so if Action is any other type, the first handler or refresh
        /// that touches ItemData throws InvalidCastException.
        /// </summary>
        private DataflowItemDataSmartDocumentSource ItemData 
        {
            get =>  (DataflowItemDataSmartDocumentSource)Action; 
        }

        public SmartSourceAdvancePropertiesEditorControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the file path controls it configures are
            // created there.
            CustomInitialization();
            Loaded += SmartSourceAdvancePropertiesEditorControl_Loaded;
            Unloaded += SmartSourceAdvancePropertiesEditorControl_Unloaded;
        }

        private void CustomInitialization()
        {
            OverrideFilePathControl.FileTypes = [FileType.Xlsx];
            ExtractionTemplateFilePathControl.FileTypes = [FileType.Xlsx];
        }

        private void SmartSourceAdvancePropertiesEditorControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached only while the control is loaded. Each one added here has a
            // matching removal in the Unloaded handler, and a new control needs both.
            OverrideFilePathControl.FilePathChanged += OverrideFilePathControl_FilePathChanged;
            PartnerKeyFieldNameTextBox.TextChanged += PartnerKeyFieldNameTextBox_TextChanged;
            OutputFieldNameTextBox.TextChanged += OutputFieldNameTextBox_TextChanged;
            ExpressionFieldNameTextBox.TextChanged += ExpressionFieldNameTextBox_TextChanged;
            ExtractionTemplateFilePathControl.FilePathChanged += ExtractionTemplateFilePathControl_FilePathChanged;
        }

        private void SmartSourceAdvancePropertiesEditorControl_Unloaded(object sender, RoutedEventArgs e)
        {
            OverrideFilePathControl.FilePathChanged -= OverrideFilePathControl_FilePathChanged;
            PartnerKeyFieldNameTextBox.TextChanged -= PartnerKeyFieldNameTextBox_TextChanged;
            OutputFieldNameTextBox.TextChanged -= OutputFieldNameTextBox_TextChanged;
            ExpressionFieldNameTextBox.TextChanged -= ExpressionFieldNameTextBox_TextChanged;
            ExtractionTemplateFilePathControl.FilePathChanged -= ExtractionTemplateFilePathControl_FilePathChanged;
        }

        private void ExtractionTemplateFilePathControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The template is stored as a string through FilePath.ToString(), and
            // SetPdfExtractionOptions rebuilds a FilePath from that string when refreshing.
            ItemData.PdfExtractionOptions.ExtractionTemplate = ExtractionTemplateFilePathControl.FilePath.ToString();
        }

        private void ExpressionFieldNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ItemData.MatchingOverrideFile.ExpressionFieldName = ExpressionFieldNameTextBox.Text;
        }

        private void OutputFieldNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ItemData.MatchingOverrideFile.OutputFieldName = OutputFieldNameTextBox.Text;
        }

        private void PartnerKeyFieldNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ItemData.MatchingOverrideFile.PartnerKeyFieldName = PartnerKeyFieldNameTextBox.Text;
        }

        private void OverrideFilePathControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Unlike the extraction template, the override path is stored as the FilePath itself,
            // with no string conversion.
            ItemData.MatchingOverrideFile.OverrideFilePath = OverrideFilePathControl.FilePath;
        }

        protected override void RefreshView()
        {
            SetProperties();
        }

        private void SetProperties()
        {
            SetMatchingOverrideOptions();
            SetPdfExtractionOptions();
        }

        private void SetMatchingOverrideOptions()
        {
            ExpressionFieldNameTextBox.Text = ItemData.MatchingOverrideFile.ExpressionFieldName;
            OutputFieldNameTextBox.Text = ItemData.MatchingOverrideFile.OutputFieldName;
            PartnerKeyFieldNameTextBox.Text = ItemData.MatchingOverrideFile.PartnerKeyFieldName;
            OverrideFilePathControl.FilePath = ItemData.MatchingOverrideFile.OverrideFilePath;
        }

        private void SetPdfExtractionOptions()
        {
            // Wraps the stored string in a new FilePath, passing true as the second argument, to
            // match the ToString() used when the handler saves it.
            ExtractionTemplateFilePathControl.FilePath = new FilePath(ItemData.PdfExtractionOptions.ExtractionTemplate, true);
        }
    }
}
