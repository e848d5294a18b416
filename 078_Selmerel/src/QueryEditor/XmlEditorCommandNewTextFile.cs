/*
 * Always-enabled command that asks the IDE manager to create a new document named TextFile of type
 * Txt.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class XmlEditorCommandNewTextFile : XmlEditorCommandNewFilesBase
    {
        /// <summary>
        /// Name is set here after the base constructor has named the command after its type, so
        /// NewText replaces that default. One Add-mode icon serves both the menu and the toolbar.
        /// </summary>
        public XmlEditorCommandNewTextFile() : base()
        {
            ImageSource imageSource = IconManager.GetImage(Localizable.Images.TextFile16, ImageMode.Add);
            var image = imageSource;
            MenuImage    = image;
            ToolbarImage = imageSource;
            Name = "NewText";
            Descriptor = Localizable.Commands.XmlEditorCommandNewTextFile;
        }

        protected override void Perform()
        {
            IdeManager.Instance.CreateNewDocument("TextFile", FileType.Txt);
        }
    }
}
