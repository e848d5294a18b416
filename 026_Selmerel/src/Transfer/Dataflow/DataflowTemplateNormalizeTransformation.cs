/*
 * Sets up the stateless Normalize set transformation, edited through two wizard pages: the layout
 * editor first, then the one-to-many page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateNormalizeTransformation : DataflowTemplateSetTransformation
	{
	    public DataflowTemplateNormalizeTransformation() 	    
	    {
	        Name = "Normalize";
            Descriptor = Localizable.FlowTemplates.Normalize;
            Image = IconManager.GetImage("Normalize");
            // Marks the step stateless, as the Passthru, Reconcile and Route templates also do.
            IsStateless = true;
        }

	    public override System.Type[] GetEditorPages()
		{
            return new [] 
            { 
                typeof(WizardPageLayoutEditorWPF), 
                typeof(WizardPageOneToManyWPF) 
            };
		}
	}
}
