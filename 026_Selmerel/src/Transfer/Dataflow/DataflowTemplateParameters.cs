/*
 * Sets up the stateless Parameters resource, edited through a single parameters wizard page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateParameters : DataflowTemplateResource
	{
        public DataflowTemplateParameters()
        {
            Name = "Parameters";
            Descriptor = Localizable.FlowTemplates.Parameters;
            // Replaces the Resource type set by the base constructor with the Parameter type,
            // while the resources category from that base stays in place.
            TemplateType = FlowActionTemplateType.Parameter;
            Image = IconManager.GetImage("Variables");
            IsStateless = true;
        }

        public override System.Type[] GetEditorPages()
		{
            return new [] 
            { 
                typeof(WizardPageParametersWPF) 
            };
		}
	}
}
