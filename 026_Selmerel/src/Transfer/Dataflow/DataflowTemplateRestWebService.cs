/*
 * Sets up the REST web service source, filed under consumption instead of sources, with six pages
 * covering the request, parameters, input layout, header input, output layout and REST options.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateRestWebService : DataflowTemplateSource 
    {
        public DataflowTemplateRestWebService()
        {
            // Replaces the sources category set by the source base; the marking commands that base
            // added to the context commands are kept.
            Category = Localizable.TemplateCategories.Consumption;
            Name = "RestWebService";
			Descriptor = Localizable.FlowTemplates.RestWebService;
            Image = IconManager.GetImage("LegacyRestClient");
		}

        public override System.Type[] GetEditorPages()
        {
            return new[]
            { 
                typeof(WizardPageRestWPF),
                typeof (WizardPageRestParametersWPF),
				typeof(WizardPageRestInputLayoutWPF),
                typeof(WizardPageSourceWebServiceHeaderInputWPF),
				typeof(WizardPageRestOutputLayoutWPF),
                typeof(WizardPageSourceRestApiOptionsWPF),
            };
        }
    }
}
