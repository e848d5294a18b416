/*
 * Progress bar fed by job monitoring updates, which it moves to the UI thread. It shows a
 * percentage, an indeterminate bar, or, once the status has run, a full bar that is disabled and
 * collapsed.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager;

public class TransferProgressBar : ProgressBar, IMonitorListener
{
	private delegate void UpdateDel(IJobMonitoringInfo info);
	
	public void Update(IJobMonitoringInfo info)
	{
		// With no parent or no dispatcher the result is null rather than false, so the update runs
		// on the calling thread.
		if (Parent?.Dispatcher?.CheckAccess() is false)
		{
			Parent.Dispatcher.Invoke(new UpdateDel(UpdateProgressBar), info);
			return;
		}

		UpdateProgressBar(info);
	}

	private void UpdateProgressBar(IJobMonitoringInfo info) 
	{
		if (IsCompleted(info))
		{
			SetProgressBarForCompleted();
		}
		else if (info.CanProvidePercentage)
		{
			Minimum = 0;
			Maximum = 100;
			IsIndeterminate = false;
			Value = (int)info.PercentCompleted;
		}
		else
		{
			IsIndeterminate = true;
		}
	}
		
	private bool IsCompleted(IJobMonitoringInfo info)
	{
		return info.Status.HasRun();
	}

	private void SetProgressBarForCompleted()
	{
		IsIndeterminate = false;
		Value = 100;
		IsEnabled = false;
		Visibility = Visibility.Collapsed;
	}
}
