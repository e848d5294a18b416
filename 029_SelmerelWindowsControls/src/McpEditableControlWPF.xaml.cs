/*
 * Lists MCP functions next to a detail pane: the selected item's FunctionDefinition Tag becomes
 * CurrentFunction and is passed to McpDetailControl. Separate Expand All and Collapse All buttons
 * act on the whole list, and there is no loading placeholder or column hiding. Each RefreshView
 * sets OnlyAllowContextFunctions on the list control to true.
 */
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

public partial class McpEditableControlWPF
{
    private FunctionDefinition currentFunction;

    public McpEditableControlWPF()
    {
        InitializeComponent();

        FunctionsList.SelectionChanged += FunctionsList_SelectionChanged;

        Root = new CheckableItem("Root", false, McpListControl.FunctionsList);
        FunctionsList.RootItem = Root;
        ExpandAllBtn.Click += ExpandAllBtn_Click;
        CollapseAllBtn.Click += CollapseAllBtn_Click;

        // Set button contents
        ExpandAllBtn.Content = new SelmerelDynamicImage()
        {
            Source = IconManager.GetImage(Localizable.Images.ExpandAll16)
        };
        ExpandAllBtn.ToolTip = "Expand All";

        CollapseAllBtn.Content = new SelmerelDynamicImage()
        {
            Source = IconManager.GetImage(Localizable.Images.CollapseAll16)
        };
        CollapseAllBtn.ToolTip = "Collapse All";
    }

    private void CollapseAllBtn_Click(object sender, RoutedEventArgs e)
    {
        // The null-conditional call turns the click into a no-op if the list control has no list
        // box.
        FunctionsList?.CollapseAll();
    }

    private void ExpandAllBtn_Click(object sender, RoutedEventArgs e)
    {
        FunctionsList?.ExpandAll();
    }

    public CheckableItem Root { get; }

    public FunctionDefinition CurrentFunction
    {
        get => currentFunction;
        set
        {
            currentFunction = value;
            McpDetailControl.CurrentInstance = value;
        }
    }

    private void FunctionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var item = FunctionsList.SelectedItem as CheckableItem;
        // An empty selection keeps the last function; a Tag that is not a FunctionDefinition
        // clears it to null.
        if (item == null) return;

        var definition = item.Tag as FunctionDefinition;

        CurrentFunction = definition;
    }

    public CheckedListBoxWPF FunctionsList => McpListControl.FunctionsList;

    protected override void RefreshView()
    {
        base.RefreshView();

        // Set on every refresh rather than in the constructor, and never set back to false here.
        McpListControl.OnlyAllowContextFunctions = true;
    }
}
