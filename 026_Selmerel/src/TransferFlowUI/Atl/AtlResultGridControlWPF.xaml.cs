/*
 * Connects a TransferMonitor's command events and a dataflow preview engine to the inner results
 * control. Outside design mode, the constructor creates a monitor, whose init setter subscribes
 * the handlers, then builds the toolbar and starts a refresh timer. Monitor events raised off the
 * UI thread are re-dispatched to the Dispatcher before being forwarded to atlResultControl.
 * Callers set up a preview with SetDataflowAndRecordCountForPreview, then report it through
 * RaisePreviewStarted, RaisePreviewCompleted or RaiseErrorOnPreview. These raise the monitor's
 * events, so they come back into the same handlers. StopGridPreview records whether the cancel
 * error is shown on completion.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Threading;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using static Selmerel.TransferFlowUI.Atl.AtlResultsControlWPF;

namespace Selmerel.TransferFlowUI.Atl
{
    /// <summary>
    /// Interaction logic for AtlResultGridControlWPF.xaml
    /// </summary>
    public partial class AtlResultGridControlWPF
    {
        /// <summary>
        /// Set by StopGridPreview and passed to atlResultControl.CommandCompleted on every
        /// completion.
        /// </summary>
        private bool ShowPreviewCancelledByUserError;

        private readonly TransferMonitor _Controller;

        private DataflowPreviewEngine _PreviewEngine;

        /// <summary>
        /// Holds the last stop request so it can be copied onto the engine. RaiseErrorOnPreview
        /// clears it.
        /// </summary>
        private bool StopPreviewEngineRequest;

        private DataflowPreviewEngine PreviewEngine
        {
            get => _PreviewEngine;
            // Each new engine starts with StopRequested false, so a stop from an earlier preview
            // does not carry over. The value must be non-null because it is dereferenced here.
            set
            {
                _PreviewEngine = value;
                _PreviewEngine.StopRequested = false;
            }
        }

        public TransferMonitor Controller
        {
            get => _Controller;
            // A null value is ignored, leaving _Controller null and nothing subscribed. A non-null
            // value subscribes the handlers once, since init only runs during construction.
            private init
            {
                if (value is null)
                {
                    return;
                }

                _Controller = value;
                Subscribe();
            }
        }

        public void StopGridPreview(bool showError = false)
        {
            ShowPreviewCancelledByUserError = showError;
            StopPreviewEngineRequest = true;
            // With no engine yet, only the flag is kept. A later engine will not see it, because
            // the PreviewEngine setter resets StopRequested.
            if (PreviewEngine != null)
                PreviewEngine.StopRequested = StopPreviewEngineRequest;
        }

        /// <summary>
        /// Removes exactly the three handlers that Subscribe adds, so the monitor no longer calls
        /// into this control.
        /// </summary>
        internal void Unsubscribe()
        {
            if (Controller is null)
            {
                return;
            }

            Controller.CommandStarted -= CommandStarted;
            Controller.CommandCompleted -= CommandCompleted;
            Controller.CommandProcessing -= CommandUpdate;
        }

        private void Subscribe()
        {
            if (Controller is null)
            {
                return;
            }

            Controller.CommandStarted += CommandStarted;
            Controller.CommandCompleted += CommandCompleted;
            Controller.CommandProcessing += CommandUpdate;
        }

        private void BuildToolbar()
        {
            atlGridToolbar.BarManager = IdeManager.Instance.BarManager;
            var commandsToolbar = new AtlToolBar();
            commandsToolbar.BuildDocumentWindowToolbar(atlGridToolbar);
        }

        private DispatcherTimer _timer;

        /// <summary>
        /// this timer periodically refreshes the enabled state of the toolbar buttons.
        /// </summary>
        private void InitializeTimer()
        {
            // The timer runs while the control is loaded and stops when it is unloaded; the
            // interval is set after Start.
            _timer = new();
            _timer.Start();
            Loaded += (s, e) => _timer.Start();
            Unloaded += (s, e) => _timer.Stop();
            // Attaching the handler after Start is harmless because ticks are delivered through
            // this control's dispatcher. None can run before this code returns.
            _timer.Tick += Timer_Tick;
            _timer.Interval = TimeSpan.FromMilliseconds(100);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(atlGridToolbar.CommandLinks);
        }

        /// <summary>
        /// True once an engine has been configured, whether or not it has produced any rows.
        /// </summary>
        public bool DoesGridContainDataRecords()
        {
            return PreviewEngine != null;
        }

        private void CommandUpdate(object sender, CommandProcessingEventArgs e)
        {
            // Processing and completion use the blocking Invoke, so the raising thread waits until
            // the UI has handled them. The start events below use the non-blocking BeginInvoke.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => { CommandUpdate(sender, e); });
                return;
            }
            // With no controller, the start time falls back to DateTime.MinValue.
            atlResultControl.CommandUpdate(e.Count, Controller?.CommandStartTime ?? DateTime.MinValue);
        }
        
        public void BeforeCommandStart()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(() => { BeforeCommandStart(); });
                return;
            }
            atlResultControl.BeforeCommandStart();
        }

        private void CommandStarted(object sender, EventArgs args)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(() => { CommandStarted(sender, args); });
                return;
            }
            atlResultControl.CommandStarted();
        }

        private void CommandCompleted(object sender, CommandCompletionEventArgs args)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => { CommandCompleted(sender, args); });
                return;
            }
            try
            {
                // Exceptions from the results control are shown in a message box instead of
                // propagating back to the thread that raised the event.
                atlResultControl.CommandCompleted(args, ShowPreviewCancelledByUserError);
            }
            catch (Exception ex)
            {
                MessageBoxWPF.Show(ex.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void SetDataflowAndRecordCountForPreview(DataflowDocument testFlow, int recordCount)
        {
            // Each call replaces the previous engine. The action name is null when the flow has no
            // PreviewAction.
            PreviewEngine = new DataflowPreviewEngine(
                testFlow
                , testFlow.PreviewAction?.Name
                , DataPreviewType.MapValidation
                , false
                , recordCount);
        }

        public AObject GetPreviewData()
        {
            // Without a configured engine, an empty AObject is returned instead of null.
            return PreviewEngine?.GetViewData() ?? new AObject();
        }

        public void RaisePreviewStarted()
        {
            // Raising through the monitor reaches the subscribed CommandStarted handler, so
            // previews update the UI the same way monitored commands do. In design mode Controller
            // is null and nothing happens.
            Controller?.RaiseCommandStarted(null);
            Controller?.SetQueryRunning(true);
        }

        public void RaisePreviewCompleted(string text, int rowsAffected, ErrorInfo error = null, DataSet dataset = null)
        {
            Controller?.RaiseCommandCompleted(text, error, rowsAffected, dataset);
            Controller?.SetQueryRunning(false);            
        }

        public void RaiseErrorOnPreview(string text, int rowsAffected, Exception exception)
        {
            // Clears the pending stop. The failure is then reported as a completion whose error
            // carries the text as AdditionalData, with no dataset.
            StopPreviewEngineRequest = false;
            RaisePreviewCompleted(
                text,
                rowsAffected,
                new ErrorInfo(exception)
                {
                    AdditionalData = text
                });
        }

        public AtlResultGridControlWPF()
        {
            InitializeComponent();

            // In the designer the constructor returns before a monitor is created. Controller
            // stays null and every controller call in the class is skipped.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            Controller = new TransferMonitor();
            BuildToolbar();
            InitializeTimer();
        }

        public void PrintMessageOnMainGrid(string Message)
        {
            atlResultControl.PrintMessageOnMainGrid(Message);
        }
    }
}
