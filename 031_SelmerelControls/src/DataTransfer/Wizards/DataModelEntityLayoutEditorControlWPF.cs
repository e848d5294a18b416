/*
 * Layout editor grid for a data model entity. It stops the user deleting rows that hold
 * foreign-key fields, through both the Delete key and the context menu. It also refreshes combo
 * boxes after edits in value-setting columns. The constructor wires both handlers, and each one
 * consults CanDeleteSelectedRows, which reads the grid's current selection. UpdateDependents runs
 * the base update first and then refreshes the row's combo boxes. UpdateComboBoxItemsSource fills
 * each combo's items and selected value from the field bound to that row.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    public class DataModelEntityLayoutEditorControlWPF : LayoutEditorControlWPF
    {
        public DataModelEntityLayoutEditorControlWPF()
        {
            PopupMenuRequested += OnPopupMenuRequested;
            dataGridView.PreviewKeyDown += OnPreviewKeyDown;
        }

        /// <summary>
        /// PreviewKeyDown fires before the grid acts on the key, so marking it handled cancels the
        /// default row deletion; because an empty selection also counts as not deletable, Delete
        /// with nothing selected shows the same warning.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete && !CanDeleteSelectedRows())
            {
                InfoBoxWPF.ShowWarning(Localizable.Messages.ForeignKeyFieldCannotBeDeleted.Text);
                e.Handled = true;
            }
        }

        private void OnPopupMenuRequested(object sender, MouseButtonEventArgs e)
        {
            // Only a SelmerelDataGridWpf sender gets a menu; any other sender is ignored.
            if (sender is not SelmerelDataGridWpf dataGridView)
            {
                return;
            }

            BuildMenu(dataGridView)
                .Show(dataGridView);
        }

        /// <summary>
        /// The delete item is enabled only if the shared display handler allows it and no selected
        /// row is a foreign key; the menu is added to the IDE bar manager's popup menus before it
        /// is returned for display.
        /// </summary>
        private PopupMenuBase BuildMenu(SelmerelDataGridWpf dataGridView)
        {
            var menuBuilder = new SelmerelDataGridWpfMenuBuilder();
            bool deleteCommandEnabled = DeleteCommandDisplayHandler.CanDisplayDeleteCommand(dataGridView)
                                             && CanDeleteSelectedRows();
            var menu = menuBuilder.BuildGridContextMenu(deleteCommandEnabled);

            IdeManager.Instance.BarManager.PopupMenus.Add(menu);

            return menu;
        }

        /// <summary>
        /// Returns false for an empty selection, otherwise true unless some selected DbLayoutField
        /// is a foreign key; items of other types are ignored, so two selected fields with one
        /// foreign key give false.
        /// </summary>
        private bool CanDeleteSelectedRows()
        {
            if (dataGridView.SelectedItems.Count > 0)
            {
                return !dataGridView.SelectedItems.OfType<DbLayoutField>().Any(f => f.IsForeignKey);
            }

            return false;
        }

        protected override async Task UpdateDependents(BaseField field, string callingPropertyName = null)
        {
            // Without a current column there is no header tag to read, so neither the base update
            // nor the combo refresh runs.
            if (dataGridView.CurrentColumn == null)
                return;

            await base.UpdateDependents(field, callingPropertyName);
            // The header must be a ColumnHeaderWithTag whose Tag is a FieldPropertyInfo; the
            // null-forgiving operators only silence warnings, so any other header ends in a
            // NullReferenceException.
            var fieldPropertyInfo = ((dataGridView.CurrentColumn.Header as ColumnHeaderWithTag)!.Tag as FieldPropertyInfo)!;

            if (fieldPropertyInfo.FieldPropertyType == FieldPropertyTypes.ValuesSetter)
            {
                await RefreshComboBoxesInField(field, callingPropertyName);
            }
        }

        protected override async Task UpdateComboBoxItemsSource(System.Windows.Controls.ComboBox comboBox, string callingPropertyName = null)
        {
            if (comboBox.DataContext is not BaseField field) return;

            var fieldPropertyInfo = GetFieldPropertyInfo(comboBox);
            // Skips the combo whose own property triggered the update, so the value just edited is
            // not overwritten.
            if (fieldPropertyInfo is null || callingPropertyName == fieldPropertyInfo.FieldMemberName)
                return;

            var source = GetDynamicItemsSourceForRow(field, fieldPropertyInfo);

            // FileTextContent combos keep their current items source; only their selected value is
            // reassigned.
            if (fieldPropertyInfo.FieldPropertyType != FieldPropertyTypes.FileTextContent)
            {
                comboBox.ItemsSource = source;
            }

            comboBox.SelectedValue = GetFieldValue(field, fieldPropertyInfo);

            // If the field's value is not among the items, the first item is selected, except for
            // encoding and file-text combos, which are left without a selection.
            if (comboBox.SelectedValue == null
                && fieldPropertyInfo.FieldPropertyType is not
                    (FieldPropertyTypes.FileTextContentEncodings
                    or FieldPropertyTypes.FileTextContent))
            {
                comboBox.SelectedIndex = 0;
            }
        }
    }
}
