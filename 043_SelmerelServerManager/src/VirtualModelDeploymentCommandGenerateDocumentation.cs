/*
 * Two commands that build documentation from the current deployment. One passes true to
 * GenerateDocumentationFromDeployment and the other passes false, and their Name and Descriptor
 * mark them as technical and business. Both are offered only when the control's
 * CanDeleteCurrentDeployment returns true, and they are enabled only when IsServerDown is also
 * false. Errors appear in an error box owned by the command's Form.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class VirtualModelDeploymentCommandGenerateDocumentation : VirtualModelDeploymentCommandBase
    {
        public VirtualModelDeploymentCommandGenerateDocumentation() : base()
        {
            Name = "GenerateTechnicalDocument";

            Descriptor = Localizable.Commands.ProjectExplorerCommandGenerateTechnicalDocumentation;

            ToolbarImage = MenuImage
                = IconManager.GetImage(Localizable.Images.ProjectDocumentation);
        }

        public override bool PopupEnabled
        {
            get
            {
                // DeploymentControl must be set here. This is the same CanDeleteCurrentDeployment
                // test that gates the remove command.
                return DeploymentControl.CanDeleteCurrentDeployment();
            }
        }

        public override bool Enabled
        {
            get { return PopupEnabled && !IsServerDown(); }
        }

        protected override void Perform()
        {
            try
            {
                DeploymentControl.GenerateDocumentationFromDeployment(true);
            }
            catch (Exception ex)
            {
                // Form is cast with as, so a Form that is not an IWin32Window passes null as the
                // owner.
                InfoBox.ShowError(Form as System.Windows.Forms.IWin32Window, ex);
            }
        }
    }

    public class VirtualModelDeploymentCommandGenerateBusinessDocumentation : VirtualModelDeploymentCommandBase
    {
        public VirtualModelDeploymentCommandGenerateBusinessDocumentation() : base()
        {
            Name = "GenerateBusinessDocument";
            Descriptor = Localizable.Commands.ProjectExplorerCommandGenerateBusinessDocumentation;
            ToolbarImage = MenuImage
                = IconManager.GetImage(Localizable.Images.ProjectDocumentation);
        }

        public override bool PopupEnabled
        {
            get
            {
                return DeploymentControl.CanDeleteCurrentDeployment();
            }
        }

        public override bool Enabled
        {
            get
            {
                return PopupEnabled && !IsServerDown();
            }
        }

        protected override void Perform()
        {
            try
            {
                // False selects the business variant, where the technical command passes true.
                DeploymentControl.GenerateDocumentationFromDeployment(false);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(Form as System.Windows.Forms.IWin32Window, ex);
            }
        }
    }
}
