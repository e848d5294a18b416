/*
 * Defines the file compression workflow template, edited through a property grid page.
 */
using Selmerel.Localization;
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateFileCompression : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateFileCompression()
        {
            Name = "Compression";
            Descriptor = Localizable.FlowTemplates.FileCompression;
            Image = IconManager.GetImage(nameof(Localizable.Images.Compression));
            // NamePrefix differs from Name, so the prefix is "CompressionTask" while the template
            // name stays "Compression".
            NamePrefix = "CompressionTask";
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPagePropertyGrid2) };
        }
    }
}
