/*
 * Defines the "Or" workflow template, which has no editor pages.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateExplicitOr : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateExplicitOr()
        {
            Name = "Or";
            Descriptor = Localizable.FlowTemplates.Or;
            Image = IconManager.GetImage(nameof(Localizable.Images.OR));
        }

        public override Type[] GetEditorPages()
        {
            // A shared empty array, so no page is shown for this template.
            return Array.Empty<Type>();
        }
    }
}
