/*
 * Results wizard page that only sets its title.
 */
namespace JaldaLin
{
    public class UpdateWizardStepView8 : UpdateWizardStepView
    {
        public UpdateWizardStepView8()
        {
            Title = "Results";
        }
        
    }
}
