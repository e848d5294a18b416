using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.SchedulerUI;

/// <summary>
/// Builds the toolbar and popup menu of ParameterInfoReplacementControlWPF; every command is bound
/// to ReplacementControlWpf, which must be set first.
/// </summary>
internal class ReplaceInfoToolbarBuilder : ToolBarBuilderBase
{
    public ParameterInfoReplacementControlWPF ReplacementControlWpf;

    /// <summary>
    /// The two view-mode commands, grouped and list.
    /// </summary>
    public void BuildTopToolbar(WPFToolbar toolBar)
    {
        AddLink(toolBar.CommandLinks, new PathInfoReplacementCommandsSwitchModeToGroupedWPF { Control = ReplacementControlWpf }, false);
        AddLink(toolBar.CommandLinks, new PathInfoReplacementCommandsSwitchModeToListViewWPF { Control = ReplacementControlWpf }, false);
        toolBar.BarManager = IdeManager.BarManager;
    }

    /// <summary>
    /// Popup with ApplyToAll and Discard.
    /// </summary>
    public PopupMenuBase BuildPopupMenuWPF()
    {
        var popup = PopupMenuBase.CreateInstance("ParameterPopupMenu", IdeManager);
        IdeManager.BarManager.PopupMenus.Add(popup);

        AddPopupMenuLink(popup.CommandLinks, new PathInfoReplacementCommandsApplyToAllWPF { Control = ReplacementControlWpf }, true);
        AddPopupMenuLink(popup.CommandLinks, new PathInfoReplacementCommandsDiscardWPF { Control = ReplacementControlWpf }, true);

        return popup;
    }
}
