/*
 * Lets the user edit the header shown for a data table item. RefreshView loads the header into the
 * title box under _ModifiedByRefresh, and typing writes it back.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Monitoring;

/// <summary>
///     Interaction logic for TablePropertiesControl.xaml
/// </summary>
public partial class TablePropertiesControlWPF
{
    /// <summary>
    /// This is a direct cast: Action must be a DataflowItemDataTable and its MetricProperties a
    /// TableMetricProperties, or InvalidCastException is thrown.
    /// </summary>
    private DataflowItemDataTable TableInstance => (DataflowItemDataTable)Action;

    public TablePropertiesControlWPF()
    {
        InitializeComponent();

        textBoxTitle.TextChanged += textBoxTitle_TextChanged;
    }

    private void textBoxTitle_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        ((TableMetricProperties)TableInstance.MetricProperties).Header = textBoxTitle.Text;
    }

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;

        textBoxTitle.Text = ((TableMetricProperties)TableInstance.MetricProperties).Header;

        _ModifiedByRefresh = false;
    }
}
