/*
 * A command, always enabled, that refreshes the viewer by setting its file path again.
 */
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandRefresh :ProfileCommandBase
    {
        public ProfileCommandRefresh()
        {
            Descriptor = Localizable.Commands.ProfileCommandRefresh;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Refresh16);
        }

        public override bool Enabled
        {
            get { return true; }
        }       

        protected override void Perform()
        {           
            // Assigning the path to itself changes no value; the refresh depends on what the
            // FilePath setter does when assigned.
            Viewer.FilePath = Viewer.FilePath;
        }
    }
}
