/*
 * Describes an XML source template. The editor takes the XML file settings first and the XML
 * layout page second, and toolbox visibility comes from the source base.
 */
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSourceXml: DataflowTemplateSource
	{
		public DataflowTemplateSourceXml()
		{
			Name = "XmlSource";
			Descriptor = Localizable.FlowTemplates.XmlSource;
			Image = IconManager.GetImage("Document_XML");
        }

        public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPageFileXmlSourceDataflowWPF),
				typeof(WizardPageLayoutXmlWPF),
			];
		}
	}
}
