/*
 * Switches a time-series diagnostics action from pre-estimation to post-estimation testing. The
 * entry is visible for any diagnostics action but offered only when its type is PreEstimation.
 * Perform changes the type through the document by action name.
 */
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandPostEstimationTest : FlowCommandBase
{
	public FlowCommandPostEstimationTest()
	{
		Descriptor = Localization.Localizable.Commands.FlowCommandPostEstimationTest;
	}
	
	public override bool PopupEnabled => SelectedAction?.ItemData is DataflowItemDataTimeSeriesDiagnostics
	{
		DiagnosticsType: DiagnosticsType.PreEstimation
	};

	public override bool Visible => SelectedAction?.ItemData is DataflowItemDataTimeSeriesDiagnostics;
	
	protected override void Perform()
	{
		if (Document is not DataflowDocument)
		{
			var dataflowDocument = new DataflowDocument();
			dataflowDocument.Actions.Add(SelectedAction);
		}

		// The type pattern also fails when nothing is selected, so no change is made then.
		if (SelectedAction?.ItemData is DataflowItemDataTimeSeriesDiagnostics)
		{
			var builder = SelectedAction;
			Document.ChangeTestDiagnosticType(builder.Name, DiagnosticsType.PostEstimation);
		}
	}
	
	/// <summary>
	/// Gets the docked DataVisualization window's inner control; the cast throws if that control is
	/// of another type.
	/// </summary>
	protected DataVisualizationControlWPF GetVisualizeControl()
    {
	    return (DataVisualizationControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataVisualization");
    }
}
