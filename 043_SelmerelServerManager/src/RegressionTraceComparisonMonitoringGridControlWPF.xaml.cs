/*
 * Grid view that remembers the left panel's width between uses through DefaultManager under the
 * TraceSplitterWidth key. On load it restores the stored value, then listens for size changes of
 * the left panel and saves its actual width whenever that width changes.
 */
using System;
using System.Windows;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.BaseControls.Common;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.ServerManager
{
    public partial class RegressionTraceComparisonMonitoringGridControlWPF : FlowMonitoringGridControlWPF
    {
        private const string TraceSplitterWidth = "TraceSplitterWidth";

        public RegressionTraceComparisonMonitoringGridControlWPF()
        {
            InitializeComponent();

            Loaded += RegressionTraceComparisonMonitoringGridControl_Load;
        }

        private void RegressionTraceComparisonMonitoringGridControl_Load(object sender, EventArgs e)
        {
            SetWidth();

            panelLeft.SizeChanged += splitContainer_SplitterMoved;
        }

        void SetWidth()
        {
            var strWidth = DefaultManager.GetDefault(TraceSplitterWidth);
            // A missing or unparsable value leaves the column width unchanged, and NaN is filtered
            // out because GridLength rejects it. A stored "300" becomes a 300-star width.
            if (!string.IsNullOrEmpty(strWidth) && double.TryParse(strWidth, out var splitterWidth) && !double.IsNaN(splitterWidth))
            {
                leftColumn.Width = new GridLength(splitterWidth, GridUnitType.Star);
            }
        }

        void splitContainer_SplitterMoved(object sender, SizeChangedEventArgs e)
        {
            // Changes to height alone are ignored, so only a new width is written back.
            if (!e.WidthChanged)
            {
                return;
            }

            DefaultManager.SetDefault(TraceSplitterWidth, panelLeft.ActualWidth.ToString());
        }
    }
}
