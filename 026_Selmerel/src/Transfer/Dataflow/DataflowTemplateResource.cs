/*
 * Abstract base for resource templates: it sets the resources category, the Resource type and a
 * default icon, and offers no editor pages unless a subclass overrides that.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Dataflow
{
	abstract public class DataflowTemplateResource : DataflowTemplateBase 
	{
	    protected DataflowTemplateResource()
	    {
	        Category = Localizable.TemplateCategories.Resources;
	        TemplateType = FlowActionTemplateType.Resource;
            Image = IconManager.GetImage("BatchNew16.Image");
		}

        public override System.Type[] GetEditorPages()
		{
            // An empty array, not null, so a caller can iterate the result of any subclass that
            // keeps this version.
            return Array.Empty<Type>();
		}
	}
}
