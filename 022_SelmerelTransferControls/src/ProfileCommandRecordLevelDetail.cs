/*
 * A checkable view-type command that switches the viewer to the record-level detail view, the view
 * the filter, search and source-record export commands require.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandRecordLevelDetail : ProfileCommandBase
    {
        public ProfileCommandRecordLevelDetail()
        {
            Descriptor = Localizable.Commands.ProfileCommandRecordLevelDetail;
            IsCheckable = true;
            CheckGroupName = ViewTypeGroupName;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Warning16);
        }

        public override bool Checked
        {
            get { return Viewer.ViewType == ViewType.RecordDetail; }
        }

        public override bool Enabled
        {
            get
            {
                // Disabled for data flow profiles, while this view is already shown, or when the
                // viewer reports no record-level details.
                return ((Viewer.ProfileMode != ProfileMode.DataFlowProfile) && (Checked == false) && 
                    Viewer.EligibleForRecordLevelDetails);
            }
        }

        protected override void Perform()
        {
            Viewer.ViewType = ViewType.RecordDetail;
        }
    }

}
