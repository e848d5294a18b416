/*
 * Wizard page for choosing the firmware version; it only sets its title.
 */
namespace JaldaLin;

public class UpdateWizardStepView6 : UpdateWizardStepView
{
    public UpdateWizardStepView6()
    {
        Title = "STEP6. Please choose a firmware version to install";
    }
}
