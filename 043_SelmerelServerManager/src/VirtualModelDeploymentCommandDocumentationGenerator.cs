/*
 * Derives from the technical-documentation command and keeps its Name and Descriptor. It replaces
 * the enable rules, so the popup entry is always offered and the base's CanDeleteCurrentDeployment
 * check is dropped.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class VirtualModelDeploymentCommandDocumentationGenerator : VirtualModelDeploymentCommandGenerateDocumentation
    {
        public VirtualModelDeploymentCommandDocumentationGenerator()
        {
            // The base constructor has already set Name, Descriptor and this same image before
            // this body runs.
            ToolbarImage = MenuImage
                = IconManager.GetImage(Localizable.Images.ProjectDocumentation);
        }

        public override bool PopupEnabled
        {
            get
            {
                return true;
            }
        }

        public override bool Enabled
        {
            get
            {
                // Because PopupEnabled is always true, Enabled reduces to !IsServerDown().
                return PopupEnabled && !IsServerDown();
            }
        }

        protected override void Perform()
        {
        }
    }
}
