/*
 * Defines the file system action workflow template with one editor page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateFileSystem : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateFileSystem()
        {
            Name = "FileSystemAction";
            // No image is set, so the FileStack32 icon from WorkflowActionTemplateBase remains.
            Descriptor = Localizable.FlowTemplates.FileSystemAction;
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageFileSystemActionWPF) };
        }
    }
}
