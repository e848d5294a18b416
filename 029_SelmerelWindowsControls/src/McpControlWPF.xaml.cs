/*
 * Hosts an MCP function list beside a detail pane. Picking a list item whose Tag is a
 * FunctionDefinition makes it CurrentFunction, which is handed to McpDetailControl and decides
 * whether the detail pane or the loading placeholder shows. RefreshView feeds the hosted instance,
 * cast to IHasMcpFunctions, to the list control. A single toggle button flips IsExpanded, and each
 * set of IsExpanded re-applies the icon, tooltip and expand or collapse to the whole list.
 * HideDetailUI hides both the placeholder and the detail pane and shrinks their grid column to
 * zero width; clearing it restores a one-star column.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Grids;
using Selmerel.BaseControls;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.UserInterface;
using CheckableItem = Selmerel.BaseControls.CheckableItem;

namespace Selmerel.WindowsControls;

public partial class McpControlWPF
{
    /// <summary>
    /// Backing field for CurrentFunction; while it is null, ShowHideLoadingImage shows the loading
    /// placeholder instead of the detail pane.
    /// </summary>
    private FunctionDefinition currentFunction;
    private bool isExpanded;
    private bool hideDetailUI;

    public McpControlWPF()
    {
        InitializeComponent();

        FunctionsList.SelectionChanged += FunctionsList_SelectionChanged;

        // Root is built after InitializeComponent because the named XAML element McpListControl
        // exists only from then on.
        Root = new CheckableItem("Root", false, McpListControl.FunctionsList);
        FunctionsList.RootItem = Root;
        ExpandCollapseToggleBtn.Click += ExpandCollapseToggleBtn_Click;
        // isExpanded starts false, so this call sets the Expand icon and collapses the list.
        ToggleExpandCollapse();

        ImageLoading.Source = IconManager.GetImage(Localizable.Images.ToolPlaceholderLarge);
        LoadingTitleLabel.Text = Localizable.Strings.ToolLoadingTitle;
        LoadingDescriptionLabel.Text = Localizable.Strings.ToolLoadingDescription;
    }



    public bool IsExpanded
    {
        get => isExpanded;
        // The setter re-applies the state even when the value is unchanged, so setting it again
        // re-expands or re-collapses every node.
        set
        {
            isExpanded = value;
            ToggleExpandCollapse();
        }
    }

    public bool HideDetailUI
    {
        get => hideDetailUI;
        set
        {
            hideDetailUI = value;
            UpdateDetailUIVisibility();
        }
    }

    private void ToggleExpandCollapse()
    {
        ExpandCollapseToggleBtn.Content = new SelmerelDynamicImage()
        {
            Source = IconManager.GetImage(IsExpanded? Localizable.Images.Collapse : Localizable.Images.Expand)
        };
        ExpandCollapseToggleBtn.ToolTip = IsExpanded ? "Collapse All" : "Expand All";

        if (IsExpanded)
        {
            FunctionsList.ExpandAll();
        }
        else
        {
            FunctionsList.CollapseAll();
        }
    }

    private void ExpandCollapseToggleBtn_Click(object sender, RoutedEventArgs e)
    {
        IsExpanded = !IsExpanded;
    }

    private void UpdateDetailUIVisibility()
    {
        if (HideDetailUI)
        {
            LoadingContainer.Visibility = Visibility.Collapsed;
            McpDetailControl.Visibility = Visibility.Collapsed;

            HideColumnContaining(McpDetailControl);
        }
        else
        {
            // Restoring always sets one star, replacing whatever width the column had before it
            // was hidden.
            ShowColumnContaining(McpDetailControl);

            ShowHideLoadingImage();
        }
    }

    private void HideColumnContaining(FrameworkElement element)
    {
        // Only a direct Grid parent is handled; any other parent, or a null element, leaves the
        // layout unchanged.
        var grid = element?.Parent as Grid;
        if (grid != null)
        {
            int columnIndex = Grid.GetColumn(element); 

            // Grid.GetColumn gives the attached Grid.Column value, 0 when unset; the range check
            // skips an index the grid does not define.
            if (columnIndex >= 0 && columnIndex < grid.ColumnDefinitions.Count)
            {
                var columnDefinition = grid.ColumnDefinitions[columnIndex];
                if (columnDefinition != null)
                {
                    columnDefinition.Width = new GridLength(0); 
                }
            }
        }
    }

    private void ShowColumnContaining(FrameworkElement element)
    {
        var grid = element?.Parent as Grid;
        if (grid != null)
        {
            int columnIndex = Grid.GetColumn(element); 

            if (columnIndex >= 0 && columnIndex < grid.ColumnDefinitions.Count)
            {
                var columnDefinition = grid.ColumnDefinitions[columnIndex];
                if (columnDefinition != null)
                {                  
                        columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                }
            }
        }
    }

    /// <summary>
    /// Sets visibility between the detail control and loading container 
    /// depending if CurrentFunction is set. Will only work when HideDetailUI is false.
    /// </summary>
    private void ShowHideLoadingImage()
    {
        LoadingContainer.Visibility = CurrentFunction == null ? Visibility.Visible : Visibility.Collapsed;
        McpDetailControl.Visibility = CurrentFunction != null ? Visibility.Visible : Visibility.Collapsed;
    }




    public CheckableItem Root { get; }

    public FunctionDefinition CurrentFunction
    {
        get => currentFunction;
        set
        {
            currentFunction = value;

            // The same value, null included, is pushed to the detail control.
            McpDetailControl.CurrentInstance = value;

            ShowHideLoadingImage();
        }
    }

    private void FunctionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var item = FunctionsList.SelectedItem as CheckableItem;
        // An empty selection keeps the previous function; an item whose Tag is not a
        // FunctionDefinition sets CurrentFunction to null and brings back the placeholder.
        if (item == null) return;

        var definition = item.Tag as FunctionDefinition;

        CurrentFunction = definition;
    }

    /// <summary>
    /// Direct cast: throws InvalidCastException if CurrentInstance is not an IHasMcpFunctions; a
    /// null instance yields null.
    /// </summary>
    public IHasMcpFunctions HasFunctions => (IHasMcpFunctions)CurrentInstance;

    /// <summary>
    /// Forwards to the list control's own list box, so Root and selection handling act on that
    /// list.
    /// </summary>
    public CheckedListBoxWPF FunctionsList => McpListControl.FunctionsList;

    protected override void RefreshView()
    {
        base.RefreshView();

        McpListControl.CurrentInstance = HasFunctions;
    }
}
