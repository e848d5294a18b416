/*
 * Declares the web service transformation template in the Services category. It is stateless and
 * not expanded by default, and instead of wizard pages it returns two editor controls, one for web
 * services and one for SOAP services.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateWebserviceTransformation : DataflowTemplateSetTransformation
	{
		public DataflowTemplateWebserviceTransformation()
		{
			Category = Localizable.TemplateCategories.Services;
			Name = "WebServiceTransformation";
			Descriptor = Localizable.FlowTemplates.WebServiceTransformation;
			Image = IconManager.GetImage("RestClient");
			IsDefaultExpanded = false;
			IsStateless = true;
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
				   {
					   typeof(WebServerviceTransformEditorControl),
					   typeof(SoapServerviceTransformEditorControl)
				   };
		}
	}
}
