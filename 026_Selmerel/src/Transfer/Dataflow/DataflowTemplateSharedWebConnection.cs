/*
 * Sets up the shared web connection resource, edited through one cloud connection page with config
 * parameter options hidden.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSharedWebConnection : DataflowTemplateResource
    {
        public DataflowTemplateSharedWebConnection()
        {
            Name = "SharedWebConnection";
            // The descriptor and icon refer to a cloud connection, while Name stays
            // "SharedWebConnection"; each is assigned independently.
            Descriptor = Localizable.FlowTemplates.SharedCloudConnection;
            Image = IconManager.GetImage("CloudConnector");
            TemplateType = FlowActionTemplateType.Resource;
            HideConfigParamOptions = true;
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof (WizardPageDataflowCloudConnectionWPF)
            };
        }
    }
}
