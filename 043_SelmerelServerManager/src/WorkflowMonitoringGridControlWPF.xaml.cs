/*
 * Workflow view that lists a job's started tasks in a grid and turns clicks on the subprocess
 * column into a SubProcessLinkClicked event. RefreshTaskGrid rebuilds the rows from scratch on
 * every call, mapping each task to a FlowInfoViewModel of display strings. The row's SubProcess
 * value links the two paths. It is 0 for tasks without a positive id, and the click handler raises
 * the event only for a nonzero value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public partial class WorkflowMonitoringGridControlWPF : FlowMonitoringGridControlWPF
    {
        public WorkflowMonitoringGridControlWPF()
        {
            InitializeComponent();                    
        }
        
        public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

        void workflowTaskGrid_CellContentClick(object sender, MouseButtonEventArgs e)
        {
            var cell = sender as DataGridCell;
            if (cell == null)
            {
                return;
            }
            
            // Clicks in any other column are ignored; only the SubProcess column acts as a link.
            if (cell.Column != SubProcess)
            {
                return;
            }

            var infoViewModel = cell.DataContext as FlowInfoViewModel;
            // 0 marks a task without a subprocess, so a click on such a row raises nothing.
            if (infoViewModel.SubProcess == 0)
            {
                return;
            }
            
            OnSubProcessLinkClicked(new MonitorEventArgs(infoViewModel.SubProcess));
        }
        
        protected virtual void OnSubProcessLinkClicked(MonitorEventArgs e)
        {
            SubProcessLinkClicked?.Invoke(this, e);
        }

        protected override void RefreshTaskGrid(JobMonitoringInfoBase flowInfo)
        {
            // Rows are cleared first, so each call shows only the tasks of the info passed in.
            // With no started-task list, the grid is left visible and empty.
            workflowTaskGrid.Items.Clear();

            workflowTaskGrid.Visibility = Visibility.Visible;

            if (flowInfo.TasksStarted == null)
            {
                return;
            }

            foreach (var info in flowInfo.TasksStarted)
            {
                // Null entries in the task list are skipped rather than shown as blank rows.
                if (info == null)
                {
                    continue;
                }

                // An unset start time (DateTime.MinValue) shows as empty text, and other times are
                // shown in local time. Missing progress or error info gives null cells. A task
                // with Id 42 gets SubProcess 42, while Id 0 or -1 gives 0 and no link.
                var viewModel = new FlowInfoViewModel()
                {
                    TaskName = info.Name,
                    Started = info.StartTime != DateTime.MinValue ? info.StartTime.ToLocalTime().ToString() : string.Empty,
                    Progress = info.NormalProgress?.ToString(),
                    ErrorProgress = info.ErrorProgress?.ToString(),
                    Status = EnumProcessor.GetDescription(typeof(JobStatus), info.Status),
                    ErrorInfo = info.ErrorInfo?.Message,
                    SubProcess = info.Id > 0 ? info.Id : 0,
                };
                workflowTaskGrid.Items.Add(viewModel);
            }
        }

        protected override void LocalizeStrings()
        {
            // The base call runs first; the column headers are then set from the localized control
            // strings.
            base.LocalizeStrings();
            TaskName.Header = Localizable.Controls.WorkflowMonitoringGridControl_TaskName_HeaderText;
            Status.Header = Localizable.Controls.WorkflowMonitoringGridControl_Status_HeaderText;
            Started.Header = Localizable.Controls.WorkflowMonitoringGridControl_Started_HeaderText;
            Progress.Header = Localizable.Controls.WorkflowMonitoringGridControl_Progress_HeaderText;
            ErrorProgress.Header = Localizable.Controls.WorkflowMonitoringGridControl_ErrorProgress_HeaderText;
            PercentComplete.Header = Localizable.Controls.WorkflowMonitoringGridControl_PercentComplete_HeaderText;
            ErrorInfo.Header = Localizable.Controls.WorkflowMonitoringGridControl_ErrorInfo_HeaderText;
            SubProcess.Header = Localizable.Controls.WorkflowMonitoringGridControl_SubProcess_HeaderText;
        }
    }

    /// <summary>
    /// One grid row: display strings for the columns plus the numeric subprocess id that the click
    /// handler reads.
    /// </summary>
    public class FlowInfoViewModel
    {
        public string TaskName { get; set; }
        public string Started { get; set; }
        public string Progress { get; set; }
        public string ErrorProgress { get; set; }
        public string Status { get; set; }
        public string ErrorInfo { get; set; }
        public long SubProcess { get; set; }
    }
