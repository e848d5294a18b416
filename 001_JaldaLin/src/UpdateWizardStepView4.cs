/*
 * Placeholder wizard page that only sets its title.
 */
namespace JaldaLin;

public class UpdateWizardStepView4 : UpdateWizardStepView
{
    public UpdateWizardStepView4()
    {
        Title = "STEP4. TODO";
    }
}
