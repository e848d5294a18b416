/*
 * Registers the Profile template on the profile base. It is expanded by default and edited through
 * the layout page and then the data profile page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateDataProfile : DataflowTemplateProfileBase
{
    public DataflowTemplateDataProfile()
    {
        // Both values are set after the DataflowTemplateProfileBase constructor has run, so they
        // replace any values it assigned.
        TemplateType = FlowActionTemplateType.Profile;
        IsDefaultExpanded = true;
        Name = "Profile";
        Descriptor = Localizable.FlowTemplates.Profile;
        Image = IconManager.GetImage("DataProfile");
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageLayoutEditorWPF),
            typeof(WizardPageDataProfileWPF)
        };
    }
}
