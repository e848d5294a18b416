/*
 * Shared base for the profile viewer's toolbar commands: it sets category, name and a default
 * image, and holds the viewer that subclasses read in Enabled, Checked and Perform.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal abstract class ProfileCommandBase : CommandBase
    {
        protected const string ViewDataGroupName = "ViewData";
        protected const string ViewTypeGroupName = "ViewType";
        protected const string DataQualityModeGroupName = "DataQuality";

        protected ProfileCommandBase()
        {
            Category = "Profile";
            // Each subclass is named after its own class, so a refresh command gets the name
            // ProfileCommandRefresh.
            Name = GetType().Name;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Transfer16);
        }

        public ProfileViewerWPF Viewer { get; set; }
    }
}
