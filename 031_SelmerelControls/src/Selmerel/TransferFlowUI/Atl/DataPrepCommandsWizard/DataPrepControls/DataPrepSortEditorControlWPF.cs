/*
 * Sort editor grid that removes validation errors from the new-item placeholder row each time the
 * selection changes. ClearNewItemPlaceHolderError walks the grid items and gets the generated row
 * for each placeholder. It makes sure that row's Tag property has a binding and clears validation
 * on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.Controls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;

public class DataPrepSortEditorControlWPF : SortEditorControlWpf
{
    public DataPrepSortEditorControlWPF()
    {
        DataGridView.SelectionChanged += DataGridView_SelectionChanged;
    }

    private void DataGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ClearNewItemPlaceHolderError(DataGridView);
    }

    public DataGrid GetSortDataGrid()
    {
        return DataGridView;
    }

    public static void ClearNewItemPlaceHolderError(DataGrid layoutGrid)
    {
        for (var i = 0; i < layoutGrid.Items.Count; i++)
        {
            if (layoutGrid.Items[i] != CollectionView.NewItemPlaceholder)
                continue;

            var row = GetDataGridRow(layoutGrid, i);
            if (row == null)
                continue;

            // Validation.ClearInvalid needs a BindingExpression, so a row without a Tag binding
            // first gets one sourced from its own item.
            var bindingExpression = row.GetBindingExpression(FrameworkElement.TagProperty);
            if (bindingExpression == null)
            {
                var binding = new Binding
                {
                    Source = row.Item,
                };

                row.SetBinding(FrameworkElement.TagProperty, binding);

                bindingExpression = row.GetBindingExpression(FrameworkElement.TagProperty);
            }

            Validation.ClearInvalid(bindingExpression);
        }
    }

    private static DataGridRow GetDataGridRow(DataGrid dataGrid, int rowIndex)
    {
        if (rowIndex < 0 || rowIndex >= dataGrid.Items.Count)
        {
            return null;
        }

        // A row outside the visible area may have no container yet, so one UpdateLayout forces
        // generation before the second lookup. That lookup can still yield null, which the caller
        // skips.
        if (dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) is DataGridRow row)
        {
            return row;
        }

        dataGrid.UpdateLayout();

        row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);

        return row;
    }
}
