/*
 * A toggle command that switches whether the search keyword is treated as a regular expression.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProfileCommandPerformSearchRegex : ProfileCommandBase
    {
        public ProfileCommandPerformSearchRegex()
        {
            Descriptor = Localizable.Commands.ProfileCommandPerformSearchRegex;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.RegEx16);
            // It is checkable but has no check group, so it toggles independently of the view-type
            // commands.
            IsCheckable = true;
        }

        public override bool Enabled
        {
            get
            {
                return Viewer.ViewType == ViewType.RecordDetail;
            }
        }

        public override bool Checked
        {
            get
            {
                return Viewer.IsRegularExpression;
            }
        }

        protected override void Perform()
        {
            // Only the flag changes; the filter picks it up on the next search or search-box edit.
            Viewer.IsRegularExpression = !Viewer.IsRegularExpression;
        }
    }
}
