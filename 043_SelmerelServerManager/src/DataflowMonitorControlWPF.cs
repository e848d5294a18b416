/*
 * Builds a monitor control for dataflow jobs that holds a grid with four text columns and offers a
 * single grid view to the base monitor. The constructor creates the grid and columns.
 * LocalizeStrings reads these column fields to set their headers, so it relies on Initialize
 * having already run.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;
public class DataflowMonitorControlWPF : FlowMonitorControlWPF
{
    internal SelmerelDataGridWpf dataflowTaskGrid;

    internal DataGridTextColumn TaskName;

    internal DataGridTextColumn InputCount;

    internal DataGridTextColumn ProcessedCount;

    internal DataGridTextColumn ErrorCount;

    public DataflowMonitorControlWPF()
    {
        Initialize();
    }

    void Initialize()
    {
        // The columns are created here rather than in field initializers. The order of the Add
        // calls below sets their left-to-right order in the grid: name, input, processed, error.
        dataflowTaskGrid = new SelmerelDataGridWpf();
        TaskName         = new DataGridTextColumn();
        InputCount       = new DataGridTextColumn();
        ProcessedCount   = new DataGridTextColumn();
        ErrorCount       = new DataGridTextColumn();
        dataflowTaskGrid.Columns.Add(TaskName);
        dataflowTaskGrid.Columns.Add(InputCount);
        dataflowTaskGrid.Columns.Add(ProcessedCount);
        dataflowTaskGrid.Columns.Add(ErrorCount);
    }

    /// <summary>
    /// Each call returns a new one-element array holding a new dataflow grid view.
    /// </summary>
    internal override IJobMonitoringControl[] BuildViews()
    {
        IJobMonitoringControl[] views =
        {
            new DataflowMonitoringGridControlWPF(),
        };

        return views;
    }

    protected override void LocalizeStrings()
    {
        // Base strings come first. The four header assignments below throw if Initialize has not
        // created the columns.
        base.LocalizeStrings();
        TaskName.Header       = Localizable.Controls.DataflowMonitorControl_TaskName_HeaderText;
        InputCount.Header     = Localizable.Controls.DataflowMonitorControl_InputCount_HeaderText;
        ProcessedCount.Header = Localizable.Controls.DataflowMonitorControl_ProcessedCount_HeaderText;
        ErrorCount.Header     = Localizable.Controls.DataflowMonitorControl_ErrorCount_HeaderText;
    }
}
