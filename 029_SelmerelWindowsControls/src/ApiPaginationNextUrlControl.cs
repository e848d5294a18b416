/*
 * Edits the next-URL pagination settings held by ItemData: where the next URL is read from (header
 * or body), which field holds it, how many pages to request and whether to read until the end.
 * RefreshView copies the stored values into the controls, and each change handler writes the
 * user's edits straight back to PaginationFields. For a body location the field list comes from
 * the output layout's element paths; for a header location the stored path goes into the combo's
 * text.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST;
using PaginationFieldsNextUrl = Selmerel.DataTransfer.REST.PaginationFieldsNextUrl;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.WindowsControls
{
    public partial class ApiPaginationNextUrlControl : ApiPaginationControlBase
    {
        /// <summary>
        /// Set while RefreshView fills the controls, so the change events raised by those
        /// assignments neither write back into PaginationFields nor clear the stored path.
        /// </summary>
        private bool _Refreshing;

        /// <summary>
        /// Read through ItemData on each access and null unless ItemData holds a
        /// PaginationFieldsNextUrl, which every member below needs.
        /// </summary>
        public PaginationFieldsNextUrl PaginationFields => ItemData?.PaginationFields as PaginationFieldsNextUrl;

        public ApiPaginationNextUrlControl()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            _Refreshing = true;
            FillNextUrlFieldList();
            // A stored count outside the designer range of 1 to 10000 is shown at the nearest limit.
            numericUpDownPages.Value = Math.Clamp(PaginationFields.TotalPagesToRequest, numericUpDownPages.Minimum,
                numericUpDownPages.Maximum);
            checkBoxReadTillEnd.Checked = PaginationFields.ReadTillEnd;

            // Checking a radio button raises its CheckedChanged handler: the Body handler fills
            // the field list again, and the Header handler keeps the stored path because
            // _Refreshing is still set.
            if (PaginationFields.FieldLocation == FieldLocation.Body)
            {
                radioButtonNextUrlBody.Checked = true;
            }
            else
            {
                radioButtonNextUrlHeader.Checked = true;
            }
            _Refreshing = false;
        }

        private void FillNextUrlFieldList()
        {
            comboBoxNextUrlField.Items.Clear();

            // Header locations get no list; the stored path is only placed in the combo's text.
            if (PaginationFields.FieldLocation == FieldLocation.Header)
            {
                comboBoxNextUrlField.Text = PaginationFields.NextUrlReceivedParameterPath;
                return;
            }

            var layout = ItemData?.OutputLayout;

            // The lifted comparison is false when layout is null, so a missing layout or one with
            // no referenced fields leaves the list empty.
            bool hasFields = layout?.Referenced.Count > 0;
            if (layout != null && hasFields)
            {
                var listNames = GetElementPaths(layout);
                foreach (var name in listNames)
                {
                    comboBoxNextUrlField.Items.Add(name);
                }
                comboBoxNextUrlField.SelectedItem = PaginationFields.NextUrlReceivedParameterPath;
            }
        }

        #region Event Handlers
        private void radioButtonNextUrlBody_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonNextUrlBody.Checked)
            {
                radioButtonNextUrlHeader.Checked = false;
                PaginationFields.FieldLocation = FieldLocation.Body;
                FillNextUrlFieldList();
            }
        }

        private void radioButtonNextUrlHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonNextUrlHeader.Checked)
            {
                radioButtonNextUrlBody.Checked = false;
                PaginationFields.FieldLocation = FieldLocation.Header;
                // A user switch to Header drops any body field path chosen earlier; during
                // RefreshView the stored path is kept.
                if (!_Refreshing)
                {
                    PaginationFields.NextUrlReceivedParameterPath = null;
                }
                comboBoxNextUrlField.Items.Clear();
            }
        }

        private void comboBoxNextUrlField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            if (comboBoxNextUrlField.SelectedItem != null)
            {
                PaginationFields.NextUrlReceivedParameterPath = comboBoxNextUrlField.SelectedItem.ToString();
            }
        }

        private void comboBoxNextUrlField_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            PaginationFields.NextUrlReceivedParameterPath = comboBoxNextUrlField.Text;
        }

        private void numericUpDownPages_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The designer range of 1 to 10000 keeps this cast within long.
            PaginationFields.TotalPagesToRequest = (long)numericUpDownPages.Value;
        }

        private void checkBoxReadTillEnd_CheckedChanged(object sender, EventArgs e)
        {
            if (!_Refreshing)
            {
                PaginationFields.ReadTillEnd = checkBoxReadTillEnd.Checked;
            }

            // Runs during RefreshView too, so the page count is disabled whenever the stored
            // ReadTillEnd is true.
            numericUpDownPages.Enabled = !checkBoxReadTillEnd.Checked;
        }
        #endregion
    }
}
