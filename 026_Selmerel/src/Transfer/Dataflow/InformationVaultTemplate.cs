/*
 * Registers the InformationVault data model template, hidden from the toolbox. Its editor runs
 * through a connection page, table selection and the index list.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class InformationVaultTemplate : DataModelTemplateBase
{
    public InformationVaultTemplate()
    {
        Name = "InformationVault";
        Descriptor = Localizable.FlowTemplates.InformationVaultTemplate;
        // Shares the dimension image with the SCD write strategy.
        Image = IconManager.GetImage(Localizable.Images.DataModelDimension);
    }

    /// <summary>
    /// Always false, so this template never appears in the toolbox.
    /// </summary>
    public override bool ShowInToolbox => false;
    
    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageDataModelInformationVaultConnectionWPF),
            typeof(WizardPageDataModelInformationVaultTableSelectionWPF),
            typeof(WizardPageDataModelIndexListEditorWPF)
        };
    }
}
