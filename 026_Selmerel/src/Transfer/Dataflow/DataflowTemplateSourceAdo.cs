/*
 * Sets up the ADO source, edited through the shared database connection page and the ADO source
 * page, and hidden from the toolbox in the Free product.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceAdo : DataflowTemplateSource 
	{
        public DataflowTemplateSourceAdo()
		{
			Name = "ADO";
            Descriptor = Localizable.FlowTemplates.ADO;
            Image = IconManager.GetImage("Ado_net");
        }

        /// <summary>
        /// False only when the product type is Free; every other product type shows the template.
        /// </summary>
        public override bool ShowInToolbox => JaldaLinContext.ProductType != ProductType.Free;

        public override System.Type[] GetEditorPages()
		{
            return new []
            { 
                typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(WizardPageAdoSourceWPF),
            };
		}
	}
}
