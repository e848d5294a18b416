/*
 * Shows the data validation and data profiling switches of a destination item, and enables them
 * only when the item's layout has at least one regression-enabled field. The two public properties
 * read and write the item directly. RefreshView sets the enablement before it loads the check
 * boxes.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Map_Editors;

/// <summary>
///     Interaction logic for RegressionOptions.xaml.
/// </summary>
public partial class RegressionOptionsControlWPF
{
    public RegressionOptionsControlWPF()
    {
        InitializeComponent();
    }

    private DataflowItemDataDestination CurrentInsance => Action as DataflowItemDataDestination;

    public bool IsDataValidationEnabled
    {
        get => CurrentInsance.IsDataValidationEnabled;
        set => CurrentInsance.IsDataValidationEnabled = value;
    }

    public bool IsDataProfilingEnabled
    {
        get => CurrentInsance.IsDataProfilingEnabled;
        set => CurrentInsance.IsDataProfilingEnabled = value;
    }

    protected override void RefreshView()
    {
        base.RefreshView();

        _ModifiedByRefresh = true;

        EnableOrDisableOptions();

        dataValidationCheckBox.IsChecked = IsDataValidationEnabled;
        dataProfilingCheckBox.IsChecked = IsDataProfilingEnabled;
    }

    private void EnableOrDisableOptions()
    {
        regressionOptionsBox.IsEnabled = false;

        // With no item, layout or field list, the options stay disabled.
        if (CurrentInsance?.Layout?.Fields == null) return;

        // For example, if only the second of three fields is a BaseField with IsRegressionEnabled,
        // the box is enabled and the loop stops there.
        foreach (var field in CurrentInsance.Layout.Fields)
        {
            if (field is BaseField layoutField && layoutField.IsRegressionEnabled)
            {
                regressionOptionsBox.IsEnabled = true;
                break;
            }
        }
    }

    private void dataValidationCheckBox_Checked(object sender, EventArgs e)
    {
        // An indeterminate check state is stored as false.
        IsDataValidationEnabled = dataValidationCheckBox.IsChecked.GetValueOrDefault();
    }

    private void dataProfilingCheckBox_Checked(object sender, EventArgs e)
    {
        IsDataProfilingEnabled = dataProfilingCheckBox.IsChecked.GetValueOrDefault();
    }
}
