/*
 * Registers the stateless BuildString single transformation. Its editor puts the layout page
 * before the property grid.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateBuildString : DataflowTemplateSingleTransformation
{
    public DataflowTemplateBuildString()
    {
        Name = "BuildString";
        Descriptor = Localizable.FlowTemplates.BuildString;
        // Uses the icon manager's missing-icon constant as its image.
        Image = IconManager.GetImage(IconManager.STR_IconMissing16);
        IsStateless = true;
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageLayoutEditorWPF),
            typeof(WizardPagePropertyGrid2)
        };
    }
}
