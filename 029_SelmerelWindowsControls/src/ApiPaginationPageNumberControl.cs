/*
 * Binds a page-number pagination setup to a form. RefreshView copies the start page, end page and
 * parameter name from ItemData's pagination fields into two numeric boxes and a drop-down of REST
 * parameter names, and the change and key-up handlers write user edits back. The _Refreshing flag
 * makes those handlers do nothing while RefreshView sets the controls, so its own assignments are
 * not written back.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.Core;
using PaginationFieldsPageNumber = Selmerel.DataTransfer.REST.PaginationFieldsPageNumber;

namespace Selmerel.WindowsControls
{
    public partial class ApiPaginationPageNumberControl : ApiPaginationControlBase
    {
        /// <summary>
        /// True only while RefreshView runs; every handler returns early when it is set.
        /// </summary>
        private bool _Refreshing;

        public ApiPaginationPageNumberControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when ItemData is null or its pagination fields are of another type.
        /// </summary>
        private PaginationFieldsPageNumber PaginationFields => ItemData?.PaginationFields as PaginationFieldsPageNumber;

        protected override void RefreshView()
        {
            _Refreshing = true;

            // The Value setter throws for numbers outside the box's range (0 to 9999 here, 0 to
            // 10000 for the end box).
            numericUpDownStartPage.Value = PaginationFields.StartPageNumber;
            numericUpDownEndPage.Value = PaginationFields.EndPageNumber;

            // Filling must come first so the stored name can be matched among the items.
            FillCombo();
            SelectParameter();

            _Refreshing = false;
        }

        private void SelectParameter()
        {
            // A stored name missing from the REST parameters is cleared, so a refresh can change
            // the model and leave no selection.
            if (!ItemData.RestParameters.Any(p => p.Name == PaginationFields.PageNumberParameterName))
            {
                PaginationFields.PageNumberParameterName = null;
            }

            comboBoxParameter.SelectedItem = PaginationFields.PageNumberParameterName;
        }

        private void FillCombo()
        {
            comboBoxParameter.Items.Clear();

            ItemData.RestParameters.ForEach(p => comboBoxParameter.Items.Add(p.Name));
        }

        private void numericUpDownStartPage_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            PaginationFields.StartPageNumber = (long)numericUpDownStartPage.Value;
        }

        private void numericUpDownEndPage_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            PaginationFields.EndPageNumber = (long)numericUpDownEndPage.Value;
        }

        private void comboBoxParameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared selection is ignored, so the stored name is kept.
            if (_Refreshing || comboBoxParameter?.SelectedItem == null) return;

            PaginationFields.PageNumberParameterName = comboBoxParameter.SelectedItem.ToString();
        }

        private void NumericUpDownEndPage_KeyUp(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // When the inner edit box's text is empty, 0 is stored instead of Value.
            if (string.IsNullOrEmpty(numericUpDownEndPage?.ActiveControl?.Text))
            {
                PaginationFields.EndPageNumber = 0;

                return;
            }

            PaginationFields.EndPageNumber = (long)numericUpDownEndPage.Value;
        }

        private void NumericUpDownStartPage_KeyUp(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // Same rule as the end page: empty text stores 0.
            if (string.IsNullOrEmpty(numericUpDownStartPage?.ActiveControl?.Text))
            {
                PaginationFields.StartPageNumber = 0;

                return;
            }

            PaginationFields.StartPageNumber = (long)numericUpDownStartPage.Value;
        }

    }
}
