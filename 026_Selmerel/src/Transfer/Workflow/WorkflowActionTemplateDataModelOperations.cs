/*
 * Defines the data model operations workflow template. Its base puts it in the Database Operations
 * category, and it is edited through one property grid page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateDataModelOperations : WorkflowActionTemplateDatabaseOperationsBase
    {
        public WorkflowActionTemplateDataModelOperations()
        {
            Name = "DataModelOperations";
            Descriptor = Localizable.FlowTemplates.DataModelOperationsTemplate;
            Image = IconManager.GetImage(Localizable.Images.DataModelOperations);
        }

        public override Type[] GetEditorPages()
        {
            // The same property grid page that the other database operation templates return.
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
