/*
 * Registers a stateless Publishing template of the project settings configuration type whose
 * editor shows a layout page, then a query-parameter page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class ApiFlowTemplateApplyQueryParams : DataflowTemplateSetTransformation
    {
        public ApiFlowTemplateApplyQueryParams()
        {
            Name = "ApplyQueryParams";
            Descriptor = Localizable.FlowTemplates.ApplyQueryParams;
            Image = IconManager.GetImage(Localizable.Images.QueryParamImg);
            IsStateless = true;
            TemplateType = FlowActionTemplateType.ProjectSettingsConfiguration;
            Category = Localizable.TemplateCategories.Publishing;
            // Setting this to false keeps the general options visible for this template.
            HideGeneralOptions = false;
        }

        public override Type[] GetEditorPages()
        {
            // A new array on every call, with the layout editor first and the query-parameter page
            // second.
            return new[] {
                typeof(WizardPageLayoutEditorWPF),
                typeof(WizardPageApplyQueryParamsWPF)       
            };
        }
    }
}
