/*
 * Host control that lets the user choose a pagination pattern and shows the editor for that
 * pattern beneath the selector. Setting ItemData rebuilds the view for the pattern stored in the
 * item. Choosing another entry in the combo box replaces the item's pagination fields with a fresh
 * instance for that pattern and then rebuilds. The _refreshing flag stops the combo box update
 * made during a rebuild from being treated as a user choice.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using System;
using System.Windows.Controls;
using PaginationFieldsBase = Selmerel.DataTransfer.REST.PaginationFieldsBase;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;

namespace Selmerel.WindowsControls.RestApi
{
    public partial class ApiPaginationControlWPF : BaseUserControlWPF
    {
        public ApiPaginationControlWPF()
        {
            InitializeComponent();
            // The combo box is filled before the handler is attached, so populating it does not
            // replace the item's pagination fields.
            FillPaginationEnumComboBox();
            EnumComboBoxPaginationType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(enumComboBoxPaginationType_SelectedIndexChanged);
        }

        private void FillPaginationEnumComboBox()
        {
            EnumComboBoxPaginationType.EnumType = typeof(RestPaginationPattern);
            foreach (var description in EnumProcessor.GetDescriptions(typeof(RestPaginationPattern)))
            {
                EnumComboBoxPaginationType.EnumFilter?.Add(description);
            }
        }

        private PaginationFieldsBase PaginationFields
        {
            get { return ItemData?.PaginationFields; }
            set
            {

                // Writes are dropped when no item is set, and reads then return null.
                if (ItemData != null)
                    ItemData.PaginationFields = value;
            }
        }


        private DataflowItemDataRestOpenApi _itemData;
        public DataflowItemDataRestOpenApi ItemData
        {
            get { return _itemData; }
            set
            {
                _itemData = value;
                if (_itemData != null)
                    RefreshView(_itemData.PaginationFields.RestPaginationPattern);
            }
        }

        private bool _refreshing = false;
        private ApiPaginationControlBaseWPF _paginationControl;
        private void RefreshView(RestPaginationPattern paginationPattern)
        {
            // Setting CurrentEnumValue below raises SelectionChanged, and this flag makes that
            // handler return early.
            _refreshing = true;
            if (PaginationFields != null)
            {
                EnumComboBoxPaginationType.CurrentEnumValue = PaginationFields.RestPaginationPattern;
            }
            // Each refresh creates a new editor, and Clear drops the previous one from the panel.
            _paginationControl = ApiPaginationControlBaseWPF.CreatePaginationControl(paginationPattern);

            PanelPaginationControl.Children.Clear();
            if (_paginationControl != null)
            {
                PanelPaginationControl.Children.Add(_paginationControl);
                // ItemData is assigned after the editor is added, and that assignment triggers the
                // editor's RefreshView.
                _paginationControl.ItemData = ItemData;
            }
            _refreshing = false;
        }

        private void enumComboBoxPaginationType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_refreshing) return;
            var paginationType = (RestPaginationPattern)EnumProcessor.GetValueForDescription(typeof(RestPaginationPattern), EnumComboBoxPaginationType.SelectedItem.ToString());

            // Any values entered for the previous pattern are discarded. The new editor then reads
            // from this fresh instance.
            PaginationFields = PaginationFieldsBase.CreateInstance(paginationType);
            RefreshView(paginationType);
        }
    }
}
