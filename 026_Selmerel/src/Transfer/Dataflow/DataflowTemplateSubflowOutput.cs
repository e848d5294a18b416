/*
 * Describes the output node of a subflow. It is built directly on DataflowTemplateBase rather than
 * a transformation base, carries the SubflowOutput template type and has a single layout editor
 * page as its whole editor.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSubflowOutput : DataflowTemplateBase
	{
		public DataflowTemplateSubflowOutput()
		{
			Category = Localizable.TemplateCategories.Subflow;
            Name = "SubflowOutput";
			Descriptor = Localizable.FlowTemplates.SubflowOutput;
			TemplateType = FlowActionTemplateType.SubflowOutput;
			Image = IconManager.GetImage("SubflowOutput");
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageLayoutEditorWPF),
			};
		}
	}
}
