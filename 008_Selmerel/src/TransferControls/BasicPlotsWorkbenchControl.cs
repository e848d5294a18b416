/*
 * Basic plots editor adapted for the analytics workbench. It swaps in the workbench factory so
 * that plot property controls are created as workbench variants. After base initialization, it
 * passes its own width to the created control when that control supports workbench layout.
 */
using System.Windows.Controls;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class BasicPlotsWorkbenchControl : BasicPlotsEditorControlWPF, ISupportsWorkbenchLayout
    {
        #region ISupportsWorkBenchLayout Members

        public void SetLayout(int width)
        {
        }

        public AnalyticsCardDetails CardDetails { get; set; }

        #endregion

        #region Overridden methods

        protected override Selmerel.Controls.PlotPropertiesControlFactoryBase GetPlotControlFactory()
        {
            // A new factory is returned on each call.
            return new WorkbenchPlotPropertiesControlFactory();
        }

        protected override void InitializeControl()
        {
            // Base initialization must run first to create plotPropertiesControl. The cast skips
            // SetLayout when the control is null or lacks the interface. Width is truncated, so
            // 320.7 becomes 320.
            base.InitializeControl();
            (plotPropertiesControl as ISupportsWorkbenchLayout)?.SetLayout((int) Width);
        }

        #endregion

        #region Private methods

        void AddLabelControl(int width)
        {
        }

        #endregion
    }
}
