/*
 * Defines the AiParameters template in the context-and-state category. It shows in the toolbox
 * only when the current license package is QA or experimental, and its editor pages are exactly
 * those the base derives.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{  
    public class AiFlowTemplateParameters : AiFlowTemplateBase
    {
        public AiFlowTemplateParameters()
        {
            Name = "AiParameters";
            Category = Localizable.TemplateCategories.ContextAndState;
            Descriptor = Localizable.FlowTemplates.AiParameters;
            Image = IconManager.GetImage(Localizable.Images.AiFlowParametersIcon);
        }

        public override bool ShowInToolbox =>
            JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
