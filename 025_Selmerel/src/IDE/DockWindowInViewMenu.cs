/*
 * Builds a View-menu command from a dockable window's properties, using the window key as the
 * command name and as the key passed to ActivateDockableWindow. It is always enabled.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.IDE;

public class DockWindowInViewMenu: CommandBaseWPF
{
    private readonly string _WindowKey;

    public DockWindowInViewMenu(DockableWindowProperties window)
    {
        Category = "View";
        Name = window.Key;
        Descriptor = new LocalizableCommand()
        {
            MenuItemText = window.MenuItemText
        };
        _WindowKey = window.Key;
        // A shortcut is registered only when the window defines one, so windows without one add no
        // empty key binding.
        if (window.ShortcutKeys != AKeys.None)
        {
            ShortcutKeys.Add(window.ShortcutKeys);
        }
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        IdeManager.Instance.ActivateDockableWindow(_WindowKey, true);
    }
}
