/*
 * Defines the "DataDump" workflow template on the run-job base, which adds nothing of its own. It
 * has one export job page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateExportTable : WorkflowActionTemplateRunJobBase
    {
        public WorkflowActionTemplateExportTable()
        {
            Name = "DataDump";
            Descriptor = Localizable.FlowTemplates.DataDump;
            // The icon is looked up by the name "dataDump" through nameof.
            Image = IconManager.GetImage(nameof(Localizable.Images.dataDump));
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageStartExportJobWPF) };
        }
    }
}
