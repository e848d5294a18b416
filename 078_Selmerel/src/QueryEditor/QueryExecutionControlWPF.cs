/*
 * Hosts a SQL editor and a results panel and keeps them tied to one TransferMonitor and one
 * database connection. The constructor first builds the monitor, whose setter subscribes the
 * results control and status bar. It then creates the editor for the current provider and starts a
 * timer that reports progress while a query runs. Setting DbInfo or Connection pushes the value
 * into the editor and rebuilds the title, and each title assignment raises TextChanged.
 * CloseConnection and ChangeConnection call these setters in a fixed order, so the final title and
 * the monitor events match the end state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.ServerManager;
using Selmerel.WindowsControls.Sql_Editor;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

/// <summary>
/// Represents the query and results panel of the <see cref="SqlCommandEditor"/>
/// </summary>
public partial class QueryExecutionControlWPF : BaseUserControlWPF
{


    /// <summary>
    /// Null until Connection is set; CloseConnection closes it through this field before the setter
    /// replaces it with null.
    /// </summary>
    private IDbConnection _Connection;
    private TransferMonitor _Controller;
    private DatabaseInfo _DbInfo;
    private object _Locker = new object();
    private float _CurrentPanelHeightRatio = 1.0f;
    private string _Text;
    /// <summary>
    /// Set by CloseConnection to the database info that was in use just before DbInfo was cleared,
    /// so the last database stays known after a disconnect.
    /// </summary>
    public DatabaseInfo PriorDbInfo;

    public QueryExecutionControlWPF()
    {
        InitializeComponent();

        // In design mode the monitor, editor and timer are left unset, so members that touch
        // Editor or Controller expect a runtime instance.
        if (DesignMode)
        {
            return;
        }
        Controller = new TransferMonitor();
        // DbInfo is still null here, so ProviderType yields default(DataProviderType) and the
        // editor starts with that provider; setting DbInfo later only changes Editor.ProviderType.
        CreateEditor(ProviderType);
        SetPanelHeightRatio();
        Timer.Start();
        Timer.Tick += Timer_Tick;
    }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>The text.</value>
    public string Text
    {
        get { return _Text; }
        set
        {
            _Text = value;

            if (TextChanged != null)
            {
                TextChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// This event is raised when text property is changed; <see cref="Text" /> to reflect the appropriate title.
    /// </summary>
    public event EventHandler TextChanged;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataProviderType ProviderType
    {
        // Falls back to the enum default when DbInfo is null or when the provider lookup gives
        // null.
        get { return DbInfo?.GetProvider().SqlProvider ?? default(DataProviderType); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TransferMonitor Controller
    {
        get { return _Controller; }
        set
        {
            _Controller = value;
            // A null monitor is stored without touching subscriptions, so controls subscribed to a
            // previous monitor stay attached to it.
            if (value == null)
            {
                return;
            }

            SubscribeControls();
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SqlCommandEditorBase Editor { get; private set; }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DatabaseInfo DbInfo
    {
        get { return _DbInfo; }
        set
        {
            _DbInfo = value;
            if (value != null)
            {
                // Editor and title are updated only for a non-null value, but the monitor is told
                // of every change, including the null set by CloseConnection.
                Editor.ProviderType = value.DataProvider;
                Text = GetTitle();
            }

            Controller?.RaiseCommandEditorDbInfoChanged(value);
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IDbConnection Connection
    {
        get { return _Connection; }
        set
        {
            _Connection = value;
            Editor.Connection = value;
            Text = GetTitle();
        }
    }

    public void Clean()
    {
        // Only the tick handler is detached; the timer itself is not stopped here.
        Timer.Tick -= Timer_Tick;
    }

    public void SubscribeMonitor()
    {
        queryResultControl.Subscribe(Controller);
        StatusBar.Subscribe(Controller);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        // Each tick during a query re-raises the monitoring update with the original start time,
        // not the time of the tick.
        if (Controller.IsQueryRunning)
        {
            Controller.RaiseCommandMonitoringUpdate(Controller.CommandStartTime);
        }
    }

    private void CreateEditor(DataProviderType value)
    {
        QueryPanel.Children.Clear();

        Editor = SqlCommandEditorFactory.Create(value);

        QueryPanel.Children.Add(Editor);

        Text = GetTitle();

        Editor.SelectionChanged += _Editor_SelectionChanged;
        Editor.FilePathChanged += Editor_FilePathChanged;
    }

    private void Editor_FilePathChanged(object sender, EventArgs e)
    {
        Text = GetTitle();
    }

    private string GetTitle()
    {
        string editorFilePath = Editor.FilePath;
        // A null FilePath makes the comparison null rather than false, so no extension is added;
        // otherwise a path such as "report" becomes "report.sql".
        if (Editor.FilePath?.Trim().EndsWith(".sql") == false)
        {
            editorFilePath = editorFilePath + ".sql";
        }

        // Validity is checked on the unmodified path, while the file name is taken from the path
        // with the extension added.
        if (Common.IsFilePathValid(Editor.FilePath))
        {
            editorFilePath = FilePath.GetFileName(editorFilePath);
        }

        // The database appears in the title only while the connection is open; for example server
        // "srv", database "db" and file "q.sql" give "srv.db - q.sql", or "db - q.sql" when the
        // server is empty.
        if (DbInfo != null && Connection != null && Connection.State == ConnectionState.Open)
        {
            if (string.IsNullOrEmpty(DbInfo.Server))
            {
                return DbInfo.Database + " - " + editorFilePath;
            }

            return DbInfo.Server + "." + DbInfo.Database + " - " + editorFilePath;
        }

        return string.Format(Localizable.Strings.NotConnectedP0, editorFilePath);
    }

    public void CloseConnection()
    {
        UnsubscribeControls();
        _Connection?.Close();
        Connection = null;
        // PriorDbInfo must be copied before DbInfo is set to null, or it would hold null.
        PriorDbInfo = DbInfo;
        DbInfo = null;
        Text = GetTitle();
    }

    public void SubscribeControls()
    {
        queryResultControl.Subscribe(_Controller);
        StatusBar.Subscribe(_Controller);
    }

    public void UnsubscribeControls()
    {
        queryResultControl.Unsubscribe();
        StatusBar.Unsubscribe();
    }

    public void ChangeConnection(DatabaseInfo dbInfo, IDbConnection connection)
    {
        // Each setter builds a title while the other value may still be stale, so the final call
        // is the one that sees both the new DbInfo and the new connection.
        DbInfo = dbInfo;
        Connection = connection;
        Text = GetTitle();
    }

    public void ShowResults(DataSet dataSet, int rowsReturned, string message)
    {
        queryResultControl.ShowResults(dataSet, rowsReturned, message);
    }

    private void _Editor_SelectionChanged(object sender, EventArgs e)
    {
        // Each editor selection change forwards the current caret position to the monitor when one
        // is set.
        var pos = Editor.sqlEditor.CurrentPosition;

        Controller?.RaiseCommandEditorPositionChanged(pos);
    }

    protected delegate void SetQueryRunningDelegate(bool flag);

    private void SetPanelHeightRatio()
    {
    }

    private void Panel_Resize(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Gets if a query is running.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsQueryRunning
    {
        get
        {
            // Controller is read once so that the null check and the flag read use the same
            // instance.
            var localController = Controller;
            return localController != null && localController.IsQueryRunning;
        }
        set
        {
            // Without a monitor the value is dropped and the getter keeps returning false.
            if (Controller != null)
            {
                Controller.IsQueryRunning = value;
            }
        }
    }

    public void CancelCommand()
    {
        Controller.CancelCommand();
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
    }
}
