/*
 * Defines the TestCases template; the Testing category it sets replaces the Events default from
 * its event base. It shows in the toolbox only for QA or experimental license packages, and the
 * test cases page follows the base-derived pages.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public class AiFlowTemplateTestCases : AiFlowTemplateEventBase
    {
        public AiFlowTemplateTestCases()
        {
            Name = "TestCases";
            Category = Localizable.TemplateCategories.Testing;
            Descriptor = Localizable.FlowTemplates.AiTestCases;
            Image = IconManager.GetImage(Localizable.Images.AiFlowTestCasesIcon);
        }
        public override bool ShowInToolbox => JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages() => [..base.GetEditorPages(), typeof(WizardPageTestCases)];
    }
}
