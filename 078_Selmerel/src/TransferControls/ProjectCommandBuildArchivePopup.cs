using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Holds the icon for the archive popup entry; Perform has no action of its own.
    /// </summary>
    class ProjectCommandBuildArchivePopup : ProjectExplorerActionCommandBase
    {
        public ProjectCommandBuildArchivePopup()
        {
            Descriptor = Commands.ProjectCommandArchivePopup;
            ToolbarImage = MenuImage = ResizeToStandardPopupIcon(IconManager.GetImage(Images.ProjectExplorerBuildArchive));
        }

        protected override void Perform()
        {
            
        }
    }
}
