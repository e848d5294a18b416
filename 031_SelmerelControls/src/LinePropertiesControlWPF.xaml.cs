/*
 * Edits line-plot settings in the LineProperties of the current Action, using the same pattern as
 * the other property panels. RefreshView copies the stored values into the controls while
 * _ModifiedByRefresh is set, so the handlers ignore the events this raises. Each handler then
 * writes a single control's value back. The opacity box is enabled only while area fill is on, and
 * navigation in either direction is always allowed.
 */
using System;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for LinePropertiesControlWPF.xaml
    /// </summary>
    public partial class LinePropertiesControlWPF : PlotPropertiesControlWPF
    {
        /// <summary>
        /// Fixed to Line and has no setter.
        /// </summary>
        public override PlotType PlotType => PlotType.Line;

        /// <summary>
        /// A direct cast, so an Action of any other type throws InvalidCastException on access.
        /// </summary>
        private LineProperties PlotProperties => (LineProperties)((DataflowItemDataBasicPlots)Action).PlotProperties;

        public LinePropertiesControlWPF()
        {
            InitializeComponent();

            comboBoxXAxisField.SelectionChanged += ComboBoxXAxisField_SelectedIndexChanged;
            checkBoxLineIncludeArea.Checked += CheckBoxLineIncludeArea_CheckedChanged;
            checkBoxLineIncludeArea.Unchecked += CheckBoxLineIncludeArea_CheckedChanged;
            selmerelNumericUpDownOpacity.ValueChanged += SelmerelNumericUpDownOpacity_ValueChanged;
            checkBoxStepLines.Checked += CheckBoxStepLines_CheckedChanged;
            checkBoxStepLines.Unchecked += CheckBoxStepLines_CheckedChanged;
            checkBoxDashedLines.Checked += CheckBoxDashedLines_CheckedChanged;
            checkBoxDashedLines.Unchecked += CheckBoxDashedLines_CheckedChanged;
        }

        protected override void RefreshView()
        {
            // Suppress the events while refreshing the Choices in the drops downs. Otherwise this would cause observed focus to shift.
            _ModifiedByRefresh = true;

            comboBoxXAxisField.ItemsSource = LayoutFields;

            if (comboBoxXAxisField.ItemsSource == null ||
                comboBoxXAxisField.Items.Count == 0)
            {
                comboBoxXAxisField.SelectedIndex = -1;
            }
            else
            {
                var xAxisFieldName = PlotProperties.XAxisFieldName;

                // This for backwards compatibility.
                if (string.IsNullOrEmpty(xAxisFieldName))
                {
                    // An out-of-range stored index falls back to the first field; for example,
                    // XAxisIndex 4 with 2 fields selects 0 and stores 0. The name is stored too,
                    // so later refreshes take the name-based branch.
                    comboBoxXAxisField.SelectedIndex = PlotProperties.XAxisIndex >= comboBoxXAxisField.Items.Count ? 0 : PlotProperties.XAxisIndex;
                    PlotProperties.XAxisIndex = PlotProperties.XAxisIndex >= comboBoxXAxisField.Items.Count ? 0 : PlotProperties.XAxisIndex;
                    PlotProperties.XAxisFieldName = LayoutFields[PlotProperties.XAxisIndex];
                }
                else
                {
                    (int comboBoxIndex, string actualFieldName) = GetFieldNameAndIndex(xAxisFieldName);

                    // The resolved index and matched name are both stored so that they stay in
                    // agreement.
                    PlotProperties.XAxisIndex = comboBoxIndex;
                    PlotProperties.XAxisFieldName = actualFieldName;
                    comboBoxXAxisField.SelectedIndex = PlotProperties.XAxisIndex;
                }
            }

            checkBoxLineIncludeArea.IsChecked = PlotProperties.IncludeArea;
            // Opacity is stored as decimal, while the control works in double.
            selmerelNumericUpDownOpacity.Value = (double)PlotProperties.Opacity;
            // Opacity applies only to the filled area, so the box follows the include-area box.
            selmerelNumericUpDownOpacity.IsEnabled = checkBoxLineIncludeArea.IsChecked.Value;
            checkBoxStepLines.IsChecked = PlotProperties.StepLines;
            checkBoxDashedLines.IsChecked = PlotProperties.DashedLines;

            _ModifiedByRefresh = false;
        }

        private void ComboBoxXAxisField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            PlotProperties.XAxisIndex = comboBoxXAxisField.SelectedIndex;
            // Uses ToString on the selected item, so an empty selection throws here.
            PlotProperties.XAxisFieldName = comboBoxXAxisField.SelectedItem.ToString();
        }

        private void CheckBoxLineIncludeArea_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            PlotProperties.IncludeArea = checkBoxLineIncludeArea.IsChecked.Value;
            selmerelNumericUpDownOpacity.IsEnabled = checkBoxLineIncludeArea.IsChecked.Value;
        }

        private void SelmerelNumericUpDownOpacity_ValueChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The control's double is converted to decimal for the comparison. If the stored value
            // ends up different from the entry, SetText resets the control to it.
            if (PlotProperties.Opacity != Convert.ToDecimal(selmerelNumericUpDownOpacity.Value))
            {
                PlotProperties.Opacity = Convert.ToDecimal(selmerelNumericUpDownOpacity.Value);
            }

            SetText();

            void SetText()
            {
                if (Convert.ToDecimal(selmerelNumericUpDownOpacity.Value) != PlotProperties.Opacity)
                    selmerelNumericUpDownOpacity.Value = (double)PlotProperties.Opacity;
            }
        }

        private void CheckBoxStepLines_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.StepLines = checkBoxStepLines.IsChecked.Value;
        }

        private void CheckBoxDashedLines_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.DashedLines = checkBoxDashedLines.IsChecked.Value;
        }

        /// <summary>
        /// No field-type check is made for line plots.
        /// </summary>
        public override bool CanMoveNext()
        {
            return true;
        }

        public override bool CanMoveBack()
        {
            return true;
        }
    }
}
