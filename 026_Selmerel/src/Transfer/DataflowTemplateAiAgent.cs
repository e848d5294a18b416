/*
 * Registers a toolbox template for an AI agent step in the sources category. It is shown only in
 * QA-package or debug runs. Editing goes through an agent page and then a layout editor page.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer
{
    public class DataflowTemplateAiAgent : DataflowTemplateWithMeta
    {
        public override bool ShowInToolbox => JaldaLinContext.IsQaPackage || JaldaLinContext.IsDebug;
        
        public DataflowTemplateAiAgent()
        {
            Name = nameof(FlowActionTemplateType.AiAgent);

            Category = Localizable.TemplateCategories.Sources;

            Descriptor = Localizable.FlowTemplates.AiAgent;

            Image = IconManager.GetImage(Localizable.Images.AiFlowAgent);
            
            TemplateType = FlowActionTemplateType.AiAgent;
        }
        
        public override Type[] GetEditorPages()
        {
            // The pages are shown in this order.
            return [typeof(WizardPageAiAgent), typeof(WizardPageLayoutEditorWPF)];
        }
    }
}
