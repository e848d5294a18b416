/*
 * Sets up the stateless Passthru set transformation, edited through the layout editor and the
 * inbound meta filter page, with config parameter options hidden.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplatePassthru : DataflowTemplateSetTransformation
    {
        public DataflowTemplatePassthru()
        {
            Name = "Passthru";
            Descriptor = Localizable.FlowTemplates.Passthru;
            Image = IconManager.GetImage("TreeTransform");
            IsStateless = true;
            // Restates the set-transformation type the base constructor already assigned;
            // Passthru2 uses the single-transformation type instead.
            TemplateType = FlowActionTemplateType.SetTransformation;
            HideConfigParamOptions = true;
        }

        public override System.Type[] GetEditorPages()
        {
            return new System.Type[]
            {
                typeof (WizardPageLayoutEditorWPF),
                typeof(WizardPageMetaFilterInboundWPF)
            };
        }
    }
}
