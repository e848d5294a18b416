/*
 * Always-enabled command that creates a new Xsd document named XmlSchema through the IDE manager.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class XmlEditorCommandNewXsdFile : XmlEditorCommandNewFilesBase
    {
        public XmlEditorCommandNewXsdFile() : base()
        {
            // The schema icon in Add mode, the same base image that the load and clear schema
            // commands show in Fresh and Remove modes.
            ImageSource imageSource = IconManager.GetImage(Localizable.Images.Schema16, ImageMode.Add);
            var image = imageSource;
            MenuImage    = image;
            ToolbarImage = imageSource;
            Name = "NewXsd";
            Descriptor = Localizable.Commands.XmlEditorCommandNewXsdFile;
        }

        protected override void Perform()
        {
            IdeManager.Instance.CreateNewDocument("XmlSchema", FileType.Xsd);
        }
    }
}
