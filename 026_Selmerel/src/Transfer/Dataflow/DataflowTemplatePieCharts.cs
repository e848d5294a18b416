/*
 * Sets up the pie chart step on top of the distribution plots template, with four pages: analytics
 * layout, distribution plots, plot labels and general plot options.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplatePieCharts :  DataflowTemplateDistributionPlots
    {
        public DataflowTemplatePieCharts()
        {
            Name = "PieChart";
            Descriptor = Localizable.FlowTemplates.PieCharts;
            // The icon key comes from the localizable image names rather than a literal string.
            Image = IconManager.GetImage(Localizable.Images.Pie);
        }
        /// <summary>
        /// Replaces the base page list outright without calling the base, so only these four pages
        /// are returned.
        /// </summary>
        public override System.Type[] GetEditorPages()
        {
            return new []
            {
                typeof (WizardPageAnalyticsLayoutWPF),
                typeof (WizardPageDistributionPlotsWPF),
                typeof(WizardPageVisualizationPlotLabelsWPF),
                typeof(WizardPageVisualizationPlotsGeneralOptionsWPF)
            };
        }
    }
}
