/*
 * Shared state for one automatic report-model run: the constructor fixes the files, token source
 * and open-report mode, and the wizard later fills Layout and UseCache. Report is replaced per
 * file when no report is open, and the orchestrator appends to Results, which is also handed to
 * the progress dialog.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class AutoCreateReportModelOptions
{
	public readonly string[] FilePaths;

	public List<AutoLayoutResult> Results { get; } = [];

	public CancellationTokenSource TokenSource { get; }

	public bool IsFolder { get; }

	public UdDocument Report { get; set; }

	public bool UseCache { get; set; }
	public BaseLayout Layout { get; set; }
	public bool IsReportOpen { get; }

	public AutoCreateReportModelOptions(CancellationTokenSource tokenSource, bool isFolder, string[] filePaths, UdDocument report = null, bool isReportOpen = false)
	{
		TokenSource = tokenSource;
		IsFolder = isFolder;
		FilePaths = filePaths;
		Report = report;
		IsReportOpen = isReportOpen;
	}
}
