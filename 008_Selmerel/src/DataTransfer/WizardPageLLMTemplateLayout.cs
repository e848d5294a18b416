using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer;

[PageProperties(ImageName = "MapPage", Title = "LLM Template Layout", Tooltip = "LLM Template Layout")]
public class WizardPageLLMTemplateLayout : WizardPageFlowBaseWPF
{
    private const string _GridMenuName = "FunctionLayoutGridPopupMenu";

    protected LayoutEditorControlWPF MetaObjectBuilderControl => (LayoutEditorControlWPF)editorControl;

    protected override Type EditorControlType => typeof(LayoutEditorControlWPF);

    protected override void OnActionChanged()
    {
        // Pages whose item data does not implement IHasLayout leave the editor unconfigured.
        if (ItemData is not IHasLayout itemData)
        {
            return;
        }

        BuildLayoutEditor(itemData);
    }

    /// <summary>
    /// A sender that is not a SelmerelDataGridWpf arrives here as null, and BuildMenu then fails on
    /// the cast of its missing popup menu.
    /// </summary>
    private void MetaObjectBuilderControl_PopupMenuRequested(object? sender, MouseEventArgs e)
    {
        var dataGridView = sender as SelmerelDataGridWpf;

        var menu = BuildMenu(dataGridView);

        menu.Show(dataGridView);
    }

    /// <summary>
    /// Builds a fresh menu on every request: the grid's own commands are cloned first, then the
    /// tree toolbar commands are appended after them.
    /// </summary>
    private PopupMenuBase BuildMenu(SelmerelDataGridWpf? dataGridView)
    {
        var basePopupMenu = dataGridView?.GetPopupMenu();
        PopupMenuBase popupMenu = PopupMenuBase.CreateInstance(_GridMenuName, IdeManager.Instance);

        // The cloned links belong only to the new menu, so the grid's own menu keeps its original
        // command links.
        foreach (var item in basePopupMenu!.CommandLinks)
        {
            popupMenu.CommandLinks.Add(item.Clone());
        }

        var builder = new MetaObjectTreeToolbarBuilderWPF(null)
        {
            MetaObjectBuilderControl = MetaObjectBuilderControl,
        };

        var commandsToAdd = builder.BuildCommands(false, false, true);

        if (commandsToAdd != null && commandsToAdd.Count > 0)
        {
            popupMenu.CommandLinks.AddRange(commandsToAdd.ToArray());
        }

        // Every opened menu is registered with the bar manager and nothing here removes it, so the
        // list grows by one per right-click.
        IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

        return popupMenu;
    }

    /// <summary>
    /// Builds and configures the layout editor associated with the specified layout definition.
    /// </summary>
    /// <remarks>This method applies the provided layout definition to the grid's layout editor. Use this
    /// method to initialize or update the layout editor with the desired layout configuration.</remarks>
    private void BuildLayoutEditor(IHasLayout itemData)
    {
        this.MetaObjectBuilderControl.AllowSkinning = true;
        this.MetaObjectBuilderControl.AllowUserToAddRows = true;
        this.MetaObjectBuilderControl.ApplyControlFormatting = false;
        this.MetaObjectBuilderControl.Commands = null;
        this.MetaObjectBuilderControl.DesignerContext = null;
        this.MetaObjectBuilderControl.Name = "MetaObjectBuilderControl";
        this.MetaObjectBuilderControl.SetFieldLengthType = false;
        this.MetaObjectBuilderControl.SkipSort = false;
        this.MetaObjectBuilderControl.TabIndex = 0;
        this.MetaObjectBuilderControl.Title = null;
        this.MetaObjectBuilderControl.TreeHeading = "";
        this.MetaObjectBuilderControl.TreeVisible = true;

        this.MetaObjectBuilderControl.GroupboxHeading = Localizable.Controls.HeaderParamsHeading;
        this.MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = false;
        this.MetaObjectBuilderControl.IsReadOnlyMode = false;
        this.MetaObjectBuilderControl.IsResponseHeader = true;

        // Both the tree and its toggle command follow SupportsTreeLayout, which overrides the
        // TreeVisible value set above.
        MetaObjectBuilderControl.ShowTreeVisibilityCommand =
            itemData.SupportsTreeLayout;

        MetaObjectBuilderControl.TreeVisible = itemData.SupportsTreeLayout;
        MetaObjectBuilderControl.ItemData = itemData;
        // The handler is removed before it is added, so each action change leaves a single
        // subscription and one right-click shows one menu.
        MetaObjectBuilderControl.PopupMenuRequested -=
            MetaObjectBuilderControl_PopupMenuRequested;
        MetaObjectBuilderControl.PopupMenuRequested +=
            MetaObjectBuilderControl_PopupMenuRequested;
    }
}
