/*
 * Registers the FTP task action template, whose editor is one FTP action page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowActionTemplateFtp : DataflowTemplateMap
{
    public DataflowActionTemplateFtp()
    {
        Name = "DfFtpTask";
        Descriptor = Localizable.FlowTemplates.DfFtpTask;
        // This reuses the web service action icon rather than a dedicated FTP image.
        Image = IconManager.GetImage("WebServiceAction16");
    }

    public override Type[] GetEditorPages()
    {
        return new[] { typeof(WizardPageFtpActionWPF) };
    }
}
