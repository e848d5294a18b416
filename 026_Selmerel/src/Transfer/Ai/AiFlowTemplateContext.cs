/*
 * Defines the AiContext template in the context-and-state category. It shows in the toolbox only
 * when the current license package is QA or experimental, and its editor pages are exactly those
 * the base class derives.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateContext : AiFlowTemplateBase
    {
        public AiFlowTemplateContext()
        {
            Name = "AiContext";
            Category = Localizable.TemplateCategories.ContextAndState;
            Descriptor = Localizable.FlowTemplates.AiContext;
            Image = IconManager.GetImage(Localizable.Images.AiFlowContextIcon);
        }
        public override bool ShowInToolbox => JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
