/*
 * Static state shared across the UI: customize flags, commands keyed by string, mode names and the
 * selected mode, plus command-link and popup-menu collections that WPFBarManager reads and appends
 * to.
 */
using System.Collections.Generic;

namespace Selmerel.UserInterface;

public static class CommandManager
{
    public static bool CustomizeEnabled { get; set; }

    public static bool QuickCustomizeEnabled { get; set; }

    public static Dictionary<string, Selmerel.Core.ICommand> IdeCommands { get; } = [];

    public static List<string> Modes { get; set; } = [];

    public static string SelectedMode { get; set; }

    public static Selmerel.UserInterface.WPFWrappers.Collections.WPFBarCommandLinkCollection CommandLinks { get; set; } = new(null, null);

    public static Selmerel.UserInterface.WPFWrappers.Collections.WPFPopupMenuCollection PopupMenus { get; set; } = [];
}
