/*
 * Describes the XmlParser template on the parser base. It matches XmlBuilder except that its first
 * editor page holds parser options instead of serializer options.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateXmlParser : DataflowTemplateParserBase
	{
        public DataflowTemplateXmlParser()
		{
			Name = "XmlParser";
			Descriptor = Localizable.FlowTemplates.XmlParser;
			Image = IconManager.GetImage("Document_XML");
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageXmlParserOptionsWPF), typeof(WizardPageLayoutXmlWPF),
			};
		}
	}
}
