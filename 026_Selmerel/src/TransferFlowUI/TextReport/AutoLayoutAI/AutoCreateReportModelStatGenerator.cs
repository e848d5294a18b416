/*
 * Tallies successful and erroneous report models as the orchestrator passes in each file's
 * response. On request it shows a localized summary with both counts and the orchestrator's
 * report-model and erroneous-model folders.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class AutoCreateReportModelStatGenerator
{
	private readonly AutoCreateReportModelOrchestrator _autoCreateReportModelOrchestrator;

	private int _successful;
	private int _erroneous;

	public AutoCreateReportModelStatGenerator(AutoCreateReportModelOrchestrator autoCreateReportModelOrchestrator)
	{
		_autoCreateReportModelOrchestrator = autoCreateReportModelOrchestrator;
	}
	public void ProcessReportModelState(ReportModelCreationResponse modelResponse)
	{
		switch (modelResponse)
		{
			case ReportModelCreationResponse.Success:
				_successful++;
				break;
			case ReportModelCreationResponse.Erroneous:
				_erroneous++;
				break;
			case ReportModelCreationResponse.Failed:
				break;
			default:
				// Any other response, such as Running or Cancelled, throws; in the orchestrator
				// loop that marks the file Failed.
				throw new ArgumentOutOfRangeException();
		}
	}

	public void ShowStats()
	{
		// The summary is shown only when at least two models were counted.
		if (_successful + _erroneous > 1)
		{
			InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.AiPoweredReportModelsCreationStatMessage.Text, _successful, _erroneous, _autoCreateReportModelOrchestrator.DirectoryManager.ReportModelsDirectory,
				_autoCreateReportModelOrchestrator.DirectoryManager.ErroneousModelsDirectory));
		}
	}
}
