/*
 * Sets up the stateless Route set transformation, edited through the layout editor and then the
 * router page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateRouter : DataflowTemplateSetTransformation
    {
        public DataflowTemplateRouter()
        {
            Name = "Route";
            Descriptor = Localizable.FlowTemplates.Route;
            Image = IconManager.GetImage("Route");
            IsStateless = true;
        }

        public override System.Type[] GetEditorPages()
        {
            return new System.Type[]
            {
                typeof (WizardPageLayoutEditorWPF),
                typeof (WizardPageRouterWPF)
            };
        }
    }
}
