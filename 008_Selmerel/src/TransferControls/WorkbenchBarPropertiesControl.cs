/*
 * Workbench variant of the bar properties control. It carries card details, and SetLayout fixes
 * its height regardless of the width passed in.
 */
using System.Windows;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class WorkbenchBarPropertiesControl : BarPropertiesControl, ISupportsWorkbenchLayout
    {
        public WorkbenchBarPropertiesControl() => InitializeComponent();

        public void SetLayout(int width)
        {
            // The width argument is ignored, so every call sets the same height of 400.
            Height = 400;
        }

        #region ISupportsWorkbenchLayout Members

        public AnalyticsCardDetails CardDetails { get; set; }

        #endregion
    }
}
