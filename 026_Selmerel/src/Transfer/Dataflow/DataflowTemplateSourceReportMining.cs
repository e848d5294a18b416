/*
 * Describes the ReportMining source template, which has a single wizard page.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSourceReportMining : DataflowTemplateSource
	{
		public DataflowTemplateSourceReportMining()
		{
			Name = "ReportMining";
			Descriptor = Localizable.FlowTemplates.ReportMining;
            Image = IconManager.GetImage("ReportMiningDefinition16");
            // Adds an edit command for the report mining definition to the node's context
            // commands. AddRange appends to the list instead of replacing it.
            ContextCommandTypes.AddRange([new FlowCommandEditReportMiningDefinition()]);
        }

		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageReportMiningSourceWPF),
			];
		}
	}
}
