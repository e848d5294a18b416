/*
 * Counterpart of the post-estimation command. It is offered only when a diagnostics action is set
 * to PostEstimation, and Perform sets it to PreEstimation through the document by action name. The
 * entry stays visible for every time-series diagnostics action.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

public class FlowCommandPreEstimationTest : FlowCommandBase
{
	public FlowCommandPreEstimationTest()
	{
		Descriptor = Localization.Localizable.Commands.FlowCommandPreEstimationTest;
	}

	public override bool PopupEnabled => SelectedAction?.ItemData is DataflowItemDataTimeSeriesDiagnostics
	{
		DiagnosticsType: DiagnosticsType.PostEstimation
	};

	public override bool Visible => SelectedAction?.ItemData is DataflowItemDataTimeSeriesDiagnostics;

	protected override void Perform()
	{
		if (Document is not DataflowDocument)
		{
			var dataflowDocument = new DataflowDocument();
			dataflowDocument.Actions.Add(SelectedAction);
		}

		if (SelectedAction?.ItemData is DataflowItemDataTimeSeriesDiagnostics)
		{
			var builder = SelectedAction;
			Document.ChangeTestDiagnosticType(builder.Name, DiagnosticsType.PreEstimation);
		}
	}
}
