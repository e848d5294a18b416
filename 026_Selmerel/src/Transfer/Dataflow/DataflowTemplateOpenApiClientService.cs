/*
 * Sets up the OpenApi client step, a set transformation filed under consumption, with nine wizard
 * pages running from the OpenApi page to the response options, and its own tree renderer for the
 * flow item.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateOpenApiClientService : DataflowTemplateSetTransformation
	{
		public DataflowTemplateOpenApiClientService()
		{
		    // Replaces the transformations category set by the set-transformation base, so this
		    // step sits with the other consumption templates such as the REST web service and the
		    // shared REST API connection.
		    Category = Localizable.TemplateCategories.Consumption;
			Name = "OpenApiClient";
            Descriptor = Localizable.FlowTemplates.OpenApiClient;
			Image = IconManager.GetImage("RESTAPIClient");
        }

		public override System.Type[] GetEditorPages()
        {
            return new [] 
            {
                typeof(WizardPageRestOpenApiWPF),
                typeof(WizardPageRestParametersWPF),
                typeof(WizardPageRestClientGraphQLInputWPF),
                typeof(WizardPageRestApiRawContentWPF),
                typeof(WizardPageRestApiInputLayoutWPF),
                typeof(WizardPageRestApiOutputLayoutWPF),
                typeof(WizardPageRestApiPaginationWPF),
                typeof(WizardPageRestClientRequestOptionsWPF),
                typeof(WizardPageRestClientResponseOptionsWPF)
            };
		}
        
        /// <summary>
        /// Builds a new group tree renderer for the given item data on each call, in place of the
        /// base implementation.
        /// </summary>
        public override ITreeRenderer GetRenderer(IFlowItemData itemData)
        {
            return new RDataflowGroupTreeRenderer(itemData);
        }
    }
}
