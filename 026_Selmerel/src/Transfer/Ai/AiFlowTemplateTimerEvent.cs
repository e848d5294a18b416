/*
 * Defines the AiTimerEvent template, replacing the event base's plain category string with the
 * localized Events category. It shows in the toolbox only for QA or experimental license packages,
 * and its editor pages are the base-derived ones.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateTimerEvent : AiFlowTemplateEventBase
    {
        public AiFlowTemplateTimerEvent()
        {
            Name = "AiTimerEvent";
            Category = Localizable.TemplateCategories.Events;
            Descriptor = Localizable.FlowTemplates.AiEventTimer;
            Image = IconManager.GetImage(Localizable.Images.AiFlowTimerIcon);
        }

        public override bool ShowInToolbox =>
            JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages() =>
            base.GetEditorPages();
    }
}
