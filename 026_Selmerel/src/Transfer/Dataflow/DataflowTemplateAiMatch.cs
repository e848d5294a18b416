/*
 * Registers the AI lookup set transformation under the name "AiLookup", a name that differs from
 * the class name. Its editor runs through the file lookup mapping, the AI lookup, its results and
 * its options.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateAiMatch : DataflowTemplateSetTransformation
{
    public DataflowTemplateAiMatch()
    {
        Descriptor = Localizable.FlowTemplates.AiLookup;
        Name = "AiLookup";
        // The icon comes from a Localizable.Images constant, unlike the string keys most templates
        // here use.
        Image = IconManager.GetImage(Localizable.Images.AILookupIcon);
    }
    
    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageMapFileLookupWPF),
            typeof(WizardPageAiLookupWPF),
            typeof(WizardPageAiLookupResultsWPF),
            typeof(WizardPageAiLookupOptionsWpf)
        };
    }
}
