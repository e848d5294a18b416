/*
 * Document template for ADwb workbench files. It sets the display name, description, icon, file
 * type and new-file prefix, and marks the template as needing a licence. Creating an empty file
 * and loading an existing one are both handed to AnalyticsWorkbenchPersister.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.AnalyticsWorkbench
{
    public class DocumentTemplateAnalyticsWorkbench : DocumentTemplateBase
    {
        public DocumentTemplateAnalyticsWorkbench()
        {
            Name = "Analytics Workbench (Preview)";
            Description = Localizable.DocDesc.AnalyticsWorkbench.Description;
            ImageName = Localizable.Images.DataAnalyticsDocument;

            FileType = FileType.ADwb;
            NewFileNamePrefix = Localizable.DocDesc.AnalyticsWorkbench.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.RequiresLicense;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            new AnalyticsWorkbenchPersister(null, false).CreateAndSaveInstance(filePath, null);
        }

        public override object Load(string filePath)
        {
            // Returns whatever the persister reads from the file's XML, without further checks
            // here.
            return new AnalyticsWorkbenchPersister(null, false).LoadXmlFromFile(filePath);
        }
    }
}
