/*
 * Registers the stateless ContextInfo resource template, edited on a single context info page. Its
 * toolbox visibility depends on the running product type.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateContext : DataflowTemplateResource
{
    /// <summary>
    /// Evaluated on every read: false when JaldaLinContext.ProductType is DataIntegration, true for
    /// any other product type.
    /// </summary>
    public override bool ShowInToolbox => !(JaldaLinContext.ProductType == ProductType.DataIntegration);

    public DataflowTemplateContext()
    {
        Name = "ContextInfo";
        Descriptor = Localizable.FlowTemplates.ContextInfo;
        // Sets the resources category after the DataflowTemplateResource constructor has run,
        // replacing any category it assigned.
        Category = Localizable.TemplateCategories.Resources;
        TemplateType = FlowActionTemplateType.Context;
        Image = IconManager.GetImage("ContextInformation");
        IsStateless = true;
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageContextInfoWPF)
        };
    }
}
