/*
 * Binds the offset-style pagination settings of the current item to three numeric boxes and two
 * parameter combos. RefreshView copies the stored values into the controls while `_Refreshing` is
 * set. It then fills both combos from `ItemData.RestParameters` and selects the stored names. Each
 * change handler writes one user edit straight back to `PaginationFields`.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.Core;
using PaginationFieldsOffset = Selmerel.DataTransfer.REST.PaginationFieldsOffset;

namespace Selmerel.WindowsControls
{
    public partial class ApiPaginationOffsetControl : ApiPaginationControlBase
    {
        /// <summary>
        /// True only while RefreshView loads the controls, so the handlers don't write the loaded
        /// (possibly clamped) values back into the model.
        /// </summary>
        private bool _Refreshing;

        /// <summary>
        /// Null when ItemData is null or holds a different pagination type; RefreshView and the
        /// handlers dereference it without a check.
        /// </summary>
        public PaginationFieldsOffset PaginationFields => ItemData?.PaginationFields as PaginationFieldsOffset;

        public ApiPaginationOffsetControl()
        {
            InitializeComponent();

            // Wired here because the designer code hooks up only the NumericUpDown events.
            comboBoxLimitParameter.SelectedIndexChanged += ComboBoxLimitParameter_SelectedIndexChanged;
            comboBoxOffsetParameter.SelectedIndexChanged += ComboBoxOffsetParameter_SelectedIndexChanged;
        }

        protected override void RefreshView()
        {
            _Refreshing = true;

            // NumericUpDown throws if Value is outside its range, so stored values must be
            // 0–300000 for the offset and 1–10000 for the limit. A stored page count outside
            // 1–10000 is shown at the nearest limit.
            numericUpDownInitialOffset.Value = PaginationFields.InitialOffset;
            numericUpDownLimit.Value = PaginationFields.Limit;
            // A stored 0 is shown as 1 and 20000 as 10000, while the model keeps its value because
            // the handler is suppressed.
            numericUpDownNoOfPages.Value = Math.Clamp(PaginationFields.TotalPagesToRequest, numericUpDownNoOfPages.Minimum,
                numericUpDownNoOfPages.Maximum);

            // Filling must come first so that SelectParameters can find the stored names among the
            // combo items.
            FillParameterCombos();
            SelectParameters();

            _Refreshing = false;
        }

        private void SelectParameters()
        {
            // A stored name that no longer matches any parameter is cleared in the model itself,
            // so the combo is left with no selection.
            if (!ItemData.RestParameters.Any(p => p.Name == PaginationFields.OffsetParameterName))
            {
                PaginationFields.OffsetParameterName = null;
            }

            if (!ItemData.RestParameters.Any(p => p.Name == PaginationFields.LimitParameterName))
            {
                PaginationFields.LimitParameterName = null;
            }

            comboBoxOffsetParameter.SelectedItem = PaginationFields.OffsetParameterName;
            comboBoxLimitParameter.SelectedItem = PaginationFields.LimitParameterName;
        }

        private void FillParameterCombos()
        {
            comboBoxOffsetParameter.Items.Clear();
            comboBoxLimitParameter.Items.Clear();

            ItemData.RestParameters.ForEach(p =>
            {
                comboBoxOffsetParameter.Items.Add(p.Name);
                comboBoxLimitParameter.Items.Add(p.Name);
            });
        }

        private void numericUpDownInitialOffset_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            PaginationFields.InitialOffset = (long)numericUpDownInitialOffset.Value;
        }

        private void numericUpDownLimit_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            PaginationFields.Limit = (long)numericUpDownLimit.Value;
        }

        private void numericUpDownNoOfPages_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            PaginationFields.TotalPagesToRequest = (long)numericUpDownNoOfPages.Value;
        }

        private void ComboBoxLimitParameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection is ignored, so a stored parameter name is never cleared from this
            // combo.
            if (_Refreshing || comboBoxLimitParameter?.SelectedItem == null)
                return;

            PaginationFields.LimitParameterName = comboBoxLimitParameter.SelectedItem.ToString();
        }

        private void ComboBoxOffsetParameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing || comboBoxOffsetParameter.SelectedItem == null)
                return;

            PaginationFields.OffsetParameterName = comboBoxOffsetParameter.SelectedItem.ToString();
        }
    }
}
