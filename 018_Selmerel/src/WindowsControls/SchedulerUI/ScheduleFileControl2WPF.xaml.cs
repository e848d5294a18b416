/*
 * Edits a list of scheduled jobs across tabs for schedule details, parameters, notification email
 * and run options. Assigning Items selects the first job as CurrentTask, or null for an empty
 * list. The CurrentTask setter pushes that job's values into the child controls while _Refreshing
 * is set, then rebuilds the parameters tab. Change handlers write control values back into the
 * current job. The parameters tab loads the job's file lazily through CurrentObject. It shows a
 * parameter editor for flow documents or a connection map editor for objects supporting database
 * info replacement. A path change clears the cached object and stored parameter XML, then rebuilds
 * the tab.
 */
using Selmerel.Localization;
using Selmerel.Scheduler;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WpfModel = System.Windows;
using WpfControls = System.Windows.Controls;
using Selmerel.SchedulerUI;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.WindowsControls.SchedulerUI
{
    public partial class ScheduleFileControl2WPF
    {
        /// <summary>
        /// Set while CurrentTask pushes a job into the controls; the trace path and flow
        /// optimization handlers check it, so control updates made while loading a job are not
        /// written back into that job.
        /// </summary>
        private bool _Refreshing;
        private DbConnectionMapsControlWithPopupEditWPF dbConnectionEditor;
        private ParameterInfoReplacementControlWPF parameterInfoReplacementControl;

        public const string FileOpenDefaultTag = "_FileOpenDefaltTag";

        public ScheduleFileControl2WPF()
        {
            // Control properties are set before the design-mode check, so child controls get their
            // settings in the designer too.
            this.InitializeComponent();
            SetControlProperties();

            // In design mode no handlers are attached and the trace tab is left in place.
            if (DesignMode)
            {
                return;
            }

            scheduleControlWithFilePath.ScheduledItemPathModified += scheduleControlWithFilePath_ScheduledItemPathModified;

            fileTextBoxWithButtonControlTrace.FilePathChanged += fileTextBoxWithButtonControlTrace_FilePathChanged;
            comboBoxTraceLevel.SelectionChanged += comboBoxTraceLevel_SelectedIndexChanged;
            textBoxPushdownHints.TextChanged += TextBoxPushdownHints_TextChanged;
            // Checked and Unchecked share one handler, which reads IsChecked to decide the stored
            // value.
            checkboxEnableFlowOptimizations.Checked += CheckboxEnableFlowOptimizations_CheckedChanged;
            checkboxEnableFlowOptimizations.Unchecked += CheckboxEnableFlowOptimizations_CheckedChanged;

            // With no server, the schedule and notification controls start disabled; assigning a
            // non-null CurrentTask enables both.
            if (scheduleControlWithFilePath.Server == null)
            {
                scheduleControlWithFilePath.IsEnabled = false;
                notificationEmail.IsEnabled           = false;
            }
            // The trace tab is taken out of the tab strip at construction, although its controls
            // are still configured and localized.
            selmerelTabStrip1.Items.Remove(tabStripPageTrace);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileType FileTypes { get; set; }

        /// <summary>
        /// Starts at -1 and becomes 1 when a job is assigned while the second tab is selected.
        /// </summary>
        private int _CurrentTabIndex = -1;

        ///<summary>
        /// Current Scheduled tasks
        ///</summary>
        [Browsable(false)]
        private List<ScheduledJobTransfer> _Items = new List<ScheduledJobTransfer>();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ScheduledJobTransfer> Items
        {
            get { return _Items; }
            // Assigning the list calls RefreshView, which makes the first job current, or null for
            // an empty list.
            private set
            {
                _Items = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Verifies each job in a fresh VerificationContext and returns true at the first job that
        /// yields any message; an empty list gives false.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                foreach (var item in Items)
                {
                    var context = new VerificationContext();
                    item.Verify(context);
                    if (context.Messages.Count > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Special property to indicate that we need to show  a job for real time mode only (i.e. Realtime dialog)
        /// It will hide controls used only for jobs and visa versa (i.e. Schedule Properties dialog)
        /// </summary>
        public bool IsRealTimeMode { get; set; }

        private ScheduledJobTransfer _CurrentTask;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScheduledJobTransfer CurrentTask
        {
            get { return _CurrentTask; }
            set
            {
                // The earlier flag is restored in finally rather than cleared, so a nested
                // assignment during another refresh leaves the outer one still flagged.
                var oldFlag = _Refreshing;
                try
                {
                    _Refreshing                   = true;
                    _CurrentTask                  = value;
                    // Dropping the cached document makes CurrentObject load the new job's file
                    // when RefreshParametersTab reads it.
                    _CurrentObject = null;
                    scheduleControlWithFilePath.IsRealTimeMode = IsRealTimeMode;
                    scheduleControlWithFilePath.ScheduleItem   = _CurrentTask;
                    if (value != null)
                    {
                        notificationEmail.NotificationEmail = _CurrentTask.NotificationEmail;
                        // The chained assignment enables both the email and the schedule controls.
                        notificationEmail.IsEnabled         = scheduleControlWithFilePath.IsEnabled = true;

                        fileTextBoxWithButtonControlTrace.FilePath = _CurrentTask.TraceFilePath;

                        AddAttachmentTokens();

                        textBoxPushdownHints.Text = _CurrentTask.JobOptions?.PushdownQueryHint;
                        checkboxEnableFlowOptimizations.IsEnabled = true;
                        // A job without JobOptions leaves the box unchecked, because null == true
                        // is false.
                        checkboxEnableFlowOptimizations.IsChecked = _CurrentTask.JobOptions?.UseDataflowOptimizations == true;
                    }
                    else
                    {
                        notificationEmail.NotificationEmail = null;
                        notificationEmail.IsEnabled         = false;
                        scheduleControlWithFilePath.IsEnabled  = false;
                        textBoxPushdownHints.Text              = string.Empty;
                        checkboxEnableFlowOptimizations.IsEnabled = false;
                    }

                    // Only records the index; the selected tab itself is not changed.
                    if (selmerelTabStrip1.SelectedIndex == 1)
                    {
                        _CurrentTabIndex    = 1;
                    }

                    // Runs for a null job too, where it just clears the parameters tab.
                    RefreshParametersTab();
                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError(ex);
                }
                finally
                {
                    _Refreshing = oldFlag;
                }

            }
        }

        public bool NotificationAndScheduleControlEnabled
        {
            get { return scheduleControlWithFilePath.IsEnabled && notificationEmail.IsEnabled; }
        }

        private FlowDocumentParameterInfo CurrentFlowDocumentParameterInfo { get; set; }

        private object _CurrentObject;
        /// <summary>
        /// Loaded on first access from the job's resolved UNC path and archive start item, then
        /// cached until _CurrentObject is reset; it needs a non-null CurrentTask, which
        /// RefreshParametersTab checks first.
        /// </summary>
        private object CurrentObject
        {
            get
            {
                if (_CurrentObject == null)
                {
                    _CurrentObject = DocumentLoader.LoadObject(CurrentTask.FilePathResolved.UncPath,
                                                               CurrentTask.ArchiveStartItem);
                }
                return _CurrentObject;
            }
        }

        private void TextBoxPushdownHints_TextChanged(object sender, EventArgs e)
        {
            if (CurrentTask?.JobOptions != null)
            {
                // Saves the trimmed text; for example "  HINT " is stored as "HINT", while the box
                // keeps what was typed.
                CurrentTask.JobOptions.PushdownQueryHint = textBoxPushdownHints.Text.Trim();
            }
        }

        private void CheckboxEnableFlowOptimizations_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing || CurrentTask?.JobOptions == null)
            {
                return;
            }

            // IsChecked is a nullable bool, so an indeterminate state is stored as false.
            CurrentTask.JobOptions.UseDataflowOptimizations = checkboxEnableFlowOptimizations.IsChecked == true;
        }

        private void RefreshView(bool selectDefault = true)
        {
            if (selectDefault)
            {
                // Only the default selection is handled; calling with selectDefault false changes
                // nothing.
                CurrentTask = _Items.Count == 0 ? null : _Items[0];
            }
        }

        /// <summary>
        /// Writes the parameter editor's values back into the job as XML; nothing happens without a
        /// current job or loaded parameter info.
        /// </summary>
        private void SaveParameters()
        {
            lock (this)
            {
                if (CurrentTask == null)
                {
                    return;
                }

                if (CurrentFlowDocumentParameterInfo == null)
                {
                    return;
                }

                CurrentTask.JobParametersXml = FlowDocumentParameterInfo.GetDocumentParameterXml(CurrentFlowDocumentParameterInfo);
            }
        }
        private void scheduleControlWithFilePath_ScheduledItemPathModified(object sender, EventArgs e)
        {
            try
            {
                _CurrentObject = null;
                // The stored parameter XML belongs to the old file, so it is dropped before the
                // tab reloads parameters from the new one; only SchedulerException is shown here,
                // and other exceptions reach the event's sender.
                CurrentTask.JobParametersXml = null;
                RefreshParametersTab();
                AddAttachmentTokens();
            }
            catch (SchedulerException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void RefreshParametersTab()
        {
            lock (this)
            {
                if (CurrentTask == null)
                {
                    HideParameters();
                    return;
                }

                // Only file jobs have a document to load, so other jobs get an empty tab.
                if (!CurrentTask.IsFile)
                {
                    HideParameters();
                    return;
                }
                try
                {
                    // FlowDocument is tested first, so a flow document that also supports database
                    // info replacement gets the parameter editor.
                    if (CurrentObject is FlowDocument)
                    {
                        // Subflows are expanded with the Loaded event, when applicable, before the
                        // parameter editor reads the document.
                        var expandDocumentWorker = new SubflowExpandDocumentProcessor();

                        if (expandDocumentWorker.IsApplicable(CurrentObject as FlowDocument))
                            expandDocumentWorker.Process(CurrentObject as FlowDocument,
                                                         DocumentEvents.Loaded);

                        ShowReplacementInfoEditor((FlowDocument)CurrentObject);
                    }
                    else if (CurrentObject is ISupportsReplaceDbInfo)
                    {
                        ShowDbConnectionEditor((ISupportsReplaceDbInfo)CurrentObject);
                    }
                    else
                    {
                        HideParameters();
                    }
                }
                catch (Exception ex)
                {
                    // A document that fails to load clears the Parameters tab and shows the error.
                    CurrentFlowDocumentParameterInfo = null;
                    HideParameters();
                    InfoBoxWPF.ShowError(ex);
                    return;
                }
            }
        }

        private void HideParameters()
        {
            tabStripPageDbConnections.Content = null;
        }

        /// <summary>
        /// Show a editor GUI for flow document constants
        /// </summary>
        /// <param name="flowDocument"></param>
        private void ShowReplacementInfoEditor(FlowDocument flowDocument)
        {
            // Parameters come from the job itself; a null result returns without changing the tab
            // content.
            CurrentFlowDocumentParameterInfo =
                CurrentTask.LoadJobParameters();

            if (CurrentFlowDocumentParameterInfo == null)
            {
                return;
            }

            tabStripPageDbConnections.Content = null;
            // The parameter info is refreshed against the loaded document before the editor binds
            // to it.
            CurrentFlowDocumentParameterInfo.RefreshFlowDocument(flowDocument);

            parameterInfoReplacementControl = new ParameterInfoReplacementControlWPF
                                              {
                                                  DocumentParameterInfo = CurrentFlowDocumentParameterInfo,
                                                  HeaderText = flowDocument is DataflowDocument
                                                                   ? "Dataflow Parameters"
                                                                   : "Workflow Parameters"
                                              };

            parameterInfoReplacementControl.ParametersChanged += parameterInfoReplacementControl_ParametersChanged;

            tabStripPageDbConnections.Content = parameterInfoReplacementControl;
        }

        private void parameterInfoReplacementControl_ParametersChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Show a Grid for a DB information in servers and databases folder
        /// </summary>
        /// <param name="obj"></param>
        private void ShowDbConnectionEditor(ISupportsReplaceDbInfo obj)
        {
            tabStripPageDbConnections.Content = null;
            // The job's connection maps are refreshed from the loaded object before a new editor
            // is created and given them.
            CurrentTask.DbInfoMaps.Refresh(obj);
            dbConnectionEditor = new DbConnectionMapsControlWithPopupEditWPF();
            tabStripPageDbConnections.Content = dbConnectionEditor;
            dbConnectionEditor.DbConnectionMaps = CurrentTask.DbInfoMaps;
        }

        /// <summary>
        /// With a current job, the email control gets the same four file tokens for every job; with
        /// none, it gets an empty list.
        /// </summary>
        private void AddAttachmentTokens()
        {
            if (CurrentTask == null)
            {
                notificationEmail.AddAttachmentTokens(new string[0]);
                return;
            }

            notificationEmail.AddAttachmentTokens(new[]
                                                  {
                                                      "Rejected Records File",
                                                      "Transfer Profile File",
                                                      "Transfer Source File",
                                                      "Transfer Destination File"
                                                  });
        }

        private void comboBoxTraceLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void fileTextBoxWithButtonControlTrace_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Skipped while refreshing, so loading a job's trace path into the box does not write
            // it back into the job.
            CurrentTask.TraceFilePath = fileTextBoxWithButtonControlTrace.FilePath;
        }


        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            tabStripPageScheduleDetail.Header     = Localizable.Controls.ScheduleFileControl_tabStripPageScheduleDetail_Text;
            tabStripPageDbConnections.Header       = Localizable.Controls.ScheduleFileControl_tabStripPageDbConnections_Text;
            tabStripPageNotificationEmail.Header  = Localizable.Controls.ScheduleFileControl_tabStripPageNotificationEmail_Text;
            tabStripPageTrace.Header              = Localizable.Controls.ScheduleFileControl_tabStripPageTrace_Text;

            fileTextBoxWithButtonControlTrace.Description       = Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_Description;
            fileTextBoxWithButtonControlTrace.DirectoryDefaultTag = Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_DirectoryDefaultTag;
            fileTextBoxWithButtonControlTrace.FilePathLabelText   = Localizable.Controls.ScheduleFileControl_fileTextBoxWithButtonControlTrace_FilePathLabelText;

            labelTraceLevel.Content                       = Localizable.Controls.ScheduleFileControl_labelTraceLevel_Text;

            tabStripPageJobRunOptions.Header              = Localizable.Controls.ScheduleFileControl_tabStripPageJobRunOptions_Text;
            labelPushdownHints.Content                    = Localizable.Controls.ScheduleJobRunOptions_labelPushdownHints_Text;
        }

        /// <summary>
        /// Called by the constructor before the design-mode check; the trace description, tag and
        /// label set here in plain text are also set from localized text in LocalizeStrings.
        /// </summary>
        public void SetControlProperties()
        {
            //set schedule control with file path property
            scheduleControlWithFilePath.AllowSkinning = true;
            scheduleControlWithFilePath.ApplyControlFormatting = false;
            scheduleControlWithFilePath.ClusterInfo = null;
            scheduleControlWithFilePath.IsRealTimeMode = false;

            //set fileTextBoxWithButtonControlTrace
            fileTextBoxWithButtonControlTrace.AllowFileEdit = true;
            fileTextBoxWithButtonControlTrace.AllowSkinning = true;
            fileTextBoxWithButtonControlTrace.ApplyControlFormatting = false;
            fileTextBoxWithButtonControlTrace.Description = "File Location for the Trace File ";
            fileTextBoxWithButtonControlTrace.FileContextProvider = null;
            fileTextBoxWithButtonControlTrace.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxWithButtonControlTrace.FileContext = null;
            fileTextBoxWithButtonControlTrace.FilePathLabelText = "Trace File Path:";
            fileTextBoxWithButtonControlTrace.FileTypes = new FileType[] { FileType.Undetermined };
            fileTextBoxWithButtonControlTrace.FileUsage = FileUsage.Read;
            fileTextBoxWithButtonControlTrace.IsDirectory = false;
            fileTextBoxWithButtonControlTrace.SuspendFocusBasedNotification = false;

            //set comboboxTraceLevel
            comboBoxTraceLevel.ItemsSource = new object[] { "None", "Job", "Action", "Detailed" };
            
            //notificationemailcontrol
            notificationEmail.AllowSkinning = true;
            notificationEmail.ApplyControlFormatting = false;
            // Starts with no email; the CurrentTask setter supplies the selected job's email.
            notificationEmail.NotificationEmail = null;
        }
    }
}
