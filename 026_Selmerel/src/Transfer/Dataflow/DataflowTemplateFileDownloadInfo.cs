/*
 * Defines the download path generator template, a Publishing item of the project settings
 * configuration type. General options stay shown, and a single layout editor page is used.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;


namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateFileDownloadInfo : DataflowTemplateBase
    {
        public DataflowTemplateFileDownloadInfo()
        {
            Name = "DownloadPathGenerator";
            Descriptor = Localizable.FlowTemplates.DownloadPathGenerator;
            Image = IconManager.GetImage(Localizable.Images.DownloadPathGenerator);
            TemplateType = FlowActionTemplateType.ProjectSettingsConfiguration;
            HideGeneralOptions = false;
            Category = Localizable.TemplateCategories.Publishing;
        }

        public override Type[] GetEditorPages()
        {
            // Only the layout page, which is also the page that ApiFlowTemplateApplyQueryParams
            // lists first.
            return new[] {
                typeof(WizardPageLayoutEditorWPF)                
            };
        }
    }
}
