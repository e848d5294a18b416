/*
 * Registers the Aggregate set transformation, whose editor shows the layout page before the
 * aggregate settings page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateAggregateTransformation : DataflowTemplateSetTransformation
{
    public DataflowTemplateAggregateTransformation()
    {
        Name = "Aggregate";
        Descriptor = Localizable.FlowTemplates.Aggregate;
        // Assigned after the DataflowTemplateSetTransformation constructor has run, so this
        // replaces any image it set.
        Image = IconManager.GetImage("Aggregate");
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageLayoutEditorWPF),
            typeof(WizardPageAggregateWPF)
        };
    }
}
