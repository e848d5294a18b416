/*
 * Registers the quarter date dimension template, DimDateQuarter. It shares the date dimension
 * image and the same three editor pages as the other date dimensions.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataModelTemplateTableQuarterDateDimension : DataModelTemplateBase
{
    public DataModelTemplateTableQuarterDateDimension()
    {
        Name = "DimDateQuarter";
        Descriptor = Localizable.FlowTemplates.DataModelTemplateQuarterDateDimension;
        // No Category is assigned here, unlike DimDate, so any value from the base constructor is
        // kept.
        Image = IconManager.GetImage(Localizable.Images.DataModelDateDimension);
    }

    /// <summary>
    /// Always false, so this variant never appears in the toolbox.
    /// </summary>
    public override bool ShowInToolbox => false;

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageDataModelTableInfoWPF),
            typeof(WizardPageLayoutEditorWPF),
            typeof(WizardPageDataModelIndexListEditorWPF)
        };
    }
}
