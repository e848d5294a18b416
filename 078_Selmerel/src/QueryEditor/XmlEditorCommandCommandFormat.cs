/*
 * XML editor command named Format that reformats the selected XML editor document. It keeps the
 * base Enabled, so it is available whenever an XML editor window is selected, with no schema
 * condition. One icon serves both the toolbar and the menu.
 */
using System.Windows.Media;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class XmlEditorCommandCommandFormat : XmlEditorCommandBase
    {
        public XmlEditorCommandCommandFormat()
        {
            Name       = "Format";
            Descriptor = Localizable.Commands.XmlEditorCommandCommandFormat;

            ImageSource imageSource = GetImage(Localizable.Images.Format16);
            ToolbarImage = imageSource;
            var image = imageSource;
            MenuImage = image;
        }

        protected override void Perform()
        {
            DocumentWindowXmlEditorWPF document = GetDocument();

            document.FormatXmlDocument();
        }
    }
}
