/*
 * Describes the SmartDocumentSource template. Unlike most sources here, its editor opens on the
 * layout editor page and shows the basic properties page second.
 */
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSourceSmartDocument : DataflowTemplateSource
	{
		public DataflowTemplateSourceSmartDocument()
		{
			Name = "SmartDocumentSource";
			Descriptor = Localizable.FlowTemplates.SmartDocumentSource;
			Image = IconManager.GetImage("SmartDocumentSource");
		}

		public override Type[] GetEditorPages()
		{
			return
				[
					typeof(WizardPageLayoutEditorWPF), typeof(WizardPageSmartSourceBasicProperties)
				];
		}
	}
}
