/*
 * Binds a delimited builder's settings (field delimiter, quote character and build operation type)
 * to three controls. Each change handler writes its control's value straight into the edited
 * action. RefreshView copies the action's values back into the controls. The shared
 * _ModifiedByRefresh flag is raised during construction and refresh, so the handlers ignore change
 * events caused by filling the controls and do not write those values back.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.CustomComboBox;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Parser_Editors
{
    /// <summary>
    /// Interaction logic for DelimitedBuilderOptionsEditorWPF.xaml
    /// </summary>
    public partial class DelimitedBuilderOptionsEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public DelimitedBuilderOptionsEditorWPF()
        {
            // The flag is raised before InitializeComponent and the event wiring, so any change
            // events fired while the controls are built are ignored.
            _ModifiedByRefresh = true;

            InitializeComponent();
            comboBoxFieldDelimiter.SelectionChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
            comboBoxQuoteChar.SelectionChanged += comboBoxQuoteChar_SelectedIndexChanged;
            enumComboBoxBuildOperationType.SelectionChanged += enumComboBoxBuildOperationType_SelectedIndexChanged;

            _ModifiedByRefresh = false;

        }

        /// <summary>
        /// This is the typed view of the edited action that every handler writes through, so the
        /// action must be a delimited builder item whenever a handler runs.
        /// </summary>
        DataflowItemDataDelimitedBuilder BuildedrObject => Action as DataflowItemDataDelimitedBuilder;

        private void comboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            BuildedrObject.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
        }

        private void comboBoxQuoteChar_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_ModifiedByRefresh)
                BuildedrObject.QuoteChar = comboBoxQuoteChar.SelectedQuoteChar;
        }

        /// <summary>
        /// Handles free text typed as the quote character. Blank or whitespace text clears the
        /// quote to '\0', and a single character is stored as is. Longer text shows a message and
        /// puts the box back to the stored quote, so typing ab while the stored quote is a double
        /// quote brings the double quote back.
        /// </summary>
        private void comboBoxQuoteChar_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (string.IsNullOrWhiteSpace(comboBoxQuoteChar.Text))
            {
                BuildedrObject.QuoteChar = '\0';
                return;
            }
            if (comboBoxQuoteChar.Text.Length > 1)
            {
                InfoBoxWPF.Show(Localizable.Messages.TextQualifierCanOnlyBeNullOrSingleCharacter.Text);

                // The stored quote is left unchanged here; resetting the text only brings the box
                // back in step with it.
                comboBoxQuoteChar.Text = new string(BuildedrObject.QuoteChar, 1);
            }
            else
            {
                BuildedrObject.QuoteChar = comboBoxQuoteChar.Text[0];
            }

        }

        private void enumComboBoxBuildOperationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            BuildedrObject.BuildOperationType = (BuildOperationType)enumComboBoxBuildOperationType.CurrentEnumValue;
        }

        protected override void RefreshView()
        {
            // The flag is raised first, so the assignments below, which may fire the selection
            // handlers, do not write the same values back to the action.
            _ModifiedByRefresh = true;

            base.RefreshView();
            comboBoxFieldDelimiter.Delimiter = BuildedrObject.FieldDelimiter;
            comboBoxQuoteChar.SelectedQuoteChar = BuildedrObject.QuoteChar;
            // EnumType is set before CurrentEnumValue, so the box already holds the enum's values
            // when one is selected.
            enumComboBoxBuildOperationType.EnumType = typeof(BuildOperationType);
            enumComboBoxBuildOperationType.CurrentEnumValue = BuildedrObject.BuildOperationType;

            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label5.Content = Localizable.Controls.DelimitedBuilderOptionsEditor_label5_Text;
            label4.Content = Localizable.Controls.DelimitedBuilderOptionsEditor_label4_Text;
            label1.Content = Localizable.Controls.DelimitedBuilderOptionsEditor_label1_Text;
            groupBoxBuilderOptions.Header = Localizable.Controls.DelimitedBuilderOptionsEditor_groupBoxBuilderOptions_Text;
            labelBuildOperationType.Content = Localizable.Controls.DelimitedBuilderOptionsEditor_labelBuildOperationType_Text;
        }
    }
}
