/*
 * Describes a stateless, single-tree template named ScopedTransformationPassthru. It never appears
 * in the toolbox and uses the missing-icon placeholder image. Its editor reuses the layout and
 * filter pages.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTreeNodeQueryPassthru : DataflowTemplateSetTransformation
	{
		public DataflowTemplateTreeNodeQueryPassthru()
		{
			Name = "ScopedTransformationPassthru";
            Descriptor = Localizable.FlowTemplates.ScopedTransformationPassthru;
			Image = IconManager.MissingIconImage;
            IsDoubleTree = false;
			IsStateless = true;
		}

        public override bool ShowInToolbox
        {
            get { return false; }
        }

        public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageLayoutEditorWPF), typeof(WizardPageFilterWPF)
			};
		}
	}
}
