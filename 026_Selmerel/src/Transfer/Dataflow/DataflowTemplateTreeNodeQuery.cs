/*
 * Describes the stateless TreeNodeQuery set transformation, labelled with the Flwor descriptor and
 * icon. It is edited through the layout editor first and the tree node query page second.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTreeNodeQuery : DataflowTemplateSetTransformation
	{
		public DataflowTemplateTreeNodeQuery()
		{
			Name = "TreeNodeQuery";
			Descriptor = Localizable.FlowTemplates.Flwor;
			Image = IconManager.GetImage("FLWOR");
			IsStateless = true;
		}

		public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageLayoutEditorWPF), typeof(WizardPageTreeNodeQueryWPF),
			];
		}
	}
}
