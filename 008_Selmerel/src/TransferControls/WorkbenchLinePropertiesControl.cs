/*
 * Workbench variant of the line properties control. It adds card details and a SetLayout that
 * ignores the width, so sizing stays with the base control.
 */
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class WorkbenchLinePropertiesControl : LinePropertiesControlWPF, ISupportsWorkbenchLayout
    {
        public WorkbenchLinePropertiesControl() =>
            InitializeComponent();

        public void SetLayout(int width)
        {
        }

        #region ISupportsWorkbenchLayout Members

        public AnalyticsCardDetails CardDetails { get; set; }

        #endregion
    }
}
