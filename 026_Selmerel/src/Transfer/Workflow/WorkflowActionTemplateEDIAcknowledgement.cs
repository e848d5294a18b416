/*
 * Defines the EDI acknowledgement workflow template, with one editor page. Its icon is looked up
 * by the name of a Localizable.Images member.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateEDIAcknowledgement : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateEDIAcknowledgement()
        {
            Name = "RunEdiAck";
            Descriptor = Localizable.FlowTemplates.RunEdiAck;
            // nameof passes the member's name, "EDIAcknowledgement", rather than its value.
            Image = IconManager.GetImage(nameof(Localizable.Images.EDIAcknowledgement));
        }

        public override Type[] GetEditorPages()
        {
            return new[] { typeof(WizardPageEdiAckWPF) };
        }
    }
}
