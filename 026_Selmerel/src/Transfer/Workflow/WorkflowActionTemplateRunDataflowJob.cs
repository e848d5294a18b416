/*
 * Defines the run-dataflow workflow template on the run-job base. It has a start page and then a
 * parameter replacement page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunDataflowJob : WorkflowActionTemplateRunJobBase
    {
        public WorkflowActionTemplateRunDataflowJob()
        {
            Name = "RunDataflow";
            Descriptor = Localizable.FlowTemplates.RunDataflow;
            Image = IconManager.GetImage("RunDataFlow");
        }

        public override Type[] GetEditorPages()
        {
            // The second page is what sets this template apart from
            // WorkflowActionTemplateRunDataflowJob2.
            return new[] { typeof(WizardPageStartDataflowjobWPF), typeof(WizardPageParameterReplacementWPF) };
        }
    }
}
