/*
 * Registers the week date dimension template, DimDateWeek. It shares the date dimension image and
 * the same three editor pages of table info, layout and indexes.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataModelTemplateTableWeekDateDimension : DataModelTemplateBase
{
    public DataModelTemplateTableWeekDateDimension()
    {
        Name = "DimDateWeek";
        Descriptor = Localizable.FlowTemplates.DataModelTemplateWeekDateDimension;
        // No Category is set here, so whatever the base constructor assigned remains.
        Image = IconManager.GetImage(Localizable.Images.DataModelDateDimension);
    }

    /// <summary>
    /// Always false, so the week variant is hidden from the toolbox.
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
