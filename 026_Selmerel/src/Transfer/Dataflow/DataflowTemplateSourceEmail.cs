/*
 * Defines two email sources that share a descriptor, icon and pages and differ by Name: "Email" is
 * flagged deprecated and "Email2" is not. Both are edited through the connection info page and
 * then the new email event page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceEmail : DataflowTemplateSource
    {
        public DataflowTemplateSourceEmail()
        {
            Name = "Email";
            Descriptor = Localizable.FlowTemplates.Email;
            Image = IconManager.GetImage("EmailSource");
            // Only this first email template is marked deprecated.
            IsDeprecated = true;
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageEmailSourceConnectInfoWPF),
                typeof(WizardPageNewEmailEventWPF)
            };
        }
    }

    /// <summary>
    /// Same descriptor and pages as the deprecated template but its own Name, so both can exist
    /// side by side.
    /// </summary>
    public class DataflowTemplateSourceEmail2 : DataflowTemplateSource
    {
        public DataflowTemplateSourceEmail2()
        {
            Name = "Email2";
            Descriptor = Localizable.FlowTemplates.Email;
            Image = IconManager.GetImage("EmailSource");
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageEmailSourceConnectInfoWPF),
                typeof(WizardPageNewEmailEventWPF)
            };
        }
    }
}
