/*
 * XML editor command that asks the selected XML document to load a schema. It is enabled only when
 * that document is an XML editor window whose CanLoadSchemas is true.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class XmlEditorCommandLoadSchema : XmlEditorCommandBase
    {
        public XmlEditorCommandLoadSchema()
        {
            Name = "LoadSchema";
            // The schema icon in Fresh mode, set apart from the Add and Remove variants used by
            // the new-XSD and clear-schemas commands.
            ImageSource imageSource = IconManager.GetImage(Localizable.Images.Schema16, ImageMode.Fresh);
            var image                    = imageSource;
            ToolbarImage = imageSource;
            MenuImage    = image;
            Descriptor   = Localizable.Commands.XmlEditorCommandLoadSchema;
        }

        public override bool Enabled
        {
            get { return base.Enabled && CanLoadSchemas; }
        }

        protected override void Perform()
        {
            DocumentWindowXmlEditorWPF document = GetDocument();

            document.LoadSchema();
        }
    }
}
