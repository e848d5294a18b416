/*
 * Wizard page for report model properties; it names ReportMiningSourceEditorWPF as its editor
 * control and leaves validation and navigation to WizardPageFlowBaseWPF.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Report Model Properties", Tooltip = "Report Model Properties")]
	public class WizardPageReportMiningSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(ReportMiningSourceEditorWPF);
	}
}
