/*
 * Lets the user pick source tables for a table-copy batch and turns each picked table into a
 * transfer setting on a background thread. StartAdd first drops batch settings whose table is no
 * longer selected, then AddNewTables walks the selection, skips tables already in the batch and
 * builds a setting for the batch's destination type: table copy, Excel file or delimited file. The
 * worker thread and the UI thread share _StopRequested and IsRunning, and IsRunning shows or hides
 * the progress panel and locks the batch. Moving next, moving back and closing all pass through
 * CanStopRunning, which asks before stopping a running add and waits for the worker to end.
 */
using QuaneniaSoftware.UIStudio.Bar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "Select Source Tables", Tooltip = "Select Source Tables", ImageName = "PickTablePage")]
	public class WizardPagePickMultipleTable : WizardPageBase, IWizardPageDbBatch, IEditorPage
	{
		#region Interface & Overrides

		public WizardPagePickMultipleTable()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The progress panel is shown only while tables are being added, through IsRunning.
			panelProgress.Visible = false;
			tableSelection.IsTopPanelVisible = false;
		}

		public bool IsRunning
		{
			get { return _IsRunning; }
			set
			{
				_IsRunning = value;

				// Invoke is needed because the worker thread sets this property in its finally
				// block; StartAddingTables sets it from the UI thread, where Invoke runs the call
				// directly.
				if (value) Invoke(new MethodInvoker(panelProgress.Show));
				else Invoke(new MethodInvoker(panelProgress.Hide));

				// The batch stays locked for as long as the worker runs and is unlocked when the
				// worker's finally block clears IsRunning.
				Batch.IsLocked = value;
			}
		}

		/// <summary>
		/// Overrides the base <see cref="WizardPageBase.CanClose">closing</see> logic.
		/// A user cannot close the dialog while tables are being added.
		/// </summary>
		public override bool CanClose
		{
			get
			{
				// The base rule is checked first, so the stop prompt only appears when the base
				// would allow closing.
				if (!base.CanClose) return false;

				return CanStopRunning();
			}
		}

		/// <summary>
		/// Overrides the base <see cref="WizardPageBase.CanMoveNext">logic of </see> moving forward.
		/// A user cannot go to the next wizard page if tables are being added.
		/// </summary>
		public override bool CanMoveNext
		{
			get
			{
				if (!CanStopRunning()) return false;
				// An empty batch blocks moving on and tells the user to add a table.
				if (Batch.Settings.Count == 0)
				{
					InfoBox.Show(Localizable.Messages.PleaseAddAtLeastOneTableToTheBatch.Text);
					return false;
				}

				// For Excel and delimited destinations the batch's file options are applied to its
				// transfers before leaving the page; CanMoveBack does the same.
				if (Batch.DbBatchDestinationType != DbBatchDestinationType.Database)
				{
					Batch.ApplyFileOptionsToTransfers();
				}
				return true;
			}
		}

		/// <summary>
		/// Overrides the base <see cref="WizardPageBase.CanMoveBack">logic of </see> moving backward.
		/// A user cannot go to the previous wizard page if tables are being added.
		/// </summary>
		public override bool CanMoveBack
		{
			get
			{
				if (!CanStopRunning()) return false;
				if (Batch.DbBatchDestinationType != DbBatchDestinationType.Database)
				{
					Batch.ApplyFileOptionsToTransfers();
				}
				return true;
			}
		}

		/// <summary>
		/// Specifies the batch for the current settings <seealso cref="WizardPageBase.Setting"/>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransferBatchTableCopy Batch
		{
			get { return _Batch; }
			set
			{
				_Batch = value;
				// Assigning a batch refills the selection control from it, so tables already in
				// the batch show as selected.
				OnSettingChanged();
			}
		}

		/// <summary>
		/// Returns the page commands.
		/// </summary>
		/// <returns></returns>
		public override List<QuaneniaSoftware.UIStudio.Bar.BarCommandLink> GetPageCommands()
		{
			// Select all and deselect all come first, then add and stop as a separate group.
			List<BarCommandLink> Commands = base.GetPageCommands();
			Commands.Add(CreateCommand(typeof(PickTableCommandsSelectAll)));
			Commands.Add(CreateCommand(typeof(PickTableCommandDeselectAll)));
			BarCommandLink link = CreateCommand(typeof(PickTableCommandAddTables));
			link.BeginAGroup = true;
			Commands.Add(link);
			Commands.Add(CreateCommand(typeof(PickTableCommandsStopAdd)));
			return Commands;
		}

		#endregion

		#region Private Methods & Properties

		protected QuaneniaSoftware.UIStudio.Bar.BarCommandLink CreateCommand(Type commandType)
		{
			// commandType must derive from PickTableCommandBase or the cast throws; each command
			// gets this page so it can act on it.
			var command = (PickTableCommandBase)Activator.CreateInstance(commandType);
			command.PickTablesControl = this;
			return ToolBarBuilderBase.MakeLink(command);
		}

		protected override void OnSettingChanged()
		{
			base.OnSettingChanged();
			tableSelection.DbInfo = Batch.SourceDbInfo;
			tableSelection.SelectedTables = BuildSelectedTableList();
		}

		private bool CanStopRunning()
		{
			if (IsRunning)
			{
				if (InfoBox.ShowYesNo(this, Localizable.Messages.TablesAreBeingAddedToBatch_ThisWillStopTheProcess_DoYouWishToContinue.Text) == DialogResult.Yes)
				{
					// Answering yes sets the stop flag, then waits until the worker ends after its
					// current table, pumping messages so its calls to the UI thread can complete.
					StopTableAdd();
					while (_AddThread != null && !_AddThread.Join(10)) Application.DoEvents();
				}
				else return false;
			}
			return true;
		}

		/// <summary>
		/// Keeps only settings whose table is still selected: it collects the batch index of each
		/// selected table, then removes every other index, walking backward so RemoveAt does not
		/// shift indexes still to be visited. Example: batch A, B, C with only B selected gives
		/// found {1}; i=2 removes C, i=1 keeps B, i=0 removes A.
		/// </summary>
		private void RemoveTablesNoLongerSelected(TableInfoList list)
		{
			var found = new List<int>();
			foreach (TableInfo tableInfo in list)
			{
				int i = IndexInBatch(tableInfo);
				if (i >= 0) found.Add(i);
			}
			for (int i = Batch.Settings.Count - 1; i >= 0; i--)
			{
				if (!found.Contains(i)) Batch.Settings.RemoveAt(i);
			}
		}

		private delegate void UpdateProgressDelegate(TableInfo tableInfo, int index);

		internal void StopTableAdd()
		{
			// The worker reads this flag at the top of each loop pass, so the table in progress
			// finishes before it stops.
			_StopRequested = true;
		}

		public void StartAdd()
		{
			var list = tableSelection.SelectedTables;
			// Removal runs on the UI thread before the worker starts, so the worker only appends
			// to the batch.
			RemoveTablesNoLongerSelected(list);
			StartAddingTables(list);
		}

		private void StartAddingTables(TableInfoList list)
		{
			// With nothing selected no worker starts, but the removal above has already run, so
			// clearing the selection empties the batch.
			if (list.Count == 0) return;

			_StopRequested = false;
			IsRunning = true;

			// Maximum is Count - 1 because the bar shows the zero-based index of the current
			// table: five tables give 0 to 4, and the last table fills the bar.
			SetProgressBar(list.Count - 1);

			// The thread is kept in _AddThread so CanStopRunning can join it.
			var tempVar = new Thread(AddNewTables);
			_AddThread = tempVar;
			tempVar.Start(list);
		}

		private void AddNewTables(object param)
		{
			try
			{
				var list = (TableInfoList)param;

				for (int i = 0; i < list.Count; i++)
				{
					// An application-wide termination request also ends the loop.
					if (_StopRequested || JaldaLinContext.TerminationRequested) break;

					TableInfo tableInfo = list[i];

					UpdateProgress(tableInfo, i);
					// Tables already in the batch, matched by schema and name, keep their existing
					// setting.
					if ((IndexInBatch(tableInfo) == -1))
					{
						var setting = BuildSetting(tableInfo);
						// Null means BuildSetting already showed an error; the loop ends and
						// tables added so far stay in the batch.
						if (setting == null) break;
						Batch.Settings.Add(setting);
					}
				}

			}
			catch (Exception caughtEx)
			{
				InfoBox.ShowError(this, caughtEx);
			}
			finally
			{
				// Whether the loop finished, was stopped or failed, the flag is reset and
				// IsRunning hides the panel and unlocks the batch.
				_StopRequested = false;
				IsRunning = false;
			}
		}
		private void UpdateProgress(TableInfo tableInfo, int i)
		{
			// On the worker thread InvokeRequired is true, and Invoke blocks the worker until the
			// label and bar are updated.
			if (InvokeRequired)
				Invoke(new UpdateProgressDelegate(PerformUpdateProgress), new object[] { tableInfo, i });
			else
				PerformUpdateProgress(tableInfo, i);
		}

		private void PerformUpdateProgress(TableInfo tableInfo, int index)
		{
			labelProgress.Text = string.Format(Localizable.Strings.ProcessingP0, tableInfo.FullName);
			progressBar.Value = index;
		}

		private void SetProgressBar(int count)
		{
			progressBar.Minimum = 0;
			progressBar.Maximum = count;
		}

		private TransferSetting BuildSetting(TableInfo tableInfo)
		{
			try
			{
				// The source connection is copied and pointed at this one table.
				var dbInfo = new DatabaseInfo(Batch.SourceDbInfo);
				dbInfo.TableInfo = tableInfo;

				TableCopyFromBase transfer = null;
				switch (Batch.DbBatchDestinationType)
				{
					case DbBatchDestinationType.Database:
						var tableInfoDest = new TableInfo(tableInfo);
						// The destination table is a copy of the source table with its schema set
						// to empty instead of the source's schema.
						tableInfoDest.Schema = string.Empty;

						var dbInfoDest = new DatabaseInfo(Batch.DestinationDbInfo);
						dbInfoDest.TableInfo = tableInfoDest;

						transfer = new TableCopyToTable(dbInfo, tableInfo, dbInfoDest, tableInfoDest);
						break;
					case DbBatchDestinationType.Excel:
                        // The file path is the destination directory's UNC path, a backslash, the
                        // table's full name and ".xls"; the delimited case below uses ".csv".
                        transfer = new TableExportToExcel(dbInfo, tableInfo, Batch.DestinationDirectory.UncPath + @"\" + tableInfo.FullName + ".xls");
                        break;
					case DbBatchDestinationType.Delimited:
                        transfer = new TableExportToDelimited(dbInfo, tableInfo, Batch.DestinationDirectory.UncPath + @"\" + tableInfo.FullName + ".csv");
                        break;
				}

                return transfer.GetSetting();
            }
			catch (CPException ex)
			{
				InfoBox.ShowError(this, ex);
				return null;
			}
		}
		/// <summary>
		/// Linear scan over the batch comparing each source table's schema and name by exact string
		/// equality; returns -1 when none match.
		/// </summary>
		private int IndexInBatch(TableInfo tableInfo)
		{
			for (int i = 0; i < Batch.Settings.Count; i++)
			{
				var source = (DbLayout)Batch.Settings[i].Source;
				if (source.DbInfo.TableInfo.Schema == tableInfo.Schema && source.DbInfo.TableInfo.Name == tableInfo.Name) return i;
			}

			return -1;
		}

		/// <summary>
		/// Builds the selection control's list from each setting's reader table info, wrapping each
		/// in a new TableInfo.
		/// </summary>
		private TableInfoList BuildSelectedTableList()
		{
			var selectedList = new TableInfoList();
			foreach (TransferSetting setting in Batch.Settings)
			{
				var tableInfo = new TableInfo(((DbLayout)setting.Source).ReaderOptions.DbInfo.TableInfo);
				selectedList.Add(tableInfo);
			}
			return selectedList;
		}

		#endregion

		#region Private Fields

		private Selmerel.Transfer.TransferBatchTableCopy _Batch;
		private bool _IsRunning;
		/// <summary>
		/// Written by the UI thread and read by the worker thread.
		/// </summary>
		private bool _StopRequested;
		/// <summary>
		/// Still set after the worker ends; joining a finished thread returns at once, so
		/// CanStopRunning does not hang.
		/// </summary>
		private Thread _AddThread;

		private IContainer components;
		private Button buttonStop;
		private Label labelProgress;
		private Panel panelProgress;
		private ProgressBar progressBar;
		private TableSelection tableSelection;

		#endregion

		private void buttonStop_Click(object sender, EventArgs e)
		{
			StopTableAdd();
		}

		internal void SelectAll()
		{
			tableSelection.SelectAll();
		}

		internal void DeselectAll()
		{
			// DeslectAll is the selection control's own method name.
			tableSelection.DeslectAll();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// Replaces the designer's button text with the localized one.
			buttonStop.Text = Localizable.Controls.WizardPagePickMultipleTable_buttonStop_Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.tableSelection = new Selmerel.WindowsControls.TableSelection();
			this.panelProgress = new System.Windows.Forms.Panel();
			this.buttonStop = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.labelProgress = new System.Windows.Forms.Label();
			this.panelProgress.SuspendLayout();
			this.SuspendLayout();
			//
			// tableSelection
			//
			this.tableSelection.AllowSkinning = true;
			this.tableSelection.BackColor = System.Drawing.SystemColors.Window;
			this.tableSelection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableSelection.IsTopPanelVisible = true;
			this.tableSelection.Location = new System.Drawing.Point(0, 0);
			this.tableSelection.Name = "tableSelection";
			this.tableSelection.ShowViews = false;
			this.tableSelection.Size = new System.Drawing.Size(595, 396);
			this.tableSelection.TabIndex = 0;
			//
			// panelProgress
			//
			this.panelProgress.BackColor = System.Drawing.SystemColors.Window;
			this.panelProgress.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.panelProgress.Controls.Add(this.buttonStop);
			this.panelProgress.Controls.Add(this.progressBar);
			this.panelProgress.Controls.Add(this.labelProgress);
			this.panelProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelProgress.Location = new System.Drawing.Point(0, 396);
			this.panelProgress.Name = "panelProgress";
			this.panelProgress.Size = new System.Drawing.Size(595, 33);
			this.panelProgress.TabIndex = 1;
			//
			// buttonStop
			//
			this.buttonStop.BackColor = System.Drawing.SystemColors.Window;
			this.buttonStop.Location = new System.Drawing.Point(3, 3);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.Size = new System.Drawing.Size(75, 23);
			this.buttonStop.TabIndex = 2;
			this.buttonStop.Text = "Stop";
			this.buttonStop.UseVisualStyleBackColor = false;
			this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			//
			// progressBar
			//
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.BackColor = System.Drawing.SystemColors.Window;
			this.progressBar.Location = new System.Drawing.Point(428, 3);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(161, 23);
			this.progressBar.TabIndex = 1;
			//
			// labelProgress
			//
			this.labelProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelProgress.BackColor = System.Drawing.SystemColors.Window;
			this.labelProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelProgress.ForeColor = System.Drawing.Color.Blue;
			this.labelProgress.Location = new System.Drawing.Point(80, 7);
			this.labelProgress.Name = "labelProgress";
			this.labelProgress.Size = new System.Drawing.Size(345, 23);
			this.labelProgress.TabIndex = 0;
			//
			// WizardPagePickMultipleTable
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableSelection);
			this.Controls.Add(this.panelProgress);
			this.Name = "WizardPagePickMultipleTable";
			this.Size = new System.Drawing.Size(595, 429);
			this.panelProgress.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
