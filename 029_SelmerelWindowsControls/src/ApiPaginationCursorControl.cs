/*
 * Edits cursor pagination settings: where the next cursor is read from, which request parameter
 * carries it, and how many pages to fetch or whether to read until the end. The cursor source is
 * either a response body path picked from the output layout or a header name shown as text.
 * RefreshView loads every control from PaginationFields while _Refreshing is set, so most change
 * handlers skip writing back. After that, each handler writes its control's value straight into
 * PaginationFields.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using PaginationFieldsCursor = Selmerel.DataTransfer.REST.PaginationFieldsCursor;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.WindowsControls
{
    public partial class ApiPaginationCursorControl : ApiPaginationControlBase
    {
        private bool _Refreshing;

        /// <summary>
        /// The cast gives null when the item holds another pattern's fields; the methods below
        /// dereference it without checks, so the item must carry cursor fields.
        /// </summary>
        public PaginationFieldsCursor PaginationFields => ItemData?.PaginationFields as PaginationFieldsCursor;

        public ApiPaginationCursorControl()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            _Refreshing = true;
            FillCursorFieldList();

            // A stored count outside the designer range of 1 to 10000 is shown at the nearest limit.
            numericUpDownCursorNoOfPages.Value = Math.Clamp(PaginationFields.TotalPagesToRequest, numericUpDownCursorNoOfPages.Minimum,
                numericUpDownCursorNoOfPages.Maximum);

            // This assignment raises CheckedChanged, which skips the write but still sets whether
            // the page count is enabled.
            checkBoxCursorReadTillEnd.Checked = PaginationFields.ReadTillEnd;

            FillParametersList();

            // Must follow FillParametersList, because it selects from that list.
            SetParameter();

            // The radio handlers are not guarded by _Refreshing, so checking a button here sets
            // FieldLocation to the value it already has and refills the field list.
            if (PaginationFields.FieldLocation == FieldLocation.Body)
                radioButtonCursorBody.Checked = true;
            else
                radioButtonCursorHeader.Checked = true;

            _Refreshing = false;
        }

        private void SetParameter()
        {
            // A stored name missing from the item's parameters is cleared in the data itself.
            // Example: stored "cursor" with only "page" defined becomes null, and the combo shows
            // no selection.
            if (!ItemData.RestParameters.Any(p => p.Name == PaginationFields.CursorParameterName))
                PaginationFields.CursorParameterName = null;

            comboBoxCursorParameter.SelectedItem = PaginationFields.CursorParameterName;
        }

        private void FillParametersList()
        {
            comboBoxCursorParameter.Items.Clear();

            ItemData.RestParameters.ForEach(p => comboBoxCursorParameter.Items.Add(p.Name));
        }

        private void FillCursorFieldList()
        {
            comboBoxCursorField.Items.Clear();

            if (PaginationFields.FieldLocation == FieldLocation.Header)
            {
                // In header mode the list stays empty and only Text is set.
                comboBoxCursorField.Text = PaginationFields.CursorRecievedParameterPath;
                return;
            }

            var outputLayout = ItemData?.OutputLayout;
            // Without a layout, or with no referenced entries, the list stays empty.
            if (outputLayout != null && outputLayout.Referenced.Count > 0)
            {
                var listOfStrings = GetElementPaths(outputLayout);

                foreach (var s in listOfStrings)
                {
                    comboBoxCursorField.Items.Add(s);
                }
                // A stored path that is not in the list leaves nothing selected.
                comboBoxCursorField.SelectedItem = PaginationFields.CursorRecievedParameterPath;
            }
        }

        private void radioButtonCursorBody_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonCursorBody.Checked)
            {
                radioButtonCursorHeader.Checked = false;
                PaginationFields.FieldLocation = FieldLocation.Body;

                FillCursorFieldList();
            }
        }

        private void comboBoxCursorField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            if (comboBoxCursorField.SelectedItem != null)
            {
                PaginationFields.CursorRecievedParameterPath = comboBoxCursorField.SelectedItem.ToString();
            }
        }

        private void radioButtonCursorHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonCursorHeader.Checked)
            {
                radioButtonCursorBody.Checked = false;
                PaginationFields.FieldLocation = FieldLocation.Header;

                FillCursorFieldList();
            }
        }

        private void comboBoxCursorField_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // Stores the text on every change outside a refresh, which covers header mode, where
            // the path is text rather than a list item.
            PaginationFields.CursorRecievedParameterPath = comboBoxCursorField.Text;
        }

        private void numericUpDownCursorNoOfPages_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // The value lies between 1 and 10000, so the cast to long is exact.
            PaginationFields.TotalPagesToRequest = (long)numericUpDownCursorNoOfPages.Value;
        }

        private void checkBoxCursorReadTillEnd_CheckedChanged(object sender, EventArgs e)
        {
            if (!_Refreshing)
            {
                PaginationFields.ReadTillEnd = checkBoxCursorReadTillEnd.Checked;
            }

            // Runs during refreshes too, so the page count is disabled whenever ReadTillEnd is
            // set.
            numericUpDownCursorNoOfPages.Enabled = !checkBoxCursorReadTillEnd.Checked;
        }

        private void comboBoxCursorParameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, such as after SetParameter cleared the name, leaves the stored
            // name as it is.
            if (_Refreshing || comboBoxCursorParameter?.SelectedItem == null) return;

            PaginationFields.CursorParameterName = comboBoxCursorParameter.SelectedItem.ToString();
        }
    }
}
