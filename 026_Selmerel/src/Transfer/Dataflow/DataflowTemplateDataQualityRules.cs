/*
 * Registers the stateless data quality rules template on the profile base. Its descriptor is the
 * validation rules entry, and its editor shows the layout page before the rules page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateDataQualityRules : DataflowTemplateProfileBase
{
    public DataflowTemplateDataQualityRules()
    {
        Name = "DataQualityRule";
        Descriptor = Localizable.FlowTemplates.ValidationRules;
        Image = IconManager.GetImage("DataQualityRules");
        IsStateless = true;
        // Rules is the template type, which differs from Profile, the sibling template on the same
        // base.
        TemplateType = FlowActionTemplateType.Rules;
    }
    
    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageLayoutEditorWPF),
            typeof(WizardPageDataQualityRules)
        };
    }
}
