/*
 * Docks the focused tool window inside its host. DockWindowCommand does the enabling, checking and
 * state change; this class supplies only the name and that state.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DockWindowCommandDockable command.
/// </summary>
public class DockWindowCommandDockable : DockWindowCommand
{
    public DockWindowCommandDockable()
    {
        Category = "Window";
        Name = "Dockable";
        Descriptor = Localizable.Commands.DockWindowCommandDockable;
    }

    protected override ToolWindowState State => ToolWindowState.DockableInsideHost;
}
