/*
 * A checkable view-type command that switches the viewer to transfer information; unlike the other
 * view commands it has no mode or eligibility test.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandTransferInfo : ProfileCommandBase
    {
        public ProfileCommandTransferInfo()
        {
            Descriptor = Localizable.Commands.ProfileCommandTransferInfo;
            IsCheckable = true;
            CheckGroupName = ViewTypeGroupName;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Info16);
        }

        public override bool Checked
        {
            get { return Viewer.ViewType == ViewType.TransferInfo; }
        }

        public override bool Enabled
        {
            // Enabled whenever another view is shown, in any profile mode.
            get { return !Checked; }
        }

        protected override void Perform()
        {
            Viewer.ViewType = ViewType.TransferInfo;
        }
    }
}
