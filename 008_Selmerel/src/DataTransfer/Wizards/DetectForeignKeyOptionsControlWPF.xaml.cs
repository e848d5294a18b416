/*
 * Edits the foreign-key detection options of a foreign-key workflow item. These cover whether to
 * match by primary key field name, whether length and data type must match exactly, and how tables
 * are sampled. RefreshView copies the stored options into the controls under _ModifiedByRefresh,
 * and each control's handler writes a user change straight back. Choosing a sampling type enables
 * only the inputs that type uses, sets their bounds, and replaces both stored numbers with that
 * type's defaults.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.DataTransfer.Wizards;

/// <summary>
/// Interaction logic for DetectForeignKeyOptionsControlWPF.xaml
/// </summary>
public partial class DetectForeignKeyOptionsControlWPF : BaseDataFlowItemEditorControlWPF
{
    private DataModelProfilerForeignKeysContext _CurrentInstance;

    /// <summary>
    /// Only a WorkflowItemDataDetectForeignKeys action supplies a context. Otherwise this returns
    /// null, and the lookup is tried again on the next call.
    /// </summary>
    private DataModelProfilerForeignKeysContext CurrentInstance
    {
        get
        {
            if (_CurrentInstance != null)
                return _CurrentInstance;

            _CurrentInstance = (Action as WorkflowItemDataDetectForeignKeys)?.ProfilerContext;

            return _CurrentInstance;
        }
    }

    public DetectForeignKeyOptionsControlWPF()
    {
        InitializeComponent();
        
        // Fills the combo from the SampleSizeType values, which CurrentEnumValue then reads and
        // writes.
        sampleSizeTypeComboBox.EnumType = typeof(SampleSizeType);

        // Click is raised by user clicks, not when RefreshView assigns IsChecked, so these
        // handlers react to user changes.
        checkBoxMatchByNameFirst.Click += CheckBoxMatchByNameFirstOnCheckedChanged;
        checkBoxSizesMustMatchExactly.Click += CheckBoxSizesMustMatchExactlyOnCheckedChanged;

        sampleSizeTypeComboBox.SelectionChanged += SampleSizeTypeComboBoxOnSelectedIndexChanged;
        sampleSizeValueNumericUpDown.ValueChanged += SampleSizeValueNumericUpDownOnValueChanged;
        useFullScanIfRowsLessThanValueNumericUpDown.ValueChanged += UseFullScanIfRowsLessThanValueNumericUpDownOnValueChanged;
    }

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        checkBoxMatchByNameFirst.IsChecked = CurrentInstance.ForeignKeyOptions.MatchByPrimaryKeyFieldName;
        checkBoxSizesMustMatchExactly.IsChecked = CurrentInstance.ForeignKeyOptions.MatchByPrimaryKeyLengthAndDataType;
        sampleSizeTypeComboBox.CurrentEnumValue = CurrentInstance.ForeignKeyOptions.SampleSizeType;
        SamplingOptionVisibility();
        // Defaults are applied first so the numeric bounds fit the stored type. The stored sample
        // size and threshold then overwrite the default values in the inputs.
        SetSamplingOptionDefaultValue();
        sampleSizeValueNumericUpDown.Value = CurrentInstance.ForeignKeyOptions.SampleSizeValue;
        useFullScanIfRowsLessThanValueNumericUpDown.Value = CurrentInstance.ForeignKeyOptions.DisablingSamplingForEntityIfCountLessThan;
        _ModifiedByRefresh = false;
    }

    private void CheckBoxMatchByNameFirstOnCheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        CurrentInstance.ForeignKeyOptions.MatchByPrimaryKeyFieldName = checkBoxMatchByNameFirst.IsChecked.Value;
    }

    private void SampleSizeTypeComboBoxOnSelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // A new sampling type discards the old numbers. For example, choosing Percent stores 100
        // as the sample size and 1000 as the full-scan threshold, while Count stores 1000 and 0.
        CurrentInstance.ForeignKeyOptions.SampleSizeType = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue;
        SamplingOptionVisibility();
        SetSamplingOptionDefaultValue();
        CurrentInstance.ForeignKeyOptions.SampleSizeValue = sampleSizeValue;
        CurrentInstance.ForeignKeyOptions.DisablingSamplingForEntityIfCountLessThan = disableSamplingVal;
    }

    private void CheckBoxSizesMustMatchExactlyOnCheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        CurrentInstance.ForeignKeyOptions.MatchByPrimaryKeyLengthAndDataType = checkBoxSizesMustMatchExactly.IsChecked.Value;
    }

    /// <summary>
    /// Defaults chosen by SetSamplingOptionDefaultValue for the current sampling type, kept so the
    /// type handler can copy them into the options.
    /// </summary>
    int sampleSizeValue, disableSamplingVal;

    /// <summary>
    /// The sample size input is enabled for Count and Percent, and the full-scan threshold only for
    /// Percent. The percentage label is Hidden rather than Collapsed, so it keeps its layout space.
    /// </summary>
    private void SamplingOptionVisibility()
    {
        sampleSizeValueLabel.IsEnabled = sampleSizeValueNumericUpDown.IsEnabled = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Count 
                                                                                        || (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent;
        useFullScanIfRowsLessThanLabel.IsEnabled = useFullScanIfRowsLessThanValueNumericUpDown.IsEnabled = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent;
        sampleSizeValuePercentageLabel.Visibility = (SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent ? Visibility.Visible : Visibility.Hidden;
    }

    /// <summary>
    /// Picks bounds and defaults by sampling type. NoSampling pins the range to 0..0 with both
    /// values 0. Count allows 10 up to double.MaxValue, with sample size 1000 and threshold 0.
    /// Percent allows 1..100, with sample size 100 and threshold 1000. For any other type, the
    /// bounds stay and the fields keep their previous values before being pushed into the inputs.
    /// </summary>
    private void SetSamplingOptionDefaultValue()
    {
        if ((SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.NoSampling)
        {
            sampleSizeValue = 0;
            disableSamplingVal = 0;
            sampleSizeValueNumericUpDown.Minimum = sampleSizeValueNumericUpDown.Maximum = 0;
        }
        if ((SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Count)
        {
            sampleSizeValueNumericUpDown.Minimum = 10;
            sampleSizeValueNumericUpDown.Maximum = double.MaxValue;
            sampleSizeValue = 1000;
            disableSamplingVal = 0;
        }
        if ((SampleSizeType)sampleSizeTypeComboBox.CurrentEnumValue == SampleSizeType.Percent)
        {
            sampleSizeValueNumericUpDown.Minimum = 1;
            sampleSizeValueNumericUpDown.Maximum = 100;
            sampleSizeValue = 100;
            disableSamplingVal = 1000;
        }

        sampleSizeValueNumericUpDown.Value = sampleSizeValue;
        useFullScanIfRowsLessThanValueNumericUpDown.Value = disableSamplingVal;
    }

    private void SampleSizeValueNumericUpDownOnValueChanged(object sender, EventArgs e)
    {
        // A cleared input (null) is ignored, leaving the stored value as it was. Otherwise the
        // value is cast to int, which drops any fractional part, so 12.7 becomes 12.
        if (_ModifiedByRefresh || sampleSizeValueNumericUpDown.Value == null)
            return;
        
        CurrentInstance.ForeignKeyOptions.SampleSizeValue = (int)sampleSizeValueNumericUpDown.Value.Value;
    }

    private void UseFullScanIfRowsLessThanValueNumericUpDownOnValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || useFullScanIfRowsLessThanValueNumericUpDown.Value == null)
            return;
        
        // The full-scan threshold follows the same rule: null is skipped, and the value is
        // truncated to int before it is stored.
        CurrentInstance.ForeignKeyOptions.DisablingSamplingForEntityIfCountLessThan = (int)useFullScanIfRowsLessThanValueNumericUpDown.Value.Value;
    }
}
