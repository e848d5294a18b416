/*
 * Describes the stateless TreeJoin set transformation. Its editor shows the layout editor first
 * and the tree join settings page second.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTreeJoin : DataflowTemplateSetTransformation
	{
		public DataflowTemplateTreeJoin()
		{
			Name = "TreeJoin";
			Descriptor = Localizable.FlowTemplates.TreeJoin;
			Image = IconManager.GetImage("TreeJoin");
			IsStateless = true;
		}

		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageLayoutEditorWPF), typeof(WizardPageTreeJoinWPF),
			];
		}
	}
}
