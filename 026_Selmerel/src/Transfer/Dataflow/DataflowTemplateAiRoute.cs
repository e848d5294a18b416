/*
 * Registers the stateless AiRoute single-row transformation in the AI category. Its editor is a
 * property grid page followed by the layout editor.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateAiRoute : DataflowTemplateSingleTransformation
{
    public DataflowTemplateAiRoute()
    {
        Name = "AiRoute";
        Descriptor = Localizable.FlowTemplates.AiRoute;
        // Uses the icon manager's missing-icon constant as its image.
        Image = IconManager.GetImage(IconManager.STR_IconMissing16);
        Category = Localizable.TemplateCategories.AI;
        IsStateless = true;
    }

    public override Type[] GetEditorPages()
    {
        // Unlike the other page lists here, the element type is written out explicitly as Type.
        return new Type[]
        {
            typeof(WizardPagePropertyGrid2),
            typeof(WizardPageLayoutEditorWPF)
        };
    }
}
