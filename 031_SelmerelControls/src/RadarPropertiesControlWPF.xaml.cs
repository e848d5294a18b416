/*
 * Edits the radar-chart settings of a distribution-plot action: whether the area is filled, which
 * layout field supplies the categories, and the fill opacity. RefreshView loads these into the
 * controls under the _ModifiedByRefresh guard, and the handlers store each user change. The
 * opacity box is enabled only while area fill is on. CanMoveNext requires the chosen category
 * field to be a string field.
 */
using System;
using Selmerel.Core;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for RadarPropertiesControlWPF.xaml
    /// </summary>
    public partial class RadarPropertiesControlWPF : PlotPropertiesControlWPF
    {
        public RadarPropertiesControlWPF()
        {
            InitializeComponent();
            // Checked and Unchecked share one handler, so both directions are stored.
            checkBoxRadarIncludeArea.Checked += CheckBoxRadarIncludeArea_CheckedChanged;
            checkBoxRadarIncludeArea.Unchecked += CheckBoxRadarIncludeArea_CheckedChanged;            
            comboBoxCategoryField.SelectionChanged += ComboBoxCategoryField_SelectedIndexChanged;
            selmerelNumericUpDownOpacity.ValueChanged += SelmerelNumericUpDownOpacity_ValueChanged;
        }

        private RadarProperties PlotProperties
        {
            get { return (RadarProperties)((DataflowItemDataDistributionPlots)Action).PlotProperties; }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            
            checkBoxRadarIncludeArea.IsChecked = PlotProperties.IncludeArea;

            comboBoxCategoryField.ItemsSource = LayoutFields;

            if (comboBoxCategoryField.ItemsSource == null || comboBoxCategoryField.Items.Count == 0)
            {
                comboBoxCategoryField.SelectedIndex = -1;
            }
            else
            {
                // An index past the end is reset to 0 and stored back, so a layout with 2 fields
                // and a stored CategoryIndex of 4 selects and keeps the first field.
                comboBoxCategoryField.SelectedIndex = PlotProperties.CategoryIndex >= comboBoxCategoryField.Items.Count ? 0 : PlotProperties.CategoryIndex;

                PlotProperties.CategoryIndex = PlotProperties.CategoryIndex >= comboBoxCategoryField.Items.Count ? 0 : PlotProperties.CategoryIndex;
            }

            // Opacity is kept as a decimal and converted to double for the numeric box.
            selmerelNumericUpDownOpacity.Value = (double)PlotProperties.Opacity;
            selmerelNumericUpDownOpacity.IsEnabled = checkBoxRadarIncludeArea.IsChecked.Value;
            
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Passes when no category is selected; otherwise a non-string field shows an error naming
        /// that field and blocks moving on.
        /// </summary>
        public override bool CanMoveNext()
        {
            if (comboBoxCategoryField.SelectedIndex < 0)
                return true;

            if (!((DataflowItemDataDistributionPlots)Action).Layout.Fields[comboBoxCategoryField.SelectedIndex].DataType.Equals(DataType.String))
            {
                var currentField = LayoutFields[comboBoxCategoryField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Messages.AnalyticsNumericData.Text, currentField));
                return false;
            }

            return true;
        }

        public override bool CanMoveBack()
        {
            return true;
        }

        private void CheckBoxRadarIncludeArea_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The opacity box follows the check box, so opacity can be edited only when the area
            // is drawn.
            PlotProperties.IncludeArea = checkBoxRadarIncludeArea.IsChecked.Value;
            selmerelNumericUpDownOpacity.IsEnabled = checkBoxRadarIncludeArea.IsChecked.Value;
        }

        private void ComboBoxCategoryField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.CategoryIndex = comboBoxCategoryField.SelectedIndex;
        }

        private void SelmerelNumericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Value is a nullable double and is empty when the box has been cleared; then nothing
            // is stored. The result is stored as a decimal.
            if (selmerelNumericUpDownOpacity.Value.HasValue)
                PlotProperties.Opacity = (decimal)selmerelNumericUpDownOpacity.Value.Value;
        }
    }
}
