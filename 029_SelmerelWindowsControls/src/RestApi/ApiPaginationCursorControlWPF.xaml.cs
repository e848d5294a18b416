/*
 * Edits the cursor pagination settings of a REST item: where the cursor is read from in the
 * response (a body path or a header name), which request parameter carries it back, and how many
 * pages to request. RefreshView loads every control from the PaginationFieldsCursor with
 * _refreshing set, so the change handlers do not write values back while loading. After that, each
 * handler writes a user change straight into the fields. Parameter choices come from the item's
 * REST parameters or from input layout paths, depending on UseParameterFromInputBody. Body cursor
 * fields are listed from output layout paths.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.BaseControls;
using PaginationFieldsCursor = Selmerel.DataTransfer.REST.PaginationFieldsCursor;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.WindowsControls.RestApi
{
    public partial class ApiPaginationCursorControlWPF : ApiPaginationControlBaseWPF
    {
        private bool _refreshing = false;
        public ApiPaginationCursorControlWPF()
        {
            InitializeComponent();
            checkboxParamInBody.Click += CheckboxParamInBody_CheckedChanged;
            radioButtonCursorBody.Click += radioButtonCursorBody_CheckedChanged;
            radioButtonCursorHeader.Click += radioButtonCursorHeader_CheckedChanged;
            checkBoxCursorReadTillEnd.Click += checkBoxCursorReadTillEnd_CheckedChanged;
            // The handler is attached to both Click and Checked. Checked also fires when
            // RefreshView sets IsChecked to true, so the page count enable state is updated during
            // loading while the flag skips the write.
            checkBoxCursorReadTillEnd.Checked += checkBoxCursorReadTillEnd_CheckedChanged;
            comboBoxCursorField.SelectionChanged += comboBoxCursorField_SelectedIndexChanged;
            comboBoxCursorParameter.SelectionChanged += comboBoxCursorParameter_SelectedIndexChanged;
            numericUpDownCursorNoOfPages.ValueChanged += numericUpDownCursorNoOfPages_ValueChanged;
        }

        /// <summary>
        /// Null when there is no item, or when the item's fields belong to another pagination
        /// pattern, and every handler then skips its write.
        /// </summary>
        public PaginationFieldsCursor PaginationFields
        {
            get
            {
                return ItemData?.PaginationFields as PaginationFieldsCursor;
            }
        }

        private void CheckboxParamInBody_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_refreshing) return;

            if (PaginationFields != null)
                PaginationFields.UseParameterFromInputBody = checkboxParamInBody.IsChecked.GetValueOrDefault();

            // The selection is cleared before the list is refilled from the other source, so a
            // name from the old list is not left selected.
            comboBoxCursorParameter.SelectedItem = null;

            FillParametersList();
        }

        protected override void RefreshView()
        {
            _refreshing = true;
            checkboxParamInBody.IsChecked = PaginationFields?.UseParameterFromInputBody;
            // The cursor field list is filled first, so ValidateCursorFields can see whether the
            // stored body path matched a listed item.
            FillCursorFieldList();
            if (PaginationFields != null)
            {
                numericUpDownCursorNoOfPages.Value = PaginationFields.TotalPagesToRequest;
                checkBoxCursorReadTillEnd.IsChecked = PaginationFields.ReadTillEnd;
                FillParametersList();
                // Any location other than Body selects the header radio. Setting IsChecked from
                // code does not raise Click, so the radio handlers do not run here.
                if (PaginationFields.FieldLocation == FieldLocation.Body)
                {
                    radioButtonCursorBody.IsChecked = true;
                }
                else
                {
                    radioButtonCursorHeader.IsChecked = true;
                }
            }
            _refreshing = false;
            // This runs after _refreshing is reset, so if no body cursor field was matched, the stored
            // path is cleared.
            ValidateCursorFields();
        }

        /// <summary>
        /// Clears the stored parameter name when no REST parameter has that exact name, then
        /// selects the stored name, which clears the selection once the name is null. For example,
        /// a stored "cursor" with parameters "page" and "limit" becomes null.
        /// </summary>
        private void SetParameter()
        {
            if (string.IsNullOrEmpty(PaginationFields?.CursorParameterName)) return;

            // ItemData is non-null here because PaginationFields was reached through it.
            var paramExists = ItemData.RestParameters.Any(p => p.Name == PaginationFields.CursorParameterName);
            if (!paramExists)
                PaginationFields.CursorParameterName = null;
            comboBoxCursorParameter.SelectedItem = PaginationFields.CursorParameterName;
        }

        private void ValidateCursorFields()
        {
            // Header locations keep free-typed header names. Only a body path has to match an item
            // in the list.
            if (comboBoxCursorField.SelectedItem == null && PaginationFields != null
                && PaginationFields.FieldLocation != FieldLocation.Header)
            {
                PaginationFields.CursorRecievedParameterPath = null;
            }
        }

        private void FillParametersList()
        {
            // Clearing the items makes SelectedItem null, and the selection handler ignores null,
            // so the stored name is not overwritten.
            comboBoxCursorParameter.Items.Clear();
            if (PaginationFields?.UseParameterFromInputBody == true)
            {
                FillUsingInputLayout();
            }
            else
            {
                FillUsingParameters();

                SetParameter();
            }
        }

        private void FillUsingInputLayout()
        {
            var inputLayout = ItemData?.InputLayout;
            // With no input layout, or an empty one, the list stays empty and the stored name is
            // left unchanged.
            if (inputLayout == null || inputLayout.Referenced.Count == 0)
                return;

            GetPaths(inputLayout).ForEach(item => comboBoxCursorParameter.Items.Add(item));

            SetValue();
        }

        /// <summary>
        /// Works like SetParameter but checks against the combo box items. An exact string match
        /// selects the name, and no match clears the stored name.
        /// </summary>
        private void SetValue()
        {
            if (string.IsNullOrEmpty(PaginationFields?.CursorParameterName))
                return;

            var paramExists = comboBoxCursorParameter.Items.OfType<string>()
                .Any(x => x == PaginationFields.CursorParameterName);

            if (paramExists)
            {
                comboBoxCursorParameter.SelectedItem = PaginationFields.CursorParameterName;
            }
            else
                PaginationFields.CursorParameterName = null;
        }

        private void FillUsingParameters()
        {
            ItemData.RestParameters.ForEach(p => comboBoxCursorParameter.Items.Add(p.Name));
        }

        private void FillCursorFieldList()
        {
            comboBoxCursorField.Items.Clear();

            // For header locations the combo box is used as a text box: it shows the stored header
            // name and offers no list items.
            if (PaginationFields?.FieldLocation == FieldLocation.Header)
            {
                comboBoxCursorField.Text = PaginationFields.CursorRecievedParameterPath;
                return;
            }

            var outputLayout = ItemData?.OutputLayout;
            if (outputLayout == null || outputLayout.Referenced.Count == 0)
                return;

            GetPaths(outputLayout).ForEach(item => comboBoxCursorField.Items.Add(item));

            // A stored path that is not among the items leaves the selection null, and
            // ValidateCursorFields then clears it after a refresh.
            comboBoxCursorField.SelectedItem = PaginationFields?.CursorRecievedParameterPath;
        }

        private string[] GetPaths(BaseLayout layout)
        {
            var paths = RestApiLayoutHelper.GetElementPaths(layout);
            return paths.ToArray();
        }

        private void radioButtonCursorBody_CheckedChanged(object sender, System.EventArgs e)
        {
            // Acts only when this radio has ended up checked.
            if (radioButtonCursorBody.IsChecked != true) return;
            radioButtonCursorHeader.IsChecked = false;
            if (PaginationFields != null)
                PaginationFields.FieldLocation = FieldLocation.Body;
            // The field list is refilled for the new location. A stored body path is selected
            // again only if it appears among the output layout paths.
            FillCursorFieldList();
        }

        private void comboBoxCursorField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_refreshing) return;
            // Null selections, such as those caused by clearing the items, do not overwrite the
            // stored path.
            if (comboBoxCursorField.SelectedItem != null && PaginationFields != null)
                PaginationFields.CursorRecievedParameterPath = comboBoxCursorField.SelectedItem.ToString();
        }

        private void radioButtonCursorHeader_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioButtonCursorHeader.IsChecked != true) return;
            radioButtonCursorBody.IsChecked = false;
            if (PaginationFields != null)
                PaginationFields.FieldLocation = FieldLocation.Header;
            FillCursorFieldList();
        }

        private void comboBoxCursorField_TextChanged(object sender, System.EventArgs e)
        {
            if (_refreshing) return;
            // The typed text is copied as is, including an empty string.
            if (PaginationFields != null)
                PaginationFields.CursorRecievedParameterPath = comboBoxCursorField.Text;
        }

        private void numericUpDownCursorNoOfPages_ValueChanged(object sender, System.EventArgs e)
        {
            if (_refreshing) return;
            if (PaginationFields == null) return;
            // An empty numeric box keeps the previously stored page count.
            if (numericUpDownCursorNoOfPages.Value == null) return;
            PaginationFields.TotalPagesToRequest = (long)numericUpDownCursorNoOfPages.Value.Value;
        }

        private void checkBoxCursorReadTillEnd_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_refreshing)
            {
                if (PaginationFields != null)
                    PaginationFields.ReadTillEnd = checkBoxCursorReadTillEnd.IsChecked.GetValueOrDefault();
            }
            // This runs during refresh too, so the enable state always follows the checkbox.
            // Checked gives false, unchecked gives true, and null gives false because the negated
            // null falls back to false.
            numericUpDownCursorNoOfPages.IsEnabled = labelNumberOfPages.IsEnabled = !checkBoxCursorReadTillEnd.IsChecked ?? false;
        }

        private void comboBoxCursorParameter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_refreshing || comboBoxCursorParameter?.SelectedItem == null) return;
            if (PaginationFields != null)
                PaginationFields.CursorParameterName = comboBoxCursorParameter.SelectedItem.ToString();
        }
    }
}
