/*
 * Distribution plots editor adapted for the analytics workbench. It uses the workbench factory, so
 * plot property controls are workbench variants. After base initialization, it passes its own
 * width to the created control if that control supports workbench layout.
 */
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class DistributionPlotsWorkbenchControl : DistributionPlotsEditorControlWPF, ISupportsWorkbenchLayout
    {
        public DistributionPlotsWorkbenchControl()
        {
            InitializeComponent();
        }

        #region ISupportsWorkbenchLayout Members

        public void SetLayout(int width)
        {
        }

        public AnalyticsCardDetails CardDetails { get; set; }

        #endregion

        #region Overridden methods

        protected override Selmerel.Controls.PlotPropertiesControlFactoryBase GetPlotControlFactory()
        {
            // A new factory instance is returned on each call.
            return new WorkbenchPlotPropertiesControlFactory();
        }

        protected override void InitializeControl()
        {
            // Base initialization runs first so that plotPropertiesControl exists. The cast skips
            // SetLayout when the control is null or lacks the interface. Width is truncated to an
            // int.
            base.InitializeControl();
            (plotPropertiesControl as ISupportsWorkbenchLayout)?.SetLayout((int) Width);
        }

        #endregion

        #region private methods

        void AddLabelControl(int width)
        {
        }

        #endregion
    }
}
