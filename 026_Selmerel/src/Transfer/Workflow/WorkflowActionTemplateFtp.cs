/*
 * Defines the FTP workflow task template with one editor page and the "FileTransfer" icon.
 */
using System;
using System.Drawing;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateFtp : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateFtp()
        {
            Name = "FtpTask";
            Descriptor = Localizable.FlowTemplates.FtpTask;
            Image = IconManager.GetImage("FileTransfer");
            // The prefix "FileTransferTask" differs from the template name "FtpTask".
            NamePrefix = "FileTransferTask";
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageFtpActionWPF) };
        }
    }
}
