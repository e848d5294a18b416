/*
 * Puts the focused tool window into auto-hide; DockWindowCommand handles enabling, checking and
 * the state change, and this class only supplies the name and AutoHide.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DockWindowCommandAutoHide command.
/// </summary>
public class DockWindowCommandAutoHide : DockWindowCommand
{
    public DockWindowCommandAutoHide()
    {
        Category = "Window";
        Name = "AutoHide";
        Descriptor = Localizable.Commands.DockWindowCommandAutoHide;
    }

    protected override ToolWindowState State => ToolWindowState.AutoHide;
}
