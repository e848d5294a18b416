/*
 * Edits the reader options of a fixed-length file data source through the nested page control
 * pageFileFixedLength and the advanced options panel. The typed properties cast the action's
 * layout to FixedLayout and read or write its ReaderOptions. The event handlers copy control
 * values into those options, and RefreshView copies the options back into the controls.
 * RefreshView sets the nested page's _ChangingProgrammatically flag while it runs, so every
 * handler returns early on the changes the refresh itself causes. The COBOL and hierarchical flags
 * feed SetControlState and the header-row enablement, which decide whether header and advanced
 * options can be edited.
 */
using System;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Editors;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.Controls
{
    public partial class PageFileFixedLengthSource : BaseDataFlowItemFileEditorControlWPF
    {
        /// <summary>
        /// Setting this also passes the same context to the nested page, so both controls work
        /// against one designer context; the base setter runs first.
        /// </summary>
        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                pageFileFixedLength.DesignerContext = value;
            }
        }

        public PageFileFixedLengthSource()
        {
            InitializeComponent();

            // Makes the partition, fixed-options and hierarchical controls of the nested page
            // visible for this source editor.
            pageFileFixedLength.checkBoxPartition.Visibility = Visibility.Visible;
            pageFileFixedLength.label6.Visibility = Visibility.Visible;
            pageFileFixedLength.numericUpDownPartitionCount.Visibility = Visibility.Visible;
            pageFileFixedLength.fixedOptions.Visibility = Visibility.Visible;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Visibility = Visibility.Visible;

            pageFileFixedLength.pageFileControl.FileUsage = FileUsage.DataTransfer;
            
            // attach all event handlers here

            pageFileFixedLength.checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
            // Each checkbox subscribes Checked and Unchecked to one handler that reads IsChecked,
            // so both directions take the same path.
            pageFileFixedLength.checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;
            pageFileFixedLength.checkBoxIsCobolDataFile.Checked += checkBoxIsCobolDataFile_CheckedChanged;
            pageFileFixedLength.checkBoxIsCobolDataFile.Unchecked += checkBoxIsCobolDataFile_CheckedChanged;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Checked += checkBoxIsHierarchicalFile_CheckedChanged;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Unchecked += checkBoxIsHierarchicalFile_CheckedChanged;
            pageFileFixedLength.checkBoxPartition.Checked += checkBoxPartition_CheckedChanged;
            pageFileFixedLength.checkBoxPartition.Unchecked += checkBoxPartition_CheckedChanged;
            pageFileFixedLength.comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
            pageFileFixedLength.comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            // TextChanged is routed to the same handler as SelectionChanged, so a typed delimiter
            // reaches the model as well as a picked one.
            pageFileFixedLength.comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            pageFileFixedLength.textBoxRecordLength.TextChanged += textBoxRecordLength_TextChanged;
            pageFileFixedLength.numericUpDownPartitionCount.ValueChanged += numericUpDownPartitionCount_ValueChanged;

            // Header handling stays with checkBoxHeaderRow on the nested page, so the advanced
            // panel's own header options are hidden.
            advancedFileOptions.ShowHeaderOtions = false;
            advancedFileOptions.ShowRawTextFilter = true;
            advancedFileOptions.ShowSkipRecords = true;
        }

        /// <summary>
        /// Hard cast: every property and handler below assumes Action is a
        /// DataflowItemDataSourceFixed whose Layout is a FixedLayout, and an InvalidCastException
        /// results otherwise.
        /// </summary>
        DataflowItemDataSourceFixed FixedData => (DataflowItemDataSourceFixed)Action;

        public bool EnableOkButton => !(Action is DataflowItemDataSourceFixed);

        public override FilePath FilePath
        {
            get => ((FixedLayout)FixedData.Layout).ReaderOptions.FilePathResolved;
            set => ((FixedLayout)FixedData.Layout).ReaderOptions.FilePathResolved = value;
        }

        public string RecordDelimiter
        {
            get => ((FixedLayout)FixedData.Layout).ReaderOptions.RecordDelimiter;
            set
            {
                ((FixedLayout)FixedData.Layout).ReaderOptions.RecordDelimiter = value;
                // A delimiter and a record length exclude each other, so each assignment re-runs
                // the toggle that may reset RecordLength.
                ToggleRecordLengthTextBox(value);
            }
        }

        public override FileUsage FileUsage => pageFileFixedLength.pageFileControl.FileUsage;

        public long RecordLength
        {
            get => ((FixedLayout)FixedData.Layout).ReaderOptions.RecordLength;
            set => ((FixedLayout)FixedData.Layout).ReaderOptions.RecordLength = value;
        }

        public string Encoding
        {
            get => ((FixedLayout)FixedData.Layout).ReaderOptions.Encoding;
            set => ((FixedLayout)FixedData.Layout).ReaderOptions.Encoding = value;
        }

        public bool FirstRowContainsHeaders
        {
            get => ((FixedLayout)FixedData.Layout).ReaderOptions.FirstRowContainsHeaders;
            set => ((FixedLayout)FixedData.Layout).ReaderOptions.FirstRowContainsHeaders = value;
        }

        /// <summary>
        /// Null or empty delimiter enables the length box and keeps RecordLength; any other value,
        /// e.g. "\r\n", disables the box, empties it and sets RecordLength to 0. Emptying the text
        /// fires textBoxRecordLength_TextChanged, whose TryParse fails on "", so it does not
        /// overwrite the 0.
        /// </summary>
        public void ToggleRecordLengthTextBox(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                pageFileFixedLength.textBoxRecordLength.IsEnabled = true;
                return;
            }

            pageFileFixedLength.textBoxRecordLength.IsEnabled = false;
            pageFileFixedLength.textBoxRecordLength.Text = String.Empty;
            RecordLength = 0;
        }

        void textBoxRecordLength_TextChanged(object sender, EventArgs e)
        {

            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            // Only text that parses as an int reaches the model: "80" sets RecordLength to 80,
            // while "", "8x" or a value above Int32.MaxValue leaves the previous length in place.
            int length = 0;
            if (Int32.TryParse(pageFileFixedLength.textBoxRecordLength.Text, out length))
            {
                RecordLength = length;

            }
        }

        void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            // The case-insensitive comparison skips the write when the delimiter is unchanged, so
            // ToggleRecordLengthTextBox does not clear RecordLength needlessly.
            if (String.Compare(RecordDelimiter, pageFileFixedLength.comboBoxRecordDelimiter.Delimiter, true) != 0)
                RecordDelimiter = pageFileFixedLength.comboBoxRecordDelimiter.Delimiter;
        }

        void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            // Same case-insensitive check as the delimiter handler; the encoding is written only
            // when the name actually differs.
            if (String.Compare(Encoding, pageFileFixedLength.comboBoxEncoding.SelectedEncodingName, true) != 0)
                Encoding = pageFileFixedLength.comboBoxEncoding.SelectedEncodingName;
        }

        void checkBoxIsHierarchicalFile_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            // IsChecked.Value requires a non-null check state.
            FixedData.Layout.IsHierarchicalFile = pageFileFixedLength.checkBoxIsHierarchicalFile.IsChecked.Value;
            SetControlState();
            // The advanced panel is given the layout again so it reflects the changed hierarchy
            // flag.
            advancedFileOptions.FileLayout = FixedData.Layout as FileLayout;
            
            // Runs after SetControlState, which re-enables the header box for non-COBOL files; a
            // hierarchical file must override that and disable it.
            pageFileFixedLength.checkBoxHeaderRow.IsEnabled = !FixedData.Layout.IsHierarchicalFile;
        }

        void checkBoxIsCobolDataFile_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            ((FixedLayout) FixedData.Layout).ReaderOptions.IsCobolDataFile = pageFileFixedLength.checkBoxIsCobolDataFile.IsChecked.Value;
            SetControlState();
        }

        /// <summary>
        /// A checked COBOL box disables the advanced options and the header checkbox and turns
        /// headers off in both the model and the checkbox; an unchecked box re-enables both
        /// controls.
        /// </summary>
        private void SetControlState()
        {
            advancedFileOptions.IsEnabled = pageFileFixedLength.checkBoxIsCobolDataFile.IsChecked == false;
            pageFileFixedLength.checkBoxHeaderRow.IsEnabled = pageFileFixedLength.checkBoxIsCobolDataFile.IsChecked == false;

            if (pageFileFixedLength.checkBoxIsCobolDataFile.IsChecked.Value)
                pageFileFixedLength.checkBoxHeaderRow.IsChecked = FirstRowContainsHeaders = false;
        }

        void checkBoxHeaderRow_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            // Comparing bool with bool? avoids a redundant write; RefreshHeaderOptions runs on
            // every user change either way.
            if (FirstRowContainsHeaders != pageFileFixedLength.checkBoxHeaderRow.IsChecked)
                FirstRowContainsHeaders = pageFileFixedLength.checkBoxHeaderRow.IsChecked.Value;

            advancedFileOptions.RefreshHeaderOptions();
        }

        /// <summary>
        /// Stores the layout's delimiter and encoding through DefaultManager as source defaults.
        /// </summary>
        public void SaveDefaults(FixedLayout fixedLayout)
        {
            DefaultManager.RecordDelimiterSource =
                fixedLayout.ReaderOptions.RecordDelimiter;

            DefaultManager.EncodingSource =
                fixedLayout.ReaderOptions.Encoding;
        }

        protected override void RefreshView()
        {
            // Raised before any control is touched so the handlers fired by the assignments below
            // return early instead of writing back into the options they were loaded from.
            pageFileFixedLength._ChangingProgrammatically = true;
            base.RefreshView();

            pageFileFixedLength.Action = Action;
            pageFileFixedLength.pageFileControl.Action = Action;
            
            var fixedLayout = (FixedLayout)FixedData.Layout;

            pageFileFixedLength.pageFileControl.SetControlFilePath(FilePath);
            
            pageFileFixedLength.checkBoxHeaderRow.IsChecked = fixedLayout.ReaderOptions.FirstRowContainsHeaders;
            pageFileFixedLength.comboBoxEncoding.SelectedEncodingName = Encoding;
            // Setting the delimiter here does not run ToggleRecordLengthTextBox, because the
            // handler is suppressed; the enablement is set explicitly further down.
            pageFileFixedLength.comboBoxRecordDelimiter.Delimiter = RecordDelimiter;
            pageFileFixedLength.textBoxRecordLength.Text = RecordLength.ToString();

            pageFileFixedLength.checkBoxPartition.IsChecked = fixedLayout.ReaderOptions.PartitionFile;

            pageFileFixedLength.numericUpDownPartitionCount.Value = fixedLayout.ReaderOptions.PartitionCount;

            pageFileFixedLength.checkBoxIsHierarchicalFile.IsChecked = fixedLayout.IsHierarchicalFile;

            advancedFileOptions.FileLayout = FixedData.Layout as FileLayout;

            // A null or empty delimiter enables the length box, as in ToggleRecordLengthTextBox.
            if (String.IsNullOrEmpty(RecordDelimiter))
            {
                pageFileFixedLength.textBoxRecordLength.IsEnabled = true;
            }
            else
            {
                pageFileFixedLength.textBoxRecordLength.IsEnabled = false;
            }

            // Loaded before SetControlState, which reads this checkbox to decide header and
            // advanced-option enablement.
            pageFileFixedLength.checkBoxIsCobolDataFile.IsChecked =
                (FixedData.Layout as FixedLayout).ReaderOptions.IsCobolDataFile;

            // For a COBOL file this also forces FirstRowContainsHeaders to false in the model,
            // even during a refresh.
            SetControlState();

            // Applied after SetControlState so a hierarchical file keeps the header box disabled
            // regardless of the COBOL state.
            pageFileFixedLength.checkBoxHeaderRow.IsEnabled = !fixedLayout.IsHierarchicalFile;

            // Lowered last, so from here on control changes come from the user and are written
            // back to the options.
            pageFileFixedLength._ChangingProgrammatically = false;
        }

        void checkBoxPartition_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            ((FixedLayout)FixedData.Layout).ReaderOptions.PartitionFile = pageFileFixedLength.checkBoxPartition.IsChecked.Value;
        }

        void numericUpDownPartitionCount_ValueChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
                return;

            ((FixedLayout)FixedData.Layout).ReaderOptions.PartitionCount =
                (int) pageFileFixedLength.numericUpDownPartitionCount.Value.Value;
        }

        /// <summary>
        /// Hierarchical files always report false; otherwise the answer comes from the file
        /// control's own check.
        /// </summary>
        public bool NeedToRebuildLayout()
        {
            return !FixedData.Layout.IsHierarchicalFile && pageFileFixedLength.pageFileControl.NeedToRebuildLayout();
        }

        /// <summary>
        /// The base strings are applied first, then the nested page's labels and checkboxes get
        /// their localized text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            pageFileFixedLength.checkBoxHeaderRow.Content = Localizable.Controls.WizardPageFileFixedLengthSource_checkBoxHeaderRow_Text;
            pageFileFixedLength.checkBoxIsCobolDataFile.Content = Localizable.Controls.WizardPageFileFixedLengthSource_checkBoxIsCobolDataFile_Text;
            pageFileFixedLength.label1.Text = Localizable.Controls.WizardPageFileFixedLengthSource_label1_Text;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Content = Localizable.Controls.WizardPageFileFixedLengthSource_checkBoxIsHierarchicalFile_Text;
            pageFileFixedLength.label6.Content = Localizable.Controls.WizardPageFileFixedLengthSource_label6_Text;
            pageFileFixedLength.checkBoxPartition.Content = Localizable.Controls.WizardPageFileFixedLengthSource_checkBoxPartition_Text;
        }
    }
}
