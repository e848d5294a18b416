/*
 * Runs automatic report-model creation for each selected file. The wizard fills the options, then
 * a worker task loops over the files while the UI thread waits in the modal progress dialog, and
 * each file's outcome goes into the shared Results list that the dialog displays. The classifier,
 * stat generator and report-model creator are given this orchestrator, through which its options
 * and managers are reachable, so DirectoryManager must exist before the loop starts.
 */
using System.Diagnostics;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class AutoCreateReportModelOrchestrator
{
	private readonly AutoCreateReportModelWizardController _wizardController;
	private readonly ReportModelClassifier _reportModelClassifier;
	private readonly AutoCreateReportModelStatGenerator _statGenerator;

	private int _currentTaskNumber;
	private int _totalTasks;

	public AutoCreateReportModelOrchestrator(AutoCreateReportModelOptions autoCreateOptions)
	{
		Options = autoCreateOptions;
		ProgressManager = new AiProgressManager(autoCreateOptions.IsFolder, Options.Results, isCalledFromViewer: autoCreateOptions.IsReportOpen);
		_wizardController = new AutoCreateReportModelWizardController(autoCreateOptions);
		_reportModelClassifier = new ReportModelClassifier(this);
		_statGenerator = new AutoCreateReportModelStatGenerator(this);
	}

	public static void CleanJsonCache()
	{
		AutoLayoutDirectoryManager.CleanJsonCache();
	}

	public AutoLayoutDirectoryManager DirectoryManager { get; set; }
	public AiProgressManager ProgressManager { get; }
	public AutoCreateReportModelOptions Options { get; }

	public async Task CreateReportModelLayouts()
	{
		// Stops when the wizard is not confirmed or left no layout; nothing is created in that
		// case.
		if (_wizardController.ShowWizardAndSaveResults() is not true || Options.Layout is null) return;

		// Folders for saved models are made only when no report is open, since open-report runs
		// return before the save step.
		DirectoryManager = new AutoLayoutDirectoryManager(generateDirectories: !Options.IsReportOpen);
		// The loop runs on the thread pool because ShowProgressWindow below blocks this thread in
		// a modal dialog until it closes.
		var copilotTask = Task.Run(AutoCreateReportModels, Options.TokenSource.Token);

		ProgressManager.ShowProgressWindow(Options.TokenSource);

		await copilotTask;
	}

	private async Task AutoCreateReportModels()
	{
		try
		{
			await LoopFilesAndGenerateReportModels();
		}
		catch (OperationCanceledException)
		{
			// Ignore but don't log. This is the only reliable way of handling Async Cancellations.
		}
		finally
		{
			// With a report open, the dialog is also marked done here, whether the loop ended
			// normally, was cancelled or threw.
			if (Options.IsReportOpen) ProgressManager.CloseProgressWindow();
		}
	}

	private async Task LoopFilesAndGenerateReportModels()
	{
		_currentTaskNumber = 1;
		_totalTasks = Options.FilePaths.Length;

		foreach (var reportSourcePath in Options.FilePaths)
		{
			var result = new AutoLayoutResult { FilePath = FilePath.GetFileName(reportSourcePath), Result = ReportModelCreationResponse.Running };
			var sw = new Stopwatch();
			sw.Start();

			try
			{
				// The post-increment makes the first file task 1 of N.
				ProgressManager.SetProgressParameters(_currentTaskNumber++, _totalTasks);
				// Added as Running before generation so that the grid shows the file while it is
				// processed.
				Options.Results.Add(result);
				ProgressManager.UpdateGrid();
				var modelResponse = await GenerateLayoutForReportModel(reportSourcePath);
				if (Options.TokenSource.IsCancellationRequested)
				{
					result.Result = ReportModelCreationResponse.Cancelled;
					ProgressManager.UpdateGrid();
					// Breaking still runs the finally block, which records the time and refreshes
					// the grid.
					break;
				}
				result.Result = modelResponse;
				_statGenerator.ProcessReportModelState(modelResponse);
			}
			catch (OperationCanceledException)
			{
				// Unlike the check above, this does not leave the loop, so the next file is still
				// attempted.
				result.Result = ReportModelCreationResponse.Cancelled;
			}
			catch (Exception ex)
			{
				// Also reached when the stat generator rejects an unexpected response, which marks
				// the file Failed.
				result.Exception = ex;
				result.Result = ReportModelCreationResponse.Failed;
			}
			finally
			{
				sw.Stop();
				result.TimeTaken = sw.Elapsed;
				if (Options.IsReportOpen && result.Exception != null)
				{
					InfoBoxWPF.ShowError(result.Exception);
				}

				ProgressManager.UpdateGrid();
			}
		}

		if (!Options.TokenSource.IsCancellationRequested)
		{
			ProgressManager.SignalCompletion();
			return;
		}

		var isCancelled = false;
		foreach (var reportSourcePath in Options.FilePaths)
		{
			// Files never reached get a Cancelled entry. Matching is by file name, so a path whose
			// name is already listed is skipped, and isCancelled becomes true only if an entry was
			// added.
			if (Options.Results.All(item => item.FilePath != FilePath.GetFileName(reportSourcePath)))
			{
				var cancelResult = new AutoLayoutResult { FilePath = FilePath.GetFileName(reportSourcePath), Result = ReportModelCreationResponse.Cancelled };
				Options.Results.Add(cancelResult);
				isCancelled = true;
			}
		}

		ProgressManager.UpdateGrid();
		ProgressManager.SignalCompletion(isCancelled);
	}

	private async Task<ReportModelCreationResponse> GenerateLayoutForReportModel(string reportSourcePath)
	{
		var reportModelPath = string.Empty;
		if (!Options.IsReportOpen)
		{
			reportModelPath = GetReportModelPath(reportSourcePath);
			// A fresh document is made for each file and stored in the shared options, where the
			// creator can reach it through this orchestrator.
			Options.Report = CreateReportModel(reportSourcePath, reportModelPath);
		}

		var modelCreationResponse = await CreateCreateInstance().Create();
		// Open-report runs, cancellations and non-success responses skip saving; otherwise the
		// classifier's response is returned instead.
		if (Options.IsReportOpen || Options.TokenSource.IsCancellationRequested || modelCreationResponse != ReportModelCreationResponse.Success) return modelCreationResponse;

		return _reportModelClassifier.SaveReportModelToFolder(reportModelPath);
	}

	private string GetReportModelPath(string reportSourcePath)
	{
		var reportModelName = FilePath.GetFileName(reportSourcePath);
		// Example: a source named a.txt becomes a.rmd inside ReportModelsDirectory.
		return Path.ChangeExtension(FilePath.Combine(DirectoryManager.ReportModelsDirectory, reportModelName), ".rmd");
	}

	private ReportModelCreator CreateCreateInstance()
	{
		return new ReportModelCreator(this);
	}

	private UdDocument CreateReportModel(string reportSourcePath, string reportModelPath)
	{
		return new UdDocument { SampleFilePath = { UncPath = reportSourcePath }, Name = reportModelPath };
	}
}
