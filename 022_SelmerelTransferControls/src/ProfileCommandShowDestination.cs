/*
 * A checkable command that makes the viewer show destination data; it shares the ViewData check
 * group with the source command.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandShowDestination : ProfileCommandBase
    {
        public ProfileCommandShowDestination()
        {
            Descriptor = Localizable.Commands.ProfileCommandShowDestination;
            IsCheckable = true;
            CheckGroupName = ViewDataGroupName;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Destination16);
        }

        public override bool Checked
        {
            get { return Viewer.ViewData == ViewData.Destination; }
        }

        public override bool Enabled
        {
            // Only for transfer profiles, and disabled while destination data is already the
            // selection.
            get { return  Viewer.ProfileMode == ProfileMode.Transfer && Checked == false; }
        }

        protected override void Perform()
        {
            Viewer.ViewData = ViewData.Destination;
        }
    }
}
