/*
 * Describes a PDF form destination that starts expanded and carries the PdfFormWriterDestination
 * template type. Its editor shows the PDF form destination page first and the layout editor
 * second.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class PdfFormWriterDestTemplate : DataflowTemplateDestination
	{
		public PdfFormWriterDestTemplate()
		{
			Name = "PdfFormDestination";
			Descriptor = Localizable.FlowTemplates.PdfFormDest;
			Image = IconManager.GetImage("pdf");
			IsDefaultExpanded = true;
			TemplateType = FlowActionTemplateType.PdfFormWriterDestination;
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPagePdfFormDestWPF),
				typeof(WizardPageLayoutEditorWPF)
			};
		}
	}
}
