/*
 * Maps the IDE's tool-window states onto the docking library's window states.
 */
using QuaneniaSoftware.Windows.Controls.Docking;

namespace Selmerel.IDE.ExtensionMethods;

public static class QuaneniaExtensionMethods
{
    public static DockingWindowState ToQuaneniaWPF(this ToolWindowState state)
    {
        switch (state)
        {
            case ToolWindowState.AutoHide:
                return DockingWindowState.AutoHide;
            case ToolWindowState.TabbedDocument:
                return DockingWindowState.Document;
            // Floating and DockableOutsideHost both map to Docked, not to a floating state.
            case ToolWindowState.Floating:
                return DockingWindowState.Docked;
            case ToolWindowState.DockableOutsideHost:
                return DockingWindowState.Docked;
        }

        // Any state not matched above falls back to Document.
        return DockingWindowState.Document;
    }
}
