/*
 * Shows what a TransferMonitor reports about command execution: a messages log on the first tab
 * and one grid tab per result after it. Subscribe attaches to the monitor's batch-start and
 * completion events. A new batch clears the log and all grid tabs, and each completed command
 * either adds a grid tab or writes messages. Public entry points that can be reached from another
 * thread marshal onto the UI dispatcher before touching the tab strip. Binary columns are replaced
 * with placeholder text before a data set is bound to its grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

/// <summary>
/// Represents the Query Results panel of the <see cref="QueryExecutionControlWPF"/>
/// </summary>
public partial class QueryResultControlWPF : BaseUserControlWPF
{
    private TransferMonitor _Controller;

    public QueryResultControlWPF()
    {
        InitializeComponent();

        if (DesignMode)
        {
            return;
        }
    }

    /// <summary>
    /// This function subscribes to the events of the command monitor
    /// </summary>
    /// <param name="controller">Command monitor</param>
    internal void Subscribe(TransferMonitor controller)
    {
        // Detaching any earlier monitor first keeps a re-subscribe from leaving handlers attached
        // to the old one.
        if (_Controller != null)
        {
            Unsubscribe();
        }

        _Controller = controller;

        _Controller.CommandBatchStarted += CommandBatchStarted;
        _Controller.CommandCompleted += CommandCompleted;
    }

    /// <summary>
    /// This function Un-subscribes monitoring events
    /// </summary>
    internal void Unsubscribe()
    {
        // Expects Subscribe to have set _Controller; the field keeps its value after detaching, so
        // a later Subscribe detaches from it again.
        _Controller.CommandBatchStarted -= CommandBatchStarted;
        _Controller.CommandCompleted -= CommandCompleted;
    }

    private void CommandBatchStarted(object sender, EventArgs args)
    {
        // A new batch removes the log text and every grid tab, so output from the previous batch
        // is gone before new results arrive.
        Clear();
    }

    private void CommandCompleted(object sender, CommandCompletionEventArgs args)
    {
        try
        {
            // Branches in priority order: a data set with tables wins over a message, a message
            // over a row count, and a negative count with neither falls through to a generic
            // success line; for example 5 rows with no tables and no message logs "5 record(s)
            // returned.".
            if (args.DataSet != null && args.DataSet.Tables.Count > 0)
            {
                AddData(args.CommandText, args.DataSet);
                logControlMessages1.AddLine($"{args.RowsProcessed} record(s) returned.");
                // The blank line separates the output of consecutive commands in the log.
                logControlMessages1.AddLine(string.Empty);
                ShowResultGridTab();
            }
            else if (!string.IsNullOrEmpty(args.Message))
            {
                logControlMessages1.AddLine(args.Message);
                if (!string.IsNullOrWhiteSpace(args.CommandText))
                {
                    logControlMessages1.AddLine(Localizable.Strings.Command1 + args.CommandText);
                }
                ShowMessageTab();
            }
            else if (args.RowsProcessed >= 0)
            {
                logControlMessages1.AddLine($"{args.RowsProcessed} record(s) returned.");
                ShowMessageTab();
            }
            else
            {
                logControlMessages1.AddLine(string.Format(Localizable.Strings.CommandCompletedSuccessfully));
            }
        }

        catch (Exception ex)
        {
            // A failure while rendering is shown to the user instead of propagating out of the
            // monitor's event.
            InfoBoxWPF.ShowError(ex);
        }
    }

    public void ShowMessageTab()
    {
        // Index 0 is the messages tab; grid tabs are added after it.
        InvokeChangeTab(0);
    }


    private void ShowResultGridTab()
    {
        // Switches to the first grid tab only when at least one grid tab exists beyond the
        // messages tab.
        if (tabStripResult.Items.Count > 1)
        {
            InvokeChangeTab(1);
        }
    }

    /// <summary>
    /// This procedure changes the tab to the specified index
    /// </summary>
    /// <param name="tabIndex">Represent the index of the tab to be navigated to</param>
    public void InvokeChangeTab(int tabIndex)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new ShowTabDelegate(ShowTab), new object[] { tabIndex });
        }
        else
        {
            ShowTab(tabIndex);
        }
    }

    public void ShowTab(int index)
    {
        tabStripResult.SelectedIndex = index;
    }

    public void ShowResults(DataSet dataSet, int rowsReturned, string message)
    {
        if (!Dispatcher.CheckAccess())
        {
            // ShowResults only selects a tab; it adds no grid, since grids arrive through AddData.
            Dispatcher.Invoke(new ShowResultsDelegate(PerformShowResults), dataSet, rowsReturned, message);
        }
        else
        {
            PerformShowResults(dataSet, rowsReturned, message);
        }
    }

    private delegate void ShowResultsDelegate(DataSet dataSet, int rowsReturned, string message);

    private delegate void ShowTabDelegate(int tabIndex);

    private void PerformShowResults(DataSet dataSet, int rowsReturned, string message)
    {
        if (dataSet != null && dataSet.Tables.Count > 0)
        {
            ShowResultGridTab();
        }
        else
        {
            ShowMessageTab();
        }
    }

    public void Clear()
    {
        // The log control dispatches its own clear, so only the tab removal needs marshaling here.
        logControlMessages1.Clear();
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new System.Action(ClearResultTabs));
        }
        else
        {
            ClearResultTabs();
        }
    }

    private delegate void AddDataDelegate(string commandText, DataSet dataSet);

    public void AddData(string commandText, DataSet dataSet)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new AddDataDelegate(PerformAddData), commandText, dataSet);
        }
        else
        {
            PerformAddData(commandText, dataSet);
        }
    }

    public void PerformAddData(string commandText, DataSet dataSet)
    {
        HierarchicalGrid grid1;

        ContentControl header = new ContentControl();
        // The header shows the command with whitespace collapsed in a box 200 wide, while the
        // tooltip keeps the full command text.
        header.Content = BuildTabHeaderText(commandText);
        header.ToolTip = commandText;
        header.Width = 200;

        TabItem tabPage1 = new TabItem();
        tabPage1.Header = header;

        grid1 = BuildGrid();
        if (grid1 == null)
        {
            return;
        }

        tabPage1.Content = grid1;
        tabStripResult.Items.Add(tabPage1);

        HandleDisplayOfBinaryColumns(grid1, dataSet);
    }

    private bool ChangeColumnDataType(DataTable table, string columnname, Type newtype)
        {
            // Returns false for a missing column, and true without changes when the type already
            // matches.
            if (table.Columns.Contains(columnname) == false)
                return false;
            var columntype = table.Columns[columnname].DataType;
            if (columntype == newtype)
                return true;
            try
            {
                DataColumn dc = new DataColumn(Localizable.Strings.temporary, newtype);
                table.Columns.Add(dc);
                // The replacement is added at the end and moved to the original's index, pushing
                // the original one place right; columns Id, Blob become Id, temporary, Blob.
                dc.SetOrdinal(table.Columns.IndexOf(columnname));
                foreach (DataRow dr in table.Rows)
                {
                    try
                    {
                        // Values are not converted: each cell gets "[null]" for DBNull and
                        // "[binary data]" otherwise, and a row that fails is skipped.
                        dr[dc] = (Convert.IsDBNull(dr[columnname])) ? "[null]" : "[binary data]";
                    }
                    catch
                    {
                    }
                }
                // Removing the original and renaming the replacement leaves Id, Blob again, with
                // Blob now holding strings at its old position.
                table.Columns.Remove(columnname);
                dc.ColumnName = columnname;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

    private void HandleDisplayOfBinaryColumns(HierarchicalGrid grid, DataSet dataSet)
    {
        foreach (DataTable table in dataSet.Tables)
        {
            // Column names and types are copied into a separate table, so the loop below does not
            // enumerate table.Columns while ChangeColumnDataType adds and removes columns in it.
            var newTable = new DataTable {
                TableName = table.TableName
            };

            foreach (DataColumn column in table.Columns)
            {
                newTable.Columns.Add(new DataColumn { ColumnName = column.ColumnName, DataType = column.DataType });
            }

            foreach (DataColumn newTableColumn in newTable.Columns)
            {
                if (newTableColumn.DataType == typeof(byte[])) //byte[]
                {
                    ChangeColumnDataType(table, newTableColumn.ColumnName, typeof(string));
                }
            }
        }

        BindGrid(grid, dataSet);
    }

    private void BindGrid(HierarchicalGrid grid, DataSet dataSet)
    {
        var mgr = new DataViewManager(dataSet);

        grid.DataSource = null;
        // The data source is cleared before the data set is assigned, so each call is a fresh
        // assignment even for the same data set.
        grid.DataSource = dataSet;
    }

    private string BuildTabHeaderText(string commandText)
    {
        string s = string.Empty;
        for (int i = 0; i < commandText.Length; i++)
        {
            char c = commandText[i];
            if (char.IsWhiteSpace(c))
            {
                // Each run of whitespace becomes one space, including a leading or trailing run;
                // "SELECT\r\n  *  FROM t" gives "SELECT * FROM t".
                if (s.Length == 0 || s[s.Length - 1] != ' ')
                {
                    s = s + " ";
                }
            }
            else
            {
                s = s + c;
            }
        }

        return s;
    }

    private void ClearResultTabs()
    {
        // Removes from the end down to index 1, so removal does not shift the tabs still to be
        // visited and the messages tab at 0 is kept.
        for (int i = tabStripResult.Items.Count - 1; i >= 1; i--)
        {
            tabStripResult.Items.RemoveAt(i);
        }
    }

    private HierarchicalGrid BuildGrid()
    {
        return new HierarchicalGrid();
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        // Only the messages tab header is localized here; grid tabs take their headers from the
        // command text.
        tabStripPageMessages.Header = Localizable.Controls.QueryResultControl_tabStripPageMessages_Text;
    }
}
