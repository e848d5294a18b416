/*
 * Defines the AiAgentHandoff template in the Actions category. It appears in the toolbox only when
 * the current license package is QA or experimental. Its editor pages are exactly those the base
 * class derives from the item data of a new action.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateAgentHandoff : AiFlowTemplateBase
    {
        public AiFlowTemplateAgentHandoff()
        {
            Name = "AiAgentHandoff";
            Category = Localizable.TemplateCategories.Actions;
            Descriptor = Localizable.FlowTemplates.AiAgentHandoff;
            Image = IconManager.GetImage(Localizable.Images.AiFlowAgentHandoffIcon);
        }

        public override bool ShowInToolbox =>
            JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages() => base.GetEditorPages();
    }
}
