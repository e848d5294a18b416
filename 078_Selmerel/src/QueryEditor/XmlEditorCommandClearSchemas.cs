/*
 * XML editor command that clears the schemas of the selected XML document. It is enabled only when
 * that document is an XML editor window that reports it can load schemas.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class XmlEditorCommandClearSchemas : XmlEditorCommandBase
    {
        public XmlEditorCommandClearSchemas()
        {
            Name = "ClearSchemas";
            // The same schema icon as the load command, drawn in Remove mode and used for both the
            // toolbar and the menu.
            ImageSource imageSource = IconManager.GetImage(Localizable.Images.Schema16, ImageMode.Remove);
            var image                          = imageSource;
            ToolbarImage = imageSource;
            MenuImage    = image;
            Descriptor   = Localizable.Commands.XmlEditorCommandClearSchemas;
        }

        public override bool Enabled
        {
            get { return base.Enabled && CanLoadSchemas; }
        }

        protected override void Perform()
        {
            var document = GetDocument();
            document.ClearSchemas();
        }
    }
}
