/*
 * Layout builder wizard page for analytics flow items, hosted in a LayoutEditorControlWPF. The
 * constructor wires the editor's metadata-change and popup-menu events. OnActionChanged loads the
 * current IHasLayout item data into the editor, and GetPageCommands passes the editor's commands
 * to the host. Both navigation checks call RefreshLayoutObject before deferring to the base page,
 * and moving forward also depends on dependent-variable checks.
 */
using System;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.BarControls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "TreeLayoutPage", Title = "Layout Builder", Tooltip = "Layout Builder")]
public class WizardPageAnalyticsLayoutWPF : WizardPageFlowBaseWPF
{
    private const string _GridMenuName = "FunctionLayoutGridPopupMenu";
    private const string _AnalyticsGridMenuName = "AnalyticsLayoutGridPopupMenu";

    /// <summary>
    /// A direct cast: reading it throws InvalidCastException if the editor is of any other type, so
    /// this cast must match EditorControlType.
    /// </summary>
    private LayoutEditorControlWPF LayoutBuilderControl => (LayoutEditorControlWPF)editorControl;

    protected override Type EditorControlType => typeof(LayoutEditorControlWPF);

    public WizardPageAnalyticsLayoutWPF() : base()
    {
        // These subscriptions need editorControl to be assigned by the time this constructor body
        // runs.
        LayoutBuilderControl.MetaModified += MetaObjectBuilderControl_MetaModified;
        LayoutBuilderControl.PopupMenuRequested += MetaObjectBuilderControl_PopupMenuRequested;
        LayoutBuilderControl.TreeHeading = string.Empty;
    }

    public override bool CanMoveBack
    {
        get
        {
            RefreshLayoutObject();
            return base.CanMoveBack;
        }
    }

    public override bool CanMoveNext
    {
        get
        {
            // Only pre-analytics testing data is validated here: first that a dependent variable
            // is set, then that its datatype is valid. Each failure shows an error box and refuses
            // the move, so every read of this property can show a message.
            if (ItemData is DataflowItemDataPreAnalyticsTesting analyticsData)
            {
                if (!analyticsData.IsDependentVariableSet())
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.IsDependentVariableNotSet.Text);
                    return false;
                }

                if(!analyticsData.IsDependentDatatypeValid(out var validationMessage))
                {
                    InfoBoxWPF.ShowError(validationMessage);
                    return false;
                }
            }

            RefreshLayoutObject();

            return base.CanMoveNext;
        }
    }

    private void MetaObjectBuilderControl_PopupMenuRequested(object sender, MouseButtonEventArgs e)
    {
        var grid = sender as SelmerelDataGridWpf;

        var menu = BuildMenu(grid);
        menu.Show(grid);
    }

    /// <summary>
    /// Creates a new menu named by _AnalyticsGridMenuName and fills it with clones of each command
    /// link from the grid's own menu. It registers the menu with the IDE bar manager and returns
    /// it, on every popup request.
    /// </summary>
    private PopupMenuBase BuildMenu(SelmerelDataGridWpf dataGridView)
    {
        var originalMenu = dataGridView.GetPopupMenu();

        var newMenu = PopupMenuBase.CreateInstance(_AnalyticsGridMenuName, IdeManager.Instance);

        foreach (var commandLink in originalMenu.CommandLinks)
        {
            newMenu.CommandLinks.Add(commandLink.Clone());
        }

        IdeManager.Instance.BarManager.PopupMenus.Add(newMenu);

        return newMenu;
    }

    protected override void OnActionChanged()
    {
        if (ItemData is not IHasLayout hasLayout)
        {
            return;
        }

        // Tree visibility and its toggle command follow SupportsTreeLayout. They are set before
        // the try, so they stay applied even when loading the item data fails.
        LayoutBuilderControl.ShowTreeVisibilityCommand = hasLayout.SupportsTreeLayout;

        LayoutBuilderControl.TreeVisible = hasLayout.SupportsTreeLayout;

        try
        {
            LayoutBuilderControl.ItemData = hasLayout;

            LayoutBuilderControl.DisableColumns();
        }
        catch (Exception ex)
        {
            // In safe mode the load error is dropped without notice; otherwise it is shown to the
            // user and not rethrown.
            if (DesignerContext.IsSafeMode)
            {
                return;
            }

            InfoBoxWPF.ShowError(ex);
        }
    }

    public override List<ISelmerelBarCommandLink> GetPageCommands()
    {
        // Returns a new list, which is empty when the editor or its command collection is null.
        var commandLinks = new List<ISelmerelBarCommandLink>();

        if (LayoutBuilderControl != null && LayoutBuilderControl.Commands != null)
        {
            commandLinks.AddRange(LayoutBuilderControl.Commands);
        }

        return commandLinks;
    }

    void MetaObjectBuilderControl_MetaModified(object sender, EventArgs e)
    {
        RefreshLayoutObject();
    }

    private void RefreshLayoutObject() { }
}
