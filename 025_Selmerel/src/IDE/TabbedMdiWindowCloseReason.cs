/*
 * Why a tabbed window closed (code, user or dock manager teardown), plus the docking states a tool
 * window can take.
 */
namespace Selmerel.IDE
{
    public enum TabbedMdiWindowCloseReason
    {
        Programmatic, User, DockManagerDisposing
    }

    public enum ToolWindowState
    {
        Floating, DockableInsideHost, DockableOutsideHost, TabbedDocument, AutoHide
    }
}
