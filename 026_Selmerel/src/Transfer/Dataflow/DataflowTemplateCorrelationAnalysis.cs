/*
 * Registers the correlation analysis testing and diagnostics template, filed by its base under
 * testing diagnostics.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Its page list replaces the base's empty one: analytics layout, correlation settings, then
/// general plot options.
/// </summary>
public class DataflowTemplateCorrelationAnalysis : DataflowTemplateAnalyticsTestingDiagnostics
{
    public DataflowTemplateCorrelationAnalysis()
    {
        Name = "CorrelationAnalysis";
        Descriptor = Localizable.FlowTemplates.CorrelationAnalysis;
        // Replaces the shared batch image that the base constructor set.
        Image = IconManager.GetImage("CAicon");
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageAnalyticsLayoutWPF),
            typeof(WizardPageCorrelationAnalysis),
            typeof(WizardPageVisualizationPlotsGeneralOptionsWPF)
        };
    }
}
