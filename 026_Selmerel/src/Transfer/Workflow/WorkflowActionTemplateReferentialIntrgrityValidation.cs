/*
 * Defines the referential integrity validation workflow template in Database Operations. It is
 * edited through one property grid page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateReferentialIntrgrityValidation : WorkflowActionTemplateDatabaseOperationsBase
    {
        public WorkflowActionTemplateReferentialIntrgrityValidation()
        {
            // The template name, "DataModelValidation", differs from the class name.
            Name = "DataModelValidation";
            Descriptor = Localizable.FlowTemplates.ValidateReferentialIntegrity;
            Image = IconManager.GetImage(Localizable.Images.ValidateReferentialIntegrity);
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
