/*
 * Registers the time dimension data model template, named DmTime, with its own time dimension
 * image. Its editor covers table info, layout and indexes.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataModelTemplateTableTimeDimension : DataModelTemplateBase
{
    public DataModelTemplateTableTimeDimension()
    {
        Name = "DmTime";
        Descriptor = Localizable.FlowTemplates.DataModelTemplateTimeDimension;
        Image = IconManager.GetImage(Localizable.Images.DataModelTimeDimension);
        // Files the template under data model entities, as DimDate does; unlike the hidden date
        // variants, it keeps the inherited toolbox visibility.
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
