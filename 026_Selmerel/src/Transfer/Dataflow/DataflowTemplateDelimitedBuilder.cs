/*
 * Registers the delimited builder template on the parser base. Its editor puts the builder options
 * before the layout page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateDelimitedBuilder : DataflowTemplateParserBase
{
    public DataflowTemplateDelimitedBuilder()
    {
        Name = "DelimitedBuilder";
        Descriptor = Localizable.FlowTemplates.DelimitedBuilder;
        // Reuses the delimited parser image, passed as a plain string key.
        Image = IconManager.GetImage("DelimitedParser");
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageDelimitedBuilderOptionsWPF),
            typeof(WizardPageLayoutEditorWPF)
        };
    }
}
