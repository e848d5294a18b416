/*
 * Status bar item wrapping a 0–100 ProgressBar that monitoring updates drive. Update marshals onto
 * the parent's dispatcher when called off the UI thread. UpdateProgressBar then shows percentage
 * progress or an indeterminate bar, or hides the bar once the job status reports it has run.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Selmerel.QueryEditor;

public class StatusBarProgressBar : StatusBarItem, IMonitorListener
{
    public StatusBarProgressBar()
    {
        InitializeComponent();
    }

    internal ProgressBar _progressBar { get; private set; }

    private void InitializeComponent()
    {
        _progressBar = new ProgressBar
        {
            Minimum = 0,
            Maximum = 100,
            Value = 0,
            IsEnabled = true,
            Visibility = Visibility.Collapsed
        };

        Content = _progressBar;
    }

    #region IMonitorListener

    public void Update(IJobMonitoringInfo info)
    {
        // With no parent or dispatcher the comparison is not false, so the update runs directly on
        // the calling thread.
        if (Parent?.Dispatcher?.CheckAccess() == false)
        {
            Parent?.Dispatcher?.Invoke(new UpdateDel(UpdateProgressBar), info);
        }
        else
        {
            UpdateProgressBar(info);
        }
    }

    private void UpdateProgressBar(IJobMonitoringInfo info)
    {
        if (IsCompleted(info))
        {
            SetProgressBarForCompleted();
            return;
        }

        _progressBar.IsEnabled = true;
        _progressBar.Visibility = Visibility.Visible;

        if (info.CanProvidePercentage)
        {
            _progressBar.IsIndeterminate = false;
            // The percentage is truncated to an int, so 42.9 shows as 42.
            _progressBar.Value = (int)info.PercentCompleted;
        }
        else
        {
            _progressBar.IsIndeterminate = true;
        }
    }

    #endregion IMonitorListener

    private bool IsCompleted(IJobMonitoringInfo info)
    {
        return info.Status.HasRun();
    }

    private delegate void UpdateDel(IJobMonitoringInfo info);

    #region Update logic for ProgressBar

    private void SetProgressBarForCompleted()
    {
        _progressBar.IsIndeterminate = false;
        // The value is set to 100 before the bar is disabled and collapsed.
        _progressBar.Value = 100;
        _progressBar.IsEnabled = false;
        _progressBar.Visibility = Visibility.Collapsed;
    }

    #endregion
}
