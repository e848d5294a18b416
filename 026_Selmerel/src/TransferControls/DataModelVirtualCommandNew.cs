/*
 * Creates a new virtual data model document window and then brings the virtual model browser into
 * view, bound to Ctrl+Shift+V.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandNew : DataModelVirtualCommandBase
    {
        public DataModelVirtualCommandNew()
        {
            Name = "NewVirtualDataModel";
            Descriptor = Localizable.Commands.DataModelVirtualCommandNew;

            var icon = IconManager.GetImage(Localizable.Images.DataModelVirtualFile, ImageMode.EmbeddedImage);
            ToolbarImage = MenuImage = icon;
            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.V);
        }

        /// <summary>
        /// Overrides the base condition, so a new model can be created even when no data model view
        /// is active.
        /// </summary>
        public override bool Enabled => true;

        protected override void Perform()
        {
            IdeManager.Instance.CreateNewFileDocument("DocumentWindowDataModelVirtualWpf", CreateFlowDocumentInstance());
            IdeManager.Instance.ActivateDockableWindow("VirtualModelBrowser", false);
        }
    }
}
