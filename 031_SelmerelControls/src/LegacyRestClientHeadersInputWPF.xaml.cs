/*
 * Editor for a REST data-flow item's header names, shown as a one-column grid over an observable
 * collection. RefreshView copies the item's stored names into the collection and the grid edits
 * them. RefreshLayout writes the non-empty values back to the item and, for the OpenAPI variant,
 * also passes them to UpdateHeaders.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class LegacyRestClientHeadersInputWPF : BaseDataFlowItemEditorControlWPF
    {
        private readonly string _HeaderName = Localizable.Strings.HeaderName;

        public ObservableCollection<StringWrapper> HeadersDataList { get; set; }

        public LegacyRestClientHeadersInputWPF()
        {
            InitializeComponent();

            HeadersDataList = new ObservableCollection<StringWrapper>();

            // The only column binds to StringWrapper.Value; the star width set next makes it fill
            // the grid's width.
            dataGrid.AddTextColumn(_HeaderName, nameof(StringWrapper.Value));

            dataGrid.Columns.GetAt(0).Width = new DataGridLength(1, DataGridLengthUnitType.Star);

            dataGrid.ColumnWidth = DataGridLength.SizeToCells;

            dataGrid.ItemsSource = HeadersDataList;

            dataGrid.CellEditEnding += SelmerelDataGridView_CellChanged;
        }

        void SelmerelDataGridView_CellChanged(object sender,DataGridCellEditEndingEventArgs e)
        {
            // Blank or whitespace-only edits are cancelled, so the cell keeps its earlier value;
            // an editor that is not a TextBox gives null text and is cancelled too.
            var textBox = e.EditingElement as TextBox;
            if (string.IsNullOrWhiteSpace(textBox?.Text))
                e.Cancel = true;
        }

        public void RefreshLayout()
        {
            List<string> headers = new List<string>();

            foreach (var dataGridHeaderItem in HeadersDataList)
            {
                // Only null and empty values are skipped. For example, rows "Accept", "" and
                // "X-Id" give HeaderNames ["Accept", "X-Id"].
                if (!string.IsNullOrEmpty(dataGridHeaderItem.Value))
                    headers.Add(dataGridHeaderItem.Value);
            }

            CurrentInstance.HeaderNames = headers.ToArray();

            var restInstance = CurrentInstance as DataflowItemDataRestOpenApi;
            restInstance?.UpdateHeaders(headers);
        }

        /// <summary>
        /// This is a direct cast: a null Action gives null, and an Action of any other type throws
        /// InvalidCastException.
        /// </summary>
        private DataflowItemDataRestBase CurrentInstance => (DataflowItemDataRestBase)Action;

        /// <summary>
        /// Replaces the grid list with the stored names. It returns early when there is no item or
        /// no names.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();

            // The list is cleared before the null check, so an item without names shows an empty
            // grid rather than the previous item's rows.
            HeadersDataList.Clear();

            if (CurrentInstance?.HeaderNames == null)
                return;

            CurrentInstance.HeaderNames.ForEach(header =>
            {
                HeadersDataList.Add(new StringWrapper {Value = header});
            });
        }
    }
}
