/*
 * Edits a delimited parser's settings: the data pattern, the field, record, field-value and array
 * delimiters, the quote character and whether the first row holds headers. Each control's change
 * handler writes its value straight into the edited action. The delimiter boxes are wired to both
 * selection and text changes, so typed values are stored too. RefreshView loads every control from
 * the action under the _ModifiedByRefresh flag, which the handlers check so that loading is not
 * echoed back. The chosen data pattern decides which option panels are visible through
 * HandleEnablingDisabling, which runs after each refresh and each pattern change.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Parser_Editors
{
    /// <summary>
    /// Interaction logic for DelimitedParserOptionsEditorWPF.xaml
    /// </summary>
    public partial class DelimitedParserOptionsEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public DelimitedParserOptionsEditorWPF()
        {
            _ModifiedByRefresh = true;

            InitializeComponent();
            comboBoxFieldDelimiter.SelectionChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
            // Wiring TextChanged to the same handler as SelectionChanged means a delimiter typed
            // by hand is stored just like one picked from the list.
            comboBoxFieldDelimiter.TextChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
            enumComboBoxParseDataPattern.SelectionChanged += enumComboBoxParseDataPattern_SelectedIndexChanged;
            comboBoxQuoteChar.SelectionChanged += comboBoxQuoteChar_SelectedIndexChanged;
            comboBoxQuoteChar.TextChanged += comboBoxQuoteChar_TextChanged;
            comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            // Click is used because in WPF it is raised by user clicks and not by setting
            // IsChecked in code, so the assignment in RefreshView does not fire it.
            checkBoxFirstRowHeader.Click += checkBoxFirstRowHeader_CheckedChanged;
            comboBoxArraySeparator.SelectionChanged += comboBoxArraySeparator_SelectedIndexChanged;
            comboBoxArraySeparator.TextChanged += comboBoxArraySeparator_SelectedIndexChanged;
            comboBoxFieldValueDelimiter.SelectionChanged += comboBoxFieldValueDelimiter_SelectedIndexChanged;
            comboBoxFieldValueDelimiter.TextChanged += comboBoxFieldValueDelimiter_SelectedIndexChanged;

            _ModifiedByRefresh = false;

        }

        /// <summary>
        /// This is the typed view of the edited action, used by every handler and by the panel
        /// visibility logic.
        /// </summary>
        DataflowItemDataDelimitedParser ParserObject => Action as DataflowItemDataDelimitedParser;

        private void enumComboBoxParseDataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any exception from updating the action is shown as an error toast instead of
            // escaping the event handler.
            try
            {
                if (_ModifiedByRefresh)
                    return;
                // Leaving MultipleRecords resets the record delimiter to <CR><LF> in both the
                // action and its box before the new pattern is stored. The flag is not raised
                // here, so the box's own handlers may store that same value again.
                if (ParserObject.DataPattern == ParserDataPattern.MultipleRecords && (ParserDataPattern)enumComboBoxParseDataPattern.CurrentEnumValue != ParserDataPattern.MultipleRecords)
                {
                    ParserObject.RecordDelimiter = "<CR><LF>";
                    comboBoxRecordDelimiter.Delimiter = "<CR><LF>";
                };
                ParserObject.DataPattern = (ParserDataPattern)enumComboBoxParseDataPattern.CurrentEnumValue;
                // Panels are updated only after DataPattern is stored, because the visibility
                // logic reads the pattern from the action rather than from the box.
                HandleEnablingDisabling();
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }

        }
        
        /// <summary>
        /// Collapses all three option panels, then shows only those that fit the current pattern.
        /// SingleRecord shows the field delimiter panel, MultipleRecords adds the multiple-record
        /// panel, FieldArrays shows the array values panel, and any other pattern leaves all three
        /// hidden.
        /// </summary>
        private void HandleEnablingDisabling()
        {
            panelFieldDelimiter.Visibility = panelMultipleRecords.Visibility = panelArrayValues.Visibility = System.Windows.Visibility.Collapsed;

            switch (ParserObject.DataPattern)
            {
                case ParserDataPattern.SingleRecord:
                    panelFieldDelimiter.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ParserDataPattern.MultipleRecords:
                    panelFieldDelimiter.Visibility = panelMultipleRecords.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ParserDataPattern.FieldArrays:
                    panelArrayValues.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        private void comboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            ParserObject.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
        }

        private void comboBoxQuoteChar_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_ModifiedByRefresh)
                ParserObject.QuoteChar = comboBoxQuoteChar.SelectedQuoteChar;
        }

        /// <summary>
        /// Follows the same rule for typed quote characters as the builder editor. Blank text
        /// stores '\0', a single character is stored, and longer text shows a message and restores
        /// the box to the stored quote without changing it.
        /// </summary>
        private void comboBoxQuoteChar_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (string.IsNullOrWhiteSpace(comboBoxQuoteChar.Text))
            {
                ParserObject.QuoteChar = '\0';
                return;
            }
            if (comboBoxQuoteChar.Text.Length > 1)
            {
                InfoBoxWPF.Show(Localizable.Messages.TextQualifierCanOnlyBeNullOrSingleCharacter.Text);

                // If resetting the text fires this handler again, the text is one character long,
                // so the same quote is stored once more.
                comboBoxQuoteChar.Text = new string(ParserObject.QuoteChar, 1);
            }
            else
            {
                ParserObject.QuoteChar = comboBoxQuoteChar.Text[0];
            }

        }

        private void comboBoxFieldValueDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            ParserObject.FieldValueDelimiter = comboBoxFieldValueDelimiter.Delimiter;
        }

        private void comboBoxArraySeparator_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            ParserObject.ArraySeparator = comboBoxArraySeparator.Delimiter;
        }


        private void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            ParserObject.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
        }

        private void checkBoxFirstRowHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            // An indeterminate (null) check state is stored as false.
            ParserObject.FirstRowHasHeaders = checkBoxFirstRowHeader.IsChecked.GetValueOrDefault() ;
        }

        protected override void RefreshView()
        {
            // The flag stays raised for the whole load, so none of the assignments below write
            // back to the action through the handlers.
            _ModifiedByRefresh = true;

            base.RefreshView();
            // EnumType is set before CurrentEnumValue, so the box is filled with the pattern
            // values before one is selected.
            enumComboBoxParseDataPattern.EnumType = typeof(ParserDataPattern);
            enumComboBoxParseDataPattern.CurrentEnumValue = ParserObject.DataPattern;
            comboBoxFieldDelimiter.Delimiter = ParserObject.FieldDelimiter;
            comboBoxQuoteChar.SelectedQuoteChar = ParserObject.QuoteChar;
            comboBoxRecordDelimiter.Delimiter = ParserObject.RecordDelimiter;
            checkBoxFirstRowHeader.IsChecked = ParserObject.FirstRowHasHeaders;
            comboBoxArraySeparator.Delimiter = ParserObject.ArraySeparator;
            comboBoxFieldValueDelimiter.Delimiter = ParserObject.FieldValueDelimiter;

            // This runs after the pattern is loaded, so panel visibility matches the refreshed
            // action.
            HandleEnablingDisabling();

            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label5.Content = Localizable.Controls.DelimitedParserOptionsEditor_label5_Text;
            label4.Content = Localizable.Controls.DelimitedParserOptionsEditor_label4_Text;
            label1.Content = Localizable.Controls.DelimitedParserOptionsEditor_label1_Text;
            label2.Content = Localizable.Controls.DelimitedParserOptionsEditor_label2_Text;
            checkBoxFirstRowHeader.Content = Localizable.Controls.DelimitedParserOptionsEditor_checkBoxFirstRowHeader_Text;
            labelParseDataPattern.Content = Localizable.Controls.DelimitedParserOptionsEditor_labelParseDataPattern_Text;
            label6.Content = Localizable.Controls.DelimitedParserOptionsEditor_label6_Text;
            label3.Content = Localizable.Controls.DelimitedParserOptionsEditor_label3_Text;
        }
    }
}
