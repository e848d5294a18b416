/*
 * Registers the send-mail action template, whose editor consists of a single send-mail page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowActionTemplateSendMail : DataflowTemplateMap
{
    public DataflowActionTemplateSendMail()
    {
        Name = "DfSendMail";
        Descriptor = Localizable.FlowTemplates.DfSendMail;
        // The "emailSend" key is a plain string, not a Localizable.Images constant.
        Image = IconManager.GetImage("emailSend");
    }

    public override Type[] GetEditorPages()
    {
        return new[] { typeof(WizardPageSendMailWPF) };
    }
}
