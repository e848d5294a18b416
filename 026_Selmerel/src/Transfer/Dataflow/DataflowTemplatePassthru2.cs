/*
 * Sets up Passthru2, a stateless step that derives from the set-transformation base but is typed
 * as a single transformation, with a property grid page ahead of the layout editor.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplatePassthru2 : DataflowTemplateSetTransformation
    {
        public DataflowTemplatePassthru2()
        {
            Name = "Passthru2";
            Descriptor = Localizable.FlowTemplates.Passthru2;
            Image = IconManager.GetImage("PassthruNew");
            IsStateless = true;
            // Overrides the type assigned by the set-transformation base, while the category and
            // default expansion from that base are kept.
            TemplateType = FlowActionTemplateType.SingleTransformation;
            HideConfigParamOptions = true;
        }

        public override System.Type[] GetEditorPages()
        {
            return new System.Type[]
            {
                typeof (WizardPagePropertyGrid2),
                typeof(WizardPageLayoutEditorWPF)
            };
        }
    }
}
