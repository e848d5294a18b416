/*
 * A WPF control that lists scheduled jobs from the server in a grid and edits the selected job in
 * detail tabs for the schedule, notification email, parameters and run options. RefreshItems first
 * asks IsOKToMove, which may offer to save the current job. It then fetches all jobs through
 * ServerAsync and filters them into Items by real-time mode and cache flag. Finally
 * AssignAndRefresh and RefreshView bind Items to the grid and can select the first job. A grid
 * selection sets CurrentTask, whose setter fills the detail controls on the dispatcher thread. The
 * _Refreshing flag is shared: while it is set, handlers skip writing control values back into the
 * task.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Scheduler;
using Selmerel.SchedulerUI;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface.WPF;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DateTime = System.DateTime;
using File = System.IO.File;
using Path = System.IO.Path;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Control = System.Windows.Controls.Control;
using Image = System.Windows.Controls.Image;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBoxResult = System.Windows.MessageBoxResult;
using UserControl = System.Windows.Controls.UserControl;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class ScheduleFileControlWPF : BaseUserControlWPF
    {
        #region Delegates

        /// <summary>
        /// Used by ReloadGrid to run AssignAndRefresh through Dispatcher.Invoke when the caller is
        /// not on the UI thread.
        /// </summary>
        private delegate void AssignAndRefreshDelegate(bool selectDefault);

        /// <summary>
        /// Used by SetCurrentTask(ScheduledJobTransfer) to marshal the grid selection call onto the
        /// UI thread.
        /// </summary>
        private delegate void SetCurrentSelectionInGridDelegate(ScheduledJobTransfer currentTask);

        #endregion Delegates

        #region Constants

        public const string FileOpenDefaultTag = "_FileOpenDefaltTag";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Holds 1 while the parameters tab is tracked as selected and -1 otherwise.
        /// tabStrip1_SelectionChanged compares it with the new index to ignore repeated events and
        /// to save parameters when leaving tab 1.
        /// </summary>
        int _CurrentTabIndex = -1;

        /// <summary>
        /// Foreground the grid gets while EnableThisControl has it disabled.
        /// </summary>
        private readonly Brush _GridDisabledForecolor = Brushes.Gray;
        /// <summary>
        /// Replaced in BuildGrid with the grid's own foreground, so EnableThisControl can restore
        /// the original colour when re-enabling.
        /// </summary>
        private Brush _GridForecolor = Brushes.Gray;

        /// <summary>
        /// Full job list fetched by Search on its first run and reused by later searches.
        /// RemoveTask and SaveCurrentTask reset it to null, so the next search fetches again.
        /// </summary>
        private ScheduledJobTransfer[] _cachedScheduledJobs;
        /// <summary>
        /// Lazily loaded document for the current task. It is reset to null when the task or its
        /// file path changes, so CurrentObject reloads it from the new path.
        /// </summary>
        private object _CurrentObject;
        private ScheduledJobTransfer _CurrentTask;
        /// <summary>
        /// True while code is pushing values into the controls. The selection, trace path and flow
        /// optimization handlers return early while it is set.
        /// </summary>
        private bool _Refreshing;
        /// <summary>
        /// Backing field for RefreshingItems and guarded by _Locker. scheduleGrid_SelectionChanged
        /// reads it directly.
        /// </summary>
        private bool _RefreshingItems;
        /// <summary>
        /// ShowScheduledTask writes this field directly, which avoids the reload that the
        /// ShowCacheSchedules setter starts.
        /// </summary>
        private bool _ShowCacheSchedules;

        /// <summary>
        /// The filtered job list. HandleRefresh hands this same list object to the grid, and
        /// ReloadItems and Search refill it in place.
        /// </summary>
        [Browsable(false)] private List<ScheduledJobTransfer> _Items = new();

        /// <summary>
        /// Guards reads and writes of _RefreshingItems.
        /// </summary>
        private readonly object _Locker = new();
        private DbConnectionMapsControlWithPopupEditWPF dbConnectionEditor;
        private ParameterInfoReplacementControlWPF parameterInfoReplacementControl;
        private ScheduleListGridWPF scheduleGrid;

        #endregion Fields

        #region Properties

        public string SearchText { get; set; } = string.Empty;
        /// <summary>
        /// True for any non-empty SearchText, including text made only of spaces.
        /// </summary>
        internal bool IsSearchApplied => !string.IsNullOrEmpty(SearchText);

        /// <summary>
        /// File types accepted by IsFileTypeValid when a job is saved.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileType[] FileTypes { get; set; } = Array.Empty<FileType>();

        /// <summary>
        /// InitializeComponent must run first because SetControlProperties works on the named child
        /// controls. In design mode the constructor stops before the grid, toolbars, timer and
        /// handlers are created.
        /// </summary>
        public ScheduleFileControlWPF()
        {
            this.InitializeComponent();
            SetControlProperties();
            if (DesignMode)
                return;

            BuildGrid();
            BuildToolbar();

            Timer.Start();
            SubscribeEventHandlers();

            // Without a server the schedule and email editors start disabled. OnCurrentTaskUpdated
            // re-enables them once a task is set.
            if (scheduleControlWithFilePath.Server == null)
            {
                scheduleControlWithFilePath.IsEnabled = false;
                notificationEmail.IsEnabled = false;
            }
            // The trace tab is taken out of the strip, while its controls stay subscribed through
            // SubscribeEventHandlers.
            tabStrip1.Items.Remove(tabStripPageTrace);
        }

        /// <summary>
        /// Re-attaches the handlers that Unloaded removes, so the control responds again when it is
        /// put back into a visual tree.
        /// </summary>
        private void ScheduleFileControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
                SubscribeEventHandlers();
        }

        /// <summary>
        /// Removes the same handlers that SubscribeEventHandlers adds, including the timer tick.
        /// </summary>
        private void ScheduleFileControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            scheduleControlWithFilePath.ScheduledItemPathModified -= scheduleControlWithFilePath_ScheduledItemPathModified;
            fileTextBoxWithButtonControlTrace.FilePathChanged -= fileTextBoxWithButtonControlTrace_FilePathChanged;
            comboBoxTraceLevel.SelectionChanged -= comboBoxTraceLevel_SelectedIndexChanged;
            tabStrip1.SelectionChanged -= tabStrip1_SelectionChanged;
            textBoxPushdownHints.TextChanged -= TextBoxPushdownHints_TextChanged;
            Timer.Tick -= Timer_Tick;
            checkboxEnableFlowOptimizations.Checked -= CheckboxEnableFlowOptimizations_CheckedChanged;
            checkboxEnableFlowOptimizations.Unchecked -= CheckboxEnableFlowOptimizations_CheckedChanged;
            tabStrip1.SizeChanged -= ScheduleFileControl_SizeChanged;
        }


        #endregion Properties

        #region Properties (Public)

        /// <summary>
        /// Is enabled if Deployment is enabled
        /// </summary>

        public bool IsDeployment => scheduleControlWithFilePath.IsDeploymentEnabled;

        #endregion Properties (Public)

        #region Event Handlers

        /// <summary>
        /// Any handler added here needs a matching removal in ScheduleFileControlWPF_Unloaded.
        /// </summary>
        private void SubscribeEventHandlers()
        {
            scheduleControlWithFilePath.ScheduledItemPathModified += scheduleControlWithFilePath_ScheduledItemPathModified;
            fileTextBoxWithButtonControlTrace.FilePathChanged += fileTextBoxWithButtonControlTrace_FilePathChanged;
            comboBoxTraceLevel.SelectionChanged += comboBoxTraceLevel_SelectedIndexChanged;
            tabStrip1.SelectionChanged += tabStrip1_SelectionChanged;
            textBoxPushdownHints.TextChanged += TextBoxPushdownHints_TextChanged;
            checkboxEnableFlowOptimizations.Checked += CheckboxEnableFlowOptimizations_CheckedChanged;
            checkboxEnableFlowOptimizations.Unchecked += CheckboxEnableFlowOptimizations_CheckedChanged;
            tabStrip1.SizeChanged += ScheduleFileControl_SizeChanged;
            Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Re-lays out the grid whenever the tab strip is resized.
        /// </summary>
        private void ScheduleFileControl_SizeChanged(object sender, EventArgs e)
        {
            scheduleGrid.Refresh();
        }

        /// <summary>
        /// On each tick, re-evaluates which toolbar commands are enabled. The null-conditional
        /// access lets a tick arrive before the toolbars exist.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolBar1?.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarScheduleItem?.CommandLinks);
        }

        /// <summary>
        /// Setting this property reloads the list under the new filter without waiting for it. Only
        /// a faulted reload runs the continuation, which shows the error on the synchronization
        /// context captured when the setter ran.
        /// </summary>
        public bool ShowCacheSchedules
        {
            get => _ShowCacheSchedules;
            set
            {
                _ShowCacheSchedules = value;

                // Fire and forget
                // Use the main UI Thread
                _ = AsyncHelpers.Start(() => RefreshItems())
                    .ContinueWith(t =>
                    {
                        // The task's Exception is an AggregateException that wraps whatever
                        // RefreshItems threw.
                        if (t.Exception != null)
                        {
                            InfoBoxWPF.ShowError(t.Exception);
                        }
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }


        #endregion Event Handlers

        /// <summary>
        /// Set to true by the parameter editor's ParametersChanged event, and reset to false each
        /// time the current task is applied to the controls.
        /// </summary>
        public bool HasDirtyParameters { get; private set; }

        #region Properties (Private)

        /// <summary>
        /// Passed on to scheduleControlWithFilePath in AssignAndRefresh each time the grid is
        /// reloaded.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClusterInfo ClusterInfo { get; set; }

        /// <summary>
        /// The private setter replaces the list and rebinds the grid, which ScheduleGrid_Sorted
        /// uses. Clear and AddRange on the existing list do not rebind by themselves.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ScheduledJobTransfer> Items
        {
            get => _Items;
            private set
            {
                _Items = value;
                RefreshView();
            }
        }

        public bool HasErrors => CalculateErrors();

        /// <summary>
        /// Verifies every item with a fresh VerificationContext and returns true at the first item
        /// that yields any message. An empty list gives false.
        /// </summary>
        bool CalculateErrors()
        {
            foreach (var item in Items)
            {
                var verificationContext = new VerificationContext();
                item.Verify(verificationContext, -1, null);
                if (verificationContext.Messages.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses which jobs GetFilteredJobs keeps: only RealTimeJobScheduleRest schedules when
        /// true, and all other jobs when false. The value is also passed to the grid and to the
        /// schedule editor.
        /// </summary>
        public bool IsRealTimeMode { get; set; }

        /// <summary>
        /// The setter stores the task first. It then runs OnCurrentTaskUpdated on the dispatcher
        /// thread, blocking through Invoke when it is called from another thread.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScheduledJobTransfer CurrentTask
        {
            get => _CurrentTask;
            set
            {
                _CurrentTask = value;
                if (!Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(OnCurrentTaskUpdated);
                    return;
                }

                OnCurrentTaskUpdated();
            }
        }

        /// <summary>
        /// Updates the detail controls for the current task
        /// </summary>
        private void OnCurrentTaskUpdated()
        {
            // The previous value is restored in finally, so a nested call leaves an outer refresh
            // still marked as running. While it is true, the handlers raised by the assignments
            // below do not write back into the task.
            var savedRefresh = _Refreshing;
            try
            {
                _Refreshing = true;
                // Dropping the cached document and parameter info forces the parameters tab to
                // load them again for the new task.
                _CurrentObject = null;
                CurrentFlowDocumentParameterInfo = null;
                scheduleControlWithFilePath.IsRealTimeMode = IsRealTimeMode;
                scheduleControlWithFilePath.ScheduleItem = _CurrentTask;
                SetText();

                if (_CurrentTask != null)
                {
                    notificationEmail.NotificationEmail = _CurrentTask.NotificationEmail;
                    // The chained assignment enables both the email editor and the schedule
                    // editor.
                    notificationEmail.IsEnabled = scheduleControlWithFilePath.IsEnabled = true;
                    fileTextBoxWithButtonControlTrace.FilePath = _CurrentTask.TraceFilePath;
                    AddAttachmentTokens();
                    // Assigning the text raises TextChanged, and that handler stores the trimmed
                    // text back into JobOptions whenever JobOptions exists.
                    textBoxPushdownHints.Text = _CurrentTask.JobOptions?.PushdownQueryHint;
                    checkboxEnableFlowOptimizations.IsEnabled = true;
                    // A null JobOptions leaves the checkbox unchecked.
                    checkboxEnableFlowOptimizations.IsChecked = _CurrentTask.JobOptions?.UseDataflowOptimizations == true;
                }
                else
                {
                    notificationEmail.NotificationEmail = null;
                    notificationEmail.IsEnabled = false;
                    scheduleControlWithFilePath.IsEnabled = false;
                    textBoxPushdownHints.Text = string.Empty;
                    checkboxEnableFlowOptimizations.IsEnabled = false;
                }

                // If the parameters tab is already showing, it is recorded as tab 1, so switching
                // away later calls SaveParameters.
                if (tabStrip1.SelectedIndex == 1)
                {
                    _CurrentTabIndex = 1;
                }

                // RefreshParametersTab builds an editor only when the parameters page is the
                // selected tab.
                RefreshParametersTab();
                HasDirtyParameters = false;
            }
            catch (Exception e)
            {
                // Errors are shown instead of thrown, because this method runs from property
                // setters and selection handlers.
                InfoBoxWPF.ShowError(e);
            }
            finally
            {
                _Refreshing = savedRefresh;
            }
        }

        /// <summary>
        /// True only when the task's schedule is a NullSchedule. A null task yields false.
        /// </summary>
        private bool IsCurrentTaskIncomplete(ScheduledJobTransfer task)
        {
            return task?.Schedule is NullSchedule;
        }

        private void CompleteCurrentTaskInfo(ScheduledJobTransfer scheduledJob)
        {
        }

        /// <summary>
        /// Maps each selected row to the first item in Items whose Name equals the row's
        /// ScheduleItem name. A row with no match adds null, and rows with duplicate names all map
        /// to the same first item.
        /// </summary>
        public List<ScheduledJobTransfer> SelectedTasks
        {
            get
            {
                List<ScheduledJobTransfer> list = new List<ScheduledJobTransfer>();

                foreach (DataGridRow scheduleItem in scheduleGrid.SelectedRows)
                {
                    list.Add(Items.FirstOrDefault(item =>
                        item?.Name == (scheduleItem?.DataContext as ScheduleItem)?.Name));
                }

                return list;
            }
        }

        public int SelectedTasksCount => this.scheduleGrid.SelectedItems.Count;

        /// <summary>
        /// True only when both the schedule editor and the email editor are enabled.
        /// </summary>
        public bool NotificationAndScheduleControlEnabled =>
            scheduleControlWithFilePath.IsEnabled && notificationEmail.IsEnabled;

        private FlowDocumentParameterInfo CurrentFlowDocumentParameterInfo { get; set; }

        /// <summary>
        /// Lazy loading variable -- this could be a FlowDocument or something else that supports replacement.
        /// </summary>
        object CurrentObject
        {
            // On first read, loads the object from the current task's resolved UNC path and
            // ArchiveStartItem. It needs CurrentTask to be non-null and stays cached until
            // _CurrentObject is cleared.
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
        /// Reads and writes happen under _Locker. The setter also disables the whole control while
        /// a reload runs and enables it again when the flag returns to false.
        /// </summary>
        private bool RefreshingItems
        {
            get { lock (_Locker) { return _RefreshingItems; } }
            set { lock (_Locker) { _RefreshingItems = value; EnableThisControl(!value); } }
        }
        #endregion Properties (Private)

        /// <summary>
        /// Stores the trimmed hint text only when the current task has JobOptions; otherwise the
        /// edit is not kept.
        /// </summary>
        private void TextBoxPushdownHints_TextChanged(object? sender, EventArgs e)
        {
            if (_CurrentTask is { JobOptions: not null })
            {
                _CurrentTask.JobOptions.PushdownQueryHint = textBoxPushdownHints.Text.Trim();
            }
        }

        // Handle checkbox check/uncheck
        private void CheckboxEnableFlowOptimizations_CheckedChanged(object? sender, EventArgs e)
        {
            // Skips updates made while controls are being filled, and skips tasks that have no
            // JobOptions.
            if (_Refreshing || _CurrentTask == null) return;
            if (_CurrentTask.JobOptions == null) return;
            _CurrentTask.JobOptions.UseDataflowOptimizations = checkboxEnableFlowOptimizations.IsChecked == true;
        }

        #region Methods (Public)

        /// <summary>
        /// Sets the cache flag through its field so the reload runs only once, here, without a
        /// default selection. The reload is skipped if a reload is already running or the save
        /// prompt is declined.
        /// </summary>
        public async Task ShowScheduledTask(ScheduledJobTransfer task, ClusterInfo? clusterInfo, bool isVirtualCacheSchedule = false)
        {
            this._ShowCacheSchedules = isVirtualCacheSchedule;
            ClusterInfo = clusterInfo;
            await RefreshItems(selectDefault: false);
            SetCurrentSelectionInGrid(task);
        }

        private void tabStrip1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // WPF also raises SelectionChanged for selectors nested inside the tabs. An unchanged
            // index means the tab itself did not change.
            if (_CurrentTabIndex == tabStrip1.SelectedIndex)
            {
                return;
            }
            // Leaving the parameters tab writes the edited parameters into the task before another
            // page shows.
            if (_CurrentTabIndex == 1)
            {
                SaveParameters();
            }

            if (tabStrip1.SelectedIndex == 1)
            {
                // Runs synchronously on the page's dispatcher, so the editor exists before the
                // index is recorded.
                tabStripPageDbConnections.Dispatcher.Invoke(RefreshParametersTab);
                _CurrentTabIndex = 1;
            }
            else
            {
                _CurrentTabIndex = -1;
            }
        }

        /// <summary>
        /// Serializes the loaded parameter info into the task's JobParametersXml. It does nothing
        /// when there is no task or no parameter info was loaded. It locks on this object, as
        /// RefreshParametersTab does.
        /// </summary>
        private void SaveParameters()
        {
            lock (this)
            {
                if (CurrentTask == null)
                    return;

                if (CurrentFlowDocumentParameterInfo == null)
                    return;

                CurrentTask.JobParametersXml =
                    FlowDocumentParameterInfo.GetDocumentParameterXml(CurrentFlowDocumentParameterInfo);
            }
        }

        #endregion Methods (Public)

        #region Methods (Private)

        /// <summary>
        /// A new file path makes the cached document and the stored parameter XML belong to the old
        /// file, so both are cleared before the tab is rebuilt. Only a SchedulerException is caught
        /// here.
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
            catch (SchedulerException exc)
            {
                InfoBoxWPF.ShowError(exc);
            }
        }

        /// <summary>
        /// Tasks that are null or not file based show the no-parameters label. For a file task with
        /// the page active, a FlowDocument gets the parameter editor and an ISupportsReplaceDbInfo
        /// object gets the connection map editor. Any other object also shows the label.
        /// </summary>
        private void RefreshParametersTab()
        {
            lock (this)
            {
                labelNoJobParameters.Content = "";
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

                if (!IsParameterPageActive())
                {
                    return;
                }

                try
                {
                    if (CurrentObject is FlowDocument)
                    {
                        var docProcessor = new SubflowExpandDocumentProcessor();

                        // Subflow expansion runs on the loaded document before the parameter
                        // editor reads it.
                        if (docProcessor.IsApplicable(CurrentObject as FlowDocument, null))
                        {
                            docProcessor.Process(CurrentObject as FlowDocument, DocumentEvents.Loading, null, null);
                        }

                        ShowReplacementInfoEditor((FlowDocument)CurrentObject);
                    }
                    else if (CurrentObject is ISupportsReplaceDbInfo)
                    {
                        ShowDbConnectionEditor((ISupportsReplaceDbInfo)CurrentObject);
                    }
                    else
                    {
                        HideParameters();
                        return;
                    }
                }
                catch (Exception)
                {
                    // A load failure is swallowed, and the page keeps whatever content it had
                    // reached at that point.
                    return;
                }
            }
        }

        /// <summary>
        /// The parameters page is the DB connections tab page, which hosts both kinds of editor.
        /// </summary>
        private bool IsParameterPageActive()
        {
            return Equals(tabStrip1.SelectedItem, tabStripPageDbConnections);
        }

        /// <summary>
        /// Puts the label back as the page content and sets it to the localized no-parameters text.
        /// </summary>
        private void HideParameters()
        {
            tabStripPageDbConnections.Content = null;
            tabStripPageDbConnections.Content = this.labelNoJobParameters;
            this.labelNoJobParameters.Content = Localizable.Strings.NoJobParametersAreAvailableForTheCurrentScheduledTask;
        }

        /// <summary>
        /// Loads the parameters from the task. If none come back, it returns before touching the
        /// page. Otherwise it merges them with the document and hosts a new editor whose header
        /// depends on whether the document is a DataflowDocument.
        /// </summary>
        private void ShowReplacementInfoEditor(FlowDocument flowDocument)
        {
            CurrentFlowDocumentParameterInfo = CurrentTask.LoadJobParameters();

            if (CurrentFlowDocumentParameterInfo == null)
            {
                return;
            }

            tabStripPageDbConnections.Content = null;
            //Update document parameter list with scheduled job parameters                       
            CurrentFlowDocumentParameterInfo.RefreshFlowDocument(flowDocument, false);

            parameterInfoReplacementControl = new ParameterInfoReplacementControlWPF();
            // Each call creates a new editor control and subscribes to that control, so parameter
            // edits set HasDirtyParameters.
            parameterInfoReplacementControl.ParametersChanged += parameterInfoReplacementControl_ParametersChanged;
            parameterInfoReplacementControl.DocumentParameterInfo = CurrentFlowDocumentParameterInfo;
            parameterInfoReplacementControl.HeaderText = flowDocument is DataflowDocument
                ? "Dataflow Parameters"
                : "Workflow Parameters";
            tabStripPageDbConnections.Content = parameterInfoReplacementControl;
        }

        private void parameterInfoReplacementControl_ParametersChanged(object sender, EventArgs e)
        {
            // The flag stays set until the next task is applied in OnCurrentTaskUpdated.
            HasDirtyParameters = true;
        }

        /// <summary>
        /// Refreshes the task's connection maps from the loaded object, then binds a new map editor
        /// to them.
        /// </summary>
        private void ShowDbConnectionEditor(ISupportsReplaceDbInfo obj)
        {
            tabStripPageDbConnections.Content = null;
            //Update document parameter list with scheduled job parameters
            CurrentTask.DbInfoMaps.Refresh(obj);
            this.dbConnectionEditor = new DbConnectionMapsControlWithPopupEditWPF();
            tabStripPageDbConnections.Content = dbConnectionEditor;
            dbConnectionEditor.DbConnectionMaps = CurrentTask.DbInfoMaps;
        }

        /// <summary>
        /// With no task the email editor gets an empty token list; otherwise it gets the four fixed
        /// attachment token names.
        /// </summary>
        private void AddAttachmentTokens()
        {
            if (CurrentTask == null)
            {
                notificationEmail.AddAttachmentTokens(new string[0]);
            }
            else
            {
                notificationEmail.AddAttachmentTokens(new string[]
                    { "Rejected Records File", "Transfer Profile File", "Transfer Source File", "Transfer Destination File"});
            }
        }

        private void BuildGrid()
        {
            scheduleGrid = new ScheduleListGridWPF();
            // The grid's default foreground is captured before anything disables the grid, so
            // EnableThisControl can restore it.
            _GridForecolor = scheduleGrid.Foreground;
            scheduleGrid.MRUTag = "Scheduler Grid";
            scheduleGrid.SelectionChanged += scheduleGrid_SelectionChanged;
            scheduleGrid.Sorting += ScheduleGrid_Sorted;
            // The grid goes into row 1 of gridTop.
            Grid.SetRow(scheduleGrid, 1);
            this.gridTop.Children.Add(scheduleGrid);
        }

        /// <summary>
        /// Runs on the grid's Sorting event. It rebuilds Items in the order the grid's rows hold at
        /// that moment, matching each row's ItemId to a job Id, and skips rows with no matching
        /// job. For rows with Ids 7, 3 and 5, Items becomes the jobs with Ids 7, 3 and 5, in that
        /// order.
        /// </summary>
        private void ScheduleGrid_Sorted(object? sender, EventArgs e)
        {
            try
            {
                if (scheduleGrid is null)
                {
                    return;
                }

                ItemCollection list = scheduleGrid.Items;
                // Return if list is empty
                if (list is null || list.Count == 0)
                {
                    return;
                }

                List<ScheduledJobTransfer> newOrderList = new List<ScheduledJobTransfer>();
                foreach (object item in list)
                {
                    if (item is ScheduleItem transformationItem)
                    {
                        long itemId = transformationItem.ItemId;
                        foreach (ScheduledJobTransfer scheduledJobTransfer in Items)
                        {
                            if (itemId == scheduledJobTransfer.Id)
                            {
                                newOrderList.Add(scheduledJobTransfer);
                                break;
                            }
                        }
                    }
                }

                // Assigning through the property calls RefreshView. With its default argument,
                // that rebinds the grid and selects the first job.
                Items = newOrderList;
                if (list.Count > 0)
                {
                    // Clearing first makes the next assignment a real change, even when the last
                    // row was already selected.
                    scheduleGrid.SelectedItem = null;
                    scheduleGrid.SelectedItem = list[list.Count - 1];
                }
                // Scrolls back to the top, while the selection stays on the last row.
                ScrollViewer scrollViewer = scheduleGrid.FindFirstVisualChild<ScrollViewer>();
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToVerticalOffset(0);
                }
            }
            catch (System.Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        /// <summary>
        /// Turns both the grid and the whole control on or off, and switches the grid text to gray
        /// while disabled.
        /// </summary>
        private void EnableThisControl(bool enabled)
        {
            scheduleGrid.IsEnabled = enabled;
            IsEnabled = enabled;
            scheduleGrid.Foreground = enabled ? _GridForecolor : _GridDisabledForecolor;
        }

        /// <summary>
        /// Reload all items
        /// </summary>
        /// <param name="selectDefault"></param>
        public async Task RefreshItems(bool selectDefault = true)
        {
            try
            {
                // IsOKToMove may show the save prompt; a Cancel there, or a save that fails, aborts
                // the whole reload and keeps the current items.
                if (RefreshingItems || !await IsOKToMove())
                {
                    return;
                }

                SetWaitCursor(true);

                await ReloadItems();

                ReloadGrid(selectDefault);
            }
            finally
            {
                SetWaitCursor(false);
            }
        }

        private void ReloadGrid(bool selectDefault)
        {
            // Grid binding must happen on the UI thread, so off-thread callers block on
            // Dispatcher.Invoke.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new AssignAndRefreshDelegate(this.AssignAndRefresh), selectDefault);
            }
            else
            {
                this.AssignAndRefresh(selectDefault);
            }
        }

        private void SetWaitCursor(bool useWait)
        {
            this.PerformSetWaitCursor(useWait);
        }

        /// <summary>
        /// Re-invokes itself on the dispatcher thread when called from elsewhere. A null cursor
        /// restores the inherited one.
        /// </summary>
        private void PerformSetWaitCursor(bool useWait)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() => this.PerformSetWaitCursor(useWait)));
                return;
            }

            if (useWait)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
            }
            else
            {
                this.Cursor = null;
            }
        }

        /// <summary>
        /// The RefreshingItems flag disables the control while the server call runs. Items is
        /// refilled in place, and the grid shows the new content only after ReloadGrid. If the
        /// fetch throws, Items is left unchanged and the flag is still reset.
        /// </summary>
        private async Task ReloadItems()
        {
            RefreshingItems = true;
            try
            {
                ScheduledJobTransfer[] jobs = await this.ServerAsync.GetScheduledJobsAsync();
                Items.Clear();
                Items.AddRange(GetFilteredJobs(jobs));
            }
            finally
            {
                RefreshingItems = false;
            }
        }

        /// <summary>
        /// The cluster info goes to the schedule editor before the view is refreshed.
        /// </summary>
        private void AssignAndRefresh(bool selectDefault)
        {
            scheduleControlWithFilePath.ClusterInfo = ClusterInfo;
            RefreshView(selectDefault);
        }

        /// <summary>
        /// Applies two independent filters and keeps the server's order. For example, with
        /// real-time mode and the cache flag both off, a plain job is kept, a
        /// RealTimeJobScheduleRest job is skipped, and a virtual model cache job is skipped.
        /// </summary>
        private List<ScheduledJobTransfer> GetFilteredJobs(ScheduledJobTransfer[] allJobs)
        {
            List<ScheduledJobTransfer> result = new List<ScheduledJobTransfer>();
            foreach (ScheduledJobTransfer scheduledJobTransfer in allJobs)
            {
                if (this.IsRealTimeMode)
                {
                    if (!(scheduledJobTransfer.Schedule is RealTimeJobScheduleRest))
                        continue;
                }
                else
                {
                    // Hide realtime jobs fromm normal grid
                    if ((scheduledJobTransfer.Schedule is RealTimeJobScheduleRest))
                        continue;
                }

                if (this.ShowCacheSchedules)
                {
                    if (scheduledJobTransfer.IsVirtualModelCacheJob)
                    {
                        result.Add(scheduledJobTransfer);
                    }
                }
                else
                {
                    if (!scheduledJobTransfer.IsVirtualModelCacheJob)
                    {
                        result.Add(scheduledJobTransfer);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Appends without a duplicate check. SetCurrentTask(ScheduledJobTransfer) calls it only
        /// after GetItemIndex has found no job with the same Id.
        /// </summary>
        public void AddToGrid()
        {
            this.Items.Add(this._CurrentTask);
            this.scheduleGrid.AddGridRow(this._CurrentTask);
        }

        public void UpdateGrid()
        {
            bool savedRefresh = _Refreshing;
            this._Refreshing = true;
            try
            {
                // Unsaved tasks with Id 0, and tasks not yet in Items, have no grid row to update.
                if (_CurrentTask == null || _CurrentTask.Id == 0)
                {
                    return;
                }

                if (_CurrentTask != null)
                {
                    int index = GetItemIndex(this._CurrentTask);
                    if (index < 0)
                    {
                        return; // We don't have this yet
                    }

                    // The grid row index is taken to equal the task's index in Items, because the
                    // grid is bound to that list.
                    this.scheduleGrid.UpdateGrid(index);
                }
            }
            finally
            {
                _Refreshing = savedRefresh;
            }
        }

        private void BuildToolbar()
        {
            SchedulerToolbarBuilder tbb =
                new SchedulerToolbarBuilder(this);
            tbb.BuildToolbar(this.toolBar1);
            tbb.BuildItemToolbar(this.ToolBarScheduleItem);
        }

        /// <summary>
        /// Ignores selection changes caused by refreshes. Otherwise it switches the current task
        /// only when the primary selected Id differs from the current one, and an empty selection
        /// clears the task.
        /// </summary>
        private void scheduleGrid_SelectionChanged(object sender, EventArgs e)
        {
            if (_Refreshing || _RefreshingItems)
            {
                return;
            }

            if (scheduleGrid.SelectedItems.Count > 0)
            {
                long selectedId = scheduleGrid.GetPrimarySelectedId();
                if (selectedId != this.CurrentTask?.Id)
                {
                    this.SetCurrentTask(selectedId);
                }
            }
            else
            {
                CurrentTask = null;
            }
        }

        /// <summary>
        /// Looks the job up by Id, so an Id not in Items gives a null task. A job whose schedule is
        /// a NullSchedule is fetched again from the server through the async overload. Errors from
        /// that fetch are shown by the continuation.
        /// </summary>
        private void SetCurrentTask(long selectedId)
        {
            var scheduledJob = Items.Find(sched => sched.Id == selectedId);
            if (IsCurrentTaskIncomplete(scheduledJob))
            {
                SetCurrentTask(scheduledJob)
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            InfoBoxWPF.ShowError(t.Exception);
                        }
                    });
            }
            else
            {
                CurrentTask = scheduledJob;
            }
        }

        private void comboBoxTraceLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
        }

        /// <summary>
        /// Writes the edited trace path into the current task, except while controls are being
        /// filled.
        /// </summary>
        private void fileTextBoxWithButtonControlTrace_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            CurrentTask.TraceFilePath = fileTextBoxWithButtonControlTrace.FilePath;
        }

        /// <summary>
        /// The task becomes current and its detail controls are filled, but it is not added to
        /// Items. SaveCurrentTask adds it once the server returns the saved copy.
        /// </summary>
        public void AddTask(ScheduledJobTransfer item)
        {
            CurrentTask = item;
            CurrentFlowDocumentParameterInfo = null;
        }

        /// <summary>
        /// The server delete runs first, and a failure leaves both lists untouched. The job is then
        /// removed at the same index from Items and from the grid, and the current task moves to
        /// the job that took its place, or to the new last job. Example: removing index 4 of 5
        /// leaves 4 jobs and gives nextIndex 3.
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
                    InfoBoxWPF.ShowError(this, ex);
                    return;
                }

                try
                {
                    // A job missing from Items gives -1 here. RemoveAt then throws, and the
                    // handler below shows the error and clears the current task.
                    int index = GetItemIndex(item);

                    Items.RemoveAt(index);
                    this.scheduleGrid.Items.RemoveAt(index);

                    if (Items.Count > 0)
                    {
                        int nextIndex = index >= Items.Count - 1 ? Items.Count - 1 : index;
                        CurrentTask = nextIndex < 0 ? null : Items[nextIndex];
                        SetCurrentSelectionInGrid(CurrentTask);
                    }
                    else
                    {
                        CurrentTask = null;
                    }

                    // RefreshView with its default argument rebinds the grid and selects the first
                    // job.
                    RefreshView();
                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError(this, ex);
                    CurrentTask = null;
                }
            }
            finally
            {
                // Resets to false rather than to an earlier value, and clears the search cache so
                // the deleted job no longer appears in searches.
                _Refreshing = false;
                _cachedScheduledJobs = null;
            }
        }

        /// <summary>
        /// The finally block clears _Refreshing even when HandleRefresh throws, and it always sets
        /// false rather than restoring the earlier value.
        /// </summary>
        private void RefreshView(bool selectDefault = true)
        {
            // Stack overflow of doom if there is no try finally here
            try
            {
                HandleRefresh(selectDefault);
            }
            finally
            {
                _Refreshing = false;
            }
        }

        private void HandleRefresh(bool selectDefault)
        {
            // Set before rebinding, so selection events raised by the grid while its items change
            // are ignored.
            _Refreshing = true;
            this.scheduleGrid.ShowVirtualModelColumns = this.ShowCacheSchedules;

            this.scheduleGrid.IsRealTime = this.IsRealTimeMode;
            this.scheduleGrid.ScheduleItems = _Items;

            // With selectDefault, an empty list clears the current task. Otherwise the first job
            // is selected by Id, which can fetch it again from the server when its schedule is a
            // NullSchedule.
            if (selectDefault)
            {
                if (Items.Count == 0)
                {
                    CurrentTask = null;
                    return;
                }

                var task = Items[0];
                SetCurrentTask(task.Id);
            }
        }

        /// <summary>
        /// Builds the detail tab header suffix. No task gives no suffix, Id 12 gives " - 12", and
        /// an Id of 0 or less gives " - &lt;New&gt;".
        /// </summary>
        private void SetText()
        {
            string number = string.Empty;

            if (CurrentTask == null)
            {
                number = string.Empty;
            }
            else if (this.CurrentTask.Id > 0)
            {
                number = " - " + CurrentTask.Id.ToString();
            }
            else
            {
                number = " - <New>";
            }

            tabStripPageScheduleDetail.Header = Localizable.Strings.DeployedJob + number;
        }

        /// <summary>
        /// Refuses while a reload is running. Allows the move when there is no task; otherwise it
        /// leaves the decision to the save prompt.
        /// </summary>
        protected async Task<bool> IsOKToMove()
        {
            if (RefreshingItems)
            {
                return false;
            }

            if (CurrentTask == null)
            {
                return true;
            }

            return await SaveConfirmed(CurrentTask);
        }

        /// <summary>
        /// A clean task passes without a prompt. Cancel keeps the user on the task and returns
        /// false, and any answer other than Yes or Cancel lets the caller go on without saving.
        /// </summary>
        private async Task<bool> SaveConfirmed(ScheduledJobTransfer item)
        {
            if (!IsCurrentTaskDirty())
            {
                return true;
            }

            var result = InfoBoxWPF.ShowYesNoWithCancel(Localizable.Messages.DoYouWantToSaveThisDeployedJob.Text, MessageBoxResult.Cancel);

            if (result == MessageBoxResult.Cancel)
            {
                SetCurrentSelectionInGrid(item);
                return false;
            }

            // Yes waits for the save, and the caller proceeds only when it succeeded.
            if (result == MessageBoxResult.Yes)
            {
                return await SaveCurrentTask();
            }

            return true;
        }

        private void SetCurrentSelectionInGrid(ScheduledJobTransfer item)
        {
        }

        /// <summary>
        /// Compares the XML of the stored copy with the XML of the current task after clearing
        /// fields that change without user edits. For Ids of 0 or less, or a task missing from
        /// Items, the reference is a newly constructed job.
        /// </summary>
        public bool IsCurrentTaskDirty()
        {
            if (CurrentTask == null)
            {
                return false;
            }

            try
            {
                ScheduledJobTransfer oldTask = null;
                int index = GetItemIndex(CurrentTask);
                if (CurrentTask.Id > 0 && Items.Count > index && index >= 0)
                {
                    oldTask = Items[index];
                }
                else
                {
                    oldTask = new ScheduledJobTransfer();
                }

                // The volatile fields are cleared on the clones, so the task and the entry in
                // Items keep their values.
                var one = XmlConverter.CloneWithXmlSerialization(oldTask, false);
                one.UserInfo = null;
                one.NextRunTimer = DateTimeOffset.MinValue;
                one.IsDirty = false;
                one.Started = DateTimeOffset.MinValue;
                one.ErrorMessage = null;
                one.UpdateDtTm = DateTime.MinValue;
                one.CreateDtTm = DateTime.MinValue;

                var two = XmlConverter.CloneWithXmlSerialization(CurrentTask, false);
                two.UserInfo = null;
                two.NextRunTimer = DateTimeOffset.MinValue;
                two.Started = DateTimeOffset.MinValue;
                two.ErrorMessage = null;
                two.UpdateDtTm = DateTime.MinValue;
                two.CreateDtTm = DateTime.MinValue;
                two.IsDirty = false;

                string before = XmlConverter.ClassObjectToXml(one);
                string after = XmlConverter.ClassObjectToXml(two);

                // Any difference in the remaining serialized fields counts as dirty. For example,
                // an edited NotificationEmail changes the XML and returns true.
                return before != after;
            }
            catch (CPException cpException)
            {
                InfoBoxWPF.ShowError(cpException);
                return false;
            }
        }

        /// <summary>
        /// Returns true only after validation, the server save and the re-fetch all succeed.
        /// Validation failures show a message and return false; other exceptions are shown and also
        /// give false. The finally block restores _Refreshing and drops the search cache so later
        /// searches include the saved job.
        /// </summary>
        public async Task<bool> SaveCurrentTask()
        {
            var savedRefresh = _Refreshing;
            try
            {
                _Refreshing = true;

                if (CurrentTask == null)
                {
                    return false;
                }

                if (!IsFileTypeValid(CurrentTask.FilePath))
                {
                    return false;
                }

                // The schedule details text is recomputed from the schedule before saving, and
                // Search also matches against it.
                CurrentTask.ScheduleDetails = CurrentTask.Schedule.GetScheduleDetail();
                CurrentTask.UserInfo = new UserInfo(true);
                // The staging flag follows whether the connected server is remote.
                CurrentTask.RedirectLocalOutputFilesToStaging = Server.IsRemote;

                // Pending parameter edits are written into JobParametersXml before the job is
                // sent.
                SaveParameters();

                // The awaits resume on the calling UI thread, so SetCurrentTask reads and writes
                // Items there.
                var retval = await this.ServerAsync.SaveScheduledJobAsync(CurrentTask);
                if (retval == null)
                {
                    throw new TransferException(Localizable.Messages.ErrorSavingScheduledJob.Text);
                }

                await SetCurrentTask(retval);
                return true;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(this, e);
            }
            finally
            {
                _Refreshing = savedRefresh;
                _cachedScheduledJobs = null;
            }

            return false;
        }

        /// <summary>
        /// Fetches the saved job from the server by Id and makes it current, which refreshes the
        /// detail controls. A job not yet in Items, such as a new job that just received Id 42, is
        /// appended to Items and the grid. A known job replaces its entry in place.
        /// </summary>
        private async Task SetCurrentTask(ScheduledJobTransfer newJob)
        {
            this.CurrentTask = await this.ServerAsync.GetScheduledJobAsync(newJob.Id);

            int index = GetItemIndex(CurrentTask);
            if (index < 0)
            {
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(this.AddToGrid);
                }
                else
                {
                    this.AddToGrid();
                }
            }
            else
            {
                Items[index] = _CurrentTask;
            }

            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new SetCurrentSelectionInGridDelegate(this.SetCurrentSelectionInGrid),
                    this.CurrentTask);
            }
            else
            {
                this.SetCurrentSelectionInGrid(this.CurrentTask);
            }

            // The row update comes after the replacement in Items, so the grid reads the fresh
            // job.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(this.UpdateGrid);
            }
            else
            {
                this.UpdateGrid();
            }
        }

        /// <summary>
        /// Copies the Id and Name only when the current task has not been saved yet, which means
        /// its Id is 0.
        /// </summary>
        private void SyncNewJobWithCurrentTask(ScheduledJobTransfer newJob)
        {
            if (CurrentTask.Id == 0)
            {
                CurrentTask.Id = newJob.Id;
                CurrentTask.Name = newJob.Name;
            }
        }

        #endregion Methods (Private)

        #region Methods (Protected)

        /// <summary>
        /// An empty path and a file type outside FileTypes each show a message and return false.
        /// </summary>
        public bool IsFileTypeValid(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                InfoBoxWPF.Show(Localizable.Messages.PleaseSpecifyFilePath.Text);
                return false;
            }

            if (!FileTypes.ContainsFlag(filePath.GetFileType()))
            {
                InfoBoxWPF.Show(string.Format(Localizable.Messages.InvalidFileTypeSpecified.Text));
                return false;
            }

            return true;
        }

        #endregion Methods (Protected)

        #region Methods (Public)

        /// <summary>
        /// Linear search by Id that returns the first match, or -1 for null or an unknown Id.
        /// Unsaved jobs all share Id 0, so they match each other.
        /// </summary>
        public int GetItemIndex(ScheduledJobTransfer job)
        {
            if (job == null)
            {
                return -1;
            }

            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Id == job.Id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Exports each selected job to its own file named from the job name, a local timestamp and
        /// the schedule extension.
        /// </summary>
        public void ExportSchedules(string path)
        {
            foreach (ScheduledJobTransfer selectedTask in SelectedTasks)
            {
                // Punctuation is stripped from the name because it becomes part of a file name;
                // only the exported copy is renamed.
                var task = XmlConverter.CloneWithXmlSerialization(selectedTask, false);
                // Removes every character that is neither a word character nor whitespace. For
                // example, "Daily: Load #1" becomes "Daily Load 1".
                task.Name = Regex.Replace(task.Name, @"[^\w\d\s]", "");
                string name = $"{path}/{task.Name}_{DateTime.Now:MMddyyyy_hhmmssfff}.{FileType.Sched}";

                ExportSchedule(task, name);
            }
        }

        /// <summary>
        /// Writes the job as XML, and rethrows a CPException as a TransferException with the same
        /// message.
        /// </summary>
        public void ExportSchedule(ScheduledJobTransfer task, string path)
        {
            try
            {
                XmlConverter.ClassObjectToXmlFile(task, path);
            }
            catch (CPException cpException)
            {
                throw new TransferException(cpException.Message, cpException);
            }
        }

        /// <summary>
        /// Imports run one after another. The first failure propagates, stops the loop and skips
        /// the final refresh, while jobs saved before it stay on the server.
        /// </summary>
        public async Task ImportSchedules(string[] paths)
        {
            foreach (string path in paths)
            {              
                await ImportSchedule(path);
            }

            await RefreshItems();
        }

        /// <summary>
        /// Reads the job, upgrading old XML and deserializing it again when the first read fails
        /// with a legacy date overflow. It adapts the file path to this client and server, then
        /// clears the Id and ClaimedProcessId so the server saves it as a new job.
        /// </summary>
        private async Task ImportSchedule(string path)
        {
            try
            {
                ScheduledJobTransfer task;
                try
                {
                    task = (ScheduledJobTransfer)XmlConverter.XmlFileToClassObject(path, typeof(ScheduledJobTransfer));
                }
                catch (Exception ex) when (LegacySchedXmlUpgrader.IsLegacyDateTimeOverflow(ex))
                {
                    // Older schedule files use a legacy date format; upgrade the XML and deserialize it again.
                    var upgradedXml = LegacySchedXmlUpgrader.Upgrade(XmlConverter.LoadXmlFromFile(path));
                    task = XmlConverter.XmlToClassObject<ScheduledJobTransfer>(upgradedXml);
                }

                task = FixTaskPath(task);

                task.Id = 0;
                task.ClaimedProcessId = null;

                if (task.DeploymentId != 0)
                {
                    var onlineServers =
                        (Server?.GetServerHealthInfos() ?? Array.Empty<ServerHealthInfo>()).Where(
                            server => server.Status == ServerStatus.Running);

                    // A job tied to a deployment is accepted only when its server name is empty,
                    // is "Any Server", or matches a running server.
                    if (!string.IsNullOrEmpty(task.ServerName) && task.ServerName != "Any Server" &&
                        onlineServers.All(server => server.ServerName != task.ServerName))
                    {
                        throw new TransferException(Localizable.Messages.ImportOfScheduleWithDeploymetnrefIsNotAllowed.Text);
                    }                    
                }

                await this.ServerAsync.SaveScheduledJobAsync(task);
            }
            catch (CPException cpException)
            {
                throw new TransferException(cpException.Message, cpException);
            }
        }

        /// <summary>
        /// Chooses a mapping direction from the client OS, the path style and the server type. A
        /// Mac client with a Windows path on a Windows server, or a Windows client with a Mac path
        /// on a Linux server, maps to the client form. The two opposite pairings map to the server
        /// form, and any other mix is left unchanged.
        /// </summary>
        ScheduledJobTransfer FixTaskPath(ScheduledJobTransfer task)
        {
            bool isClientMac = JaldaLinContext.IsMac;
            bool isClientWindows = JaldaLinContext.IsWindows;
            bool isFilePathMac = FilePath.IsMacPath(task.FilePath);
            bool isFilePathWindows = FilePath.IsWindowsPath(task.FilePath);
            bool isFilePathFromLinuxServer = JaldaLinContext.Client.Servers.Current.IsLinuxServer;
            bool isServerWindows = !isFilePathFromLinuxServer;

            if ((isClientMac && isFilePathWindows && isServerWindows) ||
                (isClientWindows && isFilePathMac && isFilePathFromLinuxServer))
            {
                task = SetPathToClient(task);
            }
            else if ((isClientWindows && isFilePathMac && isServerWindows) ||
                     (isClientMac && isFilePathWindows && isFilePathFromLinuxServer))
            {
                task = SetPathToServer(task);
            }

            return task;
        }

        ScheduledJobTransfer SetPathToServer(ScheduledJobTransfer task)
        {
            var clusterInfo = JaldaLinContext.Client.Servers.Current.ClusterInfo;
            // The chained assignment puts the mapped path into both FilePath and
            // FilePathResolved.Path.
            task.FilePath = task.FilePathResolved.Path = clusterInfo.ServerPathMappings.ToServer(task.FilePath);

            return task;
        }

        ScheduledJobTransfer SetPathToClient(ScheduledJobTransfer task)
        {
            var clusterInfo = JaldaLinContext.Client.Servers.Current.ClusterInfo;
            task.FilePath = task.FilePathResolved.Path = clusterInfo.ServerPathMappings.ToClient(task.FilePath);

            return task;
        }
        #endregion Methods (Public)



        /// <summary>
        /// Unlike Timer_Tick, this reads both toolbars without null checks, so it needs them to be
        /// built.
        /// </summary>
        public void RefreshToolbars()
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolBar1.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarScheduleItem.CommandLinks);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            tabStripPageDbConnections.Header =
                Localizable.Controls.ScheduleFileControl_tabStripPageDbConnections_Text;
            tabStripPageTrace.Header = Localizable.Controls.ScheduleFileControl_tabStripPageTrace_Text;
            fileTextBoxWithButtonControlTrace.Description =
                Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_Description;
            fileTextBoxWithButtonControlTrace.DirectoryDefaultTag =
                Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_DirectoryDefaultTag;
            fileTextBoxWithButtonControlTrace.FilePathLabelText =
                Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_FilePathLabelText;
            labelTraceLevel.Content =
                Localizable.Controls.ScheduleFileControl_labelTraceLevel_Text;
            // The header set here is replaced by SetText at the end, which adds the current task's
            // Id suffix.
            tabStripPageScheduleDetail.Header =
                Localizable.Controls.ScheduleFileControl_tabStripPageScheduleDetail_Text;
            tabStripPageNotificationEmail.Header =
                Localizable.Controls.ScheduleFileControl_tabStripPageNotificationEmail_Text;
            ToolBarScheduleItem.Text = Localizable.Controls.ScheduleFileControl_toolBarScheduleItem_Text;
            toolBar1.Text = Localizable.Controls.ScheduleFileControl_toolBar1_Text;
            tabStripPageJobRunOptions.Header = Localizable.Controls.ScheduleFileControl_tabStripPageJobRunOptions_Text;
            labelPushdownHints.Content = Localizable.Controls.ScheduleJobRunOptions_labelPushdownHints_Text;

            SetText();
        }

        /// <summary>
        /// Sets design defaults on the child editors. The trace file box gets a one-element
        /// FileType array holding the default value, and the trace level combo gets four fixed
        /// entries.
        /// </summary>
        private void SetControlProperties()
        {
            this.scheduleControlWithFilePath.AllowSkinning = true;
            this.scheduleControlWithFilePath.ApplyControlFormatting = false;
            this.scheduleControlWithFilePath.ClusterInfo = null;
            this.scheduleControlWithFilePath.IsRealTimeMode = false;
            notificationEmail.AllowSkinning = true;
            notificationEmail.ApplyControlFormatting = false;
            notificationEmail.NotificationEmail = null;
            fileTextBoxWithButtonControlTrace.AllowFileEdit = true;
            fileTextBoxWithButtonControlTrace.AllowSkinning = true;
            fileTextBoxWithButtonControlTrace.ApplyControlFormatting = false;
            fileTextBoxWithButtonControlTrace.Description = "File Location for the Trace File ";
            fileTextBoxWithButtonControlTrace.FileContextProvider = null;
            fileTextBoxWithButtonControlTrace.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxWithButtonControlTrace.FileContext = null;
            fileTextBoxWithButtonControlTrace.FilePathLabelText = "Trace File Path:";
            fileTextBoxWithButtonControlTrace.FileTypes = new FileType[1];
            fileTextBoxWithButtonControlTrace.FileUsage = FileUsage.Undefined;
            fileTextBoxWithButtonControlTrace.IsDirectory = false;
            fileTextBoxWithButtonControlTrace.SuspendFocusBasedNotification = false;
            comboBoxTraceLevel.ItemsSource = new string[4]
                { "None", "Job", "Action", "Detailed" };
        }

        /// <summary>
        /// A null SearchText returns at once. The full job list is fetched once and cached, and
        /// text that is empty or only spaces shows the unfiltered list. Each space-separated word
        /// must appear, ignoring case, in the name, file path, schedule details or next run time
        /// text. Example: "daily sales" matches a job named "Daily Sales Load".
        /// </summary>
        public async Task Search()
        {
            if (SearchText == null)
            {
                return;
            }

            if (_cachedScheduledJobs == null)
            {
                _cachedScheduledJobs = await this.ServerAsync.GetScheduledJobsAsync();
            }

            ScheduledJobTransfer[] filteredJobs = null;

            var searchText = SearchText.Trim();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                string[] searchWords = searchText.Split(' ', StringSplitOptions.RemoveEmptyEntries);

                // PLINQ without AsOrdered does not keep the source order, so matches can come back
                // in any order.
                filteredJobs = _cachedScheduledJobs
                    .AsParallel()
                    .Where(job =>
                        searchWords.All(searchWord =>
                            job.Name.Contains(searchWord, StringComparison.OrdinalIgnoreCase) ||
                            job.FilePath.Contains(searchWord, StringComparison.OrdinalIgnoreCase) ||
                            job.ScheduleDetails.Contains(searchWord, StringComparison.OrdinalIgnoreCase) ||
                            job.NextRunTimer.ToString().Contains(searchWord, StringComparison.OrdinalIgnoreCase)))
                    .ToArray();
            }

            Items.Clear();
            // The same mode and cache filters used by ReloadItems apply here, and the grid is
            // rebound with the first match selected, without going through the save prompt.
            Items.AddRange(filteredJobs == null ? GetFilteredJobs(_cachedScheduledJobs) : GetFilteredJobs(filteredJobs));

            ReloadGrid(true);
        }
    }
}
