/*
 * Workbench variant of the nested pie properties control. It adds card details and a SetLayout
 * that ignores the width, so sizing stays with the base control.
 */
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class WorkbenchNestedPiePropertiesControl : NestedPiePropertiesControlWPF, ISupportsWorkbenchLayout
    {
        public WorkbenchNestedPiePropertiesControl() =>
            InitializeComponent();

        public void SetLayout(int width)
        {
        }

        #region ISupportsWorkbenchLayout Members

        public AnalyticsCardDetails CardDetails { get; set; }

        #endregion
    }
}
