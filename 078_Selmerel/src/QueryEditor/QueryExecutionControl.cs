using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public partial class QueryExecutionControl : WindowsControls.BaseUserControl
	{
		/// <summary>
		/// Keeps the connection info from before CloseConnection cleared DbInfo, so a caller can
		/// reconnect to the same database.
		/// </summary>
		public DatabaseInfo PriorDbInfo;

		protected delegate void SetQueryRunningDelegate(bool flag);
		private object _Locker = new object();
		IDbConnection _Connection;
		TransferMonitor _Controller;
		DatabaseInfo _DbInfo;
		SqlCommandEditorBase _Editor;
		/// <summary>
		/// Height of the query panel divided by the result panel height. It starts at 1, an even
		/// split, until SetPanelHeightRatio measures the real panels.
		/// </summary>
		float _CurrentPanelHeightRatio = 1F;

		public QueryExecutionControl()
		{
			InitializeComponent();

			if (DesignMode)
				return;

			Controller = new TransferMonitor();
			// ProviderType reads DbInfo, which is still null here, so the first editor is always
			// created for DataProviderType.Other.
			CreateEditor(ProviderType);

			SetPanelHeightRatio();

			// assign/start ui refresh timer
			Timer.Start();
			// The handler is attached after Start, but no tick can run until the constructor
			// returns and the message loop pumps. With the designer interval of 1000 ms, a running
			// query's status refreshes about once per second.
			Timer.Tick += Timer_Tick;
		}

		/// <summary>
		/// Gets the SQL provider type of the connected database.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataProviderType ProviderType
		{
			get { return DbInfo == null ? DataProviderType.Other : DbInfo.GetProvider().SqlProvider; }
		}

		/// <summary>
		/// Represents an instance of TransferMonitor raising all the events related with transfer/query execution.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransferMonitor Controller
		{
			get { return _Controller; }
			set
			{
				_Controller = value;

				if (value is null)
					return;

				// Setting a new monitor rewires both the result control and the status bar to it.
				// Setting null keeps their earlier subscriptions in place.
				queryResultControl.Subscribe(value);
				StatusBar.Subscribe(value);
			}
		}

		/// <summary>
		/// Represents an instance of the query editor shown in the UI.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SqlCommandEditorBase Editor => _Editor;

		/// <summary>
		/// Represents the info of the database to which current query editor is connected with.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatabaseInfo DbInfo
		{
			get => _DbInfo;
			set
			{
				_DbInfo = value;
				
				if (value != null)
				{
					// Editor is dereferenced without a check. This relies on the constructor
					// having already created the editor through CreateEditor.
					Editor.ProviderType = value.DataProvider;
					Text = GetTitle();
				}

				// This is raised for null as well, so listeners also hear about a disconnect.
				Controller?.RaiseCommandEditorDbInfoChanged(value);
			}
		}

		/// <summary>
		/// Represents an instance of DbConnection Class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IDbConnection Connection
		{
			get => _Connection;
			set 
			{ 
				_Connection = value; 
				// The editor gets the same connection reference, including null on disconnect.
				Editor.Connection = value;
				Text = GetTitle();
			}
		}

		public void Clean()
		{
			//unsubscribe timer tick event
			Timer.Tick -= Timer_Tick;
		}

		/// <summary>
		/// Subscribes the current controller with queryResultControl and statusBar.
		/// </summary>
		public void SubscribeMonitor()
		{
			queryResultControl.Subscribe(Controller);
			StatusBar.Subscribe(Controller);
		}

		void Timer_Tick(object sender, EventArgs e)
		{
			// Controller has no null check here, so the timer must not tick after Controller is
			// set to null.
			if (Controller.IsQueryRunning)
			{
				Controller.RaiseCommandMonitoringUpdate(Controller.CommandStartTime);
			}
		}

		void CreateEditor(DataProviderType value)
		{
			// This removes any previous editor from the panel before the new one is added.
			// Handlers attached to the old editor are not detached here.
			QueryPanel.Controls.Clear();

			// get new editor
			_Editor = SqlCommandEditorFactory.Create(value);

			// setup editor
			Editor.Dock = DockStyle.Fill;
			QueryPanel.Controls.Add(_Editor);
			Text = GetTitle();

			_Editor.SelectionChanged += _Editor_SelectionChanged;
			_Editor.FilePathChanged += Editor_FilePathChanged;
		}

		void Editor_FilePathChanged(object sender, EventArgs e)
		{
			Text = GetTitle();
		}

		string GetTitle()
		{
			string title = _Editor.FilePath;
			// Appends the extension for display only, so "report" becomes "report.sql". A null
			// path stays null.
			if (title != null && title.Trim()?.EndsWith(".sql") == false)
				title += ".sql";

			// The validity test uses the raw editor path, not the adjusted title.
			if (Common.IsFilePathValid(_Editor.FilePath))
				title = FilePath.GetFileName(title);

			// Server and database are shown only while the connection is open, for example
			// "srv.sales - q.sql", or "sales - q.sql" when Server is empty.
			if (DbInfo != null && Connection != null && Connection.State == ConnectionState.Open)
				return string.IsNullOrEmpty(DbInfo.Server) ? DbInfo.Database + " - " + title : DbInfo.Server + "." + DbInfo.Database + " - " + title;

			return string.Format(Localizable.Strings.NotConnectedP0, title);
		}

		/// <summary>
		/// Method to close the current db connection.
		/// </summary>
		public void CloseConnection()
		{
			// Unsubscribing first means the result control and status bar stop receiving monitor
			// events for the connection being closed.
			queryResultControl.Unsubscribe();
			StatusBar.Unsubscribe();

			//close the connection
			_Connection?.Close();
			// Setting the property also clears the editor's connection and refreshes the title.
			Connection = null;

			//save the old connection info
			PriorDbInfo = DbInfo;
			// PriorDbInfo must be captured before this line, because the DbInfo setter overwrites
			// the stored value.
			DbInfo = null;

			Text = GetTitle();
		}

		/// <summary>
		/// Changes the current connection of the query execution control.
		/// </summary>
		/// <param name="dbInfo">Info regarding the changed connection.</param>
		/// <param name="connection">IDBConnection for changed connection.</param>
		public void ChangeConnection(DatabaseInfo dbInfo, IDbConnection connection)
		{
			//change the query editor
			DbInfo = dbInfo;
			Connection = connection;

			Text = GetTitle();
		}

		/// <summary>
		/// Shows results of query executed in QueryResultControl.
		/// </summary>
		/// <param name="dataSet">Query result.</param>
		/// <param name="rowsReturned">Rows effected.</param>
		/// <param name="message">Message.</param>
		public void ShowResults(DataSet dataSet, int rowsReturned, string message)
		{
			queryResultControl.ShowResults(dataSet, rowsReturned, message);
		}

		void SetPanelHeightRatio()
		{
			// The ratio is taken from the live panel sizes. With the designer sizes it is 355 /
			// 343 ≈ 1.035. A zero-height result panel would make the ratio Infinity.
			_CurrentPanelHeightRatio = (float)QueryPanel.Size.Height / (float)ResultPanel.Height;
		}

		#region Event Handlers

		void Panel_Resize(object sender, EventArgs e)
		{
			// Splits the outer panel height by the stored ratio r, giving the query panel r / (r +
			// 1) of it. For example, r = 1 on a 700 px panel gives 350.
			QueryPanel.Size = new System.Drawing.Size(QueryPanel.Width,
				(int)(_CurrentPanelHeightRatio * Panel.Height / (_CurrentPanelHeightRatio + 1)));
		}

		void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
		{
			SetPanelHeightRatio();
		}

		void _Editor_SelectionChanged(object sender, EventArgs e)
		{
			Position position = Editor.CurrentPosition;

			Controller?.RaiseCommandEditorPositionChanged(position);
		}

		#endregion
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsQueryRunning
		{
			get	=> Controller != null && Controller.IsQueryRunning;

			set 
			{
				if (Controller != null)
					Controller.IsQueryRunning = value;
			}
		}

		public void CancelCommand()
		{
			Controller.CancelCommand();
		}
		#region localization

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			ResultPanel.Text = Localizable.Controls.QueryExecutionControl_ResultPanel_Text;
			QueryPanel.Text = Localizable.Controls.QueryExecutionControl_QueryPanel_Text;
			StatusBar.Text = Localizable.Controls.QueryExecutionControl_StatusBar_Text;

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Detaches the timer handler so that a tick after disposal cannot reach the
			// controller.
			Clean();

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
