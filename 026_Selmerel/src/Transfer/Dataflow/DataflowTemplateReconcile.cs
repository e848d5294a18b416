/*
 * Sets up the stateless Reconcile set transformation; the reconcile page comes first and the
 * layout editor second, the reverse of the order used by Sort and Route.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateReconcile : DataflowTemplateSetTransformation
    {
        public DataflowTemplateReconcile()
        {
            Name = "Reconcile";
            Descriptor = Localizable.FlowTemplates.Reconcile;
            Image = IconManager.GetImage("Reconcile");
            IsStateless = true;
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof (WizardPageReconcileWPF),
                typeof(WizardPageLayoutEditorWPF)
            };
        }
    }
}
