/*
 * Registers the BuildEmbeddings destination template in the AI category. Its editor shows a
 * property grid before the layout editor.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateBuildEmbeddings : DataflowTemplateDestination
{
    public DataflowTemplateBuildEmbeddings()
    {
        Name = "BuildEmbeddings";
        Descriptor = Localizable.FlowTemplates.BuildEmbeddings;
        Image = IconManager.GetImage("BuildEmbeddings");
        // This replaces any category set by the DataflowTemplateDestination constructor, which
        // runs first.
        Category = Localizable.TemplateCategories.AI;
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPagePropertyGrid2),
            typeof(WizardPageLayoutEditorWPF)
        };
    }
}
