/*
 * Turns the focused tool window into a tabbed document. DockWindowCommand does the enabling,
 * checking and state change; this class supplies only the name and the TabbedDocument state.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a DockWindowCommandTabbedDocument command.
/// </summary>
public class DockWindowCommandTabbedDocument : DockWindowCommand
{
    public DockWindowCommandTabbedDocument()
    {
        Category = "Window";
        Name = "TabbedDocument";
        Descriptor = Localizable.Commands.DockWindowCommandTabbedDocument;
    }

    protected override ToolWindowState State => ToolWindowState.TabbedDocument;
}
