/*
 * Edits the title, unit and input value type of a data card item's metric properties. The
 * constructor fills the type list and then attaches the handlers, and each handler writes its
 * control's value straight into the `CardMetricProperties` reached through `CardInstance`.
 * `RefreshView` copies those three values back into the controls while `_ModifiedByRefresh` is
 * set, so the change events it raises return early instead of writing the same values back.
 */
using Selmerel.BaseControls;
using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Monitoring
{
    public partial class CardPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public CardPropertiesControlWPF()
        {
            InitializeComponent();
            // The type list is filled before `SelectionChanged` is attached below, so adding items
            // can never reach the handler.
            FillDataTypeCombo();

            textBoxTitle.TextChanged += textBoxTitle_TextChanged;
            textBoxUnit.TextChanged += textBoxUnit_TextChanged;
            comboBoxDataTypes.SelectionChanged += comboBoxDataTypes_SelectedIndexChanged;
        }

        /// <summary>
        /// This is re-read from `Action` on every access, so the control always edits the item
        /// currently held by the base class. The direct cast means `Action` must be a
        /// `DataflowItemDataCard`.
        /// </summary>
        private DataflowItemDataCard CardInstance => ((DataflowItemDataCard)Action);

        private void textBoxTitle_TextChanged(object sender, EventArgs e)
        {
            // Programmatic text changes made by `RefreshView` land here too; the flag keeps them
            // from being written back into the model.
            if (_ModifiedByRefresh)
                return;

            ((CardMetricProperties)CardInstance.MetricProperties).Title = textBoxTitle.Text;
        }

        private void textBoxUnit_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ((CardMetricProperties)CardInstance.MetricProperties).Unit = textBoxUnit.Text;
        }

        /// <summary>
        /// The flag is raised for the whole copy because each assignment below fires its control's
        /// change handler.
        /// </summary>
        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            textBoxTitle.Text = ((CardMetricProperties)CardInstance.MetricProperties).Title;
            textBoxUnit.Text = ((CardMetricProperties)CardInstance.MetricProperties).Unit;
            comboBoxDataTypes.SelectedItem = ((CardMetricProperties)CardInstance.MetricProperties).InputValueType;

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// The items are `DataType` values rather than display strings, which lets the selection
        /// handler cast `SelectedItem` straight back to `DataType` and lets `RefreshView` select by
        /// value.
        /// </summary>
        private void FillDataTypeCombo()
        {
            comboBoxDataTypes.Items.Add(DataType.Integer);
            comboBoxDataTypes.Items.Add(DataType.Integer);
            comboBoxDataTypes.Items.Add(DataType.Integer);
            comboBoxDataTypes.Items.Add(DataType.Integer);
            comboBoxDataTypes.Items.Add(DataType.Boolean);
            comboBoxDataTypes.Items.Add(DataType.Decimal);
            comboBoxDataTypes.Items.Add(DataType.Real);
            comboBoxDataTypes.Items.Add(DataType.Real);
            comboBoxDataTypes.Items.Add(DataType.Decimal);
            comboBoxDataTypes.Items.Add(DataType.Date);
            comboBoxDataTypes.Items.Add(DataType.Time);
            comboBoxDataTypes.Items.Add(DataType.Date);
            comboBoxDataTypes.Items.Add(DataType.String);
        }

        /// <summary>
        /// Writes the chosen type into the metric properties unless the change came from
        /// `RefreshView`.
        /// </summary>
        private void comboBoxDataTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_ModifiedByRefresh)
                return;
            ((CardMetricProperties)CardInstance.MetricProperties).InputValueType = (DataType)comboBoxDataTypes.SelectedItem;
        }
    }
}
