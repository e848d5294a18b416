/*
 * Sets up the AutoML template, which derives from the analytics template rather than the source
 * base and offers only the layout editor page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceAutoML: DataflowTemplateAnalytics
    {
        public DataflowTemplateSourceAutoML()
        {
            Name = "AutoML";
            Descriptor = Localizable.FlowTemplates.AutoML;
            Image = IconManager.GetImage("AutoML");
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageLayoutEditorWPF)
            };
        }
    }
}
