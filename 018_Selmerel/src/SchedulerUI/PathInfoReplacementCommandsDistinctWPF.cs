/*
 * Toolbar and popup commands for the parameter replacement control; each one holds the control in
 * a public field and calls back into it. The base class puts every command under one category. It
 * enables a command once the control has a non-empty CurrentPath and enables the popup entry only
 * while a grid row is selected. Apply-to-all and discard call the matching control methods. The
 * two mode commands are always enabled, checkable, and take their checked state from the control's
 * ViewMode.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.SchedulerUI;

internal class PathInfoReplacementCommandsBaseWPF : CommandBaseWPF
{
    /// <summary>
    /// Must be set before the command is queried or run, because every member dereferences it.
    /// </summary>
    public ParameterInfoReplacementControlWPF Control;

    public PathInfoReplacementCommandsBaseWPF() : base()
    {
        Category = "PathInfoReaplcementCommands";
    }

    public override bool Enabled
    {
        get
        {
            // The control sets CurrentPath each time ShowInfo shows a tree node, so this becomes
            // true once a node with a non-empty path has been shown.
            return (!string.IsNullOrEmpty(Control.CurrentPath));
        }
    }

    public override bool PopupEnabled
    {
        get
        {
            return Control.ParameterInfoSelected();
        }
    }

    protected override void Perform()
    {
        // Reached only by a subclass that does not override Perform.
        throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
    }
}

internal class PathInfoReplacementCommandsApplyToAllWPF : PathInfoReplacementCommandsBaseWPF
{
    public PathInfoReplacementCommandsApplyToAllWPF() : base()
    {
        Descriptor = Localizable.Commands.PathInfoReplacementCommandsApplyToAll;
        var image = IconManager.GetImage(Localizable.Images.Add);
        ToolbarImage = image;
        MenuImage = image;
    }

    protected override void Perform()
    {
        // Acts on the grid's currently selected parameter.
        Control.ApplyChangeToAll();
    }
}

internal class PathInfoReplacementCommandsDiscardWPF : PathInfoReplacementCommandsBaseWPF
{
    public PathInfoReplacementCommandsDiscardWPF() : base()
    {
        Descriptor = Localizable.Commands.PathInfoReplacementCommandsDiscard;
        var image = IconManager.GetImage(Localizable.Images.Clear);
        ToolbarImage = image;
        MenuImage = image;
    }

    protected override void Perform()
    {
        Control.ClearChanges();
    }
}

internal class PathInfoReplacementCommandsSwitchModeToGroupedWPF : PathInfoReplacementCommandsBaseWPF
{
    public PathInfoReplacementCommandsSwitchModeToGroupedWPF() : base()
    {
        Descriptor = Localizable.Commands.PathInfoReplacementCommandsSwitchModeToGrouped;
        IsCheckable = true;
        var image = IconManager.GetImage(Localizable.Images.GroupByType);
        ToolbarImage = image;
        MenuImage = image;
    }

    public override bool Enabled
    {
        // Switching views needs no selected node, so this replaces the base path check.
        get { return true; }
    }

    public override bool Checked
    {
        get 
        { 
            // The two mode commands test opposite ViewMode values, so exactly one of them reports
            // checked at a time.
            return (Control.ViewMode == ParameterInfoReplacementControlWPF.ParameterTreeViewMode.GroupedByCategory);
        }
    }

    protected override void Perform()
    {
        Control.SwitchModeToGroupByCategory();
    }
}

internal class PathInfoReplacementCommandsSwitchModeToListViewWPF : PathInfoReplacementCommandsBaseWPF
{
    public PathInfoReplacementCommandsSwitchModeToListViewWPF() : base()
    {
        Descriptor = Localizable.Commands.PathInfoReplacementCommandsSwitchModeToListView;
        IsCheckable = true;

        var image = IconManager.GetImage(Localizable.Images.GroupAlphabetically);
        ToolbarImage = image;
        MenuImage = image;
    }

    public override bool Enabled
    {
        get { return true; }
    }

    public override bool Checked
    {
        get
        {
            return (Control.ViewMode == ParameterInfoReplacementControlWPF.ParameterTreeViewMode.ListView);
        }
    }

    protected override void Perform()
    {
        Control.SwitchModeToListView();
    }
}
