/*
 * Defines the database copy workflow template in the Database Operations category set by its base.
 * It is edited through a single property grid page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateDatabaseCopy : WorkflowActionTemplateDatabaseOperationsBase
    {
        public WorkflowActionTemplateDatabaseCopy()
        {
            Name = "DatabaseCopy";
            Descriptor = Localizable.FlowTemplates.DatabaseCopyTemplate;
            Image = IconManager.GetImage(Localizable.Images.DatabaseCopy);
        }

        public override Type[] GetEditorPages()
        {
            // One property grid page, the same one its sibling database templates use.
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
