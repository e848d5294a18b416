/*
 * Defines the decision workflow template, which uses the "Decision" icon by literal name and has
 * one decision editor page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateDecision : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateDecision()
        {
            Name = "Decision";
            Descriptor = Localizable.FlowTemplates.Decision;
            Image = IconManager.GetImage("Decision");
        }

        public override Type[] GetEditorPages()
        {
            // A single page for configuring the decision.
            return new[] { typeof(WizardPageDecisionWPF) };
        }
    }
}
