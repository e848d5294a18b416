/*
 * A checkable command that makes the viewer show source data, paired with the destination command
 * in the ViewData check group.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandShowSource : ProfileCommandBase
    {
        public ProfileCommandShowSource()
        {
            Descriptor = Localizable.Commands.ProfileCommandShowSource;
            IsCheckable = true;
            CheckGroupName = ViewDataGroupName;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Source16);
        }

        public override bool Checked
        {
            get { return Viewer.ViewData == ViewData.Source; }
        }

        public override bool Enabled
        {
            // Only for transfer profiles; disabled while source data is already selected, so the
            // active choice cannot be clicked again.
            get { return Viewer.ProfileMode == ProfileMode.Transfer && Checked == false; }
        }

        protected override void Perform()
        {
            Viewer.ViewData = ViewData.Source;
        }
    }
}
