/*
 * Sets up the shared Mcp connection resource, which borrows the REST connection icon, moves from
 * the resources category into consumption, and has a single connection page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSharedMcpConnection : DataflowTemplateResource
    {
        public DataflowTemplateSharedMcpConnection()
        {
            Name = "SharedMcpConnection";
            Descriptor = Localizable.FlowTemplates.SharedMcpConnection;
            Image = IconManager.GetImage(Localizable.Images.RestConnection);
            TemplateType = FlowActionTemplateType.Resource;
            // Replaces the resources category of the base, matching the shared REST API connection
            // template.
            Category = Localizable.TemplateCategories.Consumption;
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof (WizardPageMcpConnection)
            };
        }
    }
}
