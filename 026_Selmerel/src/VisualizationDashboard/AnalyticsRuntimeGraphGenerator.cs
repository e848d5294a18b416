/*
 * Runs graph generation for an analytics card on a background task, while a one-second WinForms
 * timer reports elapsed time through Progress. GenerateGraphTask makes a fresh cancellation
 * source, resets the shared iterator to the card's current graph, builds an invoker, pushes a
 * rendering placeholder through OnShowGraph and then pushes the invoker's HTML from a thread-pool
 * task. When that task ends, a continuation raises the final Progress only for the run that is
 * still current. Cancel cancels the token, flags the invoker to stop, raises a cancelled
 * completion and stops the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.QueryEditor;
using Selmerel.Visualization;
using Timer = System.Windows.Forms.Timer;

namespace Selmerel.VisualizationDashboard
{
    public class AnalyticsRuntimeGraphGenerator
    {
        public class AnalyticsRuntimeProgressEventArgs : EventArgs
        {
            public bool CancelRequested { get; init; }
            public string TotalTime { get; init; }
            public bool ProcessCompleted { get; init; }
        }

        private DateTime _startTime = DateTime.Now;
        /// <summary>
        /// Last formatted elapsed time; Cancel reports this value, so it can lag the true elapsed
        /// time by up to one tick.
        /// </summary>
        private string _totalTime = "00:00:00";
        private Timer _timer = new();

        private readonly GraphIterator _graphIterator;
        private readonly AnalyticsCard _analyticsCard;
        /// <summary>
        /// Replaced on every run; the continuation compares its captured source against this field
        /// to tell whether a newer run has started.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private AnalyticsRuntimeInvoker _graphInvoker;

        public AnalyticsRuntimeGraphGenerator(AnalyticsCard analyticsCard, GraphIterator graphIterator)
        {
            _analyticsCard = analyticsCard;
            _graphIterator = graphIterator;
        }

        public event EventHandler<string> OnShowGraph;
        public event EventHandler<AnalyticsRuntimeProgressEventArgs> Progress;

        public void GenerateGraphTask()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            GenerateGraph(_cancellationTokenSource);
        }

        private void GenerateGraph(CancellationTokenSource cancellationTokenSource)
        {
            // With no card details nothing starts: no timer, no events, and the iterator keeps its
            // previous contents.
            if (_analyticsCard.CardDetails == null)
            {
                return;
            }

            // Clears graphs and model infos and moves the index to the card's current graph, so
            // GetCurrentGraph returns empty until the list is filled again.
            _graphIterator.Reset(_analyticsCard.CardDetails.CurrentGraph);

            _graphInvoker = new AnalyticsRuntimeInvoker(_analyticsCard.CardDetails, _graphIterator, StatsPreviewType.Visualize);

            StartTimer();

            ShowGraph(PlotInvoker.ShowRendering());

            // A local copy lets the lambda keep this run's invoker even if a later run replaces
            // the field.
            var graphInvoker = _graphInvoker;
            // The token passed to Task.Run only stops a task that has not started; once GetHtml is
            // running, stopping relies on StopPreviewEngineRequest, which Cancel sets. Because the
            // continuation also takes the token, a cancelled run skips PostProcessing and Cancel
            // sends the completion report instead.
            Task.Run(() => ShowGraph(graphInvoker.GetHtml()),
                    cancellationTokenSource.Token)
                .ContinueWith(_ =>
                {
                    // A later run replaces the shared fields; only the current run reports.
                    if (cancellationTokenSource == _cancellationTokenSource)
                    {
                        PostProcessing();
                    }
                }, cancellationTokenSource.Token);

            _startTime = DateTime.Now;
        }

        /// <summary>
        /// A new timer is created per run; the earlier one is disposed here, which also stops it.
        /// </summary>
        private void StartTimer()
        {
            _timer.Dispose();
            _timer = new Timer()
            {
                Interval = 1000
            };

            _timer.Start();
            // Removing before adding keeps exactly one handler; on a freshly created timer the
            // removal does nothing.
            _timer.Tick -= TimerOnTick;
            _timer.Tick += TimerOnTick;
        }

        private void TimerOnTick(object sender, EventArgs e)
        {
            _totalTime = (DateTime.Now - _startTime).GetDisplayString();

            Progress?.Invoke(this, new AnalyticsRuntimeProgressEventArgs
            {
                CancelRequested = false,
                TotalTime = _totalTime,
                ProcessCompleted = false
            });
        }

        private void ShowGraph(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return;
            }

            OnShowGraph?.Invoke(this, html);
        }

        private void PostProcessing()
        {
            _totalTime = (DateTime.Now - _startTime).GetDisplayString();

            // With no source, which only happens before any run, the report says no cancel was
            // requested.
            var cancelRequested = _cancellationTokenSource?.IsCancellationRequested ?? false;

            Progress?.Invoke(this, new AnalyticsRuntimeProgressEventArgs
            {
                CancelRequested = cancelRequested,
                TotalTime = _totalTime,
                ProcessCompleted = true
            });

            _timer.Stop();
        }

        public void Cancel()
        {
            // Called before any run, this still raises a cancelled completion and stops the timer.
            _cancellationTokenSource?.Cancel();

            if (_graphInvoker != null)
            {
                _graphInvoker.StopPreviewEngineRequest = true;
            }

            Progress?.Invoke(this, new AnalyticsRuntimeProgressEventArgs
            {
                CancelRequested = true,
                TotalTime = _totalTime,
                ProcessCompleted = true
            });

            _timer.Stop();
        }
    }
}
