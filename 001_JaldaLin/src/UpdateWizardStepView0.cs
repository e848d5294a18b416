/*
 * Wizard page for the no-bridge state; it only sets its title.
 */
namespace JaldaLin
{
    public class UpdateWizardStepView0 : UpdateWizardStepView
    {
        public UpdateWizardStepView0()
        {
            Title = "No bridge connected";
        }
    }
}
