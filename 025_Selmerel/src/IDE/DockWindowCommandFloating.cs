/*
 * Makes the focused tool window float. DockWindowCommand handles enabling, checking and the state
 * change; this class supplies only the name and the Floating state.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DockWindowCommandFloating command.
/// </summary>
public class DockWindowCommandFloating : DockWindowCommand
{
    public DockWindowCommandFloating()
    {
        Category = "Window";
        Name = "Floating";
        Descriptor = Localizable.Commands.DockWindowCommandFloating;
    }

    protected override ToolWindowState State => ToolWindowState.Floating;
}
