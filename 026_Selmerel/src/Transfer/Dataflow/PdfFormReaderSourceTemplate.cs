/*
 * Describes a PDF form source template that is explicitly tagged with the Source template type.
 * Its editor shows the PDF form source page first and the layout editor second.
 */
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class PdfFormReaderSourceTemplate : DataflowTemplateSource
	{
		public PdfFormReaderSourceTemplate()
		{
			Name = "PdfFormSource";
			Descriptor = Localizable.FlowTemplates.PdfFormSource;
			Image = IconManager.GetImage("pdf");
			TemplateType = FlowActionTemplateType.Source;
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPagePdfFormSourceWPF),
				typeof(WizardPageLayoutEditorWPF)
			};
		}
	}
}
