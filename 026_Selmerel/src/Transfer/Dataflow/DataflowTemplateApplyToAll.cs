/*
 * Registers the stateless ApplyToAll single transformation, whose editor shows the layout page and
 * then the apply-to-all settings page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateApplyToAll : DataflowTemplateSingleTransformation
{
    public DataflowTemplateApplyToAll()
    {
        Name = "ApplyToAll";
        Descriptor = Localizable.FlowTemplates.ApplyToAll;
        Image = IconManager.GetImage("ApplyToAll");
        // The base template exposes this value through IDataflowActionTemplate.IsStateless.
        IsStateless = true;
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageLayoutEditorWPF),
            typeof(WizardPageApplyToAllSettingsWPF)
        };
    }
}
