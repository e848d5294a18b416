/*
 * Serves as the base for visualization templates. It fixes the Visualization category and template
 * type, makes nodes start expanded, supplies a default icon, hides the toolbox entry and returns
 * no editor pages. Subclasses override whatever they need.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowTemplateVisualization : DataflowTemplateSetTransformation
    {
        protected DataflowTemplateVisualization()
        {
            Category = Localizable.TemplateCategories.Visualization;
            IsDefaultExpanded = true;
            TemplateType = FlowActionTemplateType.Visualization;
            Image = IconManager.GetImage("BatchNew16.Image");
        }

        public override bool ShowInToolbox => false;

        public override Type[] GetEditorPages()
        {
            return [];
        }
	}
}
