/*
 * Registers the contingency table testing and diagnostics template. It replaces the base's empty
 * page list with layout, contingency table and general plot option pages.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateContingencyTable : DataflowTemplateAnalyticsTestingDiagnostics
{
    public DataflowTemplateContingencyTable()
    {
        Name = "ContingencyTable";
        Descriptor = Localizable.FlowTemplates.ContingencyTable;
        // Replaces the shared batch image set by DataflowTemplateAnalyticsTestingDiagnostics.
        Image = IconManager.GetImage("ContingencyTable");
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageAnalyticsLayoutWPF),
            typeof(WizardPageContingencyTable),
            typeof(WizardPageVisualizationPlotsGeneralOptionsWPF)
        };
    }
}
