/*
 * Defines the cloud file workflow template, which uses the "Cloud" icon and one cloud connection
 * page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowTemplateCloudFile : WorkflowActionTemplateBase
    {
        public WorkflowTemplateCloudFile()
        {
            Name = "CloudFile";
            Descriptor = Localizable.FlowTemplates.CloudFile;
            Image = IconManager.GetImage("Cloud");
        }

        public override Type[] GetEditorPages()
        {
            // A single page for the cloud connection and file settings.
            return new[] { typeof(WizardPageCloudConnectionFileWPF) };
        }
    }
}
