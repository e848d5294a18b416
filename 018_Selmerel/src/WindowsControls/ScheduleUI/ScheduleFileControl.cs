/*
 * Edits scheduled jobs. A grid lists jobs fetched from the server, filtered by real-time mode and
 * cache-schedule mode, and a tab strip below it shows the selected job's schedule, job parameters,
 * notification email and run options. Before a row change takes effect, IsOKToMove compares XML
 * snapshots of the job and may ask to save. The CurrentTask setter then loads the job into every
 * tab. The _Refreshing flag is raised around updates made by code, so change handlers and grid
 * selection events neither write back nor prompt again. Items and the grid rows are kept in the
 * same order, so a row index is also a list index.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using QuaneniaSoftware.UIStudio.TabStrip;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using QuaneniaDrawing = QuaneniaSoftware.Drawing;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class ScheduleFileControl
       : BaseUserControl
    {
        public const string FileOpenDefaultTag = "_FileOpenDefaltTag";

        /// <summary>
        /// The job being edited. The tabs read from it and change handlers write into it. It may be
        /// the same object that is stored in Items.
        /// </summary>
        private ScheduledJobTransfer _CurrentTask;
        /// <summary>
        /// Set when the parameter editor raises ParametersChanged, and cleared each time
        /// CurrentTask is assigned.
        /// </summary>
        private bool _DirtyParameters;
        private FileTypes _FileTypes;
        /// <summary>
        /// Guard raised while code changes controls or the grid, so change handlers and
        /// scheduleGrid_SelectionChanged ignore the events this causes.
        /// </summary>
        private bool _Refreshing;
        private DbConnectionMapsControlWithPopupEdit dbConnectionEditor;
        private ParameterInfoReplacementControl parameterInfoReplacementControl;
        private ScheduleListGrid scheduleGrid;
        private bool _ShowCacheSchedules;
        /// <summary>
        /// Cache of the document loaded from the job's file. CurrentObject fills it on first use,
        /// and it is reset to null when the task or its file path changes.
        /// </summary>
        private object _CurrentObject;
        private ClusterInfo _clusterInfo;
        /// <summary>
        /// 1 while the Job Parameters page is the one selected, -1 otherwise. Leaving the page
        /// while it is 1 writes the parameters back into the job.
        /// </summary>
        private int _CurrentTabIndex = -1;
        [Browsable(false)]
        private List<ScheduledJobTransfer> _Items = new List<ScheduledJobTransfer>();

        private IContainer components;
        private EnumComboBox comboBoxTraceLevel;
        protected FileTextBoxWithButtonControl fileTextBoxWithButtonControlTrace;
        private Label labelNoJobParameters;
        private Label labelPushdownHints;
        private Label labelTraceLevel;
        private NotificationEmailControl notificationEmail;
        private Panel panel1;
        private Panel panelJobRunOptions;
        private Panel panelTraceLevel;
        private ScheduleControlWithFilePath scheduleControlWithFilePath;
        private SplitContainer splitContainer1;
        public SelmerelTabStrip tabStrip1;
        private TabStripPage tabStripPageDbConnections;
        private TabStripPage tabStripPageJobRunOptions;
        private TabStripPage tabStripPageNotificationEmail;
        private TabStripPage tabStripPageScheduleDetail;
        private TabStripPage tabStripPageTrace;
        private TextBox textBoxPushdownHints;
        public QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar1;
        public QuaneniaSoftware.UIStudio.Bar.ToolBar toolBarScheduleItem;
        private GroupBox groupBox1;
        private CheckBox checkboxEnableFlowOptimizations;

        private delegate void AssignAndRefreshDelegate(bool selectDefault);
        private delegate void SetCurrentSelectionInGridDelegate(ScheduledJobTransfer currentTask);

        public ScheduleFileControl()
        {
            InitializeComponent();

            // When DesignMode reports true, the grid, the toolbars and the event wiring are
            // skipped.
            if (DesignMode)
                return;

            BuildGrid();
            BuildToolbar();

            scheduleControlWithFilePath.ScheduledItemPathModified += new EventHandler(scheduleControlWithFilePath_ScheduledItemPathModified);
            fileTextBoxWithButtonControlTrace.FilePathChanged += fileTextBoxWithButtonControlTrace_FilePathChanged;
            comboBoxTraceLevel.SelectedIndexChanged += comboBoxTraceLevel_SelectedIndexChanged;
            tabStrip1.SelectionChanged += tabStrip1_SelectionChanged;
            textBoxPushdownHints.TextChanged += TextBoxPushdownHints_TextChanged;
            checkboxEnableFlowOptimizations.CheckedChanged += CheckboxEnableFlowOptimizations_CheckedChanged;
            // With no server on the schedule editor, the schedule and email editors stay disabled
            // until a task is assigned, because the CurrentTask setter enables both.
            if (scheduleControlWithFilePath.Server == null)
            {
                scheduleControlWithFilePath.Enabled = false;
                notificationEmail.Enabled = false;
            }
            // The trace page is built in InitializeComponent but removed here, so its controls and
            // handlers exist but the page is never shown. After removal the Job Parameters page is
            // at index 1, which the tab handlers test for.
            tabStrip1.Pages.Remove(tabStripPageTrace);

        }

        public bool ShowCacheSchedules
        {
            get
            {
                return _ShowCacheSchedules;
            }
            // The reload runs on a thread-pool task. The continuation runs only on failure and is
            // scheduled on the caller's synchronization context, so the error dialog appears on
            // the thread that set the property.
            set
            {
                _ShowCacheSchedules = value;
                Task refreshTask = Task.Run(() => RefreshItems(true));
                refreshTask.ContinueWith(t =>
                {
                    if (t.Exception != null)
                        InfoBox.ShowError(t.Exception);
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Unlike the other handlers this one doesn't check _Refreshing. When the CurrentTask
        /// setter assigns the text box, the trimmed text is also stored back into JobOptions.
        /// </summary>
        private void TextBoxPushdownHints_TextChanged(object sender, EventArgs e)
        {
            if (_CurrentTask != null && _CurrentTask.JobOptions != null)
            {
                _CurrentTask.JobOptions.PushdownQueryHint = textBoxPushdownHints.Text.Trim();
            }
        }

        /// <summary>
        /// Ignored during a refresh, so that loading a task doesn't count as a user edit.
        /// </summary>
        private void CheckboxEnableFlowOptimizations_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing || _CurrentTask == null)
                return;

            _CurrentTask.JobOptions.UseDataflowOptimzations = checkboxEnableFlowOptimizations.Checked;
        }

        /// <summary>
        /// The list is reloaded without selecting the first row, and the given task's row is
        /// selected afterwards. Rows are matched by ItemId through GetItemIndex, so a task that
        /// isn't in the filtered list leaves no row selected.
        /// </summary>
        public async Task ShowScheduledTask(ScheduledJobTransfer task, ClusterInfo clusterInfo, bool isVirtualCacheSchedule = false)
        {
            _ShowCacheSchedules = isVirtualCacheSchedule;
            _clusterInfo = clusterInfo;
            await RefreshItems(false);

            SetCurrentSelectionInGrid(task);
        }

        public bool HasDirtyParameters
        {
            get
            {
                return _DirtyParameters;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClusterInfo ClusterInfo
        {
            get
            {
                return _clusterInfo;
            }
            set
            {
                _clusterInfo = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileTypes FileTypes
        {
            get
            {
                return _FileTypes;
            }
            set
            {
                _FileTypes = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ScheduledJobTransfer> Items
        {
            get { return _Items; }
            private set
            {
                _Items = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Builds a fresh VerificationContext for each job and returns true as soon as one job
        /// reports any message. An empty list gives false.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                foreach (ScheduledJobTransfer job in Items)
                {
                    VerificationContext vc = new VerificationContext();
                    job.Verify(vc);

                    if (vc.Messages.Count > 0)
                        return true;
                }

                return false;
            }
        }

        public bool IsRealTimeMode { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScheduledJobTransfer CurrentTask
        {
            get { return _CurrentTask; }
            // Pushes the task into every tab. Setting _Refreshing first keeps the control handlers
            // from writing the values being loaded back into the task. The previous flag value is
            // restored in finally, so nested refreshes stay guarded. Exceptions are shown, not
            // thrown.
            set
            {
                bool savedRefreshing = _Refreshing;

                try
                {
                    _Refreshing = true;
                    _CurrentTask = value;
                    // Dropping the cached document and parameter info makes the Job Parameters tab
                    // reload them for the new task.
                    _CurrentObject = null;
                    CurrentFlowDocumentParameterInfo = null;

                    scheduleControlWithFilePath.IsRealTimeMode = IsRealTimeMode;
                    scheduleControlWithFilePath.ScheduleItem = _CurrentTask;
                    SetText();

                    if (value != null)
                    {
                        notificationEmail.NotificationEmail = _CurrentTask.NotificationEmail;
                        notificationEmail.Enabled = scheduleControlWithFilePath.Enabled = true;
                        fileTextBoxWithButtonControlTrace.FilePath = _CurrentTask.TraceFilePath;
                        AddAttachmentTokens();
                        textBoxPushdownHints.Text = _CurrentTask.JobOptions?.PushdownQueryHint;
                        checkboxEnableFlowOptimizations.Enabled = true;
                        checkboxEnableFlowOptimizations.Checked = _CurrentTask.JobOptions?.UseDataflowOptimzations ?? false;
                    }
                    else
                    {
                        notificationEmail.NotificationEmail = null;
                        notificationEmail.Enabled = false;
                        scheduleControlWithFilePath.Enabled = false;
                        textBoxPushdownHints.Text = string.Empty;
                        checkboxEnableFlowOptimizations.Enabled = false;
                    }

                    // If the parameters page is open while the task changes, _CurrentTabIndex is
                    // marked, so leaving the page later saves the new task's parameters.
                    if (tabStrip1.SelectedIndex == 1)
                    {
                        _CurrentTabIndex = 1;
                    }

                    RefreshParametersTab();
                    // Cleared after RefreshParametersTab, because building the parameter editor
                    // can itself raise change events.
                    _DirtyParameters = false;
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(ex);
                }
                finally
                {
                    _Refreshing = savedRefreshing;
                }
            }
        }

        /// <summary>
        /// Maps each selected grid row to Items by row index. This holds only while the grid rows
        /// and Items stay in the same order.
        /// </summary>
        public List<ScheduledJobTransfer> SelectedTasks
        {
            get
            {
                var items = new List<ScheduledJobTransfer>();

                foreach (DataGridViewRow row in scheduleGrid.SelectedRows)
                {
                    items.Add(Items[row.Index]);
                }

                return items;
            }
        }

        public int SelectedTasksCount
        {
            get { return scheduleGrid.SelectedRows.Count; }
        }

        public bool NotificationAndScheduleControlEnabled
        {
            get { return scheduleControlWithFilePath.Enabled && notificationEmail.Enabled; }
        }

        /// <summary>
        /// Leaving the parameters page first serializes the edited parameters into the task.
        /// Entering it rebuilds the page through Invoke on the page control, so the rebuild runs on
        /// that control's UI thread.
        /// </summary>
        private void tabStrip1_SelectionChanged(object sender, TabStripPageEventArgs e)
        {
            if (_CurrentTabIndex == 1)
                SaveParameters();

            if (tabStrip1.SelectedIndex == 1)
            {
                tabStripPageDbConnections.Invoke(new MethodInvoker(RefreshParametersTab));
                _CurrentTabIndex = 1;
            }
            else
            {
                _CurrentTabIndex = -1;
            }
        }

        /// <summary>
        /// Writes the loaded parameter info into the task's JobParametersXml. Nothing happens when
        /// there is no task, or when no flow document parameters were loaded, for example because
        /// the file is not a flow document. It shares a lock on the control with
        /// RefreshParametersTab.
        /// </summary>
        private void SaveParameters()
        {
            lock (this)
            {
                if (CurrentTask == null)
                    return;

                if (CurrentFlowDocumentParameterInfo == null)
                    return;

                CurrentTask.JobParametersXml = FlowDocumentParameterInfo.GetDocumentParameterXml(CurrentFlowDocumentParameterInfo);
            }
        }

        /// <summary>
        /// A new file path makes the cached document and the stored parameter XML stale. Both are
        /// cleared so the parameters page is rebuilt from the new file.
        /// </summary>
        private void scheduleControlWithFilePath_ScheduledItemPathModified(object sender, EventArgs e)
        {
            try
            {
                _CurrentObject = null;
                CurrentTask.JobParametersXml = null;
                RefreshParametersTab();
                AddAttachmentTokens();
            }
            catch (Scheduler.SchedulerException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Picks what the Job Parameters page shows. A flow document gets the parameter replacement
        /// editor, an object that supports database info replacement gets the connection map
        /// editor, and anything else, including a missing task or a task that is not a file, gets
        /// the "no parameters" label.
        /// </summary>
        private void RefreshParametersTab()
        {
            lock (this)
            {
                labelNoJobParameters.Text = "";

                if (CurrentTask == null)
                {
                    HideParameters();

                    return;
                }

                if (!CurrentTask.IsFile)
                {
                    HideParameters();
                    return;
                }

                try
                {
                    if (CurrentObject is FlowDocument)
                    {
                        // Subflows are expanded into the document first, when the processor
                        // applies, so parameters from subflows are included in the editor.
                        SubflowExpandDocumentProcessor subflow = new SubflowExpandDocumentProcessor();
                        if (subflow.IsApplicable(CurrentObject as FlowDocument, null))
                        {
                            subflow.Process(CurrentObject as FlowDocument, DocumentEvents.ProcessingComleted, null);
                        }

                        ShowReplacementInfoEditor((FlowDocument)CurrentObject);
                    }
                    else if (CurrentObject is ISupportsReplaceDbInfo)
                        ShowDbConnectionEditor((ISupportsReplaceDbInfo)CurrentObject);
                    else
                        HideParameters();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Puts the label back as the page's only control, because the editors replace the page's
        /// controls when shown.
        /// </summary>
        private void HideParameters()
        {
            tabStripPageDbConnections.Controls.Clear();
            tabStripPageDbConnections.Controls.Add(labelNoJobParameters);
            labelNoJobParameters.Text = Localizable.Strings.NoJobParametersAreAvailableForTheCurrentScheduledTask;
        }

        FlowDocumentParameterInfo CurrentFlowDocumentParameterInfo { get; set; }

        /// <summary>
        /// Loads the job's stored parameters and updates them against the document. If the job has
        /// none, the method returns early and the page keeps whatever controls it had. A new editor
        /// is created on each call, and its header depends on whether the document is a
        /// DataflowDocument.
        /// </summary>
        private void ShowReplacementInfoEditor(Selmerel.Transfer.FlowDocument flowDocument)
        {
            CurrentFlowDocumentParameterInfo = CurrentTask.LoadJobParameters();
            if (CurrentFlowDocumentParameterInfo == null)
                return;

            tabStripPageDbConnections.Controls.Clear();

            CurrentFlowDocumentParameterInfo.RefreshFlowDocument(flowDocument, false);

            parameterInfoReplacementControl = new ParameterInfoReplacementControl();
            parameterInfoReplacementControl.ParametersChanged += new EventHandler(parameterInfoReplacementControl_ParametersChanged);
            parameterInfoReplacementControl.DocumentParameterInfo = CurrentFlowDocumentParameterInfo;
            parameterInfoReplacementControl.HeaderText = flowDocument is DataflowDocument ? "Dataflow Parameters" : "Workflow Parameters";

            parameterInfoReplacementControl.Dock = DockStyle.Fill;
            tabStripPageDbConnections.Controls.Add(parameterInfoReplacementControl);
        }

        private void parameterInfoReplacementControl_ParametersChanged(object sender, EventArgs e)
        {
            _DirtyParameters = true;
        }

        /// <summary>
        /// Updates the job's connection maps against the loaded object before binding them, so the
        /// editor lists the object's current connections.
        /// </summary>
        private void ShowDbConnectionEditor(ISupportsReplaceDbInfo obj)
        {
            tabStripPageDbConnections.Controls.Clear();
            CurrentTask.DbInfoMaps.Refresh(obj);
            dbConnectionEditor = new DbConnectionMapsControlWithPopupEdit();
            dbConnectionEditor.Dock = DockStyle.Fill;
            tabStripPageDbConnections.Controls.Add(dbConnectionEditor);
            dbConnectionEditor.DbConnectionMaps = CurrentTask.DbInfoMaps;
        }

        /// <summary>
        /// Loads the job's file from its resolved UNC path and archive start item on first access,
        /// then returns the cached object until _CurrentObject is reset.
        /// </summary>
        object CurrentObject
        {
            get
            {
                if (_CurrentObject == null)
                {
                    _CurrentObject = DocumentLoader.LoadObject(CurrentTask.FilePathResolved.UncPath, CurrentTask.ArchiveStartItem);
                }

                return _CurrentObject;
            }
        }

        /// <summary>
        /// With a task, four file attachment tokens are offered to the email editor. Without one,
        /// the call passes no tokens.
        /// </summary>
        private void AddAttachmentTokens()
        {
            if (CurrentTask == null)
            {
                notificationEmail.AddAttachmentTokens();
            }
            else
            {
                notificationEmail.AddAttachmentTokens("Rejected Records File", "Transfer Profile File", "Transfer Source File", "Transfer Destination File");
            }
        }

        /// <summary>
        /// The grid fills the top panel of the split container, and its selection changes drive
        /// which job is edited.
        /// </summary>
        private void BuildGrid()
        {
            scheduleGrid = new ScheduleListGrid();
            scheduleGrid.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(scheduleGrid);

            scheduleGrid.MRUTag = "Scheduler Grid";

            scheduleGrid.SelectionChanged += new EventHandler(scheduleGrid_SelectionChanged);
        }

        /// <summary>
        /// Loads the list only after the current job has been saved or its edits discarded. Items
        /// is cleared and refilled with the filtered server jobs, then the grid and cluster info
        /// are updated on the UI thread, with Invoke when called from another thread. selectDefault
        /// decides whether the first row becomes CurrentTask.
        /// </summary>
        public async Task RefreshItems(bool selectDefault = true)
        {
            try
            {
                // If the user cancels the save prompt, or the save fails, the list is not reloaded.
                if (!await IsOKToMove())
                    return;

                Items.Clear();

                try
                {
                    var allJobs = await ServerAsync.GetScheduledJobsAsync();
                    Items.AddRange(GetFilteredJobs(allJobs));
                }
                catch (CPException ex)
                {
                    throw ex;
                }

                if (InvokeRequired)
                    Invoke(new AssignAndRefreshDelegate(AssignAndRefresh), new object[] { selectDefault });
                else
                    AssignAndRefresh(selectDefault);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void AssignAndRefresh(bool selectDefault)
        {
            scheduleControlWithFilePath.ClusterInfo = ClusterInfo;

            RefreshView(selectDefault);
        }

        /// <summary>
        /// Keeps a job only if its schedule type matches the mode and its cache flag matches
        /// ShowCacheSchedules. For example, with IsRealTimeMode false and ShowCacheSchedules true,
        /// only jobs whose schedule is not RealTimeJobScheduleRest and whose IsVirtualModelCacheJob
        /// is true are kept.
        /// </summary>
        List<ScheduledJobTransfer> GetFilteredJobs(ScheduledJobTransfer[] allJobs)
        {
            var refined = new List<ScheduledJobTransfer>();
            foreach (var job in allJobs)
            {
                if (IsRealTimeMode)
                {
                    if (job.Schedule is RealTimeJobScheduleRest == false)
                        continue;
                }
                else
                {
                    if (job.Schedule is RealTimeJobScheduleRest == true)
                        continue;
                }

                if (ShowCacheSchedules)
                {
                    if (job.IsVirtualModelCacheJob == true)
                    {
                        refined.Add(job);
                    }
                }
                else
                {
                    if (job.IsVirtualModelCacheJob == false)
                        refined.Add(job);
                }
            }
            return refined;
        }

        /// <summary>
        /// Redraws the current task's grid row under the _Refreshing guard. It returns without
        /// change when there is no task, when its ItemId is 0, or when no row matches its ItemId.
        /// </summary>
        public void UpdateGrid()
        {
            bool savedRefreshing = _Refreshing;
            _Refreshing = true;

            try
            {
                if (CurrentTask == null || CurrentTask.ItemId == 0)
                    return;

                if (CurrentTask != null)
                {
                    int curIndex = GetItemIndex(CurrentTask);
                    if (curIndex < 0)
                        return;
                    scheduleGrid.UpdateGrid(curIndex);
                }
            }
            finally
            {
                _Refreshing = savedRefreshing;
            }
        }

        /// <summary>
        /// Both toolbars get their commands from SchedulerToolbarBuilder, which is given this
        /// control.
        /// </summary>
        private void BuildToolbar()
        {
            SchedulerToolbarBuilder sb = new SchedulerToolbarBuilder(this);
            sb.BuildToolbar(toolBar1);
            sb.BuildItemToolbar(toolBarScheduleItem);
        }

        /// <summary>
        /// Only a change to a different row triggers the save check. If the user cancels or the
        /// save fails, SaveConfirmed has already moved the selection back to the current row. With
        /// no row selected, CurrentTask is cleared without a prompt.
        /// </summary>
        private async void scheduleGrid_SelectionChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            if (this.scheduleGrid.SelectedRows.Count > 0)
            {
                if (GetItemIndex(CurrentTask) != scheduleGrid.SelectedRows[0].Index)
                {
                    if (await IsOKToMove() == true)
                    {
                        CurrentTask = Items[scheduleGrid.SelectedRows[0].Index];
                    }
                }
            }
            else
                CurrentTask = null;
        }

        void comboBoxTraceLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
        }

        /// <summary>
        /// Copies the trace path into the task unless a refresh is setting the box.
        /// </summary>
        void fileTextBoxWithButtonControlTrace_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            CurrentTask.TraceFilePath = fileTextBoxWithButtonControlTrace.FilePath;
        }

        /// <summary>
        /// The new item becomes CurrentTask without being added to Items. GetItemIndex finds no row
        /// for it, so SaveCurrentTask appends it after its first save.
        /// </summary>
        public void AddTask(ScheduledJobTransfer item)
        {
            CurrentTask = item;
            CurrentFlowDocumentParameterInfo = null;
        }

        /// <summary>
        /// Deletes on the server first. If that fails, the error is shown and the local list is
        /// left alone. _Refreshing stays raised during row removal, so the grid's selection events
        /// don't ask to save, and it is set back to false at the end.
        /// </summary>
        public async Task RemoveTask(ScheduledJobTransfer item)
        {
            _Refreshing = true;

            try
            {
                try
                {
                    await ServerAsync.DeleteScheduledJobAsync(item.Id);
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(this, ex);
                    return;
                }

                try
                {
                    int itemIndex = GetItemIndex(item);
                    Items.RemoveAt(itemIndex);
                    scheduleGrid.Rows.RemoveAt(itemIndex);

                    if (Items.Count > 0)
                    {
                        // The row at the same position is selected, or the last row when the
                        // removed row was last. For example, with 5 jobs, removing index 4 leaves
                        // 4 jobs and selects index 3, while removing index 1 selects the job that
                        // moved up into index 1.
                        int selectedIndex = itemIndex >= Items.Count - 1 ? Items.Count - 1 : itemIndex;
                        CurrentTask = (selectedIndex < 0 ? null : Items[selectedIndex]);
                    }
                    else
                        CurrentTask = null;
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(this, ex);
                    CurrentTask = null;
                }
            }
            finally
            {
                _Refreshing = false;
            }
        }

        /// <summary>
        /// Binds Items to the grid with the mode flags. When selectDefault is true, it also makes
        /// the first job current, or clears CurrentTask for an empty list. _Refreshing is reset to
        /// false at the end, not restored.
        /// </summary>
        private void RefreshView(bool selectDefault = true)
        {
            try
            {
                _Refreshing = true;

                scheduleGrid.ShowVirtualModelColumns = this.ShowCacheSchedules;
                scheduleGrid.IsRealTime = this.IsRealTimeMode;
                scheduleGrid.ScheduleItems = _Items;

                if (selectDefault == true)
                {
                    if (Items.Count == 0)
                    {
                        CurrentTask = null;
                        return;
                    }

                    CurrentTask = Items[0];
                }
            }
            finally
            {
                _Refreshing = false;
            }
        }

        /// <summary>
        /// For example, ItemId 42 gives the localized title followed by " - 42", an ItemId of 0 or
        /// less gives " - &lt;New&gt;", and no task gives the title alone.
        /// </summary>
        private void SetText()
        {
            string itemId = string.Empty;

            if (CurrentTask == null)
                itemId = string.Empty;
            else if (CurrentTask.ItemId > 0)
                itemId = " - " + CurrentTask.ItemId.ToString();
            else
                itemId = " - <New>";

            tabStripPageScheduleDetail.Text = Localizable.Strings.DeployedJob + itemId;
        }

        /// <summary>
        /// Returns true when there is no task. Otherwise the result depends on the dirty check and
        /// the save prompt in SaveConfirmed.
        /// </summary>
        protected async Task<bool> IsOKToMove()
        {
            if (CurrentTask != null)
                return await SaveConfirmed(CurrentTask);

            return true;
        }

        async Task<bool> SaveConfirmed(ScheduledJobTransfer item)
        {
            if (!IsCurrentTaskDirty())
                return true;

            DialogResult result = InfoBox.ShowYesNoWithCancel(this, Localizable.Messages.DoYouWantToSaveThisDeployedJob.Text, MessageBoxDefaultButton.Button1);

            // Cancel puts the grid selection back on the current item and blocks the move. No goes
            // ahead and discards the edits. Yes goes ahead only once the save has succeeded.
            if (result == DialogResult.Cancel)
            {
                SetCurrentSelectionInGrid(item);
                return false;
            }
            else if (result == DialogResult.Yes)
            {
                if (await SaveCurrentTask())
                    return true;

                SetCurrentSelectionInGrid(item);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the current selection in grid, also used to take back the selection in case the user cancels the operation.
        /// </summary>
        private void SetCurrentSelectionInGrid(ScheduledJobTransfer item)
        {
            // Selects only the row at the item's index and scrolls it into view. An item that is
            // not found (index -1) clears every row's selection and doesn't scroll.
            int index = GetItemIndex(item);

            for (int i = 0; i < scheduleGrid.Rows.Count; i++)
            {
                scheduleGrid.Rows[i].Selected = i == index;
            }

            if (index >= 0)
                scheduleGrid.FirstDisplayedScrollingRowIndex = index;
        }

        /// <summary>
        /// Compares XML clones of the stored job and of CurrentTask after clearing fields that
        /// change with each run or save, such as timestamps, user info, error text and the dirty
        /// flag. Any other difference counts as an edit. A task with ItemId 0, or one not in Items,
        /// is compared with a new ScheduledJobTransfer, so almost any content makes it dirty. A
        /// serialization error is shown and treated as not dirty.
        /// </summary>
        public bool IsCurrentTaskDirty()
        {
            if (CurrentTask == null)
                return false;

            try
            {
                ScheduledJobTransfer jobToMatch = null;
                int index = GetItemIndex(CurrentTask);

                if (CurrentTask.ItemId > 0 && Items.Count > index && index >= 0)
                    jobToMatch = Items[index];
                else jobToMatch = new ScheduledJobTransfer();

                ScheduledJobTransfer jobToMatchXml = XmlConverter.CloneWithXmlSerialization<ScheduledJobTransfer>(jobToMatch);
                jobToMatchXml.UserInfo = null;
                jobToMatchXml.NextRunTimer = DateTime.MinValue;
                jobToMatchXml.IsDirty = false;
                jobToMatchXml.Started = DateTime.MinValue;
                jobToMatchXml.ErrorMessage = null;
                jobToMatchXml.UpdateDtTm = DateTime.MinValue;
                jobToMatchXml.CreateDtTm = DateTime.MinValue;

                ScheduledJobTransfer currentTaskXml = XmlConverter.CloneWithXmlSerialization<ScheduledJobTransfer>(CurrentTask);
                currentTaskXml.UserInfo = null;
                currentTaskXml.NextRunTimer = DateTime.MinValue;
                currentTaskXml.Started = DateTime.MinValue;
                currentTaskXml.ErrorMessage = null;
                currentTaskXml.UpdateDtTm = DateTime.MinValue;
                currentTaskXml.CreateDtTm = DateTime.MinValue;
                currentTaskXml.IsDirty = false;

                string xml = XmlConverter.ClassObjectToXml(jobToMatchXml);
                string xmlCurrentTask = XmlConverter.ClassObjectToXml(currentTaskXml);
                return xml != xmlCurrentTask;
            }
            catch (CPException ex)
            {
                InfoBox.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true once the job is saved. Failures are shown in a dialog and not thrown, and
        /// return false.
        /// </summary>
        public async Task<bool> SaveCurrentTask()
        {
            // _Refreshing is raised so the grid changes made here don't start another save prompt,
            // and its old value is restored in finally.
            bool savedRefresh = _Refreshing;

            try
            {
                _Refreshing = true;

                if (CurrentTask == null)
                    return false;

                // IsFileTypeValid shows its own message, so a rejected path returns false without
                // a second dialog.
                if (!IsFileTypeValid(CurrentTask.FilePath))
                    return false;

                CurrentTask.UserInfo = new UserInfo(true);
                // Output redirection to staging follows whether the server connection is remote.
                CurrentTask.RedirectLocalOutputFilesToStaging = Server.IsRemote;

                // Parameters edited on the open parameters page are written into the job before it
                // is sent, because that page only saves them when the tab changes.
                SaveParameters();
                var job = await ServerAsync.SaveScheduledJobAsync(CurrentTask);
                // The job is read back by the id the save returned, so Items holds the server's
                // version, including any values the server assigned.
                var item = await ServerAsync.GetScheduledJobAsync(job.Id);

                // The awaits resume on the calling UI thread, so Items is read and written there.
                // The backing field is assigned directly so the CurrentTask setter, which touches
                // controls, is not run.
                _CurrentTask = item;

                // A job not yet in Items, matched by ItemId, is appended to both the list and the
                // grid, which keeps their orders aligned. Otherwise the stored entry is replaced
                // in place.
                int itemIndex = GetItemIndex(CurrentTask);
                if (itemIndex < 0)
                {
                    Items.Add(_CurrentTask);
                    scheduleGrid.AddGridRow(_CurrentTask);
                }
                else
                {
                    Items[itemIndex] = _CurrentTask;
                }

                if (InvokeRequired)
                    Invoke(new SetCurrentSelectionInGridDelegate(SetCurrentSelectionInGrid), new object[] { CurrentTask });
                else
                    SetCurrentSelectionInGrid(CurrentTask);

                if (InvokeRequired)
                    Invoke(new MethodInvoker(UpdateGrid));
                else
                    UpdateGrid();

                return true;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
            finally
            {
                _Refreshing = savedRefresh;
            }

            return false;
        }

        private void SyncNewJobWithCurrentTask(ScheduledJobTransfer newJob)
        {
            if (CurrentTask.Id == 0)
            {
                CurrentTask.Id = newJob.Id;
                CurrentTask.Name = newJob.Name;
            }
        }
        /// <summary>
        /// Rejects an empty path or one whose extension is not in FileTypes. Each case shows its
        /// own message and returns false.
        /// </summary>
        public bool IsFileTypeValid(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                InfoBox.Show(Localizable.Messages.PleaseSpecifyFilePath.Text);
                return false;
            }

            if (!Common.IsFileExtensionInFileTypes(filePath, FileTypes))
            {
                InfoBox.Show(String.Format(Localizable.Messages.InvalidFileTypeSpecified.Text));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Linear search by ItemId that returns the first match. It returns -1 for null or no
        /// match, and callers test for that before indexing.
        /// </summary>
        public int GetItemIndex(ScheduledJobTransfer job)
        {
            if (job == null)
                return -1;

            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].ItemId == job.ItemId)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Each selected job is written to its own file named after the cleaned name and a
        /// MMddyyyy_hhmmss timestamp. The hour is 12-hour, so exports at the same clock time twelve
        /// hours apart get the same name. For example, "Nightly-Load (v2)" becomes "NightlyLoad
        /// v2".
        /// </summary>
        public void ExportSchedules(string path)
        {
            foreach (var liveTask in SelectedTasks)
            {
                // Strips characters outside word, digit and whitespace from the name so it can be
                // used as a file name. Only the exported copy is renamed, not the job itself.
                var selectedTask = XmlConverter.CloneWithXmlSerialization(liveTask, false);
                selectedTask.Name = Regex.Replace(selectedTask.Name, @"[^\w\d\s]", "");

                string fullPath = $"{path}/{selectedTask.Name}_{DateTime.Now:MMddyyyy_hhmmss}.{FileTypes.Schedule}";
                ExportSchedule(selectedTask, fullPath);
            }
        }

        /// <summary>
        /// Serialization errors are rethrown as TransferException with the same message.
        /// </summary>
        public void ExportSchedule(ScheduledJobTransfer task, string path)
        {
            try
            {
                XmlConverter.ClassObjectToXmlFile(task, path);
            }
            catch (CPException ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Imports run one after another. A failure stops the remaining imports and skips the
        /// reload that shows the imported jobs.
        /// </summary>
        public async Task ImportSchedules(string[] paths)
        {
            foreach (var path in paths)
            {
                await ImportSchedule(path);
            }

            await RefreshItems();
        }

        /// <summary>
        /// Id is reset to 0 before saving, so the job is sent as a new one. Files carrying a
        /// DeploymentId are rejected before anything is sent.
        /// </summary>
        public async Task ImportSchedule(string path)
        {
            try
            {
                var task = (ScheduledJobTransfer)XmlConverter.XmlFileToClassObject(path, typeof(ScheduledJobTransfer));
                task.Id = 0;
                if (task.DeploymentId != 0)
                {
                    throw new TransferException(Localizable.Messages.ImportOfScheduleWithDeploymetnrefIsNotAllowed.Text);
                }
                await ServerAsync.SaveScheduledJobAsync(task);
            }
            catch (CPException ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Replaces the literal texts set in InitializeComponent with localized strings for the
        /// tabs, toolbars, trace controls and run options label.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            tabStrip1.Text = Localizable.Controls.ScheduleFileControl_tabStrip1_Text;
            tabStripPageScheduleDetail.Key = Localizable.Controls.ScheduleFileControl_tabStripPageScheduleDetail_Key;
            tabStripPageScheduleDetail.Text = Localizable.Controls.ScheduleFileControl_tabStripPageScheduleDetail_Text;
            tabStripPageDbConnections.Key = Localizable.Controls.ScheduleFileControl_tabStripPageDbConnections_Key;
            tabStripPageDbConnections.Text = Localizable.Controls.ScheduleFileControl_tabStripPageDbConnections_Text;
            tabStripPageNotificationEmail.Key = Localizable.Controls.ScheduleFileControl_tabStripPageNotificationEmail_Key;
            tabStripPageNotificationEmail.Text = Localizable.Controls.ScheduleFileControl_tabStripPageNotificationEmail_Text;
            tabStripPageTrace.Key = Localizable.Controls.ScheduleFileControl_tabStripPageTrace_Key;
            tabStripPageTrace.Text = Localizable.Controls.ScheduleFileControl_tabStripPageTrace_Text;
            toolBarScheduleItem.Text = Localizable.Controls.ScheduleFileControl_toolBarScheduleItem_Text;
            toolBar1.Text = Localizable.Controls.ScheduleFileControl_toolBar1_Text;
            fileTextBoxWithButtonControlTrace.Description = Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_Description;
            fileTextBoxWithButtonControlTrace.DirectoryDefaultTag = Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_DirectoryDefaultTag;
            fileTextBoxWithButtonControlTrace.FilePathLabelText = Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_FilePathLabelText;
            labelTraceLevel.Text = Localizable.Controls.ScheduleFileControl_labelTraceLevel_Text;
            tabStrip1.Text = Localizable.Controls.ScheduleFileControl_tabStrip1_Text;
            tabStripPageScheduleDetail.Key = Localizable.Controls.ScheduleFileControl_tabStripPageScheduleDetail_Key;
            tabStripPageScheduleDetail.Text = Localizable.Controls.ScheduleFileControl_tabStripPageScheduleDetail_Text;
            tabStripPageNotificationEmail.Key = Localizable.Controls.ScheduleFileControl_tabStripPageNotificationEmail_Key;
            tabStripPageNotificationEmail.Text = Localizable.Controls.ScheduleFileControl_tabStripPageNotificationEmail_Text;
            toolBarScheduleItem.Text = Localizable.Controls.ScheduleFileControl_toolBarScheduleItem_Text;
            toolBar1.Text = Localizable.Controls.ScheduleFileControl_toolBar1_Text;
            tabStripPageJobRunOptions.Text = Localizable.Controls.ScheduleFileControl_tabStripPageJobRunOptions_Text;
            tabStripPageJobRunOptions.Key = Localizable.Controls.ScheduleFileControl_tabStripPageJobRunOptions_Key;
            labelPushdownHints.Text = Localizable.Controls.ScheduleJobRunOptions_labelPushdownHints_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a top toolbar over a horizontal split: the grid goes into the upper panel later
        /// in BuildGrid, and the lower panel holds the item toolbar and the tab strip with its five
        /// pages in order (schedule, job parameters, notification email, trace, run options). The
        /// tab strip and both toolbars get fixed colour renderers.
        /// </summary>
        private void InitializeComponent()
        {
            NewMetroLightDocumentWindowTabStripRenderer tabStripRenderer = new NewMetroLightDocumentWindowTabStripRenderer();
            NewMetroLightBarRenderer barRenderer = new NewMetroLightBarRenderer();
            splitContainer1 = new SplitContainer();
            panel1 = new Panel();
            tabStrip1 = new SelmerelTabStrip();
            tabStripPageScheduleDetail = new TabStripPage();
            scheduleControlWithFilePath = new ScheduleControlWithFilePath();
            tabStripPageDbConnections = new TabStripPage();
            labelNoJobParameters = new Label();
            tabStripPageNotificationEmail = new TabStripPage();
            notificationEmail = new NotificationEmailControl();
            tabStripPageTrace = new TabStripPage();
            fileTextBoxWithButtonControlTrace = new FileTextBoxWithButtonControl();
            panelTraceLevel = new Panel();
            comboBoxTraceLevel = new EnumComboBox();
            labelTraceLevel = new Label();
            tabStripPageJobRunOptions = new TabStripPage();
            panelJobRunOptions = new Panel();
            labelPushdownHints = new Label();
            textBoxPushdownHints = new TextBox();
            toolBarScheduleItem = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            toolBar1 = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            groupBox1 = new GroupBox();
            checkboxEnableFlowOptimizations = new CheckBox();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            panel1.SuspendLayout();
            ((ISupportInitialize)tabStrip1).BeginInit();
            tabStrip1.SuspendLayout();
            tabStripPageScheduleDetail.SuspendLayout();
            tabStripPageDbConnections.SuspendLayout();
            tabStripPageNotificationEmail.SuspendLayout();
            tabStripPageTrace.SuspendLayout();
            panelTraceLevel.SuspendLayout();
            tabStripPageJobRunOptions.SuspendLayout();
            panelJobRunOptions.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = SystemColors.Window;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 30);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.Panel1.AutoScroll = true;
            splitContainer1.Panel1.BackColor = SystemColors.Window;
            splitContainer1.Panel2.AutoScroll = true;
            splitContainer1.Panel2.BackColor = SystemColors.Window;
            splitContainer1.Panel2.Controls.Add(panel1);
            splitContainer1.Size = new Size(969, 1069);
            splitContainer1.SplitterDistance = 209;
            splitContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            panel1.AutoScroll = true;
            panel1.BackColor = SystemColors.Window;
            panel1.Controls.Add(tabStrip1);
            panel1.Controls.Add(toolBarScheduleItem);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(969, 856);
            panel1.TabIndex = 0;
            // 
            // tabStrip1
            // 
            tabStrip1.BackColor = SystemColors.Window;
            tabStrip1.Controls.Add(tabStripPageScheduleDetail);
            tabStrip1.Controls.Add(tabStripPageDbConnections);
            tabStrip1.Controls.Add(tabStripPageNotificationEmail);
            tabStrip1.Controls.Add(tabStripPageTrace);
            tabStrip1.Controls.Add(tabStripPageJobRunOptions);
            tabStrip1.Dock = DockStyle.Fill;
            tabStrip1.Location = new Point(0, 30);
            tabStrip1.Name = "tabStrip1";
            tabStripRenderer.TabStripBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            tabStripRenderer.TabStripButtonHotBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
            tabStripRenderer.TabStripButtonHotPressedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
            tabStripRenderer.TabStripButtonNormalBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            tabStripRenderer.TabStripButtonNormalBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.None, Color.FromArgb(213, 218, 223));
            tabStripRenderer.TabStripPageDefaultBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            tabStripRenderer.TabStripTabContainerBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            tabStripRenderer.TabStripTabContainerBorderVisible = false;
            tabStripRenderer.TabStripTabHotBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
            tabStripRenderer.TabStripTabSelectedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
            tabStripRenderer.TabStripTabSelectedBorderColor = Color.FromArgb(213, 218, 223);
            tabStripRenderer.TabStripTabSelectedFont = new Font("Segoe UI", 9F);
            tabStripRenderer.TabStripTabSelectedUnfocusedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(213, 218, 223));
            tabStripRenderer.TabStripTabUnselectedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            tabStripRenderer.TabStripTabUnselectedBorderColor = Color.FromArgb(213, 218, 223);
            tabStripRenderer.TabStripTabUnselectedFont = new Font("Segoe UI", 9F);
            tabStrip1.Renderer = tabStripRenderer;
            tabStrip1.Size = new Size(969, 826);
            tabStrip1.TabIndex = 0;
            tabStrip1.Text = "tabStripScheduleDetail";
            // 
            // tabStripPageScheduleDetail
            // 
            tabStripPageScheduleDetail.Anchor = AnchorStyles.None;
            tabStripPageScheduleDetail.AutoScroll = true;
            tabStripPageScheduleDetail.BackColor = SystemColors.Window;
            tabStripPageScheduleDetail.BackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(SystemColors.Window);
            tabStripPageScheduleDetail.Controls.Add(scheduleControlWithFilePath);
            tabStripPageScheduleDetail.Key = "TabStripPage";
            tabStripPageScheduleDetail.Location = new Point(1, 33);
            tabStripPageScheduleDetail.Name = "tabStripPageScheduleDetail";
            tabStripPageScheduleDetail.Size = new Size(967, 792);
            tabStripPageScheduleDetail.TabIndex = 0;
            tabStripPageScheduleDetail.Text = "Schedule";
            // 
            // scheduleControlWithFilePath
            // 
            scheduleControlWithFilePath.AllowSkinning = true;
            scheduleControlWithFilePath.ApplyControlFormatting = false;
            scheduleControlWithFilePath.AutoScroll = true;
            scheduleControlWithFilePath.AutoScrollMinSize = new Size(574, 438);
            scheduleControlWithFilePath.AutoSize = true;
            scheduleControlWithFilePath.BackColor = SystemColors.Window;
            scheduleControlWithFilePath.ClusterInfo = null;
            scheduleControlWithFilePath.ForeColor = Color.FromArgb(48, 48, 48);
            scheduleControlWithFilePath.IsRealTimeMode = false;
            scheduleControlWithFilePath.Location = new Point(0, 0);
            scheduleControlWithFilePath.Margin = new System.Windows.Forms.Padding(4);
            scheduleControlWithFilePath.Name = "scheduleControlWithFilePath";
            scheduleControlWithFilePath.Padding = new System.Windows.Forms.Padding(8);
            scheduleControlWithFilePath.Size = new Size(957, 781);
            scheduleControlWithFilePath.TabIndex = 4;
            // 
            // tabStripPageDbConnections
            // 
            tabStripPageDbConnections.Anchor = AnchorStyles.None;
            tabStripPageDbConnections.BackColor = SystemColors.Window;
            tabStripPageDbConnections.Controls.Add(labelNoJobParameters);
            tabStripPageDbConnections.Key = "TabStripPage";
            tabStripPageDbConnections.Location = new Point(1, 33);
            tabStripPageDbConnections.Name = "tabStripPageDbConnections";
            tabStripPageDbConnections.Size = new Size(967, 792);
            tabStripPageDbConnections.TabIndex = 2;
            tabStripPageDbConnections.Text = "Job Parameters";
            // 
            // labelNoJobParameters
            // 
            labelNoJobParameters.AutoSize = true;
            labelNoJobParameters.BackColor = SystemColors.Window;
            labelNoJobParameters.Location = new Point(19, 17);
            labelNoJobParameters.Name = "labelNoJobParameters";
            labelNoJobParameters.Size = new Size(0, 13);
            labelNoJobParameters.TabIndex = 0;
            // 
            // tabStripPageNotificationEmail
            // 
            tabStripPageNotificationEmail.Anchor = AnchorStyles.None;
            tabStripPageNotificationEmail.AutoScroll = true;
            tabStripPageNotificationEmail.BackColor = SystemColors.Window;
            tabStripPageNotificationEmail.BackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(SystemColors.Window);
            tabStripPageNotificationEmail.Controls.Add(notificationEmail);
            tabStripPageNotificationEmail.Key = "TabStripPage";
            tabStripPageNotificationEmail.Location = new Point(1, 33);
            tabStripPageNotificationEmail.Name = "tabStripPageNotificationEmail";
            tabStripPageNotificationEmail.Size = new Size(967, 792);
            tabStripPageNotificationEmail.TabIndex = 1;
            tabStripPageNotificationEmail.Text = "Notification Email";
            // 
            // notificationEmail
            // 
            notificationEmail.AllowSkinning = true;
            notificationEmail.ApplyControlFormatting = false;
            notificationEmail.AutoScroll = true;
            notificationEmail.BackColor = SystemColors.Window;
            notificationEmail.Location = new Point(0, 0);
            notificationEmail.Margin = new System.Windows.Forms.Padding(4);
            notificationEmail.Name = "notificationEmail";
            notificationEmail.NotificationEmail = null;
            notificationEmail.Size = new Size(694, 290);
            notificationEmail.TabIndex = 0;
            // 
            // tabStripPageTrace
            // 
            tabStripPageTrace.Anchor = AnchorStyles.None;
            tabStripPageTrace.BackColor = SystemColors.Window;
            tabStripPageTrace.Controls.Add(fileTextBoxWithButtonControlTrace);
            tabStripPageTrace.Controls.Add(panelTraceLevel);
            tabStripPageTrace.Key = "TabStripPage";
            tabStripPageTrace.Location = new Point(1, 33);
            tabStripPageTrace.Name = "tabStripPageTrace";
            tabStripPageTrace.Size = new Size(967, 792);
            tabStripPageTrace.TabIndex = 3;
            tabStripPageTrace.Text = "Job Diagnosis Options";
            // 
            // fileTextBoxWithButtonControlTrace
            // 
            fileTextBoxWithButtonControlTrace.AllowFileEdit = true;
            fileTextBoxWithButtonControlTrace.AllowSkinning = true;
            fileTextBoxWithButtonControlTrace.ApplyControlFormatting = false;
            fileTextBoxWithButtonControlTrace.BackColor = SystemColors.Window;
            fileTextBoxWithButtonControlTrace.Description = "File Location for the Trace File ";
            fileTextBoxWithButtonControlTrace.DesignerContext = null;
            fileTextBoxWithButtonControlTrace.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxWithButtonControlTrace.Dock = DockStyle.Top;
            fileTextBoxWithButtonControlTrace.FileContext = null;
            fileTextBoxWithButtonControlTrace.FilePathLabelText = "Trace File Path:";
            fileTextBoxWithButtonControlTrace.FileTypes = FileTypes.None;
            fileTextBoxWithButtonControlTrace.FileUsage = FileUsage.None;
            fileTextBoxWithButtonControlTrace.IsDirectory = false;
            fileTextBoxWithButtonControlTrace.Location = new Point(0, 38);
            fileTextBoxWithButtonControlTrace.Margin = new System.Windows.Forms.Padding(4);
            fileTextBoxWithButtonControlTrace.Name = "fileTextBoxWithButtonControlTrace";
            fileTextBoxWithButtonControlTrace.Size = new Size(967, 68);
            fileTextBoxWithButtonControlTrace.SuspendFocusBasedNotification = false;
            fileTextBoxWithButtonControlTrace.TabIndex = 7;
            fileTextBoxWithButtonControlTrace.TabStop = false;
            // 
            // panelTraceLevel
            // 
            panelTraceLevel.BackColor = SystemColors.Window;
            panelTraceLevel.Controls.Add(comboBoxTraceLevel);
            panelTraceLevel.Controls.Add(labelTraceLevel);
            panelTraceLevel.Dock = DockStyle.Top;
            panelTraceLevel.Location = new Point(0, 0);
            panelTraceLevel.Name = "panelTraceLevel";
            panelTraceLevel.Size = new Size(967, 38);
            panelTraceLevel.TabIndex = 8;
            // 
            // comboBoxTraceLevel
            // 
            comboBoxTraceLevel.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBoxTraceLevel.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBoxTraceLevel.BackColor = SystemColors.Window;
            comboBoxTraceLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxTraceLevel.FormattingEnabled = true;
            comboBoxTraceLevel.Items.AddRange(new object[] { "None", "Job", "Action", "Detailed" });
            comboBoxTraceLevel.Location = new Point(86, 9);
            comboBoxTraceLevel.Name = "comboBoxTraceLevel";
            comboBoxTraceLevel.Size = new Size(190, 21);
            comboBoxTraceLevel.TabIndex = 1;
            // 
            // labelTraceLevel
            // 
            labelTraceLevel.AutoEllipsis = true;
            labelTraceLevel.BackColor = SystemColors.Window;
            labelTraceLevel.Location = new Point(3, 13);
            labelTraceLevel.Name = "labelTraceLevel";
            labelTraceLevel.Size = new Size(77, 17);
            labelTraceLevel.TabIndex = 0;
            labelTraceLevel.Text = "Trace Level:";
            // 
            // tabStripPageJobRunOptions
            // 
            tabStripPageJobRunOptions.Anchor = AnchorStyles.None;
            tabStripPageJobRunOptions.BackColor = SystemColors.Window;
            tabStripPageJobRunOptions.Controls.Add(panelJobRunOptions);
            tabStripPageJobRunOptions.Key = "TabStripPage";
            tabStripPageJobRunOptions.Location = new Point(1, 33);
            tabStripPageJobRunOptions.Name = "tabStripPageJobRunOptions";
            tabStripPageJobRunOptions.Size = new Size(967, 792);
            tabStripPageJobRunOptions.TabIndex = 4;
            tabStripPageJobRunOptions.Text = "Job Run Options";
            // 
            // panelJobRunOptions
            // 
            panelJobRunOptions.BackColor = SystemColors.Window;
            panelJobRunOptions.Controls.Add(groupBox1);
            panelJobRunOptions.Controls.Add(labelPushdownHints);
            panelJobRunOptions.Controls.Add(textBoxPushdownHints);
            panelJobRunOptions.Dock = DockStyle.Fill;
            panelJobRunOptions.Location = new Point(0, 0);
            panelJobRunOptions.Name = "panelJobRunOptions";
            panelJobRunOptions.Size = new Size(967, 792);
            panelJobRunOptions.TabIndex = 0;
            // 
            // labelPushdownHints
            // 
            labelPushdownHints.AutoSize = true;
            labelPushdownHints.BackColor = SystemColors.Window;
            labelPushdownHints.Location = new Point(19, 4);
            labelPushdownHints.Name = "labelPushdownHints";
            labelPushdownHints.Size = new Size(84, 13);
            labelPushdownHints.TabIndex = 1;
            labelPushdownHints.Text = "Pushdown Hints";
            // 
            // textBoxPushdownHints
            // 
            textBoxPushdownHints.BackColor = SystemColors.Window;
            textBoxPushdownHints.Location = new Point(120, 4);
            textBoxPushdownHints.MaxLength = 500;
            textBoxPushdownHints.Multiline = true;
            textBoxPushdownHints.Name = "textBoxPushdownHints";
            textBoxPushdownHints.Size = new Size(325, 111);
            textBoxPushdownHints.TabIndex = 0;
            // 
            // toolBarScheduleItem
            // 
            toolBarScheduleItem.BackColor = SystemColors.Window;
            toolBarScheduleItem.Dock = DockStyle.Top;
            toolBarScheduleItem.Location = new Point(0, 0);
            toolBarScheduleItem.Name = "toolBarScheduleItem";
            barRenderer.BarDefaultFont = new Font("Segoe UI", 9F);
            barRenderer.DecorationDarkColor = Color.FromArgb(213, 218, 223);
            barRenderer.DecorationLightColor = Color.FromArgb(244, 247, 249);
            barRenderer.DockableToolBarDockedPadding = new QuaneniaDrawing.Padding(5);
            barRenderer.DockableToolBarFloatingPadding = new QuaneniaDrawing.Padding(5);
            barRenderer.DockableToolBarFloatingTitleBarPadding = new QuaneniaDrawing.Padding(5);
            barRenderer.DockAreaBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultCommandLinkCheckedBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            barRenderer.MenuDefaultCommandLinkHotBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            barRenderer.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultImageColumnBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultLabelLinkBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarDefaultCommandLinkHotBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultFloatingBackColor = Color.FromArgb(225, 234, 240);
            barRenderer.ToolBarDefaultFloatingBorder = new QuaneniaDrawing.SimpleBorder(QuaneniaDrawing.SimpleBorderStyle.Raised, Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultFloatingTitleBarFont = new Font("Segoe UI", 9F);
            barRenderer.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaDrawing.SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarImageMargin = 5;
            toolBarScheduleItem.Renderer = barRenderer;
            toolBarScheduleItem.Size = new Size(969, 30);
            toolBarScheduleItem.TabIndex = 3;
            toolBarScheduleItem.Text = "toolBar1";
            // 
            // toolBar1
            // 
            toolBar1.BackColor = SystemColors.Window;
            toolBar1.Dock = DockStyle.Top;
            toolBar1.Location = new Point(0, 0);
            toolBar1.Name = "toolBar1";
            toolBar1.Renderer = barRenderer;
            toolBar1.Size = new Size(969, 30);
            toolBar1.TabIndex = 1;
            toolBar1.Text = "toolBar1";
            // 
            // groupBox1
            // 
            groupBox1.BackColor = SystemColors.Window;
            groupBox1.Controls.Add(checkboxEnableFlowOptimizations);
            groupBox1.Location = new Point(22, 121);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(423, 50);
            groupBox1.TabIndex = 4;
            groupBox1.TabStop = false;
            groupBox1.Text = "Optimization";
            // 
            // checkboxEnableFlowOptimizations
            // 
            checkboxEnableFlowOptimizations.AutoSize = true;
            checkboxEnableFlowOptimizations.BackColor = SystemColors.Window;
            checkboxEnableFlowOptimizations.Location = new Point(6, 19);
            checkboxEnableFlowOptimizations.Name = "checkboxEnableFlowOptimizations";
            checkboxEnableFlowOptimizations.Size = new Size(198, 17);
            checkboxEnableFlowOptimizations.TabIndex = 2;
            checkboxEnableFlowOptimizations.Text = "Enable Dataflow-Level Optimizations";
            checkboxEnableFlowOptimizations.UseVisualStyleBackColor = false;
            // 
            // ScheduleFileControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer1);
            Controls.Add(toolBar1);
            Name = "ScheduleFileControl";
            Size = new Size(969, 1099);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((ISupportInitialize)tabStrip1).EndInit();
            tabStrip1.ResumeLayout(false);
            tabStripPageScheduleDetail.ResumeLayout(false);
            tabStripPageScheduleDetail.PerformLayout();
            tabStripPageDbConnections.ResumeLayout(false);
            tabStripPageDbConnections.PerformLayout();
            tabStripPageNotificationEmail.ResumeLayout(false);
            tabStripPageTrace.ResumeLayout(false);
            panelTraceLevel.ResumeLayout(false);
            tabStripPageJobRunOptions.ResumeLayout(false);
            panelJobRunOptions.ResumeLayout(false);
            panelJobRunOptions.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
