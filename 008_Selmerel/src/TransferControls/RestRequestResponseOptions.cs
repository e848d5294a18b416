/*
 * Edits the retry, delay, timeout, parallelism and response-layout settings of a REST dataflow
 * item through numeric and check-box controls. Assigning Action decides, by whether the item is
 * the OpenAPI variant, which controls show and where several of them sit. RefreshView copies the
 * item's values into the controls while _Refreshing is set, so the change handlers fired by those
 * assignments return early. Once the flag clears, each user edit flows one way from its control
 * into the matching property of CurrentInstance, the item cast to DataflowItemDataRestBase.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public partial class RestRequestResponseOptions : BaseDataFlowItemEditorControl
    {
        /// <summary>
        /// True only while RefreshView runs, so events raised by its own assignments don't write
        /// the same values back to the item.
        /// </summary>
        private bool _Refreshing = false;
        /// <summary>
        /// OpenAPI items get the three response-layout check boxes; all other items get the timeout
        /// field instead.
        /// </summary>
        private bool IsNewClient => Action is DataflowItemDataRestOpenApi;

        public RestRequestResponseOptions()
        {
            InitializeComponent();
            AutoScroll = true;
            AutoScrollMinSize = new System.Drawing.Size(300, 200);
        }

        /// <summary>
        /// Visibility and positions are recomputed on every assignment, so one control instance can
        /// switch between item kinds.
        /// </summary>
        public override IFlowItemData Action
        {
            get { return base.Action; }
            set
            {
                base.Action = value;
                RefreshVisibility();
                ShiftControls(!(Action is DataflowItemDataRestOpenApi));
            }
        }

        /// <summary>
        /// These positions replace the Designer ones. With Up true (non-OpenAPI items) the five
        /// controls sit 30 pixels lower than with Up false, e.g. checkBoxIgnoreCodes at y 140
        /// instead of 110.
        /// </summary>
        private void ShiftControls(bool Up)
        {
            if (!Up)
            {
                labelDegree.Location = new System.Drawing.Point(37, 180);
                checkBoxIgnoreCodes.Location = new System.Drawing.Point(20, 110);
                checkBoxContinueOnRetryFailure.Location = new System.Drawing.Point(20, 133);
                checkBoxUseParallelism.Location = new System.Drawing.Point(20, 156);
                numericUpDownDegree.Location = new System.Drawing.Point(149, 178);
            }
            else
            {
                labelDegree.Location = new System.Drawing.Point(37, 210);
                checkBoxIgnoreCodes.Location = new System.Drawing.Point(20, 140);
                checkBoxContinueOnRetryFailure.Location = new System.Drawing.Point(20, 163);
                checkBoxUseParallelism.Location = new System.Drawing.Point(20, 186);
                numericUpDownDegree.Location = new System.Drawing.Point(149, 208);
            }
        }

        /// <summary>
        /// The timeout group and the Include group are opposite, so exactly one of them is visible
        /// for any item.
        /// </summary>
        private void RefreshVisibility()
        {
            numericUpDownTimout.Visible = !IsNewClient;
            labelTimeout.Visible = !IsNewClient;

            checkBoxIncludeContentAsString.Visible = IsNewClient;
            checkBoxIncludeRawBytes.Visible = IsNewClient;
            checkBoxIncludeResponseHeaders.Visible = IsNewClient;
        }

        public DataflowItemDataRestBase CurrentInstance => Action as DataflowItemDataRestBase;

        private void numericUpDownTimout_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            // The decimal Value is capped by the control's Maximum of 99999999, which fits in an
            // int, so the cast keeps the value.
            CurrentInstance.TimeoutMilliseconds = (int)numericUpDownTimout.Value;
        }

        private void numericUpDownRetryCount_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            CurrentInstance.NumberOfRetries = (int)numericUpDownRetryCount.Value;
        }

        private void numericUpDownRequestDelay_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            CurrentInstance.DelayBetweenCalls = (int)numericUpDownRequestDelay.Value;
        }

        private void numericUpDownRetryDelay_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            CurrentInstance.DelayBetweenRetries = (int)numericUpDownRetryDelay.Value;
        }

        private void checkBoxIgnoreCodes_CheckedChanged(object sender, EventArgs e)
        {

            if (_Refreshing)
                return;
            CurrentInstance.IgnoreErrorStatusCode = checkBoxIgnoreCodes.Checked;
        }
        private void checkBoxContinueOnRetryFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            CurrentInstance.ContinueOnRetryFailure = checkBoxContinueOnRetryFailure.Checked;
        }

        private void checkBoxUseParallelism_CheckedChanged(object sender, EventArgs e)
        {
            // These lines run before the _Refreshing check, so the degree controls also follow the
            // check box when RefreshView changes it.
            labelDegree.Enabled = checkBoxUseParallelism.Checked;
            numericUpDownDegree.Enabled = checkBoxUseParallelism.Checked;

            if (_Refreshing)
                return;
            CurrentInstance.UseParallelism = checkBoxUseParallelism.Checked;
        }

        private void numericUpDownDegree_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            CurrentInstance.DegreeOfParallelism = (int)numericUpDownDegree.Value;
        }

        private void checkBoxIncludeContentAsString_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // This and the next two handlers write into ResponseLayoutOptions rather than onto the
            // item itself; their check boxes show only for OpenAPI items.
            CurrentInstance.ResponseLayoutOptions.IncludeContentAsString = checkBoxIncludeContentAsString.Checked;
        }

        private void checkBoxIncludeResponseHeaders_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders = checkBoxIncludeResponseHeaders.Checked;
        }

        private void checkBoxIncludeRawBytes_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            CurrentInstance.ResponseLayoutOptions.IncludeRawBytes = checkBoxIncludeRawBytes.Checked;
        }
        /// <summary>
        /// Copies the item into the controls. Each handler checks _Refreshing before writing, so
        /// these assignments leave the item untouched.
        /// </summary>
        protected override void RefreshView()
        {
            _Refreshing = true;

            numericUpDownRequestDelay.Value = CurrentInstance.DelayBetweenCalls;
            numericUpDownRetryCount.Value = CurrentInstance.NumberOfRetries;
            numericUpDownRetryDelay.Value = CurrentInstance.DelayBetweenRetries;
            
            // Timeout is read only for non-OpenAPI items and the layout options only for OpenAPI
            // items, matching what RefreshVisibility shows.
            if (!IsNewClient)
            {
                numericUpDownTimout.Value = CurrentInstance.TimeoutMilliseconds;
            }

            if (IsNewClient)
            {
                checkBoxIncludeRawBytes.Checked = CurrentInstance.ResponseLayoutOptions.IncludeRawBytes;
                checkBoxIncludeContentAsString.Checked = CurrentInstance.ResponseLayoutOptions.IncludeContentAsString;
                checkBoxIncludeResponseHeaders.Checked = CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders;
            }

            checkBoxIgnoreCodes.Checked = CurrentInstance.IgnoreErrorStatusCode;
            checkBoxContinueOnRetryFailure.Checked = CurrentInstance.ContinueOnRetryFailure;
            checkBoxUseParallelism.Checked = CurrentInstance.UseParallelism;
            labelDegree.Enabled = CurrentInstance.UseParallelism;
            numericUpDownDegree.Enabled = CurrentInstance.UseParallelism;
            // The control's Minimum is 1, and a smaller Value would be rejected, so a stored 0
            // displays as 1. The item keeps its 0 because the handler is suppressed here.
            numericUpDownDegree.Value = CurrentInstance.DegreeOfParallelism < 1 ? 1 : CurrentInstance.DegreeOfParallelism;

            // Cleared last so that user edits after the refresh are written back again.
            _Refreshing = false;
        }
    }
}
