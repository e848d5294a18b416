/*
 * Sets up the Sort set transformation, edited through the layout editor and then the sort page;
 * unlike Reconcile and Route it is not marked stateless here.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSort : DataflowTemplateSetTransformation
    {
        public DataflowTemplateSort()
        {
            Descriptor = Localizable.FlowTemplates.Sort;
            Name = "Sort";
            Image = IconManager.GetImage("Sort");
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageLayoutEditorWPF),
                typeof(WizardPageSortWPF)
            };
        }       
    }
}
