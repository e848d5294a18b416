/*
 * Registers the year date dimension template, DimDateYear. It shares the date dimension image and
 * the table info, layout and index editor pages.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataModelTemplateTableYearDateDimension : DataModelTemplateBase
{
    public DataModelTemplateTableYearDateDimension()
    {
        Name = "DimDateYear";
        Descriptor = Localizable.FlowTemplates.DataModelTemplateYearDateDimension;
        // No Category is set here, unlike DimDate, so the base value is kept.
        Image = IconManager.GetImage(Localizable.Images.DataModelDateDimension);
    }

    /// <summary>
    /// Always false, so the year variant never shows in the toolbox.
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
