/*
 * User control that shows the fields of one ForeignKeyCollisionInfo in a three-column grid: field
 * name, resolution type and new name. It writes the edited choices back to the collision fields.
 * Callers set ForeignKeyCollisionInfo and then call Init, which builds the columns and binds the
 * field list. Once the grid loads, each realized row container gets its collision field as Tag. A
 * committed, non-blank new-name edit then makes UpdateData read the combo and text box out of each
 * row's visual cells and copy them onto the tagged fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Controls.Editors;

namespace Selmerel.TransferFlowUI;

public partial class RelationshipKeyConflictControlWPF : BaseUserControlWPF
{
    /// <summary>
    /// True only while FillGrid sets the items source, so edit-ending events raised meanwhile do
    /// not write back.
    /// </summary>
    private bool _Refreshing;

    private string _nameParam = Strings.EntityField;
    private string _resolutionType = Strings.VariableType;
    private string _newName = Strings.NewName;

    public RelationshipKeyConflictControlWPF()
    {
        InitializeComponent();

        pictureBox1.Source = IconManager.GetImage(Images.Warning16);
    }

    public ForeignKeyCollisionInfo ForeignKeyCollisionInfo { get; set; }

    public void Init()
    {
        BuildGrid();
        RefreshView();
    }

    private void RefreshView()
    {
        _Refreshing = true;
        FillGrid();
        _Refreshing = false;
    }
    private void BuildGrid()
    {
        selmerelDataGridViewElements.Columns.Clear();

        // Columns bind to the paths "EntityField.Name" and "NewName" on each
        // ForeignKeyCollisionField. The resolution column binds to the
        // ForeignKeyCollisionResolutionType enum.
        selmerelDataGridViewElements.AddTextColumn(_nameParam, $"EntityField.Name", true,
            DataType.CompoundName);

        selmerelDataGridViewElements.AddEnumComboBoxColumn(_resolutionType, typeof(ForeignKeyCollisionResolutionType), true);

        selmerelDataGridViewElements.AddTextColumn(_newName, "NewName", false,
           DataType.CompoundName);

        // Columns 0 and 2 are 185 wide and column 1 is 235.
        selmerelDataGridViewElements.Columns[0].Width = selmerelDataGridViewElements.Columns[2].Width = 185;
        selmerelDataGridViewElements.Columns[1].Width = 235;

        selmerelDataGridViewElements.CellEditEnding += MyDataGrid_CellEditEnding;

        selmerelDataGridViewElements.Loaded += SelmerelDataGridViewElements_Loaded;
    }

    private void SelmerelDataGridViewElements_Loaded(object sender, RoutedEventArgs e)
    {
        // Only rows whose containers exist get a Tag. A row still virtualized at load has none,
        // and UpdateData skips it.
        for (int i = 0; i < ForeignKeyCollisionInfo.CollisionFields.Count; i++)
        {
            var row = (DataGridRow)selmerelDataGridViewElements.ItemContainerGenerator.ContainerFromIndex(i);

            if (row != null)
            {
                row.Tag = ForeignKeyCollisionInfo.CollisionFields[i];
            }
        }
    }

    private void ParameterPathCellEnter(object sender, DataGridPreparingCellForEditEventArgs e)
    {
        // Editing is cancelled whenever the row's field already has a non-blank name, so through
        // this handler only rows with a blank name can be edited.
        if (!string.IsNullOrWhiteSpace((e.Row.Item as ForeignKeyCollisionField).EntityField.Name))
        {
            selmerelDataGridViewElements.CancelEdit();
        }
    }

    private void UpdateData()
    {
        // Walks by index over the bound items and matches each to its row container. A missing
        // container or one without a Tag is skipped.
        for (int i = 0; i < selmerelDataGridViewElements.ItemsSource.GetCount(); i++)
        {
            var row = (DataGridRow)selmerelDataGridViewElements.ItemContainerGenerator.ContainerFromIndex(i);

            var fkField = row?.Tag as ForeignKeyCollisionField;

            if (fkField != null)
            {
                if (GetCell(selmerelDataGridViewElements, row, 1)?.Content is EnumEditBox enumEditBox)
                {
                    // The editor's value is turned back into the enum by its text, so that text
                    // must be a member name of ForeignKeyCollisionResolutionType, or Enum.Parse
                    // throws.
                    fkField.ResolutionType =
                        (ForeignKeyCollisionResolutionType)Enum.Parse(typeof(ForeignKeyCollisionResolutionType), enumEditBox.Value.ToString());
                }

                if (GetCell(selmerelDataGridViewElements, row, 2)?.Content is TextBox textBox)
                {
                    fkField.NewName = textBox.Text.ToString();
                }
            }
        }
    }

    private void FillGrid()
    {
        selmerelDataGridViewElements.ItemsSource = ForeignKeyCollisionInfo.CollisionFields;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        label2.Text = Strings.CheckboxRelationshipKeyConflictControl;

    }

    /// <summary>
    /// Returns the cell at the given column index of a row, or null when the row is null or its
    /// cells cannot be found even after scrolling.
    /// </summary>
    private DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
    {
        if (rowContainer != null)
        {
            var presenter = FindVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(rowContainer);

            // try to get the cell but it may possibly be virtualized
            if (presenter == null)
            {
                // now try to bring into view and retreive the cell
                dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                presenter = FindVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(rowContainer);
            }

            if (presenter == null)
            {
                return null;
            }

            // try to retrieve the cell now that the cell has been brought into view
            return (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
        }

        return null;
    }

    /// <summary>
    /// Depth-first search over the visual tree. It returns the first match in child order,
    /// descending into each child before moving on to the next sibling, or null if none matches.
    /// </summary>
    private static T FindVisualChild<T>(DependencyObject parent)
        where T : DependencyObject
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(parent, i);

            if (child is null)
            {
                continue;
            }

            if (child is T)
            {
                return (T)child;
            }

            T foundChild = FindVisualChild<T>(child);

            if (foundChild is not null)
            {
                return foundChild;
            }
        }

        return null;
    }

    private void MyDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
        // Only committed edits in the column displayed third with non-blank text trigger
        // write-back. For example, clearing a new name to blank leaves the old NewName on the
        // field. DisplayIndex follows the on-screen order, not the column's position in Columns.
        if (e.EditAction != DataGridEditAction.Commit)
        {
            return;
        }

        if (e.Column.DisplayIndex != 2)
        {
            return;
        }

        if (e.EditingElement is not TextBox textBox)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(textBox.Text))
        {
            return;
        }

        if (_Refreshing)
        {
            return;
        }

        UpdateData();
    }
}
