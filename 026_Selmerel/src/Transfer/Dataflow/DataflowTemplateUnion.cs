/*
 * Describes the stateless Union set transformation, which starts expanded. It is edited through
 * the layout editor followed by the union settings page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateUnion : DataflowTemplateSetTransformation
	{
		public DataflowTemplateUnion()
		{
			Name = "Union";
			Descriptor = Localizable.FlowTemplates.Union;
			Image = IconManager.GetImage("Union");
			IsDefaultExpanded = true;
			IsStateless = true;
		}

		public override Type[] GetEditorPages()
		{
			return
				[
					typeof(WizardPageLayoutEditorWPF), typeof(WizardPageUnionWPF)
				];
		}
	}
}
