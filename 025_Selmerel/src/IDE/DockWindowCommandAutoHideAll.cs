/*
 * Auto-hides all tool windows through IdeManager. It derives from StandardCommand, so it is not
 * checkable and needs no focused tool window.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DockWindowCommandAutoHideAll command.
/// </summary>
public class DockWindowCommandAutoHideAll : StandardCommand
{
    public DockWindowCommandAutoHideAll()
    {
        Category = "Window";
        Name = "AutoHideAll";
        Descriptor = Localizable.Commands.DockWindowCommandAutoHideAll;
    }

    protected override void Perform()
    {
        IdeManager.Instance.AutoHideAll();
    }
}
