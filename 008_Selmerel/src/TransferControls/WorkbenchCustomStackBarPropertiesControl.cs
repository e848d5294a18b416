/*
 * Workbench variant of the stacked bar properties control. It adds card details and a SetLayout
 * that accepts any width and changes nothing, so the control keeps its inherited sizing.
 */
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class WorkbenchCustomStackBarPropertiesControl : StackedBarPropertiesControl, ISupportsWorkbenchLayout
    {
        public WorkbenchCustomStackBarPropertiesControl() =>
            InitializeComponent();

        public void SetLayout(int width)
        {
        }

        #region ISupportsWorkbenchLayout Members

        public AnalyticsCardDetails CardDetails { get; set; }

        #endregion
    }
}
