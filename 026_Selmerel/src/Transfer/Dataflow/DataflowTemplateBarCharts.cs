/*
 * Registers the bar chart template on top of the distribution plots base. Its editor runs through
 * the analytics layout, distribution plot settings, plot labels and general plot options.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateBarCharts : DataflowTemplateDistributionPlots
{
    public DataflowTemplateBarCharts()
    {
        Name = "BarChart";
        Descriptor = Localizable.FlowTemplates.BarCharts;
        // Replaces any image set by the DataflowTemplateDistributionPlots constructor, which runs
        // first.
        Image = IconManager.GetImage(Localizable.Images.BarChart);
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageAnalyticsLayoutWPF),
            typeof(WizardPageDistributionPlotsWPF),
            typeof(WizardPageVisualizationPlotLabelsWPF),
            typeof(WizardPageVisualizationPlotsGeneralOptionsWPF)
        };
    }
}
