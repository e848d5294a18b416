/*
 * Registers the constant value map template, whose editor is the parameters page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateConstantValueMap : DataflowTemplateMap
{
    public DataflowTemplateConstantValueMap()
    {
        Name = "ConstantValue";
        Descriptor = Localizable.FlowTemplates.ConstantValue;
        // Replaces any image set by the DataflowTemplateMap constructor.
        Image = IconManager.GetImage("ConstantValue");
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageParametersWPF)
        };
    }
}
