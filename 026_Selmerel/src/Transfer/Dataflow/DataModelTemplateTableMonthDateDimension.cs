/*
 * Registers the month date dimension template, DimDateMonth. It shares the date dimension image
 * and the three-page editor of table info, layout and indexes.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataModelTemplateTableMonthDateDimension : DataModelTemplateBase
{
    public DataModelTemplateTableMonthDateDimension()
    {
        Name = "DimDateMonth";
        Descriptor = Localizable.FlowTemplates.DataModelTemplateMonthDateDimension;
        // No Category is assigned, unlike DimDate, so any category the base sets stays in place.
        Image = IconManager.GetImage(Localizable.Images.DataModelDateDimension);
    }

    /// <summary>
    /// Always false, so this variant is hidden from the toolbox.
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
