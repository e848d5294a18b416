/*
 * Defines the export-database-into-files workflow template in the Database Operations category set
 * by its base. It is edited through a single property grid page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateExportDbIntoFiles : WorkflowActionTemplateDatabaseOperationsBase
    {
        public WorkflowActionTemplateExportDbIntoFiles()
        {
            Name = "ExportDbIntoFiles";
            Descriptor = Localizable.FlowTemplates.ExportDbIntoFilesTemplate;
            Image = IconManager.GetImage(Localizable.Images.ExportDatabase);
        }

        public override Type[] GetEditorPages()
        {
            // The same property grid page used by the other database operation templates.
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
