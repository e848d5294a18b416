/*
 * Displays a dataflow job as a table of its actions beside an embedded trace control, in a grid
 * whose first column width is remembered. On load, the width stored under "TraceSplitterWidth" is
 * applied, or 550 when none is readable. From then on, each width change of the task grid saves
 * the first column's actual width back. Every refresh clears and rebuilds the rows from a
 * DataflowMonitoringInfo, turning each visible action into an ActionInfoViewModel of display
 * strings. Subscribing also passes the monitor to the trace control.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.ServerManager
{
    public partial class DataflowMonitoringGridControlWPF : FlowMonitoringGridControlWPF
    {
        public DataflowMonitoringGridControlWPF()
        {
            InitializeComponent();
            // The column width is restored and the size handler attached only once the control has
            // loaded.
            this.Loaded += DataflowMonitoringGridControl_Load;
        }

        private void DataflowMonitoringGridControl_Load(object sender, EventArgs e)
        {
            SetWidth();
            dataflowTaskGrid.SizeChanged += splitContainer_SplitterMoved;
        }
        private bool _ModifiedByRefresh;
        private const string TraceSplitterWidth = "TraceSplitterWidth";

        private void SetWidth()
        {
            _ModifiedByRefresh = true;

            string defaultWidth = DefaultManager.GetDefault(TraceSplitterWidth);

            // Falls back to 550 when no value is stored, when it does not parse, or when it parses
            // to NaN. For example, "420.5" gives a width of 420.5.
            if (!string.IsNullOrEmpty(defaultWidth) && double.TryParse(defaultWidth, out double width) &&
                !double.IsNaN(width))
            {
                DataflowMonitoringGridControl.ColumnDefinitions[0].Width = new GridLength(width);
            }
            else
            {
                DataflowMonitoringGridControl.ColumnDefinitions[0].Width = new GridLength(550);
            }

            _ModifiedByRefresh = false;
        }

        private void splitContainer_SplitterMoved(object sender, SizeChangedEventArgs e)
        {
            if (!e.WidthChanged)
            {
                return;
            }

            // The first column's actual width is saved as text and parsed back by SetWidth on the
            // next load.
            DefaultManager.SetDefault(TraceSplitterWidth, DataflowMonitoringGridControl.ColumnDefinitions[0].ActualWidth.ToString());
        }

        protected override void RefreshTaskGrid(JobMonitoringInfoBase flowInfo)
        {
            // Any other info type leaves the grid exactly as it was, because this check comes
            // before the rows are cleared.
            if (!(flowInfo is DataflowMonitoringInfo dataflowMonInfo))
            {
                return;
            }

            dataflowTaskGrid.Visibility = Visibility.Visible;
            ActionMonitoringInfoList actions = dataflowMonInfo.Actions;

            // Rows are cleared before the null check, so null Actions leaves an empty grid.
            dataflowTaskGrid.Items.Clear();

            if (actions == null)
            {
                return;
            }

            foreach (ActionMonitoringInfo action in actions)
            {
                if (action.IsHidden)
                {
                    continue;
                }

                var info = new ActionInfoViewModel();

                try
                {
                    TimeSpan taken = new TimeSpan(action.TimeTakenTicks);

                    info.TaskName = action.Name;
                    info.TimeTaken = taken.GetDisplayString();
                    info.InputCount = action.InputCount.ToString("#,0");
                    info.ProcessedCount = action.ProcessedCount.ToString("#,0");
                    info.ErrorCount = action.ErrorCount.ToString("#,0");
                    // The rate is the processed count divided by elapsed seconds, truncated to a
                    // whole number and made non-negative. For example, 12,000 processed in 4 s
                    // gives "3,000". Durations under 10 ms show "0" instead of a rate.
                    info.CountPerSecond = taken.TotalSeconds < .01 ? "0" : Math.Abs((long)(action.ProcessedCount / taken.TotalSeconds)).ToString("#,0");
                    // Zero initialisation ticks show a blank cell rather than a zero duration.
                    info.InitTime = action.InitalizeTimeTicks == 0 ? string.Empty : new TimeSpan(action.InitalizeTimeTicks).GetDisplayString();

                    dataflowTaskGrid.Items.Add(info);
                }
                catch (Exception)
                {
                    info.TaskName = action.Name;
                    info.TimeTaken = "E";
                    info.InputCount = "E";
                    info.ProcessedCount = "E";
                    info.ErrorCount = "E";
                    info.CountPerSecond = "E";
                    info.InitTime = "E";
                    dataflowTaskGrid.Items.Add(info);
                }
            }
        }

        protected override void Subscribe(TransferMonitor monitor)
        {
            base.Subscribe(monitor);
            // The embedded trace control receives the same monitor after the base subscription.
            flowTraceControl.Monitor = monitor;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            TaskName.Header = Localizable.Controls.DataflowMonitoringGridControl_TaskName_HeaderText;
            InputCount.Header = Localizable.Controls.DataflowMonitoringGridControl_InputCount_HeaderText;
            ProcessedCount.Header = Localizable.Controls.DataflowMonitoringGridControl_ProcessedCount_HeaderText;
            ErrorCount.Header = Localizable.Controls.DataflowMonitoringGridControl_ErrorCount_HeaderText;
            TimeTaken.Header = Localizable.Controls.DataflowMonitoringGridControl_TimeTaken_HeaderText;
            CountPerSecond.Header = Localizable.Controls.DataflowMonitoringGridControl_CountPerSecond_HeaderText;
            InitTime.Header = Localizable.Controls.DataflowMonitoringGridControl_InitTime_HeaderText;
        }
    }
    /// <summary>
    /// One grid row, in which every column is already formatted as a string for display.
    /// </summary>
    public class ActionInfoViewModel
    {
        public string TaskName { get; set; }
        public string InputCount { get; set; }
        public string ProcessedCount { get; set; }
        public string ErrorCount { get; set; }
        public string TimeTaken { get; set; }
        public string CountPerSecond { get; set; }
        public string InitTime { get; set; }

    }
}
