/*
 * Progress wizard page that only sets its title, asking the user to wait.
 */
using Microsoft.Maui.Layouts;

namespace JaldaLin;

public class UpdateWizardStepView7 : UpdateWizardStepView
{
    public UpdateWizardStepView7()
    {
        Title = "STEP7. Ok, here we go. Please wait for the process to be done. The app must be open on this page.";
    }
}
