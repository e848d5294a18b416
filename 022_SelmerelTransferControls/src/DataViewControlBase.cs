/*
 * Runs a data view engine and shows its result in a hierarchical grid, or shows a message or error
 * log instead. ShowData, ShowProfile and GenerateLayout each assign a fresh engine to
 * DataViewEngine. ShowData then runs PerformShowPreview on a new "Preview" thread, while
 * GenerateLayout calls PerformShowGenerate on the caller's thread. Worker-side results reach the
 * controls only through the SetData, ShowError and SetCursor paths, which use Invoke when called
 * off the UI thread. Each run ends by clearing the engine, raising PreviewCompleted and setting
 * DataViewEngine to null, so every run needs a new engine. A one-second timer keeps the toolbar's
 * command states current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.IDE;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Dock;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Infragistics.Shared;
using ProgressEventArgs = Selmerel.Transfer.UiSupport.ProgressEventArgs;

namespace Selmerel.TransferControls
{
	public partial class DataViewControlBase : BaseControl
	{
        /// <summary>
        /// Stamped by PerformSetCursor when a run starts; GetProgressText subtracts it from the
        /// current time to show elapsed time.
        /// </summary>
        protected DateTime StartTime;
        protected DataViewEngineBase.DataViewType _CurrentViewType;
        /// <summary>
        /// True while UpdateGrid rebinds the grid, so RefreshHeader and the current-cell handler
        /// skip header updates until the binding is complete.
        /// </summary>
        protected bool _Refreshing;
        /// <summary>
        /// Reset to 0 by FormatGrid and incremented by the row-level AssignBackgroundColor for each
        /// row coloured as an error; GetProgressText reports it when above zero.
        /// </summary>
        private int _RowsWithError;

        private IContainer components;
        protected QuaneniaSoftware.UIStudio.Bar.ToolBar toolBarDataReview;
        protected SelmerelNavigationBarPanel headerPanel;
        protected System.Windows.Forms.Panel panelError;
        private System.Windows.Forms.Label labelError;
        protected SelmerelDataGridView dataGridViewPreview;
        protected SelmerelUltraGrid treeDataGrid;
        private System.Windows.Forms.Timer timer1;
        private DataViewLogControl dataViewLogControl1;

        protected string MruTag = Localizable.Strings.PreviewGrid;
        /// <summary>
        /// When DesignMode is true the constructor returns before the timer and toolbar are set up.
        /// </summary>
        public DataViewControlBase()
        {
            InitializeComponent();
            panelError.Visible = false;
            if (DesignMode)
                return;
               
            // The timer interval is 1000 ms, set in InitializeComponent.
            timer1.Tick += new EventHandler(timer_Tick);
            timer1.Start();

            // The base BuildToolbar does nothing; derived controls add their commands here.
            BuildToolbar(IdeManager.Instance);
        }

        
        /// <summary>
        /// Engine for the current run; the finally blocks of both Perform methods set it back to
        /// null.
        /// </summary>
        IDataViewEngine _DataViewEngine;
        /// <summary>
        /// Passed into each DataflowPreviewEngine built by ShowData and GenerateLayout.
        /// </summary>
        public bool RecordsWithMessagesOnly { get; set; }
			
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected IDataViewEngine DataViewEngine
		{
			get { return _DataViewEngine; }
			// Assigning an engine shows the control, clears the header and unbinds the
			// DataGridView, then hooks the parent form's Closing event so that closing the form
			// requests a stop. Assigning null does only the field store.
			set
			{
				_DataViewEngine = value;

				if (value != null)
				{
					Visible = true;
					headerPanel.Text = string.Empty;
					dataGridViewPreview.DataSource = null;

					var parentForm = FindForm();

					// The control is not yet on a form, so there is no Closing event to hook.
					if (parentForm == null)
						return;

					// Removing the handler before adding it leaves exactly one subscription,
					// however many engines are assigned over the control's life.
					parentForm.Closing -= form_Closing;
					parentForm.Closing += form_Closing;
				}
			}
		}

        public new string HeaderText
        {
            get { return headerPanel.Text; }
            set { headerPanel.Text = value;}
        }
        bool _IsPreviewRunning = false;
        public bool IsPreviewRunning
        {
            get
            {
                return _IsPreviewRunning;
            }
            // PerformShowPreview calls this setter from the worker thread; SetCursor marshals the
            // UI work to the UI thread.
            set
            {
                _IsPreviewRunning = value;
                SetCursor();
            }
        }


        public void ToggleShowErrorText()
        {
            dataViewLogControl1.ToggleShowErrorText();
        }

        public bool IsShowingErrorTrace()
        {
            return dataViewLogControl1.ShowingErrorText;
        }

        /// <summary>
        /// Returns true only while the log control is visible. PerformShowException makes it
        /// visible and PerformShowError hides it.
        /// </summary>
        public bool CanShowErrorText()
        {
            if ((!dataViewLogControl1.Visible))
                return false;

            return true;
        }

        /// <summary>
        /// Depends on an override of CreateEngine to supply the engine, because the base version
        /// returns null. Exceptions thrown while creating the engine or starting the thread go to
        /// ShowError; exceptions inside the run are handled by PerformShowPreview.
        /// </summary>
        public void ShowData(TransferSetting setting, DataViewEngineBase.DataViewType viewType)
        {
            try
            {
                DataViewEngine = CreateEngine(setting);
                DataViewEngine.CurrentViewType = viewType;

                ShowData();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

		/// <summary>
		/// Names the document after the selected IDE document, then starts a background preview.
		/// The engine constructor differs from the one in GenerateLayout only in its last argument:
		/// 0 here, 1 there.
		/// </summary>
		public void ShowData(DataflowDocument document, string actionName, DataPreviewType previewType)
		{
			try
			{
				SetDocumentName(document);

				DataViewEngine = new DataflowPreviewEngine(document, actionName, previewType,
                    RecordsWithMessagesOnly, 0);

				ShowData();
			}
			catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		private static void SetDocumentName(DataflowDocument document)
		{
			// A DocumentWindowFile supplies its FilePath; any other selection is cast to
			// DocumentWindow for FileName. A selection of neither type makes the cast throw, and
			// ShowData catches that.
			var documentName = IdeManager.Instance.SelectedDocument is DocumentWindowFile
				? ((DocumentWindowFile)IdeManager.Instance.SelectedDocument).FilePath
				: ((DocumentWindow)IdeManager.Instance.SelectedDocument).FileName;

			// With no project controller the result is null. The selected document's Text is then
			// used, as it is for a blank relative path.
			var relativeDocumentName = JaldaLinContext.ProjectController?.GetRelativePath(documentName);

			document.Name = string.IsNullOrWhiteSpace(relativeDocumentName)
				? IdeManager.Instance.SelectedDocument.Text
				: relativeDocumentName;
		}
			
		/// <summary>
		/// Runs only after ConfirmToRunRequest returns true, and works synchronously on the calling
		/// thread instead of through the Preview thread. An existing document name is kept and is
		/// filled in only when blank. An empty message is shown first, which displays the error
		/// panel with an empty label and hides both grids.
		/// </summary>
		public void GenerateLayout(DataflowDocument document, IGeneratesLayout itemData, DataPreviewType previewType)
        {
			if (ConfirmToRunRequest(itemData))
			{
				if (string.IsNullOrWhiteSpace(document.Name))
				{
					document.Name = IdeManager.Instance.SelectedDocument.Text;
				}

				DataViewEngine = new DataflowPreviewEngine(document, itemData.Name, previewType,
                    RecordsWithMessagesOnly, 1);
				dataViewLogControl1.Clear();

				ShowError(string.Empty);

				PerformShowGenerate(itemData);
			}	
        }

        /// <summary>
        /// Uses a profile engine and, unlike the preview overload, leaves the document name
        /// untouched.
        /// </summary>
        public void ShowProfile(DataflowDocument document, string actionName)
        {
            try
            {
                DataViewEngine = new DataflowProfileEngine(document, actionName);
				ShowData();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

        }

        /// <summary>
        /// Returns as soon as the thread starts. A new Thread is a foreground thread by default, so
        /// a running preview keeps the process alive until it finishes.
        /// </summary>
        protected void ShowData()
        {
            dataViewLogControl1.Clear();
            var thread = new Thread(PerformShowPreview);
            thread.Name = "Preview";
            thread.Start();
						
        }


        /// <summary>
        /// Invoke is synchronous, so the worker thread waits until the cursor and grid state have
        /// been updated.
        /// </summary>
        private void SetCursor()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PerformSetCursor));
            }
            else
            {
                PerformSetCursor();
            }
        }

        public virtual string BuildHeader()
        {
            return string.Empty;
        }
			
        /// <summary>
        /// Starting a run disables the DataGridView, shows the wait cursor, subscribes to Progress
        /// and stamps StartTime; ending a run reverses each step. Both branches read
        /// DataViewEngine, so both Perform methods check it for null before changing
        /// IsPreviewRunning.
        /// </summary>
        private void PerformSetCursor()
        {
            if (IsPreviewRunning)
            {
                dataGridViewPreview.Enabled = false;
                dataGridViewPreview.UseWaitCursor = true;
                
                DataViewEngine.Progress += DataViewEngine_Progress;
                StartTime = DateTime.Now;
            }
            else
            {
               Enabled = true;
                dataGridViewPreview.Enabled = true;
                dataGridViewPreview.UseWaitCursor = false;

                // Works because the finally blocks set IsPreviewRunning to false before they set
                // DataViewEngine to null, so the unsubscribe reaches the same engine that was
                // subscribed.
                DataViewEngine.Progress -= DataViewEngine_Progress;
            }

            IdeManager.Instance.RefreshEnabledDisabled(toolBarDataReview.CommandLinks);
        }

        /// <summary>
        /// Progress can be raised on the worker thread, so the text is built here and only the
        /// header update is marshalled.
        /// </summary>
        void DataViewEngine_Progress(object sender, ProgressEventArgs e)
        {
            var headerText = GetProgressText(e);

            if (InvokeRequired)
            {
                Invoke(new InvokeSetHeaderText(SetHeaderText), headerText);
            }
            else
            {
                SetHeaderText(headerText);
            }
        }

        /// <summary>
        /// With 3 error rows and 1234567 records, the header gets the formatted error text for 3
        /// and the count "1,234,567" (the group separator depends on the culture). A count of 0
        /// formats as an empty string, because every digit in the pattern is optional.
        /// </summary>
        private string GetProgressText(ProgressEventArgs e)
        {
            var elapsedTime = DateTime.Now - StartTime;
            var errorText = string.Empty;

            if (_RowsWithError > 0)
            {
                errorText = string.Format(Localizable.Strings.RecordsWithErrorsP0, _RowsWithError);
            }

            return string.Format(Localizable.Strings.TimeP0_RecordsP1_P2,
                elapsedTime.GetDisplayString(),
                e.RecordCount.ToString("###,###,###,###"), errorText);
        }

        /// <summary>
        /// Raised from the finally block of either Perform method, on whichever thread ran it; for
        /// a preview that is the worker thread.
        /// </summary>
        public event EventHandler<EventArgs> PreviewCompleted;

        public void RaiseCompletedEvent()
        {
            if (PreviewCompleted != null)
			{
				PreviewCompleted(this, EventArgs.Empty);
			}
        }

        /// <summary>
        /// Returns at once when there is no engine or a run is already in progress. Otherwise it
        /// clears the grid, fetches the view data and passes it to the item's GenerateLayout.
        /// </summary>
        public void PerformShowGenerate(IGeneratesLayout itemData)
        {
            if (DataViewEngine == null)
                return;

            if (IsPreviewRunning)
                return;

            try
            {
                IsPreviewRunning = true;

                ShowError(Localizable.Strings.Processing);

				// clear data grid view
				SetData(null as DataSet);
				
				var selmerelObject = DataViewEngine.GetViewData();

                itemData.GenerateLayout(selmerelObject);

                ShowError(Localizable.Strings.GeneratedLayoutSuccessfully);
            }
            catch (Exception ex)
            {
                // An exception raised after a stop request is reported as a user cancellation, not
                // as an error log.
                if (_DataViewEngine != null && _DataViewEngine.StopRequested)
				{
					ShowError(Localizable.Messages.PreviewCancelledByUser.Text);
				}
                else
				{
					ShowError(ex);
				}
            }
            finally
            {
                // Order matters: ending the run unsubscribes Progress while the engine still
                // exists, and PreviewCompleted handlers still see a non-null DataViewEngine,
                // because it is nulled last.
                IsPreviewRunning = false;
                DataViewEngine.Clear();

				RaiseCompletedEvent();

				DataViewEngine = null;
			}
        }

		/// <summary>
		/// Body of the Preview thread started by ShowData; it follows the same guard, cancellation
		/// and cleanup rules as PerformShowGenerate.
		/// </summary>
		public void PerformShowPreview()
		{
			if (DataViewEngine == null)
				return;

			if (IsPreviewRunning)
				return;

			try
			{
				IsPreviewRunning = true;
				ShowError(Localizable.Strings.Processing);

				// clear data grid view
				SetData(null as DataSet);

                var selmerelObject = DataViewEngine.GetViewData();
				// A null result is replaced with an empty AObject before it is converted to a
				// DataSet.
				SetData(selmerelObject ?? new AObject());
			}
			catch (Exception ex)
			{
				if (_DataViewEngine != null && _DataViewEngine.StopRequested)
				{
					ShowError(Localizable.Messages.PreviewCancelledByUser.Text);
				}
				else
				{
					ShowError(ex);
				}
			}
			finally
			{
				IsPreviewRunning = false;

				DataViewEngine.Clear();

				RaiseCompletedEvent();

				DataViewEngine = null;
			}
		}
        /// <summary>
        /// Exceptions go to the log view through ErrorInfo, while string messages go to the plain
        /// label.
        /// </summary>
        private void ShowError(Exception ex)
        {
            ErrorInfo errorInfo = new ErrorInfo(ex);
            ShowException(errorInfo);
        }
        
        private void ShowError(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowErrorDelegate(PerformShowError), new object[] { message});
            }
            else
            {
                PerformShowError(message);
            }

        }
			
        /// <summary>
        /// Shows the label and hides the log control and both grids; the error panel's docking is
        /// left as it was.
        /// </summary>
        private void PerformShowError(string message)
        {
            Visible = true;
            panelError.Visible = true;
            labelError.Visible = true;

            dataViewLogControl1.Visible = false;
						
            labelError.Text = message;

            dataGridViewPreview.Visible = false;
            treeDataGrid.Visible = false;
        }

        private delegate void ShowExceptionDelegate(ErrorInfo errorInfo);
       
        private void ShowException(ErrorInfo errorInfo)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowExceptionDelegate(PerformShowException), errorInfo);
            }
            else
            {
                PerformShowException(errorInfo);
            }
        }

        /// <summary>
        /// If the engine has trace items, each one is added with its own severity and
        /// persistOnTrace set to false. Otherwise one line built from the error message is added
        /// with persistOnTrace set to true. The engine is read into a local once.
        /// </summary>
        private void PerformShowException(ErrorInfo errorInfo)
        {
            #region Error Output

            Visible = true;
            panelError.Visible = true;
            labelError.Visible = false;

            dataViewLogControl1.Visible = true;
            dataViewLogControl1.Error = errorInfo;

            var dvEngine = DataViewEngine;
            if(dvEngine != null && dvEngine.TraceItems.Count > 0)
            {
                foreach (var trace in dvEngine.TraceItems)
                {
                    dataViewLogControl1.AddLine(trace.Message, trace.Severity, true, trace, persistOnTrace: false);
                }
            }
            else
            {
                TraceItem traceItem = new TraceItem()
                {
                    Message = errorInfo.Message,
                    Severity = TraceSeverity.Info,
                    ErrorInfo = errorInfo
                };

                dataViewLogControl1.AddLine(errorInfo.Message, TraceSeverity.Error, true, traceItem, persistOnTrace: true);
            }

            #endregion

            dataGridViewPreview.Visible = false;
            treeDataGrid.Visible = false;
        }

        /// <summary>
        /// Takes column options from a DataPreviewEngine, or None for other engines. For a
        /// DataPreviewEngine it also counts rows with at least one message whose severity equals
        /// the Error description. Example: 5 rows, 2 with messages, 1 of them an error, gives
        /// RecordsWithErrors = 1.
        /// </summary>
        public void SetData(AObject obj)
        {
            var options = (DataViewEngine as DataPreviewEngine)?.PreviewColumnOptions ?? PreviewColumnOptions.None;

			// update error count of records
			if (DataViewEngine is DataPreviewEngine engine)
			{
				if (obj?.rows != null)
				{
					engine.RecordsWithErrors = obj.rows.Where(x => x.HasMessages)
						.Where(row => row.messages.Any(m => m.severity.Equals(EnumProcessor.GetDescription(LogMessageType.Error))))
						.Count();
				}
			}

            var dataTable = obj.ToDataSet(options);

            SetData(dataTable);
		}
			
        private delegate void SetDataDelegate(DataSet dataTable);
        /// <summary>
        /// Callers on the Preview thread are marshalled to the UI thread, and Invoke blocks until
        /// binding completes.
        /// </summary>
        public void SetData(DataSet dataTable)
        {
            if (InvokeRequired)
            {
                Invoke(new SetDataDelegate(PerformSetData), dataTable);
            }
            else
            {
                PerformSetData(dataTable);
            }
        }

        /// <summary>
        /// Empty tables are removed first, so a DataSet made only of empty tables counts as no
        /// data. For a null DataSet with no stop requested the label is left unchanged; this is how
        /// the Processing text stays visible while PerformShowPreview clears the grid.
        /// </summary>
        public void PerformSetData(DataSet dataSet)
        {
            if (dataSet != null)
            {
                RemoveEmptyTables(dataSet);
            }

            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                dataGridViewPreview.DataSource = null;
                treeDataGrid.DataSource = null;
                panelError.Visible = true;
                // Fills the panel area here, whereas InitializeComponent docks it to the top.
                panelError.Dock = DockStyle.Fill;

                if (_DataViewEngine != null && _DataViewEngine.StopRequested)
                {
                    labelError.Text = Localizable.Strings.PreviewCancelledByUser;
                }
                else if (dataSet != null)
                {
                    labelError.Text = Localizable.Strings.CommandDidNotGenerateAnyDataRecords;
                }
            }
            else
            {
                // Suppresses header refreshes during rebinding; RefreshHeader then sets the
                // caption once, after the flag is cleared.
                _Refreshing = true;

                UpdateGrid(dataSet);

                panelError.Visible = false;
                labelError.Text = string.Empty;

                _Refreshing = false;

                RefreshHeader();
            }
        }

        /// <summary>
        /// Empty tables are gathered first and removed afterwards, because changing Tables while
        /// enumerating it throws. Each table's relations are removed before the table itself, since
        /// a DataSet will not remove a table that is still part of a relation.
        /// </summary>
        private void RemoveEmptyTables(DataSet dataSet)
        {
            var empties = new List<DataTable>();
            var relations = new List<DataRelation>();

            // keep track of the datatables that have no data
            foreach (DataTable table in dataSet.Tables)
            {
                if (table.Rows.Count == 0) empties.Add(table);
            }

            // remove the datatables and related relationships
            foreach (DataTable emptyTable in empties)
            {
                // The list is reused per table, so it is emptied before that table's relations are
                // copied in.
                relations.Clear();

                // Save the relationships for later
                foreach (DataRelation childRelation in emptyTable.ChildRelations)
                {
                    relations.Add(childRelation);
                }

                foreach (DataRelation parentRelation in emptyTable.ParentRelations)
                {
                    relations.Add(parentRelation);
                }

                // Do the remove
                foreach (DataRelation relation in relations)
                {
                    // The name check skips relations that are no longer in the DataSet's
                    // collection.
                    if (dataSet.Relations.Contains(relation.RelationName))
                    {
                        dataSet.Relations.Remove(relation);
                    }
                }

                dataSet.Tables.Remove(emptyTable);
            }
        }



        /// <summary>
        /// Switches display from the DataGridView to the UltraGrid. Binding through a
        /// DataViewManager lets the grid show related tables as nested bands; the source is set to
        /// null first to force a full rebind.
        /// </summary>
        private void UpdateGrid(DataSet dataSet)
        {
            dataGridViewPreview.Visible = false;
            treeDataGrid.Visible = true;

            var manager = new DataViewManager(dataSet);
            
            treeDataGrid.DataSource = null;
            treeDataGrid.DataSource = manager;
            
            FormatGrid(treeDataGrid as UltraGrid);
        }

        /// <summary>
        /// Enables row and cell error indicators, multi-column sorting from header clicks, and a
        /// hidden caption. It then formats each band, resets the error-row count and applies row
        /// colours.
        /// </summary>
        private void FormatGrid(UltraGrid grid)
        {
            var dataSet = (treeDataGrid.DataSource as DataViewManager).DataSet;

            treeDataGrid.DisplayLayout.Override.SupportDataErrorInfo = (SupportDataErrorInfo)(SupportDataErrorInfo.RowsAndCells);
            treeDataGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
			treeDataGrid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;

			for (int i = 0; i < treeDataGrid.DisplayLayout.Bands.Count; i++)
            {
                UltraGridBand band = treeDataGrid.DisplayLayout.Bands[i];
                // Band i is paired with table i purely by position.
                DataTable table = dataSet.Tables[i];

                ProcessBand(band, table);
            }

            _RowsWithError = 0;

            AssignBackgroundColor(grid);
            grid.Invalidate();
        }

		private void AssignBackgroundColor(UltraGrid grid)
		{
			foreach (UltraGridRow topRow in grid.Rows)
			{
			}
		}

		/// <summary>
		/// Rows whose row error or any column error starts with the "Error" prefix turn MistyRose
		/// and add to the count; rows with any other error text turn LightYellow. Children are then
		/// visited recursively: the first child, followed by each next sibling.
		/// </summary>
		private void AssignBackgroundColor(UltraGridRow row)
        {
            var dataRow = (row.ListObject as DataRowView).Row;
            
            

            // Example: a row error of "Error: bad date" has the prefix "Error" before its colon,
            // so the row turns MistyRose; "Warning: late" falls through to LightYellow.
            if (BeginsWith(dataRow.RowError, LogMessageType.Error.ToString()) ||
                AnyCellErrorTextBeginsWith(dataRow, LogMessageType.Error.ToString()))
            {
                row.Appearance.BackColor = Color.MistyRose;
                _RowsWithError += 1;
            }
            else if (!string.IsNullOrEmpty(dataRow.RowError) || AnyCellHasErrorText(dataRow))
            {
                row.Appearance.BackColor = Color.LightYellow;
            }

            if (row.HasChild())
            {
                UltraGridRow calcRow = row.GetChild(ChildRow.First);
                
                AssignBackgroundColor(calcRow);

                while (calcRow.HasNextSibling(true))
                {
                    calcRow = calcRow.GetSibling(SiblingRow.Next, true);
                    AssignBackgroundColor(calcRow);
                }
            }
        }


        /// <summary>
        /// Compares only the text before the first colon, exactly. "Error: x" matches "Error",
        /// "Errors: x" does not, and ":x" or text with no colon never matches.
        /// </summary>
        private bool BeginsWith(string message, string errorOrWarningText)
        {
            if (string.IsNullOrEmpty(message))
                return false;

            int index = message.IndexOf(":");
            return index > 0 && message.Substring(0, index) == errorOrWarningText;
        }

        /// <summary>
        /// ItemArray.Length equals the column count, so every column's error text is checked by
        /// index.
        /// </summary>
        private bool AnyCellHasErrorText(DataRow row)
        {
            for (int i = 0; i < row.ItemArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(row.GetColumnError(i)))
                {
                    return true;
                }
            }

            return false;
        }

        private bool AnyCellErrorTextBeginsWith(DataRow row, string errorOrWarningText)
        {
            for (int i = 0; i < row.ItemArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(row.GetColumnError(i)) &&
                    BeginsWith(row.GetColumnError(i), errorOrWarningText))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// In a multi-table DataSet the band caption is set to the table name and left-aligned,
        /// although the header stays hidden. KeyColumn columns are hidden by index, guarded by the
        /// band's column count, and every column is disabled so its cells cannot be edited.
        /// </summary>
        private void ProcessBand(UltraGridBand band, DataTable table)
        {
            if ((treeDataGrid.DataSource as DataViewManager).DataSet.Tables.Count > 1)
            {
                band.HeaderVisible = false;
                band.Header.Caption = table.TableName;
                band.Header.Appearance.TextHAlign = HAlign.Left;
            }

            // With ApplyDefaultSort set and no Sort expression, the default view sorts by the
            // table's primary key.
            table.DefaultView.ApplyDefaultSort = true;

            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (table.Columns[i] is KeyColumn && band.Columns.Count > i)
                {
                    band.Columns[i].Hidden = true;
                }
            }

            // Disallow editing of cells.
            foreach (var column in band.Columns)
            {
                column.CellActivation = Activation.Disabled;
            }
        }

		/// <summary>
		/// Does nothing while rebinding is in progress or when no engine is set; otherwise the
		/// header shows the engine's Caption.
		/// </summary>
		protected void RefreshHeader()
        {
            if (_Refreshing)
                return;

            if (DataViewEngine != null)
            {
                SetHeaderText(DataViewEngine.Caption);
            }
        }

			
		/// <summary>
		/// Invalidates only the header panel, not its children, to repaint the new text.
		/// </summary>
		protected virtual void SetHeaderText(string value)
		{
			headerPanel.Text = value;

			var bounds = new Rectangle(headerPanel.Left, headerPanel.Top, headerPanel.Width, 50);
			headerPanel.Invalidate(false);
		}


        private void dataGridViewPreview_CurrentCellChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            RefreshHeader();
        }

        /// <summary>
        /// Only sets a flag that the running engine is left to observe. The engine is read into a
        /// local because the worker may set the field to null at any moment.
        /// </summary>
        public void Stop()
        {
            var dvEngine = DataViewEngine;            
            if (dvEngine != null)
            {
                dvEngine.StopRequested = true;
            }
        }

        protected virtual void BuildToolbar(IIdeManager value)
        {
        }

        /// <summary>
        /// Every second, re-evaluates which toolbar commands are enabled and redraws the toolbar.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolBarDataReview.CommandLinks);
            toolBarDataReview.Refresh();
        }

        /// <summary>
        /// The base returns null; ShowData with a TransferSetting needs a derived control to
        /// override this.
        /// </summary>
        protected virtual IDataViewEngine CreateEngine(object document)
        {
            return null;
        }

        /// <summary>
        /// Requests a stop if a run is active but does not cancel the close.
        /// </summary>
        private void form_Closing(object sender, CancelEventArgs e)
        {
            var dvEngine = DataViewEngine;

            if (dvEngine != null)
            {
                if (IsPreviewRunning)
                {
                    dvEngine.StopRequested = true;
                }
            }
        }

        /// <summary>
        /// Applies localized text to the toolbar and the grid's add-new prompt after the base
        /// localization.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.toolBarDataReview.Text = Localizable.Controls.DataViewControlBase_toolBarDataReview_Text;

            this.treeDataGrid.DisplayLayout.AddNewBox.Prompt = Localizable.Controls.DataViewControlBase_treeDataGrid_DisplayLayout_AddNewBox_Prompt;
        }

        /// <summary>
        /// The components container owns the timer, so disposing it also stops and releases the
        /// timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the toolbar is docked at the top and the header panel fills the rest,
        /// holding the initially hidden tree grid, the top-docked error panel with its log control
        /// and label, and the read-only DataGridView.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolBarDataReview = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.headerPanel = new SelmerelNavigationBarPanel();
            this.treeDataGrid = new SelmerelUltraGrid();
            this.panelError = new System.Windows.Forms.Panel();
            this.labelError = new System.Windows.Forms.Label();
            this.dataGridViewPreview = new SelmerelDataGridView();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.dataViewLogControl1 = new DataViewLogControl();
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).BeginInit();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeDataGrid)).BeginInit();
            this.panelError.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // toolBarDataReview
            // 
            this.toolBarDataReview.BackColor = System.Drawing.SystemColors.Window;
            this.toolBarDataReview.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarDataReview.Location = new System.Drawing.Point(0, 0);
            this.toolBarDataReview.Name = "toolBarDataReview";
            this.toolBarDataReview.Size = new System.Drawing.Size(630, 23);
            this.toolBarDataReview.TabIndex = 0;
            this.toolBarDataReview.Text = "toolBar1";
            // 
            // headerPanel
            // 
            this.headerPanel.Controls.Add(this.treeDataGrid);
            this.headerPanel.Controls.Add(this.panelError);
            this.headerPanel.Controls.Add(this.dataGridViewPreview);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerPanel.Location = new System.Drawing.Point(0, 23);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(630, 288);
            this.headerPanel.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Document;
            this.headerPanel.TabIndex = 1;
            // 
            // treeDataGrid
            // 
            this.treeDataGrid.AllowSelection = true;
            this.treeDataGrid.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.treeDataGrid.DataMeta = null;
            this.treeDataGrid.DisplayLayout.AddNewBox.Prompt = "Add ...";
            ultraGridBand1.MaxRows = 20;
            this.treeDataGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this.treeDataGrid.DisplayLayout.CaptionAppearance = appearance1;
            this.treeDataGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.True;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            this.treeDataGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            this.treeDataGrid.DisplayLayout.Override.NullText = "";
            this.treeDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeDataGrid.Location = new System.Drawing.Point(0, 78);
            this.treeDataGrid.Name = "treeDataGrid";
            this.treeDataGrid.ShowGroupBox = true;
            this.treeDataGrid.Size = new System.Drawing.Size(630, 210);
            this.treeDataGrid.SupportThemes = false;
            this.treeDataGrid.TabIndex = 5;
            this.treeDataGrid.Visible = false;
            // 
            // panelError
            // 
            this.panelError.AutoScroll = true;
            this.panelError.BackColor = System.Drawing.SystemColors.Window;
            this.panelError.Controls.Add(this.dataViewLogControl1);
            this.panelError.Controls.Add(this.labelError);
            this.panelError.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelError.Location = new System.Drawing.Point(0, 18);
            this.panelError.Name = "panelError";
            this.panelError.Size = new System.Drawing.Size(630, 60);
            this.panelError.TabIndex = 4;
            // 
            // labelError
            // 
            this.labelError.AutoSize = true;
            this.labelError.BackColor = System.Drawing.SystemColors.Window;
            this.labelError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelError.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.labelError.Location = new System.Drawing.Point(1, 43);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(0, 15);
            this.labelError.TabIndex = 0;
            // 
            // dataGridViewPreview
            // 
            this.dataGridViewPreview.AllowUserToAddRows = false;
            this.dataGridViewPreview.AllowUserToDeleteRows = false;
            this.dataGridViewPreview.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewPreview.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewPreview.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewPreview.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.dataGridViewPreview.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewPreview.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewPreview.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewPreview.DisplayDeleteCommand = true;
            this.dataGridViewPreview.DisplayNullValues = false;
            this.dataGridViewPreview.DisplayRowNumbers = false;
            this.dataGridViewPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewPreview.GridColor = System.Drawing.Color.LightGray;
            this.dataGridViewPreview.Location = new System.Drawing.Point(0, 18);
            this.dataGridViewPreview.MRUTag = null;
            this.dataGridViewPreview.Name = "dataGridViewPreview";
            this.dataGridViewPreview.ReadOnly = true;
            this.dataGridViewPreview.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewPreview.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewPreview.RowHeadersWidth = 38;
            this.dataGridViewPreview.ShowCellToolTips = false;
            this.dataGridViewPreview.Size = new System.Drawing.Size(630, 270);
            this.dataGridViewPreview.TabIndex = 3;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            // 
            // dataViewLogControl1
            // 
            this.dataViewLogControl1.AllowSkinning = true;
            this.dataViewLogControl1.BackColor = System.Drawing.SystemColors.Window;
            this.dataViewLogControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataViewLogControl1.Location = new System.Drawing.Point(0, 0);
            this.dataViewLogControl1.Name = "dataViewLogControl1";
            this.dataViewLogControl1.Size = new System.Drawing.Size(630, 60);
            this.dataViewLogControl1.TabIndex = 1;
            // 
            // DataViewControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.toolBarDataReview);
            this.Name = "DataViewControlBase";
            this.Size = new System.Drawing.Size(630, 311);
            ((System.ComponentModel.ISupportInitialize)(this.headerPanel)).EndInit();
            this.headerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeDataGrid)).EndInit();
            this.panelError.ResumeLayout(false);
            this.panelError.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreview)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Delegate types used with Invoke to marshal header and message updates to the UI thread.
        /// </summary>
        private delegate void InvokeSetHeaderText(string headerText);
        private delegate void ShowErrorDelegate(string message);
    }
}
