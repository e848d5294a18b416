/*
 * Describes the Switch map template, which starts expanded. Its editor shows the layout first and
 * the switch settings second.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSwitchMap : DataflowTemplateMap
	{
		public DataflowTemplateSwitchMap()
		{
			Name = "Switch";
			Descriptor = Localizable.FlowTemplates.Switch;
			Image = IconManager.GetImage("Switch");
            IsDefaultExpanded = true;
            // Replaces the default collapsed node size with an ItemSize built from 25 and 140.
            NodeSizeInfo.DefaultCollapsedSize = new ItemSize(25, 140);
        }

        public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageLayoutEditorWPF), typeof(WizardPageSwitchWPF)
			};
		}
    }
}
