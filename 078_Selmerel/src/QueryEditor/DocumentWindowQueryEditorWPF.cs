/*
 * Hosts a SQL query editor in a WPF document window, builds its toolbar and Query menu, and runs
 * the editor's command batches against a database. ExecuteQueryAsync (through AsyncHelpers.Start)
 * and ExecuteQUery (on a new thread) both gather batches with GetCommandBatches, which makes sure
 * a connection exists. They then hand a QueryContext to ExecuteCommand, which runs each non-blank
 * batch either as a non-query or as a query that fills a DataSet, and reports every outcome
 * through the context's controller. The execution control is the shared state: its DbInfo,
 * Connection and text are read and written by the UI handlers and by the execution path. A
 * one-second timer keeps toolbar command states fresh until Closed disposes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Sql_Editor;
using ErrorInfo = Selmerel.Core.ErrorInfo;
using Timer = System.Windows.Forms.Timer;
using IDataObject = Selmerel.Core.IDataObject;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for DocumentWindowQueryEditorWPF.xaml
    /// </summary>
    public partial class DocumentWindowQueryEditorWPF : DocumentWindowEditorBaseWPF, IQueryEditorWindow, INeedSyntaxEditor
    {
        #region Fields
        /// <summary>
        /// Windows Forms timer with a one-second interval that drives Timer_Elapsed; it is created
        /// in the constructor and disposed in Closed.
        /// </summary>
        private readonly Timer Timer;
        /// <summary>
        /// Popup menu created in AddCommandsToMainMenu; it holds the connection submenu and the
        /// execute, cancel and data source browser links.
        /// </summary>
        private ToolBarPopupButtonCommand _QueryMenu;
        #endregion
        #region Constructors
        public DocumentWindowQueryEditorWPF(IDocumentWindow holder)
            :base(holder)
        {
            InitializeComponent();
            // Copies the execution control's text into the window now, and
            // ExecutionControl_TextChanged keeps it in step on every later change.
            Text = ExecutionControl.Text;
            ExecutionControl.TextChanged +=ExecutionControl_TextChanged;
            // Lets the window swap the AQL editor manager whenever the controller reports new
            // database info; Closed detaches this handler.
            ExecutionControl.Controller.CommandEditorDbInfoChanged += Controller_CommandEditorDbInfoChanged;

            CurrentMode = "QueryEditor";
            FileTypes = new[] { Selmerel.Core.FileType.SQLFile, Selmerel.Core.FileType.AQLFile };
            FileType = Localizable.DocDesc.SqlFile.DocWinStr;
            ImageSource = IconManager.GetImage(Localizable.Images.SQL16);
            // Editor resolves through ExecutionControl to its inner sqlEditor, so this must come
            // after InitializeComponent, which creates the XAML-named elements.
            _Editor = Editor;
            _Editor.OnSaving += Editor_OnSaving;
            
            SetLargeFileHandlingProperties();
			// Needs _toolBarQuery from the XAML to exist, which is also why it follows
			// InitializeComponent.
			BuildToolbar();
			
		    // Started after the toolbar is built so the first tick already has command links to
		    // refresh.
		    Timer = new Timer() {Interval = 1000};
		    Timer.Tick += Timer_Elapsed;
		    Timer.Start();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Falls back to SqlServer while no database info has been chosen; otherwise it reports the
        /// execution control's provider.
        /// </summary>
        public DataProviderType ProviderType{
            get
            {
                if (ExecutionControl.DbInfo == null) return DataProviderType.SqlServer;
                return ExecutionControl.ProviderType;
            }
        }
        /// <summary>
        /// Cast view of Editor used to reach the syntax editor and to set or clear the AQL editor
        /// manager.
        /// </summary>
        private SqlEditorWPF AqlEditor=>(SqlEditorWPF)Editor;

        [Browsable(false)]
        public SqlCommandEditorBase SqlEditor => ExecutionControl.Editor;

        /// <summary>
        /// Batches come as already split by the inner editor; GetCommandBatches reads them through
        /// a cast of Editor instead.
        /// </summary>
        public string[] CommandBatches => SqlEditor.sqlEditor.CommandBatches;

        [Browsable(false)]
        public bool IsQueryRunning => ExecutionControl.IsQueryRunning;

        public override EditorBaseWPF Editor
        {
            get
            {
                return SqlEditor.sqlEditor;
            }
        }

        public DatabaseInfo DbInfo
        {
            get => ExecutionControl.DbInfo;
            set => ExecutionControl.DbInfo= value;
        }

        public IDbConnection Connection
        {
            get => ExecutionControl.Connection;
            set => ExecutionControl.Connection = value;
        }

        #endregion
        #region Methods

        #region Events
        /// <summary>
        /// Re-evaluates the enabled state of every query toolbar link once a second, so buttons
        /// follow changes such as a query starting or ending.
        /// </summary>
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            if (_toolBarQuery!=null)
                IdeManager.Instance.RefreshEnabledDisabled(_toolBarQuery.CommandLinks);
        }
        /// <summary>
        /// Disposes the timer first so no refresh runs during teardown, then closes the connection
        /// and detaches the handler before the base close.
        /// </summary>
        public override void Closed()
        {
            // Dispose also stops the timer.
            Timer.Dispose();
            if (ExecutionControl!=null)
            {
                ExecutionControl.CloseConnection();
                ExecutionControl.Controller.CommandEditorDbInfoChanged -= Controller_CommandEditorDbInfoChanged;
            }
            base.Closed();
        }
        #endregion
        #region Private Helper Methods
        /// <summary>
        /// BarManager is assigned before the builder adds the query commands to the toolbar's
        /// links.
        /// </summary>
        private void BuildToolbar()
        {
            _toolBarQuery.BarManager = IdeManager.Instance.BarManager;
            var builder = new StandardToolbarBuilder();
            builder.BuildQueryToolBar(_toolBarQuery.CommandLinks);
        }

        /// <summary>
        /// Keeps the editor's language support in step with the provider: an AQL provider gets a
        /// new AqlEditorManagerWPF bound to the current DbInfo and raises DbInfoChanged, while any
        /// other provider clears the manager. With null DbInfo the manager is left as it was and
        /// the MRU is not touched. For a file-backed document the file is then recorded in the MRU
        /// list.
        /// </summary>
        private void Controller_CommandEditorDbInfoChanged(object sender, CommandEditorDbInfoEventArgs e)
        {
            var dbInfo = ExecutionControl.DbInfo;

            if (dbInfo == null)
                return;

            if (dbInfo.DataProvider.IsAqlProvider())
            {
                var aqlManager = new AqlEditorManagerWPF(AqlEditor.SyntaxEditor)
                {
                    DbInfo = ExecutionControl.DbInfo
                };

                AqlEditor.EditorManager = aqlManager;
                DbInfoChanged?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                AqlEditor.EditorManager = null;
            }

            if (!string.IsNullOrWhiteSpace(FilePath))
                ManageMru(FilePath, true);
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();
            // Adds the Wizard.RunSetting to QueryEditor.ExecuteQuery pairing after the base class
            // has attached the common commands.
            AttachCommand("Wizard.RunSetting", "QueryEditor.ExecuteQuery");
        }

		/// <summary>
		/// Batches and connection are gathered on the caller before the work is handed to
		/// AsyncHelpers.Start, so a missing connection stops the run before anything is started.
		/// </summary>
		public async Task ExecuteQueryAsync()
        {
            var commands = GetCommandBatches();
            if (commands == null) return;
            
            await AsyncHelpers.Start(() => 
                ExecuteCommand(
                        new QueryContext(
                            commands,
                            ExecutionControl.Controller,
                            ExecutionControl.Connection)
                                { DbInfo = ExecutionControl.DbInfo}));
        }
        /// <summary>
        /// Returns before the query finishes; the work runs on a dedicated thread and completion is
        /// signalled only through controller events.
        /// </summary>
        public void ExecuteQUery()
        {
            var commands = GetCommandBatches();
            if (commands == null) return;
            ExecuteAsync(
                    new QueryContext(commands, ExecutionControl.Controller, ExecutionControl.Connection) {DbInfo = ExecutionControl.DbInfo});
        }


        /// <summary>
        /// Returns null, so the caller does nothing, when the editor has no batches, no database is
        /// selected, or a connection cannot be opened. A connection opened here is stored on the
        /// execution control and reused by later runs.
        /// </summary>
        private string[] GetCommandBatches()
        {
            string[] commands = ((SqlEditorWPF)Editor).CommandBatches;
            if (commands == null || commands.Length == 0)
                return null;

            if (ExecutionControl.DbInfo == null)
                return null;

            if (ExecutionControl.Connection == null)
            {
                if (ExecutionControl.DbInfo != null)
                    ExecutionControl.Connection = OpenConnection(ExecutionControl.DbInfo);

                if (ExecutionControl.Connection == null)
                    return null;
            }
            return commands;
        }
        private void ExecuteAsync(QueryContext queryContext)
        {
            var thr = new Thread(ExecuteAsyncEntryPoint);
            thr.Start(queryContext);
        }
        private void ExecuteAsyncEntryPoint(object obj)
        {
            ExecuteCommand((QueryContext)obj);
        }
        /// <summary>
        /// Uses the context's connection, or opens a temporary one from DbInfo when the context has
        /// none. The finally block closes only that temporary connection and raises the
        /// run-completed event even when opening failed.
        /// </summary>
        private void ExecuteCommand(QueryContext context)
        {
            IDbConnection connection = context.Connection;
            try
            {
                try
                {
                    if (connection == null)
                        connection = context.DbInfo.CreateAndOpenConnection();
                }
                catch (DbProviderException exc)
                {
                    // Only DbProviderException is shown here and stored in context.Message; other
                    // exceptions still pass through the finally block and propagate.
                    InfoBoxWPF.ShowError(exc);
                    context.Message = exc.Message;
                    return;
                }
                ExecuteCommand(context.Commands.ToArray(), context, connection);
            }
			finally
			{
				// Example: a context built with a null connection that opened one from DbInfo
				// closes it here, while a context that brought its own open connection leaves it
				// open.
				if (context.Connection == null && connection != null && connection.State != ConnectionState.Closed)
					connection.Close();
			    context.Controller?.RaiseCommandCompled();
			}
		}
		
        /// <summary>
        /// Runs batches in order between SetQueryRunning(true) and SetQueryRunning(false). The
        /// first batch that throws is reported with an ErrorInfo, zero rows and no result, and the
        /// remaining batches are skipped.
        /// </summary>
        private void ExecuteCommand(IEnumerable<string> commands, QueryContext context, IDbConnection connection)
        {
            string[] FilterCommand(IEnumerable<string> cmds)
            {
                // Drops blank batches, so ["select 1", "  ", ""] runs a single command.
                return cmds.Where(cmd => !string.IsNullOrWhiteSpace(cmd)).ToArray();
            }
            
            try
            {
                context.Controller.SetQueryRunning(true);
                IDbProvider provider = context.DbInfo.GetProvider();
                DataSet result = null;
                foreach (string command in FilterCommand(commands))
                {
                    try
                    {
                        int recordsAffected;
                        // Classifies by leading keyword after trimming and lowercasing, and the
                        // keyword must be followed by a space. "  INSERT INTO t ..." runs as a
                        // non-query, while "delete\nfrom t" or "exec p" goes down the query path.
                        if (IsDml(command) || IsDdl(command))
                        {
                            // Non-queries report no DataSet in the completion event.
                            result = null;
                            recordsAffected = ExecuteNonQuery(connection, context, provider, command);
                        }
                        else
                        {
                            // Each query starts with a fresh DataSet; the record-reader path may
                            // replace it through the ref parameter.
                            result = new DataSet();
                            recordsAffected = ExecuteQuery(connection, context, provider, command, ref result);
                        }
                        context.Controller.RaiseCommandCompleted(command, null, recordsAffected, result);
                    }
                    catch (Exception exception)
                    {
                        context.Controller.RaiseCommandCompleted(command, new ErrorInfo(exception), 0, null);
                        break;
                    }
                }
            }
            finally
            {
                context.Controller.SetQueryRunning(false);
            }
        }
        /// <summary>
        /// Thin wrapper that passes the query straight to FillDataSet with the arguments reordered.
        /// </summary>
        private int ExecuteQuery(IDbConnection connection, QueryContext context, IDbProvider provider, string commandText, ref DataSet dataSet)
        {
            return FillDataSet(connection, context, ref dataSet, provider, commandText);
        }
        /// <summary>
        /// The command timeout, in seconds, comes from the execution control's DbInfo whenever the
        /// control exists, else from the context's DbInfo, else 90. The started event is raised
        /// with the configured command before it runs, and the provider's affected-row count is
        /// returned.
        /// </summary>
        private int ExecuteNonQuery(IDbConnection connection, QueryContext context, IDbProvider provider, string commandText)
        {
            using (var command = provider.CreateCommand(commandText, connection))
            {
                if (ExecutionControl != null)
                {
                    command.CommandTimeout = ExecutionControl.DbInfo.CommandTimeOut;
                }
                else if(context.DbInfo != null)
                {
                    command.CommandTimeout = context.DbInfo.CommandTimeOut;
                }
                else
                {
                    command.CommandTimeout = 90;
                }
                context.Controller.RaiseCommandStarted(command);
                return provider.ExecuteNonQuery(command);
            }
        }
        /// <summary>
        /// True when the trimmed text starts with "select" in any letter case; null or empty text
        /// gives false.
        /// </summary>
        protected bool IsSelect(string commandText)
        {
            if (string.IsNullOrEmpty(commandText)) return false;
            return commandText.Trim().ToLower().StartsWith("select");
        }
        private bool IsDml(string commandText)
        {
            if (string.IsNullOrEmpty(commandText))
                return false;
            commandText = commandText.Trim().ToLower();
            return commandText.StartsWith("insert ") || commandText.StartsWith("update ") || commandText.StartsWith("delete ");
        }
        private bool IsDdl(string commandText)
        {
            if (string.IsNullOrEmpty(commandText))
                return false;
            commandText = commandText.Trim().ToLower();
            return commandText.StartsWith("create ") || commandText.StartsWith("alter ") || commandText.StartsWith("drop ");
        }
        /// <summary>
        /// Uses the same timeout choice as ExecuteNonQuery. Hierarchical providers read through a
        /// data reader; all others use the provider's data adapter.
        /// </summary>
        private int FillDataSet(IDbConnection connection, QueryContext context, ref DataSet dataSet, IDbProvider provider, string commandText)
        {
            using (var command = provider.CreateCommand(commandText, connection))
            {
                if (ExecutionControl != null)
                {
                    command.CommandTimeout = ExecutionControl.DbInfo.CommandTimeOut;
                }
                else if (context.DbInfo != null)
                {
                    command.CommandTimeout = context.DbInfo.CommandTimeOut;
                }
                else
                {
                    command.CommandTimeout = 90;
                }
                context.Controller.RaiseCommandStarted(command);

                // Hierarchical providers are read record by record into a tree-shaped DataSet. If
                // the reader is not a record reader, it fills the DataSet as the adapter path does,
                // without a second run.
                if (provider.SupportsHierarchicalQuery)
                {
                    using (IDataReader reader = provider.ExecuteReader(command))
                    {
                        // Record readers build a tree-shaped DataSet from their typed records
                        // instead of flat rows.
                        if (reader is IRecordReader recordReader)
                        {
                            return FillDataSetRecordReader(reader, recordReader, ref dataSet);
                        }
                        // Other readers fill a table named by the localized results string in the
                        // DataSet passed in.
                        return new ReaderDataAdapter().Fill(dataSet, Localizable.Strings.Results12, reader);
                    }
                }
                // Non-hierarchical providers go through a DbDataAdapter, which caps the row count.
                return FillDataSetAdapter(provider, command, ref dataSet);
            }
        }
        /// <summary>
        /// Buffers every record in memory before building the DataSet, with no row limit on this
        /// path. It returns the number of records read and replaces dataSet with the built one.
        /// </summary>
        private int FillDataSetRecordReader(IDataReader reader, IRecordReader recordReader, ref DataSet dataSet)
        {
            int totalRecords = 0;
            var records = new List<IDataObject>();
            while (reader.Read())
            {
                records.Add(recordReader.CurrentRecord);
                totalRecords++;
            }
            dataSet = BuildDataTable(recordReader.Meta, records);
            return totalRecords;
        }
        private int FillDataSetAdapter(IDbProvider provider, IDbCommand command, ref DataSet dataSet)
        {
            var adapter = (System.Data.Common.DbDataAdapter)provider.CreateDataAdapter();
            adapter.SelectCommand = (System.Data.Common.DbCommand)command;
            // Fills from record 0 up to the user's MaxResultRows into the localized results table
            // and returns the number of rows added.
            return adapter.Fill(dataSet, 0, UserOptions.Instance.MaxResultRows, Localizable.Strings.Results12);
        }

        /// <summary>
        /// Collects the object paths used across all records first, so the tree builder knows every
        /// column before any record is added.
        /// </summary>
        private DataSet BuildDataTable(IMetaObject meta, List<IDataObject> records)
        {
            var recordsArray = records.ToArray();
            var pathsUsed = ObjectPath.GetPathsUsed(recordsArray);
            var builder = new TreeDataSetBuilder(pathsUsed, PreviewColumnOptions.None);
            foreach (IDataObject record in recordsArray)
            {
                builder.Add(record);
            }

            return builder.DataSet;
        }

        #endregion
        #region ISelmerelDocumentWindow Members
        /// <summary>
        /// Only file-backed documents do anything here: the file name is set from the path and the
        /// project's default connection is tried.
        /// </summary>
        public override void PerformPostOpen()
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                return;
            }
            FileName = FilePath;
            SetConnection();
        }

        #endregion
        #region IQueryEditorWindow Members
        public event EventHandler<EventArgs> DbInfoChanged;
        #endregion
        #region Private Methods
        /// <summary>
        /// Attaches the project's default database to a freshly opened file. It stops if the
        /// project controller reports the file missing; with no controller the ?. yields null,
        /// which is not false, so it carries on. It acts only when there is no connection yet and a
        /// project is open. DbInfo is assigned and DbInfoChanged raised only after the connection
        /// opens.
        /// </summary>
        private void SetConnection()
        {
            if (JaldaLinContext.Client.ProjectController?.FileExists(FilePath) == false)
            {
                return;
            }

            if (ExecutionControl.Connection == null)
            {
                if (JaldaLinContext.Client.ProjectController?.CurrentProjectPath != null)
                {
                    // The cast requires the client's controller to be a concrete
                    // ProjectController; a missing default database leaves the window unconnected.
                    DatabaseInfo dbInfo = ((ProjectController)JaldaLinContext.Client.ProjectController)?.ProjectDefaultDbInfo;
                    if (dbInfo == null)
                        return;

                    ExecutionControl.Connection = OpenConnection(dbInfo);
                    if (ExecutionControl.Connection == null)
                        return;

                    ExecutionControl.DbInfo = dbInfo;
                    DbInfoChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Null dbInfo yields null without a message. Any failure while opening is shown in an
        /// error box owned by the window that hosts this control, and null is returned.
        /// </summary>
        private IDbConnection OpenConnection(DatabaseInfo dbInfo)
        {
            try
            {
                return dbInfo?.CreateAndOpenConnection();
            }
            catch (Exception exc)
            {
                InfoBoxWPF.ShowError(Window.GetWindow(this), exc);

                return null;
            }
        }

        private void DocumentWindowQueryEditor_DockChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The Query menu holds a Connection submenu, then execute, cancel and the data source
        /// browser, and is inserted at position 3 after the base menu items.
        /// </summary>
        protected override void AddCommandsToMainMenu()
        {
            base.AddCommandsToMainMenu();
            var builder = new ToolBarBuilderBase();	
            _QueryMenu = new ToolBarPopupButtonCommand("Query", "Query", Localizable.Menu.QueryAmp, -1);
            
            AddConnectionItems(builder, _QueryMenu);
            
            builder.AddLink(_QueryMenu.DefaultCommandLinks, "QueryEditor.ExecuteQuery", true);
            builder.AddLink(_QueryMenu.DefaultCommandLinks, "QueryEditor.CancelQuery");
            builder.AddLink(_QueryMenu.DefaultCommandLinks, "View.DataSourceBrowser");
            AddCommandToMenu(_QueryMenu, 3);
        }

        /// <summary>
        /// Builds the Connection submenu with connect, disconnect and change-connection links and
        /// appends it as one link of the Query menu.
        /// </summary>
        private void AddConnectionItems(ToolBarBuilderBase builder, ToolBarPopupButtonCommand queryMenu)
        {
            var connectionltem = new ToolBarPopupButtonCommand("QueryEditor", "Connection", Localizable.Menu.Connection, -1);
            builder.AddLink(connectionltem.DefaultCommandLinks, "QueryEditor.Connect", true);
            builder.AddLink(connectionltem.DefaultCommandLinks, "QueryEditor.Disconnect");
            builder.AddLink(connectionltem.DefaultCommandLinks, "QueryEditor.ChangeConnection");
            queryMenu.DefaultCommandLinks.Add(connectionltem.CreateCommandLink());
        }
        
        /// <summary>
        /// Removes the Query menu by its "Query.Query" identifier after the base removals.
        /// </summary>
        protected override void RemoveCommandsFromMainMenu()
        {
            base.RemoveCommandsFromMainMenu();
            RemoveCommandFromMenu("Query.Query");
        }

        #endregion

        #region Eventhandlers
        private void ExecutionControl_TextChanged(object sender, EventArgs e)
		{
			Text = ExecutionControl.Text;
		}
		#endregion

		#region IQueryEditorWindow Members

		/// <summary>
		/// These IQueryEditorWindow members forward directly to the SqlEditor of the execution
		/// control.
		/// </summary>
		public void Uncomment()
        {
            SqlEditor.Uncomment();
        }

        public void ShowSnippets()
        {
            SqlEditor.ShowSnippets();
        }

        public void ActivateInsertSnippet(Table table, IDbProvider provider)
        {
            SqlEditor.ActivateInsertSnippet(table, provider);
        }

        public void ActivateUpdateSnippet(Table table, IDbProvider provider)
        {
            SqlEditor.ActivateUpdateSnippet(table, provider);
        }

        public void ActivateDeleteSnippet(Table table, IDbProvider provider)
        {
            SqlEditor.ActivateDeleteSnippet(table, provider);
        }

        public void Comment()
        {
            SqlEditor.Comment();
        }

        #endregion
        #endregion
    }
}
