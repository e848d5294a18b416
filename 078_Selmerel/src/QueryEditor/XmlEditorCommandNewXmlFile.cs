/*
 * Always-enabled command that creates a new XmlSource document named XmlFile through the IDE
 * manager.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class XmlEditorCommandNewXmlFile : XmlEditorCommandNewFilesBase
    {
        public XmlEditorCommandNewXmlFile() : base()
        {
            // An Add-mode XML file icon shared by the menu and toolbar; the name NewXml replaces
            // the type-name default set by the base constructor.
            ImageSource imageSource = IconManager.GetImage(Localizable.Images.XmlFile16, ImageMode.Add);
            var image = imageSource;
            MenuImage    = image;
            ToolbarImage = imageSource;
            Name = "NewXml";
            Descriptor = Localizable.Commands.XmlEditorCommandNewXmlFile;
        }

        protected override void Perform()
        {
            IdeManager.Instance.CreateNewDocument("XmlFile", FileType.XmlSource);
        }
    }
}
