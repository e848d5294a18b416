/*
 * Shows a pattern selector and swaps in a pattern-specific editor for the REST item being edited.
 * Setting ItemData refreshes the view from the item's stored pattern. Picking another pattern in
 * the combo box replaces the item's PaginationFields with a new instance for that pattern and then
 * refreshes. The hosted editor gets the same ItemData and edits PaginationFields directly, so both
 * controls share one fields object.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST;
using PaginationFieldsBase = Selmerel.DataTransfer.REST.PaginationFieldsBase;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;

namespace Selmerel.WindowsControls
{
    public partial class ApiPaginationControl : UserControl
    {
        private DataflowItemDataRestOpenApi _ItemData;
        /// <summary>
        /// True only while RefreshView runs, so a selection change raised by setting the combo
        /// value in code does not recreate the fields.
        /// </summary>
        private bool _Refreshing;
        private ApiPaginationControlBase PaginationControl;
        /// <summary>
        /// The getter tolerates a null ItemData, but the setter needs ItemData to be set.
        /// </summary>
        private PaginationFieldsBase PaginationFields
        {
            get => ItemData?.PaginationFields;
            set => ItemData.PaginationFields = value;
        }

        public DataflowItemDataRestOpenApi ItemData
        {
            get { return _ItemData; }
            set
            {
                _ItemData = value;
                // A null item leaves the current editor and selection in place; nothing is
                // refreshed.
                if (_ItemData != null)
                {
                    RefreshView(_ItemData.PaginationFields.RestPaginationPattern);
                }
            }
        }

        public ApiPaginationControl()
        {
            InitializeComponent();

            enumComboBoxPaginationType.EnumType = typeof(RestPaginationPattern);

            foreach (var name in EnumProcessor.GetDescriptions(typeof(RestPaginationPattern)))
            {
                // EnumFilter may be null, in which case no descriptions are added.
                enumComboBoxPaginationType.EnumFilter?.Add(name);
            }
        }

        private void RefreshView(RestPaginationPattern paginationPattern)
        {
            _Refreshing = true;

            enumComboBoxPaginationType.CurrentEnumValue = PaginationFields.RestPaginationPattern;

            // Each refresh builds a new editor; clearing the panel removes the previous one.
            PaginationControl = ApiPaginationControlBase.CreatePaginationControl(paginationPattern);

            panelPaginationControl.Controls.Clear();
            if (PaginationControl != null)
            {
                PaginationControl.Dock = DockStyle.Fill;
                panelPaginationControl.Controls.Add(PaginationControl);
                // Assigned after the editor is docked in the panel; the assignment runs the
                // editor's RefreshView, which reads PaginationFields.
                PaginationControl.ItemData = ItemData;
            }

            _Refreshing = false;
        }

        private void enumComboBoxPaginationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // Maps the shown description back to its enum value, so SelectedItem must be non-null
            // here.
            var paginationType = (RestPaginationPattern)EnumProcessor.GetValueForDescription(typeof(RestPaginationPattern), enumComboBoxPaginationType.SelectedItem.ToString());

            // The new instance discards every setting of the previous pattern.
            PaginationFields = PaginationFieldsBase.CreateInstance(paginationType);

            RefreshView(paginationType);
        }
    }
}
