/*
 * Abstract base for single transformations: it sets the transformations category, the
 * SingleTransformation type and a default icon.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Dataflow
{
	abstract public class DataflowTemplateSingleTransformation : DataflowTemplateBase 
	{
        protected DataflowTemplateSingleTransformation()
		{
            Category = Localizable.TemplateCategories.Transformations;
			TemplateType = FlowActionTemplateType.SingleTransformation;
            Image = IconManager.GetImage("BatchNew16.Image");
		}

        public override Type[] GetEditorPages()
		{
            // Returns null, not an empty array as the resource and set-transformation bases do, so
            // a caller must handle null for any subclass that keeps this version.
            return null;
		}
	}
}
