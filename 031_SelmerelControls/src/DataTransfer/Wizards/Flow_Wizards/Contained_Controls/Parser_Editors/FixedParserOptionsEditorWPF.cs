/*
 * Edits the options of a fixed-length parser or builder item: header row, multiple records, record
 * delimiter, record length, trimming of strings, and for builders the build operation type. Each
 * handler writes its control's value into the item or into its `FixedLayout`. `RefreshView` reads
 * the values back while `_ModifiedByRefresh` is set, so the handlers stay silent during that copy.
 * Record delimiter and record length are coupled. Committing a non-null delimiter resets the
 * length to 0, and the length box is enabled only while the delimiter is null.
 * `UpdateFieldControls` and `RefreshView` both apply that rule.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Parser_Editors
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class FixedParserOptionsEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public FixedParserOptionsEditorWPF()
        {
            InitializeComponent();

            // This will prevent the check box from being triggered when auto refresh occurs
            // enough for effectually using checkbox.checked
            checkBoxFirstRowHeader.Click += checkBoxFirstRowHeader_CheckedChanged;
            checkBoxMultipleRecords.Click += checkBoxMultipleRecords_CheckedChanged;
            comboBoxRecordDelimiter1.SelectionChanged += comboBoxRecordDelimiter1_SelectedIndexChanged;
            // Committing on `LostFocus` as well as on selection change writes the combo's current
            // `Delimiter` when the user leaves it, even if no selection change was raised.
            comboBoxRecordDelimiter1.LostFocus += ComboBoxRecordDelimiter1_LostFocus;        
            checkBoxTrimStrings.Click += checkBoxTrimStrings_CheckedChanged;
            enumComboBoxBuildOperationType.SelectionChanged += enumComboBoxBuildOperationType_SelectedIndexChanged;
            // These two settings offer a no-delimiter choice but no automatic one. The record
            // length box is editable only while `Delimiter` is null.
            comboBoxRecordDelimiter1.HasAutoDelimiterOption = false;
            comboBoxRecordDelimiter1.HasNoDelimiterOption = true;
            // Attached last, after the delimiter options are configured.
            textBoxFieldLength.TextChanged += textBoxFieldLength_TextChanged;

        }
        public TextBox TextBoxFieldLength => textBoxFieldLength;

        public ComboBoxRecordDelimiterWPF comboBoxRecordDelimiter => comboBoxRecordDelimiter1;
        /// <summary>
        /// The `as` cast yields null when `Action` is some other item type; the delimiter handlers
        /// check for that.
        /// </summary>
        private DataflowItemDataFixedLengthParser ParserObject { get { return Action as DataflowItemDataFixedLengthParser; } }
        private void checkBoxFirstRowHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                ParserObject.FirstRowHasHeaders = checkBoxFirstRowHeader.IsChecked.GetValueOrDefault();
            }
        }

        private void checkBoxMultipleRecords_CheckedChanged(object sender, EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                ParserObject.IsMultipleRecords = checkBoxMultipleRecords.IsChecked.GetValueOrDefault();
                // Re-evaluates whether the length box is enabled after the multiple-records flag
                // changes.
                UpdateFieldControls();
            }
        }

        private void checkBoxTrimStrings_CheckedChanged(object sender, EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                // Assumes the parser's layout is a `FixedLayout`.
                var fixedLayout = ParserObject.Layout as FixedLayout;
                fixedLayout.ReaderOptions.TrimStrings = checkBoxTrimStrings.IsChecked.GetValueOrDefault();
            }
            
        }

        /// <summary>
        /// Only reachable in practice for builders, because `RefreshView` shows the builder group
        /// only when `Action` is a `DataflowItemDataFixedLengthBuilder`.
        /// </summary>
        private void enumComboBoxBuildOperationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (Action as DataflowItemDataFixedLengthBuilder).BuildOperationType =
                (BuildOperationType)enumComboBoxBuildOperationType.CurrentEnumValue;
        }

        private void comboBoxRecordDelimiter1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (comboBoxRecordDelimiter1 == null || ParserObject == null)
                return;

            CommitRecordDelimiterToModel();
        }

        private void ComboBoxRecordDelimiter1_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (comboBoxRecordDelimiter1 == null || ParserObject == null)
                return;

            CommitRecordDelimiterToModel();
        }

        /// <summary>
        /// Example: picking a delimiter stores it, sets `RecordLength` to 0, shows "0" and disables
        /// the length box. Picking the no-delimiter choice stores null, keeps the current length
        /// and enables the box.
        /// </summary>
        private void CommitRecordDelimiterToModel()
        {
            string cellDelimiter = comboBoxRecordDelimiter1.Delimiter;

            ParserObject.RecordDelimiter = cellDelimiter;

            // When a delimiter is being used, RecordLength is reset to 0
            if (cellDelimiter != null)
            {
                var fixedLayout = ParserObject.Layout as FixedLayout;
                fixedLayout.RecordLength = 0;
                // This assignment fires `textBoxFieldLength_TextChanged` with the flag off, which
                // parses "0" and writes 0 again, so the model and the box agree.
                textBoxFieldLength.Text = "0";
            }

            UpdateFieldControls();
        }

        private void textBoxFieldLength_TextChanged(object sender, EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                // Failed parses leave 0, so text such as "" or "12a" stores a record length of 0.
                int.TryParse(textBoxFieldLength.Text, out var tmpRecordLength);
                var fixedLayout = ParserObject.Layout as FixedLayout;
                fixedLayout.RecordLength = tmpRecordLength;
            }
        }

        /// <summary>
        /// The flag is raised before `base.RefreshView()`, so control changes made by the base
        /// class are suppressed too.
        /// </summary>
        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            base.RefreshView();
            checkBoxFirstRowHeader.IsChecked = ParserObject.FirstRowHasHeaders;
            checkBoxMultipleRecords.IsChecked = ParserObject.IsMultipleRecords;

            comboBoxRecordDelimiter1.Delimiter = ParserObject.RecordDelimiter;

            // Same rule as `UpdateFieldControls`: length is editable only without a delimiter.
            if (comboBoxRecordDelimiter1.Delimiter == null)
                textBoxFieldLength.IsEnabled = true;
            else
                textBoxFieldLength.IsEnabled = false;

            var fixedLayout = ParserObject.Layout as FixedLayout;
            // Writing the text fires `TextChanged`, but the raised flag stops it from reaching the
            // layout.
            textBoxFieldLength.Text = (fixedLayout.RecordLength).ToString();

            // Trimming applies only to parsing, so the check box is hidden for builders.
            checkBoxTrimStrings.Visibility = Action is DataflowItemDataFixedLengthBuilder ? Visibility.Collapsed : Visibility.Visible;

            if (Action is DataflowItemDataFixedLengthBuilder)
            {
                groupBoxBuilderOptions.Visibility = Visibility.Visible;

                // The enum type is assigned on every builder refresh, followed by the item's
                // current value.
                enumComboBoxBuildOperationType.EnumType = typeof(BuildOperationType);
                enumComboBoxBuildOperationType.CurrentEnumValue = (Action as DataflowItemDataFixedLengthBuilder).BuildOperationType;
            }
            else
            {
                // The trim state is loaded only on the parser path, matching the check box being
                // visible only there.
                checkBoxTrimStrings.IsChecked = fixedLayout.ReaderOptions.TrimStrings;
                groupBoxBuilderOptions.Visibility = Visibility.Collapsed;
            }


            _ModifiedByRefresh = false;
        }

        private void UpdateFieldControls()
        {
            // The record length can only be edited when no record delimiter is used
            textBoxFieldLength.IsEnabled = comboBoxRecordDelimiter1.Delimiter == null;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            checkBoxFirstRowHeader.Content = Localizable.Controls.FixedParserOptionsEditor_checkBoxFirstRowHeader_Text;
            checkBoxMultipleRecords.Content = Localizable.Controls.FixedParserOptionsEditor_checkBoxMultipleRecords_Text;
            groupBoxBuilderOptions.Header = Localizable.Controls.FixedParserOptionsEditor_groupBoxBuilderOptions_Text;
            labelBuildOperationType.Content = Localizable.Controls.FixedParserOptionsEditor_labelBuildOperationType_Text;
            checkBoxTrimStrings.Content = Localizable.Controls.FixedParserOptionsEditor_checkBoxTrimStrings_Text;
            // The delimiter label reuses the delimited reader editor's record delimiter text.
            labelDelimiter.Content = Localizable.Controls.DelimitedReaderOptionsEditor_labelRecordDelimiter_Text;
            labelLength.Content = Localizable.Controls.labelLength;
        }

    }
}
