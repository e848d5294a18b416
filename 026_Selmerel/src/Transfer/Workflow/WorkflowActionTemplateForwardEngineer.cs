/*
 * Defines the forward engineer workflow template in the Database Operations category set by its
 * base. It is edited through a single property grid page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateForwardEngineer : WorkflowActionTemplateDatabaseOperationsBase
    {
        public WorkflowActionTemplateForwardEngineer()
        {
            Name = "ForwardEngineer";
            Descriptor = Localizable.FlowTemplates.ForwardEngineerTemplate;
            Image = IconManager.GetImage(Localizable.Images.ForwardEngineer2);
        }

        public override Type[] GetEditorPages()
        {
            // The same property grid page used by the other database operation templates.
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
