/*
 * Declares a REST request editing template that is kept out of the toolbox and filed under the
 * consumption category. Its general options are hidden. Its editor is built from seven wizard page
 * types: the request itself, parameters, GraphQL input, raw content, input layout, output layout
 * and pagination.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class CommandTemplateEditRestOpenApi : DataflowTemplateSource
{
    /// <summary>
    /// A constant false, so this template is never offered in the toolbox, whatever the product
    /// type.
    /// </summary>
    public override bool ShowInToolbox => false;

    public CommandTemplateEditRestOpenApi()
    {
        Category = Localizable.TemplateCategories.Consumption;
        Name = "EditRestClient";
        Descriptor = Localizable.FlowTemplates.EditRestRequest;
        Image = IconManager.GetImage(Localizable.Images.Edit);
        HideGeneralOptions = true;
    }

    public override Type[] GetEditorPages()
    {
        // A new array is built on each call; the page types appear in this fixed order.
        return new[]
        {
            typeof(WizardPageEditRestOpenApiWPF),
            typeof(WizardPageRestParametersWPF),
            typeof(WizardPageRestClientGraphQLInputWPF),
            typeof(WizardPageRestApiRawContentWPF),
            typeof(WizardPageRestApiInputLayoutWPF),
            typeof(WizardPageRestApiOutputLayoutWPF),
            typeof(WizardPageRestApiPaginationWPF)
        };
    }
}
