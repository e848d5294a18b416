/*
 * Registers the date dimension data model template, named DimDate and filed under data model
 * entities. Its editor covers table info, layout and indexes.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataModelTemplateTableDateDimension : DataModelTemplateBase
{
    public DataModelTemplateTableDateDimension()
    {
        Name = "DimDate";
        Descriptor = Localizable.FlowTemplates.DataModelTemplateDateDimension;
        Image = IconManager.GetImage(Localizable.Images.DataModelDateDimension);
        // The month, quarter, week and year variants do not set this category; only this one and
        // DmTime do.
        Category = Localizable.TemplateCategories.DataModelEntities;
    }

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
