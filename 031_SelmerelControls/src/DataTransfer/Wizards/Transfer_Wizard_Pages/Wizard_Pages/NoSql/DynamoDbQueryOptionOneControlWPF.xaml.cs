/*
 * Edits the key conditions of a DynamoDB query on a DataflowItemDataSourceDynamoDb: the partition
 * key value, the sort key operator, one or two sort key values, and the sort direction. Assigning
 * DynamoDbSourceItemData pushes the item into the controls through RefreshView. The control
 * handlers then write user edits straight back into that same item. _Refreshing is raised for the
 * whole of RefreshView, so the text handlers ignore the TextChanged events caused by filling the
 * boxes. The item must therefore be assigned before any handler can run.
 */
using Selmerel.Core;
using Selmerel.NoSql.DynamoDbEnums;
using Selmerel.Transfer.Dataflow;

using System;
using Selmerel.BaseControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
    public partial class DynamoDbQueryOptionOneControlWPF : BaseUserControlWPF
    {
        private DataflowItemDataSourceDynamoDb _DynamoDbItemData;
        /// <summary>
        /// True only while RefreshView copies the item into the controls, so filled-in values are
        /// not written back as if the user had typed them.
        /// </summary>
        private bool _Refreshing;

        public DataflowItemDataSourceDynamoDb DynamoDbSourceItemData
        {
            get => _DynamoDbItemData;
            set
            {
                _DynamoDbItemData = value;
                // Every assignment, even of the same item again, repopulates all controls.
                RefreshView();
            }
        }

        public DynamoDbQueryOptionOneControlWPF()
        {
            InitializeComponent();
            // Default option set; RefreshView may replace it through SetSortKeyTypeCombobox once
            // an item is assigned.
            comboBoxSKTypes.EnumType = typeof(DynamoSortKeyOptions);
            textBoxPKValue.TextChanged += TextBoxPKValue_TextChanged;
            textBoxSKValue.TextChanged += TextBoxSKValue_TextChanged;
            textBoxSKValue2.TextChanged += TextBoxSKValue2_TextChanged;
            // Click rather than Checked is used, so RefreshView setting IsChecked does not reach
            // the handler and only user clicks write SortKeyOrderDesc.
            checkBoxSortDesc.Click += CheckBoxSortDesc_CheckedChanged;
            comboBoxSKTypes.SelectionChanged += ComboBoxSKTypes_SelectedIndexChanged;
        }

        private void TextBoxSKValue2_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            DynamoDbSourceItemData.SortKeyQueryValueBetween = textBoxSKValue2.Text;
        }

        /// <summary>
        /// Has no _Refreshing guard, so selections made while refreshing are written to SKType too,
        /// keeping SKType and the second box's visibility in step with the combo.
        /// </summary>
        private void ComboBoxSKTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            var currentEnumValue = comboBoxSKTypes.CurrentEnumValue;
            if (currentEnumValue != null)
            {
                _DynamoDbItemData.SKType = (DynamoSortKeyOptions)currentEnumValue;
                // Only Between takes a second value, for example a range from A to M, so the
                // second box is shown just for that operator.
                if ((DynamoSortKeyOptions)currentEnumValue == DynamoSortKeyOptions.Between)
                    textBoxSKValue2.Visibility = System.Windows.Visibility.Visible;
                else
                    textBoxSKValue2.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void CheckBoxSortDesc_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSortDesc.IsChecked.GetValueOrDefault())
                _DynamoDbItemData.SortKeyOrderDesc = true;
            else
                _DynamoDbItemData.SortKeyOrderDesc = false;

            // A direction change, unlike the value edits, also calls SetPartiqlEditor on the item.
            _DynamoDbItemData.SetPartiqlEditor();
        }

        private void TextBoxSKValue_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            DynamoDbSourceItemData.SortKeyQueryValue = textBoxSKValue.Text;
        }

        private void TextBoxPKValue_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            DynamoDbSourceItemData.PartitionKeyQueryValue = textBoxPKValue.Text;
        }
		
        private void SetSortKeyTypeCombobox()
        {
            // A true SortKeyDatatype swaps in the option set without BeginsWith; false or null
            // keeps the full DynamoSortKeyOptions set.
            if (DynamoDbSourceItemData.SortKeyDatatype.GetValueOrDefault())
                comboBoxSKTypes.EnumType = typeof(DynamoSortKeyOptionsWithoutBeginsWith);
            else
                comboBoxSKTypes.EnumType = typeof(DynamoSortKeyOptions);
        }

        private void RefreshView()
        {
            _Refreshing = true;
            // The enum type is set first, so the stored SKType is then selected among the right
            // options.
            SetSortKeyTypeCombobox();
            PopulateComboBoxSKTypes();

            // Without a sort key name the whole sort key group is collapsed and its boxes are left
            // untouched.
            if (string.IsNullOrEmpty(DynamoDbSourceItemData.CheckSortKey))
                groupBoxSortKey.Visibility = System.Windows.Visibility.Collapsed;
            else
            {
                groupBoxSortKey.Visibility = System.Windows.Visibility.Visible;
                labelSKFieldName.Content = DynamoDbSourceItemData.CheckSortKey.ToString();
                textBoxSKValue.Text = DynamoDbSourceItemData.SortKeyQueryValue;
                // The second sort value is loaded only for Between; otherwise textBoxSKValue2
                // keeps whatever text it had.
                if (_DynamoDbItemData.SKType.Value == DynamoSortKeyOptions.Between)
                    textBoxSKValue2.Text = DynamoDbSourceItemData.SortKeyQueryValueBetween;
            }

            checkBoxSortDesc.IsChecked = DynamoDbSourceItemData.SortKeyOrderDesc.GetValueOrDefault();

            labelPKFieldName.Content = DynamoDbSourceItemData?.CheckPartitionKey.ToString();
            textBoxPKValue.Text = DynamoDbSourceItemData?.PartitionKeyQueryValue;

            _Refreshing = false;
        }

        private void PopulateComboBoxSKTypes()
        {
            // A stored operator is restored. With none, the first option is selected and the
            // handler is called directly, so the item gets that default SKType before RefreshView
            // reads SKType.Value.
            if (DynamoDbSourceItemData.SKType != null)
                comboBoxSKTypes.CurrentEnumValue = DynamoDbSourceItemData.SKType;
            else
            {
                comboBoxSKTypes.SelectedIndex = 0;
                ComboBoxSKTypes_SelectedIndexChanged(comboBoxSKTypes, EventArgs.Empty);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.groupBoxPartitionKey.Header = Localizable.Controls.PartitionKey_GroupBox;
            this.groupBoxSortKey.Header = Localizable.Controls.SortKey_GroupBox;

            this.labelPKField.Content = Localizable.Controls.PartitionKey_Field;
            this.labelPKValue.Content = Localizable.Controls.PartitionKey_Value;

            this.labelSKField.Content = Localizable.Controls.SortKey_Field;
            this.labelSKValue.Content = Localizable.Controls.SortKey_Value;

            this.checkBoxSortDesc.Content = Localizable.Controls.SortDesc_Checkbox;
        }
    }
}
