/*
 * A checkable view-type command that switches the viewer to its field profile view.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandFieldProfile : ProfileCommandBase
    {
        public ProfileCommandFieldProfile()
        {
            Descriptor = Localizable.Commands.ProfileCommandFieldProfile;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.PreviewDataField16);
            IsCheckable = true;
            CheckGroupName = ViewTypeGroupName;
        }

        public override bool Checked
        {
            get { return Viewer.ViewType == ViewType.FieldProfile; }
        }

        public override bool Enabled
        {
            get
            {
                // Disabled when the field view is already shown, when the viewer reports no field
                // profile is available, or for data flow record-level logs.
                return (Checked == false && Viewer.EligibleForFieldProfile &&
                        !(Viewer.ProfileMode == ProfileMode.DataFlowRecordLevelLog));
            }
        }

        protected override void Perform()
        {
            // Setting ViewType also changes the Checked result of every command in the view-type
            // group.
            Viewer.ViewType = ViewType.FieldProfile;
        }
    }
}
