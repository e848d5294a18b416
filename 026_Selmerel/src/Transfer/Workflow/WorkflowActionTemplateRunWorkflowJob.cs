/*
 * Defines the run-workflow template on the run-job base. It has a start page and then a parameter
 * replacement page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunWorkflowJob : WorkflowActionTemplateRunJobBase
    {

        public WorkflowActionTemplateRunWorkflowJob()
        {
            Name = "RunWorkflow";
            Descriptor = Localizable.FlowTemplates.RunWorkflow;
            Image = IconManager.GetImage("RunWorkFlow");
        }

        public override Type[] GetEditorPages()
        {
            // The second page is what sets this template apart from
            // WorkflowActionTemplateRunWorkflowJob2.
            return new[] { typeof(WizardPageStartWorkflowjobWPF), typeof(WizardPageParameterReplacementWPF) };
        }
    }
}
