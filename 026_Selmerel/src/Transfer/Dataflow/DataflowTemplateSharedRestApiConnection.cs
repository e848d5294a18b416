/*
 * Sets up the shared REST API connection resource, filed under consumption and edited through the
 * connection page and then the REST parameters page, which the REST web service and OpenApi client
 * steps also list.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSharedRestApiConnection : DataflowTemplateResource
	{
        public DataflowTemplateSharedRestApiConnection()
		{
            Name = "SharedRestApiConnection";
            Descriptor = Localizable.FlowTemplates.SharedRestApiConnection;
            Image = IconManager.GetImage(Localizable.Images.RestConnection);
            TemplateType = FlowActionTemplateType.Resource;
            // Replaces the resources category assigned by the base constructor.
            Category = Localizable.TemplateCategories.Consumption;
        }

        public override System.Type[] GetEditorPages()
		{
            return new [] { typeof(WizardPageRestApiConnectionWPF), typeof(WizardPageRestParametersWPF) };
		}
	}
}
