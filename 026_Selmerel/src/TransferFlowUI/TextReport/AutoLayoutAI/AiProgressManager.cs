/*
 * Drives a modal progress dialog for an AI layout run whose work happens on another thread.
 * Callers set the task index with SetProgressParameters, then send step messages that become a
 * percentage and are marshalled onto the dialog's UI thread. UpdateGrid refreshes the result grid
 * and its time estimate, and Cancel in the dialog cancels the token source passed to
 * ShowProgressWindow.
 */
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.DataTransfer.Unstructured_Data.AutoLayoutAI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class AiProgressManager
{
	protected readonly AiProgressWPF AiProgressGroupForm;
	private readonly ETACalculator _etaCalculator;
	protected string ProgressLoopInfo;
	protected int TaskNumber;
	protected int TotalTasks;
	protected readonly bool IsLoop;
	protected int TotalSteps;
	private CancellationTokenSource _tokenSource;

	public AiProgressManager(bool isLoop, List<AutoLayoutResult> results = null, bool isCalledFromViewer = true)
	{
		AiProgressGroupForm = new AiProgressWPF(results, CancelAction, isCalledFromViewer);
		IsLoop = isLoop;
		TotalSteps = 6;
		_etaCalculator = new ETACalculator(TimeSpan.FromMinutes(2));
	}

	public void SignalCompletion(bool isCancelled = false)
	{
		AiProgressGroupForm.TaskCompleted(isCancelled);
	}

	public void UpdateGrid()
	{
		// Passes the tasks not yet finished, counting the current one: for task 2 of 4, TaskNumber
		// is 1, so 3 is passed.
		AiProgressGroupForm.TimeRemaining = _etaCalculator.GetEstimateTimeLeft(TotalTasks - TaskNumber);
		AiProgressGroupForm.UpdateGrid();
	}

	public void SetProgressParameters(int taskNumber = 0, int totalTasks = 0)
	{
		// Stored zero-based so that CalculateProgress counts only the tasks finished before this
		// one; the defaults give -1 with TotalTasks 0, which selects the single-task formula.
		TaskNumber = taskNumber - 1;
		TotalTasks = totalTasks;
		ProgressLoopInfo = IsLoop ? string.Format(Selmerel.Localization.Localizable.Controls.TaskP0OfP1, taskNumber, totalTasks) : string.Empty;
	}

	public void ShowProgressWindow(CancellationTokenSource tokenSource)
	{
		// Assigned before the dialog opens because the cancel callback wired in the constructor
		// cancels this source.
		_tokenSource = tokenSource;
		AiProgressGroupForm.Overlay = new Window
		{
			BorderThickness = new Thickness(0.0),
			Background = new SolidColorBrush(Colors.Black)
			{
				Opacity = 0.3
			},
			Topmost = false,
			ShowInTaskbar = false,
			AllowsTransparency = true,
			Owner = System.Windows.Application.Current.MainWindow,
			WindowState = WindowState.Maximized,
			WindowStartupLocation = WindowStartupLocation.CenterOwner,
			WindowStyle = WindowStyle.None
		};
		AiProgressGroupForm.Overlay.Show();
		AiProgressGroupForm.Owner = AiProgressGroupForm.Overlay;
		AiProgressGroupForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
		// Blocks until the dialog closes while still pumping messages, so worker Dispatcher.Invoke
		// calls keep reaching it; the dimming overlay that owns it is closed afterwards.
		AiProgressGroupForm.ShowDialog();
		AiProgressGroupForm.Overlay.Close();
	}

	private void CancelAction()
	{
		_tokenSource.Cancel();
	}

	public void CloseProgressWindow()
	{
		AiProgressGroupForm.SetDone();
	}

	private void WriteOutput(string message, int percentage, string fileName)
	{
		// Off the UI thread, the call re-enters itself synchronously through the dispatcher; a
		// null form makes this test false and is caught by the null check below.
		if (!AiProgressGroupForm?.Dispatcher?.CheckAccess() ?? false)
		{
			AiProgressGroupForm.Dispatcher.Invoke(delegate
			{
				WriteOutput(message, percentage, fileName);
			});
			return;
		}
		else if (AiProgressGroupForm is null || AiProgressGroupForm.DialogResult == false)
		{
			return;
		}
		try
		{
			// Any exception from the dialog is discarded, so a progress update cannot stop the
			// caller's work.
			AiProgressGroupForm.SetLoadingText(message, percentage, fileName);
		}
		catch (Exception)
		{
		}
	}

	public void WriteMessage(string message, string fileName, int stepNo, params object[] args)
	{
		int percentage = CalculateProgress(stepNo);
		message = ((args.Length == 0) ? message : string.Format(message, args));
		message = string.Format("{0}" + message, ProgressLoopInfo);
		WriteOutput(message, percentage, fileName);
	}

	public void WriteMessage(string message, int stepNo, params object[] args)
	{
		int percentage = CalculateProgress(stepNo);
		message = ((args.Length == 0) ? message : string.Format(message, args));
		message = string.Format("{0}" + message, ProgressLoopInfo);
		WriteOutput(message, percentage, string.Empty);
	}

	protected int CalculateProgress(int stepNo)
	{
		if (TotalTasks == 0)
		{
			return (int)(stepNo / (float)TotalSteps * 100f);
		}
		// Overall percentage across all tasks at TotalSteps (6) steps each: step 3 of task 2 of 4
		// gives (3 + 6*1) / 24 * 100 = 37; with no tasks, step 3 gives 3 / 6 * 100 = 50.
		return (int)((stepNo + TotalSteps * TaskNumber) / (float)(TotalSteps * TotalTasks) * 100f);
	}
}
