/*
 * Shows the outcome of query commands in a tab strip: page 0 holds a message log, and each later
 * page holds a grid for one command's result set. Subscribe attaches the control to a
 * TransferMonitor; a new command batch clears the log and the result pages. Each completed command
 * then either adds a grid page and a row-count line or writes messages, and selects the matching
 * tab. Public methods that may run off the UI thread pass their work through Invoke. Binary
 * columns are replaced with placeholder text before the grid is bound.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.TabStrip;
using QuaneniaSoftware.WinUICore.Commands;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// The panel used to display results of query execution.
	/// </summary>
	public partial class QueryResultControl : BaseUserControl
	{
		/// <summary>
		/// Set by Subscribe and kept after Unsubscribe; Unsubscribe needs an earlier Subscribe to
		/// have set it.
		/// </summary>
		private TransferMonitor _Controller;

		public QueryResultControl()
		{
			InitializeComponent();

			if (DesignMode)
				return;

			tabStripResult.Command += tabStripResult_Command;
		}

		private void tabStripResult_Command(object sender, CommandEventArgs e)
		{
			// Index 0 is the message page and is never removed; a value below 0 means no page is
			// selected.
			if (tabStripResult.SelectedIndex <= 0) return;

			tabStripResult.Pages.RemoveAt(tabStripResult.SelectedIndex);
		}

		internal void Subscribe(TransferMonitor controller)
		{
			// Detaching first means passing the same monitor twice still leaves one handler for
			// each event.
			if (_Controller != null)
				Unsubscribe();

			_Controller = controller;

			//subscribe to the events from transfer.
			_Controller.CommandBatchStarted += CommandBatchStarted;
			_Controller.CommandCompleted += CommandCompleted;
		}

		internal void Unsubscribe()
		{
			_Controller.CommandBatchStarted -= CommandBatchStarted;
			_Controller.CommandCompleted -= CommandCompleted;
		}

		void CommandBatchStarted(object sender, EventArgs args)
		{
			Clear();
		}

		/// <summary>
		/// There are three cases. A data set with tables adds a grid page and selects it. Otherwise
		/// a non-empty message is logged with its command text and the message tab is shown.
		/// Otherwise the row count is logged when it is 0 or more; a negative count logs only the
		/// success text and does not switch tabs.
		/// </summary>
		void CommandCompleted(object sender, CommandCompletionEventArgs args)
		{
			try
			{
				if (args.DataSet != null && args.DataSet.Tables.Count > 0)
				{
					AddData(args.CommandText, args.DataSet);
					logControlMessages1.AddLine($"{args.RowsProcessed} record(s) returned.");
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

				else
				{
					if (args.RowsProcessed >= 0)
					{
						logControlMessages1.AddLine($"{args.RowsProcessed} record(s) returned.");
						ShowMessageTab();
					}
					else
					{
						logControlMessages1.AddLine(string.Format(Localizable.Strings.CommandCompletedSuccessfully));
					}
				}
			}
			catch (Exception ex)
			{
				// Display failures are shown to the user and do not propagate back into the
				// monitor's event call.
				InfoBox.ShowError(ex);
			}
		}

		public void ShowMessageTab()
		{
			InvokeChangeTab(0);
		}

		void ShowResultGridTab()
		{
			// Index 1 is the first result page added since the last Clear, so with several result
			// sets the earliest one is shown.
			if (tabStripResult.Pages.Count > 1)
				InvokeChangeTab(1);
		}

		public void InvokeChangeTab(int tabIndex)
		{
			// Invoke blocks the calling thread until the tab has changed on the UI thread.
			if (InvokeRequired)
			{
				Invoke(new ShowTabDelegate(ShowTab), tabIndex);
				return;
			}
			ShowTab(tabIndex);
		}

		public void ShowTab(int index)
		{
			tabStripResult.SelectedIndex = index;
		}

		public void ShowResults(DataSet dataSet, int rowsReturned, string message)
		{
			if (InvokeRequired)
			{
				Invoke(new ShowResultsDelegate(PerformShowResults), dataSet, rowsReturned, message);
				return;
			}
			PerformShowResults(dataSet, rowsReturned, message);
		}

		private void PerformShowResults(DataSet dataSet, int rowsReturned, string message)
		{
			// Only whether the data set has tables matters here; it chooses the grid tab or the
			// message tab.
			if (dataSet != null && dataSet.Tables.Count > 0)
			{
				ShowResultGridTab();
			}
			else
				ShowMessageTab();
		}

		public void Clear()
		{
			logControlMessages1.Clear();

			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ClearResultTabs));
			}
			else
			{
				ClearResultTabs();
			}
		}

		public void AddData(string commandText, DataSet dataSet)
		{
			if (InvokeRequired)
			{
				Invoke(new AddDataDelegate(PerformAddData), commandText, dataSet);
			}
			else
			{
				PerformAddData(commandText, dataSet);
			}
		}

		public void PerformAddData(string commandText, DataSet dataSet)
		{
			// commandText must not be null, because BuildTabHeaderText reads its Length.
			SelmerelUltraGrid grid = BuildGrid();

			var page = new TabStripPage
			{
				Text = BuildTabHeaderText(commandText),
				ToolTipText = commandText
			};

			if (grid is null) return;

			page.Controls.Add(grid);
			// The page is added before binding. HandleDisplayOfBinaryColumns then rewrites the
			// caller's tables in place.
			tabStripResult.Pages.Add(page);

			HandleDisplayOfBinaryColumns(grid, dataSet);
		}

		/// <summary>
		/// Returns true when the column already has the new type. For example, a byte[] column
		/// "Photo" at ordinal 2: the temporary column is added at the end, SetOrdinal(2) moves it
		/// in front of Photo, rows are filled, Photo is removed, and the temporary column takes its
		/// name at ordinal 2. Returns false if the column is missing or a step throws.
		/// </summary>
		private bool ChangeColumnDataType(DataTable table, string columnname, Type newtype)
		{
			if (!table.Columns.Contains(columnname))
				return false;

			if (table.Columns[columnname].DataType == newtype)
				return true;

			try
			{
				int ordinal;
				DataColumn oldcolumn = table.Columns[columnname];
				// If a column already has this name, Add throws and the method returns false.
				DataColumn newcolumn = new DataColumn("temporary^@^", newtype);
				table.Columns.Add(newcolumn);
				ordinal = table.Columns.IndexOf(columnname);
				newcolumn.SetOrdinal(ordinal);

				foreach (DataRow r in table.Rows)
				{
					try
					{

						// Values become "[null]" or "[binary data]" whatever newtype is. A row
						// that fails keeps the new column's default.
						r["temporary^@^"] = Convert.IsDBNull(r[columnname]) ? "[null]" : "[binary data]";
					}
					catch { }
				}

				table.Columns.Remove(columnname);
				newcolumn.ColumnName = columnname;
			}
			catch (Exception e)
			{
				return false;
			}

			return true;
		}

		private void HandleDisplayOfBinaryColumns(SelmerelUltraGrid grid, DataSet dataSet)
		{
			foreach (DataTable t in dataSet.Tables)
			{
				var t2 = new DataTable { TableName = t.TableName };

				// The column list is copied into t2 because ChangeColumnDataType removes and adds
				// columns on t, and enumerating t.Columns during that would throw.
				foreach (DataColumn item in t.Columns)
				{
					t2.Columns.Add(new DataColumn
					{
						ColumnName = item.ColumnName,
						DataType = item.DataType
					});
				}

				foreach (DataColumn item in t2.Columns)
				{
					if (item.DataType == typeof(byte[]))
					{
						ChangeColumnDataType(t, item.ColumnName, typeof(string));
					}
				}


			}
			BindGrid(grid, dataSet);
		}

		void BindGrid(SelmerelUltraGrid grid, DataSet dataSet)
		{
			// create a data view manager to ensure linkable relations behave correctly

			var dvm = new DataViewManager(dataSet);
			grid.DataSource = null;
			grid.DataSource = dvm;

			FormatGrid(grid);
		}

		void FormatGrid(Infragistics.Win.UltraWinGrid.UltraGrid grid)
		{
			DataSet dataSet = (grid.DataSource as DataViewManager).DataSet;
			grid.DisplayLayout.Override.SupportDataErrorInfo
				= Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
			grid.DisplayLayout.Override.HeaderClickAction
				= Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			grid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			grid.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
			// Band i is formatted with table i, so this relies on the bands following the data
			// set's table order.
			for (int i = 0; i < grid.DisplayLayout.Bands.Count; i++)
			{
				Infragistics.Win.UltraWinGrid.UltraGridBand band = grid.DisplayLayout.Bands[i];
				DataTable table = dataSet.Tables[i];

				// setup column formatting and customizations

				ProcessBand(grid, band, table);
			}

			grid.Invalidate();
		}

		void ProcessBand(Infragistics.Win.UltraWinGrid.UltraGrid grid, Infragistics.Win.UltraWinGrid.UltraGridBand band, DataTable table)
		{
			// hide caption for more than one table

			if ((grid.DataSource as DataViewManager).DataSet.Tables.Count > 1)
			{
				band.HeaderVisible = false;
				band.Header.Caption = table.TableName;
				band.Header.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
			}

			// set sorting parameters

			table.DefaultView.ApplyDefaultSort = true;

			// hide all primary and unique fields so users will not "mis-link" data
			for (int i = 0; i < table.Columns.Count; i++)
			{
				// The column is hidden only when the band has a column at the same index.
				if (table.Columns[i] is KeyColumn &&
						band.Columns.Count > i)
					band.Columns[i].Hidden = true;
			}

			// setup column formatting

			foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in band.Columns)
			{
				if (column.DataType == typeof(DateTime))
					column.Format = "MM/dd/yyyy hh:mm:ss.FFFFF tt";

				// Disabling every cell makes the result grid read-only.
				column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
			}
		}

		//string contains non printing characters replacing them withspace
		string BuildTabHeaderText(string commandText)
		{
			// Collapses each run of whitespace into one space. For example, "SELECT *\r\n  FROM t"
			// becomes "SELECT * FROM t", and leading whitespace leaves a single leading space.
			string result = string.Empty;
			for (int i = 0; i < commandText.Length; i++)
			{
				char ch = commandText[i];
				if (!char.IsWhiteSpace(ch))
				{
					result = result + ch;
				}
				else if (result.Length <= 0 || result[result.Length - 1] != ' ')
				{
					result = result + " ";
				}
			}
			return result;
		}

		void ClearResultTabs()
		{
			tabStripResult.SuspendLayout();
		    // Removing from the end keeps the remaining indexes valid and stops at 1, so the
		    // message page survives.
		    for (int i = tabStripResult.Pages.Count - 1; i >= 1; i--)
			{
				tabStripResult.Pages.RemoveAt(i);
			}
			tabStripResult.ResumeLayout();
		}

		SelmerelUltraGrid BuildGrid()
		{
			var grid = new SelmerelUltraGrid
			{
				DisplayNullValues = true,
				Anchor = AnchorStyles.Left | AnchorStyles.Right,
				Dock = DockStyle.Fill
			};

			return grid;
		}

		void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			
		}

		/// <summary>
		/// These signatures match the methods passed to Invoke, which checks the argument list at
		/// run time.
		/// </summary>
		delegate void AddDataDelegate(string commandText, DataSet dataSet);
		delegate void ShowResultsDelegate(DataSet dataSet, int rowsReturned, string message);
		delegate void ShowTabDelegate(int tabIndex);
		
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			tabStripResult.Text = Localizable.Controls.QueryResultControl_tabStripResult_Text;
			// Localization replaces the designer's key and text for the message page.
			tabStripPageMessages.Key = Localizable.Controls.QueryResultControl_tabStripPageMessages_Key;
			tabStripPageMessages.Text = Localizable.Controls.QueryResultControl_tabStripPageMessages_Text;

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
