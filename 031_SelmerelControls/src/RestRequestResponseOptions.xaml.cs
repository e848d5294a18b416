/*
 * Binds a REST item's request options (call delay, retry count and delay, timeout, error-status
 * handling, retry-failure handling and parallelism) to up-down and checkbox controls. RefreshView
 * pushes the item's values into the controls while _Refreshing is set, and each change handler
 * writes its control's value back to CurrentInstance only when the flag is clear, so loading
 * values does not echo them into the item. CurrentInstance is re-cast from Action on every access.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.REST;


namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for RestRequestResponseOptions.xaml
    /// </summary>
    public partial class RestRequestResponseOptionsWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// True only during RefreshView; every handler checks it before writing to the item.
        /// </summary>
        private bool _Refreshing;
        public RestRequestResponseOptionsWPF()
        {
            InitializeComponent();
            AddDelegates();
        }
        public DataflowItemDataRestBase CurrentInstance => Action as DataflowItemDataRestBase;

        private void AddDelegates()
        {
            numericUpDownRequestDelay.ValueChanged += numericUpDownRequestDelay_ValueChanged;
            numericUpDownRetryDelay.ValueChanged += numericUpDownRetryDelay_ValueChanged;
            numericUpDownRetryCount.ValueChanged += numericUpDownRetryCount_ValueChanged;
            numericUpDownDegree.ValueChanged += numericUpDownDegree_ValueChanged;
            numericUpDownTimeout.ValueChanged += numericUpDownTimeout_ValueChanged;
            // Checkboxes use Click, which WPF raises on user interaction and not when IsChecked is
            // set in code.
            checkBoxIgnoreCodes.Click += checkBoxIgnoreCodes_CheckedChanged;
            checkBoxContinueOnRetryFailure.Click += checkBoxContinueOnRetryFailure_CheckedChanged;
            checkBoxUseParallelism.Click += checkBoxUseParallelism_CheckedChanged;
        }

        protected override void RefreshView()
        {
            _Refreshing = true;
            numericUpDownRequestDelay.Value = CurrentInstance.DelayBetweenCalls;
            numericUpDownRetryCount.Value = CurrentInstance.NumberOfRetries;
            numericUpDownRetryDelay.Value = CurrentInstance.DelayBetweenRetries;
            numericUpDownTimeout.Value = CurrentInstance.TimeoutMilliseconds;
            checkBoxIgnoreCodes.IsChecked = CurrentInstance.IgnoreErrorStatusCode;
            checkBoxContinueOnRetryFailure.IsChecked = CurrentInstance.ContinueOnRetryFailure;
            checkBoxUseParallelism.IsChecked = CurrentInstance.UseParallelism;
            labelDegreeOfParallelism.IsEnabled = CurrentInstance.UseParallelism;
            numericUpDownDegree.IsEnabled = CurrentInstance.UseParallelism;
            // A stored degree outside 1–10 is displayed as 1, e.g. 0 or 12 shows 1; the item keeps
            // its value because the change handler is suppressed during refresh.
            numericUpDownDegree.Value = CurrentInstance.DegreeOfParallelism is < 1 or > 10 ? 1 : CurrentInstance.DegreeOfParallelism;

            _Refreshing = false;
        }

        #region UpDown Handlers
        private void numericUpDownTimeout_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // The cast to int drops any fractional part of the up-down value.
            CurrentInstance.TimeoutMilliseconds = (int)numericUpDownTimeout.Value!.Value;
        }

        private void numericUpDownRetryCount_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            CurrentInstance.NumberOfRetries = (int)numericUpDownRetryCount.Value!.Value;
        }

        private void numericUpDownRequestDelay_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            CurrentInstance.DelayBetweenCalls = (int)numericUpDownRequestDelay.Value!.Value;
        }

        private void numericUpDownRetryDelay_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            CurrentInstance.DelayBetweenRetries = (int)numericUpDownRetryDelay.Value!.Value;
        }
        #endregion // Updown Handlers
        #region Checkbox
        private void checkBoxIgnoreCodes_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            CurrentInstance.IgnoreErrorStatusCode = checkBoxIgnoreCodes.IsChecked ?? false;
        }

        private void checkBoxContinueOnRetryFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            CurrentInstance.ContinueOnRetryFailure = checkBoxContinueOnRetryFailure.IsChecked ?? false;
        }
        #endregion // Checkbox

        private void checkBoxUseParallelism_CheckedChanged(object sender, EventArgs e)
        {
            // Enabled state is updated before the guard so the degree controls follow the checkbox
            // even during refresh; only the write to the item is suppressed.
            labelDegreeOfParallelism.IsEnabled = checkBoxUseParallelism.IsChecked ?? false;
            numericUpDownDegree.IsEnabled = checkBoxUseParallelism.IsChecked ?? false;
            if (_Refreshing) return;
            CurrentInstance.UseParallelism = checkBoxUseParallelism.IsChecked ?? false;
        }

        private void numericUpDownDegree_ValueChanged(object sender, EventArgs e)
        {
            if(_Refreshing) return;
            // Unlike RefreshView, no 1–10 clamp is applied here; the up-down's value is stored as
            // is.
            CurrentInstance.DegreeOfParallelism = (int)numericUpDownDegree.Value!.Value;
        }
    }
}
