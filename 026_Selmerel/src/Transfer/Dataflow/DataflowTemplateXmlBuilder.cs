/*
 * Describes the XmlBuilder parser template. Its editor shows the serializer options first and the
 * XML layout page second, and it uses the same XML document icon as the XML source and parser.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateXmlBuilder : DataflowTemplateParserBase
	{
        public DataflowTemplateXmlBuilder()
		{
			Name = "XmlBuilder";
			Descriptor = Localizable.FlowTemplates.XmlBuilder;
			Image = IconManager.GetImage("Document_XML");
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageXmlSerializerOptionsWPF), typeof(WizardPageLayoutXmlWPF),
			};
		}
	}
}
