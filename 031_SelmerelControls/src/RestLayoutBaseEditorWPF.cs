/*
 * Base wizard panel that edits a REST item's layout through LayoutBuilderControl, which comes from
 * the XAML part of this partial class. SetLayoutProperties puts that control into an editable,
 * unsorted state with field length types, and SetLayoutFields sets tree visibility from ShowTree
 * before handing it the item. Right-clicks reach LayoutBuilderControl_PopupMenuRequested, which
 * builds a fresh context menu from the grid's own menu links plus a copy-to-all-fields command.
 */
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// A wizard panel for defining layout in REST Client Connection.
/// </summary>
public abstract partial class RestLayoutBaseEditorWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Name for each context menu that BuildMenu creates and registers with the IDE bar manager.
    /// </summary>
    protected const string _GridMenuName = "FunctionLayoutGridPopupMenu";

    /// <summary>
    /// Derived editors override this to hide the layout tree; SetLayoutFields uses it both for the
    /// tree toggle command and for the tree's initial visibility.
    /// </summary>
    protected virtual bool ShowTree => true;

    /// <summary>
    /// Initializes a new instance of the <see cref="RestLayoutBaseEditorWPF" /> class.
    /// </summary>
    public RestLayoutBaseEditorWPF()
    {
        InitializeComponent();
    }

    protected void NoActionPopupMenuForGrid(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        
    }

    protected void LayoutBuilderControl_PopupMenuRequested(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Only a SelmerelDataGridWpf sender is expected here, because the cast result is used
        // without a null check.
        var dataGridView = sender as SelmerelDataGridWpf;
        var contextMenu = BuildMenu(dataGridView);
        contextMenu.Show(dataGridView);
    }

    public void SetLayoutProperties()
    {
        LayoutBuilderControl.IsReadOnlyMode = false;
        LayoutBuilderControl.SetFieldLengthType = true;
        LayoutBuilderControl.SkipSort = true;
    }

    /// <summary>
    /// Creates a new menu for each request: the grid's own links are added as clones rather than as
    /// shared link objects, then one CopyThisValueToAllFields link is appended, and the result is
    /// registered with the IDE bar manager before it is returned to be shown.
    /// </summary>
    protected virtual PopupMenuBase BuildMenu(SelmerelDataGridWpf dataGridView)
    {
        PopupMenuBase mainMenu = dataGridView.GetPopupMenu();
        var contextMenu = PopupMenuBase.CreateInstance( _GridMenuName, IdeManager.Instance);

        foreach (var link in mainMenu.CommandLinks)
        {
            contextMenu.CommandLinks.Add(link.Clone());
        }

        new ToolBarBuilderBase().AddPopupMenuLink(contextMenu.CommandLinks, typeof(CopyThisValueToAllFields), true);

        IdeManager.Instance.BarManager.PopupMenus.Add(contextMenu);

        return contextMenu;
    }

    /// <summary>
    /// Tree options are set before ItemData is assigned, so the control already has its tree
    /// settings when it receives the layout.
    /// </summary>
    public virtual void SetLayoutFields(IHasLayout itemData, DataflowItemDataRestOpenApi restOpenApi)
    {
        LayoutBuilderControl.ShowTreeVisibilityCommand = ShowTree;
        LayoutBuilderControl.TreeVisible = ShowTree;
        LayoutBuilderControl.ItemData = itemData;
    }
}
