/*
 * Defines the "RunWorkflow2" template, which shares its icon and start page with RunWorkflow but
 * has no parameter replacement page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunWorkflowJob2 : WorkflowActionTemplateRunJobBase
    {
        public WorkflowActionTemplateRunWorkflowJob2()
        {
            Name = "RunWorkflow2";
            Descriptor = Localizable.FlowTemplates.RunWorkflow2;
            Image = IconManager.GetImage("RunWorkFlow");
        }

        public override Type[] GetEditorPages()
        {
            // Only the start page is returned.
            return new[] { typeof(WizardPageStartWorkflowjobWPF) };
        }
    }
}
