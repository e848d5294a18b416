/*
 * Sets up the pre-analytics testing step as a variant of the analytics testing diagnostics
 * template, with its own name, icon and two pages: the analytics layout and the pre-analytics
 * properties page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplatePreAnalyticsTesting : DataflowTemplateAnalyticsTestingDiagnostics
    {
        public DataflowTemplatePreAnalyticsTesting()
        {
            Name = "PreAnalyticsTesting";
            Descriptor = Localizable.FlowTemplates.PreAnalyticsTesting;
            Image = IconManager.GetImage("DTicon");
        }

        /// <summary>
        /// Returns only these two pages and does not call the base implementation.
        /// </summary>
        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageAnalyticsLayoutWPF),
                typeof(WizardPagePreAnalyticsProperties)
            };
        }
    }
}
