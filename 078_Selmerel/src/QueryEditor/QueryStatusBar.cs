/*
 * WPF status bar for the query editor that shows the latest message, a progress bar, row and error
 * counts, elapsed time, connection details and the editor cursor position. The constructor builds
 * every item, so each label property is non-null afterwards. Subscribe attaches it to a
 * TransferMonitor, whose command, transfer and editor events drive the labels. _BatchStartTime is
 * shared between the batch-start and batch-completed handlers to time a whole batch. Visibility
 * changes are marshalled onto the UI thread through the Dispatcher, and the labels' Text setters
 * marshal on their own.
 */
using Selmerel.Core;
using Selmerel.ServerManager;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls.Sql_Editor;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

public class QueryStatusBar : StatusBar
{
    /// <summary>
    /// Set when a command batch starts and read when it completes, so the elapsed time covers the
    /// whole batch.
    /// </summary>
    private DateTime _BatchStartTime;
    /// <summary>
    /// The monitor currently subscribed to; Unsubscribe reads it, so it must be set before
    /// Unsubscribe is called.
    /// </summary>
    private TransferMonitor _EventManager;

    public QueryStatusBar()
    {
        SetProperties();
        BuildStatusStrip();
    }

    public StatusBarProgressBar ProgressBar { get; private set; }

    [Browsable(false)] public StatusLabelBase Message { get; private set; }

    public StatusLabelMonitoring RowCount { get; private set; }

    public StatusLabelMonitoring ErrorCount { get; private set; }

    public StatusLabelMonitoring ElapsedTime { get; private set; }

    public StatusLabelBase User { get; private set; }

    public StatusLabelBase Server { get; private set; }

    public StatusLabelBase Host { get; private set; }

    public StatusLabelBase Provider { get; private set; }

    public StatusLabelBase Role { get; private set; }

    public StatusLabelBase Database { get; private set; }

    public StatusLabelBase CommandCursorPosition { get; private set; }

    private void SetProperties()
    {
    }

    /// <summary>
    /// A null dbInfo resets every connection label to "None" and the row count to "0"; otherwise
    /// the connection fields are copied across.
    /// </summary>
    public void SetDbInfo(DatabaseInfo dbInfo)
    {
        if (dbInfo != null)
        {
            Database.Text = dbInfo.Database;

            // With Windows authentication the shown user is the local account name from
            // Environment.UserName, not the stored user; a null stored user shows as empty.
            User.Text = dbInfo.UseWindowsAuthentication ? Environment.UserName : dbInfo.User ?? string.Empty;

            Server.Text = dbInfo.Server;

            Provider.Text = EnumProcessor.GetDescription(typeof(DataProviderType), dbInfo.DataProvider);

            // Role and Host are overwritten only when non-empty, so an empty value leaves whatever
            // text the label held before.
            if (!string.IsNullOrEmpty(dbInfo.Role))
            {
                Role.Text = dbInfo.Role;
            }

            if (!string.IsNullOrEmpty(dbInfo.HostName))
            {
                Host.Text = dbInfo.HostName;
            }
        }
        else
        {
            Database.Text = none;
            Server.Text = none;
            User.Text = none;
            Provider.Text = none;
            Role.Text = none;
            Host.Text = none;
            // Only the null branch resets the row count; a new connection otherwise keeps the last
            // count.
            RowCount.Text = "0";
        }
    }

    #region Strip Builder

    private const string none = "None";
    private const string messageLabel = "Message";
    private const string rowCountLabel = "RowCount";

    /// <summary>
    /// Called by the constructor; items are added in display order, and calling it again would add
    /// a second set of items and repoint the properties to the new ones.
    /// </summary>
    public void BuildStatusStrip()
    {
        // message

        Message = BuildLabel(messageLabel, Strings.ErrorOrStatusMessage);
        Items.Add(Message);

        // progress bar
        ProgressBar = BuidProgressBar();
        Items.Add(ProgressBar);

        // rows returned/processed
        RowCount = BuildMonitoringLabel(rowCountLabel,
            Strings.RecordsReturnedprocessedByTheLatestOperation,
            MonitoringInfoType.RecordsProcessed);
        Items.Add(RowCount);
        RowCount.Foreground = Brushes.Green;

        // Error Count
        ErrorCount = BuildMonitoringLabel(Strings.ErrorCount1, Strings.RecordsWithErrors,
            MonitoringInfoType.ErrorCount);
        Items.Add(ErrorCount);
        // The error count stays hidden until a transfer starts; PerformSetForTransfer shows it and
        // PerformSetForEndTransfer hides it again.
        ErrorCount.Visibility = Visibility.Collapsed;
        ErrorCount.Foreground = Brushes.Red;

        // ElapsedTime
        ElapsedTime =
            BuildMonitoringLabel("ElapsedTime", Strings.ElapsedTime, MonitoringInfoType.ElapsedTime);
        Items.Add(ElapsedTime);

        // Provider
        Provider = BuildLabel("Provider", Strings.DatabaseProvider);
        Items.Add(Provider);

        // Role
        Role = BuildLabel("Role", Strings.Role);
        Items.Add(Role);

        // User
        User = BuildLabel("User", Strings.UserCurrentlyLoggedIn);
        Items.Add(User);

        // Server
        Server = BuildLabel("Server", Strings.CurrentlyConnectedServer);
        Items.Add(Server);

        // Host
        Host = BuildLabel("Host", Strings.CurrentlyConnectedHost);
        Items.Add(Host);

        // Database
        Database = BuildLabel("Database", Strings.CurrentlyConnectedDatabase);
        Items.Add(Database);

        // CommandCursorPosition
        CommandCursorPosition = BuildLabel("CommandCursorPosition", Strings.CurrentLineAndColumnPositionInCommandPanel);
        Items.Add(CommandCursorPosition);
    }

    private StatusBarProgressBar BuidProgressBar()
    {
        // The progress item starts collapsed and is shown only while a transfer runs.
        return new StatusBarProgressBar
        {
            Visibility = Visibility.Collapsed
        };
    }

    /// <summary>
    /// Both label builders set alignment and tooltip; the monitoring variant also records which
    /// MonitoringInfoType the label reports.
    /// </summary>
    public StatusLabelBase BuildLabel(string name, string toolTip)
    {
        return new StatusLabelBase
        {
            HorizontalContentAlignment = HorizontalAlignment.Left,
            VerticalContentAlignment = VerticalAlignment.Center,
            ToolTip = toolTip
        };
    }

    public StatusLabelMonitoring BuildMonitoringLabel(string name, string toolTip, MonitoringInfoType infoType)
    {
        return new StatusLabelMonitoring
        {
            HorizontalContentAlignment = HorizontalAlignment.Left,
            VerticalContentAlignment = VerticalAlignment.Center,
            ToolTip = toolTip,
            MonitoringInfoType = infoType,
        };
    }

    #endregion Strip Builder

    public void SetForTransfer()
    {
        // Transfer events may arrive on a worker thread, and WPF controls can only be touched from
        // their owning thread, so Dispatcher.Invoke runs the change synchronously on the UI
        // thread.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new Action(PerformSetForTransfer));
        }
        else
        {
            PerformSetForTransfer();
        }
    }

    public void PerformSetForTransfer()
    {
        ErrorCount.Visibility = Visibility.Visible;
        ProgressBar.Visibility = Visibility.Visible;
    }

    public void SetForEndTransfer()
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new Action(PerformSetForEndTransfer));
        }
        else
        {
            PerformSetForEndTransfer();
        }
    }

    public void PerformSetForEndTransfer()
    {
        ErrorCount.Visibility = Visibility.Collapsed;
        ProgressBar.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Shows only the job's name in the message label; progress is not touched here.
    /// </summary>
    public void RefreshView(IJobMonitoringInfo info)
    {
        Message.Text = info.Name;
    }

    public void SetStartLayoutBuilding()
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new Action(PerformSetStartLayoutBuilding));
        }
        else
        {
            PerformSetStartLayoutBuilding();
        }
    }

    private void PerformSetStartLayoutBuilding()
    {
        Message.Text = Strings.ScanningFileToDetermineDataTypesAndSizes;
    }

    public void SetEndLayoutBuilding()
    {
        Message.Text = string.Empty;
    }

    private void PerformSetEndLayoutBuilding()
    {
        Message.Text = string.Empty;
    }

    /// <summary>
    /// Subscribing again first detaches from the previous monitor, so handlers never fire from two
    /// monitors at once, or twice for one.
    /// </summary>
    internal void Subscribe(TransferMonitor eventManager)
    {
        if (_EventManager is not null)
        {
            Unsubscribe();
        }

        _EventManager = eventManager;

        _EventManager.CommandMonitoringUpdate += CommandMonitoringUpdate;
        _EventManager.CommandBatchStarted += CommandBatchStarted;
        _EventManager.CommandBatchCompleted += CommandBatchCompleted;
        _EventManager.CommandCompleted += CommandCompleted;

        _EventManager.TransferMonitoringUpdate += TransferMonitoringUpdate;
        _EventManager.TransferStarted += TransferStarted;
        _EventManager.TransferCompleted += TransferCompleted;
        _EventManager.CommandEditorPositionChanged += CommandEditorPositionChanged;
        _EventManager.CommandEditorDbInfoChanged += CommandEditorDbInfoChanged;
    }

    /// <summary>
    /// Must follow Subscribe; with no monitor set, _EventManager is null and the first line throws
    /// a NullReferenceException.
    /// </summary>
    internal void Unsubscribe()
    {
        _EventManager.CommandMonitoringUpdate -= CommandMonitoringUpdate;
        _EventManager.CommandBatchStarted -= CommandBatchStarted;
        _EventManager.CommandBatchCompleted -= CommandBatchCompleted;
        _EventManager.CommandCompleted -= CommandCompleted;

        _EventManager.TransferMonitoringUpdate -= TransferMonitoringUpdate;
        _EventManager.TransferStarted -= TransferStarted;
        _EventManager.TransferCompleted -= TransferCompleted;
        _EventManager.CommandEditorPositionChanged -= CommandEditorPositionChanged;
        _EventManager.CommandEditorDbInfoChanged -= CommandEditorDbInfoChanged;
    }

    private void CommandMonitoringUpdate(object sender, CommandMonitoringEventArgs args)
    {
        // Progress updates keep the elapsed label ticking from the running command's own start
        // time.
        UpdateExecutionTimeLabel(args.StartTime);
    }

    private void CommandBatchStarted(object sender, EventArgs args)
    {
        // Local clock time; subtracting it from DateTime.Now at completion gives the batch
        // duration.
        _BatchStartTime = DateTime.Now;
        Message.Text = Strings.QueryBatchRunning;
    }

    private void CommandBatchCompleted(object sender, EventArgs args)
    {
        Message.Text = Strings.QueryBatchCompleted;
        // Measured from _BatchStartTime, so the result spans the whole batch rather than one
        // command.
        UpdateExecutionTimeLabel(_BatchStartTime);
    }

    private void TransferMonitoringUpdate(object sender, TransferMonitorEventArgs args)
    {
        RefreshView(args.MonitoringInfo);
    }

    private void TransferStarted(object sender, TransferMonitorEventArgs args)
    {
        SetForTransfer();
    }

    private void TransferCompleted(object sender, TransferMonitorEventArgs args)
    {
        SetForEndTransfer();
    }

    private void CommandCompleted(object sender, CommandCompletionEventArgs args)
    {
        // A count of zero or less leaves the previous row count showing.
        if (args.RowsProcessed > 0)
        {
            RowCount.Text = args.RowsProcessed.ToString();
        }

        UpdateExecutionTimeLabel(args.StartTime);
    }

    private void CommandEditorPositionChanged(object sender, CommandEditorPositionEventArgs args)
    {
        UpdateCommandEditorPosition(args.Position);
    }

    private void CommandEditorDbInfoChanged(object sender, CommandEditorDbInfoEventArgs args)
    {
        SetDbInfo(args.DbInfo);
    }


    public void UpdateExecutionTimeLabel(DateTime startTime)
    {
        // Example: a start time 90 seconds ago gives a 90-second TimeSpan, which GetTimeSpanString
        // then formats.
        var duration = DateTime.Now - startTime;
        ElapsedTime.Text = duration.GetTimeSpanString();
    }

    private void ShowRowsReturned(int rowsReturned)
    {
        // Negative counts display as "0 rows".
        if (rowsReturned >= 0)
        {
            RowCount.Text = $"{rowsReturned} rows";
        }
        else
        {
            RowCount.Text = "0 rows";
        }
    }

    public void UpdateCommandEditorPosition(Position position)
    {
        CommandCursorPosition.Text = string.Format(Strings.LnP0ColP1, position.Line + 1, position.Character + 1);
    }
}
