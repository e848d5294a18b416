/*
 * Describes the Time Series Diagnostics template, built on the analytics testing diagnostics base.
 * Its name contains spaces. Its editor shows the analytics layout page first and the diagnostics
 * properties page second.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateTimeSeriesDiagnostics : DataflowTemplateAnalyticsTestingDiagnostics
    {
        public DataflowTemplateTimeSeriesDiagnostics()
        {
            Name = "Time Series Diagnostics";
            Descriptor = Localizable.FlowTemplates.TimeSeriesDiagnostics;
            Image = IconManager.GetImage("TimeSeriesDiagnostics");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof(WizardPageAnalyticsLayoutWPF),
                typeof(WizardPageTimeSeriesDiagnosticsProperties)
            };
        }
    }
}
