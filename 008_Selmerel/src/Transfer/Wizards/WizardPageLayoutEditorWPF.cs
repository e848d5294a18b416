/*
 * Layout builder wizard page that loads the current IHasLayout item data into a
 * LayoutEditorControlWPF asynchronously and passes the editor's commands to the host.
 * OnActionChangedAsync first sets selection, tree visibility and read-only mode, then hands the
 * designer context and the data to the editor. After loading finishes it adjusts the columns and
 * the delete command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "TreeLayoutPage",
                Title = "Layout Builder",
                Tooltip = "Layout Builder Properties")]
public class WizardPageLayoutEditorWPF : WizardPageFlowBaseWPF
{
    private const string _GridMenuName = "FunctionLayoutGridPopupMenu";

    protected override Type EditorControlType => typeof(LayoutEditorControlWPF);

    /// <summary>
    /// Uses as, so this is null when the editor is of another type; GetPageCommands then returns an
    /// empty list.
    /// </summary>
    protected LayoutEditorControlWPF LayoutBuilderControl => editorControl as LayoutEditorControlWPF;

    /// <summary>
    /// Fills a menu named by _GridMenuName with clones of each command link from the grid's own
    /// menu and registers it with the IDE bar manager. The menu is neither returned nor shown here.
    /// </summary>
    private void BuildMenu(SelmerelDataGridWpf dataGridView)
    {
        var originalMenu = dataGridView.GetPopupMenu();

        var newMenu = PopupMenuBase.CreateInstance(_GridMenuName, IdeManager.Instance);

        foreach (var commandLink in originalMenu.CommandLinks)
        {
            newMenu.CommandLinks.Add(commandLink.Clone());
        }

        var builder = new ToolBarBuilderBase();

        IdeManager.Instance.BarManager.PopupMenus.Add(newMenu);
    }

    protected override async Task OnActionChangedAsync()
    {
        if (ItemData is not IHasLayout hasLayout)
        {
            return;
        }

        LayoutBuilderControl.SelectionUnit = System.Windows.Controls.DataGridSelectionUnit.CellOrRowHeader;

        LayoutBuilderControl.ShowTreeVisibilityCommand = hasLayout.SupportsTreeLayout;

        LayoutBuilderControl.TreeVisible = hasLayout.SupportsTreeLayout;

        // AI flow data makes the editor read-only when it does not allow layout changes; for other
        // data IsReadOnlyMode is left unchanged.
        if (ItemData is AiFlowItemData aiFlowItemData)
        {
            LayoutBuilderControl.IsReadOnlyMode = !aiFlowItemData.CanChangeLayout;
        }

        try
        {
            // The designer context is assigned before SetItemDataAsync starts. The column and
            // delete-command updates run only after loading completes.
            LayoutBuilderControl.DesignerContext = DesignerContext;

            await LayoutBuilderControl.SetItemDataAsync(hasLayout);

            LayoutBuilderControl.DisableColumns();

            LayoutBuilderControl.EnableOrDisableDeleteCommand();
        }
        catch (Exception ex)
        {
            // A null DesignerContext counts as not in safe mode, so the error is shown.
            if (DesignerContext != null && DesignerContext.IsSafeMode)
            {
                return;
            }

            InfoBoxWPF.ShowError(ex);
        }
    }

    public override List<ISelmerelBarCommandLink> GetPageCommands()
    {
        var commandLinks = new List<ISelmerelBarCommandLink>();

        var layoutBuilderControl = LayoutBuilderControl;
        if (layoutBuilderControl != null && layoutBuilderControl.Commands != null)
        {
            commandLinks.AddRange(LayoutBuilderControl.Commands);
        }

        return commandLinks;
    }
}
