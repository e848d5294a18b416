/*
 * Workbench variant of the histogram properties control. It adds card details and a SetLayout that
 * ignores the width, leaving sizing to the base control; the frequency polygon and spike controls
 * derive from it.
 */
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class WorkbenchHistogramPropertiesControl : HistogramPropertiesControlWPF, ISupportsWorkbenchLayout
    {
        public WorkbenchHistogramPropertiesControl() =>
            InitializeComponent();

        public void SetLayout(int width)
        {
        }

        #region ISupportsWorkbenchLayout Members

        public AnalyticsCardDetails CardDetails { get; set; }

        #endregion
    }
}
