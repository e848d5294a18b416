/*
 * Shows and edits the next-URL pagination settings of the current item: where the next-page URL is
 * read from (response body or header), its path, how many pages to request and whether to read to
 * the end. RefreshView copies the stored settings into the controls while _refreshing is set, so
 * the handlers that write values back ignore those changes made from code. In body mode the path
 * is picked from the element paths of the item's output layout. In header mode it is typed as free
 * text. Each handler writes its control's value straight into PaginationFields when that object
 * exists.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.WindowsControls.RestApi
{
    /// <summary>
    /// Interaction logic for ApiPaginationNextUrlControlWPF.xaml
    /// </summary>
    public partial class ApiPaginationNextUrlControlWPF : ApiPaginationControlBaseWPF
    {
        /// <summary>
        /// Set for the whole of RefreshView so value-changed handlers don't write control values
        /// back while the controls are filled from the settings.
        /// </summary>
        bool _refreshing;

        public ApiPaginationNextUrlControlWPF()
        {
            InitializeComponent();
            comboBoxNextUrlField.SelectionChanged += comboBoxNextUrlField_SelectedIndexChanged;
            checkBoxReadTillEnd.Click += checkBoxReadTillEnd_CheckedChanged;
            // Click covers user toggles in either direction, and Checked also fires when
            // RefreshView sets IsChecked to true from code.
            checkBoxReadTillEnd.Checked += checkBoxReadTillEnd_CheckedChanged;
            radioButtonNextUrlBody.Click += radioButtonNextUrlBody_CheckedChanged;
            radioButtonNextUrlHeader.Click += radioButtonNextUrlHeader_CheckedChanged;
            numericUpDownPages.ValueChanged += numericUpDownPages_ValueChanged;
        }

        /// <summary>
        /// Null when there is no item or its pagination fields are of another kind, so each use
        /// checks for null first.
        /// </summary>
        private PaginationFieldsNextUrl PaginationFields => ItemData?.PaginationFields as PaginationFieldsNextUrl;

        protected override void RefreshView()
        {
            _refreshing = true;

            FillNextUrlFieldList();
            if (PaginationFields != null)
            {
                numericUpDownPages.Value = PaginationFields.TotalPagesToRequest;
                checkBoxReadTillEnd.IsChecked = PaginationFields.ReadTillEnd;

                // Any location other than Body selects the header button.
                if (PaginationFields.FieldLocation == FieldLocation.Body)
                    radioButtonNextUrlBody.IsChecked = true;
                else
                    radioButtonNextUrlHeader.IsChecked = true;
            }

            // In body mode, clears the stored path whenever nothing in the list is selected, including when the
            // stored path isn't among the listed element paths.
            ValidateNextUrlFields();
            _refreshing = false;
        }

        void FillNextUrlFieldList()
        {
            comboBoxNextUrlField.Items.Clear();

            // Header mode leaves the list empty and shows the stored path as editable text.
            if (PaginationFields is {FieldLocation: FieldLocation.Header})
            {
                comboBoxNextUrlField.Text = PaginationFields.NextUrlReceivedParameterPath;
                return;
            }

            var layouts = ItemData?.OutputLayout;
            // With no layout or no referenced layouts, the list stays empty and nothing is
            // selected.
            if (layouts == null || layouts.Referenced.Count <= 0)
                return;

            foreach (var path in RestApiLayoutHelper.GetElementPaths(layouts))
                comboBoxNextUrlField.Items.Add(path);

            comboBoxNextUrlField.SelectedItem = PaginationFields?.NextUrlReceivedParameterPath;
        }

        void radioButtonNextUrlBody_CheckedChanged(object sender, EventArgs e)
        {
            var isChecked = radioButtonNextUrlBody.IsChecked;
            if (isChecked is not true)
                return;

            radioButtonNextUrlHeader.IsChecked = false;
            if (PaginationFields != null)
                PaginationFields.FieldLocation = FieldLocation.Body;

            // Refills the list so body mode offers element paths instead of the header text.
            FillNextUrlFieldList();
        }

        private void ValidateNextUrlFields()
        {
            // Keeps the stored path when an item is selected, or in header mode where the path is
            // free text.
            if (comboBoxNextUrlField.SelectedItem != null ||
                PaginationFields is {FieldLocation: FieldLocation.Header})
                return;

            if (PaginationFields != null)
                PaginationFields.NextUrlReceivedParameterPath = null;
        }

        void radioButtonNextUrlHeader_CheckedChanged(object sender, EventArgs e)
        {
            var isChecked = radioButtonNextUrlHeader.IsChecked;
            if (isChecked is not true)
                return;

            radioButtonNextUrlBody.IsChecked = false;

            if (PaginationFields != null)
            {
                PaginationFields.FieldLocation = FieldLocation.Header;
                // A body path doesn't carry over into header mode; a new one has to be typed.
                PaginationFields.NextUrlReceivedParameterPath = null;
            }

            comboBoxNextUrlField.Items.Clear();
        }

        private void comboBoxNextUrlField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_refreshing)
                return;

            // Clearing the items sets SelectedItem to null, and returning here keeps that from
            // wiping the stored path.
            if (comboBoxNextUrlField.SelectedItem == null)
                return;

            if (PaginationFields != null)
                PaginationFields.NextUrlReceivedParameterPath = comboBoxNextUrlField.SelectedItem.ToString();
        }

        private void comboBoxNextUrlField_TextChanged(object sender, EventArgs e)
        {
            if (_refreshing)
                return;
            
            if (PaginationFields != null)
                PaginationFields.NextUrlReceivedParameterPath = comboBoxNextUrlField.Text;
        }

        void numericUpDownPages_ValueChanged(object sender, EventArgs e)
        {
            if (_refreshing)
                return;

            if (PaginationFields == null)
                return;

            // An empty spin box leaves the stored page count unchanged.
            if (!numericUpDownPages.Value.HasValue)
                return;

            PaginationFields.TotalPagesToRequest = (long)numericUpDownPages.Value.Value;
        }

        void checkBoxReadTillEnd_CheckedChanged(object sender, EventArgs e)
        {
            // An indeterminate (null) state is stored as not reading to the end.
            if (!_refreshing && PaginationFields != null)
                PaginationFields.ReadTillEnd = checkBoxReadTillEnd.IsChecked ?? false;

            // Runs even during refresh, so the enabled state follows loaded settings. The page
            // count is editable only when the box is plainly unchecked, and indeterminate disables
            // it like checked.
            numericUpDownPages.IsEnabled = labelNumberOfPages.IsEnabled = !(checkBoxReadTillEnd.IsChecked ?? true);
        }
    }
}
