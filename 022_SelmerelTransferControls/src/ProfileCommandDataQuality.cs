/*
 * A checkable view-type command that switches the profile viewer to its data quality view.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{          
    internal class ProfileCommandDataQuality:ProfileCommandBase
    {
        public ProfileCommandDataQuality()
        {
            Descriptor = Localizable.Commands.ProfileCommandDataQuality;
            IsCheckable = true;
            CheckGroupName = ViewTypeGroupName;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Check16);
        }

        /// <summary>
        /// Checked follows the viewer's current view, so in the ViewType check group only the
        /// command matching that view shows as checked.
        /// </summary>
        public override bool Checked
        {
            get { return Viewer.ViewType == ViewType.DataQuality; }
        }

        public override bool Enabled
        {
            get
            {
                // Offered only for transfer profiles, and disabled while this view is already
                // shown.
                return (Viewer.ProfileMode == ProfileMode.Transfer) && Checked == false;
            }
        }

        protected override void Perform()
        {
            Viewer.ViewType = ViewType.DataQuality;
        }
    }
}
