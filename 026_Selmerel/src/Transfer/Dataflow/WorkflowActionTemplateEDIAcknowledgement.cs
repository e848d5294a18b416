/*
 * Describes the DfRunEdiAck map template with its descriptor and icon. Its editor has a single EDI
 * acknowledgement page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class WorkflowActionTemplateEDIAcknowledgement : DataflowTemplateMap
	{
		public WorkflowActionTemplateEDIAcknowledgement()
		{
			Name = "DfRunEdiAck";

			Descriptor = Localizable.FlowTemplates.DfRunEdiAck;
			Image = IconManager.GetImage("EdiAck16");

		}
        public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageEdiAckWPF)
			};
        }
    }
}
