using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Registers the scatter plot visualization template, named "ScatterPlot" despite the class name.
/// Its editor runs through the analytics layout, basic plot settings, labels and general options.
/// </summary>
public class DataflowTemplateBasicPlots : DataflowTemplateVisualization
{
    public DataflowTemplateBasicPlots()
    {
        Name = "ScatterPlot";
        Descriptor = Localizable.FlowTemplates.ScatterPlot;
        // Replaces any image set by the DataflowTemplateVisualization constructor.
        Image = IconManager.GetImage(Localizable.Images.Scatter);
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageAnalyticsLayoutWPF),
            typeof(WizardPageBasicPlotsWPF),
            typeof(WizardPageVisualizationPlotLabelsWPF),
            typeof(WizardPageVisualizationPlotsGeneralOptionsWPF)
        };
    }
}
