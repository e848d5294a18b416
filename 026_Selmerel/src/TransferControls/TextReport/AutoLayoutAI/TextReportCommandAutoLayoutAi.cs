/*
 * Command that asks the AI layout orchestrator to create report-model layouts from the open
 * report's sample file. It runs asynchronously. It is enabled only when a sample path is set and
 * the layout viewer's editor holds text. When run, it checks that a project is open and the file
 * exists, then hands that single path to AutoCreateReportModelOrchestrator.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI;

public class TextReportCommandAutoLayoutAi : ReportMiningCommandBase
{
	public TextReportCommandAutoLayoutAi()
	{
		Descriptor = Localizable.Commands.TextReportCreateAIRecommendLayout;

		ImageSource commandImage = IconManager.GetImage(Localizable.Images.SelmerelNorthStarCommandIcon);
		ImageSource toolbarImage = commandImage;

		MenuImage = commandImage;
		ToolbarImage = toolbarImage;

		IsAsync = true;
	}

	public override bool Enabled
	{
		get 
		{ 
			// Interpolation turns a null SampleFilePath into an empty string, so a missing path
			// disables the command instead of throwing.
			bool hasSampleFilePath = !string.IsNullOrWhiteSpace($"{Report.SampleFilePath}"); 

			return base.Enabled 
				&& hasSampleFilePath 
					&& (UdLayoutViewer as ReportLayoutViewerWPF)?.ReportViewer?.EditorHasText == true;

		}
	}

	protected override async Task PerformAsync()
	{
		if (!ProjectIsOpen) return;

		// A missing or unreachable sample file shows a validation message and stops before any
		// orchestrator is created.
		if (!FilePath.FileExists(Report.SampleFilePath.UncPath))
		{
			InfoBoxWPF.ShowValidation(Localizable.Messages.FileNotFoundOrUnavailable.Text);
			return;
		}

		var cancellationTokenSource = new CancellationTokenSource();
		string[] files = [Report.SampleFilePath.UncPath];
		// The options carry the token source, the one-element file array and the report. The two
		// boolean flags are interpreted by AutoCreateReportModelOptions.
		var orchestrator = new AutoCreateReportModelOrchestrator(
			new AutoCreateReportModelOptions(
				cancellationTokenSource,
				false,
				files,
				Report,
				true));
		
			await orchestrator.CreateReportModelLayouts();
	}
}
