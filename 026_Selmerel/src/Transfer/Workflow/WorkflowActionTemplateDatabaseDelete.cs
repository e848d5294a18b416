/*
 * Defines the database delete workflow template, which inherits the Database Operations category.
 * It is edited through a single property grid page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateDatabaseDelete : WorkflowActionTemplateDatabaseOperationsBase
    {

        public WorkflowActionTemplateDatabaseDelete()
        {
            Name = "DatabaseDelete";
            Descriptor = Localizable.FlowTemplates.DatabaseDelete;
            Image = IconManager.GetImage(Localizable.Images.DatabaseDelete);
        }

        public override Type[] GetEditorPages()
        {
            // One property grid page, the same one its sibling database templates use.
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
