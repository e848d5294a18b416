/*
 * Registers the ATL command set transformation and retags it as a data-comparison template, the
 * same type the database write strategies use.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateAtlCommand : DataflowTemplateSetTransformation
{
    public DataflowTemplateAtlCommand()
    {
        // This Name contains a space, unlike every other template name in this folder.
        Name = "ATL Command";
        Descriptor = Localizable.FlowTemplates.AtlCommand;
        Image = IconManager.GetImage("PassthruNew");
        // Assigned after the base constructor has run, so this replaces any template type it set.
        TemplateType = FlowActionTemplateType.DataComparison;
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageAtlEditorWPF),
            typeof(WizardPageLayoutEditorWPF)
        };
    }
}
