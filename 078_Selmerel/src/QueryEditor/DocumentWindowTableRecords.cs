/*
 * Loads a table's records through a TransferMonitor and shows them in a read-only grid with a
 * status bar below. CommandStarted switches to a wait cursor. CommandCompleted reports an error or
 * an empty result, or binds the first returned table, and always restores the default cursor.
 * Monitor events may arrive off the UI thread, so cursor and data updates are passed to the UI
 * thread with Invoke. Binary columns show a "(...)" placeholder instead of their bytes, and the
 * row count goes to the status bar.
 */
using Selmerel.Core;

using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.SchedulerUI;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Performs the fetching and displaying of records from the table in focus
	/// </summary>
	public class DocumentWindowTableRecords : DocumentWindowBase
	{
		private readonly QueryStatusBar _StatusBar;
		private QueryContext _Context;
		private SelmerelDataGridView _Grid;
		private readonly TransferMonitor _Controller = new TransferMonitor();

		public DocumentWindowTableRecords()
		{
			AddGridControl();
				
			_StatusBar = new QueryStatusBar();
			_StatusBar.Dock = DockStyle.Bottom;
			Controls.Add(_StatusBar);

			_Controller.CommandCompleted += CommandCompleted;
			_Controller.CommandStarted += CommandStarted;
			CurrentMode = "TableDataViewer";
			FileType = Localizable.Strings.DatabaseTableRecords;
		}

		[System.ComponentModel.Browsable(false)]
		public TransferMonitor Controller
		{
			get
			{
				return _Controller;
			}
		}

		internal QueryContext Context
		{
			get
			{
				return _Context;
			}
			set
			{
				// The setter reads from the new value, so a null context throws here. The status
				// bar message takes the window's current Text.
				_Context = value;
				_StatusBar.SetDbInfo(_Context.DbInfo);
				_StatusBar.Message.Text = Text;
			}
		}

		private void CommandStarted(object sender, EventArgs args)
		{
			SetCursor(Cursors.WaitCursor);
		}

		private void SetCursor(Cursor cursor)
		{
			// Control properties must be set on the thread that created the handle. Invoke blocks
			// until PerformSetCursor has run on that thread.
			if (InvokeRequired)
			{
				Invoke(new SetCursorDelegate(PerformSetCursor), new object[] { cursor });
				return;
			}
			Cursor = cursor;
		}

		private delegate void SetCursorDelegate(Cursor cursor);

		private void PerformSetCursor(Cursor cursor)
		{
			Cursor = cursor;
		}

		private void CommandCompleted(object sender, CommandCompletionEventArgs args)
		{
			try
			{
				if (args.ErrorInfo != null)
				{
					InfoBox.ShowError(this, args.ErrorInfo);
					return;
				}

				// Only Tables[0] is shown, and any further tables in the result are ignored.
				if (args.DataSet == null || args.DataSet.Tables.Count == 0)
				{
					InfoBox.Show(Localizable.Messages.NoDataWasReceivedForTheTable.Text);
					return;
				}

				SetData(args.DataSet.Tables[0]);
			}
			finally
			{
				// This runs on every path, including both early returns and an exception thrown
				// while binding.
				SetCursor(DefaultCursor);
			}
		}

		public void SetData(DataTable dataTable)
		{
			if (InvokeRequired)
			{
				Invoke(new AddDataDelegate(PerformAddData), new object[] { dataTable });
				return;
			}
			PerformAddData(dataTable);
		}

		private delegate void AddDataDelegate(DataTable dataTable);

		private void PerformAddData(DataTable dataTable)
		{
			List<DataColumn> columns = new List<DataColumn>();
			foreach (DataColumn dc in dataTable.Columns)
			{
				// Binary columns are collected first because the grid creates its columns, named
				// after the DataTable's columns, only once DataSource is set.
				if (dc.DataType == typeof(byte[]))
				{
					columns.Add(dc);
				}
			}

			// Hiding and suspending the grid while its columns are created and changed avoids a
			// repaint at each step.
			_Grid.Visible = false;
			_Grid.SuspendLayout();

			_Grid.DataSource = dataTable;

			foreach (DataColumn dc in columns)
			{
				// Clearing DataPropertyName unbinds the column, so its cells show the template
				// value "(...)" instead of the byte array.
				_Grid.Columns[dc.ColumnName].DataPropertyName = "";
				_Grid.Columns[dc.ColumnName].DefaultCellStyle.NullValue = null;
				_Grid.Columns[dc.ColumnName].CellTemplate.Value = "(...)";
			}

			_Grid.Visible = true;
			_Grid.ResumeLayout();

			_StatusBar.RowCount.Text = dataTable.Rows.Count.ToString();
		}

		private void AddGridControl()
		{
			_Grid = new SelmerelDataGridView();
			_Grid.DisplayNullValues = true;
			_Grid.AllowUserToAddRows = false;
			_Grid.AllowUserToDeleteRows = false;
			_Grid.AllowUserToOrderColumns = false;
			_Grid.BackgroundColor = Color.White;
			_Grid.ReadOnly = true;
			
			_Grid.Dock = DockStyle.Fill;
			// Handling DataError stops the grid from showing its default error dialog for values
			// it cannot display.
			_Grid.DataError += _Grid_DataError;
			
			Controls.Add(_Grid);
			AutoScroll = true;
		}

		private void _Grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DocumentWindowTableRecords
			// 
			this.Name = "DocumentWindowTableRecords";
			this.Size = new System.Drawing.Size(610, 287);
			this.ResumeLayout(false);

		}
	}
}
