/*
 * Declares the REST error output as a destination template in the Services category and marks it
 * stateless. Its editor first configures the endpoint's error output and then edits the layout of
 * that output.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateEventRestErrorOutput: DataflowTemplateDestination
	{
		public DataflowTemplateEventRestErrorOutput()
		{
			Category = Localizable.TemplateCategories.Services;
			Name = "RestErrorOutput";
			Descriptor = Localizable.FlowTemplates.RestErrorOutput;
			Image = IconManager.GetImage("RestErrorResponse");
			IsStateless = true;
		}

		public override Type[] GetEditorPages()
		{
			return new[]
				   {
					   typeof(WizardPageEndpointErrorOutputConfiguration),
					   typeof(WizardPageRestEndPointOutputLayout),
				   };
		}
	}
}
