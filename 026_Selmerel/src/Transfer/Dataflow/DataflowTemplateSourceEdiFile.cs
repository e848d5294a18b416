/*
 * Sets up the EDI file source, filed under the EDI category, with one document source page and an
 * extra command for editing partner profiles.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceEdiFile : DataflowTemplateSource 
	{
        public DataflowTemplateSourceEdiFile()
		{
		    Category = Localizable.TemplateCategories.Edi;
		    Name = "EDISourceFile";
            Descriptor = Localizable.FlowTemplates.EdiSourceFile;
            Image = IconManager.GetImage("EDI");

		    // Appended after the six marking commands added by the source base.
		    ContextCommandTypes.Add(new FlowCommandEditPartnerProfile());
        }

        public override System.Type[] GetEditorPages()
		{
            return new [] 
            {
                typeof(WizardPageEdiDocumentSourceWPF)
            };
		}
	}
}
