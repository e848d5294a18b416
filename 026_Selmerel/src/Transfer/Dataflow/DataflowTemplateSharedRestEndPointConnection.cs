/*
 * A resource template for a shared REST endpoint connection, edited through a connection page
 * followed by a parameters page.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using Selmerel.Transfer.Wizards;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSharedRestEndPointConnection : DataflowTemplateResource
    {
        public DataflowTemplateSharedRestEndPointConnection() : base()
        {
            Name = "SharedRestEndPointConnection";
            Descriptor = Localizable.FlowTemplates.SharedRestEndPointConnection;
            // The icon is looked up by a literal image name rather than a Localizable.Images
            // constant.
            Image = IconManager.GetImage("WebServiceCall16");
            // After the base constructor runs, the template type is set explicitly to Resource.
            TemplateType = FlowActionTemplateType.Resource;
        }

        public override Type[] GetEditorPages()
        {
            return new[] {typeof(WizardPageRestConnection), typeof(WizardPageRestParameters) };
        }
    }
}
