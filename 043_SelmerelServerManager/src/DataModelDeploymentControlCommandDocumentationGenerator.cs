/*
 * Generates documentation from the current deployment. The technical and business commands both
 * call GenerateDocumentationFromDeployment, with isTechnical set to true and to false. Both are
 * available only when the control reports that the current deployment can be deleted, and are
 * enabled only while the server is up. A third class derives from the technical command and keeps
 * its name and descriptor. Its popup entry is always available, while its Enabled still requires a
 * running server.
 */
using System;
using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Inherits Name and Descriptor from the technical command, whose constructor runs first, and
    /// then replaces the image and the enabling rules.
    /// </summary>
    public class DataModelDeploymentControlCommandDocumentationGenerator : DataModelDeploymentControlCommandGenerateDocumentation
    {
        public DataModelDeploymentControlCommandDocumentationGenerator()
        {
            MenuImage = IconManager.GetImage(Localizable.Images.ProjectDocumentation);
            ToolbarImage = MenuImage;
        }

        /// <summary>
        /// Unlike the base, this does not touch DeploymentControl, so the popup entry shows even
        /// without a deletable deployment.
        /// </summary>
        public override bool PopupEnabled => true;

        public override bool Enabled => PopupEnabled && !IsServerDown();

        protected override void Perform()
        {
        }
    }

    public class DataModelDeploymentControlCommandGenerateDocumentation : DataModelDeploymentControlCommandBase
    {
        public DataModelDeploymentControlCommandGenerateDocumentation()
        {
            Name = "GenerateTechnicalDocument";
            Descriptor = Localizable.Commands.ProjectExplorerCommandGenerateTechnicalDocumentation;

            MenuImage = IconManager.GetImage(Localizable.Images.ProjectDocumentation);
            ToolbarImage = MenuImage;
        }

        /// <summary>
        /// Availability is tied to CanDeleteCurrentDeployment, the same test the remove command
        /// uses, so documentation can be generated only where deletion would be allowed.
        /// </summary>
        public override bool PopupEnabled => DeploymentControl.CanDeleteCurrentDeployment();

        public override bool Enabled => PopupEnabled && !IsServerDown();

        protected override void Perform()
        {
            try
            {
                // The isTechnical flag is the only difference from the business command, which
                // passes false.
                DeploymentControl.GenerateDocumentationFromDeployment(isTechnical:true);
            }
            catch (Exception)
            {
            }
        }
    }

    public class DataModelDeploymentControlCommandGenerateBusinessDocumentation : DataModelDeploymentControlCommandBase
    {
        public DataModelDeploymentControlCommandGenerateBusinessDocumentation()
        {
            Name = "GenerateBusinessDocument";
            Descriptor = Localizable.Commands.ProjectExplorerCommandGenerateBusinessDocumentation;

            MenuImage = IconManager.GetImage(Localizable.Images.ProjectDocumentation);
            ToolbarImage = MenuImage;
        }

        public override bool PopupEnabled => DeploymentControl.CanDeleteCurrentDeployment();

        public override bool Enabled => PopupEnabled && !IsServerDown();

        protected override void Perform()
        {
            try
            {
                DeploymentControl.GenerateDocumentationFromDeployment(isTechnical: false);
            }
            catch (Exception)
            {
            }
        }
    }
}
