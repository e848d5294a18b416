/*
 * Sets up the shared email connection resource with one email connection page and hidden config
 * parameter options; that page type comes from Selmerel.DataTransfer.Wizards rather than
 * Selmerel.Transfer.Wizards.
 */
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
 
    public class DataflowTemplateSharedEmailConnection : DataflowTemplateResource
	{
        public DataflowTemplateSharedEmailConnection()
		{
            Name = "SharedEmailConnection";
			Descriptor = Localizable.FlowTemplates.SharedEmailConnection;
            Image = IconManager.GetImage(Localizable.Images.EmailConnection);		    
			TemplateType = FlowActionTemplateType.Resource;	
         	// Hides the config parameter options, as the shared web connection template also does.
         	HideConfigParamOptions = true;
		}

        public override System.Type[] GetEditorPages() 
			{
                return new[]
                {
                    typeof(WizardPageDataflowEmailConnection)
                };
			}
	}
}
