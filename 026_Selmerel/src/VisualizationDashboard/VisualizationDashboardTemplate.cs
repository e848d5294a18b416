/*
 * Describes the dashboard document template with its name, description, image, file type and
 * new-file prefix. Packages marked QA or experimental also get the AlwaysEnabled flag. New empty
 * documents are written by the dashboard persister.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.TransferControls;

namespace Selmerel.VisualizationDashboard
{
    internal class VisualizationDashboardTemplate : DocumentTemplateFlowBase
    {
        public VisualizationDashboardTemplate()
        {
            this.Name = "Dashboard";
            this.Description = DocDesc.VisualizationDashboard.Description;
            this.ImageName = Images.VisualizationDashboard;
            this.FileType = FileType.VisualizationDashboard;
            this.NewFileNamePrefix = DocDesc.VisualizationDashboard.NewFilePrefix;

            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                // The OR assignment adds the flag while keeping any flags the base already set.
                this.TemplateFlags |= IDE.DocumentTemplateFlags.AlwaysEnabled;
            }
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            // The persister writes the new instance directly to filePath.
            new VisualizationDashboardPersister().CreateAndSaveInstance(filePath);
        }
    }
}
