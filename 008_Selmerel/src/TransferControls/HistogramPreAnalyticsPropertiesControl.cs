/*
 * Histogram properties control for pre-analytics testing items, with workbench layout support.
 * RefreshView sets _ModifiedByRefresh around its work, and each change handler returns at once
 * while the flag is set, so updates made by a refresh are not treated as user edits. None of the
 * handler overrides calls base, so the base reaction to these inputs does not run.
 */
using System;
using MongoDB.Driver;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Controls;
using Selmerel.Transfer.Dataflow;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    public class HistogramPreAnalyticsPropertiesControl : HistogramPropertiesControlWPF, ISupportsWorkbenchLayout
    {
        public HistogramPreAnalyticsPropertiesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the base CurrentInstance with the pre-analytics item type; the cast throws if
        /// Action holds another item type.
        /// </summary>
        private new DataflowItemDataPreAnalyticsTesting CurrentInstance => 
            (DataflowItemDataPreAnalyticsTesting)Action;

        public void SetLayout(int width)
        {
        }

        public AnalyticsCardDetails CardDetails { get; set; }

        protected override void RefreshView()
        {
            // The flag must be set before control values change and cleared afterwards; otherwise
            // the handlers below would react to the refresh itself.
            _ModifiedByRefresh = true;

            _ModifiedByRefresh = false;
        }

        protected override void numericUpDownBins_ValueChanged(object sender, EventArgs e)
        {
            // The same early-return guard is repeated in every handler below.
            if (_ModifiedByRefresh) return;
        }

        protected override void checkBoxAutoBins_Checked(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
        }

        protected override void enumComboBoxBinningMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
        }

        protected override void RadioButtonBins_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
        }

        protected override void RadioButtonBinWidth_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
        }

        protected override void NumericUpDownBinWidth_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
        }

        protected override void CheckBoxCumulativeHistogram_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
        }
    }
}
