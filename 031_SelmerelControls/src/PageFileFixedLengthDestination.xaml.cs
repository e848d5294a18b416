/*
 * Binds a destination wizard page to the writer options of a fixed-length flat-file dataflow item
 * and keeps an embedded PageFileFixedLength control in step with those options in both directions.
 * The constructor reveals the check boxes used for writing and routes each input's change events
 * to handlers. Those handlers copy the control state into FixedLayout.WriterOptions or into the
 * dataflow item. RefreshView goes the other way and fills the controls while the nested control's
 * _ChangingProgrammatically flag is raised, so the handlers return early instead of writing values
 * back. Setting RecordDelimiter itself triggers a refresh, which decides whether the record length
 * box is usable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using MessageBox = System.Windows.MessageBox;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PageFileFixedLengthDestination.xaml
    /// </summary>
    public partial class PageFileFixedLengthDestination
    {
        public PageFileFixedLengthDestination()
        {
            InitializeComponent();

            // Options that only matter when writing a file are made visible on this page.
            pageFileFixedLength.checkBoxAppend.Visibility = Visibility.Visible;
            pageFileFixedLength.checkBoxOmitBOM.Visibility = Visibility.Visible;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Visibility = Visibility.Visible;
            pageFileFixedLength.checkBoxMultipleFiles.Visibility = Visibility.Visible;
            pageFileFixedLength.checkBoxTruncateToLength.Visibility = Visibility.Visible;

            // Checked and Unchecked go to the same handler, which reads IsChecked itself, so one
            // method covers both directions.
            pageFileFixedLength.checkboxWriteToUniqueFiles.Checked += CheckboxWriteToUniqueFiles_CheckedChanged;
            pageFileFixedLength.checkboxWriteToUniqueFiles.Unchecked += CheckboxWriteToUniqueFiles_CheckedChanged;
            pageFileFixedLength.checkBoxTruncateToLength.Checked += checkBoxTruncateToLength_CheckedChanged;
            pageFileFixedLength.checkBoxTruncateToLength.Unchecked += checkBoxTruncateToLength_CheckedChanged;
            pageFileFixedLength.checkBoxMultipleFiles.Checked += checkBoxMultipleFiles_CheckedChanged;
            pageFileFixedLength.checkBoxMultipleFiles.Unchecked += checkBoxMultipleFiles_CheckedChanged;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Checked += checkBoxIsHierarchicalFile_CheckedChanged;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Unchecked += checkBoxIsHierarchicalFile_CheckedChanged;
            pageFileFixedLength.checkBoxOmitBOM.Checked += checkBoxOmitBOM_CheckedChanged;
            pageFileFixedLength.checkBoxOmitBOM.Unchecked += checkBoxOmitBOM_CheckedChanged;
            pageFileFixedLength.checkBoxAppend.Checked += checkBoxAppend_CheckedChanged;
            pageFileFixedLength.checkBoxAppend.Unchecked += checkBoxAppend_CheckedChanged;
            pageFileFixedLength.checkBoxWriteInSequence.Checked += checkBoxWriteInSequence_CheckedChanged;
            pageFileFixedLength.checkBoxWriteInSequence.Unchecked += checkBoxWriteInSequence_CheckedChanged;
            pageFileFixedLength.checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
            pageFileFixedLength.checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;
            pageFileFixedLength.comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
            // The delimiter handler is also bound to TextChanged, so a typed delimiter reaches the
            // options as well as a picked one.
            pageFileFixedLength.comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            pageFileFixedLength.comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            pageFileFixedLength.textBoxRecordLength.TextChanged += textBoxRecordLength_TextChanged;
            // The picker is told it chooses a file to write, and the FileUsage property below
            // reports that value back.
            pageFileFixedLength.pageFileControl.FileUsage = FileUsage.Write;

        }

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                pageFileFixedLength.DesignerContext = value;
            }
        }
        
        /// <summary>
        /// Action is cast on every access, so an Action that is not a
        /// DataflowItemDataDestinationFileFlat throws InvalidCastException. The Layout casts in the
        /// properties below likewise require a FixedLayout.
        /// </summary>
        private DataflowItemDataDestinationFileFlat FixedData => (DataflowItemDataDestinationFileFlat) Action;
        
        /// <summary>
        /// Reads and writes go straight to the writer options, so the page keeps no copy of the
        /// path.
        /// </summary>
        public override FilePath FilePath
        {
            get => ((FixedLayout)FixedData.Layout).WriterOptions.FilePathResolved;
            set => ((FixedLayout)FixedData.Layout).WriterOptions.FilePathResolved = value;
        }

        public override FileUsage FileUsage => pageFileFixedLength.pageFileControl.FileUsage;

        public bool TruncateToLength
        {
            get => ((FixedLayout)FixedData.Layout).WriterOptions.TruncateToLength;
            set => ((FixedLayout)FixedData.Layout).WriterOptions.TruncateToLength = value;
        }

        public long RecordLength
        {
            get => ((FixedLayout)FixedData.Layout).WriterOptions.RecordLength;
            set => ((FixedLayout)FixedData.Layout).WriterOptions.RecordLength = value;
        }

        /// <summary>
        /// Unlike the other properties, this setter refreshes the whole view, so the record length
        /// box is re-enabled or cleared to match the new delimiter.
        /// </summary>
        public string RecordDelimiter 
        { 
            get => ((FixedLayout)FixedData.Layout).WriterOptions.RecordDelimiter;
            set
            {
                ((FixedLayout)FixedData.Layout).WriterOptions.RecordDelimiter = value;
                RefreshView();
            }
        }
        
        public string Encoding
        {
            get => ((FixedLayout)FixedData.Layout).WriterOptions.Encoding;
            set => ((FixedLayout)FixedData.Layout).WriterOptions.Encoding = value;
        }
        
        public bool FirstRowContainsHeaders 
        { 
            get => ((FixedLayout)FixedData.Layout).WriterOptions.FirstRowContainsHeaders;
            set => ((FixedLayout)FixedData.Layout).WriterOptions.FirstRowContainsHeaders = value;
        }

        /// <summary>
        /// Edits are ignored while RefreshView is filling the box.
        /// </summary>
        private void textBoxRecordLength_TextChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            // The text is parsed as int although RecordLength is long. For example, "120" stores
            // 120, while "3000000000" or "12a" fail to parse and leave RecordLength unchanged. A
            // negative number such as "-5" parses and is stored.
            var isParsed = int.TryParse(pageFileFixedLength.textBoxRecordLength.Text, out var outputValue);
            if (isParsed)
            {
                RecordLength = outputValue;
            }
        }

        private void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            // The value is written only when it differs, ignoring case, because the setter runs a
            // full RefreshView.
            if (string.Compare(RecordDelimiter, pageFileFixedLength.comboBoxRecordDelimiter.Delimiter, ignoreCase: true) != 0)
            {
                RecordDelimiter = pageFileFixedLength.comboBoxRecordDelimiter.Delimiter;
            }
        }

        private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            // A name that differs only in case from the stored one is not written, so the stored
            // spelling is kept.
            if (string.Compare(Encoding, pageFileFixedLength.comboBoxEncoding.SelectedEncodingName, ignoreCase:true) != 0)
            {
                Encoding = pageFileFixedLength.comboBoxEncoding.SelectedEncodingName;
            }
        }

        private void checkBoxHeaderRow_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            if (FirstRowContainsHeaders != pageFileFixedLength.checkBoxHeaderRow.IsChecked)
            { 
                // IsChecked.Value requires the box to have a value; a null (indeterminate) state
                // would throw here.
                FirstRowContainsHeaders = pageFileFixedLength.checkBoxHeaderRow.IsChecked.Value;
            }
        }
        
        private void CheckboxWriteToUniqueFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            // Unique files and multiple files exclude each other. Checking this box unchecks the
            // multiple-files box, whose Unchecked handler then runs (the flag is false here) and
            // clears WriteToMultipleFiles before this line stores WriteToUniqueFiles = true.
            if (pageFileFixedLength.checkboxWriteToUniqueFiles.IsChecked.Value)
            {
                pageFileFixedLength.checkBoxMultipleFiles.IsChecked = false;
            }

            FixedData.WriteToUniqueFiles = pageFileFixedLength.checkboxWriteToUniqueFiles.IsChecked.Value;
        }

        protected override void RefreshView()
        {
            // The flag is raised before any control is filled, so every change handler returns
            // early instead of echoing values into the options. It is lowered on the last line,
            // after which user edits are handled again.
            pageFileFixedLength._ChangingProgrammatically = true;

            base.RefreshView();

            // The nested control and its file picker are given this page's Action, so they all
            // work on the same dataflow item.
            pageFileFixedLength.Action = Action;
            pageFileFixedLength.pageFileControl.Action = Action;

            var layout = (FixedLayout)FixedData.Layout;

            // An empty path is replaced by the picker's default destination file name, so the
            // control below always receives a path to show.
            if (string.IsNullOrEmpty(layout.WriterOptions.FilePathResolved.UncPath))
            {
                layout.WriterOptions.FilePathResolved.SetPath(
                    pageFileFixedLength.pageFileControl.GetDefaultDestinationFileName(), true);
            }

            pageFileFixedLength.pageFileControl.SetControlFilePath(FilePath);

            pageFileFixedLength.checkBoxHeaderRow.IsChecked = layout.WriterOptions.FirstRowContainsHeaders;
            pageFileFixedLength.checkBoxWriteInSequence.IsChecked = layout.WriterOptions.MaintainOriginalSequenceForWriting;
            pageFileFixedLength.comboBoxEncoding.SelectedEncodingName = Encoding;
            pageFileFixedLength.comboBoxRecordDelimiter.Delimiter = RecordDelimiter;
            // The box is disabled here, and ToggleRecordLengthTextBox at the end decides its final
            // state once the delimiter is known.
            pageFileFixedLength.textBoxRecordLength.IsEnabled = false;
            pageFileFixedLength.textBoxRecordLength.Text = RecordLength.ToString();
            pageFileFixedLength.checkBoxAppend.IsChecked = layout.WriterOptions.Append;
            pageFileFixedLength.checkBoxOmitBOM.IsChecked = layout.WriterOptions.OmitBOM;
            pageFileFixedLength.checkBoxIsHierarchicalFile.IsChecked = layout.IsHierarchicalFile;
            pageFileFixedLength.checkBoxTruncateToLength.IsChecked = TruncateToLength;
            pageFileFixedLength.checkBoxMultipleFiles.IsChecked = FixedData.WriteToMultipleFiles;
            pageFileFixedLength.checkboxWriteToUniqueFiles.IsChecked = FixedData.WriteToUniqueFiles;
            // The unique-files option is shown only when the picker reports it can write unique
            // files, but its checked state is loaded either way.
            pageFileFixedLength.checkboxWriteToUniqueFiles.Visibility = pageFileFixedLength.pageFileControl.CanWriteToUniqueFiles() ? Visibility.Visible : Visibility.Collapsed;
            ToggleRecordLengthTextBox(RecordDelimiter);

            pageFileFixedLength._ChangingProgrammatically = false;
        }

        /// <summary>
        /// Only the record delimiter and encoding are copied into DefaultManager; the other writer
        /// options are not stored there.
        /// </summary>
        public void SaveDefaults()
        {
            var options = ((FixedLayout)FixedData.Layout).WriterOptions;
           
            DefaultManager.RecordDelimiterDestination = options.RecordDelimiter;
            DefaultManager.EncodingDestination = options.Encoding;
        }

        /// <summary>
        /// Copies the box state straight into MaintainOriginalSequenceForWriting without comparing
        /// it first, as do the append, BOM, hierarchical and truncate handlers below.
        /// </summary>
        private void checkBoxWriteInSequence_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            ((FixedLayout)FixedData.Layout).WriterOptions.MaintainOriginalSequenceForWriting =
                pageFileFixedLength.checkBoxWriteInSequence.IsChecked.Value;
        }

        private void checkBoxAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            ((FixedLayout)FixedData.Layout).WriterOptions.Append =
                pageFileFixedLength.checkBoxAppend.IsChecked.Value;
        }

        private void checkBoxOmitBOM_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            ((FixedLayout)FixedData.Layout).WriterOptions.OmitBOM =
                pageFileFixedLength.checkBoxOmitBOM.IsChecked.Value;
        }

        /// <summary>
        /// This option is stored on the layout itself rather than on its WriterOptions.
        /// </summary>
        private void checkBoxIsHierarchicalFile_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            ((FixedLayout) FixedData.Layout).IsHierarchicalFile =
                pageFileFixedLength.checkBoxIsHierarchicalFile.IsChecked.Value;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            pageFileFixedLength.checkBoxWriteInSequence.Content = Localizable.Controls.WizardPageFileFixedLengthDestination_checkBoxWriteInSequence_Text;
            pageFileFixedLength.checkBoxAppend.Content = Localizable.Controls.WizardPageFileFixedLengthDestination_checkBoxAppend_Text;
            pageFileFixedLength.checkBoxOmitBOM.Content = Localizable.Controls.WizardPageFileFixedLengthDestination_checkBoxOmitBOM_Text;
            pageFileFixedLength.checkBoxIsHierarchicalFile.Content = Localizable.Controls.WizardPageFileFixedLengthDestination_checkBoxIsHierarchicalFile_Text;
            // The unique-files caption reuses the string from the Excel destination page's
            // resources.
            pageFileFixedLength.checkboxWriteToUniqueFiles.Content = Localizable.Controls.WizardPageFileExcelDestination_checkBoxUNIQUEFiles;
        }

        private void checkBoxMultipleFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }
            // This mirrors the unique-files rule. Checking multiple files unchecks the
            // unique-files box, and that box's handler then stores WriteToUniqueFiles = false
            // before this handler sets WriteToMultipleFiles.
            if (pageFileFixedLength.checkBoxMultipleFiles.IsChecked.Value)
            {
                pageFileFixedLength.checkboxWriteToUniqueFiles.IsChecked = false;
            }

            FixedData.WriteToMultipleFiles = pageFileFixedLength.checkBoxMultipleFiles.IsChecked.Value;
        }

        private void checkBoxTruncateToLength_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileFixedLength._ChangingProgrammatically)
            {
                return;
            }

            ((FixedLayout)FixedData.Layout).WriterOptions.TruncateToLength =
                pageFileFixedLength.checkBoxTruncateToLength.IsChecked.Value;
        }

        /// <summary>
        /// A record length only applies when there is no delimiter. A null or empty delimiter
        /// enables the box, while any other value disables it, clears it and resets RecordLength to
        /// 0.
        /// </summary>
        public void ToggleRecordLengthTextBox(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                pageFileFixedLength.textBoxRecordLength.IsEnabled = true;
            }
            else
            {
                pageFileFixedLength.textBoxRecordLength.IsEnabled = false;
                // Clearing the text raises TextChanged, but an empty string fails to parse, so
                // that handler leaves RecordLength alone. The explicit 0 on the next line is what
                // resets it.
                pageFileFixedLength.textBoxRecordLength.Text = string.Empty;
                RecordLength = 0;
            }
        }
    }
}
