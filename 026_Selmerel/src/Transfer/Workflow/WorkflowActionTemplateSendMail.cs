/*
 * Defines the send-mail workflow template with one editor page. Its icon is looked up by the name
 * "emailSend" through nameof.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateSendMail : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateSendMail ()
        {
            Name = "SendMail";
            Descriptor = Localizable.FlowTemplates.SendMail;
            Image = IconManager.GetImage(nameof(Localizable.Images.emailSend));
        }

        public override Type[] GetEditorPages()
        {

            // A single page that configures the message.
            return new[] { typeof(WizardPageSendMailWPF) };

        }
    }
}
