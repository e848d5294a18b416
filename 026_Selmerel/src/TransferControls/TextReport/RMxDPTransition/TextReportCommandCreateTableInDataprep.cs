/*
 * Command that runs the layout viewer's automatic table creation. If that changed the report's
 * current layout, it then prepares the new layout for data preparation.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport.RMxDPTransition;

public class TextReportCommandCreateTableInDataprep : ReportMiningCommandBase
{
	public TextReportCommandCreateTableInDataprep() 
	{
		Descriptor = Localizable.Commands
		                        .TextReportCommandCreateTableForDataPreparation;

		ImageSource commandImage =
			IconManager.GetImage(Localizable.Images.CreateTableForDataPreparation);

		ImageSource toolbarImage = commandImage;

		ToolbarImage = commandImage;
		MenuImage    = toolbarImage;
	}

	protected override void Perform()
	{
		
		// The current layout's object path is captured as a string so the layouts before and after
		// RunAutoCreateTable can be compared by value.
		string GetLayoutPathAsString()
		{
			return ObjectPath.GetPathForObject(Report.ReportLayout,Report.CurrentLayout).ToString();
		}
		var reportViewer = UdLayoutViewer as ReportLayoutViewerWPF;
		
		var firstUpdate = GetLayoutPathAsString();
		
		reportViewer?.RunAutoCreateTable();
		
		var secondUpdate = GetLayoutPathAsString();
		
		if(firstUpdate == secondUpdate)return;//this appears redundant but causes side effects to call empty prepareLayout
			
		// This is reached only when the layout path changed. PrepareLayout receives the new
		// current layout, the viewer window's file path and a report-model-to-dataprep integrator.
		Report?.PrepareLayout(
			Report?.CurrentLayout, 
			reportViewer?.ReportWindow?.FilePath,
			new IntegratorReportModelToDataPrep());
		
	}
}
