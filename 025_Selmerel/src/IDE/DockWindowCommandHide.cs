/*
 * Hides the focused tool window through IdeManager. As a plain StandardCommand, it is not
 * checkable and its enabled state does not depend on focus.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DockWindowCommandHide command.
/// </summary>
public class DockWindowCommandHide : StandardCommand
{
    public DockWindowCommandHide()
    {
        Category = "Window";
        Name = "Hide";
        Descriptor = Localizable.Commands.DockWindowCommandHide;
    }

    protected override void Perform()
    {
        IdeManager.Instance.HideFocusedToolWindow();
    }
}
