/*
 * A command that turns on the controller's advanced search feature. Perform calls
 * EnableAdvancedSearchFeature only while the controller reports the feature as off, so later runs
 * skip the call. This command never turns the feature off again.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandEnableAdvancedSearchFeature : ProjectCommandBase
    {
        public ProjectCommandEnableAdvancedSearchFeature()
        {
            Name = nameof(ProjectCommandEnableAdvancedSearchFeature);
            Descriptor = Localizable.Commands.ProjectCommandEnableAdvancedSearchFeature;
            var image = IconManager.GetImage(Localizable.Images.AdvancedSearchIcon);
            ToolbarImage = image;
            MenuImage = image;
        }

        private bool _isAdvancedSearchFeatureEnabled => Controller.IsAdvancedSearchFeatureEnabled;

        protected override void Perform()
        {
            if (!_isAdvancedSearchFeatureEnabled)
            {
                Controller.EnableAdvancedSearchFeature();
            }
        }
    }
}
