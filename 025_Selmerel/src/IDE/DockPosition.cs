/*
 * Placement choices for a docked window, including hidden.
 */
namespace Selmerel.IDE
{
    public enum DockPosition
    {
        Hidden,
        Left,
        Right,
        Bottom
    }
}
