/*
 * Defines the AiError template in the control-flow category. It shows in the toolbox only for QA
 * or experimental license packages; its editor pages are exactly the base-derived ones.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateError : AiFlowTemplateControlFlow
    {
        public AiFlowTemplateError()
        {
            Name = "AiError";
            Descriptor = Localizable.FlowTemplates.AiError;
            Image = IconManager.GetImage(Localizable.Images.AiFlowErrorIcon);
        }
        public override bool ShowInToolbox =>
            JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
