/*
 * Defines the "RunDataflow2" workflow template, which shares its icon and start page with
 * RunDataflow but has no parameter replacement page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunDataflowJob2 : WorkflowActionTemplateRunJobBase
    {
        public WorkflowActionTemplateRunDataflowJob2()
        {
            Name = "RunDataflow2";
            Descriptor = Localizable.FlowTemplates.RunDataflow2;
            Image = IconManager.GetImage("RunDataFlow");
        }

        public override Type[] GetEditorPages()
        {
            // Only the start page is returned.
            return new Type[] { typeof(WizardPageStartDataflowjobWPF) };
        }
    }
}
