/*
 * Registers the Card dashboard tile template, derived directly from DataflowTemplateBase. It hides
 * the general options and is edited through one card properties page.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateCard : DataflowTemplateBase
{
    public DataflowTemplateCard()
    {
        Name = "Card";
        Descriptor = Localizable.FlowTemplates.Card;
        Image = IconManager.GetImage(Localizable.Images.ViewStats);
        // Card is its own template type, separate from the analytics and data-comparison types.
        TemplateType = FlowActionTemplateType.Card;
        HideGeneralOptions = true;
        Category = Localizable.TemplateCategories.DashboardTiles;
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageCardPropertiesWPF)
        };
    }
}
