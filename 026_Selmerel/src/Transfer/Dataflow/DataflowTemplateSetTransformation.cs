/*
 * Abstract base for set transformations: it files them under transformations, expands them by
 * default, sets the SetTransformation type and a default icon, and offers no editor pages unless
 * overridden.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Dataflow
{
	abstract public class DataflowTemplateSetTransformation : DataflowTemplateWithMeta 
	{
	    protected DataflowTemplateSetTransformation()
        {
            Category = Localizable.TemplateCategories.Transformations;
			IsDefaultExpanded = true;
			TemplateType = FlowActionTemplateType.SetTransformation;
            Image = IconManager.GetImage("BatchNew16.Image");
		}

        public override Type[] GetEditorPages()
		{
            // An empty array rather than null, matching the resource base and unlike the
            // single-transformation base.
            return Array.Empty<Type>();
		}
	}
}
