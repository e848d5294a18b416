/*
 * XML editor command that asks the selected XML editor document to generate a schema.
 */
using System.Windows.Media;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class XmlEditorCommandGenerateSchema : XmlEditorCommandBase
    {
        public XmlEditorCommandGenerateSchema()
        {
            Name = "GenerateSchema";
            // One icon serves both the toolbar and the menu.
            ImageSource imageSource = GetImage(Localizable.Images.AutoSchema16);
            var image                    = imageSource;
            ToolbarImage = imageSource;
            MenuImage    = image;
            Descriptor   = Localizable.Commands.XmlEditorCommandGenerateSchema;
        }

        public override bool Enabled
        {
            // Requires both an XML editor window and that window's CanLoadSchemas; base.Enabled
            // alone would allow any XML editor window.
            get { return base.Enabled && CanLoadSchemas; }
        }

        protected override void Perform()
        {
            DocumentWindowXmlEditorWPF document = GetDocument();

            document.GenerateSchema();
        }
    }
}
