/*
 * Registers the general data model table template, named DmTable and filed under data model
 * entities. Its editor covers table info, the entity layout editor and the index list.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataModelTemplateGeneral : DataModelTemplateBase
{
    public DataModelTemplateGeneral()
    {
        Name = "DmTable";
        Descriptor = Localizable.FlowTemplates.DataModelTemplateTable;
        Image = IconManager.GetImage(Localizable.Images.DataModelGeneral);
        Category = Localizable.TemplateCategories.DataModelEntities;
        // Config parameter options are hidden here; the date and time dimension templates in this
        // folder do not set this flag.
        HideConfigParamOptions = true;
    }
    
    public override Type[] GetEditorPages()
    {
        // The middle page is the entity layout editor, not the generic WizardPageLayoutEditorWPF
        // that the dimension templates use.
        return new[]
        {
            typeof(WizardPageDataModelTableInfoWPF),
            typeof(WizardPageDataModelEntityLayoutEditor),
            typeof(WizardPageDataModelIndexListEditorWPF)    
        };
    }
}
