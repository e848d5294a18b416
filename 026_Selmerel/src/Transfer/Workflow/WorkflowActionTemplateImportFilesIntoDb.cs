/*
 * Defines the import-files-into-database workflow template in the Database Operations category set
 * by its base. It is edited through a single property grid page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateImportFilesIntoDb : WorkflowActionTemplateDatabaseOperationsBase
    {
        public WorkflowActionTemplateImportFilesIntoDb()
        {
            Name = "ImportFilesIntoDb";
            Descriptor = Localizable.FlowTemplates.ImportFilesIntoDbTemplate;
            Image = IconManager.GetImage(Localizable.Images.ImportFile);
        }

        public override Type[] GetEditorPages()
        {
            // The same property grid page used by the other database operation templates.
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
