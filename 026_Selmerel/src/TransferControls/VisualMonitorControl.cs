/*
 * Shows a transfer job as a diagram with a status label and updates its nodes from monitoring
 * info. Setting Monitor subscribes to its update event and starts the timer. Each tick loads the
 * diagram document for ProcessId if none is loaded. Once the monitor reports the transfer stopped,
 * the control fetches one last page, refreshes the view and stops the timer. Both event updates
 * and that final fetch go through RefreshView, which moves the work onto the UI thread. Updates
 * are skipped while a document is loading or absent.
 */
namespace Selmerel.TransferControls
{
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Windows.Forms;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.ServerManager;
    using Selmerel.Transfer;
    using Selmerel.WindowsControls;
    using Northwoods.Go;

    public partial class VisualMonitorControl : BaseUserControl, ICleanable, IJobMonitoringControlView
    {
        /// <summary>
        /// Update events that arrive less than this many seconds after LastUpdate are dropped.
        /// </summary>
        private const int MinimumSecondsInterval = 3;

        private bool   _Initializing;
        private readonly object _Locker = new object();
        /// <summary>
        /// Starts at -1, which SetInitialDocument treats as unset, so no document loads until a
        /// non-negative id is assigned.
        /// </summary>
        private long             procId = -1;
        private TransferMonitor _Monitor;
        protected DiagramViewVisualMonitor diagramView;
        private readonly DateTime LastUpdate = DateTime.MinValue;

        public VisualMonitorControl()
        {
            InitializeComponent();

            // Runs a virtual call from the constructor; the base version throws, so only a
            // subclass that overrides it can be built.
            diagramView      = CreateMonitoringDiagram();
            diagramView.Dock = DockStyle.Fill;

            Controls.Add(diagramView);

            // The tick handler, not the update event, is what loads the document and notices that
            // the transfer has ended.
            Timer.Tick += Timer_Tick;
        }

        public long ProcessId
        {
            set => procId = value;
            get => procId;
        }

        protected bool IsDocumentLoaded => diagramView.FlowDocument != null;

        /// <summary>
        /// While this is true, ticks, update events and diagram refreshes all return early.
        /// </summary>
        protected bool Initializing
        {
            get
            {
                lock (_Locker)
                {
                    return _Initializing;
                }
            }
        }

        #region ICleanable Members

        public void Clean()
        {
            diagramView.Clean();
        }

        #endregion

        #region ITransferMonitorControlView Members

        [System.ComponentModel.Browsable(false)]
        public TransferMonitor Monitor
        {
            set
            {
                // Each non-null assignment adds another handler, so setting the same monitor twice
                // makes each event call TransferMonitoringUpdate twice. Assigning null neither
                // unsubscribes nor stops the timer.
                _Monitor = value;
                if (value != null)
                {
                    Subscribe(value);
                    Timer.Start();
                }
            }
            get => _Monitor;
        }

        public System.Windows.Media.ImageSource Image => IconManager.GetImage(Localization.Localizable.Images.Diagram16);

        public string Description => "diagram";

        public void RefreshStatus()
        {
        }

        #endregion

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (Initializing) return;

            // A failed or skipped load, such as a null docInfo or an unset ProcessId, leaves the
            // document empty, so the next tick tries again.
            if (!IsDocumentLoaded)
                SetInitialDocument(Monitor);

            CheckIfServerIsRunning();
        }

        private void CheckIfServerIsRunning()
        {
            if (Monitor == null) return;

            // Perform a final update to ensure we have latest information
            // before we stop the timer. Otherwise we will miss the final update
            if (!Monitor.IsTransferRunning)
            {
                PerformFinalUpdate();
            }
        }

        private void PerformFinalUpdate()
        {
            // The info is fetched by ProcessId, so it must match the id the document was loaded
            // for.
            var monitoringInfo = Monitor.GetMonitoringInfoNextPage(ProcessId, false);

            RefreshView(monitoringInfo);

            // After this the control gets no more ticks, and only monitor events can refresh it.
            Timer.Stop();
        }

        protected virtual DiagramViewVisualMonitor CreateMonitoringDiagram()
        {
            throw new NotSupportedException();
        }

        #region Communication With TransferMonitorForm

        internal void Subscribe(TransferMonitor transferMonitor)
        {
            transferMonitor.TransferMonitoringUpdate += TransferMonitoringUpdate;
        }

        private void TransferMonitoringUpdate(object sender, TransferMonitorEventArgs args)
        {
            // Events that arrive before the first tick has loaded a document are lost rather than
            // queued.
            if (Initializing || !IsDocumentLoaded) return;

            // Block update for MinimumSecondsInterval
            var interval = DateTime.Now - LastUpdate;
            if (interval.TotalSeconds < MinimumSecondsInterval) return;

            if (args.MonitoringInfo != null)
                RefreshView(args.MonitoringInfo);
        }

        #endregion

        #region RefreshView

        private void RefreshView(IJobMonitoringInfo info)
        {
            // Update events may come from another thread. Invoke blocks until the UI thread has
            // run PerformRefreshView.
            if (InvokeRequired)
            {
                Invoke(new MonitoringDelegate(PerformRefreshView), info);
                return;
            }

            PerformRefreshView(info);
        }

        private void SetInitialDocument(TransferMonitor monitor)
        {
            if (Initializing) return;

            try
            {
                if (ProcessId < 0)
                    return;

                // Set before the server call so that ticks and events arriving during the load see
                // Initializing and back off.
                _Initializing = true;

                var docInfo = monitor.Server.GetJobMonitoringVisualInfo(ProcessId);
                if (docInfo == null) return;

                diagramView.FlowDocument = VisualMonitorHelper.CreateDocument(docInfo);
            }
            finally
            {
                // The finally block clears the flag on every exit path, including the early
                // returns and exceptions from the server.
                _Initializing = false;
            }
        }

        private delegate void MonitoringDelegate(IJobMonitoringInfo info);

        private delegate void SetTextValueDelegate(string value);

        private void PerformRefreshView(IJobMonitoringInfo info)
        {
            RefreshDiagram(info);

            // The label is updated even when RefreshDiagram returned early because no document was
            // loaded.
            labelStatus.Text = string.Format(Localizable.Strings.ProcessIsP0, info.Status);
        }
        
        private void RefreshDiagram(IJobMonitoringInfo monitoringInfo)
        {
            if (Initializing || !IsDocumentLoaded) return;

            // Anything that is not a JobMonitoringInfo is passed on as dataflow info.
            if (monitoringInfo is JobMonitoringInfo workflowInfo)
            {
                RefreshWorkflowDiagram(workflowInfo);

                return;
            }

            // RefreshDataflowDiagram casts to DataflowMonitoringInfo, so info of any other type
            // throws InvalidCastException there.
            RefreshDataflowDiagram(monitoringInfo);
        }

        private void RefreshWorkflowDiagram(JobMonitoringInfo workflowInfo)
        {
            foreach (var monitoringInfo in workflowInfo.TasksStarted)
            {
                diagramView.UpdateNode(monitoringInfo);
            }
        }

        private IJobMonitoringInfo GetMonitoringInfo(StringCollection unknownItemsQuery)
        {
            // A null query gives null, and an empty one gives info with no started tasks.
            if (unknownItemsQuery == null) return null;

            var updatedInfo = new JobMonitoringInfo();

            foreach (string name in unknownItemsQuery)
            {
                // Every listed name is marked Running, whatever its real state is.
                var info = new TaskMonitoringInfo
                               {
                                   Name   = name
                                   ,Status = JobStatus.Running
                               };
                updatedInfo.TasksStarted.Add(info);
            }

            return updatedInfo;
        }

        private bool DoesListContainAction(TaskMonitoringInfoList updatedList, string actionName)
        {
            // Matches names exactly, so case must agree.
            return updatedList.Find(info => info.Name == actionName) != null;
        }

        private bool IsTaskComplete(TaskMonitoringInfo currentMonitoringInfo)
        {
            return currentMonitoringInfo.Status.HasRun();
        }

        private void RefreshDataflowDiagram(IJobMonitoringInfo dataFlowInfo)
        {
            // Task nodes are updated first, then action nodes, both through the same UpdateNode
            // call.
            foreach (var monitoringInfo in ((DataflowMonitoringInfo)dataFlowInfo).TasksStarted)
            {
                diagramView.UpdateNode(monitoringInfo);
            }

            foreach (var monitoringInfo in ((DataflowMonitoringInfo)dataFlowInfo).Actions)
            {
                diagramView.UpdateNode(monitoringInfo);
            }
        }

        #endregion

        #region Handling Timer (for testing)

        private void CleanTimer()
        {
            Timer.Stop();
        }

        #endregion

        #region ShowingActionLevelDetails
        public bool ShowingActionLevelDetails()
        {
            return false;
        }

        #endregion
    }
}
