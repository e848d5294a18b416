/*
 * Edits the histogram settings held in the plot properties of the current Action. RefreshView
 * copies the stored values into the controls while _ModifiedByRefresh is set, so the change events
 * this raises are ignored by every handler. After that, each handler writes one control's value
 * back into the properties. The auto-bins check box sets which controls are enabled: with it on,
 * only the binning-method combo is enabled; with it off, the radio buttons and the bin-count or
 * bin-width box are enabled. The bin count is kept within 2 to 100, and CanMoveNext blocks moving
 * on when the chosen field is not numeric.
 */
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls
{
    public partial class HistogramPropertiesControlWPF : PlotPropertiesControlWPF
    {
        /// <summary>
        /// Defaults to Histogram, but RefreshView decides whether the cumulative box is shown from
        /// PlotProperties.plotType, not from this property.
        /// </summary>
        public override PlotType PlotType { get; set; } = PlotType.Histogram;

        /// <summary>
        /// Evaluated on each access, and yields null when Action is null; an Action that does not
        /// implement ISupportsVisualization throws InvalidCastException. Callers dereference the
        /// result without a null check.
        /// </summary>
        private HistogramProperties PlotProperties => (HistogramProperties)((ISupportsVisualization)Action)?.PlotProperties;

        public HistogramPropertiesControlWPF()
        {
            InitializeComponent();

            // Checked and Unchecked go to the same handler so that a toggle in either direction
            // reaches the properties.
            numericUpDownBins.ValueChanged += numericUpDownBins_ValueChanged;
            checkBoxAutoBins.Checked += checkBoxAutoBins_Checked;
            checkBoxAutoBins.Unchecked += checkBoxAutoBins_Checked;
            enumComboBoxBinningMethod.SelectionChanged += enumComboBoxBinningMethod_SelectedIndexChanged;
            radioButtonBins.Checked += RadioButtonBins_CheckedChanged;
            radioButtonBins.Unchecked += RadioButtonBins_CheckedChanged;
            radioButtonBinWidth.Checked += RadioButtonBinWidth_CheckedChanged;
            radioButtonBinWidth.Unchecked += RadioButtonBinWidth_CheckedChanged;
            numericUpDownBinWidth.ValueChanged += NumericUpDownBinWidth_ValueChanged;
            checkBoxCumulativeHistogram.Checked += CheckBoxCumulativeHistogram_CheckedChanged;
            checkBoxCumulativeHistogram.Unchecked += CheckBoxCumulativeHistogram_CheckedChanged;
            comboBoxDataField.SelectionChanged += ComboBoxDataField_SelectedIndexChanged;
        }

        protected override void RefreshView()
        {
            // Suppress the events while refreshing the Choices in the drops downs. Otherwise this would cause observed focus to shift.
            _ModifiedByRefresh = true;

            // LayoutFields from the base class supplies the field names; the combo index is stored
            // in DataIndex.
            comboBoxDataField.ItemsSource = LayoutFields;

            if (comboBoxDataField.ItemsSource == null ||
                comboBoxDataField.Items.Count == 0)
            {
                // With no fields there is nothing to select, and the stored index and name stay as
                // they are.
                comboBoxDataField.SelectedIndex = -1;
            }
            else
            {
                var xAxisFieldName = PlotProperties.DataFieldName;

                // This for backwards compatibility.
                if (string.IsNullOrEmpty(xAxisFieldName))
                {
                    // An index past the end falls back to the first field; for example, DataIndex
                    // 5 with 3 fields selects 0 and stores 0. Storing the name as well means later
                    // refreshes take the name-based branch.
                    comboBoxDataField.SelectedIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
                    PlotProperties.DataIndex = PlotProperties.DataIndex >= comboBoxDataField.Items.Count ? 0 : PlotProperties.DataIndex;
                    PlotProperties.DataFieldName = LayoutFields[PlotProperties.DataIndex];
                }
                else
                {
                    (int comboBoxIndex, string actualFieldName) = GetFieldNameAndIndex(xAxisFieldName);

                    // GetFieldNameAndIndex maps the stored name to a combo index and the name it
                    // matched, and both are written back so that index and name agree.
                    PlotProperties.DataIndex = comboBoxIndex;
                    PlotProperties.DataFieldName = actualFieldName;
                    comboBoxDataField.SelectedIndex = PlotProperties.DataIndex;
                }
            }

            // Height holds the bin width, and the two radio buttons show the two states of
            // IsWidthDefined.
            numericUpDownBins.Value = PlotProperties.NumberOfBins;
            numericUpDownBinWidth.Value = PlotProperties.Height;
            radioButtonBins.IsChecked = !PlotProperties.IsWidthDefined;
            radioButtonBinWidth.IsChecked = PlotProperties.IsWidthDefined;

            // When the box is hidden and unchecked, no handler runs because the refresh flag is
            // set, so the stored IsCumulative is left unchanged.
            if (PlotProperties.plotType == PlotType.Histogram)
            {
                checkBoxCumulativeHistogram.Visibility = System.Windows.Visibility.Visible;
                checkBoxCumulativeHistogram.IsChecked = PlotProperties.IsCumulative;
            }
            else
            {
                checkBoxCumulativeHistogram.Visibility = System.Windows.Visibility.Collapsed;
                checkBoxCumulativeHistogram.IsChecked = false;
            }

            // EnumType has to be set before any value is assigned so the combo lists the
            // BinningMethod values. The stored method is then selected by its description text.
            enumComboBoxBinningMethod.EnumType = typeof(BinningMethod);
            enumComboBoxBinningMethod.CurrentEnumValue = BinningMethod.SquareRoot;

            checkBoxAutoBins.IsChecked = PlotProperties.isAutoBins;
            enumComboBoxBinningMethod.SelectedItem = EnumProcessor.GetDescription(typeof(BinningMethod), PlotProperties.binningMethod);

            // Sets the same enablement rules that checkBoxAutoBins_Checked applies when the user
            // toggles the box.
            if (checkBoxAutoBins.IsChecked == false)
            {
                enumComboBoxBinningMethod.IsEnabled = false;

                if (radioButtonBins.IsChecked == true)
                {
                    numericUpDownBins.IsEnabled = true;
                    numericUpDownBinWidth.IsEnabled = false;
                }
                else
                {
                    numericUpDownBins.IsEnabled = false;
                    numericUpDownBinWidth.IsEnabled = true;
                }
                radioButtonBins.IsEnabled = true;
                radioButtonBinWidth.IsEnabled = true;
            }
            else
            {
                enumComboBoxBinningMethod.IsEnabled = true;
                numericUpDownBins.IsEnabled = false;
                numericUpDownBinWidth.IsEnabled = false;
                radioButtonBins.IsEnabled = false;
                radioButtonBinWidth.IsEnabled = false;
            }
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Clamps the value, stores it, then resyncs the control. For example, an entry of 150 is
        /// clamped to 100 and 100 is stored. If the box is emptied, nothing is stored and SetText
        /// puts the stored count back, which raises this handler once more.
        /// </summary>
        protected virtual void numericUpDownBins_ValueChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            CheckWindowSizeLimit();
            if (numericUpDownBins.Value.HasValue && PlotProperties.NumberOfBins != numericUpDownBins.Value)
            {
                PlotProperties.NumberOfBins = (int)numericUpDownBins.Value.Value;
            }
            SetText();

            void SetText()
            {
                if (numericUpDownBins.Value != PlotProperties.NumberOfBins)
                    numericUpDownBins.Value = PlotProperties.NumberOfBins;
            }
        }

        /// <summary>
        /// Returns false after clamping and true for values from 2 to 100; an empty value also
        /// returns true because comparisons with null are false. The tooltip shows the localized
        /// limit message for 2000 ms.
        /// </summary>
        protected bool CheckWindowSizeLimit()
        {
            var toolTip = numericUpDownBins.ToolTip as ToolTip ?? new ToolTip();

            if (numericUpDownBins.Value < 2)
            {
                toolTip.Content = string.Format(Messages.ConfidenceIntervalMinLimit.Text, 2);
                ToolTipService.SetShowDuration(toolTip, 2000);
                ToolTipService.SetIsEnabled(numericUpDownBins, true);
                // The flag stops this write from re-entering numericUpDownBins_ValueChanged, which
                // then reads the clamped value.
                _ModifiedByRefresh = true;
                numericUpDownBins.Value = 2;
                _ModifiedByRefresh = false;
                return false;
            }

            if (numericUpDownBins.Value > 100)
            {
                toolTip.Content = string.Format(Messages.ConfidenceIntervalMaxLimit.Text, 100);
                ToolTipService.SetShowDuration(toolTip, 2000);
                ToolTipService.SetIsEnabled(numericUpDownBins, true);
                _ModifiedByRefresh = true;
                numericUpDownBins.Value = 100;
                _ModifiedByRefresh = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turning auto-bins on clears IsWidthDefined. Turning it off takes IsWidthDefined from
        /// whichever radio button is checked.
        /// </summary>
        protected virtual void checkBoxAutoBins_Checked(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.isAutoBins = checkBoxAutoBins.IsChecked.Value;

            if (checkBoxAutoBins.IsChecked == false)
            {
                enumComboBoxBinningMethod.IsEnabled = false;

                if (radioButtonBins.IsChecked.Value)
                {
                    numericUpDownBins.IsEnabled = true;
                    PlotProperties.IsWidthDefined = false;
                }
                else
                {
                    numericUpDownBinWidth.IsEnabled = true;
                    PlotProperties.IsWidthDefined = true;
                }
                radioButtonBins.IsEnabled = true;
                radioButtonBinWidth.IsEnabled = true;
            }
            else
            {
                enumComboBoxBinningMethod.IsEnabled = true;
                numericUpDownBins.IsEnabled = false;
                numericUpDownBinWidth.IsEnabled = false;
                radioButtonBins.IsEnabled = false;
                radioButtonBinWidth.IsEnabled = false;
                PlotProperties.IsWidthDefined = false;
            }
        }

        /// <summary>
        /// An empty selection passes. Otherwise the same index is used into both Action's
        /// Layout.Fields and LayoutFields, so the two lists must be in the same order. Only
        /// Integer, Real and Decimal fields pass.
        /// </summary>
        public override bool CanMoveNext()
        {
            if (comboBoxDataField.SelectedIndex < 0)
                return true;

            var dataType = ((DataflowItemDataDistributionPlots)Action).Layout.Fields[comboBoxDataField.SelectedIndex].DataType;

            if (!dataType.Equals(DataType.Integer)
                && !dataType.Equals(DataType.Real)
                && !dataType.Equals(DataType.Decimal))
            {
                var nonNumericField = LayoutFields[comboBoxDataField.SelectedIndex];
                WindowsControls.InfoBoxWPF.ShowError(string.Format(Messages.AnalyticsNonNumericData.Text, nonNumericField));

                return false;
            }

            return true;
        }

        public override bool CanMoveBack()
        {
            return true;
        }

        protected virtual void enumComboBoxBinningMethod_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            // CurrentEnumValue, not the selected description, supplies the stored method.
            PlotProperties.binningMethod = (BinningMethod)enumComboBoxBinningMethod.CurrentEnumValue;
        }

        /// <summary>
        /// Runs on both Checked and Unchecked, and each time it switches to bin-count mode and
        /// stores the current count.
        /// </summary>
        protected virtual void RadioButtonBins_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            numericUpDownBins.IsEnabled = true;
            numericUpDownBinWidth.IsEnabled = false;
            PlotProperties.IsWidthDefined = false;
            PlotProperties.NumberOfBins = (int)numericUpDownBins.Value.Value;
        }

        protected virtual void RadioButtonBinWidth_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            numericUpDownBinWidth.IsEnabled = true;
            numericUpDownBins.IsEnabled = false;
            PlotProperties.IsWidthDefined = true;
            // The bin width is stored in Height.
            PlotProperties.Height = (int)numericUpDownBinWidth.Value.Value;
        }

        protected virtual void NumericUpDownBinWidth_ValueChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            // This write is made without the refresh flag, so it re-enters the handler, which
            // stores 1; the outer call then finds Height already equal.
            if (numericUpDownBinWidth.Value < 1)
            {
                numericUpDownBinWidth.Value = 1;
            }
            // If the control holds a fraction such as 2.7, Height gets 2 and SetText writes 2 back
            // into the control.
            if (numericUpDownBinWidth.Value.HasValue && PlotProperties.Height != (int)numericUpDownBinWidth.Value)
            {
                PlotProperties.Height = (int)numericUpDownBinWidth.Value;
            }
            SetText();

            void SetText()
            {
                if (numericUpDownBinWidth.Value != PlotProperties.Height)
                    numericUpDownBinWidth.Value = PlotProperties.Height;
            }
        }

        protected virtual void CheckBoxCumulativeHistogram_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            PlotProperties.IsCumulative = checkBoxCumulativeHistogram.IsChecked.Value;
        }

        protected virtual void ComboBoxDataField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.DataIndex = comboBoxDataField.SelectedIndex;
            // With no selection, SelectedIndex is -1 and the as-cast yields a null name.
            PlotProperties.DataFieldName = comboBoxDataField.SelectedItem as string;
        }
    }
}
