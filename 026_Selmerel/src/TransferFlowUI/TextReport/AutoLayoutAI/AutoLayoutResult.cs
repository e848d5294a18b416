/*
 * Per-file record of a run: source name, outcome, any exception and elapsed time.
 */
namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class AutoLayoutResult
{
	public string FilePath { get; set; }
	public Exception Exception { get; set; }
	public ReportModelCreationResponse Result { get; set; }
	public TimeSpan TimeTaken { get; set; }
}
