/*
 * Hosts a QueryExecutionControl that owns the SQL editor, the connection and the result display,
 * and adds a query toolbar and main-menu entries around it. A run goes through GetCommandBatches,
 * which makes sure a connection is open. Each batch then runs on a pool task or a new thread and
 * is classed as DML/DDL or as a result-returning query. Every outcome is reported through the
 * controller's events, and the first failure stops the remaining batches. A one-second Windows
 * Forms timer refreshes the toolbar's enabled state. Opening a file attaches the project's default
 * database when no connection exists yet.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using System.Collections.Generic;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using DataProviderType = Selmerel.Core.DataProviderType;

namespace Selmerel.QueryEditor
{
	public class DocumentWindowQueryEditor : DocumentWindowEditorBase, IQueryEditorWindow
	{
		private ToolBarPopupButtonCommand _QueryMenu;
		private ToolBar toolBarQuery;
		/// <summary>
		/// Ticks on the UI thread, so Timer_Elapsed can touch toolbar controls; it is stopped only
		/// by disposal in Dispose.
		/// </summary>
		private readonly System.Windows.Forms.Timer Timer;
		
		public DocumentWindowQueryEditor()
		{
			InitializeComponent();

			if (DesignMode)
				return;

			// The window title follows ExecutionControl.Text, both now and on every later change.
			ExecutionControl.TextChanged += ExecutionControl_TextChanged;
			DockChanged += DocumentWindowQueryEditor_DockChanged;

			Text = ExecutionControl.Text;
			ExecutionControl.Controller.CommandEditorDbInfoChanged += Controller_CommandEditorDbInfoChanged;
			CurrentMode = "QueryEditor";

			FileTypes = FileTypes.Txt | FileTypes.Sql;
			FileType = Localizable.DocDesc.SqlFile.DocWinStr;
			// _Editor points at the execution control's SQL editor, so the save hookup and
			// large-file settings apply to that editor.
			_Editor = Editor;
			
			_Editor.OnSaving += Editor_OnSaving;
			SetLargeFileHandlingProperties();
			_Editor.Document.LexicalParsingEnabled = true;
			BuildToolbar();
			Timer = new System.Windows.Forms.Timer { Interval = 1000 };
			Timer.Tick += Timer_Elapsed;
			Timer.Start();
			Closed += DocumentWindowDataQueryEditor_Closed;
		}
		
		private void Timer_Elapsed(object sender, EventArgs e)
		{
			if (toolBarQuery != null)
				IdeManager.RefreshEnabledDisabled(toolBarQuery.CommandLinks);
		}

		public DatabaseInfo DbInfo
		{
			get => ExecutionControl.DbInfo;
			set => ExecutionControl.DbInfo = value;
		}
		public IDbConnection Connection
		{
			get => ExecutionControl.Connection;
			set => ExecutionControl.Connection = value;
		}
		/// <summary>
		/// Returns 0 when no database is chosen, so callers need no null check.
		/// </summary>
		public DataProviderType ProviderType => ExecutionControl.DbInfo == null ? 0 : ExecutionControl.ProviderType;

		public override EditorBase Editor => SqlEditor;
		/// <summary>
		/// The cast throws InvalidCastException if the execution control's editor is not a
		/// SqlEditor.
		/// </summary>
		public SqlEditor AqlEditor => (SqlEditor)Editor;
		[Browsable(false)]
		public SqlCommandEditorBase SqlEditor => ExecutionControl.Editor;
		[Browsable(false)]
		public QueryExecutionControl ExecutionControl { get; set; }

		public string[] CommandBatches => SqlEditor.CommandBatches;
		[Browsable(false)]
		public bool IsQueryRunning => ExecutionControl.IsQueryRunning;

		private void DocumentWindowDataQueryEditor_Closed(object sender,
			QuaneniaSoftware.UIStudio.Dock.TabbedMdiWindowEventArgs e)
		{
			// Closes the connection before disposing the control, and unhooks the controller event
			// so it no longer calls back into this window.
			if (ExecutionControl != null)
			{
				ExecutionControl.CloseConnection();
				this.ExecutionControl.Controller.CommandEditorDbInfoChanged -= Controller_CommandEditorDbInfoChanged;
				ExecutionControl.Dispose();
			}
		}

		private void BuildToolbar()
		{
			toolBarQuery.BarManager = new QuaneniaSoftware.UIStudio.Bar.BarManager();
			var builder = new StandardToolbarBuilder();
			builder.BuildQueryToolBar(toolBarQuery.CommandLinks);
			foreach (BarCommandLink cl in toolBarQuery.CommandLinks)
			{
				toolBarQuery.BarManager.Commands.Add(cl.CommandCore);
			}
		}

		private void Controller_CommandEditorDbInfoChanged(object sender, CommandEditorDbInfoEventArgs e)
		{
			var info = ExecutionControl.DbInfo;
			if (info == null)
				return;
			// AQL providers get a new editor manager bound to the current DbInfo; any other
			// provider clears it. In both cases the MRU entry is refreshed when a file is open.
			if (info.DataProvider.IsAqlProvider())
			{
				AqlEditor.EditorManager = new AqlEditorManager(Editor.SyntaxEditor)
				{
					DbInfo = ExecutionControl.DbInfo,
				};
				DbInfoChanged?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				AqlEditor.EditorManager = null;
			}

			if (!String.IsNullOrWhiteSpace(FilePath))
			{

				ManageMru(FilePath, true);
			}
		}

		/// <summary>
		/// Attaches the commands editors used in common.
		/// </summary>
		protected override void AttachCommonCommands()
		{
			base.AttachCommonCommands();
			AttachCommand("QueryEditor.ExecuteQuery", "QueryEditor.ExecuteQuery");
		}
		
		/// <summary>
		/// Executes the query asynchronously.
		/// </summary>
		public async Task ExecuteQueryAsync()
		{
			var commandBatches = GetCommandBatches();
            if (commandBatches == null)
                return;
            // The QueryContext is built inside the lambda, so ExecutionControl's connection and
            // DbInfo are read on the pool thread.
            await Task.Run(() =>
            {
                ExecuteCommand(new QueryContext(commandBatches, ExecutionControl.Controller, ExecutionControl.Connection)
                {
                    DbInfo = ExecutionControl.DbInfo
                });
            });
        }

		/// <summary>
		/// Executes the query.
		/// </summary>
		public void ExecuteQUery()
		{
			// Returns at once; the batches run on a new thread and results arrive only through
			// controller events.
			var commandBatches = GetCommandBatches();
			if (commandBatches == null)
				return;

			ExecuteAsync(new QueryContext(commandBatches, ExecutionControl.Controller, ExecutionControl.Connection)
			{
				DbInfo = ExecutionControl.DbInfo
			});
		}

		/// <summary>
		/// Returns null when there is no text to run, no database is chosen or no connection can be
		/// opened. A connection opened here is stored on ExecutionControl and reused by later runs.
		/// </summary>
		private string[] GetCommandBatches()
		{
			var batches = ((SqlEditor)Editor).CommandBatches;
			if (batches == null || batches.Length == 0)
				return null;
			if (ExecutionControl.DbInfo == null)
			{
				return null;
			}

			if (ExecutionControl.Connection == null)
			{
				if (ExecutionControl.DbInfo != null)
					ExecutionControl.Connection = OpenConnection(ExecutionControl.DbInfo);
				if (ExecutionControl.Connection == null)
				{
					return null;
				}
			}

			return batches;
		}

		
		private void ExecuteAsync(QueryContext queryContext)
		{
			Thread thread = new Thread(ExecuteAsyncEntryPoint);
			thread.Start(queryContext);
		}

		private void ExecuteAsyncEntryPoint(object obj)
		{
			ExecuteCommand((QueryContext) obj);
		}
		
		
		private void ExecuteCommand(QueryContext context)
		{
			// A connection opened here is private to this run: the finally block closes it only
			// when context.Connection was null. The controller's completion event is raised even
			// when opening fails.
			var connection = context.Connection;
			try
			{
				try
				{
					if (connection == null)
						connection = context.DbInfo.CreateAndOpenConnection();
				}
				catch (DbProviderException e)
				{
					InfoBox.ShowError(e);
					context.Message = e.Message;
					return;
				}

				ExecuteCommand(context.Commands.ToArray(), context, connection);
            }
			finally
			{
				if (context.Connection == null && connection != null && connection.State != ConnectionState.Closed)
					connection.Close();
                context.Controller?.RaiseCommandCompled();
            }
		}

		
		/// <summary>
		/// The running flag is set for the whole batch list and cleared in finally. For batches
		/// "insert…", "select…", "drop…", a failing select is reported with its ErrorInfo and the
		/// drop never runs.
		/// </summary>
		private void ExecuteCommand(string[] commands, QueryContext context,
			IDbConnection connection)
		{
			try
			{
				context.Controller.SetQueryRunning(true);
				var provider = context.DbInfo.GetProvider();
				DataSet ds = null;
				foreach (string commandText in commands)
				{
					try
					{
						int rows;
						// DML and DDL report a null DataSet with the affected row count;
						// everything else runs with a fresh DataSet.
						if (IsDml(commandText) || IsDdl(commandText))
						{
							ds = null;
							rows = ExecuteNonQuery(connection, context, provider, commandText);
						}
						else
						{
							ds = new DataSet();
							rows = ExecuteQuery(connection, context, provider, commandText, ref ds);
						}
						context.Controller.RaiseCommandCompleted(commandText, null, rows, ds);
					}
					catch (Exception e)
					{
						context.Controller.RaiseCommandCompleted(commandText, new ErrorInfo(e), 0, null);
						return;
					}
				}
			}
			finally
			{
				context.Controller.SetQueryRunning(false);
			}
		}

		private int ExecuteQuery(IDbConnection connection, QueryContext context, IDbProvider provider, string commandText, ref DataSet dataSet)
		{
			return FillDataSet(connection, context, ref dataSet, provider, commandText); 
		}

		private int ExecuteNonQuery(IDbConnection connection, QueryContext context, IDbProvider provider, string commandText)
		{
			using (var command = provider.CreateCommand(commandText, connection))
			{
				// Timeout comes from the execution control's DbInfo, else from the context's
				// DbInfo, else 90 seconds.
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
				return provider.ExecuteNonQuery(command);
			}
		}

		/// <summary>
		/// Returns whether the specified command text is a SELECT query.
		/// </summary>
		protected bool IsSelect(string commandText)
		{
			if (string.IsNullOrEmpty(commandText))
				return false;
			
			try
			{
				var statement = commandText.Trim().ToLower();
				return statement.StartsWith("select");
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns whether the specified command text is a DML query.
		/// </summary>
		protected bool IsDml(string commandText)
		{
			if (string.IsNullOrEmpty(commandText))
				return false;
			try
			{
				var statement = commandText.Trim().ToLower();
				return statement.StartsWith("insert ") || statement.StartsWith("update ") ||
					   statement.StartsWith("delete ");
			}
			catch
			{
				return false;
			}
			
		}

		/// <summary>
		/// Returns whether the specified command text is a DDL query.
		/// </summary>
		protected bool IsDdl(string commandText)
		{
			if (string.IsNullOrEmpty(commandText))
				return false;
			try
			{
				var statement = commandText.Trim().ToLower();
				return statement.StartsWith("create ") || statement.StartsWith("alter ") ||
					   statement.StartsWith("drop ");
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the records returned by a select query.
		/// </summary>
		private int FillDataSet(IDbConnection connection, QueryContext context, ref DataSet dataSet, IDbProvider provider,
							    string commandText)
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
				// Hierarchical providers return record objects turned into a tree DataSet. If the
				// reader is not an IRecordReader, it fills the DataSet as the adapter path does,
				// without a second run.
				if (provider.SupportsHierarchicalQuery)
				{
					using (var reader = provider.ExecuteReader(command))
					{
						if (reader is IRecordReader recordReader)
						{
							return FillDataSetRecordReader(reader, recordReader, ref dataSet);
						}
						// Readers that are not IRecordReader fill a "Results" table on the same
						// execution.
						return new ReaderDataAdapter().Fill(dataSet, "Results", reader);
					}
				}

				// Providers without hierarchical support run through a data adapter.
				return FillDataSetAdapter(provider, command, ref dataSet);
			}
		}

		/// <summary>
		/// Reads every row with no MaxResultRows cap and replaces the caller's DataSet with the
		/// tree DataSet from BuildDataTable.
		/// </summary>
		private int  FillDataSetRecordReader(IDataReader reader, IRecordReader recordReader, ref DataSet dataSet)
		{
			int rows = 0;
			var records = new List<IDataObject>();
			while (reader.Read())
			{
				records.Add(recordReader.CurrentRecord);
				rows++;
			}
			
			dataSet = BuildDataTable(recordReader.Meta, records);
			return rows;
		}
		
		private int FillDataSetAdapter(IDbProvider provider, IDbCommand command, ref DataSet dataSet)
		{		
			DbDataAdapter adapter = (DbDataAdapter) provider.CreateDataAdapter();
			
			adapter.SelectCommand = (DbCommand) command;
			
			// Starts at record 0, stops at MaxResultRows rows and returns the number of rows added
			// to "Results".
			return adapter.Fill(dataSet, 0, UserOptions.Instance.MaxResultRows, "Results");
		}

		protected DataSet BuildDataTable(IMetaObject meta, List<IDataObject> records)
		{
			var rows = records.ToArray();
			// The builder is seeded with the paths used across all records, so each record's
			// fields get columns before any rows are added.
			var builder = new TreeDataSetBuilder(ObjectPath.GetPathsUsed(rows), PreviewColumnOptions.None);
			foreach (var row in rows)
			{
				builder.Add(row);
			}

			return builder.DataSet;
		}

		public override void PerformPostOpen()
		{
			if (String.IsNullOrEmpty(FilePath))
				return;

			FileName = FilePath;
			// FileName is set before SetConnection, which checks FilePath against the current
			// project.
			SetConnection();
		}

		
		public event EventHandler<EventArgs> DbInfoChanged;

		private void SetConnection()
		{
			// Returns early only when a project controller exists and reports the file missing;
			// with no controller, the later CurrentProjectPath check leaves the connection alone.
			if (!JaldaLinContext.ProjectController?.FileExists(this.FilePath) == true)
			{
				return;
			}
			if (ExecutionControl.Connection == null)
			{
				if (JaldaLinContext.ProjectController?.CurrentProjectPath != null)
				{
					var dInfo = ((ProjectController)JaldaLinContext.ProjectController).ProjectDefaultDbInfo;
					if (dInfo == null)
						return;
					// DbInfo is stored and DbInfoChanged raised only after the project's default
					// connection has actually opened.
					ExecutionControl.Connection = OpenConnection(dInfo);
					if (ExecutionControl.Connection == null)
						return;
					ExecutionControl.DbInfo = dInfo;
					DbInfoChanged?.Invoke(this, EventArgs.Empty);
				}
				
			}
		}

		protected IDbConnection OpenConnection(DatabaseInfo dbInfo)
		{
			try
			{
				// A null dbInfo gives null; an open failure is shown to the user and also gives
				// null, so callers test only for null.
				return dbInfo?.CreateAndOpenConnection();
			}
			catch (Exception e)
			{
				InfoBox.ShowError(FindForm(), e);
				return null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Timer?.Dispose();
			}

			base.Dispose(disposing);
		}


		private void DocumentWindowQueryEditor_DockChanged(object sender, EventArgs e)
		{
			if (DockManager?.HostContainerControl?.FindForm() != null)
			{
				// Keeps the execution control's background matching the form that now hosts the
				// window.
				ExecutionControl.BackColor = DockManager.HostContainerControl.FindForm().BackColor;
			}
		}


		protected override void AddCommandsToMainMenu()
		{
			base.AddCommandsToMainMenu();

			var builder = new ToolBarBuilderBase();
			_QueryMenu = new ToolBarPopupButtonCommand("Query", "Query", Localizable.Menu.QueryAmp);
			// The Connection submenu goes in first, so it heads the Query menu before Execute,
			// Cancel and DB browser.
			AddConnectionItems(builder, _QueryMenu);
			builder.AddLink(_QueryMenu.DefaultCommandLinks, "QueryEditor.ExecuteQuery", true);
			builder.AddLink(_QueryMenu.DefaultCommandLinks, "QueryEditor.CancelQuery");
			builder.AddLink(_QueryMenu.DefaultCommandLinks, "View.DbBrowser");

			AddCommandToMenu(_QueryMenu, 3);
		}

		private void AddConnectionItems(ToolBarBuilderBase builder, ToolBarPopupButtonCommand queryMenu)
		{
			var connection = new ToolBarPopupButtonCommand("QueryEditor", "Connection", Localizable.Menu.Connection);
			builder.AddLink(connection.DefaultCommandLinks, "QueryEditor.Connect", true);
			builder.AddLink(connection.DefaultCommandLinks, "QueryEditor.Disconnect");
			builder.AddLink(connection.DefaultCommandLinks, "QueryEditor.ChangeConnection");
			queryMenu.DefaultCommandLinks.Add(connection.CreateCommandLink());
		}

		protected override void RemoveCommandsFromMainMenu()
		{
			base.RemoveCommandsFromMainMenu();
			// Removes the Query menu that AddCommandsToMainMenu added, identified as
			// "Query.Query".
			RemoveCommandFromMenu("Query.Query");
		}


		private void ExecutionControl_TextChanged(object sender, EventArgs e)
		{
			Text = ExecutionControl.Text;
		}

		/// <summary>
		/// These members pass straight through to the SQL editor so callers can use the
		/// IQueryEditorWindow surface.
		/// </summary>
		public void Comment()
		{
			SqlEditor.Comment();
		}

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


		private void InitializeComponent()
		{
			this.ExecutionControl = new Selmerel.QueryEditor.QueryExecutionControl();
			this.toolBarQuery = new Selmerel.IDE.SelmerelToolbar();
			this.SuspendLayout();
			// 
			// ExecutionControl
			// 
			this.ExecutionControl.AllowSkinning = true;
			this.ExecutionControl.BackColor = System.Drawing.SystemColors.Window;
			this.ExecutionControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ExecutionControl.Location = new System.Drawing.Point(0, 23);
			this.ExecutionControl.Name = "ExecutionControl";
			this.ExecutionControl.Size = new System.Drawing.Size(541, 607);
			this.ExecutionControl.TabIndex = 0;
			this.ExecutionControl.TabStop = false;
			// 
			// toolBarQuery
			// 
			this.toolBarQuery.BackColor = System.Drawing.SystemColors.Window;
			this.toolBarQuery.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBarQuery.Location = new System.Drawing.Point(0, 0);
			this.toolBarQuery.Name = "toolBarQuery";
			this.toolBarQuery.Size = new System.Drawing.Size(541, 23);
			this.toolBarQuery.TabIndex = 2;
			this.toolBarQuery.Text = "toolBar1";
			// 
			// DocumentWindowQueryEditor
			// 
			this.Controls.Add(this.ExecutionControl);
			this.Controls.Add(this.toolBarQuery);
			this.Name = "DocumentWindowQueryEditor";
			this.Size = new System.Drawing.Size(541, 630);
			this.ResumeLayout(false);

		}
	}
}
