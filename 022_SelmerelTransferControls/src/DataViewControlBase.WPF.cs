/*
 * Runs a data preview, profile, pre-analytics pass or layout generation through an IDataViewEngine
 * and shows the result in a tree grid, a text editor, or an error and log panel. The public entry
 * points assign the DataViewEngine property and then call ShowData(), which starts a worker thread
 * running PerformShowPreview; that thread fetches the data from the engine and marshals every UI
 * change to the dispatcher. IsPreviewRunning is the shared state for a run: setting it switches
 * the cursor and grid enablement and subscribes or unsubscribes the engine's Progress event, which
 * drives the header text. At the end of a run the engine is cleared, PreviewCompleted is raised
 * and the engine reference is set to null, so each run needs a freshly assigned engine.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using OpenRestMethod = Selmerel.Core.RestMethod;
using Selmerel.Packaging;
using System.Text;
using Selmerel.DataTransfer.REST;
using Selmerel.BaseControls;
using static Selmerel.Transfer.UiSupport.DataViewEngineBase;
using ProgressEventArgs = Selmerel.Transfer.UiSupport.ProgressEventArgs;
using Application = System.Windows.Application;

namespace Selmerel.TransferControls
{
    public partial class DataViewControlBaseWPF : BaseControl_WPF
    {
        /// <summary>
        /// Backing field for DataViewEngine; the error paths read it directly to check
        /// StopRequested before deciding between a cancellation message and the exception.
        /// </summary>
        private IDataViewEngine _DataViewEngine;

		/// <summary>
		/// Set when IsPreviewRunning turns true and subtracted from the current time to build the
		/// elapsed part of the progress text.
		/// </summary>
		protected DateTime StartTime;
		/// <summary>
		/// Stored by the dataflow ShowData overload before its engine is built.
		/// </summary>
		private string CurrentActionName { get; set; }
        private DataPreviewType PreviewType { get; set; }
        protected DataViewType _CurrentViewType;
        private bool _IsPreviewRunning;
        /// <summary>
        /// True while a grid or editor is being filled, so cell-change events and RefreshHeader do
        /// not rewrite the header until the data is in place.
        /// </summary>
        protected bool _Refreshing;
        protected string MruTag = Localizable.Strings.PreviewGrid;
        /// <summary>
        /// When above zero, GetProgressText adds a records-with-errors clause to the progress
        /// header.
        /// </summary>
        private int _RowsWithError;
        /// <summary>
        /// Started in the constructor at run time; each tick re-evaluates the toolbar's command
        /// states.
        /// </summary>
        DispatcherTimer timer1 = new DispatcherTimer();

        /// <summary>
        /// The read-only editor and the hidden error panel apply in the designer as well; the timer
        /// and toolbar are set up only at run time.
        /// </summary>
        public DataViewControlBaseWPF()
        {
            InitializeComponent();
            treeDataGrid.OverrideLocalRestriction = false;
            panelError.Visibility = Visibility.Hidden;
            EditorText.editor.IsDocumentReadOnly = true;

            // In the designer, stop here so no timer runs and no toolbar is built.
            if (DesignMode)
            {
                return;
            }
            timer1.Tick += timer_Tick;
            timer1.Start();

            BuildToolbar();
        }

        public bool RecordsWithMessagesOnly { get; set; }

        /// <summary>
        /// Assigning null only stores it; a non-null engine makes the control visible, clears the
        /// header and grid source, and hooks the main window's Closing event so a running preview
        /// is asked to stop when the window closes.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected IDataViewEngine DataViewEngine
        {
            get => _DataViewEngine;
            set
            {
                _DataViewEngine = value;

                if (value == null)
                {
                    return;
                }

                Visibility = Visibility.Visible;

                headerPanelLabel.Content = string.Empty;
                dataGridViewPreview.ItemsSource = null;

                // Without a main window the Closing hook is skipped; the engine is still kept.
                var mainForm = Application.Current.MainWindow;

                if (mainForm == null)
                {
                    return;
                }

                // Removing before adding keeps one subscription however many engines are assigned
                // over the control's lifetime.
                mainForm.Closing -= form_Closing;
                mainForm.Closing += form_Closing;
            }
        }

        public string HeaderText
        {
            get => headerPanelLabel.Content as string;
            set => headerPanelLabel.Content = value;
        }

        /// <summary>
        /// User navigation in the grid refreshes the header from the engine caption, except while
        /// data is being loaded.
        /// </summary>
        private void dataGridViewPreview_CurrentCellChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            RefreshHeader();
        }

        /// <summary>
        /// Only raises the engine's flag; the run continues until the engine acts on it, and the
        /// catch blocks then report cancellation instead of the raw exception.
        /// </summary>
        public void Stop()
        {
            if (DataViewEngine != null)
            {
                DataViewEngine.StopRequested = true;
            }
        }

        /// <summary>
        /// Hook for subclasses to add toolbar content; called once from the constructor, and only
        /// at run time.
        /// </summary>
        protected virtual void BuildToolbar()
        {
        }

        /// <summary>
        /// Asks the IDE manager to recompute enabled and disabled states for the toolbar's command
        /// links, then redraws the toolbar.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            var updateSource = ToolBarDataReview.CommandLinks;

            IdeManager.Instance.RefreshEnabledDisabled(updateSource);
            ToolBarDataReview.Refresh();
        }

        /// <summary>
        /// Subclasses override this to supply the engine used by ShowData(TransferSetting,
        /// DataViewType); the base returns null.
        /// </summary>
        protected virtual IDataViewEngine CreateEngine(object document )
        {
            return null;
        }

        /// <summary>
        /// Requests a stop only when a preview is running; the window closing itself is not
        /// cancelled.
        /// </summary>
        private void form_Closing(object sender, CancelEventArgs e)
        {
            if (DataViewEngine != null && IsPreviewRunning)
            {
                DataViewEngine.StopRequested = true;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            ToolBarDataReview.Text = Localizable.Controls.DataViewControlBase_toolBarDataReview_Text;
        }

        /// <summary>
        /// The setter may run on the worker thread, so SetCursor moves the visual changes onto the
        /// UI thread.
        /// </summary>
        public bool IsPreviewRunning
        {
            get => _IsPreviewRunning;
            set
            {
                _IsPreviewRunning = value;
                SetCursor();
            }
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the caller until the cursor and subscription changes are done
        /// on the UI thread.
        /// </summary>
        private void SetCursor()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(PerformSetCursor));

                return;
            }

            PerformSetCursor();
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
        /// True only while the log control is visible, which happens after an exception has been
        /// shown through PerformShowException.
        /// </summary>
        public bool CanShowErrorText()
        {
            if (!dataViewLogControl1.IsVisible)
            {
                return false;
            }

            return true;
        }

        #region Preview Setup

        /// <summary>
        /// Any failure while creating or configuring the engine is shown in the error panel instead
        /// of propagating.
        /// </summary>
        public void ShowData(TransferSetting setting, DataViewType viewType)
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
        /// Checks whether the preview is allowed, records the action and type, names the document
        /// and starts a DataflowPreviewEngine run on a worker thread.
        /// </summary>
        public void ShowData(DataflowDocument document, string actionName, DataPreviewType previewType)
        {
			try
			{
                // Preview is refused when the server is not embedded, the document has dependent
                // objects and the selected document cannot preview remotely; the message is shown
                // and the previous engine is left as it was.
                if (IdeManager.Instance.SelectedDocument is ISupportsPreview documentToPreview)
                {
                    if (!PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager) &&
                      document.ContainsDependentObject() && !documentToPreview.CanPreviewRemotely())
                    {
                        ShowError(Localizable.Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
                        return;
                    }
                }

                CurrentActionName = actionName;
				PreviewType = previewType;

				SetDocumentName(document);

				DataViewEngine = new DataflowPreviewEngine(document, actionName, previewType, RecordsWithMessagesOnly, 0);

				ShowData();
			}
            catch (Exception ex)
			{
				ShowError(ex);
			}
		}

		/// <summary>
		/// Names the document after its path relative to the project, using FilePath for file
		/// document windows and FileName otherwise; if there is no project controller or the path
		/// is blank, the window's Text is used instead.
		/// </summary>
		private static void SetDocumentName(DataflowDocument document)
		{
			var relativePath = JaldaLinContext.Client.ProjectController?.GetRelativePath(
				IdeManager.Instance.SelectedDocument is DocumentWindowFileWPF doc
				? doc.FilePath
				: IdeManager.Instance.SelectedDocument.FileName);

			document.Name = string.IsNullOrWhiteSpace(relativePath) ? IdeManager.Instance.SelectedDocument.Text : relativePath;
		}

		/// <summary>
		/// Unlike ShowData, the generation runs on the calling thread. ShowError with an empty
		/// string shows an empty error label and hides the output controls before the run starts.
		/// </summary>
		public void GenerateLayout(DataflowDocument document, IGeneratesLayout itemData, DataPreviewType previewType)
        {
            if (ConfirmToRunRequest(itemData))
            {
                if (string.IsNullOrWhiteSpace(document.Name))
                {
                    document.Name = IdeManager.Instance.SelectedDocument.Text;
                }

                DataViewEngine = new DataflowPreviewEngine(document, itemData.Name, previewType, RecordsWithMessagesOnly, 0);
                dataViewLogControl1.Clear();
                ShowError(string.Empty);

                PerformShowGenerate(itemData);
            }
        }

        /// <summary>
        /// JSON parser items always proceed; any other item is treated as a REST OpenAPI item, and
        /// only a POST method asks the user, proceeding on Yes. Other methods proceed without
        /// asking.
        /// </summary>
        private bool ConfirmToRunRequest(IGeneratesLayout itemData)
        {
            if (itemData is DataflowItemDataJsonParser)
            {
                return true;
            }
            else
            {
                return (itemData as DataflowItemDataRestOpenApi).RestMethod == OpenRestMethod.Post ? InfoBoxWPF.ShowYesNo(Localizable.Messages.RunningReqCaution.Text) == MessageBoxResult.Yes : true;
            }
        }

        /// <summary>
        /// Names the document, then runs a DataflowProfileEngine on the worker thread through
        /// ShowData().
        /// </summary>
        public void ShowProfile(DataflowDocument document, string actionName)
        {
            try
            {
                SetDocumentName(document);

                DataViewEngine = new DataflowProfileEngine(document, actionName);
                ShowData();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Runs a DataflowPreAnalyticsEngine on the worker thread; the document name is left as it
        /// is.
        /// </summary>
        public void ShowPreAnalytics(DataflowDocument document, string actionName)
        {
            try
            {
                DataViewEngine = new DataflowPreAnalyticsEngine(document, actionName);

                ShowData();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Each call starts a new thread; a second run while one is active returns at the
        /// IsPreviewRunning check in PerformShowPreview. The thread is a foreground thread, so an
        /// active run keeps the process alive until it ends.
        /// </summary>
        protected void ShowData()
        {
            dataViewLogControl1.Clear();
            var t = new Thread(PerformShowPreview)
            {
                Name = "Preview",
            };
            t.Start();
        }

        #endregion

        #region Cursor
        
        /// <summary>
        /// Hook for subclasses; the base returns an empty string.
        /// </summary>
        public virtual string BuildHeader()
        {
            return string.Empty;
        }
        /// <summary>
        /// Needs a non-null DataViewEngine on both transitions, which is why callers set
        /// IsPreviewRunning to false before dropping the engine. Running disables the grid, shows
        /// the wait cursor, subscribes to Progress and records StartTime; stopping reverses these.
        /// </summary>
        private void PerformSetCursor()
        {
            if (IsPreviewRunning)
            {
                dataGridViewPreview.IsEnabled = false;
                Cursor = Cursors.Wait;

                DataViewEngine.Progress += DataViewEngine_Progress;
                StartTime = DateTime.Now;
            }
            else
            {
                IsEnabled = true;
                dataGridViewPreview.IsEnabled = true;
                Cursor = null;

                DataViewEngine.Progress -= DataViewEngine_Progress;
            }

            // Refreshes the toolbar state at once instead of waiting for the next timer tick.
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarDataReview.CommandLinks);
        }

        /// <summary>
        /// The text is built on the thread that raised the event, then applied to the header on the
        /// UI thread.
        /// </summary>
        private void DataViewEngine_Progress(object sender, ProgressEventArgs e)
        {
            var text = GetProgressText(e);

            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new InvokeSetHeaderText(SetHeaderText), text);

                return;
            }

            SetHeaderText(text);
        }

        /// <summary>
        /// Builds the localized header from the elapsed time, the record count and the optional
        /// error clause. The "###,###,###,###" format groups digits, so 1234567 becomes 1,234,567
        /// with the current culture's separator, while 0 becomes an empty string because every
        /// digit is optional.
        /// </summary>
        private string GetProgressText(ProgressEventArgs e)
        {
            var elapsed = DateTime.Now - StartTime;
            string errorText  = string.Empty;
            if (_RowsWithError > 0)
            {
                errorText = $"{string.Format(Localizable.Strings.RecordsWithErrorsP0, _RowsWithError)}";
            }
            return string.Format(Localizable.Strings.TimeP0_RecordsP1_P2,
                elapsed.GetDisplayString(),
                e.RecordCount.ToString("###,###,###,###"), errorText);
        }

        #endregion

        private delegate void InvokeSetHeaderText(string headerText);

        /// <summary>
        /// Raised after the engine has been cleared and before the reference is set to null.
        /// </summary>
        public event EventHandler<EventArgs> PreviewCompleted;

        public void RaiseCompletedEvent()
        {
            PreviewCompleted?.Invoke(this, EventArgs.Empty);
        }

        #region Set Data

        /// <summary>
        /// Runs entirely on the caller's thread; ShowError and SetData marshal to the UI thread as
        /// needed. Passing a null DataSet clears and hides the outputs but leaves the Processing
        /// label, because PerformSetData overwrites the label only for cancellation or a non-null
        /// empty set.
        /// </summary>
        public void PerformShowGenerate(IGeneratesLayout itemData)
        {
            if (DataViewEngine == null || IsPreviewRunning)
            {
                return;
            }

            try
            {
                IsPreviewRunning = true;
                ShowError(Localizable.Strings.Processing);
                SetData((DataSet) null);

                var dataObject = DataViewEngine.GetViewData();

                itemData.GenerateLayout(dataObject);
                ShowError(Localizable.Strings.GeneratedLayoutSuccessfully);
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
                // The running flag is cleared first so PerformSetCursor can still unsubscribe from
                // the engine before it is cleared and dropped.
                IsPreviewRunning = false;
                DataViewEngine.Clear();
                RaiseCompletedEvent();
                DataViewEngine = null;
            }
        }

        /// <summary>
        /// Runs on the "Preview" thread. Setting IsPreviewRunning blocks until the cursor change is
        /// applied, while the opening UI reset is queued at Send priority. GetViewData then runs on
        /// this thread, and the result is applied synchronously.
        /// </summary>
        public void PerformShowPreview()
        {
            if (DataViewEngine == null || IsPreviewRunning)
            {
                return;
            }

            try
            {
                IsPreviewRunning = true;

                // Queued rather than invoked, so the worker goes straight on to fetching data; a
                // failure in the UI reset shows a fixed message instead of ending the run.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    try
                    {
                        ShowError(Localizable.Strings.Processing);
                        SetData((DataSet)null);
                    }
                    catch (Exception )
                    {
                        ShowError("Failed to update UI during preview start.");
                    }
                }), DispatcherPriority.Send);

                // Do the actual data preview work
                var dataObject = DataViewEngine.GetViewData();

                // Update UI with results - with timeout to prevent indefinite hanging
                var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(90));

                // A token cancelled 90 seconds after its creation is passed to Dispatcher.Invoke;
                // if that call ends in TaskCanceledException, a timeout message is queued instead
                // of the data.
                try
                {
                    Dispatcher.Invoke(() =>
                    {
                        // A null result is replaced by an empty AObject, since SetData(AObject)
                        // calls ToDataSet on its argument directly.
                        SetData(dataObject ?? new AObject());
                    }, DispatcherPriority.Send, cancellationSource.Token);
                }
                catch (TaskCanceledException)
                {
                    // UI update timed out
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        ShowError(Localizable.Messages.PreviewOperationTimedOut.Text);
                        IsPreviewRunning = false;
                    }), DispatcherPriority.Send);
                }
            }
            catch (Exception ex)
            {
                // Handle errors
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    // Checked on the UI thread when the queued action runs, so a stop requested
                    // after the failure still produces the cancellation message.
                    if (_DataViewEngine != null && _DataViewEngine.StopRequested)
                    {
                        ShowError(Localizable.Messages.PreviewCancelledByUser.Text);
                    }
                    else
                    {
                        ShowError(ex);
                    }
                }), DispatcherPriority.Send);
            }
            finally
            {
                // Cleanup
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    // Queued after the other UI actions; clearing the flag before the engine is
                    // dropped lets PerformSetCursor unsubscribe from Progress. The null check
                    // covers an engine already dropped by another path.
                    IsPreviewRunning = false;

                    if (DataViewEngine != null)
                    {
                        DataViewEngine.Clear();
                        RaiseCompletedEvent();
                        DataViewEngine = null;
                    }
                }), DispatcherPriority.Send);
            }
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// Exceptions go to the log view with details and trace lines, not to the plain error
        /// label.
        /// </summary>
        private void ShowError(Exception ex)
        {
            ErrorInfo errorInfo = new ErrorInfo(ex);

            ShowException(errorInfo);
        }

        private delegate void ShowErrorDelegate(string message);
        /// <summary>
        /// Plain messages go to the error label; calls from other threads block until the label is
        /// updated.
        /// </summary>
        private void ShowError(string message)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ShowErrorDelegate(PerformShowError), message);
                return;
            }

            PerformShowError(message);
        }

        /// <summary>
        /// Shows the label and hides the log, then hides every output control, so a message always
        /// replaces displayed data.
        /// </summary>
        private void PerformShowError(string message)
        {
            Visibility = Visibility.Visible;
            panelError.Visibility = Visibility.Visible;
            labelError.Visibility = Visibility.Visible;
            dataViewLogControl1.Visibility = Visibility.Hidden;
            labelError.Content = message;
            HideAllOutputControls();
        }

		private delegate void ShowExceptionDelegate(ErrorInfo errorInfo);
        private void ShowException(ErrorInfo errorInfo)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new ShowExceptionDelegate(PerformShowException), errorInfo);
                return;
            }

            PerformShowException(errorInfo);
        }

        /// <summary>
        /// Shows the log and hides the label. If the engine collected trace items, they are added
        /// after any lines already in the log; otherwise the log is cleared and one Error line is
        /// built from the ErrorInfo.
        /// </summary>
        private void PerformShowException(ErrorInfo errorInfo)
        {
            Visibility = Visibility.Visible;
            panelError.Visibility = Visibility.Visible;
            labelError.Visibility = Visibility.Hidden;
            dataViewLogControl1.Visibility = Visibility.Visible;
            dataViewLogControl1.Error = errorInfo;

            if (DataViewEngine?.TraceItems?.Count > 0)
            {
                foreach (var traceItem in DataViewEngine.TraceItems)
                {
                    dataViewLogControl1.AddLine(traceItem.Message, traceItem.Severity, true, traceItem, false);
                }
            }
            else
            {
                var t = new TraceItem()
                {
                    Message = errorInfo.Message,
                    Severity = TraceSeverity.Info,
                    ErrorInfo = errorInfo,
                };

                dataViewLogControl1.Clear();
                dataViewLogControl1.AddLine(errorInfo.Message, TraceSeverity.Error, true, t, true);
            }

            HideAllOutputControls();
        }

        /// <summary>
        /// Hides the outputs without clearing their content.
        /// </summary>
        private void HideAllOutputControls()
        {
            dataGridViewPreview.Visibility = Visibility.Hidden;
            treeDataGrid.Visibility = Visibility.Hidden;
            EditorText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Drops the bound data and editor text without changing visibility; callers pair it with
        /// HideAllOutputControls.
        /// </summary>
        private void ClearAllOutputControls()
        {
            dataGridViewPreview.ItemsSource = null;
            treeDataGrid.DataSource = null;
            EditorText.Text = string.Empty;
        }

        /// <summary>
        /// Shows only the tree grid; the flat grid and the editor stay hidden.
        /// </summary>
        private void ShowTreeDataGrid()
        {
            treeDataGrid.Visibility = Visibility.Visible;
            dataGridViewPreview.Visibility = Visibility.Hidden;
            EditorText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Takes column options from a DataPreviewEngine, or None for other engines, and records
        /// the number of error messages on that engine when the object has rows before converting
        /// it to a DataSet.
        /// </summary>
        public void SetData(AObject obj)
        {
            var options = DataViewEngine is DataPreviewEngine engine ?
                                                engine.PreviewColumnOptions
                                                : PreviewColumnOptions.None;

            if (DataViewEngine is DataPreviewEngine previewEngine && obj?.rows != null)
            {
                previewEngine.RecordsWithErrors = obj.MessageCount(LogMessageType.Error);
            }

            SetData(obj.ToDataSet(options));
        }

        private delegate void SetDataDelegate(System.Data.DataSet dataTable);
        /// <summary>
        /// Calls from the worker thread block until the data is bound on the UI thread.
        /// </summary>
        public void SetData(System.Data.DataSet dataTable)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new SetDataDelegate(PerformSetData), dataTable);

                return;
            }

            PerformSetData(dataTable);
        }

        /// <summary>
        /// Empty tables are removed first, so a set holding only empty tables is treated as no
        /// data. A null set leaves the label as it is unless a stop was requested; a non-null set
        /// with no remaining tables reports that no records were produced.
        /// </summary>
        public void PerformSetData(System.Data.DataSet dataSet)
        {
            if (dataSet != null)
            {
                RemoveEmptyTables(dataSet);
            }

            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                ClearAllOutputControls();
                HideAllOutputControls();

                panelError.Visibility = Visibility.Visible;

                if (_DataViewEngine != null && _DataViewEngine.StopRequested)
                {
                    labelError.Content = Localizable.Strings.PreviewCancelledByUser;
                }
                else if (dataSet != null)
                {
                    labelError.Content = Localizable.Strings.CommandDidNotGenerateAnyDataRecords;
                }
            }
            else
            {
                // Suppresses header refreshes from grid events during binding; one refresh follows
                // once binding is done.
                _Refreshing = true;
                UpdateGrid(dataSet);

                panelError.Visibility = Visibility.Hidden;
                labelError.Content = string.Empty;

                _Refreshing = false;
                RefreshHeader();
            }
        }

        /// <summary>
        /// Tables are collected first because removing them while enumerating dataSet.Tables would
        /// invalidate the enumerator.
        /// </summary>
        private void RemoveEmptyTables(DataSet dataSet)
        {
            //Remove datatables that have zero row.
            List<DataTable> removeTable = new List<DataTable>();

            List<DataRelation> relationList = new List<DataRelation>();

            foreach (DataTable table in dataSet.Tables)
            {
                if (table.Rows.Count == 0)
                {
                    removeTable.Add(table);
                }
            }

            foreach (DataTable table in removeTable)
            {
                relationList.Clear();

                foreach (DataRelation relation in table.ChildRelations)
                {
                    relationList.Add(relation);
                }

                foreach (DataRelation relation in table.ParentRelations)
                {
                    relationList.Add(relation);
                }

                // Relations must be removed before the table, because a DataSet will not remove a
                // table that still takes part in relations. The name check skips relations already
                // removed, e.g. a relation between two empty tables is removed while handling the
                // first table and skipped for the second.
                foreach (DataRelation relation in relationList)
                {
                    if (dataSet.Relations.Contains(relation.RelationName))
                        dataSet.Relations.Remove(relation);
                }
                dataSet.Tables.Remove(table);
            }
        }

        /// <summary>
        /// Setting DataSource to null before the set forces the tree grid to rebind even when the
        /// same DataSet instance is passed again.
        /// </summary>
        private void UpdateGrid(DataSet dataSet)
        {
            ShowTreeDataGrid();

            var dataViewManager = new DataViewManager(dataSet);
            treeDataGrid.DataSource = null;
            treeDataGrid.DataSource = dataSet;
        }

        #endregion

        #region Set Data To Editor

        private delegate void SetEditorDataDelegate(AObject obj);
        /// <summary>
        /// Calls from other threads block until the editor has been updated on the UI thread.
        /// </summary>
        public void SetDataToEditor(AObject obj)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new SetEditorDataDelegate(PerformSetDataToEditor), obj);

                return;
            }

            PerformSetDataToEditor(obj);
        }

        /// <summary>
        /// Outputs are cleared and hidden first, so a null object leaves only the error panel,
        /// whose label is set only when a stop was requested. Otherwise the editor is shown and
        /// filled under the _Refreshing guard, and the header is refreshed afterwards.
        /// </summary>
        public void PerformSetDataToEditor(AObject obj)
        {

            ClearAllOutputControls();
            HideAllOutputControls();

            // If no data obj generated. Ex: no data records are available 
            if (obj == null)
            {
                panelError.Visibility = Visibility.Visible;

                if (_DataViewEngine != null && _DataViewEngine.StopRequested)
                {
                    labelError.Content = Localizable.Strings.PreviewCancelledByUser;
                }
                else if (obj != null)
                {
                    labelError.Content = Localizable.Strings.CommandDidNotGenerateAnyDataRecords;
                }
            }
            else
            {
                EditorText.Visibility = Visibility.Visible;
                panelError.Visibility = Visibility.Hidden;
                _Refreshing = true;

                SetOutputToEditorText(obj);

                labelError.Content = string.Empty;
                _Refreshing = false;
                RefreshHeader();
            }

        }
        /// <summary>
        /// Converts every row, takes the first row's referenced item at index 1 and concatenates
        /// its values without a separator, so "ab" and "cd" become "abcd". With no rows or no
        /// referenced item, the editor keeps the empty text set by the caller.
        /// </summary>
        private void SetOutputToEditorText(AObject obj)
        {
            //Set output to Editor text
            var rows = obj.rows.Select(row => row.ToDataObject(row.aType.ToMeta())).ToList();

            if (rows.Count < 1)
            {
                return;
            }

            var firstText = rows.First().GetReferenced(1);

            if (firstText == null)
            {
                return;
            }

            var texts = firstText.GetValues();

            StringBuilder sb = new StringBuilder();

            foreach (var text in texts)
            {
                sb.Append(text);
            }
            EditorText.Text = sb.ToString();
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Compares the text before the first colon exactly: "Error: x" matches "Error", while
        /// "Error : x", ": x" and "Error" without a colon do not.
        /// </summary>
        private bool BeginsWith(string message, string errorOrWarningText)
        {
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }

            int colonIndex = message.IndexOf(":");

            return colonIndex > 0 && message.Substring(0, colonIndex) == errorOrWarningText;
        }

        /// <summary>
        /// Walks the column indices of the row and returns true at the first column that has error
        /// text.
        /// </summary>
        private bool AnyCellHasErrorText(DataRow row)
        {
            for (int i = 0; i < row.ItemArray.Length; ++i)
            {
                if (!string.IsNullOrEmpty(row.GetColumnError(i)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Like AnyCellHasErrorText, but a column counts only when its error text has the given
        /// prefix before its first colon.
        /// </summary>
        private bool AnyCellErrorTextBeginsWith(DataRow row, string errorOrWarningText)
        {
            for (int i = 0; i < row.ItemArray.Length; ++i)
            {
                if (!string.IsNullOrEmpty(row.GetColumnError(i)) && BeginsWith(row.GetColumnError(i), errorOrWarningText))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Skipped while data is being bound; once a run has finished and the engine is null, the
        /// header keeps its last text.
        /// </summary>
        protected void RefreshHeader()
        {
            if (_Refreshing)
            {
                return;
            }

            if (DataViewEngine != null)
            {
                SetHeaderText(DataViewEngine.Caption);
            }
        }

        /// <summary>
        /// Receives both the progress text and the engine caption, so an override sees every header
        /// update.
        /// </summary>
        protected virtual void SetHeaderText(string value)
        {
            headerPanelLabel.Content = value;
        }
    }
}
